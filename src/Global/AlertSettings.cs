/*
 * Settings panel that shows sound and music toggles and reports only which setting changed, never
 * its new value. setProps fills the toggles from 1/0 flags, hides the notifications toggle and
 * stores the callback. clearClick, also run on Escape release, reports clearMenu and calls
 * tweenOff.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Global {
	public class AlertSettings : AlertBase
	{
		public enum CallbackType {

			sound, 
			music,
			notifications,
			clearMenu
		}

		public delegate void CallbackDelegate(CallbackType param);
		CallbackDelegate _callbackPrimaryFct;

		public AlertSettings () {}

		protected override void Start () {

			base.Start();
		}

		void OnGUI() {
			
			if (UnityEngine.Event.current.keyCode == KeyCode.Escape && UnityEngine.Event.current.type == EventType.KeyUp)
			{
				clearClick();
			}
		}

		/// <summary>
		/// Only a flag equal to 1 turns a toggle on. The callback is stored last, so change
		/// notifications raised by these assignments find it null and are not reported.
		/// </summary>
		public void setProps(AlertSettings.CallbackDelegate callback, int soundOn, int musicOn, bool isiPhone) {

			gameObject.transform.Find ("SoundToggle").GetComponent<Toggle>().isOn = soundOn == 1;
			gameObject.transform.Find ("MusicToggle").GetComponent<Toggle>().isOn = musicOn == 1;

			gameObject.transform.Find ("NotificationsToggle").gameObject.SetActive(false);

			_callbackPrimaryFct = callback;
		}

		public void onSoundChange(bool setting){

			if( _callbackPrimaryFct != null) {
				
				_callbackPrimaryFct(CallbackType.sound);
			}
		}

		public void onMusicChange(bool setting){

			if( _callbackPrimaryFct != null) {
				
				_callbackPrimaryFct(CallbackType.music);
			}
		}

		public void onNotificationsChange(bool setting){

			if( _callbackPrimaryFct != null) {
				
				_callbackPrimaryFct(CallbackType.notifications);
			}
		}

		public void clearClick(){
			
			// Unlike the change handlers, this call has no null check, so setProps must have
			// stored a callback before clearClick runs.
			_callbackPrimaryFct(CallbackType.clearMenu);
			tweenOff ();
		}
	}
}
