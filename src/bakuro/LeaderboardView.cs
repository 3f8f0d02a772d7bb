/*
 * Runs the leaderboard dialog with two tabs, all-time and recent, and fills a fixed set of
 * BoardEntry slots from the leaderboard web service. Opening the dialog resets to the all-time tab
 * and checks reachability, then fetch either shows a board that is already cached or starts
 * coLeaderboard. For the ALL level the coroutine chains three requests (levels 1, 2, 3) into the
 * current tab's list and shows them once all three are in; for a single level it caches one board
 * per tab. The leaderboard field is shared state: the coroutine writes each result there, and the
 * two-argument displayBoard reads whatever it holds at the moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace norletia.unity.bakuro
{
    public class LeaderboardView : MonoBehaviour {
		public BoardEntry[] entries;

		public Model.Level level;
		public GameObject spinner;
		public GameObject goonline;

		public GameObject DUI;

		public SpriteRenderer alltimeSR;
		public SpriteRenderer todaySR;
		public Sprite alltimeSel;
		public Sprite todaySel;
		public Sprite alltimeNor;
		public Sprite todayNor;

		/// <summary>
		/// Holds the board being fetched or drawn; coLeaderboard and the ALL branch of displayBoard
		/// overwrite it before the per-level displayBoard reads it.
		/// </summary>
		LeaderBoard leaderboard = null;

		LeaderBoard todayleaderboard = null;
		LeaderBoard alltimeleaderboard = null;

		/// <summary>
		/// Points at whichever of the two per-tab lists matches the current tab; set in fetch and
		/// appended to by coLeaderboard.
		/// </summary>
		List<LeaderBoard> allboards = null;
		readonly List<LeaderBoard> allboardstoday = new List<LeaderBoard>();
		readonly List<LeaderBoard> allboardsalltime = new List<LeaderBoard>();

        bool alltime = true;

		public void onDialogClose() {
			_DialogClose();
		}

		public void onToggleAllTime() {
			_ToggleAllTime();
		}

		public void onLeaderboard() {
			_onLeaderboard();
		}

		public void onPlayAgain() {
		}

		void Start() {
			DUI.SetActive(false);
		}

		/// <summary>
		/// Each open starts on the all-time tab with every slot cleared and the spinner off before
		/// any request goes out.
		/// </summary>
		public void _onLeaderboard() {
			alltime = true;

			clearBoard();
			setSprites();

			spinner.SetActive(false);

			// Offline, only the go-online notice is shown and no request is made, so the slots
			// stay empty.
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				goonline.SetActive(true);
			}
			else {
				goonline.SetActive(false);
				fetch();
			}

			DUI.SetActive(true);
		}

		void setSprites() {
			if (alltimeSR == null || todaySR == null) {
				return;
			}

			// The active tab gets its selected sprite and the other tab its normal sprite.
			alltimeSR.sprite = alltime?alltimeSel:alltimeNor;
			todaySR.sprite = (!alltime)?todaySel:todayNor;

		}

		void fetch() {
			if (level == Model.Level.ALL) {
				// These lists survive dialog closes because _DialogClose clears only the
				// single-level boards, so a tab with all three levels is shown without a request.
				allboards = alltime?allboardsalltime:allboardstoday;

				// Fewer than three boards means an earlier chain stopped partway, for example on a
				// network error or a tab switch, so the list is emptied and the chain restarts at
				// level 1.
				if (allboards.Count < 3) {

					allboards.Clear();
					Dictionary<string,string> levelleader = new Dictionary<string, string>();
					levelleader["level"] =  ""+1;
					levelleader["max"] = 100+"";
					StartCoroutine(coLeaderboard(levelleader));
				}
				else {
					displayBoard();
				}
			}
			else {
				// A board left in the model (NewHighScoreView stores one after a submit) is used
				// once as the all-time board and then cleared, so later opens fetch again.
				if (Model.instance.leaderboard != null) {
					alltime = true;
					alltimeleaderboard = Model.instance.leaderboard;
					leaderboard = alltimeleaderboard;
					Model.instance.leaderboard = null;
					displayBoard();
				}
				else {
					if (alltime) {
						leaderboard = alltimeleaderboard;
					}
					else {
						leaderboard = todayleaderboard;
					}
					if (leaderboard == null) {
						Dictionary<string,string> levelleader = new Dictionary<string, string>();
						levelleader["level"] = "" + (int) level;
						levelleader["max"] = 100+"";
						StartCoroutine(coLeaderboard(levelleader));
					}
					else {
						displayBoard();
					}
				}
			}
		}

		/// <summary>
		/// When offline nothing is fetched and the slots keep the previous tab's entries.
		/// </summary>
		void _ToggleAllTime() {
			alltime = !alltime;
			setSprites();
			// A request still out belongs to the other tab, so it is dropped; that tab fetches again
			// when it is shown.
			StopAllCoroutines();
			spinner.SetActive(false);
			if (Application.internetReachability != NetworkReachability.NotReachable) {
				fetch();
			}
		}

		/// <summary>
		/// Builds the request from the parameter map: "leaders" for the all-time tab, "recent" with
		/// days=2 for the other; each key and value is appended exactly as given.
		/// </summary>
		IEnumerator coLeaderboard(Dictionary<string,string> leaders) {
			spinner.SetActive(true);

			// Cleared first so a failed request leaves nothing for displayBoard to draw.
			leaderboard = null;

			string api = alltime?"leaders":"recent";
			
			string url = Bakuro.service(false) + "leaderboard/v1/"+api+"?leaderboard=bakuroleaderboard";

			foreach (var key in leaders.Keys) {
				url += "&"+key+"="+leaders[key];
			}
			if (!alltime) {
				url += "&days=2";
			}
			var www = new WWW(url);
			
			yield return www;
			
			// On a request or parse error the spinner is hidden and the chain stops, which leaves
			// allboards short of three so the next fetch starts over.
			if (string.IsNullOrEmpty(www.error)) {
				try {
					var json = www.text;
					JSONObject jsonobject = new JSONObject(json);
					leaderboard = LeaderBoard.parse(jsonobject);
				}
				catch (Exception e) {
					Debug.Log (e);
					spinner.SetActive(false);
					yield break;
				}
				
			}
			else {
				spinner.SetActive(false);
				yield break;
			}


			// The next level number is Count+1, so after level 1 arrives level 2 is requested,
			// then level 3; at three boards the list is drawn.
			if (level == Model.Level.ALL) {
				allboards.Add(leaderboard);
				if (allboards.Count == 3) {
					displayBoard();
					spinner.SetActive(false);
				}
				else {
					Dictionary<string,string> levelleader = new Dictionary<string, string>();
					levelleader["level"] = ""+(allboards.Count+1);
					levelleader["max"] = 100+"";
					StartCoroutine(coLeaderboard(levelleader));
				}
			}
			else {
				if (alltime) {
					alltimeleaderboard = leaderboard;
				}
				else {
					todayleaderboard = leaderboard;
				}
				displayBoard();
				spinner.SetActive(false);

			}
		}

		void displayBoard() {
			clearBoard();
			List<BoardEntry> boardentries = new List<BoardEntry>();

			if (level == Model.Level.ALL) {
				// Splits the slots into three equal runs, for example 30 entries give slots 0-9
				// for easy, 10-19 for medium and 20-29 for hard; any remainder slots stay cleared.
				int each = entries.Length/3;
				int offset = 0;


				for (int i=offset;i<offset+each;i++) {
					boardentries.Add(entries[i]);
				}
				offset += boardentries.Count;
				leaderboard = allboards[0];
				displayBoard(boardentries, Model.Level.EASY);
				
				boardentries.Clear();
				for (int i=offset;i<offset+each;i++) {
					boardentries.Add(entries[i]);
				}
				offset += boardentries.Count;
				leaderboard = allboards[1];
				displayBoard(boardentries, Model.Level.MEDIUM);
				
				boardentries.Clear();
				for (int i=offset;i<offset+each;i++) {
					boardentries.Add(entries[i]);
				}
				leaderboard = allboards[2];
				displayBoard(boardentries, Model.Level.HARD);

			}
			else {
				
				boardentries.AddRange(entries);
				
				displayBoard(boardentries, level);
			}

		}

		/// <summary>
		/// Fills the slots in order with the leaders whose level matches boardlevel and stops when
		/// the slots run out; fewer matches leave the rest as clearBoard left them.
		/// </summary>
		void displayBoard(List<BoardEntry> boardentries, Model.Level boardlevel) {
			if (leaderboard == null) {
				return;
			}
			if (leaderboard.leaders == null) {
				return;
			}

			int count = 0;
			foreach (var leader in leaderboard.leaders) {
				if ((int)boardlevel == leader.level) {
					BoardEntry be = boardentries[count];
					be.setLeader(leader);
					count++;
					if (count >= boardentries.Count) {
						break;
					}
				}
			}
		}

		void clearBoard() {
			foreach (var be in entries) {
				be.setLeader(null);
			}
		}

		/// <summary>
		/// Dropping the single-level boards makes the next open fetch fresh data; the ALL lists are
		/// kept.
		/// </summary>
		void _DialogClose() {
			DUI.SetActive(false);
			alltimeleaderboard = null;
			todayleaderboard = null;

		}

	}

}
