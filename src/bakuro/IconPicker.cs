using System;
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;

namespace norletia.unity.bakuro {
	public class IconPicker : ScriptableObject {
        public IconPicker() : base() {
        }

		/**
		 * Picks an icon from the pack and applies it to the cells on the board.
		 */
		public void pick(Pack pack, List<Cell> cells) {
			// Icons go to cells in pairs, so the cell count must be even.
			if (cells.Count % 2 != 0) {
				throw new ArgumentException("odd number of cells");
			}

			// copy
			List<Sprite> icons = new List<Sprite>();
			icons.AddRange(pack.icons);

			// suffle icons
			icons.shuffle();

			// ensure enough icons for cells
			if (icons.Count < cells.Count / 2) {
				// For example, 12 cells need at least 6 sprites. Extra sprites go unused, and the
				// shuffle decides which.
				throw new ArgumentException("not enough sprites");
			}

			// cell icons
			List<Icon> tmpicons = new List<Icon>();
			foreach (Cell cell in cells) {
				tmpicons.Add(cell.icon);
			}

			// shuffle cell icons
			tmpicons.shuffle();

            // for each two (pairs), assign an icon
            int c = 0;
			// The cell icons are shuffled first, so each consecutive pair lands on random board
			// positions. For example, 8 cells use icons[0] to icons[3].
			for (int i = 0; i < tmpicons.Count; i+=2) {
				((SpriteRenderer) tmpicons[i].renderer).sprite = icons[c];
				((SpriteRenderer) tmpicons[i+1].renderer).sprite = icons[c];

                c++;
			}
		}

		/**
		 * Shuffles the cells if there are no more matches on the board.
		 * 
		 * http://en.wikipedia.org/wiki/Fisher%E2%80%93Yates_shuffle
		 */
		public void shuffle(List<Cell> cells) {
			// copy sprites
			List<Sprite> sprites = new List<Sprite>();
			// Only existing sprites are reordered, so every sprite keeps its count and pairs stay
			// pairs in new positions. Every cell passed in takes part.
			foreach(Cell cell in cells) {
                sprites.Add(((SpriteRenderer) cell.icon.renderer).sprite);
			}

			// shuffle sprites
			sprites.shuffle();

			// apply to cell
			int c = 0;
			foreach (Cell cell in cells) {
                ((SpriteRenderer) cell.icon.renderer).sprite = sprites[c];
				c++;
			}
		}
	}
}
