/*
 * Runs the options dialog with on/off sprite pairs for sound, music and the SessionM opt-in. Each
 * toggle changes the setting in Model or SessionMManager, saves or applies it, and then setButtons
 * redraws every pair from the current state, so the sprites keep no state of their own. The opt-in
 * row is shown each frame only while SessionMManager reports itself available.
 */
using UnityEngine;

using norletia.unity.x;
using norletia.unity.sessionm;

namespace norletia.unity.bakuro
{
	public class OptionMenu : MonoBehaviour {
		public SpriteRenderer soundOn;
		public SpriteRenderer soundOff;
		public SpriteRenderer musicOn;
		public SpriteRenderer musicOff;

		public SpriteRenderer optOn;
		public SpriteRenderer optOff;

		public GameObject optionsui;
		public GameObject sessionMOptin;

		public Sprite onSel;
		public Sprite offSel;

		public Sprite onNor;
		public Sprite offNor;

		public OptionMenu() {

		}

		public void DialogOpen() {
			_DialogOpen();
		}

		public void onDialogClose() {
			_DialogClose();
		}

		public void onSoundToggle() {
			_SoundToggle();
		}

		public void onMusicToggle() {
			_MusicToggle();
		}

		public void onOptToggle() {
			_OptToggle();
		}

		void Update() {
			_Update();
		}


		void _Update() {
			sessionMOptin.SetActive(Singleton<SessionMManager>.instance.available());
		}

		void _DialogOpen() {
			setButtons();
			optionsui.SetActive(true);
		}

		void _DialogClose() {
			optionsui.SetActive(false);
		}

		/// <summary>
		/// In each pair the "on" renderer gets the selected sprite when the setting is on and the
		/// "off" renderer when it is off.
		/// </summary>
		void setButtons() {

			soundOn.sprite = Model.instance.soundOn?onSel:onNor;
			soundOff.sprite = Model.instance.soundOn?offNor:offSel;

			musicOn.sprite = Model.instance.musicOn?onSel:onNor;
			musicOff.sprite = Model.instance.musicOn?offNor:offSel;

			optOn.sprite = Singleton<SessionMManager>.instance.Opted()?onSel:onNor;
			optOff.sprite = Singleton<SessionMManager>.instance.Opted()?offNor:offSel;
		}

		/// <summary>
		/// Saved at once so PlayerPrefs matches; turning sound off stops playing effects, turning
		/// it on plays nothing until the next effect.
		/// </summary>
		void _SoundToggle() {
			Model.instance.soundOn = !Model.instance.soundOn;
			Model.instance.save();
			if (!Model.instance.soundOn) {
				SFX.instance.ceaseSFX();
			}
			setButtons();
		}

		/// <summary>
		/// Unlike sound, music restarts at once when switched back on.
		/// </summary>
		void _MusicToggle() {
			Model.instance.musicOn = !Model.instance.musicOn;
			Model.instance.save();
			if (!Model.instance.musicOn) {
				SFX.instance.ceaseMusic();
			}
			else {
				SFX.instance.playMusic();
			}
			setButtons();
		}

		void _OptToggle() {
			Singleton<SessionMManager>.instance.Opt();
			setButtons();
		}


	}

}
