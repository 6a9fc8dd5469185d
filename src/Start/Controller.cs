/*
 * Start-scene controller, reachable through the static instance that Awake sets. It registers
 * itself with the global controller in Start. Init calls startUp, which refreshes text, asks for
 * realm buttons, starts music, plays a one-time sparkle and schedules tutorial, swipe-hint or
 * review prompts. levelClicked and swipeMade change the global model's current level or grid.
 * startAlertCallback loads the main scene when the player confirms.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace Start
{
	public class Controller : MonoBehaviour, Global.ISceneController
	{
		private static Controller _instance = null;

		private Global.Model _globalModel;
		private Global.Controller _globalController;

		private void Awake()
		{
			// Set in Awake, so getInstance is valid from any Start method but returns null before
			// this Awake runs.
			_instance = this;
		}

		private void Start()
		{
			_globalModel = Global.Model.getInstance();
			_globalController = Global.Controller.getInstance();
			_globalController.registerSceneController(this);
		}



		/******************************************
		 * 
		 * INIT
		 * 
		******************************************/

		public static Controller getInstance()
		{
			return _instance;
		}

		public void startUp()
		{
			updateText();
			EventManager.getInstance().triggerEvent(StartEvent.CREATE_REALM_BUTTONS);
			_globalController.playSoundMusic();

			// The flag is set before the delayed call, so the sparkle and its sound play only
			// while the flag was still false.
			if (!_globalModel.hasPlayedOpeningSparkle)
			{
				_globalModel.hasPlayedOpeningSparkle = true;
				
				DOVirtual.DelayedCall(0.1f, () => {
					_globalController.playSoundEffect(Global.SoundScript.SoundEffect.startUp);
					GameObject.Find("StartStars").GetComponent<ParticleSystem>().Play();
				});
			}
			
			// initial tutorial
			DOVirtual.DelayedCall(0.5f, () => {
				_globalController.showFoxTutorialAlert(1);
			});		

			// The swipe hint shows after more than 60 s of play, if the player has never swiped
			// and is on the first grid. Only when that hint does not fire is the over-1800 s
			// review branch checked.
			if (_globalModel.totalPlayingTime > 60 && _globalModel.hasSwipedOrSeenSwipeMessage == 0 &&
				_globalModel.grids.IndexOf(_globalModel.currentGrid) == 0)
			{
				_globalModel.setHasSwipedOrSeenSwipeMessage();
				DOVirtual.DelayedCall(0.3f, () => {
					_globalController.showNotification("Swipe right for more levels! >>>", true);
				});		
			}
			else if (_globalModel.totalPlayingTime > 1800)
			{ 
				IOSReviewRequest.RequestReview();
				// The in-app rating prompt is Android-only and appears only while hasReviewed is
				// 0.
				if (_globalModel.hasReviewed == 0 && Application.platform == RuntimePlatform.Android)
				{
					DOVirtual.DelayedCall(0.3f, () => {
						_globalController.showRateMe();
					});		
				}
			}

		}

		// -- GLOBAL ALERT --

		public void globalAlertAdded()
		{
		}

		public void globalAlertRemoved()
		{
		}



		/******************************************
		 * 
		 * CLICKS
		 * 
		******************************************/

		private void loadMainScreen()
		{
			// Restores normal game speed so the main scene starts unpaused, whatever timeScale
			// was.
			Time.timeScale = 1f;
			SceneManager.LoadScene("main");
		}
			

		private void updateText()
		{
			// Global text is refreshed first, then the canvas markers are rebuilt through the
			// UPDATE_TEXT event.
			_globalController.updateText();
			EventManager.getInstance().triggerEvent(StartEvent.UPDATE_TEXT);
		}
			
		public void levelClicked(int levelNum)
		{
			_globalController.resetCurrentLevel();
			// levelNum is one-based, so 1 jumps to level index 0.
			_globalModel.currentGrid.jumpToLevel(levelNum - 1);
			showStartAlert();
		}

		public void swipeMade(bool isLeft)
		{
			int currentGridIndex = _globalModel.grids.IndexOf(_globalModel.currentGrid);
			// A left swipe moves to the next grid and a right swipe to the previous one. At either
			// end the grid stays the same, but the text is still refreshed.
			if (isLeft && currentGridIndex < _globalModel.grids.Count - 1)
			{
				_globalModel.currentGrid = _globalModel.grids[currentGridIndex + 1];
				EventManager.getInstance().triggerEvent(StartEvent.SWIPE_BUTTONS, true);
				if (_globalModel.hasSwipedOrSeenSwipeMessage == 0)
				{
					_globalModel.setHasSwipedOrSeenSwipeMessage();
				}
				
			}
			else if (!isLeft && currentGridIndex > 0)
			{
				_globalModel.currentGrid = _globalModel.grids[currentGridIndex - 1];
				EventManager.getInstance().triggerEvent(StartEvent.SWIPE_BUTTONS, false);
				
				if (_globalModel.hasSwipedOrSeenSwipeMessage == 0)
				{
					_globalModel.setHasSwipedOrSeenSwipeMessage();
				}

			}
			// The refresh waits 0.2 s, after the swipe event has been raised.
			DOVirtual.DelayedCall(0.2f, () =>
			{
				updateText();
			});
		}


		// -- ADDITIONAL METHODS --

		public void godModeClick()
		{
			_globalModel.activateGodMode();

		}
		public void resetClick()
		{
			_globalModel.reset();
		}
		public void overrideClick()
		{
			_globalModel.overrideSave();
		}

		public void genericAlertResult(Global.AlertGeneric.CallbackType callbackType)
		{
		}

		public void settingsAlertResult(Global.AlertSettings.CallbackType callbackType)
		{		
		}

		public void confirmSpellAlertResult(Global.AlertSpellConfirm.CallbackType callbackType, int slotNum)
		{	
		}

		public void purchaseSpecialOfferResult(string id)
		{
		}

		public void showStartAlert()
		{
			EventManager.getInstance().triggerEvent(StartEvent.SHOW_START_ALERT);
		}

		public void startAlertCallback(Start.AlertStart.CallbackType callbackType)
		{
			switch (callbackType)
			{
				case AlertStart.CallbackType.normal:
					// Waits 0.21 s, darkens the screen to 70% black, then loads the main scene.
					// Cancel does nothing here because the alert closes itself.
					DOVirtual.DelayedCall(0.21f, () => {
						GameObject.Find("DarkenPanel").GetComponent<UnityEngine.UI.Image>().color = new Color(0f,0f,0f,0.7f);
						loadMainScreen();
		    		});
					break;
				case AlertStart.CallbackType.cancel:
					break;
			}
		}
	}

	/// <summary>
	/// Event names used with EventManager in the Start scene.
	/// </summary>
	public class StartEvent : UnityEngine.Events.UnityEvent<System.Object>
	{
		public static string UPDATE_TEXT = "update text";
		public static string CREATE_REALM_BUTTONS = "create realm buttons";
		public static string SWIPE_BUTTONS = "swipe buttons";
		public static string SHOW_START_ALERT = "show start alert";
	}
}
