/*
 * Plays the game's audio: looping background bongos gated by the model's music setting, one-shot
 * effects chosen by enum and gated by the sound setting, and occasional unlooped bongo plays while
 * the player is idle. The static instance is assigned in the constructor, so callers reach it
 * through SFX.instance; ceaseSFX stops every other AudioSource on the same GameObject while
 * leaving the bongos running.
 */
using UnityEngine;

using System;

using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace norletia.unity.bakuro {
	public class SFX : MonoBehaviour {
		public static SFX instance;

		public AudioSource bell;

		public AudioSource blocks;

		public AudioSource bomp;

		public AudioSource bongos;

		public AudioSource burp;

		public AudioSource disconnect;

		public AudioSource gong;

		public AudioSource gulp;

		public AudioSource harp;

		public AudioSource hmm;

		public AudioSource hmmh;

		public AudioSource maniacal;

		public AudioSource pop;

		public AudioSource ringring;

		public AudioSource servo;

		public AudioSource tick;

		public AudioSource weet;

		public AudioSource gravity;

		public AudioSource keys;

		public AudioSource fireworks;

		public AudioSource scales;

		private float lastRandomPlay;

		private float _tick;

		public float userInputInterval = 15F;

		public float randomPlayInterval = 15F;

		public enum Sounds {
			BELL,
			BLOCKS,
			BOMP,
			BONGOS,
			BURP,
			DISCONNECT,
			GONG,
			GULP,
			HARP,
			HMM,
			HMMH,
			MANIACAL,
			POP,
			RINGRING,
			SERVO,
			TICK,
			WEET,
			GRAVITY,
			KEYS,
			FIREWORKS,
			SCALES,
		}

		/// <summary>
		/// Each constructed component overwrites the static instance, so the most recently
		/// constructed one is the one callers reach.
		/// </summary>
		public SFX() : base() {
			instance = this;
		}

		public void playMusic() {
			_playMusic();
		}

		public void playSFX(Sounds sound) {
			_playSFX(sound);
		}

		public void random() {
			_random();
		}

		public void ceaseSFX() {
			_ceaseSFX();
		}

		public void ceaseMusic() {
			_ceaseMusic();
		}

		private void _playMusic() {
			Model model = Model.instance;

			if (model.musicOn) {
				bongos.loop = true;

				bongos.Play();
			}
		}

		private void _playSFX(Sounds sound) {
			Model model = Model.instance;

			if (model.soundOn) {
				AudioSource source = null;

				// An unassigned field leaves source null, so that sound is skipped silently.
				switch (sound) {
					case Sounds.BELL: source = bell; break;
					case Sounds.BLOCKS: source = blocks; break;
					case Sounds.BOMP: source = bomp; break;
					case Sounds.BONGOS: source = bongos; break;
					case Sounds.BURP: source = burp; break;
					case Sounds.DISCONNECT: source = disconnect; break;
					case Sounds.GONG: source = gong; break;
					case Sounds.GULP: source = gulp; break;
					case Sounds.HARP: source = harp; break;
					case Sounds.HMM: source = hmm; break;
					case Sounds.HMMH: source = hmmh; break;
					case Sounds.MANIACAL: source = maniacal; break;
					case Sounds.POP: source = pop; break;
					case Sounds.RINGRING: source = ringring; break;
					case Sounds.SERVO: source = servo; break;
					case Sounds.TICK: source = tick; break;
					case Sounds.WEET: source = weet; break;
					case Sounds.FIREWORKS: source = fireworks; break;
					case Sounds.GRAVITY: source = gravity; break;
					case Sounds.KEYS: source = keys; break;
					case Sounds.SCALES: source = scales; break;
				}

				// make sure there's a source to play
				if (source != null) {
					// Clearing loop matters for BONGOS, which playMusic may have left looping.
					source.loop = false;

					// play
					source.Play();
				}
			}
		}

		private void _random() {
			Model model = Model.instance;

			// Random bongo plays follow the music setting, not the sound setting.
			if (!model.musicOn) {
				// if sound isn't even on, no need to continue
				return;
			}

			// The check runs at most once every five seconds, and the timer advances even when no
			// game is playing.
			if (Time.time > _tick) {
				if (model.playing) {
					float inputinterval = Time.time - model.lastUserInput;
					float randominterval = Time.time - lastRandomPlay;
					// Either a quiet spell longer than userInputInterval or enough time since the
					// last random play qualifies; with both defaults at 15 seconds, a player idle
					// for 20 seconds passes.
					if (inputinterval > userInputInterval || randominterval > randomPlayInterval) {
						// Integer Range excludes the top, giving 1 to 99; 19 of those are
						// multiples of five, so a qualifying check plays about 19% of the time.
						int num = Random.Range(1, 100);
						if (num % 5 == 0) {
							bongos.loop = false;
							bongos.Play();
							lastRandomPlay = Time.time;
						}
					}
				}
				_tick = Time.time + 5F;
			}
		}

		private void _ceaseSFX() {
			AudioSource[] sources = this.GetComponents<AudioSource>();
			if (sources != null) {
				foreach (AudioSource source in sources) {
					// leave the music be
					if (source != bongos) {
						source.Stop();
					}
				}
			}
		}

		private void _ceaseMusic() {
			bongos.Stop();
		}
	}
}
