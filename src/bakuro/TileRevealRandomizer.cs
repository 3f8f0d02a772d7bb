/*
 * Picks random reveal and recall styles into Model, which Tile reads when choosing its out and in
 * animations.
 */
using UnityEngine;
using System;

namespace norletia.unity.bakuro
{
    public class TileRevealRandomizer : ScriptableObject
    {
		public
		void pickAReveal()
		{
			_pickAReveal();
		}
		
		public
		void pickARecall()
		{
			_pickARecall();
		}
		
		private
		void _pickAReveal()
		{			
			Array values= Enum.GetValues(typeof(Model.TILEREVEALSTYLE));
			if(values != null)
			{
				// The integer Range excludes its upper end, so value runs from 1 to Length*10-1.
				// With three styles that is 1..29, giving index 0 nine times and indexes 1 and 2
				// ten times each.
				int value = UnityEngine.Random.Range ( 1, (values.Length * 10) ); 
				int index = value % values.Length;
				Model.instance.tileRevealStyle = (Model.TILEREVEALSTYLE)values.GetValue(index);
			}
		}
		
		private
		void _pickARecall()
		{
			Array values= Enum.GetValues(typeof(Model.TILERECALLSTYLE));
			if(values != null)
			{
				int value = UnityEngine.Random.Range ( 1, (values.Length * 10) ); 
				int index = value % values.Length;
				Model.instance.tileRecallStyle = (Model.TILERECALLSTYLE)values.GetValue(index);
			}
		}
    }
}
