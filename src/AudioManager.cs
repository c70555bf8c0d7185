/*
 * Keeps one audio object alive across scene loads and looks clips up by name. Background music
 * plays on one source and sound effects on a pool of sources. Awake builds the name tables from
 * the inspector lists and loads the saved volume and mute settings. The play and stop methods then
 * use those tables and the shared volume.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class AudioManager : SingletonMonoBehaviour<AudioManager> {
    public List<AudioClip> BGMList;
    public List<AudioClip> SEList;
    AudioSource bgmSource;
    List<AudioSource> seSources;
    public int MaxSE = 16;
    
    Dictionary<string, AudioClip> bgmDict;
    Dictionary<string, AudioClip> seDict;

    /// <summary>
    /// Applied to a source only when it starts playing, so changing it does not alter clips already
    /// playing; saved under the au_vol key.
    /// </summary>
    public float volume = 1f;
    #region system

    public void Awake () {
        // A duplicate removes only this component, leaving the first manager as the one that
        // survives scene loads.
        if (this != Instance) {
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(gameObject);

        var audioListeners = FindObjectsOfType(typeof(AudioListener));
        // All returns true for an empty result too, so a listener is added both when none exist
        // and when every existing one is disabled.
        if (audioListeners.All(o => !((AudioListener)o).enabled)) {
            gameObject.AddComponent<AudioListener>();
        }

        bgmSource = gameObject.AddComponent<AudioSource>();
        seSources = new List<AudioSource>();
        bgmDict = new Dictionary<string, AudioClip>();
        seDict = new Dictionary<string, AudioClip>();
        
        // When two clips share a name, the first one in the list wins and later ones are ignored.
        var addClipDict = new System.Action<Dictionary<string, AudioClip>, AudioClip>((dict,c)=>{
            if(!dict.ContainsKey(c.name)) {
                dict.Add(c.name, c);
            }
        });
        
        BGMList.ForEach(bgm => {
            addClipDict(bgmDict, bgm);
        });
        
        SEList.ForEach(se => {
            addClipDict(seDict, se);
        });
        LoadPref();
    }

    public void LoadPref() {
        volume = PlayerPrefs.GetFloat("au_vol", 1f);
        // au_on stores 1 for sound on, so with no saved value the default 1 leaves audio unpaused.
        AudioListener.pause = PlayerPrefs.GetInt("au_on", 1) != 1;
    }

    public void SavePref() {
        PlayerPrefs.SetFloat("au_vol", volume);
        PlayerPrefs.SetInt("au_on", AudioListener.pause ? 0 : 1);
        PlayerPrefs.Save();
    }
    public void switchSound() {
        AudioListener.pause = !AudioListener.pause;
        SavePref();
    }

    public bool IsPlayingSE(string seName)
    {
        for (int i = 0; i < seSources.Count; ++i)
        {
            if (seSources[i].clip.name == seName && seSources[i].isPlaying)
                return true;
        }
        return false;
    }

    public void StopSE(string seName)
    {
        for (int i = 0; i < seSources.Count; ++i)
        {
            if (seSources[i].clip.name == seName && seSources[i].isPlaying)
            {
                Debug.Log("stop play :" + seName);
                seSources[i].Stop();
            }
        }
    }


    public void PlaySE(string seName)
    {
        if (!seDict.ContainsKey(seName)) throw new System.ArgumentException(seName + " not found", "seName");

        // Reuses the first idle source and adds a new one only when all are busy and the pool is
        // below MaxSE. Otherwise the effect is dropped: with MaxSE 16 and 16 busy sources, the
        // call logs and returns.
        var source = seSources.FirstOrDefault(s => !s.isPlaying);
        if (source == null)
        {
            if (seSources.Count >= MaxSE) {
                Debug.Log("SE AudioSource is full");
                return;
            }

            source = gameObject.AddComponent<AudioSource>();
            seSources.Add(source);
        }

        source.clip = seDict[seName];
        source.volume = volume;
        source.Play();
    }

    public void StopSE()
    {
        seSources.ForEach(s => s.Stop());
    }

    public void PlayBGM(string bgmName)
    {
        if (!bgmDict.ContainsKey(bgmName)) throw new System.ArgumentException(bgmName + " not found", "bgmName");

        // Asking for the track already assigned does nothing, so the music does not restart from
        // the beginning.
        if (bgmSource.clip == bgmDict[bgmName]) return;

        bgmSource.Stop();
        bgmSource.clip = bgmDict[bgmName];
        bgmSource.volume = volume;
        bgmSource.Play();

    }
    public void StopBGM() {
        Debug.Log("StopBGM");
        bgmSource.Stop();
        // Clearing the clip lets a later PlayBGM with the same name pass the same-clip check and
        // start again.
        bgmSource.clip = null;
    }

    #endregion
}
