using UnityEngine;
using UnityEngine.UI;
using Main;

namespace Main {	
	/// <summary>
	/// Level-failed dialog reporting restart or quit through one callback.
	/// </summary>
	public class AlertLevelFailed : Global.AlertBase {
		public delegate void CallbackDelegate(CallbackType param);
		private CallbackDelegate _callbackFct;
		public enum CallbackType {restart, quitGame};
		

		
		// Use this for initialization
		protected override void Awake () {
			base.Awake();
		} //EO Awake		
			
		// Use this for initialization
		protected override void Start () {
			base.Start();
			
		} //EO Start
		
		//called by other cien class
		public void setProps(CallbackDelegate callback) {
			_callbackFct = callback;//used by 1 function below
			string message = string.Empty;
			// Rich-text size tag; the message is fixed and ignores level details.
			message += "<size=32>Level Failed!</size>\n\nThe cards hit the spike trap.\n\n";
			
			((Text)gameObject.transform.Find("TextMessage").GetComponent("Text")).text = message;
		} //EO setProps	
		
		//called in Unity ui by Button1
		public void restartClick() {
			Debug.Log("restartClick()): ");
			// Each button reports its choice and then closes the dialog; a null callback only
			// closes it.
			if (_callbackFct != null) _callbackFct(CallbackType.restart);
			tweenOff();
		} //EO restartClick
		
		//called in Unity ui by Button2
		public void quitGameClick() {
			// Quit reports the same way as restart; both call tweenOff after the callback.
			if (_callbackFct != null) _callbackFct(CallbackType.quitGame);
			tweenOff();
		} //EO quitGameClick		
	} //EO AlertLevelFailed class
} //EO Main
