// The start: plays Unity's part and no more. It builds the scene from the game's own classes and plays it
// in frames of 1/60 s, reading commands from standard input: wait S, press Y, release Y,
// send OBJECT METHOD [ARG].
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	const float Step = 1 / 60f;

	public static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) Run(line);
		Console.WriteLine(Result());
	}

	public static void Start()
	{
		Screen.width = 1280;
		Screen.height = 720;
		// As a first scene would: Ads keeps itself across level loads.
		new GameObject("Ads").AddComponent<Ads>();
		Engine.Levels = new Action[] { BuildLevel };
		Engine.Load(0);
	}

	public static void Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		if (words[0] == "wait")
		{
			for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Step); i > 0; i--) Engine.Frame(Step);
		}
		else if (words[0] == "press" || words[0] == "release")
		{
			Engine.Mouse(words[0] == "press", new Vector3(Screen.width / 2, float.Parse(words[1], CultureInfo.InvariantCulture)));
			Engine.Frame(Step);
		}
		else if (words[0] == "send" && words.Length > 2)
		{
			GameObject target = GameObject.Find(words[1]);
			int number;
			if (target == null) Console.WriteLine("no object " + words[1]);
			else if (words.Length == 3) target.SendMessage(words[2]);
			else target.SendMessage(words[2], int.TryParse(words[3], out number) ? number : (object)words[3]);
		}
		else Console.WriteLine("unknown command: " + line);
	}

	public static string Result()
	{
		return "score " + GameObject.Find("GameLogic").GetComponent<GameLogic>().score + ", boy " + GameObject.Find("boy").GetComponent<Boy>().State;
	}

	// Level 0, as its scene file would hold it: every object is filled in before it wakes.
	static void BuildLevel()
	{
		var made = new List<GameObject>();
		Func<string, float, float, GameObject> make = (name, x, y) =>
		{
			var o = new GameObject(name);
			o.SetActive(false);
			o.transform.position = new Vector3(x, y);
			made.Add(o);
			return o;
		};
		make("Main Camera", 0, 0).AddComponent<Camera>().orthographicSize = 5;
		GameObject background = make("background", 0, 0);
		background.AddComponent<SpriteRenderer>().sprite = new Sprite(1024, 768);
		background.AddComponent<Resize2DSpriteToFullScreen>();
		var audio = make("AudioManager", 0, 0).AddComponent<AudioManager>();
		audio.BGMList = new List<AudioClip> { new AudioClip("bgm", 60) };
		audio.SEList = new List<AudioClip> { new AudioClip("pee", 1), new AudioClip("missedPee", 1) };
		for (int i = 1; i <= 7; i++) audio.SEList.Add(new AudioClip("laugh_set4_0" + i, 1));
		var leaderboard = make("Leaderboard", 0, 0).AddComponent<Leaderboard>();
		GameObject tutorial = make("tutorial", 0, 0);
		tutorial.AddComponent<UIActiveSelf>();
		GameObject button = make("button", 0, 0);
		button.AddComponent<UIButtonEnableSelf>().self = button.AddComponent<UIButtonColor>();
		var logic = make("GameLogic", 0, 0).AddComponent<GameLogic>();
		GameObject boyObject = make("boy", -6, -2);
		boyObject.AddComponent<SkeletonAnimation>().skeletonJSON = Path.Combine(AppContext.BaseDirectory, "boy.json");
		var boy = boyObject.AddComponent<Boy>();
		boy.climbPosition = make("climbPosition", 0, -2).transform;
		boy.standPostion = make("standPosition", 0.5f, -1).transform;
		// The pee drop prefab stays inactive; the pool copies it.
		var drop = new GameObject("peeDrop");
		drop.SetActive(false);
		boy.peeDropPrefab = drop.AddComponent<PeeDrop>();
		boy.peeDropPrefab.ToiletWaterLevel = make("toiletWater", 1, -0.8f).transform;
		boy.peeDropPrefab.PissOffBouncePos = make("pissOffBounce", -0.5f, 0).transform;
		boy.peeDropPrefab.InitNormalPeeDropVelocity = new Vector3(0.8f, -0.5f);
		boy.peeDropPrefab.InitMissedPeeDropVelocity = new Vector3(-3, 0.5f);
		logic.boy = boy;
		logic.tutorial = tutorial;
		logic.leaderboard = leaderboard;
		made.ForEach(o => o.SetActive(true));
	}
}
