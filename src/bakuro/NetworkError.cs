/*
 * Returns to the Home scene when its button is pressed or when Escape goes down in any frame.
 */
using UnityEngine;

namespace norletia.unity.bakuro
{
	public class NetworkError : MonoBehaviour {

		public NetworkError() {
		}

		public void onGoHome() {
			Application.LoadLevel("Home");
		}

		void Update() {
			_Update();
		}

		void _Update() {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				onGoHome();
			}
		}
	}

}
