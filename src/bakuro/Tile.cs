/*
 * Drives one tile's look. Start sets its normal texture, hashes the ten animation state names once
 * and starts idle. Each go method restarts one of those states from its beginning on layer 0. In
 * and out choose among variant states by the recall and reveal styles held in Model. The configure
 * event swaps in the cheat texture when Model's cheat flag is on.
 */
using UnityEngine;

namespace norletia.unity.bakuro
{
	public class Tile : MonoBehaviour
	{
		/// <summary>
		/// Cached Animator state hashes, filled once in Start.
		/// </summary>
		class Animals
		{
			public int tileIdle;
			public int tileDim;
			public int tileFlash;
			public int tileHilite;
			public int tileIn1;
			public int tileIn2;
			public int tileOut1;
			public int tileOut2;
			public int tileOut3;
			public int tileExpose;
		}
		
		public Texture tileX;
		public Texture tileN;
		
		private Animator animator;
		
		private readonly Animals animals = new Animals();
			
		private
		void Start()
		{
			_Start();
		}
		
		public
		void goIdle()
		{
			_goIdle();
		}
		
		public
		void goDim()
		{
			_goDim();
		}
		
		public
		void goFlash()
		{
			_goFlash();
		}
		
		public
		void goHilite()
		{
			_goHilite();
		}
		
		public
		void goIn()
		{
			_goIn();
		}
		
		public
		void goOut()
		{
			_goOut();
		}
		
		public
		void goExpose()
		{
			_goExpose();
		}
		
		public
		void onEventConfigure()
		{
			_onEventConfigure();
		}
		
		private
		void _Start()
		{
			// With no normal texture assigned, the material keeps whatever texture it already has.
			if(tileN != null)
			{
				GetComponent<Renderer>().material.mainTexture = tileN;
			}
			animator = (Animator)GetComponent(typeof(Animator));
			animals.tileIdle = Animator.StringToHash("TileAnimationIdle");
			animals.tileFlash = Animator.StringToHash("TileAnimationFlash");
			animals.tileDim = Animator.StringToHash("TileAnimationDim");
			animals.tileHilite = Animator.StringToHash("TileAnimationHilite");
			animals.tileIn1 = Animator.StringToHash("TileAnimationIn1");
			animals.tileIn2 = Animator.StringToHash("TileAnimationIn2");
			animals.tileOut1 = Animator.StringToHash("TileAnimationOut1");
			animals.tileOut2 = Animator.StringToHash("TileAnimationOut2");
			animals.tileOut3 = Animator.StringToHash("TileAnimationOut3");
			animals.tileExpose = Animator.StringToHash("TileAnimationExpose");
			// Layer 0 at normalized time 0, so the state always starts from its first frame.
			animator.Play(animals.tileIdle, 0, 0);
		}
		
		private
		void _goIdle()
		{
			animator.StopPlayback();
			animator.Play(animals.tileIdle, 0, 0);
		}
		
		private
		void _goDim()
		{
			animator.StopPlayback();
			animator.Play(animals.tileDim, 0, 0);
		}
		
		private
		void _goFlash()
		{
			animator.StopPlayback();
			animator.Play(animals.tileFlash, 0, 0);
		}
		
		private
		void _goHilite()
		{
			animator.StopPlayback();
			animator.Play(animals.tileHilite, 0, 0);
		}
		
		private
		void _goIn()
		{
			animator.StopPlayback();
			
			// In1 is used for every recall style except IN2.
			int anim = animals.tileIn1;
			switch(Model.instance.tileRecallStyle)
			{
			case Model.TILERECALLSTYLE.IN2:
				anim = animals.tileIn2;
				break;
			}

			animator.Play(anim, 0, 0);
		}
		
		private
		void _goOut()
		{
			animator.StopPlayback();
			
			// OUT2 and OUT3 get their own states; any other reveal style falls back to Out1.
			int anim = animals.tileOut1;
			switch(Model.instance.tileRevealStyle)
			{
			case Model.TILEREVEALSTYLE.OUT2:
				anim = animals.tileOut2;
				break;
			case Model.TILEREVEALSTYLE.OUT3:
				anim = animals.tileOut3;
				break;
			}
			
			animator.Play(anim, 0, 0);
		}
		
		private
		void _goExpose()
		{
			animator.StopPlayback();
			animator.Play(animals.tileExpose, 0, 0);
		}

		
		private
		void _onEventConfigure()
		{
			//	cheat
			if(Model.instance.cheat)
			{
				// Only reached when Model.cheat is true; otherwise the current texture is kept.
				GetComponent<Renderer>().material.mainTexture = tileX;
			}
		}
	}
}
