/*
 * Dialog that asks whether to load or reset a saved game. setProps stores the callback and shows
 * the message, and each button reports its choice through the callback before the alert tweens
 * off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
	public class AlertContinueGame : Global.AlertBase
	{
		private CallbackDelegate _callbackFct;
		private Global.SavePoint _savePoint;

		public enum CallbackType
		{
			load,
			reset
		}

		public delegate void CallbackDelegate( CallbackType param );

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();
		}

		// -----------
		// SET PROPS
		// -----------

		public void setProps(CallbackDelegate callback, string msg, Global.SavePoint savePoint)
		{
			_callbackFct = callback;
			
			gameObject.transform.Find("TextMessage").GetComponent<Text>().text = msg;
		}

		// -----------
		// CLICKS
		// -----------

		public void okClick()
		{
			// A null callback is skipped, and the alert still closes.
			if( _callbackFct != null ) 
			{
				_callbackFct( CallbackType.load );
			}
			
			tweenOff();
		}
		public void resetClick()
		{
			if( _callbackFct != null ) 
			{
				_callbackFct( CallbackType.reset );
			}
			
			tweenOff();
		}
		
	}
}
