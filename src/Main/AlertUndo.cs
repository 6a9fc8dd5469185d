/*
 * Shows an undo alert with three outcomes (pay with coins, watch a rewarded video, or clear) and
 * reports the chosen one through the stored callback before calling the inherited tweenOff. Each
 * handler skips the callback when none is set, so the alert still closes if setProps never ran.
 * Pressing Escape does the same as the clear button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Main
{
	public class AlertUndo : Global.AlertBase
	{
		public delegate void CallbackDelegate(CallbackType param);
		public enum CallbackType
		{
			undoCoins, undoVideo, clear
		}	

		private CallbackDelegate _callbackFct;

		public AlertUndo()
		{
			
		}

		protected override void Awake()
		{
			base.Awake();
		}

		// Use this for initialization
		protected override void Start () 
		{
			base.Start();
		}
		
		private void OnGUI()
		{
			// OnGUI runs for every GUI event, so requiring KeyUp fires clearClick once per release
			// instead of on each repeated key-down.
			if(Event.current.keyCode == KeyCode.Escape && Event.current.type == EventType.KeyUp)
			{ 
				clearClick();
			}
		}

		/// <summary>
		/// The coin button is enabled only when coins is above zero; its label shows UNDO_COST:
		/// "1 Coin".
		/// </summary>
		public void setProps(CallbackDelegate callback, bool hasWatchedVideo, int coins)
		{
			_callbackFct = callback;	
			this.gameObject.transform.Find("UndoCoinsButton").GetComponentInChildren<Text>().text = Global.Params.UNDO_COST + " Coin";
			this.gameObject.transform.Find("UndoCoinsButton").GetComponent<Button>().interactable = coins > 0;

			// The video button is disabled when Unity Ads reports the "rewardedVideo" placement
			// not ready, or when a video was already watched.
			if(!UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo") || hasWatchedVideo)
			{
				this.gameObject.transform.Find("VideoButton").gameObject.GetComponentInChildren<Button>().interactable = false;
				// Color is a struct, so the copy is changed and assigned back; the separate
				// VideoText label drops to alpha 0.6 so it looks disabled.
				Color col = this.gameObject.transform.Find("VideoText").GetComponent<Text>().color;
				col.a = 0.6f; 
				this.gameObject.transform.Find("VideoText").GetComponent<Text>().color = col;
			}
		}

		public void undoClick()
		{
			if(_callbackFct != null)
			{
				_callbackFct(CallbackType.undoCoins);
			}
			tweenOff();
		}

		public void videoClick()
		{
			if(_callbackFct != null)
			{
				_callbackFct(CallbackType.undoVideo);
			}
			tweenOff();
		}

		public void clearClick()
		{
			if(_callbackFct != null)
			{
				_callbackFct(CallbackType.clear);
			}
			tweenOff();
		}
	}	
}
