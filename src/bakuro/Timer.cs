/*
 * Counts the allotted time down on a two-digit display. Game start loads the seconds and arms the
 * first tick. Each Update past the tick lowers the count by one, sets Model.timeRemaining from
 * real elapsed time, swaps digit textures and plays a sound. Reaching zero or game over stops it,
 * and pauses shift the tick and start times forward.
 */
using UnityEngine;


namespace norletia.unity.bakuro
{
	public class Timer : MonoBehaviour
	{
		public Texture2D[]	digits = new Texture2D[10];
	
		public Transform	D0;
		public Transform	D1;
		
		private float		seconds;
		
		private float 		tick;
		private float		start;
		private float		offset;
		
		private bool		on;
		private bool		playing;
		
		private
		void Start()
		{
			_Start();
		}
		
		private
		void Update()
		{
			_Update();
		}
		
		public
		void onEventGameStarted()
		{
			_onEventGameStarted();
		}
		
		public
		void onEventGameOver()
		{
			_onEventGameOver();
		}
		
		private
		void _Start()
		{
			on = false;
			playing = true;
			seconds = 0;
		}
		
		private
		void _Update()
		{
			if(!on)
			{
				return;
			}
			
			// On pause, offset records the moment. On resume, offset becomes the paused length and
			// is added to tick and start, so neither the countdown nor elapsed time counts the
			// pause.
			if(playing != Model.instance.playing)
			{
				if(playing)
				{
					offset = Time.time;
				}
				else
				{
					offset = Time.time - offset;
					tick = tick + offset;
					start = start + offset;
				}
				
				playing = Model.instance.playing;
			}
			
			if(!playing)
			{
				return;
			}
		
			if(Time.time < tick)
			{
				return;
			}

			seconds--;
			if(seconds < 0)
			{
				seconds = 0;
			}

			float timeElapsed = Time.time - start;
			Model.instance.timeRemaining = Model.instance.timeAllotted - timeElapsed;
			if(Model.instance.timeRemaining < 0)
			{
				Model.instance.timeRemaining = 0;
			}
						
			// These give the tens and units digits: 37 seconds gives 3.7 % 10 = 3 and 7 % 10 = 7.
			int D0value = (int)((seconds / 10) % 10);
			int D1value = (int)((seconds % 60) % 10);
			
			D0.renderer.material.mainTexture = digits[D0value];
			D1.renderer.material.mainTexture = digits[D1value];
			
			switch((int)seconds)
			{
			case 0:
				SFX.instance.playSFX(SFX.Sounds.DISCONNECT);
				on = false;
				break;
			case 10:
				SFX.instance.playSFX(SFX.Sounds.RINGRING);
				break;
			default:
				SFX.instance.playSFX(SFX.Sounds.TICK);
				break;
			}
		
			tick = Time.time + 1;
		}
		
		private
		void _onEventGameStarted()
		{
			seconds 	= Model.instance.timeAllotted;
			
			Model.instance.timeRemaining = Model.instance.timeAllotted;
			
			start 		= Time.time;
			on			= true;
			tick 		= Time.time + 1;
		}
		
		private
		void _onEventGameOver()
		{
			on = false;
		}
	}
}
