/*
 * Holds the game state shared across scenes in one static instance: the chosen level, cells,
 * puzzle, timing, audio flags and a leaderboard handed between views. Only the sound and music
 * flags persist, stored in PlayerPrefs as the strings bool.ToString produces and read back in the
 * constructor.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace norletia.unity.bakuro
{
	public class Model  {

		/// <summary>
		/// These numeric values are sent as the "level" parameter to the leaderboard service; ALL =
		/// 0 marks the combined view built from levels 1 to 3.
		/// </summary>
		public enum Level : int {
			ALL = 0,
			EASY = 1,
			MEDIUM = 2,
			HARD = 3
		}

		public enum TILERECALLSTYLE : int {
			IN1 = 0, IN2 = 1
		}

		public enum TILEREVEALSTYLE : int {
			OUT1 = 0, OUT2 = 1, OUT3 = 2
		}

		public Model.Level level;

		public readonly List<Cell> cells = new List<Cell>();

		/// <summary>
		/// Set by NewHighScoreView after a submit and taken, then cleared, by LeaderboardView.
		/// </summary>
		public LeaderBoard leaderboard;

		public Status status;
		public Puzzle puzzle;
		public Subject subject;

		public Pack pack;

		public bool playing;

		public bool fallingTiles = false;
		public bool cheat = false;
		public float matchDelay;

		public TILEREVEALSTYLE tileRevealStyle = TILEREVEALSTYLE.OUT1;
		public TILERECALLSTYLE tileRecallStyle = TILERECALLSTYLE.IN1;

		public bool soundOn = true;
		public bool musicOn = true;

		public float lastUserInput;
		public int timeAllotted;
		public float timeRemaining;

		public static readonly Model instance = new Model();

		Model() {
			string strsound = PlayerPrefs.GetString("soundOn");
			string strmusic = PlayerPrefs.GetString("musicOn");

			// Only the exact string false.ToString() gives ("False") turns a flag off; any other
			// stored value, or none, leaves it on.
			soundOn = strsound == null || !strsound.Equals(false+""); //default to true
			musicOn = strmusic == null || !strmusic.Equals(false+""); //default to true
		}

		public void save() {
			PlayerPrefs.SetString("soundOn", soundOn+"");
			PlayerPrefs.SetString("musicOn", musicOn+"");
		}

	}
}
