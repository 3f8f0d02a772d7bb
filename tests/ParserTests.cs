/*
 * Exercises the JSON parsers, the URL escape routine and small helpers, mostly without the UI.
 * Json swaps single quotes for double quotes so the samples stay readable inside C# literals. The
 * class implements Inventory.Callback itself, so the last test can pass this to Inventory.cache
 * and read either the loaded object or the failure from its two fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using norletia.unity.bakuro;
using norletia.unity.morejargon;
using norletia.unity.x;
using static Stage;

public class ParserTests : Inventory.Callback
{
	UnityEngine.Object loaded;
	bool failed;

	void Inventory.Callback.onCompleted(Inventory inventory, UnityEngine.Object o) { loaded = o; }
	void Inventory.Callback.onFailed(Inventory inventory) { failed = true; }

	static JSONObject Json(string json) { return new JSONObject(json.Replace('\'', '"')); }

	[Fact]
	public void SkusParseFromTheirNestedShapesWithTruncatedNumbers()
	{
		string sku = "{'id': 2.9, 'objectid': 'o', 'productid': 'clip', 'version': 1.8, 'type': 'pack', 'rating': 'pg', 'price': 24.5}";
		SKU one = SKU.parse(Json(sku));
		// Integer fields are truncated, not rounded: id 2.9 becomes 2 and version 1.8 becomes 1,
		// while price keeps 24.5 as a float.
		Assert.Equal("SKU<2,clip,V1>", one.ToString());
		Assert.Equal(24.5f, one.price);
		// Equality ignores price, so the copy priced 1 still equals the first.
		Assert.Equal(one, SKU.parse(Json(sku.Replace("24.5", "1"))));
		// SKUS.parse takes a raw string rather than a JSONObject, so the quotes are swapped by
		// hand here.
		SKUS page = SKUS.parse(("{'skus': {'count': 1, 'total': 32, 'skus': [" + sku + "]}}").Replace('\'', '"'));
		Assert.Equal("SKUS<1/32,1>", page.ToString());
		// A SKU with only an id makes the whole page parse throw.
		Assert.ThrowsAny<System.Exception>(() => SKUS.parse("{\"skus\": {\"count\": 1, \"total\": 1, \"skus\": [{\"id\": 1}]}}"));
	}

	[Fact]
	public void LeadersParseUnderLeadersLeadersAndSortHighestFirst()
	{
		LeaderBoard board = LeaderBoard.parse(Json("{'leaders': {'totalleaders': 7, 'numleaders': 2, 'leaders': [" +
			"{'rank': 1, 'level': 2, 'name': 'Ann', 'highscore': 100.9, 'timestamp': 't1'}, {'rank': 2, 'level': 2, 'name': 'Bob', 'highscore': 300, 'timestamp': 't2'}]}}"));
		Assert.Equal(7, board.totalleaders);
		// 100.9 truncates to 100.
		Assert.Equal(100, board.leaders[0].highscore);
		// LeaderSort orders by highscore from highest: Bob with 300 comes before Ann with 100.
		Array.Sort(board.leaders, new LeaderSort());
		Assert.Equal(new[] { "Bob", "Ann" }, board.leaders.Select(l => l.name));
		// Without a leaders field, parse returns null instead of throwing.
		Assert.Null(LeaderBoard.parse(Json("{'board': {}}")));
	}

	[Fact]
	public void PuzzlesStatusAndSubjectsParse()
	{
		string puzzle = "{'id': 12, 'language': 'en', 'category': 'c', 'name': 'n', 'blurb': 'b', 'hint': 'h', 'rating': 'g', 'difficulty': 3.7, 'rank': 4, 'status': 1}";
		Puzzle wrapped = Puzzle.parse(Json("{'puzzle': " + puzzle + "}"));
		Assert.Equal(12, wrapped.id);
		Assert.Equal(3, wrapped.difficulty);
		// Puzzle.parse expects the puzzle wrapper, while parsePuzzle takes the inner object
		// directly.
		Assert.Equal("h", Puzzle.parsePuzzle(Json(puzzle)).hint);
		// 32.6 truncates to the unsigned 32.
		Assert.Equal(32u, Status.parse(Json("{'status': {'numpuzzles': 32.6}}")).numpuzzles);
		Subject subject = Subject.parse(Json("{'subject': 's', 'title': 'A title', 'urlLink': 'l', 'urlImage': 'i', 'width': 640, 'height': 480.5}"));
		Assert.Equal("A title", subject.title);
		Assert.Equal(480, subject.height);
	}

	[Fact]
	public void TheGamesListLeavesThisGamesOwnBundleOut()
	{
		string game = "{'iconurl': 'i', 'gamename': 'NAME', 'appstore': 'a', 'amazonmarket': 'm', 'googleplay': 'g', 'bundleid': 'BUNDLE', 'website': 'w'}";
		MoreNorletiaGames games = MoreNorletiaGames.parse(Json("{'games': {'totalgames': 3, 'numgames': 3, 'games': [" +
			string.Join(",", new[] { "com.a", MoreNorletiaGames.BUNDLE, "com.b" }.Select(b => game.Replace("BUNDLE", b).Replace("NAME", b))) + "]}}"));
		Assert.Equal(3, games.numgames);
		// numgames still reads 3, yet the entry carrying the game's own BUNDLE is dropped, leaving
		// two.
		Assert.Equal(new[] { "com.a", "com.b" }, games.games.Select(g => g.gamename));
		Assert.Equal("g", games.games[0].googleplay);
	}

	[Fact]
	public void EscapeKeepsLettersDigitsAndSevenMarksAndHexEscapesTheRest()
	{
		// Letters, digits and the seven marks *+-./@_ pass through. Other characters become %XX,
		// or %uXXXX for each UTF-16 unit above one byte, so the emoji gives two escapes.
		Assert.Equal("aZ09*+-./@_%20%7E%FC%u20AC%uD83D%uDE00", EscapeUnicode.escape("aZ09*+-./@_ ~ü€😀"));
		// Null in gives null out.
		Assert.Null(EscapeUnicode.escape(null));
	}

	[Fact]
	public void HelpersShuffleTellTheServiceAndBundleAndCacheAPack()
	{
		Start();
		var items = Enumerable.Range(0, 20).ToList();
		items.shuffle();
		Assert.Equal(Enumerable.Range(0, 20), items.OrderBy(i => i));
		// With seed 7, shuffling twenty items keeps every item but must move at least one.
		Assert.NotEqual(Enumerable.Range(0, 20), items);
		// Shuffling two items twenty times, for both a List and an array, must sometimes leave 0
		// first, so the first slot is allowed to stay in place.
		Assert.Contains(Enumerable.Range(0, 20).Select(n => { var two = new List<int> { 0, 1 }; two.shuffle(); return two[0]; }), first => first == 0);
		Assert.Contains(Enumerable.Range(0, 20).Select(n => { var two = new[] { 0, 1 }; two.shuffle(); return two[0]; }), first => first == 0);
		Assert.Equal("http://service.example/", Bakuro.service(false));
		// The flag selects offline: false gives the server address, true gives the streaming
		// assets folder.
		Assert.Equal(Application.streamingAssetsPath + "/", Bakuro.service(true));
		Assert.Equal("http://service.example/storage/v1/bundle?bucket=game-flipout-android&object=", Bakuro.bundle(false));
		Assert.Equal(Application.streamingAssetsPath + "/bundle/", Bakuro.bundle(true));
		Bakuro.info(true);
		Assert.Contains("Application.platform: LinuxPlayer", Log);

		GameObject host = new GameObject("host");
		Inventory inventory = host.AddComponent<Inventory>();
		inventory.cache(inventory, this, Bakuro.bundle(false) + "norletia.bakuro.icons.sheet03.pack.u3d", 1);
		Run(Frame);
		// A bundle from the server loads within one frame as a Pack with 12 icons.
		Assert.Equal(12, ((GameObject)loaded).GetComponent<Pack>().icons.Length);
		inventory.cache(inventory, this, Bakuro.bundle(true) + "none.u3d", 1);
		Run(Frame);
		// A missing local file reaches onFailed instead.
		Assert.True(failed);
	}
}
