// Stand-in for the Android plugin's AdMob and Google Play services. There is no ad network and no
// sign-in service here: each call writes a line saying what it would show.
using System;
using System.Collections.Generic;
using UnityEngine;

// The active instance in the scene, else one made on a new object kept across level loads.
public class Singletone<T> : MonoBehaviour where T : MonoBehaviour
{
	static T found;

	public static T instance
	{
		get
		{
			if (found == null) found = (T)FindObjectOfType(typeof(T));
			if (found == null)
			{
				var owner = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(owner);
				found = owner.AddComponent<T>();
			}
			return found;
		}
	}
}

public enum GADBannerSize { SMART_BANNER }

public class GoogleMobileAdBanner
{
	public void Show() { Debug.Log("AdMob: banner shown"); }
	public void Hide() { Debug.Log("AdMob: banner hidden"); }
}

public class AndroidAdMobController : Singletone<AndroidAdMobController>
{
	bool loaded;

	public void Init(string bannerId, string interstitialId) { }
	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) { return new GoogleMobileAdBanner(); }
	public void LoadInterstitialAd() { loaded = true; }

	public void StartInterstitialAd()
	{
		LoadInterstitialAd();
		ShowInterstitialAd();
	}

	// Shows a loaded interstitial and uses it up.
	public void ShowInterstitialAd()
	{
		if (!loaded) return;
		loaded = false;
		Debug.Log("AdMob: interstitial shown");
	}
}

public class EventDispatcher<T> : Singletone<T> where T : MonoBehaviour
{
	readonly Dictionary<string, Action> listeners = new Dictionary<string, Action>();

	public void addEventListener(string eventName, Action handler)
	{
		Action all;
		listeners.TryGetValue(eventName, out all);
		listeners[eventName] = all + handler;
	}

	protected void dispatch(string eventName)
	{
		Action all;
		if (listeners.TryGetValue(eventName, out all)) all();
	}
}

public class GooglePlayConnection : EventDispatcher<GooglePlayConnection>
{
	public bool isInitialized;
	bool connecting;

	// Signs in on the next frame, unless signed in already.
	public void connect() { connecting = !isInitialized; }

	void Update()
	{
		if (!connecting) return;
		connecting = false;
		isInitialized = true;
		dispatch("player_connected");
	}
}

public class GooglePlayManager : EventDispatcher<GooglePlayManager>
{
	readonly Dictionary<string, int> best = new Dictionary<string, int>();

	public void submitScore(string leaderboardId, int score)
	{
		int old;
		if (!best.TryGetValue(leaderboardId, out old) || score > old) best[leaderboardId] = score;
		Debug.Log("Google Play: " + score + " submitted to " + leaderboardId);
	}

	public void showLeaderBoardsUI()
	{
		dispatch("score_request_received");
		foreach (KeyValuePair<string, int> board in best) Debug.Log("Google Play: " + board.Key + " best " + board.Value);
	}
}

public class GPLeaderBoard { }

public enum GPCollectionType { GLOBAL }
