/*
 * Runs the "more games" screen. On start it asks an Android Java class whether to link to the
 * Amazon store or Google Play, hides every icon slot and requests a game list sized to the number
 * of slots. Each parsed game's icon then downloads in its own coroutine into the slot with the
 * same index, and the three game buttons open the store link of the game at that index. Parsing
 * drops the entry whose bundle id is this app's own, so indices count only the remaining games,
 * and the static useamazon choice is shared by the rate link and the game links.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using norletia.unity.bakuro;

namespace norletia.unity.morejargon
{
	public class NorletiaGame {
		public string iconurl;
		public string gamename;
		public string appstore;
		public string amazonmarket;
		public string googleplay;
		public string bundleid;
		public string website;
		
		/// <summary>
		/// Reads seven string fields; on any exception it logs and returns the object with the
		/// fields read so far.
		/// </summary>
		public static NorletiaGame parse(JSONObject jsonobject) {
			NorletiaGame puzzle = new NorletiaGame();
			try {
				puzzle.iconurl = jsonobject.GetField("iconurl").str;
				puzzle.gamename = jsonobject.GetField("gamename").str;
				puzzle.appstore = jsonobject.GetField("appstore").str;
				puzzle.amazonmarket = jsonobject.GetField("amazonmarket").str;
				puzzle.googleplay = jsonobject.GetField("googleplay").str;
				puzzle.bundleid = jsonobject.GetField("bundleid").str;
				puzzle.website = jsonobject.GetField("website").str;
			}
			catch (Exception e) {
				Debug.Log (e);
			}
			
			return puzzle;
		}
	}

	public class MoreFromNorletia : MonoBehaviour {
		public SpriteRenderer[] gameSprites;

		public GameObject goonline;

		MoreNorletiaGames games = null;

		/// <summary>
		/// 1 selects Amazon links and 0 Google Play; static, so the choice persists across scene
		/// loads.
		/// </summary>
		static int useamazon = 0;

		public void onGoHome() {
			Application.LoadLevel("Home");
		}

		public void onMoreBack() {
			Application.LoadLevel("Home");
		}

		public void onMoreRateThis() {
			_MoreRateThis();
		}

		public void onMoreNorletia() {
			Application.OpenURL("http://www.studio.example");
		}

		public void onNorletiaGame1() {
			_NorletiaGame1();
		}

		public void onNorletiaGame2() {
			_NorletiaGame2();
		}

		public void onNorletiaGame3() {
			_NorletiaGame3();
		}

		public void onLikeFB() {
			Application.OpenURL("http://www.facebook.com/tilematchpage");
		}

		void Start() {
			_Start();
		}

		void Update() {
			_Update();
		}
		
		void _Start() {
            // Google Play is chosen only when neither the forced-store flag nor the Amazon classes
            // are found; either one sets Amazon.
            AndroidJavaObject aso = new AndroidJavaObject("com.norletia.unity.appstoredetect.AmazonStoreDetect");
	            if (aso != null) {
	                bool isforcestore = aso.CallStatic<bool>("isAmazonStore");
	                bool hasamazon = aso.CallStatic<bool>("hasAmazonClasses");
                
	                bool usegoogle = !isforcestore && !hasamazon;
	                useamazon = usegoogle?0:1;
	            }
	            
			goonline.SetActive(false);
			StartCoroutine(coNorletiaGames());
		}
		
		void _Update() {
			// GetKey is true on every frame the key is held, so the Home load is requested each of
			// those frames.
			if (Input.GetKey(KeyCode.Escape)) {
				onMoreBack();
			}
		}

		IEnumerator coNorletiaGames() {
			foreach (var sr in gameSprites) {
                sr.gameObject.SetActive(false);
			}
		
			// The range runs from 0 to the slot count, for example "selection=0,3" for three
			// slots.
			string url = Bakuro.service(false) + "games/v1/games?selection=0,"+gameSprites.Length;
			var www = new WWW(url);
			yield return www;
			
			if (string.IsNullOrEmpty(www.error)) {
				try {
					var json = www.text;

					JSONObject jsonobject = new JSONObject(json);

					games = MoreNorletiaGames.parse(jsonobject);
					
				}
				catch (Exception e) {
					Debug.Log (e);
				}
			}

			// games stays null only when the request failed or parsing threw past
			// MoreNorletiaGames.parse, and then the go-online notice is shown.
			if (games != null) {
				for (var i=0;i<games.games.Length;i++) {
					StartCoroutine(fetchGameImage(games.games[i].iconurl, i));

				}
			}
			else {
				goonline.SetActive(true);
			}
		}

		/// <summary>
		/// Icons past the last slot are skipped; a slot becomes visible only after its download
		/// finishes, with the sprite pivot at its centre.
		/// </summary>
		IEnumerator fetchGameImage(string avatarurl, int index) {
			if (index >= gameSprites.Length) {
				yield break;
			}


			var www = new WWW(avatarurl);
			
			yield return www;
			Texture2D tex = www.texture;
			SpriteRenderer sr = gameSprites[index];
			sr.gameObject.SetActive(true);

			var sprite = Sprite.Create(
				tex,
				new Rect(0,0,tex.width, tex.height),
				new Vector2(0.5f, 0.5f));
			sr.sprite = sprite;		
		}

		/// <summary>
		/// Opens this app's page through the Amazon scheme when useamazon is 1, otherwise through
		/// the Google Play market scheme.
		/// </summary>
		void _MoreRateThis() {
			string bakuroappstore = "http://www.tilematch.example";
			if (useamazon == 1) {
				bakuroappstore = "amzn://apps/android?p=com.norletia.android.bakuro";
			}
			else {
				bakuroappstore = "market://details?id=com.norletia.android.bakuro";
			}
			Application.OpenURL(bakuroappstore);
		}

		/// <summary>
		/// Each button checks the list length, so a tap before loading or with too few games does
		/// nothing.
		/// </summary>
		void _NorletiaGame1() {
			if (games == null || games.games.Length < 1) {
				return;
			}

			NorletiaGame game  = games.games[0];
			invokeGame(game);
		}

		void _NorletiaGame2() {
			if (games == null || games.games.Length < 2) {
				return;
			}
			
			NorletiaGame game  = games.games[1];
			invokeGame(game);
		}

		void _NorletiaGame3() {
			if (games == null || games.games.Length < 3) {
				return;
			}
			
			NorletiaGame game  = games.games[2];
			invokeGame(game);
		}

		/// <summary>
		/// Uses the same store choice as the rate button.
		/// </summary>
		void invokeGame(NorletiaGame game) {
			if (game == null) {
				return;
			}
			
			string appstore = game.website;
			if (useamazon == 1) {
				appstore = game.amazonmarket;
			}
			else {
				appstore = game.googleplay;
			}
			Application.OpenURL(appstore);
		}

	}

	public class MoreNorletiaGames {
		public static readonly string BUNDLE = "com.norletia.flipout";

		public int totalgames;
		public int numgames;
		public NorletiaGame[] games;
		
		public static MoreNorletiaGames parse(JSONObject jsonobject) {
			MoreNorletiaGames puzzle = new MoreNorletiaGames();
			try {
				JSONObject wrapper = jsonobject.GetField("games");
				puzzle.totalgames = (int)wrapper.GetField("totalgames").n;
				puzzle.numgames = (int)wrapper.GetField("numgames").n;
				JSONObject gamelist = wrapper.GetField("games");
				List<NorletiaGame> moregames = new List<NorletiaGame>();
				foreach (JSONObject obj in gamelist.list) {
					NorletiaGame game = NorletiaGame.parse(obj);
					
					// Skipping this app's own entry shifts later games down, so slot and button i
					// refer to the i-th remaining game.
					if (!BUNDLE.Equals(game.bundleid)) {
						moregames.Add(game);
					}
				}
				puzzle.games = moregames.ToArray();
			}
			catch (UnityException e) {
				Debug.Log (e);
			}
			
			return puzzle;
		}
		
	}

}
