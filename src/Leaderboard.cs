/*
 * Connects to Google Play on Awake, submits scores to one of four leaderboards picked by enum, and
 * opens the leaderboard UI. The task field carries a show request across the asynchronous connect:
 * when not yet initialized, showLeaderboard reconnects and OnAuth opens the UI once
 * player_connected fires.
 */
using UnityEngine;

public class Leaderboard : MonoBehaviour {
	public enum LeaderboardName {
		Score = 0,
		TotalPeed = 1,
		TotalPinched = 2,
		PeePerPinch = 3
	}

	const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	public GUIStyle headerStyle;
	public GUIStyle boardStyle;

	enum LeaderboardTask {
		Init = 0,
		ShowLeaderboard = 1
	};

	public int hiScore = 100;

	/// <summary>
	/// Indexed by the LeaderboardName value, so its order must match the enum numbering, e.g.
	/// PeePerPinch (3) maps to "leaderboard_peePerPinch".
	/// </summary>
	string[] LeaderboardNameMap = new string[]{"leaderboard_score", "leaderboard_totalPeed", "leaderboard_totalPinched", "leaderboard_peePerPinch"};

	GPLeaderBoard loadedLeaderBoard;
	GPCollectionType diplayCollection;

	LeaderboardTask task;

	void Awake() {
		GooglePlayConnection.instance.addEventListener("player_connected", OnAuth);
		GooglePlayConnection.instance.addEventListener("player_disconnected", OnAuthFailed);
		
		GooglePlayManager.instance.addEventListener("score_request_received", OnScoreListLoaded);
		GooglePlayConnection.instance.connect();

		task = LeaderboardTask.Init;
	}

	public void submitHighScore(LeaderboardName name, int score) {
		string leaderboard = LeaderboardNameMap[(int)name];
		GooglePlayManager.instance.submitScore(leaderboard, score);
	}

	public void showLeaderboard() {
		task = LeaderboardTask.ShowLeaderboard;

		if (GooglePlayConnection.instance.isInitialized) {
			GooglePlayManager.instance.showLeaderBoardsUI();
		} else {
			GooglePlayConnection.instance.connect();
		}
	}

	void OnScoreListLoaded() {
		
		Debug.Log("Scores loaded");
	}

	void OnAuth() {
		Debug.Log("Player Authed");

		// Init does nothing, so the connect started in Awake never opens the UI by itself.
		switch(task) {
		case LeaderboardTask.Init:
			break;
		case LeaderboardTask.ShowLeaderboard:
			GooglePlayManager.instance.showLeaderBoardsUI();
			break;
		}
	}

	void OnAuthFailed() {
		Debug.Log("Player auntification failed");
	}
}
