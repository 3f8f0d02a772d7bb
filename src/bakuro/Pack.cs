/*
 * Holds an inspector-assigned array of icon sprites, empty by default.
 */
using UnityEngine;

namespace norletia.unity.bakuro
{
	public class Pack : MonoBehaviour {
		public Sprite[] icons = new Sprite[0];
	}

}
