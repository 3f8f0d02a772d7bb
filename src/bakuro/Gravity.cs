/*
 * Gravity wildcard: plays its sound, turns on falling tiles in the shared Model, fires the
 * configure event, and reports finished to Game half a second later.
 */
using UnityEngine;

namespace norletia.unity.bakuro
{
	public class Gravity : Wildcard
	{
		public					Gravity()
		{
		}
		
		private
		void Start()
		{
			_Start();
		}
		
		public override
		void spawnFX(Vector3 position1, Vector3 position2)
		{
			_spawnFX(position1, position2);
		}
		
		private
		void _Start()
		{
			SFX.instance.playSFX(SFX.Sounds.GRAVITY);
			
			// The flag is set before the event fires, so anything handling it already sees falling
			// tiles on.
			Model.instance.fallingTiles = true;
			
			EventBus.instance.fireOnEventConfigure();

			//	post processing delay 
			Invoke("finish", 0.5F);
		}
		
		private
		void _spawnFX(Vector3 position1, Vector3 position2)
		{
			VFX.instance.spawnAT(VFX.instance.softStar, position1);
			VFX.instance.spawnAT(VFX.instance.softStar, position2);
		}
		
		private
		void finish()
		{
			Game.instance.onWildcardFinished(this);
		}
	}
}
