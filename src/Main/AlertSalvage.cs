using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Main;

namespace Main {	
	/// <summary>
	/// Rescue dialog offered when the board is stuck; the video option reports watchVideo for the
	/// caller to act on.
	/// </summary>
	public class AlertSalvage : Global.AlertBase {
		public delegate void CallbackDelegate(CallbackType param, int extraCards);
		public enum CallbackType {addCards, quitGame, restart, watchVideo, offer, clear};
		private CallbackDelegate _callbackFct;
		/// <summary>
		/// Never assigned here, so callbacks pass 0 for extraCards.
		/// </summary>
		private int _extraCards;

		// Use this for initialization
		protected override void Awake () {
			base.Awake();
		} //EO Awake		
			
		// Use this for initialization
		protected override void Start () {
			base.Start();
		} //EO Start

		void OnGUI() {
			if (Event.current.keyCode == KeyCode.Escape && Event.current.type == EventType.KeyUp) {
				// Escape reports clear, not quit, so the level stays open.
				clearClick();
			}
		}//EO OnGUI
		
		//called by other cien class
		public void setProps(CallbackDelegate callback) {
			_callbackFct = callback;//used by 1 function below
		
			((Text)gameObject.transform.Find("VideoText").GetComponent("Text")).text = "+" + Global.Params.VIDEO_SALVAGE_CARDS + " Cards";
			// Checked only when props are set; an ad that becomes ready later leaves the button
			// disabled.
			if (!Advertisement.IsReady("rewardedVideo")) {//disable the video button when no rewarded video is ready
				gameObject.transform.Find("VideoButton").gameObject.GetComponentInChildren<Button>().interactable = false;
				Color c = gameObject.transform.Find("VideoText").GetComponent<Text>().color;
				// Dims the label to match the disabled button.
				c.a = 0.6f;
				gameObject.transform.Find("VideoText").GetComponent<Text>().color = c;
				gameObject.transform.Find("VideoButton").gameObject.GetComponentInChildren<Text>().text = "Unavailable";
			}
		} //EO setProps	
		
		//called in Unity ui by Button1
		public void watchVideoClick() {
			// Passes 0 extra cards; any reward is left to the video result handling.
			if (_callbackFct != null) _callbackFct(CallbackType.watchVideo, 0);
			tweenOff();
		} //EO watchVideoClick

		//called in Unity ui by Button2
		public void restartClick() {
			if (_callbackFct != null) _callbackFct(CallbackType.restart, _extraCards);
			tweenOff();
		} //EO restartClick	
		
		//called in Unity ui by Button2
		public void quitGameClick() {
			if (_callbackFct != null) _callbackFct(CallbackType.quitGame, _extraCards);
			tweenOff();
		} //EO quitGameClick		
		
		//called in Unity ui by Button2
		public void clearClick() {
			// Each click calls the callback first and then tweenOff, so the dialog closes even
			// when the callback is null.
			if (_callbackFct != null) _callbackFct(CallbackType.clear, _extraCards);
			tweenOff();
		} //EO clearClick	
	} //EO AlertSalvage class
} //EO Main
