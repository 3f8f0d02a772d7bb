/*
 * Once switched on, each tick at most every 0.15 seconds undims the previously chosen cell and
 * dims a random model cell unless it is revealed or exposed; off stops the cycle and clears the
 * dim.
 */
using UnityEngine;

using System;

using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace norletia.unity.bakuro {
	public class RandomFlasher : ScriptableObject {
		private Cell cell;

		private float tock;

		private bool running;

        public RandomFlasher() : base() {
        }

		public void on() {
			_on();
		}

		public void tick() {
			_tick();
		}

		public void off() {
			_off();
		}

		private void _on() {
			running = true;
			tock = Time.time;
		}

		private void _tick() {
			if (!running || Time.time < tock) {
				return;
			}

			// reset highlight
			if (cell != null) {
				cell.setDimmed(false);
				cell = null;
			}

			int numcells = Model.instance.cells.Count;
			// Nothing is dimmed when the board holds one cell or none.
			if (numcells > 1) {
				int index = Random.Range(0, numcells);
				cell = Model.instance.cells[index];
				if (!cell.isRevealed() && !cell.isExposed()) {
					cell.setDimmed(true);
				}
			}

			tock = Time.time + 0.15F;
		}

		private void _off() {
			running = false;

			// reset highlight
			if (cell != null) {
				cell.setDimmed(false);
				cell = null;
			}
		}
	}
}
