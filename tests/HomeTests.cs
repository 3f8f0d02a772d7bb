/*
 * Drives the Home scene through the Stage helpers and checks what the screen, the Log lines and
 * the model singletons show afterwards. Each test restarts the player with Start, which resets the
 * host, clears Log, reloads the scene on a new PlayerPrefs file and seeds Random with 7. Time
 * advances only through Run, Until and Click, in frames of 1/30 s. HomeTests covers a first launch
 * and a reload of Home. HomeScreenTests covers the level choice, options, saved flags, SessionM
 * achievements and streaks, button animations and reachability.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using norletia.unity.bakuro;
using norletia.unity.sessionm;
using static Stage;

public class HomeTests
{
	[Fact]
	public void HomeStartsMusicFetchesSkusLogsTheInstallOnceAndOpensTheLevelChoice()
	{
		Start();
		// Start has already run two frames. Run(1.5f) adds 45 more, and the music, the SKU list
		// and the install event are expected within them.
		Run(1.5f);
		Assert.True(Played("bongos (loop)"));
		Assert.Equal(new[] { "sheet02", "sheet03" }, SKUManager.instance.allSKUs("pack").Select(s => s.productid));
		// Assert.Single requires exactly one install line, so the event must be logged once on a
		// fresh PlayerPrefs file.
		Assert.Single(Log, l => l.Contains("label=fresh_install"));
		Click("Start");
		Assert.True(Find("PlayDialog").activeSelf);
		Click("PlayDlgClose");
		// Closing the dialog takes the level buttons off the scene, so Host.Find returns null
		// rather than an inactive object.
		Assert.Null(Host.Find("L1Easy"));

		// Clearing here lets the later DoesNotContain see only lines from the reload.
		Log.Clear();
		string skus = Path.Combine(Application.streamingAssetsPath, "skus.json");
		string served = File.ReadAllText(skus);
		// For the reload, skus.json is replaced with one different SKU. The finally block writes
		// the served text back even if the load or Run throws, so the other tests still read the
		// original file.
		File.WriteAllText(skus, "{ \"items\": { \"items\": [ { \"id\": 4, \"productid\": \"sheet04\" } ] } }");
		try
		{
			// Home is loaded without Start, so PlayerPrefs and SKUManager keep what the first
			// launch left.
			Application.LoadLevel("Home");
			Run(1.5f);
		}
		finally { File.WriteAllText(skus, served); }
		// The list from the first fetch still stands, and sheet04 from the rewritten file is not
		// taken in.
		Assert.Equal(new[] { "sheet02", "sheet03" }, SKUManager.instance.allSKUs("pack").Select(s => s.productid));
		// The same PlayerPrefs are still loaded, so no second install event may appear.
		Assert.DoesNotContain(Log, l => l.Contains("fresh_install"));
		Host.PressKey(KeyCode.Escape);
		// The Escape press is handled during the next frame, after which the host reports a quit.
		Run(Frame);
		Assert.True(Host.quit);
	}
}

public class HomeScreenTests
{
	[Fact]
	public void TheLevelChoiceSetsTheLevelAndLoadsItsScene()
	{
		Start();
		Run(1.5f);
		Click("Start");
		Click("L2Medium");
		// One click both sets Model.level and loads the scene of the same name.
		Assert.Equal(Model.Level.MEDIUM, Model.instance.level);
		Assert.Equal("L2Medium", Application.loadedLevelName);
	}

	[Fact]
	public void OptionsToggleSoundMusicAndOptInSaveThemAndShowTheState()
	{
		Start();
		Run(1.5f);
		Click("Options");
		Click("SoundToggle");
		Assert.False(Model.instance.soundOn);
		// The flag is saved under soundOn as the string "False", not as a number.
		Assert.Equal("False", PlayerPrefs.GetString("soundOn"));
		Assert.Equal("off-selected", Find("soundOff").GetComponent<SpriteRenderer>().sprite.name);
		// The music is the AudioSource on SFX whose clip is named bongos. Toggling twice shows
		// that it stops and then plays again.
		AudioSource music = Find("SFX").GetComponents<AudioSource>().First(a => a.clip.name == "bongos");
		Click("MusicToggle");
		Assert.False(music.isPlaying);
		Click("MusicToggle");
		Assert.True(music.isPlaying);
		Click("OptToggle");
		Assert.Equal("False", PlayerPrefs.GetString("sessionm_optin"));
		// Opting out writes sessionm_optin as "False", yet the optOn sprite reads "on", with no
		// -selected suffix as soundOff had.
		Assert.Equal("on", Find("optOn").GetComponent<SpriteRenderer>().sprite.name);
		Click("DialogClose");
		Assert.Null(Host.Find("SoundToggle"));
	}

	[Fact]
	public void SoundAndMusicFlagsSurviveANewLoadOfPlayerPrefs()
	{
		Start();
		Model.instance.soundOn = false;
		Model.instance.save();
		PlayerPrefs.Load(Prefs);
		// The PlayerPrefs file is reloaded and a second Model is built through its non-public
		// constructor instead of Model.instance. The asserted values can then only come from the
		// saved prefs.
		var model = (Model)Activator.CreateInstance(typeof(Model), true);
		Assert.False(model.soundOn);
		// musicOn was never set false or saved, so it reads true.
		Assert.True(model.musicOn);
	}

	[Fact]
	public void SessionMShowsItsButtonWelcomesOnceThenPresentsAchievementsToClaim()
	{
		Start();
		Run(Frame);
		Assert.True(Find("SessionMPortal").activeSelf);
		// One frame after Start, the portal button and the welcome dialog are both up.
		Assert.True(Find("SessionMIntroDialog").activeSelf);
		SessionMManager.instance.logAction("PlayEasy");
		Run(2 * Frame);
		Assert.Null(Host.Find("SessionMAchievementDialog"));
		// While the intro is open, the achievement is only counted on the badge and its dialog
		// waits.
		Assert.Equal("1", Find("badge").GetComponent<TextMesh>().text);
		Click("DialogClose");
		Run(Frame);
		// Closing the intro lets the achievement dialog show the action name and its points.
		Assert.Equal("PlayEasy", Find("achievement").GetComponent<TextMesh>().text);
		Assert.Equal("+10 mPOINTS", Find("points").GetComponent<TextMesh>().text);
		Click("claimAchievement");
		Run(Frame);
		// Claiming empties the badge text rather than showing 0.
		Assert.Equal(string.Empty, Find("badge").GetComponent<TextMesh>().text);
		Click("SessionMPortal");
		Assert.Contains("SessionM portal", Log);
		Click("Options");
		Assert.True(Find("sessionMOptin").activeSelf);

		Application.LoadLevel("Home");
		Run(2 * Frame);
		// The reload keeps PlayerPrefs, so the welcome dialog is not shown a second time.
		Assert.Null(Host.Find("SessionMIntroDialog"));
	}

	/// <summary>
	/// Every action line begins with "SessionM action ", which is 16 characters, so Substring(16)
	/// leaves only the name, for example "Hardx5".
	/// </summary>
	static string[] Actions() { return Log.Where(l => l.StartsWith("SessionM action ")).Select(l => l.Substring(16)).ToArray(); }

	[Fact]
	public void StreaksCountFiveInARowAndBreakOnAnotherLevelAZeroScoreOrAPause()
	{
		Start();
		SessionMManager sessionm = SessionMManager.instance;
		// Easy scores never reach five in a row. Four in a row are broken first by a Medium, then
		// by a zero score, and then by a pause before the fifth. Only the last five Hard scores in
		// a row complete a streak.
		for (int i = 0; i < 4; i++) sessionm.score(Model.Level.EASY, 100);
		sessionm.score(Model.Level.MEDIUM, 100);
		for (int i = 0; i < 4; i++) sessionm.score(Model.Level.EASY, 100);
		sessionm.score(Model.Level.EASY, 0);
		for (int i = 0; i < 4; i++) sessionm.score(Model.Level.EASY, 100);
		Host.Pause(true);
		sessionm.score(Model.Level.EASY, 100);
		for (int i = 0; i < 5; i++) sessionm.score(Model.Level.HARD, 100);
		Assert.DoesNotContain("Easyx5", Actions());
		Assert.Equal("Hardx5", Actions().Last());
	}

	[Fact]
	public void AHighScoreWinsOverTheStreakAndLeavesItStanding()
	{
		Start();
		SessionMManager sessionm = SessionMManager.instance;
		for (int i = 0; i < 4; i++) sessionm.score(Model.Level.MEDIUM, 100);
		// 27501 counts as a high score. On this fifth score ScoreMedium is logged instead of
		// Mediumx5. The sixth score, another 100, still completes Mediumx5, so the high score
		// neither counts toward the streak nor breaks it. Skip(4) passes over the actions logged
		// by the first four scores.
		sessionm.score(Model.Level.MEDIUM, 27501);
		sessionm.score(Model.Level.MEDIUM, 100);
		Assert.Equal(new[] { "ScoreMedium", "Mediumx5" }, Actions().Skip(4));
	}

	[Fact]
	public void NothingIsLoggedBeforeTheSessionStartsOrWhenOptedOut()
	{
		// With frames: 1 the session has not started yet, so Early is dropped. Opt flips the
		// opt-in, so the first call opts out and the second opts back in.
		Start(frames: 1);
		SessionMManager.instance.logAction("Early");
		Run(Frame);
		SessionMManager.instance.Opt();
		SessionMManager.instance.logAction("OptedOut");
		SessionMManager.instance.Opt();
		SessionMManager.instance.logAction("OptedIn");
		Assert.Equal(new[] { "OptedIn" }, Actions());
	}

	[Fact]
	public void HomeButtonsReplayAfterAPauseAndTheNeuronSparks()
	{
		Start();
		Animator button = Find("Start").GetComponent<Animator>();
		Until(() => !button.enabled, 2.5f);
		// The button's Animator turns off within 2.5 s and back on within a further 3.1 s, a pause
		// between plays.
		Until(() => button.enabled, 3.1f);
		// Host.Scene is searched because Stage.Find asserts the object is on screen.
		GameObject spark = Host.Scene().First(go => go.name == "Spark");
		Until(() => spark.activeSelf, 8);
		Assert.Contains(spark.GetComponent<Animation>().playing, new[] { "SparkOut", "SparkIn" });
		// Once shown, the spark is hidden again within 1.1 s.
		Until(() => !spark.activeSelf, 1.1f);
	}

	[Fact]
	public void UnreachableMeansOfflineWithAWarningAndResumeChecksAgain()
	{
		Start(reachability: NetworkReachability.NotReachable);
		Assert.True(Configuration.instance.offline);
		Assert.NotNull(Find("WARNING"));
		Run(1.5f);
		// Even offline, SKUManager reports a finished fetch after 1.5 s.
		Assert.True(SKUManager.instance.hasFetched());
		Host.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Host.Pause(true);
		// Reachability is read again on resume, so the restored network clears offline.
		Host.Pause(false);
		Assert.False(Configuration.instance.offline);
	}

	[Fact]
	public void WiFiOnlyIsOfflineOffALocalNetwork()
	{
		Start(reachability: NetworkReachability.ReachableViaCarrierDataNetwork);
		// With requireWiFiConnection set, carrier data counts as offline. Pause(false) alone is
		// enough to check again.
		Configuration.instance.requireWiFiConnection = true;
		Host.Pause(false);
		Assert.True(Configuration.instance.offline);
		Host.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Host.Pause(false);
		Assert.False(Configuration.instance.offline);
	}
}
