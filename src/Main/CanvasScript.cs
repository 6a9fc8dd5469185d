/*
 * Drives the main game screen's HUD: Awake caches scene objects and alert prefabs and subscribes
 * handlers to MainEvent messages through EventManager, and the handlers then redraw buttons, the
 * active card face and the stock gauge. The model and controller singletons are fetched in Start,
 * so handlers that read them depend on Start having run. Alerts are instantiated under AlertCanvas
 * and kept in _slide, which holds only the latest one, and clearUp destroys it. Button pulses are
 * endless DOTween loops that are killed and returned to the scale recorded in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Main
{	
	public class CanvasScript : MonoBehaviour
	{
		private Global.Model _globalModel;
		private Main.Model _model;
		private Global.Controller _globalController;			
		private GameObject _levelCompleteAlertSource;
		private GameObject _salvageAlertSource;
		private GameObject _restartAlertSource;
		private GameObject _slide;
		private GameObject _salvageButton;
		/// <summary>
		/// This is the baseline for the salvage pulse and its reset, and updateButtons compares
		/// against it to tell whether a pulse has changed the scale.
		/// </summary>
		private float _salvageButtonStartScale;
		private GameObject _stockPileButton;
		private GameObject _undoButton;
		private float _undoButtonStartScale;
		private GameObject _restartButton;
		private GameObject _foxButton;
		private GameObject _rechargeButton;
		private Image _stockFillPanel;
		private GameObject _activePileFace;
		private Image _comboPanel;
		private Image _fillPanel;
		private Text _comboText;
		private Text _objectiveText;
		private Text _remainingText;
		
		public CanvasScript()
		{
			
		}

		// Use this for initialization
		private void Awake () 
		{
			_levelCompleteAlertSource = Resources.Load("main prefabs/LevelCompleteAlertContainer4") as GameObject;
			_salvageAlertSource = Resources.Load("main prefabs/SalvageAlertContainer4") as GameObject;
			_restartAlertSource = Resources.Load("main prefabs/RestartAlertContainer") as GameObject;
			_salvageButton = GameObject.Find("SalvageButton");
			_salvageButtonStartScale = _salvageButton.transform.localScale.x;
			_stockPileButton = GameObject.Find("StockPile");
			_undoButton = GameObject.Find("UndoButton");
			_undoButtonStartScale = _undoButton.transform.localScale.x;
			_restartButton = GameObject.Find("RestartButton");
			_activePileFace = GameObject.Find("Activeface");
			_stockFillPanel = GameObject.Find("StockFillBar").GetComponent<Image>();
			_remainingText = GameObject.Find("RemainingText").GetComponent<Text>();				
			// Only updateButtons (cast to bool[]), setUndoPulse (cast to bool) and flashRemaining
			// (passed on) use the payload; the other handlers ignore it.
			EventManager.getInstance().startListening(MainEvent.SHOW_LEVEL_COMPLETE_ALERT, showLevelCompleteNew);
			EventManager.getInstance().startListening(MainEvent.SHOW_SALVAGE_ALERT, showSalvage);
			EventManager.getInstance().startListening(MainEvent.SHOW_RESTART_ALERT, showRestart);
			EventManager.getInstance().startListening(MainEvent.CLEAR_COIN_SENSITIVE_ALERTS, clearCoinSensitiveAlerts);
			EventManager.getInstance().startListening(MainEvent.REDRAW_ACTIVE_CARD, redrawActiveCard);
			EventManager.getInstance().startListening(MainEvent.FLASH_ACTIVE_CARD, flashActiveCard);
			EventManager.getInstance().startListening(MainEvent.UPDATE_REMAINING, updateRemaining);
			EventManager.getInstance().startListening(MainEvent.FLASH_REMAINING, flashRemaining);			
			EventManager.getInstance().startListening(MainEvent.UPDATE_BUTTONS, updateButtons);
			EventManager.getInstance().startListening(MainEvent.SET_UNDO_PULSE, setUndoPulse);
			EventManager.getInstance().startListening(MainEvent.HIDE_STOCK_PILE, hideStockPile);
		}

		// Use this for initialization
		private void Start () 
		{
			_model = Main.Model.getInstance();
			_globalModel = Global.Model.getInstance();
			_globalController = Global.Controller.getInstance();
			if(_globalModel.showDebugTools)
			{
				GameObject debugs = GameObject.Find("DebugTools");
				debugs.transform.GetComponent<RectTransform>().DOAnchorPosX(300, 0.1f);
			}
		}

		private void showLevelCompleteNew(object data)
		{
			// Tableau cards removed divided by stock cards used; for example, 20 removed with 15
			// used gives 1.333.
			float clearRating = (float)_globalModel.currentGrid.getCurrentLevel().tableauLength / (float)_model.stockCardsUsed; 
			// Rounds to two places, e.g. 1.333 becomes 1.33; infinity stays infinity.
			clearRating = Mathf.Round(clearRating * 100f) / 100f; // 2 decimal places
			string ratingStr = clearRating.ToString(System.Globalization.CultureInfo.InvariantCulture);
			// Pads the text to two decimals, e.g. "2" becomes "2.00" and "1.5" becomes "1.50".
			// The text is formatted with a dot in every culture, so this looks for "." only.
			if(ratingStr.IndexOf(".") == -1)
			{
				ratingStr += ".00";	
			}
			else if(ratingStr.Split('.')[1].Length == 1)
			{
				ratingStr += "0";	
			}

			string mainText = string.Empty;
			string highText = string.Empty;
			string regularText = string.Empty;
			string smallText = string.Empty;

			mainText += "<color=#2F1104FF>Well Done!</color>";

			smallText += "Best Combo: " + _model.bestStreak;
			// This is an equality test, so a streak that only matches bestEverStreak also shows
			// the tag.
			if(_model.bestStreak == _globalModel.bestEverStreak)
			{
				smallText += " <size=22><color=green>*New Record!*</color></size>";
			}
			smallText += "\nClearance Rating: " + ratingStr;
			// The rounded rating must exactly equal bestEverClearance as a float for the tag to
			// show.
			if(clearRating == _globalModel.bestEverClearance)
			{
				smallText += " <size=22><color=green>*New Record!*</color></size>";
			}
			smallText += "\n(" + _model.stockCardsUsed + " cards used, " + _globalModel.currentGrid.getCurrentLevel().tableauLength + " removed)";

			// This overwrites _slide, so an alert created earlier is no longer reachable by
			// clearUp.
			_slide = Instantiate(_levelCompleteAlertSource, Vector3.zero, Quaternion.identity);
			_slide.transform.SetParent(GameObject.Find("AlertCanvas").transform, false);
			_slide.GetComponent<AlertLevelComplete>().setProps(mainText, highText, regularText, smallText, Controller.getInstance().levelOKButtonClick);
		}

		private void showSalvage(object data)
		{
			_slide = Instantiate(_salvageAlertSource, Vector3.zero, Quaternion.identity);
			_slide.transform.SetParent(GameObject.Find("AlertCanvas").transform, false);
			_slide.GetComponent<AlertSalvage>().setProps(Controller.getInstance().salvageAlertResult);
		}

		private void showRestart(object data)
		{
			_slide = Instantiate(_restartAlertSource, Vector3.zero, Quaternion.identity);
			_slide.transform.SetParent(GameObject.Find("AlertCanvas").transform, false);
			_slide.GetComponent<AlertRestart>().setProps(Controller.getInstance().restartAlertResult);
		}

		private void clearCoinSensitiveAlerts(object data)
		{
			// Only a salvage alert is destroyed; level-complete and restart alerts stay open.
			if(_slide != null && _slide.GetComponent<AlertSalvage>() != null)
			{
				clearUp();
			}
		}

		private void redrawActiveCard(object data)
		{
			// CARD_SPRITE_SOURCES and CARD_SPRITE_SOURCE_NAMES must be parallel arrays; a name
			// that is not found gives index -1, and indexing with it throws.
			_activePileFace.GetComponent<Image>().sprite = GameBoardScript.CARD_SPRITE_SOURCES[System.Array.IndexOf(GameBoardScript.CARD_SPRITE_SOURCE_NAMES, _model.activeCard.cardStr)];				
		}

		private void flashActiveCard(object data)
		{
			// Fifteen 0.05 s yoyo loops flicker for 0.75 s, and the odd count ends faded out, so
			// OnComplete restores white.
			_activePileFace.GetComponent<Image>().DOFade(0, 0.05f).SetLoops(15, LoopType.Yoyo).OnComplete(delegate () { _activePileFace.GetComponent<Image>().color = Color.white; });	
		}		

		private void updateRemaining(object data)
		{
			// Each later check overwrites the colour, so the lowest band reached wins: 0.5 and up
			// is green, from 0.25 is yellow, from 0.1 is orange, and below that is red. For
			// example, 12 of 40 gives 0.3, which is yellow.
			float fillAmount = (float)_globalModel.stockCardsRemaining / (float)_model.maxStockCount;
			Color col = new Color(0, 0.9f, 0);
			if(fillAmount < 0.5f)
			{
				col = Color.yellow; 
			}				
			if(fillAmount < 0.25f)
			{
				col = new Color(1f, 0.5f, 0f);
			}
			if(fillAmount < 0.1f)
			{
				col = Color.red;
			}
			
			_remainingText.text = _globalModel.stockCardsRemaining == 0 ? string.Empty : _globalModel.stockCardsRemaining.ToString();
			_remainingText.color = col;
			// At zero the bar keeps its last colour and scale; hideStockPile clears it.
			if(_globalModel.stockCardsRemaining > 0)
			{				
				col.a = 0.7f; 
				_stockFillPanel.color = col;
				_stockFillPanel.rectTransform.DOScaleY(fillAmount, 0.2f);
			}
		}

		private void flashRemaining(object data)
		{
			// The flicker ends faded out, and re-running updateRemaining restores the text with a
			// full-alpha colour.
			_remainingText.DOFade(0, 0.05f).SetLoops(15, LoopType.Yoyo).OnComplete(delegate () { updateRemaining(data); });	
		}

		private void updateButtons(object data)
		{
			// The payload must be a bool array with at least one element; the first element says
			// whether the board can be cleared.
			bool[] args = (bool[])data;
			bool canClear = args[0];	
			bool legalMoves = TableauUtil.areLegalMovesLeft(_model.cards, _model.activeCardActualStr);
			int cardsLeft = TableauUtil.getTableauCardsRemaining(_model.cards);
			// The salvage button pulses only when nothing can be cleared, no legal move remains
			// and the stock is empty; DOTween returns null when no tweens target the transform, so
			// only one loop is started.
			if(!canClear && !legalMoves && _globalModel.stockCardsRemaining == 0)
			{
				if(DOTween.TweensByTarget(_salvageButton.transform) == null)
				{					
					_salvageButton.transform.DOScale(_salvageButtonStartScale * 1.1f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
				}		
			}
			else if(_salvageButton.transform.localScale.x != _salvageButtonStartScale)
			{
				// This kills the endless loop, and a near-instant tween snaps the button back to
				// its baseline scale.
				_salvageButton.transform.DOKill();	
				_salvageButton.transform.DOScale(_salvageButtonStartScale, 0.01f);	
			}

			if(_model.undoCardStr == null)
			{
				setUndoPulse(false);	
			}

			// The pile is reactivated when stock returns after hideStockPile turned it off.
			if(!_stockPileButton.activeSelf && _globalModel.stockCardsRemaining > 0)
			{
				_stockPileButton.SetActive(true);	
			}
			
			_stockPileButton.GetComponent<Button>().interactable = !_model.lockInterface;
			_restartButton.GetComponent<Button>().interactable = !_model.lockInterface;		
			// Salvage needs an unlocked interface, cards left on the tableau and an empty stock.
			_salvageButton.GetComponent<Button>().interactable = !_model.lockInterface && cardsLeft > 0 && _globalModel.stockCardsRemaining == 0;
			_undoButton.GetComponent<Button>().interactable = !_model.lockInterface && _model.undoCardStr != null;
		}

		private void setUndoPulse(object data)
		{
			bool flag = (bool)data;	
			// Killing and resetting first stops repeated calls from stacking loops, so each pulse
			// starts from the baseline.
			_undoButton.transform.DOKill();	
			_undoButton.transform.DOScale(_undoButtonStartScale, 0.01f);

			if(flag)
			{
				_globalController.playSoundEffect(Global.SoundScript.SoundEffect.undoPulse);	
				_undoButton.transform.DOScale(_undoButtonStartScale * 1.2f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
			}
		}

		private void hideStockPile(object data)
		{
			// At zero this also clears the fill colour and count text, which updateRemaining
			// leaves in place.
			_stockPileButton.SetActive(_globalModel.stockCardsRemaining > 0);	
			if(_globalModel.stockCardsRemaining == 0)
			{
				_stockFillPanel.color = Color.clear;
				_remainingText.text = string.Empty;
			}
		}

		private void clearUp()
		{
			if(_slide != null)
			{
				// Destroy takes effect at the end of the frame; _slide is not reset, but Unity's
				// == reports a destroyed object as null afterwards.
				Destroy(_slide);	
			}
		}
	}	
}
