/*
 * Builds leaderboard data from parsed JSON: LeaderBoard.parse reads a nested leaders object and
 * hands each list entry to Leader.parse, and LeaderSort orders leaders by high score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace norletia.unity.bakuro {
public class Leader {
	public int rank;
	public int level;
	public System.String name;
	public int highscore;
	public System.String timestamp;
	public System.String comment;
	
	public Leader() {
	}
	
	public static Leader parse(JSONObject jsonobject) {
		Leader leader= new Leader();
		
		// A UnityException thrown partway through is only logged, so the returned leader may hold
		// some parsed fields and defaults for the rest.
		try {
			leader.rank= (int) jsonobject.GetField("rank").n;
			leader.level= (int) jsonobject.GetField("level").n;
			leader.name= jsonobject.GetField("name").str;
			leader.highscore= (int) jsonobject.GetField("highscore").n
;
			leader.timestamp= jsonobject.GetField("timestamp").str;
		}
		catch(UnityException e) {
			Debug.Log(e);
		}
		
		return leader;
	}
}

public class LeaderSort : IComparer<Leader> {
	public int Compare(Leader l1, Leader l2) {
		// The arguments are swapped so that higher scores sort first, for example 500 before 300.
		return l2.highscore.CompareTo(l1.highscore);
		
	}
}

public class LeaderBoard {
	public int totalleaders;
	public int numleaders;
	public Leader[] leaders;

	public LeaderBoard() {
	}

	public static LeaderBoard parse(JSONObject jsonobject) {
		// The result stays null, and null is returned, when the outer object has no leaders field.
		LeaderBoard leaderboard= null;
		
		try {
			JSONObject l= jsonobject.GetField("leaders");
			if(l != null) {
				leaderboard = new LeaderBoard();
				leaderboard.totalleaders= (int) l.GetField("totalleaders").n;
				leaderboard.numleaders= (int) l.GetField("numleaders").n;
				JSONObject m= l.GetField("leaders");
				
				List<Leader> xl= new List<Leader>();
				// Each element of the inner leaders array becomes one Leader, kept in array order.
				foreach(JSONObject jo in m.list) {
					Leader leader= Leader.parse(jo);
					xl.Add(leader);
				}
				
				leaderboard.leaders= xl.ToArray();
			}
		}
		catch(UnityException e) {
			Debug.Log(e);
		}
		
		return leaderboard;
	}
}
}
