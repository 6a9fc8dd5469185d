using UnityEngine;
using UnityEngine.UI;
using Main;

namespace Main {	
	/// <summary>
	/// Level-complete dialog showing four text lines and one dismiss callback.
	/// </summary>
	public class AlertLevelComplete : Global.AlertBase {
		public delegate void CallbackDelegate();
		private CallbackDelegate _callbackFct;
		

		
		// Use this for initialization
		protected override void Awake () {
			base.Awake();
		} //EO Awake		
			
		// Use this for initialization
		protected override void Start () {
			base.Start();
		} //EO Start
		
		//called by other cien class
		public void setProps(string messageText, string messageText2, string messageText3, string messageText4, CallbackDelegate callback) {
			// A null callback is allowed; clearClick then only hides the dialog.
			_callbackFct = callback;//used by 1 function below
			
			((Text)gameObject.transform.Find("TextMessage").GetComponent("Text")).text = messageText;
			((Text)gameObject.transform.Find("TextMessage2").GetComponent("Text")).text = messageText2;
			((Text)gameObject.transform.Find("TextMessage3").GetComponent("Text")).text = messageText3;
			((Text)gameObject.transform.Find("TextMessage4").GetComponent("Text")).text = messageText4;
		} //EO setProps	
		
		//called in Unity ui by Button2
		public void clearClick() {
			// Callback runs before tweenOff, so it fires while the dialog is still showing.
			if (_callbackFct != null) _callbackFct();
			tweenOff();
		} //EO clearClick		
	} //EO AlertLevelComplete class
} //EO Main
