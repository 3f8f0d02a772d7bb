/*
 * Plain data for one puzzle with two JSONObject parsers: parse reads the fields under a "puzzle"
 * wrapper, parsePuzzle reads them from the object it is given. Both assign the fields in the same
 * order and catch a UnityException by logging it, so a failure partway still returns a Puzzle
 * whose earlier fields are set and whose later ones keep their defaults of 0 or null. Numeric
 * fields come from the JSON number and are cast, which drops any fractional part.
 */
using UnityEngine;

namespace norletia.unity.bakuro
{
	public class Puzzle {
		public long id;
		public string language;
		public string category;
		public string name;
		public string blurb;
		public string hint;
		public string rating;
		public int difficulty;
		public int rank;
		
		public int status;
		
		public static Puzzle parse(JSONObject jsonobject) {
			Puzzle puzzle = new Puzzle();
			try {
				JSONObject jsonpuzzleobject = jsonobject.GetField("puzzle");
				puzzle.id = (long)jsonpuzzleobject.GetField("id").n;
				puzzle.language = jsonpuzzleobject.GetField("language").str;
				puzzle.category = jsonpuzzleobject.GetField("category").str;
				puzzle.name = jsonpuzzleobject.GetField("name").str;
				puzzle.blurb = jsonpuzzleobject.GetField("blurb").str;
				puzzle.hint = jsonpuzzleobject.GetField("hint").str;
				puzzle.rating = jsonpuzzleobject.GetField("rating").str;
				puzzle.difficulty = (int)jsonpuzzleobject.GetField("difficulty").n;
				puzzle.rank = (int)jsonpuzzleobject.GetField("rank").n;
				
				puzzle.status = (int)jsonpuzzleobject.GetField("status").n;
			}
			catch (UnityException e) {
				Debug.Log (e);
			}
			
			return puzzle;
		}
		
		/// <summary>
		/// Same field order as parse, for an object that is already the puzzle rather than its
		/// wrapper.
		/// </summary>
		public static Puzzle parsePuzzle(JSONObject jsonpuzzleobject) {
			Puzzle puzzle = new Puzzle();
			try {
				puzzle.id = (long)jsonpuzzleobject.GetField("id").n;
				puzzle.language = jsonpuzzleobject.GetField("language").str;
				puzzle.category = jsonpuzzleobject.GetField("category").str;
				puzzle.name = jsonpuzzleobject.GetField("name").str;
				puzzle.blurb = jsonpuzzleobject.GetField("blurb").str;
				puzzle.hint = jsonpuzzleobject.GetField("hint").str;
				puzzle.rating = jsonpuzzleobject.GetField("rating").str;
				puzzle.difficulty = (int)jsonpuzzleobject.GetField("difficulty").n;
				puzzle.rank = (int)jsonpuzzleobject.GetField("rank").n;
				
				puzzle.status = (int)jsonpuzzleobject.GetField("status").n;
			}
			catch (UnityException e) {
				Debug.Log (e);
			}
			
			return puzzle;
		}
		
	}

}
