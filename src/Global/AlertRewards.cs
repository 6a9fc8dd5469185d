/*
 * Shows a seven-day daily coin reward panel and reports the player's choice through one stored
 * callback. setProps must run first. It stores the callback and asks RewardUtil whether a reward
 * can be claimed now and for the cycle's dates. It then fills each day's label and button from
 * lastClaimDay, the count of days already claimed. The claim buttons, the refresh button and
 * Escape (through clearClick) each invoke the callback with a CallbackType and a day number, then
 * call tweenOff.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Global {
	public class AlertRewards : AlertBase
	{
		/// <summary>
		/// What the callback reports: claim carries the day from 1 to 7, while refresh and cancel
		/// always carry 0.
		/// </summary>
		public enum CallbackType {
			
			claim, 
			refresh,
			cancel
		}
		public delegate void CallbackDelegate(CallbackType param, int claimDay);
		/// <summary>
		/// Set only by setProps. Every click handler checks it for null, so a click before setProps
		/// only calls tweenOff.
		/// </summary>
		CallbackDelegate _callbackFct;

		/// <summary>
		/// Static, so every instance's Awake reloads it and all panels share it. It marks days that
		/// are neither claimed nor claimable right now.
		/// </summary>
		private static Sprite _redButtonSprite;

		public AlertRewards () {}

		protected override void Awake() {

			base.Awake ();

			_redButtonSprite = Resources.Load ("global prefabs/glass button/glass-button-01_red", typeof(Sprite)) as Sprite;
		}

		protected override void Start () {

			base.Start();
		}

		void OnGUI() {
			
			// Reacts only on key release, so one Escape press cancels once even though OnGUI also
			// sees the KeyDown event.
			if (UnityEngine.Event.current.keyCode == KeyCode.Escape && UnityEngine.Event.current.type == EventType.KeyUp)
			{
				clearClick();
			}
		}

		/// <summary>
		/// Repeats one block per day. Day N counts as claimed when lastClaimDay &gt; N-1, and can
		/// be claimed only when a reward is available and lastClaimDay == N-1. With lastClaimDay 2
		/// and a reward available, days 1 and 2 read Claimed and stay disabled with their prefab
		/// sprite. Day 3 is enabled and pulses, and days 4 to 7 are disabled and turn red. With no
		/// reward available, day 3 is also disabled and red.
		/// </summary>
		public void setProps(AlertRewards.CallbackDelegate callback, string cycleStartDate, int lastClaimDay) {

			_callbackFct = callback;

			bool isRewardAvailable = RewardUtil.isRewardAvailableNow (cycleStartDate , lastClaimDay);
			// The array is read at indices 1 to 7 below, so it must hold at least eight entries.
			string[] dates = RewardUtil.getRewardDates (cycleStartDate);

			gameObject.transform.Find ("Day1Text").GetComponentInChildren<Text> ().text = "Day 1\n<size=19>" + dates[1] + "</size>";
			// Amounts come from DAILY_COIN_REWARDS at index day minus one, so it needs seven
			// entries. Only day 1 uses the singular Coin label.
			gameObject.transform.Find ("Day1Button").GetComponentInChildren<Text> ().text = lastClaimDay > 0 ? "Claimed" : Params.DAILY_COIN_REWARDS[0] + " Coin";
			Button day1Button = gameObject.transform.Find ("Day1Button").GetComponentInChildren<Button> ();

			if (isRewardAvailable && lastClaimDay == 0) {

				day1Button.interactable = true;
				// Pulses between scale 1 and 1.1 every 0.3 s with endless yoyo loops. The true
				// flag in SetUpdate makes it ignore Time.timeScale, so it keeps pulsing while the
				// game is paused.
				day1Button.gameObject.transform.DOScale (1.1f, 0.3f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.Linear).SetUpdate (UpdateType.Normal, true);
			}
			else {

				day1Button.interactable = false;
				// Unclaimed days that cannot be claimed now get the red sprite. Already claimed
				// days keep their prefab sprite.
				if (lastClaimDay < 1) {

					day1Button.GetComponentInChildren<Image> ().sprite = _redButtonSprite;
				}
			}



			gameObject.transform.Find ("Day2Text").GetComponentInChildren<Text> ().text ="Day 2\n<size=19>" +  dates[2] + "</size>";
			gameObject.transform.Find ("Day2Button").GetComponentInChildren<Text> ().text = lastClaimDay > 1 ? "Claimed" :  Params.DAILY_COIN_REWARDS[1] + " Coins";
			Button day2Button = gameObject.transform.Find ("Day2Button").GetComponentInChildren<Button> ();

			if (isRewardAvailable && lastClaimDay == 1) {

				day2Button.interactable = true;
				day2Button.gameObject.transform.DOScale (1.1f, 0.3f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.Linear).SetUpdate (UpdateType.Normal, true);
			}
			else {

				day2Button.interactable = false;
				if (lastClaimDay < 2) {

					day2Button.GetComponentInChildren<Image> ().sprite = _redButtonSprite;
				}
			}



			gameObject.transform.Find ("Day3Text").GetComponentInChildren<Text> ().text ="Day 3\n<size=19>" +  dates[3] + "</size>";
			gameObject.transform.Find ("Day3Button").GetComponentInChildren<Text> ().text = lastClaimDay > 2 ? "Claimed" :  Params.DAILY_COIN_REWARDS[2] + " Coins";
			Button day3Button = gameObject.transform.Find ("Day3Button").GetComponentInChildren<Button> ();

			if (isRewardAvailable && lastClaimDay == 2) {

				day3Button.interactable = true;
				day3Button.gameObject.transform.DOScale (1.1f, 0.3f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.Linear).SetUpdate (UpdateType.Normal, true);
			}
			else {

				day3Button.interactable = false;
				if (lastClaimDay < 3) {

					day3Button.GetComponentInChildren<Image> ().sprite = _redButtonSprite;
				}
			}



			gameObject.transform.Find ("Day4Text").GetComponentInChildren<Text> ().text ="Day 4\n<size=19>" +  dates[4] + "</size>";
			gameObject.transform.Find ("Day4Button").GetComponentInChildren<Text> ().text = lastClaimDay > 3 ? "Claimed" :  Params.DAILY_COIN_REWARDS[3] + " Coins";
			gameObject.transform.Find ("Day4Button").GetComponentInChildren<Button> ().interactable = isRewardAvailable && lastClaimDay == 3;
			Button day4Button = gameObject.transform.Find ("Day4Button").GetComponentInChildren<Button> ();

			if (isRewardAvailable && lastClaimDay == 3) {

				day4Button.interactable = true;
				day4Button.gameObject.transform.DOScale (1.1f, 0.3f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.Linear).SetUpdate (UpdateType.Normal, true);
			}
			else {

				day4Button.interactable = false;
				if (lastClaimDay < 4) {

					day4Button.GetComponentInChildren<Image> ().sprite = _redButtonSprite;
				}
			}



			gameObject.transform.Find ("Day5Text").GetComponentInChildren<Text> ().text ="Day 5\n<size=19>" +  dates[5] + "</size>";
			gameObject.transform.Find ("Day5Button").GetComponentInChildren<Text> ().text = lastClaimDay > 4 ? "Claimed" :  Params.DAILY_COIN_REWARDS[4] + " Coins";
			gameObject.transform.Find ("Day5Button").GetComponentInChildren<Button> ().interactable = isRewardAvailable && lastClaimDay == 4;
			Button day5Button = gameObject.transform.Find ("Day5Button").GetComponentInChildren<Button> ();

			if (isRewardAvailable && lastClaimDay == 4) {

				day5Button.interactable = true;
				day5Button.gameObject.transform.DOScale (1.1f, 0.3f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.Linear).SetUpdate (UpdateType.Normal, true);
			}
			else {

				day5Button.interactable = false;
				if (lastClaimDay < 5) {

					day5Button.GetComponentInChildren<Image> ().sprite = _redButtonSprite;
				}
			}



			gameObject.transform.Find ("Day6Text").GetComponentInChildren<Text> ().text ="Day 6\n<size=19>" +  dates[6] + "</size>";
			gameObject.transform.Find ("Day6Button").GetComponentInChildren<Text> ().text = lastClaimDay > 5 ? "Claimed" :  Params.DAILY_COIN_REWARDS[5] + " Coins";
			gameObject.transform.Find ("Day6Button").GetComponentInChildren<Button> ().interactable = isRewardAvailable && lastClaimDay == 5;
			Button day6Button = gameObject.transform.Find ("Day6Button").GetComponentInChildren<Button> ();

			if (isRewardAvailable && lastClaimDay == 5) {

				day6Button.interactable = true;
				day6Button.gameObject.transform.DOScale (1.1f, 0.3f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.Linear).SetUpdate (UpdateType.Normal, true);
			}
			else {

				day6Button.interactable = false;
				if (lastClaimDay < 6) {

					day6Button.GetComponentInChildren<Image> ().sprite = _redButtonSprite;
				}
			}



			gameObject.transform.Find ("Day7Text").GetComponentInChildren<Text> ().text ="Day 7\n<size=19>" +  dates[7] + "</size>";
			gameObject.transform.Find ("Day7Button").GetComponentInChildren<Text> ().text = lastClaimDay > 6 ? "Claimed" :  Params.DAILY_COIN_REWARDS[6] + " Coins";
			gameObject.transform.Find ("Day7Button").GetComponentInChildren<Button> ().interactable = isRewardAvailable && lastClaimDay == 6;
			Button day7Button = gameObject.transform.Find ("Day7Button").GetComponentInChildren<Button> ();

			if (isRewardAvailable && lastClaimDay == 6) {

				day7Button.interactable = true;
				day7Button.gameObject.transform.DOScale (1.1f, 0.3f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.Linear).SetUpdate (UpdateType.Normal, true);
			}
			else {

				day7Button.interactable = false;
				if (lastClaimDay < 7) {

					day7Button.GetComponentInChildren<Image> ().sprite = _redButtonSprite;
				}
			}
		}

		/// <summary>
		/// Reports a claim for day 1. Each claimN handler passes its own day number, which for the
		/// one enabled button equals lastClaimDay plus one.
		/// </summary>
		public void claim1(){
			
			if( _callbackFct != null) {
				
				_callbackFct(CallbackType.claim, 1);
			}
			tweenOff ();
		}

		public void claim2(){
			
			if( _callbackFct != null) {
				
				_callbackFct(CallbackType.claim, 2);
			}
			tweenOff ();
		}

		public void claim3(){
			
			if( _callbackFct != null) {
				
				_callbackFct(CallbackType.claim, 3);
			}
			tweenOff ();
		}

		public void claim4(){
			
			if( _callbackFct != null) {
				
				_callbackFct(CallbackType.claim, 4);
			}
			tweenOff ();
		}

		public void claim5(){
			
			if( _callbackFct != null) {
				
				_callbackFct(CallbackType.claim, 5);
			}
			tweenOff ();
		}

		public void claim6(){
			
			if( _callbackFct != null) {
				
				_callbackFct(CallbackType.claim, 6);
			}
			tweenOff ();
		}

		public void claim7(){
			
			if( _callbackFct != null) {
				
				_callbackFct(CallbackType.claim, 7);
			}
			tweenOff ();
		}

		/// <summary>
		/// The day argument is 0 here because a refresh is not tied to any day.
		/// </summary>
		public void refreshClick(){
			
			if( _callbackFct != null) {
				
				_callbackFct(CallbackType.refresh, 0);
			}
			tweenOff ();
		}

		/// <summary>
		/// Also reached from OnGUI on Escape. It reports cancel with day 0, then calls tweenOff
		/// like the other handlers.
		/// </summary>
		public void clearClick(){
			
			if( _callbackFct != null) {
				
				_callbackFct(CallbackType.cancel, 0);
			}
			tweenOff ();
		}
	}
}
