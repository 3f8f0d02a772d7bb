/*
 * Joker wildcard: rings a bell, asks Game for a pending reveal a quarter second later, then
 * reports finished after another half second, 0.75 s in all. spawnFX places a blue effect at both
 * positions.
 */
using UnityEngine;

namespace norletia.unity.bakuro
{
	public class Joker : Wildcard
	{
		public					Joker()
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
			SFX.instance.playSFX(SFX.Sounds.BELL);
			
			Invoke("logic", 0.25F);
		}
		
		private
		void logic()
		{
			Game.instance.onPendingReveal();

			//	post processing delay 
			Invoke("finish", 0.5F);
		}
		
		private
		void _spawnFX(Vector3 position1, Vector3 position2)
		{
			VFX.instance.spawnAT(VFX.instance.blue, position1);
			VFX.instance.spawnAT(VFX.instance.blue, position2);
		}
		
		private
		void finish()
		{
			Game.instance.onWildcardFinished(this);
		}
	}
}
