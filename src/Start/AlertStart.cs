/*
 * Level-start dialog. setProps titles it with the given level number and a difficulty description,
 * and both buttons report through the stored callback before the alert tweens off. Escape acts
 * like the cancel button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
	public class AlertStart : Global.AlertBase
	{
		private CallbackDelegate _callbackFct;

		public enum CallbackType
		{
			normal,
			cancel
		}

		public delegate void CallbackDelegate(CallbackType param);

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();
		}

		private void OnGUI()
		{
			// Checks the event type because OnGUI runs several times per frame, so only the
			// key-down event triggers a cancel.
			if (Event.current.keyCode == KeyCode.Escape && Event.current.type == EventType.KeyDown)
			{
				noClick();
			}
		}


		// -----------
		// SET PROPS
		// -----------

		public void setProps(Global.Level level, CallbackDelegate callback, int levelNum)
		{
			_callbackFct = callback;
			
			// The number is shown as given. CanvasScript passes the zero-based currentLevelNum
			// plus one.
			gameObject.transform.Find("TitleText").GetComponent<Text>().text = "Level " + levelNum;

			string difficultyMessage = "Difficulty:\n" + 
				 "<size=60>" + 
				Global.ZoneUtil.getDifficultyDescription(level.diffRating) + 
				"</size>";
			gameObject.transform.Find("TextMessage").GetComponent<Text>().text = difficultyMessage;
		}

		// -----------
		// CLICKS
		// -----------

		public void normalClick()
		{
			if (_callbackFct != null)
			{
				_callbackFct(CallbackType.normal);
			}
			
			tweenOff();
		}
		public void noClick()
		{
			if (_callbackFct != null)
			{
				_callbackFct(CallbackType.cancel);
			}
			
			tweenOff();
		}
		
	}
}
