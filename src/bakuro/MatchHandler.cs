using UnityEngine;

using System;

using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace norletia.unity.bakuro {
	/**
	 * Scriptable object to handle a Match. When a match is applied: VFX
	 * are played, exposures are tracked and cells are exposed.
	 */
	public class MatchHandler : ScriptableObject {
        public MatchHandler() : base() {
        }

		/// <summary>
		/// Returns null without effects when the match or either cell is null. Otherwise it returns
		/// the Wildcards lookup result, which may be null.
		/// </summary>
		public Wildcard handle(Match match) {
			// don't score a non-match
			if (match == null || match.cell1 == null || match.cell2 == null) {
				return null;
			}

			Wildcard wildcard = Wildcards.instance.getWildcard(match);

			Vector3 c1 = match.cell1.transform.parent.position;
			Vector3 c2 = match.cell2.transform.parent.position;

			// move out front a little :)
			c1.z = -0.25F;
			c2.z = -0.25F;

			// show fx only if there are at least 2 cells remaining (because if not, it's the win sequence and
			// the fx are handled elsewhere)
			int remaining = Game.instance.queryNumberOfCellsRemaining();
			// The count is taken before these cells are exposed, so the final pair sees 2 here and
			// spawns no effects.
			if (remaining > 2) {
				// only play match fx if no wildcard
				if (wildcard == null) {
					// white sparklies
					VFX.instance.spawnAT(VFX.instance.white, c1);
					VFX.instance.spawnAT(VFX.instance.white, c2);
				} else {
					wildcard.spawnFX(c1, c2);
				}
			}

			// detonate cells
			match.cell1.setExposed(true);
			match.cell2.setExposed(true);

			// track exposures
			Judge.instance.exposed(match.cell1);
			Judge.instance.exposed(match.cell2);

			return wildcard;
		}
	}
}
