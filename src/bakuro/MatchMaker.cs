using UnityEngine;

using System;

using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace norletia.unity.bakuro {
	/// <summary>
	/// Holds up to two revealed cells between reveal and reset.
	/// </summary>
	public class MatchMaker : ScriptableObject {
		private Cell cell1;

		private Cell cell2;

        public MatchMaker() : base() {
        }

		/**
		 * Reveals a {@link Cell} pair and determines whether a match.
		 */
		public void reveal(Cell cell) {
			_reveal(cell);
		}

		/**
		 * Return <code>true</code> if the <code>CellSetting</code> is paired.
		 */
		public bool isPaired() {
			return _isPaired();
		}

		/**
		 * Return <code>true</code> if the <code>CellSetting</code> is a match
		 */
		public bool isMatch() {
			return this._isMatch();
		}

		/**
		 * Returns the {@link Match} object.
		 */
		public Match getMatch() {
			return _getMatch();
		}

		/**
		 * Reset matchmaker.
		 */
		public void reset() {
			_reset();
		}

		/**
		 * Returns <code>true</code> if the parameter cells make a match,
		 * otherwise <code>false</code> if just a pair or either parameter is
		 * <code>null</code>.
		 */
		public static bool isMatch(Cell c1, Cell c2) {
			// Unlike the instance isMatch, this ignores locks.
			return _isMatch(c1, c2);
		}

		/**
		 * This method assigns cell to the first available slot.
		 */
		private void _reveal(Cell cell) {
			if (cell == null) {
				return;
			}

			// The first reveal fills cell1. Revealing cell1 again changes nothing.
			if (cell1 == null) {
				cell1 = cell;
				cell.setRevealed(true);

				// track reveals
				Judge.instance.revealed(cell);
			} else if (cell1 != cell) {
				cell2 = cell;
				cell.setRevealed(true);

				// track reveals
				Judge.instance.revealed(cell);
			}
		}

		/**
		 * Return <code>true</code> if the {@link CellSetting} is paired.
		 */
		private bool _isPaired() {
			bool paired = (cell1 != null && cell2 != null);
			return paired;
		}

		/**
		 * Return <code>true</code> if the {@link CellSetting} is a match and is
		 * not locked.
		 */
		private bool _isMatch() {
			// A locked cell in either slot makes the pair a non-match, even with equal sprites.
			bool locked = isLocked(cell1) || isLocked(cell2);
			return !locked && _isMatch(cell1, cell2);
		}

		/**
		 * Returns the {@link Match} object.
		 */
		private Match _getMatch() {
			// A non-match yields a Match of two nulls, never null itself; MatchHandler.handle
			// scores nothing for it.
			return (this.isMatch()) ? new Match(cell1, cell2) : new Match(null, null);	
		}

		/**
		 * Reset matchmaker.
		 */
		private void _reset() {
			// unhighlight, we're done here
			if (cell1 != null) {
				cell1.setRevealed(false);
			}

			if (cell2 != null) {
				cell2.setRevealed(false);
			}

			cell1 = null;
			cell2 = null;
		}

		/**
		 * Returns <code>true</code> if cell parameter is not <code>null</code> and is
		 * locked.
		 */
		private static bool isLocked(Cell c) {
			bool locked = false;
			if (c != null) {
				locked = c.isLocked();
			}
			return locked;
		}

		/**
		 * Returns <code>true</code> if the parameter cells make a match,
		 * otherwise <code>false</code> if just a pair or either parameter is
		 * <code>null</code>.
		 */
		private static bool _isMatch(Cell c1, Cell c2) {
			bool match = false;
			if (c1 != null && c2 != null) {
				Sprite p1 = ((SpriteRenderer) c1.icon.renderer).sprite;
				Sprite p2 = ((SpriteRenderer) c2.icon.renderer).sprite;

				if (p1 != null && p2 != null) {	
					// Match means the same Sprite object, as IconPicker assigns to each pair. Two
					// different Sprites showing the same image do not match, and a null sprite
					// never matches.
					if (p1.GetInstanceID() == p2.GetInstanceID()) {
						match = true;
					}
				}
			}
			return match;
		}
	}
}
