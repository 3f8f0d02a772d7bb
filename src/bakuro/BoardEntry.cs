/*
 * Fills one leaderboard row with a leader's name and high score, and blanks both texts when the
 * leader is null.
 */
using UnityEngine;

namespace norletia.unity.bakuro {
public class BoardEntry : MonoBehaviour {
	public TextMesh entryname;
	public TextMesh entryscore;
	
	public void setLeader(Leader leader) {
		if(leader != null) {
			System.String entrystr= leader.name;
			// Long names are cut to their first 20 characters plus "...", so a 25-character name
			// shows as 23 characters.
			if(entrystr != null && entrystr.Length > 20) {
				entrystr= entrystr.Substring(0, 20);
				entrystr += "...";
				
			}
			entryname.text= entrystr;
			entryscore.text= "" + leader.highscore;
		}
		else {
			entryname.text= "";
			entryscore.text= "";
		}
	}
}
}
