using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using norletia.unity.bakuro;
using static Stage;

public class GameTests
{
	/// <summary>
	/// Cells whose icon has the given name: two for a dealt pair, empty when the deal holds no such
	/// icon.
	/// </summary>
	static Cell[] Wild(string name) { return Model.instance.cells.Where(c => Icon(c) == name).ToArray(); }

	static void AllWildcards() { Wildcards.instance.pickMode = Wildcards.PICKMODE.DEBUGALL; }

	static int Clones(string prefab) { return Host.Scene().Count(go => go.name == prefab + "(Clone)"); }

	/// <summary>
	/// The flash clone is left out so that the one flash from the final pair does not count as a
	/// match effect.
	/// </summary>
	static int Effects() { return Host.Scene().Count(go => go.name.EndsWith("(Clone)") && go.name != "flash(Clone)"); }

	[Fact]
	public void AGameDealsAServedPackInPairsSpinsTheBoardAndStartsTheTimer()
	{
		Play();
		string[] icons = Model.instance.cells.Select(Icon).ToArray();
		Assert.Equal(12, icons.Length);
		// Every icon must occur an even number of times. An icon dealt as two pairs (count 4)
		// still passes.
		Assert.All(icons.GroupBy(i => i), g => Assert.Equal(0, g.Count() % 2));
		Assert.Contains(icons, i => i.StartsWith("sheet02") || i.StartsWith("sheet03"));
		Assert.Equal(Animator.StringToHash("BoardSpin360"), Find("Board").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash);
		Assert.Null(Host.Find("Loading"));
		Assert.True(Played("gong"));
		Run(1);
		Assert.True(Played("tick"));
		// One second after the start the timer reads about 59, so a game starts at 60 seconds,
		// give or take 0.1.
		Assert.InRange(Model.instance.timeRemaining, 58.9f, 59.1f);
	}

	[Fact]
	public void APairIsExposedAMismatchFlipsBackGoingBackHintsAndASlideRevealsNothing()
	{
		Play();
		Cell[] wrong = Mismatch();
		Turn(wrong[0], wrong[1]);
		Assert.All(wrong, c => Assert.False(c.isRevealed() || c.isExposed()));
		// Clearing the log makes the next check see only what this reveal logs.
		Log.Clear();
		Reveal(wrong[0]);
		Assert.True(Played("hmmh"));
		Reveal(wrong[1]);
		// Wait for play to resume before turning the next tiles.
		Until(() => Model.instance.playing);

		Cell[] pair = Pair();
		Turn(pair[0], pair[1]);
		Assert.All(pair, c => Assert.True(c.isExposed()));
		Cell other = Pair()[0];
		// Sliding a tile that is not revealed must leave it hidden.
		Host.Slide(other.transform.parent.gameObject);
		Run(1);
		Assert.False(other.isRevealed());
	}

	[Fact]
	public void AMatchedGravityPairMakesTheTilesFall()
	{
		Play(setup: AllWildcards);
		Cell[] demon = Wild("Demon");
		Turn(demon[0], demon[1]);
		Cell[] gravity = Wild("Gravity");
		Turn(gravity[0], gravity[1]);
		Assert.True(Model.instance.fallingTiles);
		Assert.True(Played("gravity"));
		Assert.All(Model.instance.cells.Where(c => !c.isExposed()), c => Assert.True(c.transform.parent.GetComponent<Rigidbody>().useGravity));
		Assert.Equal(0, Host.Scene().Count(go => go.GetComponent<Wildcard>() != null));
	}

	[Fact]
	public void TheDemonBringsEveryTileBackReshuffled()
	{
		Play(setup: AllWildcards);
		Cell[] sneaker = Wild("Sneaker");
		Turn(sneaker[0], sneaker[1]);
		string[] before = Model.instance.cells.Select(Icon).OrderBy(i => i).ToArray();
		Cell[] demon = Wild("Demon");
		Turn(demon[0], demon[1]);
		Assert.True(Played("maniacal"));
		Assert.All(Model.instance.cells, c => Assert.False(c.isExposed() || c.isRevealed()));
		Assert.Equal(before, Model.instance.cells.Select(Icon).OrderBy(i => i).ToArray());
	}

	[Fact]
	public void TheJokerRevealsThePartnerOfTheNextTile()
	{
		Play(setup: AllWildcards);
		Cell[] joker = Wild("Joker");
		Turn(joker[0], joker[1]);
		Cell next = Wild("Popcorn")[0];
		Reveal(next);
		Until(() => Model.instance.playing);
		Assert.All(Wild("Popcorn"), c => Assert.True(c.isExposed()));
	}

