using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Global
{
	/// <summary>
	/// Controller on the persistent root: builds the grids from the level data and the save state,
	/// opens the first scene, shows the global alerts over the current scene and plays sounds
	/// through the global events.
	/// </summary>
	public class Controller : MonoBehaviour
	{
		private static Controller _instance = null;

		private const string LEVEL_DATA = "levels";
		private const string MUSIC_TRACK = "theme";
		private const string STORE_URL = "market://details?id=com.example.cardgame";

		private Model _globalModel;
		private ISceneController _sceneController;
		private List<int> _foxHintsShown = new List<int>();

		private void Awake()
		{
			_instance = this;
		}

		private void Start()
		{
			_globalModel = Model.getInstance();
			UIConfig.init();
			ResourceLib.init();
			startUp();
		}

		public static Controller getInstance()
		{
			return _instance;
		}

		/// <summary>
		/// Builds the grids afresh and opens the tutorial if it was never shown, else the start
		/// screen. Reset, god mode and the save override call it to restart the game.
		/// </summary>
		public void startUp()
		{
			List<SolGrid> grids = loadGrids();

			// the save state lists finished levels as "NNN-1", NNN counted across all grids from 001
			List<Level> allLevels = new List<Level>();
			foreach (SolGrid grid in grids)
			{
				allLevels.AddRange(grid.levels);
			}
			foreach (string entry in _globalModel.saveState.Split('/'))
			{
				string[] parts = entry.Split('-');
				int levelNum;
				int state;
				if (parts.Length == 2 && int.TryParse(parts[0], out levelNum) && int.TryParse(parts[1], out state)
					&& levelNum >= 1 && levelNum <= allLevels.Count && state == 1)
				{
					allLevels[levelNum - 1].isFinished = true;
				}
			}

			_globalModel.grids = grids;
			_globalModel.currentGrid = grids[0];

			SceneManager.LoadScene(_globalModel.tutorialShown == 0 ? "tutorial" : "start");
		}

		/// <summary>
		/// Reads the level data: "layout NAME x,y,z ..." lines name tableaus, "grid" starts a new
		/// grid and "level DIFFICULTY BACKGROUND LAYOUT" adds a level to it.
		/// </summary>
		private List<SolGrid> loadGrids()
		{
			List<SolGrid> grids = new List<SolGrid>();
			Dictionary<string, List<Vector3>> layouts = new Dictionary<string, List<Vector3>>();
			TextAsset data = Resources.Load(LEVEL_DATA, typeof(TextAsset)) as TextAsset;

			foreach (string line in data.text.Split('\n'))
			{
				string[] words = line.Trim().Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#"))
				{
					continue;
				}
				if (words[0] == "layout")
				{
					List<Vector3> tableau = new List<Vector3>();
					for (int i = 2; i < words.Length; i++)
					{
						string[] xyz = words[i].Split(',');
						tableau.Add(new Vector3(int.Parse(xyz[0]), int.Parse(xyz[1]), int.Parse(xyz[2])));
					}
					layouts[words[1]] = tableau;
				}
				else if (words[0] == "grid")
				{
					grids.Add(new SolGrid());
				}
				else if (words[0] == "level")
				{
					grids[grids.Count - 1].levels.Add(new Level(int.Parse(words[1]), words[2], layouts[words[3]]));
				}
			}
			return grids;
		}

		public void registerSceneController(ISceneController sceneController)
		{
			_sceneController = sceneController;
		}

		// -- PLAY --

		public void resetCurrentLevel()
		{
			_globalModel.stockCardsRemaining = Params.START_STOCK_CARDS;
			_globalModel.stockCardsUsed = 0;
		}

		public void quitOrRestart(bool restart)
		{
			if (restart)
			{
				resetCurrentLevel();
				SceneManager.LoadScene("main");
			}
			else
			{
				SceneManager.LoadScene("start");
			}
		}

		/// <summary>
		/// Marks the current level finished and saves every finished level in the form that
		/// startUp reads: "001-1/005-1".
		/// </summary>
		public void levelCompleted()
		{
			_globalModel.currentGrid.getCurrentLevel().isFinished = true;

			List<string> finished = new List<string>();
			int levelNum = 0;
			foreach (SolGrid grid in _globalModel.grids)
			{
				foreach (Level level in grid.levels)
				{
					levelNum++;
					if (level.isFinished)
					{
						finished.Add(levelNum.ToString("000") + "-1");
					}
				}
			}
			_globalModel.saveStateUpdate(string.Join("/", finished.ToArray()));
		}

		public void updateText()
		{
			EventManager.getInstance().triggerEvent(GlobalEvent.UPDATE_TEXT);
		}

		public void sendCustomEvent(string eventName, Dictionary<string, object> data)
		{
			UnityEngine.Analytics.Analytics.CustomEvent(eventName, data);
		}

		// -- SOUND --

		public void playSoundEffect(SoundScript.SoundEffect soundEffect)
		{
			EventManager.getInstance().triggerEvent(GlobalEvent.PLAY_SOUND_EFFECT, soundEffect);
		}

		public void playSoundNote(int note)
		{
			EventManager.getInstance().triggerEvent(GlobalEvent.PLAY_SOUND_NOTE, note);
		}

		public void playSoundMusic()
		{
			EventManager.getInstance().triggerEvent(GlobalEvent.PLAY_SOUND_MUSIC, MUSIC_TRACK);
		}

		public void stopSoundAllMusic()
		{
			EventManager.getInstance().triggerEvent(GlobalEvent.STOP_SOUND_ALL_MUSIC);
		}

		// -- ALERTS --

		/// <summary>
		/// Tells the scene an alert covers it (its callback says when it goes), then shows it.
		/// </summary>
		private void showGlobalAlert(string eventName, System.Object data = null, System.Object data2 = null)
		{
			_sceneController.globalAlertAdded();
			EventManager.getInstance().triggerEvent(eventName, data, data2);
		}

		public void showGenericAlert(string message, AlertGeneric.CallbackDelegate callback)
		{
			showGlobalAlert(GlobalEvent.SHOW_GENERIC_ALERT, message, callback);
		}

		/// <summary>
		/// The tutorial scene's fox messages: 0 its intro, 1 its close.
		/// </summary>
		public void showFoxTutorialSceneAlert(int messageNum, AlertFox.CallbackDelegate callback)
		{
			string message = messageNum == 0
				? "Hi, I'm Fox!\n\nClear the board by playing cards one higher or one lower than the face-up card.\n\nLet's try it."
				: "Well done, you cleared the board!\n\nNow pick a level and play.";
			showGlobalAlert(GlobalEvent.SHOW_FOX_ALERT, message, callback);
		}

		/// <summary>
		/// The start screen's hints, each shown at most once per launch.
		/// </summary>
		public void showFoxTutorialAlert(int hintNum)
		{
			if (_foxHintsShown.Contains(hintNum) || hintNum != 1)
			{
				return;
			}
			_foxHintsShown.Add(hintNum);
			showGlobalAlert(GlobalEvent.SHOW_FOX_ALERT, "Tap a square to play its level.\n\nFinished levels fill in. Swipe for more levels!", null);
		}

		public void showNotification(string message, bool offsetUp = false)
		{
			EventManager.getInstance().triggerEvent(GlobalEvent.SHOW_NOTIFICATION, message, offsetUp);
		}

		public void showRateMe()
		{
			showGlobalAlert(GlobalEvent.SHOW_RATE_ME_ALERT);
		}

		/// <summary>
		/// The global menu button: the menu knows whether a level is being played.
		/// </summary>
		public void menuClick()
		{
			showGlobalAlert(GlobalEvent.SHOW_MENU, _sceneController is Main.Controller);
		}

		private void showSettings()
		{
			showGlobalAlert(GlobalEvent.SHOW_SETTINGS);
		}

		// -- ALERT CALLBACKS --

		public void genericAlertAlertCallback(AlertGeneric.CallbackType callbackType)
		{
			_sceneController.globalAlertRemoved();
			_sceneController.genericAlertResult(callbackType);
		}

		public void foxAlertAlertCallback(AlertFox.CallbackType callbackType)
		{
			_sceneController.globalAlertRemoved();
		}

		public void rateMeAlertCallback(AlertRateMe.CallbackType callbackType)
		{
			_sceneController.globalAlertRemoved();
			if (callbackType == AlertRateMe.CallbackType.ok)
			{
				_globalModel.setHasReviewed();
				Application.OpenURL(STORE_URL);
			}
		}

		public void menuAlertCallback(AlertMenu.CallbackType callbackType)
		{
			_sceneController.globalAlertRemoved();
			switch (callbackType)
			{
				case AlertMenu.CallbackType.restart:
					quitOrRestart(true);
					break;
				case AlertMenu.CallbackType.quitGame:
					quitOrRestart(false);
					break;
				case AlertMenu.CallbackType.showSettings:
					showSettings();
					break;
				case AlertMenu.CallbackType.credits:
					showGenericAlert("Credits\n\nGame design, code, art and sound by the developers.\n\nThanks for playing!", null);
					break;
				case AlertMenu.CallbackType.howTo:
					showGenericAlert("How to Play\n\nTap a free card that is one higher or one lower than the face-up card. Suits don't matter, and Aces wrap around: an Ace goes on a King or a 2.\n\nWhen no card fits, tap the stock pile for a new face-up card. Clear the board to finish the level!", null);
					break;
				case AlertMenu.CallbackType.replayTutorial:
					SceneManager.LoadScene("tutorial");
					break;
				case AlertMenu.CallbackType.showGetCoins:
				case AlertMenu.CallbackType.clearMenu:
					break;
			}
		}

		public void settingsAlertCallback(AlertSettings.CallbackType callbackType)
		{
			switch (callbackType)
			{
				case AlertSettings.CallbackType.sound:
					_globalModel.toggleSound();
					break;
				case AlertSettings.CallbackType.music:
					_globalModel.toggleMusic();
					if (_globalModel.hasMusic == 1)
					{
						playSoundMusic();
					}
					else
					{
						stopSoundAllMusic();
					}
					break;
				case AlertSettings.CallbackType.notifications:
					break;
				case AlertSettings.CallbackType.clearMenu:
					_sceneController.globalAlertRemoved();
					break;
			}
			_sceneController.settingsAlertResult(callbackType);
		}
	}

	/// <summary>
	/// Events of the persistent objects, with two arguments.
	/// </summary>
	public class GlobalEvent : UnityEvent<System.Object, System.Object>
	{
		public static string SHOW_GENERIC_ALERT = "global show generic alert";
		public static string SHOW_FOX_ALERT = "global show fox alert";
		public static string SHOW_MENU = "global show menu";
		public static string SHOW_RATE_ME_ALERT = "global show rate me alert";
		public static string SHOW_SETTINGS = "global show settings";
		public static string SHOW_NOTIFICATION = "global show notification";
		public static string SHOW_RED_NOTIFICATION = "global show red notification";
		public static string UPDATE_TEXT = "global update text";
		public static string PLAY_SOUND_NOTE = "global play sound note";
		public static string PLAY_SOUND_EFFECT = "global play sound effect";
		public static string PLAY_SOUND_MUSIC = "global play sound music";
		public static string STOP_SOUND_ALL_MUSIC = "global stop sound all music";
	}
}
