/*
 * Drives the character's Spine animation and play state. On start it walks to the climb point,
 * then climbs. Mouse presses and releases in the middle band of the screen lean it into or out of
 * the peeing pose. Named Spine events advance the state, notify the GameLogic object, play sounds
 * and start the Pee coroutine, which spawns pooled drops. Outside calls end a round through
 * onPinched, onMissedFailed and onEscape.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;
using SimpleJSON;

public class Boy : MonoBehaviour {

	const int MainAnimTrack = 0;


	public enum BoyState{
		Enter,
		InHelpMenu,
		Idle,
		Peeing,
		Escaping,
		Failed,
	}

	BoyState boyState;
	BoyState lastBoyState;
	/// <summary>
	/// Only assignments through this property record the previous state; the methods below that
	/// write boyState directly leave LastBoyState unchanged.
	/// </summary>
	public BoyState State{
		get{ return boyState;}
		set{
			lastBoyState = boyState;
			boyState = value;
		}
	}

	public BoyState LastBoyState{
		get { return lastBoyState;}
	}

	SkeletonAnimation skeletonAnimation;
	TrackEntry track;
	public Transform climbPosition;
	public Transform standPostion;

	public PeeDrop peeDropPrefab;

	void Start () {
		peeDropPrefab.CreatePool();

		renderer.sortingLayerName = "Boy";
		renderer.sortingOrder = 99;
		skeletonAnimation = this.GetComponent<SkeletonAnimation>();

		skeletonAnimation.state.Event += SpineEvent;

		skeletonAnimation.state.AddAnimation(MainAnimTrack, "walk", true, 0);
		moveTo(new Vector3(climbPosition.position.x, transform.position.y, transform.position.z), 1.5f);
		boyState = BoyState.Enter;
	}

	void Update () {
		switch(boyState){
		case BoyState.Idle:
			// A press counts only between 15% and 85% of the screen height; on a 1000-pixel-high
			// screen, y must lie between 150 and 850.
			if (Input.GetMouseButtonDown(0))
			{
				if (Input.mousePosition.y > Screen.height * 0.15f)
				{
					if (Input.mousePosition.y < Screen.height * 0.85f)
					{
						Debug.Log("mouse point y:" + Input.mousePosition.y + "   screen height:" + Screen.height * 0.8f );
						leanToPee();
                        GameObject.Find("GameLogic").SendMessage("stopTutorial");					
					}
				}
			}
			if (Input.GetMouseButtonUp(0)){
				// A release does not lean back when the previous state recorded through State was
				// InHelpMenu.
				if (lastBoyState != BoyState.InHelpMenu){
					if (Input.mousePosition.y > Screen.height * 0.15f)
					{
						if (Input.mousePosition.y < Screen.height * 0.85f)
						{
							Debug.Log("leanBackToStand");
							leanBackToStand();					
						}
					}
				}
			}
			break;
		case BoyState.Peeing:
			break;
		}
	}

	public void SpineEvent(AnimationState state, int trackIndex, Spine.Event e) {
		// Events are matched by their string form, and an unmatched name is ignored.
		if(e.ToString() == "onClimbComplete") {
			skeletonAnimation.state.SetAnimation(MainAnimTrack, "stand", true);
			GameObject.Find("GameLogic").SendMessage("onClimbComplete");
		}else if(e.ToString() == "onSetStandPosition"){
			transform.position = standPostion.position;
			skeletonAnimation.transform.position = standPostion.position;
		}else if(e.ToString() == "onReadyComplete") {
			// The coroutine is started by name so that the StopCoroutine calls using the same name
			// can stop it.
			boyState = BoyState.Peeing;
			skeletonAnimation.state.SetAnimation(MainAnimTrack, "pee", true);
			StartCoroutine("Pee", PeeDrop.PeeDropType.InToilet);
			GameObject.Find("GameLogic").SendMessage("onStartPee");
		}else if(e.ToString() == "onLuckyComplete"){
			boyState = BoyState.Idle;
		}else if(e.ToString() == "onKickToiletCover") {
			GameObject.Find("GameLogic").SendMessage("nextRound");
		}else if(e.ToString() == "onPlaySmileSound"){
			// Random.Range with ints excludes the upper bound, so this picks one of seven names
			// ending in 1 to 7.
			string smileSoundName = "laugh_set4_0" + Random.Range(1,8);
			AudioManager.Instance.PlaySE(smileSoundName);
		}
	}

	public void moveTo(Vector3 position, float time){
		iTween.MoveTo(gameObject, iTween.Hash("position", position, "time", time, "oncomplete", "onMoveComplete" , "easetype", "linear"));
	}

	public void leanToPee(){
		float totalTime = skeletonAnimation.state.Data.SkeletonData.FindAnimation("ready").Duration;
		float animTime = 0f;
		// While a lean is running, the new animation starts at the mirror of its elapsed time, so
		// reversing mid-lean does not jump; a 1.0 s ready clip at 0.3 s resumes at 0.7 s.
		if (track != null){
			animTime = totalTime - track.Time;
		}
		track = skeletonAnimation.state.SetAnimation(MainAnimTrack, "ready", false);
		track.Time = animTime;
	}

	public void leanBackToStand(){
		StopCoroutine("Pee");
		float totalTime = skeletonAnimation.state.Data.SkeletonData.FindAnimation("ready").Duration;
		float animTime = 0f;
		if (track != null){
			animTime = totalTime - track.Time;
		}
		track = skeletonAnimation.state.SetAnimation(MainAnimTrack, "ready2", false);
		track.Time = animTime;
	}

	void onMoveComplete(){
		// iTween calls this by name through the oncomplete key in moveTo, and climb is queued
		// after the current walk.
		skeletonAnimation.state.AddAnimation(MainAnimTrack, "climb", false, 0);
	}

	public void onPinched(){
		boyState = BoyState.Failed;
		StopCoroutine("Pee");
		skeletonAnimation.state.SetAnimation(MainAnimTrack, "dead", false);
	}

	public void onMissedFailed(){
		boyState = BoyState.Failed;
		skeletonAnimation.state.SetAnimation(MainAnimTrack, "lose", false);
		StopCoroutine("Pee");
		// Restarts the drop loop with the PissedOff type, so drops keep falling during the lose
		// animation.
		StartCoroutine("Pee", PeeDrop.PeeDropType.PissedOff);
	}

	public void onEscape(){
		boyState = BoyState.Escaping;
		skeletonAnimation.state.SetAnimation(MainAnimTrack, "lucky", false);
		StopCoroutine("Pee");
	}

	IEnumerator Pee (PeeDrop.PeeDropType peeDropType) {
		while(true){
			PeeDrop drop = peeDropPrefab.Spawn();
			Bone penusBone = skeletonAnimation.skeleton.FindBone("penus");
			if (penusBone != null){
				// Bone world coordinates are relative to the skeleton, so the object's position is
				// added to get the spawn point. If the bone is missing, the drop is spawned but
				// not reset.
				Vector3 peePos = new Vector3(penusBone.WorldX, penusBone.WorldY) + skeletonAnimation.transform.position;
				drop.reset(peeDropType, peePos);
			}
			// Gives an interval between 0.02 and 0.08 seconds.
			float nextPeeDropInterval = 0.02f + Random.Range(0f, 1f) * 0.06f;
			yield return new WaitForSeconds(nextPeeDropInterval);
		}
	}
}
