/*
 * Shows a spell confirmation alert with four message lines, an icon and two buttons, and reports
 * the choice through a stored callback along with the slot number it was given. Awake caches the
 * cancel button, setProps fills the texts, labels and callback, and a click calls the callback and
 * then the inherited tweenOff. setProps must run before any click, because the callback is called
 * without a null check. A slot number of -1 selects the "Cast Now" and "Discard" labels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Global
{
	public class AlertSpellConfirm : AlertBase
	{
		public delegate void CallbackDelegate(CallbackType param, int slotNum);
		public enum CallbackType
		{
			yes, no
		}	

		private CallbackDelegate _callbackPrimaryFct;
		private int _slotNum;
		private GameObject _cancelButton;

		public AlertSpellConfirm()
		{
			
		}

		protected override void Awake()
		{
			base.Awake();
			// Cached here because setProps relabels it, so setProps depends on Awake having run
			// first.
			_cancelButton = this.gameObject.transform.Find("CancelButton").gameObject;
		}

		// Use this for initialization
		protected override void Start () 
		{
			base.Start();
			GameObject.Find("DarkenPanel").GetComponent<Image>().color = Global.AlertBase.OFF_COLOR;
		}

		public void setProps(string messageText, string messageText2, string messageText3, string messageText4, CallbackDelegate callback, int slotNum, Sprite iconSprite, bool isSpareSlot, bool isOnLoadoutScreen, int cost)
		{		
			this.gameObject.transform.Find("TextMessage").GetComponent<Text>().text = messageText;
			this.gameObject.transform.Find("TextMessage2").GetComponent<Text>().text = messageText2;
			this.gameObject.transform.Find("TextMessage3").GetComponent<Text>().text = messageText3;
			this.gameObject.transform.Find("TextMessage4").GetComponent<Text>().text = messageText4;
			_callbackPrimaryFct = callback;
			_slotNum = slotNum;
			// A slot of -1 gives "Cast Now" whatever the screen; otherwise the loadout screen
			// gives "Sell for " plus cost (cost 50 gives "Sell for 50") and any other screen gives
			// "Cast".
			this.gameObject.transform.Find("OKButton").GetComponentInChildren<Text>().text = _slotNum == -1 ? "Cast Now" : isOnLoadoutScreen ? "Sell for " + cost : "Cast";
			_cancelButton.GetComponentInChildren<Text>().text = _slotNum == -1 ? "Discard" : "Cancel";
			this.gameObject.transform.Find("Icon").GetComponent<Image>().sprite = iconSprite;
		}

		public void noClick()
		{
			_callbackPrimaryFct(CallbackType.no, _slotNum);
			tweenOff();
		}

		public void yesClick()
		{
			_callbackPrimaryFct(CallbackType.yes, _slotNum);
			tweenOff();
		}
	}	
}
