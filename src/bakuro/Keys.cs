/*
 * Keys wildcard: plays its sound and reports finished to Game half a second later. spawnFX places
 * a soft star effect at each of the two positions passed in.
 */
using UnityEngine;

namespace norletia.unity.bakuro
{
	public class Keys : Wildcard
	{
		public					Keys()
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
			SFX.instance.playSFX(SFX.Sounds.KEYS);
			
			if(Game.instance.queryNumberOfCellsRemaining() >= 2)
			{            
			}
			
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
			// Only reached through Invoke by name.
			Game.instance.onWildcardFinished(this);
		}
	}
}