	[Fact]
	public void PopcornExposesOnlyWholePairs()
	{
		Play(setup: AllWildcards);
		Cell[] popcorn = Wild("Popcorn");
		UnityEngine.Random.seed = 1; // a draw that picks both tiles of one pair
		Turn(popcorn[0], popcorn[1]);
		Assert.True(Played("burp"));
		// One pop is logged per exposed tile other than the two popcorn tiles themselves.
		Assert.Equal(Model.instance.cells.Count(c => c.isExposed()) - 2, Log.Count(l => l == "♪ pop"));
		// A pair's tiles must be exposed together: the first and last cell of each icon group
		// agree.
		Assert.All(Model.instance.cells.GroupBy(Icon), pair => Assert.Equal(pair.First().isExposed(), pair.Last().isExposed()));
		Assert.True(Model.instance.cells.Count(c => c.isExposed()) > 2);
	}

	[Fact]
	public void TheSneakerFlashesTheTilesLeft()
	{
		Play(setup: AllWildcards);
		Cell[] sneaker = Wild("Sneaker");
		Reveal(sneaker[0]);
		Reveal(sneaker[1]);
		int flash = Animator.StringToHash("TileAnimationFlash");
		Until(() => Model.instance.cells.Any(c => c.tile.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash == flash));
		Assert.True(Played("scales"));
		Until(() => Model.instance.playing);
	}

	[Fact]
	public void ThePadlockLocksTheRestUntilTheKeysAreMatched()
	{
		Play(setup: AllWildcards);
		var picker = ScriptableObject.CreateInstance<IconPicker>();
		Wildcards.instance.pickMode = Wildcards.PICKMODE.RANDOM;
		Cell padlocked;
		// Redeal until the padlock lands on a cell that is not a key and a Keys pair is also
		// dealt.
		do
		{
			Model.instance.cells.ForEach(c => c.reset());
			picker.pick(Model.instance.pack, Model.instance.cells);
			Wildcards.instance.pick(Model.instance.cells);
			padlocked = Model.instance.cells.FirstOrDefault(c => c.getDecoration() == Wildcards.instance.padlock);
		} while (padlocked == null || Wildcards.instance.isKey(padlocked) || Wild("Keys").Length == 0);

		Cell partner = Model.instance.cells.First(c => c != padlocked && Icon(c) == Icon(padlocked));
		Turn(padlocked, partner);
		Assert.All(Model.instance.cells.Where(c => !Wildcards.instance.isKey(c)), c => Assert.True(c.isLocked()));
		Assert.False(padlocked.isExposed());
		Cell[] keys = Wild("Keys");
		Turn(keys[0], keys[1]);
		Assert.True(keys[0].isExposed());
		Assert.All(Model.instance.cells, c => Assert.False(c.isLocked()));
		Turn(padlocked, partner);
		Assert.True(padlocked.isExposed());
	}

	[Fact]
	public void GravityIsNotDealtWhenTilesAlreadyFall()
	{
		Play();
		var picker = ScriptableObject.CreateInstance<IconPicker>();
		foreach (bool falling in new[] { true, false })
		{
			Level.instance.fallingTiles = falling;
			bool dealt = false;
			// Forty deals give a random pick enough chances to deal Gravity when tiles are not
			// falling.
			for (int deal = 0; deal < 40; deal++)
			{
				picker.pick(Model.instance.pack, Model.instance.cells);
				Wildcards.instance.pick(Model.instance.cells);
				dealt |= Wild("Gravity").Length > 0;
			}
			Assert.Equal(!falling, dealt);
		}
		List<Cell> pair = Pair().ToList();
		// Picking wildcards over a single pair must not throw. This test has no other check for
		// it.
		for (int deal = 0; deal < 40; deal++) Wildcards.instance.pick(pair);
	}

	[Fact]
	public void LockedTilesNeverMatch()
	{
		Play();
		Cell[] pair = Pair();
		pair[0].setLocked(true);
		Turn(pair[0], pair[1]);
		Assert.False(pair[0].isExposed() || pair[1].isExposed());
	}

	[Fact]
	public void TheTimerTicksEachSecondAlarmsAtTenAndEndsAtZero()
	{
		Play();
		// The alarm must sound within 60 seconds of play.
		Until(() => Played("ringring"), 60);
		// At the alarm the two digit textures read 1 and 0.
		Assert.Equal("10", Find("D0").renderer.material.mainTexture.name + Find("D1").renderer.material.mainTexture.name);
		Assert.True(Played("tick"));
		Assert.False(Played("disconnect"));
		// Ten seconds remain at the alarm, so 12 seconds leave a margin for the end.
		Until(() => Played("disconnect"), 12);
		Assert.Equal("00", Find("D0").renderer.material.mainTexture.name + Find("D1").renderer.material.mainTexture.name);
	}

