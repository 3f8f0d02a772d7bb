/*
 * Hides its own game object when onEventSpin360 is called; its constructor and start do nothing.
 */
using UnityEngine;

namespace norletia.unity.bakuro
{
	public class Loading : MonoBehaviour {

		public Loading() {

		}

		// Use this for initialization
		void Start () {
			_Start();
		}

		public void onEventSpin360() {
			_onEventSpin360();
		}

		void _Start() {

		}

		void _onEventSpin360() {
			gameObject.SetActive(false);
		}
	}
}
