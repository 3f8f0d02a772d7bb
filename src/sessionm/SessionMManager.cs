/*
 * Wraps SessionM: availability follows the plugin's session events, actions are forwarded only
 * when available and opted in, game scores per level become named actions, and unclaimed
 * achievements are queued for retrieval. Opt-in is loaded on Awake and saved to PlayerPrefs on
 * each toggle.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using norletia.unity.x;
using norletia.unity.bakuro;

namespace norletia.unity.sessionm {
	/**
	 * This class is a Singleton for handling SessionM interactions.
	 */
	public class SessionMManager : Singleton<SessionMManager> {
		/**
		 * <code>true</code> if set is local or server is reachable, otherwise
		 * <code>false</code>.
		 */
		private bool sessionMAvailable;

		/// <summary>
		/// Consecutive positive-score games at each level; playing another level or scoring zero
		/// resets them.
		/// </summary>
		private int easyinarow;

		private int medinarow;

		private int hardinarow;

        /// <summary>
        /// Queue of achievements reported by SessionM, handed out oldest first by getAchievement.
        /// </summary>
        private readonly List<IAchievementData> unclaimedAchievements = new List<IAchievementData>();

		private bool optIn = true;

		public SessionMManager() : base() {
		}

		public bool available() {
			return sessionMAvailable;
		}

		public void showPortal() {
			_showPortal();
		}

		public void logAction(string action) {
			_logAction(action);
		}

		public void Opt() {
			_Opt();
		}

		public bool Opted() {
			return optIn;
		}

        public IAchievementData getAchievement() {
            return _getAchievement();
        }

		public void score(Model.Level level, int score) {
			_score(level, score);
		}

		public override void Awake() {
			base.Awake();
			_Awake();
		}

		/// <summary>
		/// Handlers are added on enable and removed on disable so the static events don't keep
		/// calling a disabled instance or register it twice.
		/// </summary>
		private void OnEnable() {
			_installListeners();
		}

		private void OnDisable() {
			_removeListeners();
		}

		private void OnApplicationPause(bool pause) {
			_OnApplicationPause(pause);
		}

		private void _Awake() {
			string value = PlayerPrefs.GetString("sessionm_optin");
			// A missing key yields an empty string, which counts as opted in; only the stored text
			// "False" opts out.
			optIn = (value == null || !value.Equals("" + false));
		}

		private void _installListeners() {
			SessionMEventListener.NotifyUnclaimedAchievementDataUpdated += NotifyUnclaimedAchievementDataUpdated;

			SessionMEventListener.NotifySessionStateChanged += NotifySessionStateChanged;
			SessionMEventListener.NotifySessionError += NotifySessionError;
		}

		private void _removeListeners() {
			SessionMEventListener.NotifyUnclaimedAchievementDataUpdated -= NotifyUnclaimedAchievementDataUpdated;

			SessionMEventListener.NotifySessionStateChanged -= NotifySessionStateChanged;
			SessionMEventListener.NotifySessionError -= NotifySessionError;
		}

		private void _OnApplicationPause(bool pause) {
			// Pausing the app breaks every streak.
			easyinarow = 0;
			hardinarow = 0;
			medinarow = 0;
		}

		private void _Opt() { 
			optIn = !optIn;
			// Stored as bool text, True or False, which _Awake reads back.
			PlayerPrefs.SetString("sessionm_optin", "" + optIn);
		}

		private void _showPortal() {
			if (sessionMAvailable) {
				try {
					SessionM.GetInstance().ShowPortal();
				} catch (Exception ex) {
					// DEBUG
					Debug.Log("Error showing portal: " + ex);
				}
			}
		}

		private void _logAction(string action) {
			if (action == null || action.Length == 0) {
				return;
			}

			// sessionMAvailable starts false and turns true only after a started online or offline
			// session state arrives.
			if (sessionMAvailable && optIn) {
				try {
					SessionM.GetInstance().LogAction(action);
				} catch (Exception ex) {
					// DEBUG
					Debug.Log("Error Logging action: " + ex);
				}
			}
		}

		private IAchievementData _getAchievement() {
			IAchievementData rv = null;
			if (unclaimedAchievements.Count > 0) {
				rv = unclaimedAchievements[0];
				unclaimedAchievements.RemoveAt(0);
			}
			return rv;
		}

		private void _score(Model.Level level, int score) {
			// someone apparently just bailed midgame, reset the counter 
			if (score <= 0) {
				easyinarow = 0;
				medinarow = 0;
				hardinarow = 0;
			}

			string action = null;
			// A level outside these three leaves action null, so nothing is logged.
			switch (level) {
				case Model.Level.EASY:
					if (score > 0) {
						easyinarow += 1;
					}

					medinarow = 0;
					hardinarow = 0;

					// Score thresholds win over streaks, and the streak is then neither logged nor
					// reset: after four easy wins of 10000 each, a 60000 fifth logs ScoreEasy with
					// the count at 5, and the next positive easy game makes 6 and logs Easyx5.
					if (score > 50000) {
						action = "ScoreEasy";
					} else if (easyinarow >= 5) {
						easyinarow = 0;
						action = "Easyx5";
					} else {
						action = "PlayEasy";
					}
					break;
				case Model.Level.MEDIUM:
					if (score > 0) {
						medinarow += 1;
					}

					hardinarow = 0;
					easyinarow = 0;

					if (score > 27500) {
						action = "ScoreMedium";
					} else if (medinarow >= 5) {
						medinarow = 0;
						action = "Mediumx5";
					} else {
						action = "PlayMedium";
					}
					break;
				case Model.Level.HARD:
					if (score > 0) {
						hardinarow += 1;
					}

					easyinarow = 0;
					medinarow = 0;

					if (score > 20000) {
						action = "ScoreHard";
					} else if (hardinarow >= 5) {
						hardinarow = 0;
						action = "Hardx5";
					} else {
						action = "PlayHard";
					}
					break;
			}

			// log it
			if (action != null) {
				_logAction(action);
			}
		}

        private void NotifySessionStateChanged(SessionState state)
        {
            sessionMAvailable = (state == SessionState.StartedOnline || state == SessionState.StartedOffline);
        }

        private void NotifySessionError(int code, string description)
        {
            // Any session error marks SessionM unavailable until the next started state.
            sessionMAvailable = false;
        }

		private void NotifyUnclaimedAchievementDataUpdated(IAchievementData achievementData)
        {
			unclaimedAchievements.Add(achievementData);
        }
	}
}
