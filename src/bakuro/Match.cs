/*
 * Holds two cells as a read-only pair reported as a match.
 */
namespace norletia.unity.bakuro {
	public class Match {
		public readonly Cell cell1;

		public readonly Cell cell2;

		public Match(Cell _cell1, Cell _cell2) {
			cell1 = _cell1;
			cell2 = _cell2;
		}
	}
}
