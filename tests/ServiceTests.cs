/*
 * Covers the services around play: the more-games screen and its store links, banner ads with
 * their fallback and retry timing, analytics events, in-app purchases, and Facebook login, posts
 * and the friend dialog. The class implements the purchase, restore, login and share listener
 * interfaces, and each one appends a short line to heard, so tests can assert the order of
 * callbacks. Opened URLs, ad activity and analytics events are read back from Stage.Log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using norletia.unity.bakuro;
using norletia.unity.facebook;
using norletia.unity.x;
using static Stage;

public class ServiceTests : IAPManager.Listener, IAPManager.RestoreListener, FBManager.FBLoginListener, FBManager.FBShareListener
{
	readonly List<string> heard = new List<string>();

	void IAPManager.Listener.onPurchaseSuccess(string productid, string receipt) { heard.Add("paid " + productid); }
	void IAPManager.Listener.onPurchaseCancel(string productid) { heard.Add("cancel " + productid); }
	void IAPManager.Listener.onPurchaseFail(string productid, string error) { heard.Add("fail " + productid + " " + error); }
	void IAPManager.RestoreListener.onTransactionsRestored(bool success) { heard.Add("restored " + success); }
	void FBManager.FBLoginListener.FBLoginComplete() { heard.Add("login"); }
	void FBManager.FBLoginListener.FBFriendsComplete() { heard.Add("friends"); }
	void FBManager.FBShareListener.FBShareSuccess() { heard.Add("shared"); }
	void FBManager.FBShareListener.FBShareFail() { heard.Add("share failed"); }

	[Fact]
	public void MoreGamesListsTheStudiosOtherGamesAndOpensTheirStoreLinks()
	{
		Start();
		Run(1.5f);
		Click("MoreFromNorletia");
		Run(0.2f);
		Assert.Equal("wordladder", Find("NorletiaGame1").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("pipedreams", Find("NorletiaGame2").GetComponent<SpriteRenderer>().sprite.name);
		// Two games fill the screen, there is no third slot, and goonline is absent while online.
		Assert.Null(Host.Find("NorletiaGame3"));
		Assert.Null(Host.Find("goonline"));
		Click("NorletiaGame1");
		Click("MoreRateThis");
		Click("LikeFB");
		Click("MoreNorletia");
		// Each click logs an OpenURL line in click order: the chosen game's store page, this
		// game's own page for rating, the Facebook page and the studio site.
		Assert.Equal(new[] { "market://details?id=com.norletia.wordladder", "market://details?id=com.norletia.android.bakuro", "http://www.facebook.com/tilematchpage", "http://www.studio.example" },
			Log.Where(l => l.StartsWith("OpenURL ")).Select(l => l.Substring(8)));
		Click("MoreBack");
		Assert.Equal("Home", Application.loadedLevelName);

		// Setting the Java static read by store detection switches the rating link to the Amazon
		// store form.
		Host.javaStatics["com.norletia.unity.appstoredetect.AmazonStoreDetect.isAmazonStore"] = true;
		Host.reachability = NetworkReachability.NotReachable;
		Click("MoreFromNorletia");
		Run(0.2f);
		// Offline, the more-games screen shows goonline instead.
		Assert.True(Find("goonline").activeSelf);
		Click("MoreRateThis");
		Assert.Equal("OpenURL amzn://apps/android?p=com.norletia.android.bakuro", Log.Last());
	}

	[Fact]
	public void AdsShowAmazonFirstFallBackToAdMobAndCloseWhenTheLevelIsLeft()
	{
		Play();
		Assert.Contains("Amazon banner shown", Log);
		// The Amazon banner is tried first, and AdMob is not loaded while Amazon succeeds.
		Assert.DoesNotContain("AdMob banner load", Log);
		Click("GoHome");
		Run(0.5f);
		// Leaving the level hides the Amazon banner, and the filtered Last picks the latest Amazon
		// line.
		Assert.Equal("Amazon banner hidden", Log.Last(l => l.StartsWith("Amazon")));

		Log.Clear();
		Host.reachability = NetworkReachability.NotReachable;
		Click("Start");
		Click("L1Easy");
		Run(3 * Frame);
		// Offline, the Amazon load fails and its banner hides, and only then does AdMob load.
		Assert.Equal(new[] { "Amazon banner load", "Amazon banner hidden", "AdMob banner load" }, Log.Where(l => l.Contains("banner load") || l == "Amazon banner hidden"));
	}

	/// <summary>Into a level whose first ad answers come while there is no network.</summary>
	static void EnterWithoutNetworkFor(int frames)
	{
		Start();
		Run(1.5f);
		Click("Start");
		Host.reachability = NetworkReachability.NotReachable;
		Click("L1Easy");
		// The frames argument sets how long the first ad answers see no network. With two frames
		// both Amazon and AdMob fail. With one frame, AdMob can still load after the network
		// returns.
		Run(frames * Frame);
		Host.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	/// <summary>
	/// Counts only exact load lines, so Amazon's shown and hidden lines are left out.
	/// </summary>
	static int AmazonLoads() { return Log.Count(l => l == "Amazon banner load"); }

	[Fact]
	public void AmazonIsRetriedAfterFifteenSecondsWhenAdMobFailedToo()
	{
		EnterWithoutNetworkFor(2);
		Assert.DoesNotContain("AdMob banner shown", Log);
		Run(14.5f);
		Assert.Equal(1, AmazonLoads());
		Run(1);
		// After both fail, Amazon has loaded once at 14.5 s and twice by 15.5 s.
		Assert.Equal(2, AmazonLoads());
	}

	[Fact]
	public void AmazonIsRetriedAfterSixtySecondsWhileAdMobShows()
	{
		EnterWithoutNetworkFor(1);
		Run(Frame);
		Assert.Contains("AdMob banner shown", Log);
		Run(58);
		Assert.Equal(1, AmazonLoads());
		Run(2);
		// While AdMob shows, the second Amazon load comes between 58 s and 60 s.
		Assert.Equal(2, AmazonLoads());
	}

	[Fact]
	public void NoBannerReappearsAfterCloseAd()
	{
		Play();
		Log.Clear();
		AdManager.instance.loadAd();
		AdManager.instance.closeAd();
		Run(1);
		// closeAd right after loadAd leaves no line ending in shown a second later.
		Assert.DoesNotContain(Log, l => l.EndsWith("shown"));
	}

	[Fact]
	public void AnalyticsGetsTheInstallTheLevelStartTheScoreAndTheSession()
	{
		Play();
		Clear();
		Host.Pause(true);
		Host.Pause(false);
		string score = Find("score").GetComponent<TextMesh>().text;
		// Analytics lines begin with "analytics ", which is 10 characters. The expected order is
		// the install, the level start and the score, whose value matches the score dialog text,
		// then session end and start from the pause and resume.
		Assert.Equal(new[] { "event category=Install action= label=fresh_install value=0", "event category=EASY action=Start label= value=0", "event category=EASY action=Score label= value=" + score, "session end", "session start" },
			Log.Where(l => l.StartsWith("analytics ")).Select(l => l.Substring(10)));
	}

	[Fact]
	public void PurchasesAnswerUnpaidAndOnlyPricedSkusAreSold()
	{
		Start();
		Run(1.5f);
		List<SKU> skus = SKUManager.instance.allSKUs();
		IAPManager.SetupIAP(skus);
		// Single requires exactly one priced SKU.
		SKU priced = skus.Single(s => s.price > 0), free = skus.First(s => s.price == 0);
		Assert.True(IAPManager.ready());
		Assert.False(IAPManager.AmazonAppStore());
		Assert.Equal("$0.99", IAPManager.getLocalizedPrice(priced));
		Assert.Null(IAPManager.getLocalizedPrice(free));
		IAPManager.Purchase(priced, this);
		IAPManager.Purchase(free, this);
		IAPManager.Purchase(null, this);
		Assert.False(IAPManager.hasPurchased(priced));
		IAPManager.restoreTransactions(this);
		// The priced SKU fails with "combination unknown". The free SKU and null fail with "no
		// item", and null gives an empty product id. Nothing counts as bought, and restore reports
		// true.
		Assert.Equal(new[] { "fail combination unknown", "fail " + free.productid + " no item", "fail  no item", "restored True" }, heard);
	}

	[Fact]
	public void FacebookLogsInWithBothFriendListsPostsAndLogsOut()
	{
		Start();
		FBManager fb = FBManager.instance;
		// Login with true reports login and then friends.
		fb.Login(this, true);
		Run(2 * Frame);
		Assert.Equal(new[] { "login", "friends" }, heard);
		Assert.Equal("Local Tester", fb.UserName());
		Assert.Equal(new[] { "Ada Tester", "Bo Tester", "Cy Tester", "Di Tester", "Ed Tester" }, fb.getFriends(FBManager.FriendCategory.All).Select(f => f.friendname));
		// Two of the five friends are gamers.
		Assert.Equal(2, fb.getFriends(FBManager.FriendCategory.Gamers).Count);
		fb.Post("hello", this);
		fb.PostScreenshot("shot", Path.Combine(Application.streamingAssetsPath, "skus.json"), this);
		fb.PostScreenshot("bytes", new byte[] { 1, 2 }, this);
		Run(Frame);
		// The byte-array screenshot is posted with a link, while the file-path one is not.
		Assert.Equal(new[] { "me/feed message=hello", "me/photos caption=shot", "me/photos caption=bytes link=http://www.tilegame.example" }, FB.posts.Skip(FB.posts.Count - 3));
		fb.Logout();
		Assert.False(fb.IsLoggedIn());
		fb.Post("unseen", this);
		Run(Frame);
		// The post after Logout adds no shared line, leaving three for the three earlier posts.
		Assert.Equal(3, heard.Count(h => h == "shared"));
	}

	[Fact]
	public void TheFriendDialogPagesBySwipesAndSharesWithTheChosenFriend()
	{
		Start();
		FBManager.instance.Login(this, true);
		Run(2 * Frame);
		var go = new GameObject("FriendDialog");
		FBFriendDialog dialog = go.AddComponent<FBFriendDialog>();
		dialog.DUI = new GameObject("friends");
		dialog.nofriends = new GameObject("nofriends");
		dialog.share = new FBShare { shareheader = "Play with me" };
		dialog.listener = this;
		// Two entries, each with a TextMesh and an avatar renderer, are wired by hand. Only the
		// fields set here are given to the dialog.
		dialog.entries = new[] { "first", "second" }.Select(n =>
		{
			FBFriendDialogEntry entry = new GameObject(n).AddComponent<FBFriendDialogEntry>();
			entry.friendname = entry.gameObject.AddComponent<TextMesh>();
			entry.friendavatar = new GameObject("avatar");
			entry.friendavatar.AddComponent<MeshRenderer>();
			return entry;
		}).ToArray();
		dialog.DialogOpen();
		Run(Frame);
		Assert.Equal("Ada Tester", dialog.entries[0].friendname.text);
		Host.Touch(new Touch { phase = TouchPhase.Began, position = new Vector2(300, 0) });
		Run(Frame);
		Host.Touch(new Touch { phase = TouchPhase.Ended, position = new Vector2(200, 0) });
		Run(Frame);
		// A swipe from x 300 to 200 on the first page lands on the page holding only Ed Tester, so
		// the second entry is hidden.
		Assert.Equal("Ed Tester", dialog.entries[0].friendname.text);
		Assert.False(dialog.entries[1].gameObject.activeSelf);
		Host.Click(dialog.entries[0].gameObject);
		Run(Frame);
		// Clicking an entry posts a feed to that friend's id, 2003, named with the share header.
		Assert.StartsWith("feed to=2003 name=Play with me", FB.posts.Last());
		Assert.Equal("shared", heard.Last());
		// After the share, the dialog hides its DUI.
		Assert.False(dialog.DUI.activeSelf);
	}
}
