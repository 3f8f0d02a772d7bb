// Test helper: the game server stand-in for the whole run, a fresh start of the player's scenes for each
// test, frames of simulated time, clicks, and the tiles of the board.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;
using norletia.unity.bakuro;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Stage
{
	public const float Frame = 1f / 30;
	public static readonly List<string> Log = new List<string>();
	public static string Prefs;
	static WebApplication server;
	static string address;

	static Stage()
	{
		server = GameServer.Start(0);
		address = server.Urls.First();
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => server.StopAsync().Wait();
		Environment.SetEnvironmentVariable("http_proxy", address);
		Environment.SetEnvironmentVariable("no_proxy", null);
		Environment.SetEnvironmentVariable("NO_PROXY", null);
		Scenes.Register();
		Host.awaitRequests = true;
		Host.echo = false;
		Host.Logged += Log.Add;
	}

	/// <summary>A fresh start of the player in a scene, with new PlayerPrefs.</summary>
	public static void Start(string scene = "Home", NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork, int frames = 2)
	{
		Host.Reset();
		Log.Clear();
		Host.reachability = reachability;
		Host.javaStatics.Clear();
		Caching.CleanCache();
		UnityEngine.Random.seed = 7;
		Prefs = Path.Combine(Path.GetTempPath(), "bakuro-test-" + Guid.NewGuid() + ".json");
		PlayerPrefs.Load(Prefs);
		Model model = Model.instance;
		model.cells.Clear();
		model.leaderboard = null;
		model.subject = null;
		model.soundOn = model.musicOn = true;
		model.playing = model.fallingTiles = false;
		FB.Logout();
		Application.LoadLevel(scene);
		Run(frames * Frame);
	}

	/// <summary>Runs the action while the game's server is down.</summary>
	public static void ServerDown(Action action)
	{
		server.StopAsync().Wait();
		try { action(); }
		finally { server = GameServer.Start(new Uri(address).Port); }
	}

	/// <summary>Asks the game's server directly, as the game would.</summary>
	public static string Ask(string path)
	{
		using (var http = new HttpClient()) return http.GetStringAsync(address + path).Result;
	}

	/// <summary>From Home into a level, until its game is on; setup runs once the level's scene is made.</summary>
	public static void Play(string level = "L1Easy", Action setup = null, NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork)
	{
		Start("Home", reachability);
		Run(1.5f);
		Click("Start");
		Click(level);
		if (setup != null) setup();
		Until(() => Model.instance.playing);
	}

	public static void Run(float seconds)
	{
		for (float t = 0; t < seconds - Frame / 2; t += Frame) Host.Step(Frame);
	}

	public static void Until(Func<bool> done, float seconds = 10)
	{
		for (float t = 0; !done(); t += Frame)
		{
			Assert.True(t < seconds, "gave up waiting after " + seconds + " s");
			Host.Step(Frame);
		}
	}

	public static GameObject Find(string name)
	{
		GameObject go = Host.Find(name);
		Assert.True(go != null, name + " is not on screen");
		return go;
	}

	public static void Click(string name)
	{
		Host.Click(Find(name));
		Host.Step(Frame);
	}

	public static bool Played(string sound) { return Log.Contains("♪ " + sound); }

	public static string Icon(Cell cell) { return cell.getIconSprite().name; }

	/// <summary>Two hidden tiles of one pack icon (no wildcard).</summary>
	public static Cell[] Pair()
	{
		return Model.instance.cells.Where(c => !c.isExposed() && Icon(c).StartsWith("sheet")).GroupBy(Icon).First().Take(2).ToArray();
	}

	/// <summary>Two hidden tiles with different pack icons.</summary>
	public static Cell[] Mismatch()
	{
		var groups = Model.instance.cells.Where(c => !c.isExposed() && Icon(c).StartsWith("sheet")).GroupBy(Icon).ToArray();
		return new[] { groups[0].First(), groups[1].First() };
	}

	/// <summary>Presses and releases a tile, as a player's tap does.</summary>
	public static void Reveal(Cell cell)
	{
		Host.Click(cell.transform.parent.gameObject);
		Host.Step(Frame);
	}

	/// <summary>Reveals two tiles and waits until play goes on.</summary>
	public static void Turn(Cell a, Cell b)
	{
		Reveal(a);
		Reveal(b);
		Until(() => Model.instance.playing);
	}

	/// <summary>Matches every pair left, until the game is over: the keys first, so no padlock locks the board,
	/// and the Demon last, as it would bring every tile back.</summary>
	public static void Clear()
	{
		while (Model.instance.cells.Any(c => !c.isExposed()))
		{
			Cell first = Model.instance.cells.Where(c => !c.isExposed()).OrderBy(c => Icon(c) == "Keys" ? 0 : Icon(c) == "Demon" ? 2 : 1).First();
			Turn(first, Model.instance.cells.First(c => c != first && !c.isExposed() && Icon(c) == Icon(first)));
		}
	}
}
