/*
 * Publishes this scene's inspector settings for falling tiles, match delay and time allotted
 * through a static instance, may switch falling tiles on at random, and logs a start event for the
 * current level.
 */
using UnityEngine;

using norletia.unity.x;

namespace norletia.unity.bakuro
{
	public class Level : MonoBehaviour {
		public static Level instance;

		public GameObject center;

		public bool fallingTiles = false;
		public bool fallingTilesRandom = false;
		public float matchDelay = 0.5f;

		[Range(30,60)]
		public int timeAllotted = 60;

		public Level() {
			instance = this;
		}

		void Awake() {
			_Awake();
		}

		void Start() {
			_Start();
		}

		/// <summary>
		/// instance is set by the constructor to the most recently constructed Level, so these copy
		/// this object's settings onto that one.
		/// </summary>
		void _Awake() {
			instance.center = center;
			instance.fallingTiles = fallingTiles;
			instance.matchDelay = matchDelay;
			instance.timeAllotted = timeAllotted;

			if (!fallingTiles && fallingTilesRandom) {
				// Random.Range with ints excludes the maximum, so rand is 1 to 49; the 9 multiples
				// of 5 among them turn falling tiles on about 18% of the time.
				int rand = Random.Range(1,50);
				if ((rand % 5) == 0) {
					instance.fallingTiles = true;
				}
			}
		}

		void _Start() {
			Singleton<AnalyticsManager>.instance.logevent(""+Model.instance.level, "Start", string.Empty, 0);
		}
	}
}
