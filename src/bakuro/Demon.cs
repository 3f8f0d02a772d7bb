/*
 * Demon wildcard: with two or more cells left it plays a sound, auto-exposes and then resets every
 * cell, and reshuffles. Either way, it reports finished to Game one second later.
 */
using UnityEngine;

namespace norletia.unity.bakuro
{
	public class Demon : Wildcard
	{
		public					Demon()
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
			if(Game.instance.queryNumberOfCellsRemaining() >= 2)
			{
				SFX.instance.playSFX(SFX.Sounds.MANIACAL);
			
				//	auto expose
				System.Collections.Generic.List<Cell> cells = Game.instance.queryAllCells();
				Game.instance.onAutoExpose(cells);
				Game.instance.onReset(cells);
				
				Game.instance.onReshuffle();
			}
			
			//	post processing delay 
			Invoke("finish", 1.0F);
		}
		
		private
		void _spawnFX(Vector3 position1, Vector3 position2)
		{
			VFX.instance.spawnAT(VFX.instance.virus, position1);
			VFX.instance.spawnAT(VFX.instance.virus, position2);
		}
		
		private
		void finish()
		{
			// Invoke reaches this by name, so renaming it silently stops the finish report.
			Game.instance.onWildcardFinished(this);
		}
	}
}
