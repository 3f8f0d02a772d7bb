/*
 * Plays a level to its end with Play and Clear, then drives the score dialog and the leaderboards
 * against the game's server. Place and Placed also call that server directly, to set up entries
 * and to count them. One server runs for the whole test run, so names carry part of a fresh GUID
 * to tell them apart. Text reads a named child's TextMesh, and Names collects the name field of
 * each entry1 to entry30 that is on screen.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using norletia.unity.bakuro;
using static Stage;

public class ScoreTests
{
	static string Text(GameObject entry, string field) { return entry.transform.Cast<Transform>().First(t => t.name == field).GetComponent<TextMesh>().text; }

	static string[] Names() { return Enumerable.Range(1, 30).Select(i => Host.Find("entry" + i)).Where(e => e != null).Select(e => Text(e, "name")).ToArray(); }

	static int Placed(int level)
	{
		string board = Ask("/leaderboard/v1/leaders?leaderboard=bakuroleaderboard&level=" + level + "&max=1");
		// Only totalleaders is read, the count of every entry on the level's board, so max=1 is
		// enough.
		return (int)new JSONObject(board).GetField("leaders").GetField("totalleaders").n;
	}

	static void Place(string name, int score, int level)
	{
		Ask("/leaderboard/v1/place?leaderboard=bakuroleaderboard&name=" + name + "&highscore=" + score + "&level=" + level + "&max=1");
	}

	static void EnterName(string name)
	{
		Click("EnterName");
		Assert.True(Host.Type(name));
		// The typed name needs three frames to reach the dialog.
		Run(3 * Frame);
	}

	[Fact]
	public void ASubmittedScoreIsPlacedAndShownOnTheLevelsLeaderboard()
	{
		Play();
		Clear();
		EnterName("Submitter " + Guid.NewGuid().ToString("N").Substring(0, 6));
		string name = Find("name").GetComponent<TextMesh>().text;
		string score = Find("score").GetComponent<TextMesh>().text;
		Click("ScoreSubmit");
		// Host.Find gives null once the dialog is gone, which Assert.False accepts through Unity's
		// bool conversion of an Object.
		Assert.False(Host.Find("ScoreDialog"));
		Assert.True(Find("LeaderboardDialog").activeSelf);
		// The new entry's rank is not known, so it is looked up by name among the first ten.
		GameObject entry = Enumerable.Range(1, 10).Select(i => Find("entry" + i)).First(e => Text(e, "name") == name);
		Assert.Equal(score, Text(entry, "score"));
	}

	[Fact]
	public void TheNameIsCappedAtTwentyCharacters()
	{
		Play();
		Clear();
		EnterName("abcdefghijklmnopqrstuvwxyz");
		// Of 26 letters, the first 20 are kept.
		Assert.Equal("abcdefghijklmnopqrst", Find("name").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void WithoutANameOnlyTheLeadersAreFetched()
	{
		Play();
		Clear();
		EnterName(string.Empty);
		int before = Placed(1);
		Click("ScoreSubmit");
		Assert.True(Find("LeaderboardDialog").activeSelf);
		// An empty name skips placing, so the level's count is unchanged while the board still
		// opens.
		Assert.Equal(before, Placed(1));
	}

	[Fact]
	public void ASecondSubmitIsIgnored()
	{
		Play();
		Clear();
		EnterName("Twice");
		int before = Placed(1);
		GameObject submit = Find("ScoreSubmit");
		Host.Click(submit);
		Host.Click(submit);
		Run(2 * Frame);
		// Two clicks land before any frame runs, yet the level gains exactly one entry.
		Assert.Equal(before + 1, Placed(1));
	}

	[Fact]
	public void TheAllBoardShowsEachLevelInItsSliceBothTabsAndGoOnlineOffline()
	{
		string tag = Guid.NewGuid().ToString("N").Substring(0, 4);
		// Scores of 2000000000 minus the level are placed before Start so each tagged name leads
		// its level. The all board shows ten entries per level, so level n's leader sits at index
		// (n-1)*10.
		for (int level = 1; level <= 3; level++) Place("L" + level + tag, 2000000000 - level, level);
		Start();
		Click("Leaderboard");
		Run(0.2f);
		string[] names = Names();
		Assert.Equal(30, names.Length);
		for (int level = 1; level <= 3; level++) Assert.Equal("L" + level + tag, names[(level - 1) * 10]);
		Click("ToggleAllTime");
		Run(0.2f);
		Assert.Equal("recent-selected", Find("recentTab").GetComponent<SpriteRenderer>().sprite.name);
		// On the other tab, L2's tagged name still leads the second slice of ten.
		Assert.Equal("L2" + tag, Names()[10]);
		Click("DialogClose");
		Assert.Null(Host.Find("LeaderboardDialog"));

		Host.reachability = NetworkReachability.NotReachable;
		Click("Leaderboard");
		Assert.True(Find("goonline").activeSelf);
		// Offline, the board shows goonline and every name field is empty.
		Assert.All(Names(), n => Assert.Equal(string.Empty, n));
	}

	[Fact]
	public void AFailedRequestLeavesTheBoardEmptyAndTheNextOpenFetchesAgain()
	{
		Start();
		ServerDown(() =>
		{
			Click("Leaderboard");
			// With the server stopped, the board opens empty. ServerDown restarts it on the same
			// port afterwards.
			Assert.All(Names(), n => Assert.Equal(string.Empty, n));
			Click("DialogClose");
		});
		Place("Fetched", 2000000000, 1);
		Click("Leaderboard");
		Run(0.2f);
		// The failed request is not cached: the next open fetches again and finds Fetched first.
		Assert.Equal("Fetched", Names()[0]);
	}

	[Fact]
	public void SharingTheScoreLogsInPostsAndSaysSo()
	{
		Play();
		Clear();
		string score = Find("score").GetComponent<TextMesh>().text;
		Click("ScoreShare");
		Run(2 * Frame);
		Assert.True(FB.IsLoggedIn);
		Assert.Contains(FB.posts, p => p.Contains("I got a score of " + score));
		Assert.True(Find("FBSuccessDialog").activeSelf);
		// Sharing also logs the ShareScore action to SessionM.
		Assert.Contains("SessionM action ShareScore", Log);
	}
}
