/*
 * Keeps a stack of revealed cells and plays a sound when a newly revealed cell equals the cell
 * revealed two steps earlier but does not match the cell revealed just before it; reset empties
 * that history.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace norletia.unity.bakuro {
	public class Judge : MonoBehaviour {
		public static Judge instance;
		
		Stack<Cell> rstack= new Stack<Cell>();
		
		public Judge() {
			instance = this;
		}
		
		public void reset() {
			_reset();
		}
		
		public void revealed(Cell cell) {
			_revealed(cell);
		}

		public void exposed(Cell cell) {
			_exposed(cell);
		}

		private void _reset() {
			rstack.Clear();
		}
		
		private void _revealed(Cell cell) {
			if(cell == null) return;
			// mistake!
			int i= 0;
			Cell cell0= null;
			// A Stack enumerates from its top, so index 0 is the last pushed cell and index 1 is
			// the one pushed before it.
			foreach(Cell p in rstack) {
				switch(i) {
				case 0:
					cell0 = p;
					break;
				case 1:
					if(p.Equals(cell)) {
						if(! MatchMaker.isMatch(p, cell0)) {
							SFX.instance.playSFX(SFX.Sounds.HMMH);
						}
					}
					break;
				}
				i++;
			}
			rstack.Push(cell);
		}
		
		private void _exposed(Cell cell) {
		
		}
	}
}