	[Fact]
	public void TheTimerHoldsWhileNotPlayingAndLosesNoTime()
	{
		Play();
		Run(2);
		float left = Model.instance.timeRemaining;
		Model.instance.playing = false;
		Run(5);
		Assert.Equal(left, Model.instance.timeRemaining);
		Model.instance.playing = true;
		Run(1);
		// Exactly one second is lost after resuming, within two frames either way.
		Assert.InRange(Model.instance.timeRemaining, left - 1 - 2 * Frame, left - 1 + 2 * Frame);
	}

	[Fact]
	public void TheLastPairEndsTheGameWithFireworksAndTheScore()
	{
		Play();
		Clear();
		Assert.True(Played("fireworks"));
		float left = Model.instance.timeRemaining;
		Run(2);
		// Once the game has ended, the timer must not run down.
		Assert.Equal(left, Model.instance.timeRemaining);
		Assert.True(Find("ScoreDialog").activeSelf);
		// The score is the remaining time in thousandths, truncated. For example, 42.5 seconds
		// left gives "42500".
		Assert.Equal(((int)(left * 1000)).ToString(), Find("score").GetComponent<TextMesh>().text);
		Assert.Equal(Animator.StringToHash("GoYouTubeShow"), Find("GoYouTube").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash);
		Assert.Contains(Log, l => l.StartsWith("SessionM action PlayEasy") || l.StartsWith("SessionM action ScoreEasy"));
	}

	[Fact]
	public void TheFinalPairSpawnsNoMatchEffects()
	{
		Play();
		while (Model.instance.cells.Count(c => !c.isExposed()) > 2) Turn(Pair()[0], Pair()[1]);
		int effects = Effects();
		// Earlier matches did spawn effects, so the equality below is not trivially true.
		Assert.True(Clones("white") > 0);
		Clear();
		Assert.Equal(effects, Effects());
		Assert.Equal(1, Clones("flash"));
	}

	[Fact]
	public void InGameCommandsGoHomeReloadTheLevelAndOpenTheVideo()
	{
		Play();
		Click("GoYouTube");
		Assert.Contains("Game._onGoYouTube", Log);
		Click("NextPuzzle");
		// Half a second lets the level reload before the wait for play.
		Run(0.5f);
		Until(() => Model.instance.playing);
		Assert.Equal(12, Model.instance.cells.Count);
		Assert.Equal("L1Easy", Application.loadedLevelName);
		Click("GoHome");
		Run(0.5f);
		Assert.Equal("Home", Application.loadedLevelName);
		Assert.Empty(Model.instance.cells);

		Play();
		Host.PressKey(KeyCode.Escape);
		Run(0.5f);
		Assert.Equal("Home", Application.loadedLevelName);
	}

	[Fact]
	public void AnIconPackThatCannotBeHadOpensNetworkErrorAndHomeLeadsBackToANewGame()
	{
		Play();
		Click("GoHome");
		Run(0.5f);
		ServerDown(() =>
		{
			Click("Start");
			Click("L1Easy");
			Until(() => Application.loadedLevelName == "NetworkError");
		});
		Click("GoHome");
		Assert.Equal("Home", Application.loadedLevelName);
		Click("Start");
		Click("L2Medium");
		Until(() => Model.instance.playing);
		Assert.Equal(16, Model.instance.cells.Count);
		// Loading NetworkError directly tests Escape there without needing a failed fetch.
		Application.LoadLevel("NetworkError");
		Run(Frame);
		Host.PressKey(KeyCode.Escape);
		Run(2 * Frame);
		Assert.Equal("Home", Application.loadedLevelName);
	}

	[Fact]
	public void TheSubjectsImageIsShownResampledTo512()
	{
		Play();
		// A local file keeps the network out. WWW gives an 8x8 placeholder texture for any URL, so
		// a 512 size can only come from resampling.
		Model.instance.subject = new Subject { urlImage = Path.Combine(Application.streamingAssetsPath, "skus.json") };
		EventBus.instance.fireOnEventDisplaySubject();
		// Two frames let the image load and then be shown.
		Run(2 * Frame);
		var texture = (Texture2D)Find("Display").renderer.material.mainTexture;
		Assert.Equal(512, texture.width);
		Assert.Equal(512, texture.height);
	}
}
