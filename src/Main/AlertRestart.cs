using UnityEngine;
using UnityEngine.UI;
using Main;

namespace Main {	
	/// <summary>
	/// Restart menu dialog. Escape acts like dismissing it and reports clearMenu.
	/// </summary>
	public class AlertRestart : Global.AlertBase {
		public delegate void CallbackDelegate(CallbackType param);
		public enum CallbackType {quitGame, restartLevel, clearMenu};
		private CallbackDelegate _callbackFct;

		// Use this for initialization
		protected override void Start () {
			base.Start();
		} //EO Start	

		void OnGUI() {
			// OnGUI can run several times a frame; the KeyUp check limits this to one call per key
			// release.
			if (Event.current.keyCode == KeyCode.Escape && Event.current.type == EventType.KeyUp) {
				clearClick();
			}
		}//EO OnGUI
		
		//called by other cien class
		public void setProps(CallbackDelegate callback) {
			
			_callbackFct = callback;//used by 1 function below
			// RestartButton must exist with a Text child or this throws.
			gameObject.transform.Find("RestartButton").GetComponentInChildren<Text>().text = "Restart Level";
			
		} //EO setProps	
		
		
		public void restartLevel() {
			if (_callbackFct != null) _callbackFct(CallbackType.restartLevel);

			tweenOff();
		} //EO restartLevel
		
		public void quitGame() {
			if (_callbackFct != null) _callbackFct(CallbackType.quitGame);
			tweenOff();
		} //EO quitGame		
		
		public void clearClick() {
			// Dismissing still calls the callback, so callers must handle clearMenu as a no-op.
			if (_callbackFct != null) _callbackFct(CallbackType.clearMenu);
			tweenOff();
		} //EO clearClick		
	} //EO AlertRestart class
} //EO Main
