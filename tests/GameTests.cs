/*
 * Runs the game end to end through Program.Start, Run and Result, the entry points the console
 * host uses, and checks scores, boy states, scene objects and console text. Play clears the scene,
 * deletes the default save, sends console output to this test's writer and runs the commands. More
 * runs further commands in the same scene. Engine, Time, Input and the console are static, so
 * tests must run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the start does, in an empty scene, and plays its commands.
public class GameTests
{
	/// <summary>
	/// Static, so one temporary folder serves every test, and the save and playerprefs files
	/// written there are shared between them.
	/// </summary>
	static readonly string dir = Directory.CreateTempSubdirectory().FullName;
	/// <summary>
	/// xUnit makes a new instance per test, so each test's log starts empty; More returns the whole
	/// writer, so logs within a test are cumulative.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	string Play(string commands)
	{
		Application.persistentDataPath = dir;
		// save.xml in persistentDataPath is the default save (see SaveDataRoundTrips), so removing
		// it starts best score and totalPeed from zero.
		File.Delete(Path.Combine(dir, "save.xml"));
		Console.SetOut(output);
		// Clear also destroys objects kept across loads, such as Ads, so Start makes a fresh one.
		Engine.Clear();
		Program.Start();
		return More(commands);
	}

	string More(string commands)
	{
		foreach (string line in commands.Split('\n')) Program.Run(line);
		return output.ToString();
	}

	/// <summary>
	/// Counts by splitting: "a x b x" split on "x" gives three parts, so two.
	/// </summary>
	static int Count(string log, string text) { return log.Split(text).Length - 1; }

	[Fact]
	public void BoyWalksClimbsAndStandsIdle()
	{
		// wait 1 runs Math.Round(1 / (1/60)) = 60 frames; each press or release runs one more.
		Play("wait 1");
		Transform boy = GameObject.Find("boy").transform;
		Assert.InRange(boy.position.x, -5f, -1f);
		Assert.Equal("score 0, boy Enter", Program.Result());
		More("wait 3");
		Assert.Equal((0.5f, -1f), (boy.position.x, boy.position.y));
		Assert.Equal("score 0, boy Idle", Program.Result());
	}

	[Fact]
	public void HoldingPeesIntoTheToilet()
	{
		// press 360 holds the button at the screen's horizontal middle and y 360, half the
		// 720-pixel height.
		Play("wait 4\npress 360");
		// Find returns only active objects, so null means the tutorial was hidden.
		Assert.Null(GameObject.Find("tutorial"));
		string log = More("wait 2");
		Assert.Matches("^score [1-9][0-9]*, boy Peeing$", Program.Result());
		Assert.Contains("play pee", log);
	}

	[Fact]
	public void EarlyReleaseLeansBackAndPressesOutsideTheBandDoNothing()
	{
		Play("wait 4\npress 100\nrelease 100\npress 700\nrelease 700\nwait 1");
		Assert.NotNull(GameObject.Find("tutorial"));
		More("press 360\nwait 0.2\nrelease 360\nwait 1");
		Assert.Equal("score 0, boy Idle", Program.Result());
		// FindObjectsOfType skips inactive objects, so drops recycled by the pool do not count.
		Assert.Empty(Object.FindObjectsOfType(typeof(PeeDrop)));
		// Leaning in again from halfway back takes only the rest of "ready".
		More("press 360\nwait 0.2\nrelease 360\npress 360\nwait 0.35");
		Assert.EndsWith("boy Peeing", Program.Result());
	}

	[Fact]
	public void EscapeLaughsAndStandsIdleAgain()
	{
		string log = Play("wait 4\npress 360\nwait 1\nsend boy onEscape\nwait 0.5");
		Assert.Matches("play laugh_set4_0[1-7]", log);
		Assert.EndsWith("boy Escaping", Program.Result());
		More("wait 1.2");
		Assert.EndsWith("boy Idle", Program.Result());
	}

	[Fact]
	public void MissedStreamBouncesBackAndTheKickStartsTheNextRound()
	{
		Play("wait 4\npress 360\nwait 1\nsend boy onMissedFailed\nwait 0.8");
		float bounce = GameObject.Find("pissOffBounce").transform.position.x;
		Assert.All(Object.FindObjectsOfType(typeof(PeeDrop)), d => Assert.InRange(((PeeDrop)d).transform.position.x, bounce - 0.1f, 9));
		Assert.Contains("play missedPee", More("wait 1"));
		Assert.Equal("score 0, boy Enter", Program.Result());
	}

	[Fact]
	public void PinchedStopsTheStream()
	{
		Play("wait 4\npress 360\nwait 1\nsend boy onPinched\nwait 1");
		Assert.EndsWith("boy Failed", Program.Result());
		Assert.Empty(Object.FindObjectsOfType(typeof(PeeDrop)));
		More("wait 0.6");
		Assert.Equal("score 0, boy Enter", Program.Result());
	}

	[Fact]
	public void NextRoundSavesTheBestScoreSubmitsItAndShowsAnAdEveryThirdRound()
	{
		Play("wait 4\npress 360\nwait 2");
		int score = GameObject.Find("GameLogic").GetComponent<GameLogic>().score;
		Assert.True(score > 0);
		string log = More("send GameLogic nextRound\nwait 0.1");
		Assert.Contains("Google Play: " + score + " submitted to leaderboard_score", log);
		Assert.Contains("Google Play: 1 submitted to leaderboard_totalPeed", log);
		Assert.Equal("score 0, boy Enter", Program.Result());
		// Six rounds in all; with ShowInterstitialEveryXTimes(3) true on the third and sixth call
		// and the log holding every line since Play, two interstitials are expected.
		log = More(string.Join("\n", Enumerable.Repeat("send GameLogic nextRound\nwait 0.1", 5)));
		SaveData saved = SaveData.Load(null, true);
		// Later rounds score 0 and have no presses, so the best stays the first round's score and
		// totalPeed stays 1.
		Assert.Equal((score, 1), (saved.bestScore, saved.totalPeed));
		Assert.Equal(2, Count(log, "interstitial shown"));
	}

	[Fact]
	public void AudioManagerPlaysStopsAndLimitsSounds()
	{
		Play("");
		AudioManager audio = AudioManager.Instance;
		audio.PlaySE("pee");
		Assert.True(audio.IsPlayingSE("pee"));
		audio.StopSE("pee");
		Assert.False(audio.IsPlayingSE("pee"));
		audio.MaxSE = 2;
		audio.PlaySE("pee");
		audio.PlaySE("missedPee");
		audio.PlaySE("laugh_set4_01");
		Assert.False(audio.IsPlayingSE("laugh_set4_01"));
		audio.StopSE();
		Assert.False(audio.IsPlayingSE("missedPee"));
		audio.PlayBGM("bgm");
		audio.PlayBGM("bgm");
		audio.StopBGM();
		audio.PlayBGM("bgm");
		Assert.Equal(2, Count(output.ToString(), "play bgm"));
		Assert.Throws<ArgumentException>(() => audio.PlaySE("none"));
		Assert.Throws<ArgumentException>(() => audio.PlayBGM("none"));
	}

	[Fact]
	public void SoundSwitchAndVolumeAreKept()
	{
		Play("");
		AudioManager audio = AudioManager.Instance;
		bool paused = AudioListener.pause;
		audio.volume = 0.5f;
		audio.switchSound();
		AudioListener.pause = paused;
		audio.volume = 1;
		audio.LoadPref();
		Assert.Equal((!paused, 0.5f), (AudioListener.pause, audio.volume));
		// Switching back leaves the static pause flag and the saved switch as found for later
		// tests.
		audio.switchSound();
	}

	[Fact]
	public void OneAudioManagerOnly()
	{
		Engine.Clear();
		Assert.Null(AudioManager.Instance);
		Play("");
		AudioManager first = AudioManager.Instance;
		Assert.NotNull(first);
		var second = new GameObject("second").AddComponent<AudioManager>();
		// == here is Object's overload, under which a destroyed component equals null; Assert.Null
		// would test the bare reference.
		Assert.True(second == null);
		Assert.NotNull(GameObject.Find("second"));
		Assert.Same(first, AudioManager.Instance);
	}

	[Fact]
	public void SaveDataRoundTrips()
	{
		var data = new SaveData { bestScore = 3, totalPeed = 4, totalPinched = 5, soundEnabled = false };
		Action<SaveData> check = d => Assert.Equal((3, 4, 5, false), (d.bestScore, d.totalPeed, d.totalPinched, d.soundEnabled));
		string path = Path.Combine(dir, "data.xml"), missing = Path.Combine(dir, "missing.xml");
		data.Save(path, false);
		check(SaveData.Load(path, false));
		data.Save(path, true);
		check(SaveData.Load(path, true));
		Assert.DoesNotContain("<", File.ReadAllText(path));
		check(SaveData.LoadFromText(data.SaveToText()));
		// With true a missing file gives null; with false it throws.
		Assert.Null(SaveData.Load(missing, true));
		Assert.Throws<FileNotFoundException>(() => SaveData.Load(missing, false));
		Application.persistentDataPath = dir;
		// An empty path saves to save.xml in persistentDataPath, the same file null loads from.
		data.Save("", false);
		check(SaveData.Load(Path.Combine(dir, "save.xml"), false));
		check(SaveData.Load(null, false));
	}

	[Fact]
	public void LeaderboardSubmitsToEachBoardAndShowsThemAfterSignIn()
	{
		Play("");
		var board = GameObject.Find("Leaderboard").GetComponent<Leaderboard>();
		// Each board gets 10 plus its enum value, which the check below expects as 10 to 13 in
		// declared order.
		foreach (Leaderboard.LeaderboardName name in Enum.GetValues(typeof(Leaderboard.LeaderboardName))) board.submitHighScore(name, 10 + (int)name);
		board.showLeaderboard();
		// Nothing is listed before a frame runs, since the stub's sign-in completes only in
		// GooglePlayConnection.Update.
		Assert.DoesNotContain("best", output.ToString());
		string log = More("wait 0.1");
		Assert.Contains("Player Authed", log);
		Assert.Contains("Scores loaded", log);
		foreach (string id in new[] { "score 10", "totalPeed 11", "totalPinched 12", "peePerPinch 13" })
			Assert.Contains("leaderboard_" + id.Replace(" ", " best "), log);
	}

	[Fact]
	public void AdsShowBannerAndInterstitials()
	{
		string log = Play("send Ads ShowBanner\nsend Ads HideBanner\nsend Ads ShowInterstitial\nsend Ads ShowInterstitial\nsend Ads StartInterstitial\nsend Ads LoadInterstitial\nsend Ads ShowInterstitial");
		Assert.Contains("banner shown", log);
		Assert.Contains("banner hidden", log);
		Assert.Equal(3, Count(log, "interstitial shown"));
		var ads = Ads.instance;
		Assert.Equal(new[] { false, false, true, false, false, true }, Enumerable.Range(0, 6).Select(i => ads.ShowInterstitialEveryXTimes(3)));
	}

	[Fact]
	public void BackgroundFillsTheScreen()
	{
		Play("wait 0.1");
		Vector3 scale = GameObject.Find("background").transform.localScale;
		// Camera size 5 shows 10 units high and 10 × 1280 / 720 ≈ 17.78 wide; the 1024×768 sprite
		// is 10.24 × 7.68 units at 100 pixels a unit, so x ≈ 1.736 and y ≈ 1.302.
		Assert.Equal(10f * 1280 / 720 / 10.24f, scale.x, 3);
		Assert.Equal(10f / 7.68f, scale.y, 3);
		GameObject plain = new GameObject("plain");
		plain.AddComponent<Resize2DSpriteToFullScreen>();
		More("wait 0.1");
		// An object with no sprite is expected to keep its scale of 1.
		Assert.Equal(1f, plain.transform.localScale.x);
	}

	[Fact]
	public void ButtonEventsHideShowAndEnable()
	{
		Play("");
		GameObject tutorial = GameObject.Find("tutorial"), button = GameObject.Find("button");
		tutorial.SendMessage("Deactive");
		Assert.False(tutorial.activeSelf);
		tutorial.SendMessage("Active");
		Assert.True(tutorial.activeSelf);
		More("send button Disable");
		Assert.False(button.GetComponent<UIButtonColor>().isEnabled);
		More("send button Enable");
		Assert.True(button.GetComponent<UIButtonColor>().isEnabled);
	}
}
