/*
 * Central place for the game's shared settings, art and player data. The game's tuning numbers are
 * plain constants and static arrays. Sprites and screen measurements sit in static fields that
 * stay null or zero until their init methods run. A single MonoBehaviour instance copies player
 * flags, counters and the save string to and from PlayerPrefs, saving after each change. Static
 * helpers work out reward days from a stored start-date string, and map difficulty numbers to
 * labels and colours. A shared popup base slides alerts in and out with DOTween while it sets a
 * darkening panel's colour.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

// Collection of scripts and resources that are fetched from the scripts and UI
// elements throughout

namespace Global
{
	public class Params
	{
		// Base starting rules
		public const int START_COINS = 20;
		public const int START_POWER_LEVEL_NUM = 10;
		public const int START_STOCK_CARDS = 20;

		public const int POWER_LEVEL_COIN_REWARD_FACTOR = 3;
		public const int POWER_LEVEL_COIN_REWARD_AMOUNT = 1;
		public const int RATING_COINS = 10;
		
		// cards required per coin that increases linearly with card power
		public const float CARDS_PER_COIN_POWER_RATIO = 0.1f;
		/// <summary>
		/// Floor used by ZoneUtil.getPointsPerCoin: power 10 gives ceil(10 * 0.1) = 1, which is
		/// raised to 2, while power 35 gives ceil(3.5) = 4.
		/// </summary>
		public const int MIN_CARDS_PER_COIN = 2;

		public const int POWER_PLAY_RECHARGE = 5;
		public const int POWER_PLAY_BANK_TRADE = 8;

		public const int BONUS_BANK_UNLOCK_COST = 5;
		
		// Offer parameters
		public const int VIDEO_SALVAGE_CARDS = 5;
		public const int VIDEO_ELEVATE_LIFTS = 3;
		public const int OFFER_SALVAGE_CARDS = 10;
		public const int OFFER_ELEVATE_LIFTS = 5;
	
		// don't change the IDs please as these are static
		public const string OFFER_SALVAGE_ID = "extracardsoffersb";
		public const string OFFER_ASSASSIN_ID = "assassinoffer";
		public const string OFFER_UNLOCK_BANK_ID = "unlockbankoffer";
		public const string OFFER_RECHARGE_ID = "rechargeoffersb";

		// Probability of completion power reward (non-cluster puzzles only)
		public static int[] COMPLETION_POWER_REWARDS = {0,1,1,1};

		// Combo Multiplier
		public const int MAX_COMBO_MULTIPLIER = 10;

		/// Cost modifiers
		
		// Daily coin providers
		public static int[] DAILY_COIN_REWARDS = {1,2,3,4,5,6,10};

		// Save game. Flat rate for any previously completed level
		public const int SAVE_GAME_COST = 3;

		// Change level. Cost is the number of cards required to beat the realm without burning
		public const int CARD_COST = 1;
		public const int MAX_SALVAGE_CARDS = 10;

		// Assassin cost. Three times the normal change level (this point value gets divided by 3 for the button display)
		public const int ASSASSIN_COST = 10;

		// Undo chance.
		public const int UNDO_COST = 1;

		// Treasure chance
		public static float TREASURE_CHANCE_BASE_PERCENT = 0.33f;

		public static bool NOTIFICATIONS_AVAILABLE = true;

		public const float HARD_DOUBLE_PERCENT = 0.2f;
		public const float EXPERT_DOUBLE_PERCENT = 0.5f;

		// Max numbers of slots per loadout number
		public static int[] LOADOUT_SLOT_AVAILABILITY = { 0, 0, 13, 26, 40, 60 };
	}
		

	public class ResourceLib
	{
		/// <summary>
		/// Every sprite field here is null until init runs, and stays null if no Sprite exists at
		/// its path. Resources.Load with typeof(Sprite) plus the "as" cast returns null instead of
		/// throwing.
		/// </summary>
		public static Sprite EMPTY_SPRITE;

		// spell-related options
		public static Sprite FADED_WHEEL_SPRITE;
		public static Sprite LOCK_SPRITE;
		public static Sprite BOMB_SPRITE;
		public static Sprite JOKER_SPRITE;
		public static Sprite REVEAL_SPRITE;
		public static Sprite REPLACE_SPRITE;
		public static Sprite JUMBLE_SPRITE;
		public static Sprite CARDS_SPRITE;
		public static Sprite COINS_SPRITE;
		public static Sprite BONUS_SPRITE;
		public static Sprite POWER_SPRITE;

		// sector-related options
		public static Sprite FADED_SPRITE;
		public static Sprite BLACK_SPRITE;
		public static Sprite GREY_SPRITE;
		public static Sprite BLUE_SPRITE;
		public static Sprite PINK_SPRITE;
		public static Sprite YELLOW_SPRITE;
		
	    // awards-related options
		public static Sprite DEAD_SPRITE;
		public static Sprite TERRIBLE_SPRITE;
		public static Sprite POOR_SPRITE;
		public static Sprite OK_SPRITE;
		public static Sprite GOOD_SPRITE;
		public static Sprite GREAT_SPRITE;
		
		// segment-related options
		public static Sprite BLACK_SEGMENT_SPRITE;
		public static Sprite GREY_SEGMENT_SPRITE;
		public static Sprite BLUE_SEGMENT_SPRITE;
		public static Sprite PINK_SEGMENT_SPRITE;
		public static Sprite YELLOW_SEGMENT_SPRITE;
		public static Sprite RAINBOW_SEGMENT_SPRITE;
		
		/// <summary>
		/// Loads every sprite again on each call, with paths relative to a Resources folder. Run it
		/// before any code reads these fields.
		/// </summary>
		public static void init()
		{
			EMPTY_SPRITE = Resources.Load("global prefabs/spell icons/empty-icon", typeof(Sprite)) as Sprite;
			
			FADED_WHEEL_SPRITE = Resources.Load("global prefabs/spell icons/faded-wheel-icon", typeof(Sprite)) as Sprite;
			LOCK_SPRITE = Resources.Load("global prefabs/spell icons/lock-icon", typeof(Sprite)) as Sprite;
			// Field and asset names differ here and below: bomb loads the lightning icon, reveal
			// the wand, jumble the arrows, replace the swirl, bonus the potion, and power the hat.
			// Search by path when swapping art.
			BOMB_SPRITE = Resources.Load("global prefabs/spell icons/lightning-icon", typeof(Sprite)) as Sprite;
			JOKER_SPRITE = Resources.Load("global prefabs/spell icons/joker-icon", typeof(Sprite)) as Sprite;
			REVEAL_SPRITE = Resources.Load("global prefabs/spell icons/wand-icon", typeof(Sprite)) as Sprite;
			JUMBLE_SPRITE = Resources.Load("global prefabs/spell icons/arrows-icon", typeof(Sprite)) as Sprite;
			REPLACE_SPRITE = Resources.Load("global prefabs/spell icons/swirl-icon", typeof(Sprite)) as Sprite;
			CARDS_SPRITE = Resources.Load("global prefabs/spell icons/cards-icon", typeof(Sprite)) as Sprite;
			COINS_SPRITE = Resources.Load("global prefabs/spell icons/coins-icon", typeof(Sprite)) as Sprite;
			BONUS_SPRITE = Resources.Load("global prefabs/spell icons/potion-icon", typeof(Sprite)) as Sprite;
			POWER_SPRITE = Resources.Load("global prefabs/spell icons/hat-icon", typeof(Sprite)) as Sprite;

			// The slot backgrounds come from the same folder as the icons. The wheel segments
			// below come from a separate folder.
			FADED_SPRITE = Resources.Load("global prefabs/spell icons/slot_back_01_faded", typeof(Sprite)) as Sprite;
			BLACK_SPRITE = Resources.Load("global prefabs/spell icons/slot_back_01_black", typeof(Sprite)) as Sprite;
			GREY_SPRITE = Resources.Load("global prefabs/spell icons/slot_back_01_grey", typeof(Sprite)) as Sprite;
			BLUE_SPRITE = Resources.Load("global prefabs/spell icons/slot_back_01_blue", typeof(Sprite)) as Sprite;
			PINK_SPRITE = Resources.Load("global prefabs/spell icons/slot_back_01_pink", typeof(Sprite)) as Sprite;
			YELLOW_SPRITE = Resources.Load("global prefabs/spell icons/slot_back_01_yellow", typeof(Sprite)) as Sprite;
			
			BLACK_SEGMENT_SPRITE = Resources.Load("main prefabs/wheel segments/wheel-split-section-black-01", typeof(Sprite)) as Sprite;
			GREY_SEGMENT_SPRITE = Resources.Load("main prefabs/wheel segments/wheel-split-section-grey-01", typeof(Sprite)) as Sprite;
			BLUE_SEGMENT_SPRITE = Resources.Load("main prefabs/wheel segments/wheel-split-section-blue-01", typeof(Sprite)) as Sprite;
			// The pink segment field loads the file named purple.
			PINK_SEGMENT_SPRITE = Resources.Load("main prefabs/wheel segments/wheel-split-section-purple-01", typeof(Sprite)) as Sprite;
			YELLOW_SEGMENT_SPRITE = Resources.Load("main prefabs/wheel segments/wheel-split-section-yellow-01", typeof(Sprite)) as Sprite;
			RAINBOW_SEGMENT_SPRITE = Resources.Load("main prefabs/wheel segments/wheel-split-section-rainbow-01", typeof(Sprite)) as Sprite;
		}
	}

	public class UIConfig
	{
		/// <summary>
		/// Sizes of the visible area in world units. They are 0 until init runs, and reading
		/// Camera.main there needs a camera tagged MainCamera.
		/// </summary>
		public static float SCREEN_UNIT_HEIGHT;
		public static float SCREEN_UNIT_WIDTH;
		public static float UNIT_TO_PIXEL_RATIO;
		
		/// <summary>
		/// Worked example: an orthographic size of 5 on a 1080x1920 screen gives a height of 10
		/// units and a width of 10 * 1080 / 1920 = 5.625 units. Values are fixed at the time of the
		/// call, so a later resize or rotation needs another init.
		/// </summary>
		public static void init()
		{
			// orthographic size is half the height of the camera
			SCREEN_UNIT_HEIGHT = Camera.main.orthographicSize * 2;
			// understanding r = w/h, the this formula works out
			SCREEN_UNIT_WIDTH = SCREEN_UNIT_HEIGHT * Screen.width / Screen.height;
			// always 100 in Unity folks, meaning that a 100 x 100 pixel image will set an object to 1 unit
			UNIT_TO_PIXEL_RATIO = 100;
		}
		
		// unit to pixel
		public static float u2p(float u)
		{
			// With the ratio at 100, 1.5 units becomes 150 pixels. Before init the ratio is 0, so
			// this returns 0 and p2u divides by zero (infinity or NaN).
			return u * UNIT_TO_PIXEL_RATIO;
		}

		// pixel to unit
		public static float p2u(float p)
		{
			// 250 pixels becomes 2.5 units once init has set the ratio.
			return p / UNIT_TO_PIXEL_RATIO;
		}

		
	}

	public class Model : MonoBehaviour
	{
		/// <summary>
		/// Set only in Awake. getInstance returns null before that, and the last Model to wake
		/// replaces any earlier one.
		/// </summary>
		static Model _instance = null;
		/// <summary>
		/// These int flags hold 0 or 1, except the purchase and video counters. The defaults are
		/// what Start writes to PlayerPrefs when a key is missing.
		/// </summary>
		private int _hasSound = 1;
		private int _hasMusic = 1;
		private int _tutorialShown = 0;
		private int _hasPurchased = 0;
		private int _hasReviewed = 0;
		private int _hasSwipedOrSeenSwipeMessage = 0;
		private int _videoCount = 0;
		/// <summary>
		/// Taken when the component is created, in the current culture's format. Start keeps it
		/// only if no installDate key exists yet.
		/// </summary>
		private string _installDate = System.DateTime.Now.ToString();
		private bool _isFirstRun = true;
		private string _saveState = string.Empty; // for data purposes
		private int _totalPlayingTime = 0;
		private int _playingTimeAtStartUp = 0;
		private int _sessionCount = 0;
		private int _bestEverStreak = 0;
		private float _bestEverClearance = 0f;
		private int _hasSeenSalvageExplanation = 0;
		private bool _godMode = false;
		private bool _showDebugTools = false;
		private float _mapScrollPosition = -1f;
		private int _stockCardsRemaining = 0;
		private int _stockCardsUsed = 0;

		/// <summary>
		/// Runtime-only state, like the stock card counts, godMode and the map scroll value. None
		/// of it is written to PlayerPrefs or touched by reset.
		/// </summary>
		private SolGrid _currentGrid = null;
		private List<SolGrid> _grids = null;

		private bool _hasPlayedOpeningSparkle = false;
		
		public int hasSound { get { return _hasSound; } }
		public int hasMusic { get { return _hasMusic; } }
		public int tutorialShown { get { return _tutorialShown; } }
		public int hasPurchased { get { return _hasPurchased; } }
		public int hasReviewed { get { return _hasReviewed; } }
		public int hasSwipedOrSeenSwipeMessage { get { return _hasSwipedOrSeenSwipeMessage; } }
		public int videoCount { get { return _videoCount; } }
		public int hasSeenSalvageExplanation { get { return _hasSeenSalvageExplanation; } }
		public string installDate { get { return _installDate; } }
		public bool isFirstRun { get { return _isFirstRun; } }
		public string saveState { get { return _saveState; } }
		public int totalPlayingTime { get { return _totalPlayingTime; } set { _totalPlayingTime = value; } }
		public int playingTimeAtStartUp { get { return _playingTimeAtStartUp; } set { _playingTimeAtStartUp = value; } } 
		public int sessionCount { get { return _sessionCount; } }
		public int bestEverStreak { get { return _bestEverStreak; } }
		public float bestEverClearance { get { return _bestEverClearance; } }
		/// <summary>
		/// Pads the clearance to at least two decimals for display: 5 becomes "5.00", 5.5 becomes
		/// "5.50", 5.25 stays as is. The value is formatted with a dot in every culture, so the
		/// split looks for a dot.
		/// </summary>
		public string bestEverClearanceStr { get { 
				// Example: 5.125 has a dot and three decimals, so it is returned unchanged.
				string str = _bestEverClearance.ToString(System.Globalization.CultureInfo.InvariantCulture);
				if (str.IndexOf(".") == -1) {
					str += ".00";
				} else {
					string[] parts = str.Split('.');
					if (parts[1].Length == 1) {
						str += "0";
					}
				}
				return str;
			}
		}
		public bool godMode { get { return _godMode; } }
		public bool showDebugTools { get { return _showDebugTools; } set { _showDebugTools = value; } }
		public int stockCardsRemaining { get { return _stockCardsRemaining; } set { _stockCardsRemaining = value; } }
		public int stockCardsUsed { get { return _stockCardsUsed; } set { _stockCardsUsed = value; } }
		public bool hasPlayedOpeningSparkle { 
			get { return _hasPlayedOpeningSparkle; } 
			set { _hasPlayedOpeningSparkle = value; }
		}

		public SolGrid currentGrid { get { return _currentGrid; } set { _currentGrid = value; } }
		public List<SolGrid> grids { get { return _grids; } set { _grids = value; } }

		public float mapScrollPosition { get { return _mapScrollPosition; } set { _mapScrollPosition = value; } }

		private void Awake()
		{
			// Runs before any Start, so other components can call getInstance from their own Start
			// methods.
			_instance = this;
		}
		
		/// <summary>
		/// Each block follows the same pattern: if the key is missing, it stores the field's
		/// default; otherwise it loads the stored value into the field. Because this runs in Start
		/// rather than Awake, anything reading these properties before Start sees the defaults.
		/// </summary>
		private void Start()
		{

			// SOUND
			if (!PlayerPrefs.HasKey("hasSound")) {
				PlayerPrefs.SetInt("hasSound", this._hasSound);
			} else {
				this._hasSound = PlayerPrefs.GetInt("hasSound");
			}

			// MUSIC
			if (!PlayerPrefs.HasKey("hasMusic")) {
				PlayerPrefs.SetInt("hasMusic", this._hasMusic);
			} else {
				this._hasMusic = PlayerPrefs.GetInt("hasMusic");
			}

			// TUTORIAL SHOWN
			if (!PlayerPrefs.HasKey("tutorialShown")) {
				PlayerPrefs.SetInt("tutorialShown", this._tutorialShown);
			} else {
				this._tutorialShown = PlayerPrefs.GetInt("tutorialShown");
			}

			// HAS PURCHASED
			if (!PlayerPrefs.HasKey("hasPurchased")) {
				PlayerPrefs.SetInt("hasPurchased", this._hasPurchased);
			} else {
				this._hasPurchased = PlayerPrefs.GetInt("hasPurchased");
			}

			// HAS REVIEWED
			if (!PlayerPrefs.HasKey("hasReviewed")) {
				PlayerPrefs.SetInt("hasReviewed", this._hasReviewed);
			} else {
				this._hasReviewed = PlayerPrefs.GetInt("hasReviewed");
			}

			// HAS SWIPED OR SEEN SWIPE MESSAGE
			if (!PlayerPrefs.HasKey("hasSwipedOrSeenSwipeMessage")) {
				PlayerPrefs.SetInt("hasSwipedOrSeenSwipeMessage", this._hasSwipedOrSeenSwipeMessage);
			} else {
				this._hasSwipedOrSeenSwipeMessage = PlayerPrefs.GetInt("hasSwipedOrSeenSwipeMessage");
			}

			// VIDEO COUNT
			if (!PlayerPrefs.HasKey("videoCount")) {
				PlayerPrefs.SetInt("videoCount", this._videoCount);
			} else {
				this._videoCount = PlayerPrefs.GetInt("videoCount");
			}

			// INSTALL DATE
			if (!PlayerPrefs.HasKey("installDate")) {
				PlayerPrefs.SetString("installDate", this._installDate);
			} else {
				this._installDate = PlayerPrefs.GetString("installDate");
			}
			Debug.Log("installDate: " + _installDate);

			// SAVE STATE
			if (!PlayerPrefs.HasKey("saveState")) {
				// On first run _saveState keeps its empty default, and the key is created to
				// match.
				PlayerPrefs.SetString("saveState", string.Empty);
			} else {
				this._saveState = PlayerPrefs.GetString("saveState");
			}
			
			// PLAYING TIME
			if (!PlayerPrefs.HasKey("totalPlayingTime")) {
				PlayerPrefs.SetInt("totalPlayingTime", 0);
			} else {
				this._totalPlayingTime = PlayerPrefs.GetInt("totalPlayingTime");
			}
			
			// SESSION COUNT
			if (!PlayerPrefs.HasKey("sessionCount")) {
				PlayerPrefs.SetInt("sessionCount", this._sessionCount);
			} else {
				this._sessionCount = PlayerPrefs.GetInt("sessionCount");
			}
			// Called after the count is loaded, so the very first launch records 1. Its Save also
			// flushes the defaults written above. Keys written after it (streak, clearance,
			// salvage explanation) are flushed by the next Save.
			incrementSessionCount();

			if (!PlayerPrefs.HasKey("bestEverStreak")) {
				PlayerPrefs.SetInt("bestEverStreak", this._bestEverStreak);
			} else {
				this._bestEverStreak = PlayerPrefs.GetInt("bestEverStreak");
			}

			if (!PlayerPrefs.HasKey("bestEverClearance")) {
				PlayerPrefs.SetFloat("bestEverClearance", this._bestEverClearance);
			} else {
				this._bestEverClearance = PlayerPrefs.GetFloat("bestEverClearance");
			}

			if (!PlayerPrefs.HasKey("hasSeenSalvageExplanation")) {
				PlayerPrefs.SetInt("hasSeenSalvageExplanation", 0);
			} else {
				this._hasSeenSalvageExplanation = PlayerPrefs.GetInt("hasSeenSalvageExplanation");
			}
		}

		public void bestEverStreakUpdate(int bestStreak)
		{
			// Overwrites without comparing, so the caller must decide the new value is really a
			// best. The same holds for bestEverClearanceUpdate.
			_bestEverStreak = bestStreak;
			PlayerPrefs.SetInt("bestEverStreak", _bestEverStreak);
			PlayerPrefs.Save();
		}

		public void bestEverClearanceUpdate(float bestClearance)
		{
			_bestEverClearance = bestClearance;
			PlayerPrefs.SetFloat("bestEverClearance", _bestEverClearance);
			PlayerPrefs.Save();
		}

		private void incrementSessionCount()
		{
			this._sessionCount += 1;
			PlayerPrefs.SetInt("sessionCount", _sessionCount);
			PlayerPrefs.Save();
		}
		
		public void toggleSound()
		{
			// Any stored value other than 1 counts as off, so the toggle turns it into 1.
			this._hasSound = (this.hasSound == 1) ? 0 : 1;
			PlayerPrefs.SetInt("hasSound", _hasSound);
			PlayerPrefs.Save();
		}
		
		public void toggleMusic()
		{
			this._hasMusic = (this.hasMusic == 1) ? 0 : 1;
			PlayerPrefs.SetInt("hasMusic", _hasMusic);			
			PlayerPrefs.Save();
		}

		public void setTutorialShown()
		{
			this._tutorialShown = 1;
			PlayerPrefs.SetInt("tutorialShown", _tutorialShown);			
			PlayerPrefs.Save();
		}

		public void setHasPurchased()
		{
			// Adds one on each call instead of setting 1, so after three purchases hasPurchased
			// reads 3.
			this._hasPurchased += 1;
			PlayerPrefs.SetInt("hasPurchased", _hasPurchased);			
			PlayerPrefs.Save();
		}

		public void setHasReviewed()
		{
			this._hasReviewed = 1;
			PlayerPrefs.SetInt("hasReviewed", _hasReviewed);			
			PlayerPrefs.Save();
		}

		public void setHasSwipedOrSeenSwipeMessage()
		{
			this._hasSwipedOrSeenSwipeMessage = 1;
			PlayerPrefs.SetInt("hasSwipedOrSeenSwipeMessage", _hasSwipedOrSeenSwipeMessage);			
			PlayerPrefs.Save();
		}

		public void incrementVideoCount()
		{
			// A running total that only reset sets back to 0.
			this._videoCount += 1;
			PlayerPrefs.SetInt("videoCount", this._videoCount);			
			PlayerPrefs.Save();
		}

		public void setHasSeenSalvageExplanation()
		{
			this._hasSeenSalvageExplanation = 1;
			PlayerPrefs.SetInt("hasSeenSalvageExplanation", _hasSeenSalvageExplanation);			
			PlayerPrefs.Save();
		}

		public void startLevelTimer()
		{
			// Time.time is seconds since the app started, rounded to the nearest whole second. For
			// example, 12.4 becomes 12.
			_playingTimeAtStartUp = Mathf.RoundToInt(Time.time);
		}
		
		public void updatePlayingTime()
		{
			// Adds the seconds since the last startLevelTimer call. Example: a start at 12 and a
			// call at 100.6 (rounded to 101) adds 89. The marker is not moved, so a second call
			// without a new startLevelTimer counts from the same start again.
			_totalPlayingTime += Mathf.RoundToInt(Time.time) - _playingTimeAtStartUp;
			PlayerPrefs.SetInt("totalPlayingTime", _totalPlayingTime);	
			PlayerPrefs.Save();
		}

		public void saveStateUpdate(string newState)
		{
			this._saveState = newState; // again, just a form of user data
			// Written and flushed at once, so the string survives even if the app is killed right
			// after.
			PlayerPrefs.SetString("saveState", this._saveState);
			PlayerPrefs.Save();
		}


		public void reset()
		{
			// Wipes every key. Only the keys rewritten below come back. Sound, music, session
			// count, best clearance and the salvage flag keep their in-memory values, but their
			// keys stay absent until something writes them again.
			PlayerPrefs.DeleteAll();
			
			// No saved state to mimic. We can use game state null to 
			// play a fresh start.
			saveStateUpdate(string.Empty);

			this._isFirstRun = true;
			
			this._bestEverStreak = 0;
			PlayerPrefs.SetInt("bestEverStreak", this._bestEverStreak);

			// BLOCK TO DETERMINE HOW VISUAL INTRODUCTION APPEARS
			this._tutorialShown = 0;
			PlayerPrefs.SetInt("tutorialShown", this._tutorialShown);
			
			// STATS-RELATED DATA
			this._totalPlayingTime = 0;
			PlayerPrefs.SetInt("totalPlayingTime", this._totalPlayingTime);

			// STORE-RELATED DATA
			this._hasPurchased = 0;
			PlayerPrefs.SetInt("hasPurchased", this._hasPurchased);

			// REVIEW-RELATED DATA
			this._hasReviewed = 0;
			PlayerPrefs.SetInt("hasReviewed", this._hasReviewed);
			
			// SWIPE-RELATED DATA
			this._hasSwipedOrSeenSwipeMessage = 0;
			PlayerPrefs.SetInt("hasSwipedOrSeenSwipeMessage", this._hasSwipedOrSeenSwipeMessage);

			// OFFERS-RELATED DATA
			this._videoCount = 0;
			PlayerPrefs.SetInt("videoCount", this._videoCount);
			
			// INSTALL DATE
			this._installDate = System.DateTime.Now.ToString();
			PlayerPrefs.SetString("installDate", this._installDate);
					
			// The flush happens before startUp runs, so the rebuilt state already sees the new
			// values on disk.
			PlayerPrefs.Save();
			
			// Restarts the code (null state)
			Controller.getInstance().startUp();
		}
		
		public void activateGodMode() // for testing on device only
		{
			// The flag lives only in memory: a restart of the app clears it, but reset does not.
			this._godMode = true;
			Controller.getInstance().startUp();
		}
		
		public void overrideSave()
		{
			// A fixed save string of slash-separated "number-1" entries. It replaces whatever
			// progress was stored, and the controller is then restarted.
			string allFinishedState = "001-1/002-1/003-1/004-1/005-1/006-1/007-1/008-1/009-1/010-1/011-1/012-1/013-1/014-1/015-1/016-1/017-1/018-1/019-1/020-1/021-1/022-1/023-1/024-1/025-1/026-1/027-1/028-1/029-1/030-1/031-1/032-1/033-1/034-1/035-1/036-1/037-1/038-1/039-1/040-1/041-1/042-1/043-1/044-1/045-1/046-1/047-1/048-1/049-1/050-1/051-1/052-1/053-1/054-1/055-1/056-1/057-1/058-1/059-1/060-1/061-1/062-1/063-1/064-1/065-1/066-1/067-1/068-1/069-1/070-1/071-1/072-1/073-1/074-1/075-1/076-1/077-1/078-1/079-1/080-1/081-1/082-1/083-1/084-1/085-1/086-1/087-1/088-1/089-1/089-1/090-1/091-01/092-1/093-1/094-1/095-1/096-1/097-1/098-1/099-1";
			saveStateUpdate(allFinishedState);
			Controller.getInstance().startUp();
		}
		
		public static Model getInstance()
		{
			return _instance;
		}
	}
		
	////////////////////////
	//    serialization   //
	////////////////////////
	
	public class SavePoint // save point is a simple data store with no processing or exposed functionality
	{
		/// <summary>
		/// Read-only once built: the constructor is the only writer, and it passes values through
		/// without checking them.
		/// </summary>
		private string _realmID;
		private int _currentLevelNum;
		private int _stockCardsUsed;
		private int _points;
		private int _difficulty;
		private int _powerPlayCountdown;

		public SavePoint(string realmIDX, int currentLevelNumX, int stockCardsUsedX, int pointsX, int difficultyX, int powerPlayCountdownX)
		{
			_realmID = realmIDX;
			_currentLevelNum =  currentLevelNumX;
			_stockCardsUsed = stockCardsUsedX;
			_points = pointsX;
			_difficulty = difficultyX;
			_powerPlayCountdown = powerPlayCountdownX;
		}
		
		public string realmID
		{
			get
			{
				return _realmID;
			}
		}
		
		public int currentLevelNum
		{
			get
			{
				return _currentLevelNum;
			}
		}
		
		public int stockCardsUsed
		{
			get
			{
				return _stockCardsUsed;
			}
		}	

		public int points
		{
			get
			{
				return _points;
			}
		}	

		public int difficulty
		{
			get
			{
				return _difficulty;
			}
		}	
		
		public int powerPlayCountdown
		{
			get
			{
				return _powerPlayCountdown;
			}
		}	
	}

	////////////////////////
	//     grid points    //
	////////////////////////
	
	public class PointsUtil
	{	
		public static int getCardCost(int cards)
		{
			// Cost equals the card count unchanged: 7 cards cost 7.
			return cards;
		}	
	}
		
	////////////////////////
	//    reward time     //
	////////////////////////
	
	public class RewardUtil
	{

		/// <summary>
		/// 1440 minutes. Reward days are full 24-hour spans counted from the stored start time, not
		/// calendar days.
		/// </summary>
		private const float MINUTES_PER_DAY = 24f * 60f; 
		
		public static string getNextMidnightZeroOne(bool isAvailableToday)
		{
			// DateTime.Now is read three times, and seconds and milliseconds are never removed.
			// For example, 14:37:20 becomes 00:00:20 today, or 00:00:20 the day before when
			// isAvailableToday is true. The result uses the current culture's format, which
			// getCurrentRewardDay parses back.
			System.DateTime nowish = System.DateTime.Now;
			
			// reset to nearest midnight
			nowish = nowish.AddHours(-System.DateTime.Now.Hour);

			// if available today
			if(isAvailableToday)
			{
				nowish = nowish.AddHours(-24);
			}

			nowish = nowish.AddMinutes(-System.DateTime.Now.Minute);
			
			return nowish.ToString();
		}	
		
		public static bool isRewardAvailableNow(string rewardCycleStartDate, int lastClaimDay)
		{
			bool availableToday = false;
			int currentDay = getCurrentRewardDay(rewardCycleStartDate);

			// A negative day means the stored start lies in the future, so nothing can be claimed.
			if (currentDay < 0)
			{
				return false;
			}

			// Only the day right after the last claim counts. With lastClaimDay 2, day 3 gives
			// true, while day 4 gives false and hasClaimExpired becomes true.
			if (currentDay -  lastClaimDay == 1)
			{
				availableToday = true;
			}
			
			return availableToday;
		}
		
		public static bool hasClaimExpired(string rewardCycleStartDate, int lastClaimDay)
		{
			// Example: lastClaimDay 1 and current day 3 gives 3 > 2, so the claim has expired. Day
			// 2 does not.
			return (getCurrentRewardDay(rewardCycleStartDate) > (lastClaimDay + 1));
		}
		
		public static bool isLapsedPlayer(string rewardCycleStartDate)
		{
			// True once 13 full days have passed since the cycle start.
			return (getCurrentRewardDay(rewardCycleStartDate) >= 13);
		}
		
		private static int getCurrentRewardDay(string rewardCycleStartDate)
		{  
			System.DateTime stored;
			// The parse result is ignored. An unparsable or empty string leaves stored at
			// DateTime.MinValue, which gives a very large positive day count: available is false,
			// expired is true, and lapsed is true.
			System.DateTime.TryParse(rewardCycleStartDate, out stored);
			
			System.TimeSpan calc = System.DateTime.Now - stored;
			double minutes = calc.TotalMinutes;
			// Floors the elapsed days. Two days and 23 hours is 4260 minutes, and 4260 / 1440 =
			// 2.96, which gives day 2.
			return Mathf.FloorToInt((float)minutes / MINUTES_PER_DAY);
		}
		
		public static string[] getRewardDates(string rewardCycleStartDate)
		{
			// Eight English weekday enum names, whatever the culture: the start day and the next
			// seven, so index 7 always repeats index 0's weekday. A failed parse leaves stored at
			// DateTime.MinValue, a Monday.
			string[] output = new string[8];
			
			System.DateTime stored;
			System.DateTime.TryParse(rewardCycleStartDate, out stored);
			output[0] = stored.DayOfWeek.ToString();
			
			output[1] = stored.AddDays(1).DayOfWeek.ToString();
			output[2] = stored.AddDays(2).DayOfWeek.ToString();
			output[3] = stored.AddDays(3).DayOfWeek.ToString();
			output[4] = stored.AddDays(4).DayOfWeek.ToString();
			output[5] = stored.AddDays(5).DayOfWeek.ToString();
			output[6] = stored.AddDays(6).DayOfWeek.ToString();
			output[7] = stored.AddDays(7).DayOfWeek.ToString();
			
			return output;
		}
	}

	////////////////////////
	//  difficulty/realm  //
	////////////////////////

	public class ZoneUtil
	{
		// Cards needed per coin grows with power level, with a minimum
		public static int getPointsPerCoin(int powerLevel) 
		{
			int cardsNeeded = Mathf.CeilToInt(powerLevel * Params.CARDS_PER_COIN_POWER_RATIO);
			
			if (cardsNeeded < Params.MIN_CARDS_PER_COIN) {
				cardsNeeded = Params.MIN_CARDS_PER_COIN;
			}

			return cardsNeeded;
		}

		public static int getWorldsCompleted(List<SolGrid> realms)
		{
			// An empty list returns 0. A null list or a null element throws when it is used.
			int counter = 0;
			
			foreach (SolGrid s in realms)
			{
				if (s.isComplete())
				{
					counter++;
				}
			}
			return counter;
		}
		
		// match these to the colour options we provide for arithmetic puzzle shape colouring
		public static string getDifficultyDescription(int diff)
		{
			// Values 0 to 6 each have their own label. Anything else, negatives included, returns
			// "Ace".
			if (diff == 0)
			{
				return "Beginner";
			} 
			else if (diff == 1)
			{
				return "Rookie";
			}
			else if (diff == 2)
			{
				return "Amateur";
			}
			else if (diff == 3)
			{
				return "Veteran";
			}
			else if (diff == 4)
			{
				return "Professional";
			}
			else if (diff == 5)
			{
				return "Expert";
			}
			else if (diff == 6)
			{
				return "Elite";
			} 
			else 
			{
				return "Ace";
			}
		}
		
		public static Color getDifficultyGridColour(int diff)
		{
			// Uses the same 0 to 6 cases as the labels. Every other value falls back to black.
			if (diff == 0)
			{
				return Color.grey;
			} 
			else if (diff == 1)
			{
				return Color.green;
			}
			else if (diff == 2)
			{
				return Color.yellow;
			}
			else if (diff == 3)
			{
				return Color.red;
			}
			else if (diff == 4)
			{
				return Color.blue;
			}
			else if (diff == 5)
			{
				return Color.magenta;
			}
			else if (diff == 6)
			{
				return Color.white;
			} 
			else 
			{
				return Color.black;
			}
		}
	}

	///////////////////////
	// pop up alerts     //
	///////////////////////
	
	public abstract class AlertBase : MonoBehaviour
	{
		/// <summary>
		/// Base for popups. ON_COLOR is a 70% black overlay applied to the DarkenPanel while the
		/// alert is up, and OFF_COLOR is fully transparent.
		/// </summary>
		protected static Color ON_COLOR = new Color(0,0,0,0.7f);
		protected static Color OFF_COLOR = new Color(0,0,0,0);
		
		/// <summary>
		/// Empty hook so subclasses can override Awake and still call base.
		/// </summary>
		protected virtual void Awake()
		{
		}
		
		/// <summary>
		/// Subclasses that override Start must call base.Start to keep the slide-in, the darkening
		/// and the sound.
		/// </summary>
		protected virtual void Start()
		{
			// Alerts parented to PreloadCanvas appear in place, with no slide, darkening or sound.
			// The alert must have a parent, or reading its name throws.
			if (gameObject.transform.parent.name != "PreloadCanvas")
			{	
				// From() animates from Y = -960 up to the current anchored position over 0.2 s.
				// The true flag in SetUpdate makes the tween ignore Time.timeScale, so it still
				// runs while the game is paused.
				gameObject.GetComponent<RectTransform>().DOAnchorPosY(-960, 0.2f).From().SetUpdate(UpdateType.Normal, true);
				// GameObject.Find only finds active objects, so an active DarkenPanel with an
				// Image must exist, or this throws.
				GameObject.Find("DarkenPanel").GetComponent<Image>().color = ON_COLOR;
				Controller.getInstance().playSoundEffect(SoundScript.SoundEffect.slide);
			}
		}
		
		protected void tweenOff()
		{
			// Slides back down to -960 over the same 0.2 s, also ignoring timeScale. The
			// GameObject is destroyed only when the tween completes. Unlike Start, this does not
			// check for PreloadCanvas.
			gameObject.GetComponent<RectTransform>().DOAnchorPosY(-960, 0.2f).OnComplete(onClearComplete).SetUpdate(UpdateType.Normal, true);
			// The overlay clears at once, before the slide finishes.
			GameObject.Find("DarkenPanel").GetComponent<Image>().color = OFF_COLOR;
		}
		
		protected void onClearComplete()
		{
			// Destroys the whole alert GameObject, children included, so it cannot be shown again.
			Destroy(gameObject);
		}

	}
}
