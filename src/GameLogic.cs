using UnityEngine;

public class GameLogic : MonoBehaviour {

	public Boy boy;
	public GameObject tutorial;
	public Leaderboard leaderboard;
	public int score;

	SaveData saveData;

	void Start () {
		saveData = SaveData.Load(null, true);
		if (saveData == null){
			saveData = new SaveData();
		}
	}

	void onClimbComplete(){
		boy.State = Boy.BoyState.Idle;
	}

	void stopTutorial(){
		tutorial.SetActive(false);
	}

	void onStartPee(){
		saveData.totalPeed++;
	}

	void onAddScore(){
		score++;
	}

	void nextRound(){
		if (score > saveData.bestScore){
			saveData.bestScore = score;
		}
		saveData.Save(null, true);
		leaderboard.submitHighScore(Leaderboard.LeaderboardName.Score, saveData.bestScore);
		leaderboard.submitHighScore(Leaderboard.LeaderboardName.TotalPeed, saveData.totalPeed);
		// A shown interstitial is used up, so the next one is loaded.
		if (Ads.instance.ShowInterstitialEveryXTimes(3)){
			Ads.instance.LoadInterstitial();
		}
		// The level loads again: a new boy walks in and the score starts from 0.
		Application.LoadLevel(Application.loadedLevel);
	}
}
