/*
 * Runs the game-over dialog: it turns the time remaining into a score, reports it to analytics and
 * SessionM, and lets the player type a name on the on-screen keyboard. Submitting sends the score
 * to the leaderboard service, stores the returned board in the model, then closes the dialog and
 * fires the "Leaderboard" command whether or not the request succeeded. Sharing logs in to
 * Facebook first when needed, and pendingshare carries the intent across the login callback so the
 * share follows it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using norletia.unity.x;
using norletia.unity.sessionm;
using norletia.unity.facebook;

namespace norletia.unity.bakuro
{
	public class NewHighScoreView : MonoBehaviour, FBManager.FBLoginListener, FBManager.FBShareListener  {

		public GameObject myscoreobj;
		/// <summary>
		/// Static, so the typed name outlives this view and is offered again as the keyboard's
		/// starting text.
		/// </summary>
		static string username = string.Empty;

		public GameObject DUI;

		public GameObject spinner;

		public TextMesh usernamemesh;

		public Dialog fbfail;
		public Dialog fbsuccess;

		TouchScreenKeyboard keyboard;
		int score;

		/// <summary>
		/// Blocks a second submit of the same score; it is reset only when a new game ends.
		/// </summary>
		bool submitting = false;
		bool pendingshare = false;

		public void onEventGameOver() {
			_onEventGameOver();
		}

		public void onEnterName() {
			_EnterName();
		}

		public void onScoreSubmit() {
			submit();
		}

		public void onScoreShare() {
			_ScoreShare();
		}

		public void FBLoginComplete() {
			_FBLoginComplete();
		}

		public void FBFriendsComplete() {

		}

		public void FBShareSuccess() {
			_FBShareSuccess();
		}
		
		public void FBShareFail() {
			_FBShareFail();
		}
		
		void Start() {
			_Start();
		}
		
		void Update() {
			_Update();
		}

		
		void _Start() {
			DUI.SetActive(false);
			
			setText();
		}

		void _EnterName() {
			if (usernamemesh != null && keyboard == null) {
				keyboard = TouchScreenKeyboard.Open(username, TouchScreenKeyboardType.Default);
			}
		}

		/// <summary>
		/// Polls the keyboard each frame, copying its live text into username; done or cancel
		/// releases it, and a cancel keeps whatever was already copied.
		/// </summary>
		void _Update() {
			if (keyboard != null) {
				if(keyboard.done) {
					keyboard = null;
					setText();
				} 
				else
				{ 
					if(keyboard.wasCanceled) {
						keyboard = null;
					}
					else {
						username = keyboard.text;
						setText();
					}
				}
			}
		}
		
		void setText() {
			// Caps the name at 20 characters and writes the cut text back so the keyboard field
			// matches the label.
			if (username != null && username.Length > 20) {
				username = username.Substring(0,20);
				if (keyboard != null) {
					keyboard.text = username;
				}
			}
			string show = username;
			if (show == null || show.Length == 0) {
				show = "enter your name";
			}
			usernamemesh.text = show;
		}

		void _onEventGameOver() {
		submitting = false;

		// The score is milliseconds left, truncated: 12.3456 seconds remaining gives 12345.
		score = (int)(Model.instance.timeRemaining*1000);

			Singleton<AnalyticsManager>.instance.score(Model.instance.level, score);
			Singleton<SessionMManager>.instance.score(Model.instance.level,score);

			myscoreobj.SetActive(true);
			TextMesh tm = myscoreobj.GetComponent<TextMesh>();
			if (tm != null) {
				tm.text = ""+score;
			}

			spinner.SetActive(false);
			DUI.SetActive(true);
		}

		void submit() {
			if (submitting) {
				return;
			}
			submitting = true;

			Dictionary<string,string> leader = new Dictionary<string, string>();

			leader["name"] = WWW.EscapeURL(username);
			leader["highscore"] = ""+score;
			leader["level"] = ""+(int)Model.instance.level;
			leader["max"] = 100+"";

			spinner.SetActive(true);
			StartCoroutine(coLeaderboard(leader));
		}

		IEnumerator coLeaderboard(Dictionary<string,string> leader) {
			LeaderBoard leaderboard = null;
			string api = "place";
			// Without a name or a positive score, only the leaders list is requested instead of
			// placing a score.
			if (username == null || username.Length == 0 || score <= 0) {
				api = "leaders";
			}

			string url = Bakuro.service(false) + "leaderboard/v1/"+api+"?leaderboard=bakuroleaderboard";
			foreach (var key in leader.Keys) {
				url += "&"+key+"="+leader[key];
			}
			var www = new WWW(url);

			yield return www;

			spinner.SetActive(false);

			// On a request error the model's board is left as it was, yet the dialog still closes
			// and the leaderboard is opened.
			if (string.IsNullOrEmpty(www.error)) {
				try {
					var json = www.text;
					JSONObject jsonobject = new JSONObject(json);
					leaderboard = LeaderBoard.parse(jsonobject);
					Model.instance.leaderboard = leaderboard;
				}
				catch (UnityException e) {
					Debug.Log (e);
				}
				
			}

			DUI.SetActive(false);
			EventBus.instance.fireOnCommand("Leaderboard");
		}

		/// <summary>
		/// Ignores repeated taps while a login started for sharing is still pending.
		/// </summary>
		void _ScoreShare() {
			if (pendingshare) {
				return;
			}
			if (!FBManager.instance.IsLoggedIn()) {
				pendingshare = true;
				spinner.SetActive(true);
				FBManager.instance.Login(this, false);
			}
			else {
				share();
			}
		}

		void share() {
			pendingshare = false;
			FBShare fbshare = new FBShare();
			fbshare.shareheader = "I got a score of "+score+" in Flip Out!";
			fbshare.sharecaption = string.Empty;
			fbshare.sharelink = "http://tilematch.example";
			FBManager.instance.Share(fbshare, this);
		}

		/// <summary>
		/// Shares only when the login succeeded and a share was waiting; anything else shows the
		/// failure dialog.
		/// </summary>
		void _FBLoginComplete() {
			if (FB.IsLoggedIn && pendingshare) {
				share();
			}
			else {
				_FBShareFail();
			}
		}

		void _FBShareSuccess() {
			spinner.SetActive(false);
			Singleton<SessionMManager>.instance.logAction("ShareScore");
			
			if (fbsuccess != null) {
				fbsuccess.DialogOpen();
			}
		}
		
		void _FBShareFail() {
			spinner.SetActive(false);

			if (fbfail != null) {
				fbfail.DialogOpen();
			}
		}

	}

}
