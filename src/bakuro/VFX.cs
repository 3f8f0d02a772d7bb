/*
 * Holds the effect prefabs and a static instance set in the constructor. Wildcards call spawnAT
 * through that instance to place a copy of a prefab at a point.
 */
using UnityEngine;

namespace norletia.unity.bakuro
{
	public class VFX : MonoBehaviour 
	{
		public static VFX instance;
		
		//	prefabs
		public GameObject fairyDust;
		public GameObject popcorn;
		public GameObject blue;
		public GameObject fireworkBlue;
		public GameObject fireworkOrange;
		public GameObject flash;
		public GameObject smallExplosion;
		public GameObject smokePuffs;
		public GameObject softStar;
		public GameObject white;
		public GameObject virus;

		/// <summary>
		/// Initializes a new instance of the <see cref="norletia.unity.bakuro.VFX"/> class.
		/// </summary>
		public
		VFX()
		{
			instance = this;
		}
		
		private
		void Start()
		{
			_Start();
		}
		
		public
		void spawnAT(GameObject gameobject, Vector3 position)
		{
			_spawnAT(gameobject, position);
		}
			
		private
		void _Start()
		{
		}	
		
		private
		void _spawnAT(GameObject gameobject, Vector3 position)
		{
			if(transform == null)
			{
				return;
			}
			
			// The copy is spawned unrotated. Nothing is spawned when this component's transform is
			// null.
			Quaternion rotation = Quaternion.identity;
			
			Instantiate(gameobject, position, rotation);
		}
	}
}
