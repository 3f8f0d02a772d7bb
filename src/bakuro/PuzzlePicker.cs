/*
 * Draws random puzzle numbers from 1 upward, trying to avoid numbers already picked since the last
 * clear.
 */
using UnityEngine;

using System.Collections.Generic;	

using Random = UnityEngine.Random;

namespace norletia.unity.bakuro {
	public class PuzzlePicker : ScriptableObject {
		private List<uint> picked = new List<uint>();

        public PuzzlePicker() : base() {
        }
	
		public void clear() {
			picked.Clear();
		}
	
		public uint pick(uint numpuzzles) {
			uint randomindex = 1; // only used if there's a problem

			// If all five draws repeat earlier picks, the last repeat is returned and recorded
			// again.
			for (int i = 0; i < 5; i++) {
				randomindex = (uint) Random.Range(1, numpuzzles);

				if (picked.Contains(randomindex)) {
					continue;	
				}
				break;
			}

			picked.Add(randomindex);

			return randomindex;
		}		
	}
}
