/*
 * Draws the card tableau as sprites and plays card, burst and camera effects, all driven by
 * EventManager events that Awake subscribes to. resetBoard has to run before cards are added,
 * because it destroys old sprites, allocates _cardSpriteRefs from the level's board size and sets
 * the grid origin. The per-card handlers then look sprites up by the card's xPos and yPos. The
 * animation handlers spawn temporary, unparented card sprites that fly to the active pile, destroy
 * themselves and call back into the Controller. Update turns _shakeDuration, which shakeCamera
 * sets, into camera jitter.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace Main
{
	public class GameBoardScript : MonoBehaviour
	{
		private Global.Model _globalModel;
		private Model _model;
		private Controller _controller;
		private Global.Controller _globalController;

		// ####################################

		private GameObject _cardContainer;
		/// <summary>
		/// Prefab instantiated for both board cards and the temporary cards that fly to the active
		/// pile.
		/// </summary>
		private GameObject _cardSource;
		/// <summary>
		/// Default burst prefab, used when the burst type matches none of the cases in
		/// burstCardSprite.
		/// </summary>
		private GameObject _burstSource;
		private GameObject _burst02Source;// star
		private GameObject _burst03Source;// hammer
		private GameObject _burst04Source;// bolt
		private GameObject _burst05Source;// fox

		/// <summary>
		/// Cached world position of the stock pile, where the stock-to-active animation starts.
		/// </summary>
		private Vector3 _stockPilePosition;
		private GameObject _activePile;

		/// <summary>
		/// Grid origin set by resetBoard. Card positions are offsets from it of xPos * _xSpacing
		/// and yPos * _ySpacing.
		/// </summary>
		private float _startX;
		private float _startY;
		/// <summary>
		/// Half the rendered size of the first card added, so cards on neighbouring grid
		/// coordinates overlap by half a card.
		/// </summary>
		private float _xSpacing;
		private float _ySpacing;

		/// <summary>
		/// Indexed [xPos, yPos] and sized boardWidth by boardHeight. A slot is null where no card
		/// sprite exists, and the per-card handlers dereference the slot without a null check.
		/// </summary>
		private CardSprite[,] _cardSpriteRefs;

		//web build is uncertain about exact dims of active pile, so calc via percentages of height/width of UI elements
		private float _activePileRectWidth;
		private float _activePileRectHeight;

		/// <summary>
		/// Chosen in Start: true sizes the stock animation card by the active pile's width, false
		/// by its height.
		/// </summary>
		private bool _useWidthForAnimCardScaling = true;

		/// <summary>
		/// Every slice of the card sprite sheet, with a names array filled at the same indices in
		/// Awake.
		/// </summary>
		public static Sprite[] CARD_SPRITE_SOURCES;
		public static string[] CARD_SPRITE_SOURCE_NAMES;

		/// <summary>
		/// Fixed sorting order for the stock animation card and for the non-default bursts, so they
		/// draw above board cards.
		/// </summary>
		private const int SORTING_ORDER_ANIMATION = 480;
		/// <summary>
		/// Sorting order for tableau-to-active flights. It starts at 100 and goes up by one per
		/// flight, so a later flying card draws over an earlier one.
		/// </summary>
		private static int SORTING_ORDER_TABLEAU_ANIMATION;

		// ####################################

		// - SHAKER ANIMATION

		public float _shakeDuration;
		/// <summary>
		/// Radius of the random camera offset. shakeCamera overwrites it for each shake.
		/// </summary>
		public float _shakeAmount = 0.7f;
		/// <summary>
		/// Scales how fast the shake time runs out: at 2, a 0.5 s shake would end after 0.25 s.
		/// </summary>
		public float _decreaseFactor = 1.0f;
		/// <summary>
		/// Camera rest position that Update returns to whenever no shake is running.
		/// </summary>
		private Vector3 _originalPos;


		private void Awake()
		{
			// Captured before any shake moves the camera, so it is the true rest position.
			_originalPos = Camera.main.transform.localPosition;

			_cardContainer = GameObject.Find("CardContainer");
			_cardSource = Resources.Load("main prefabs/BaseCard10") as GameObject;
			_burstSource = Resources.Load("main prefabs/Burst") as GameObject;
			_burst02Source = Resources.Load("main prefabs/Burst02") as GameObject;
			_burst03Source = Resources.Load("main prefabs/Burst03") as GameObject;
			_burst04Source = Resources.Load("main prefabs/Burst04") as GameObject;
			_burst05Source = Resources.Load("main prefabs/Burst05") as GameObject;

			_stockPilePosition = GameObject.Find("StockPile").gameObject.transform.position;
			_activePile = GameObject.Find("ActivePile");

			// Loads every sprite sliced from the card sheet. The loop below copies their names in
			// the same order.
			CARD_SPRITE_SOURCES = Resources.LoadAll<Sprite>("main prefabs/cards8/halfhalf01");

			CARD_SPRITE_SOURCE_NAMES = new string[CARD_SPRITE_SOURCES.Length];

			for (int i = 0; i < CARD_SPRITE_SOURCE_NAMES.Length; i++)
			{
				CARD_SPRITE_SOURCE_NAMES[i] = CARD_SPRITE_SOURCES[i].name;
			}

			// Reset on every Awake because static fields keep their values across scene loads, and
			// the counter would otherwise keep climbing.
			SORTING_ORDER_TABLEAU_ANIMATION = 100;

			// ####################################


			EventManager.getInstance().startListening(MainEvent.RESET_BOARD, resetBoard);
			// Subscribed in Awake so the handlers are in place before any Start method in the
			// scene raises these events.
			EventManager.getInstance().startListening(MainEvent.ADD_CARD_AT, addCardAt);
			EventManager.getInstance().startListening(MainEvent.REMOVE_CARD_AT, removeCardAt);
			EventManager.getInstance().startListening(MainEvent.REMOVE_AND_BURST_CARD_AT, removeAndBurstCardAt);

			EventManager.getInstance().startListening(MainEvent.REDRAW_CARDS, redrawCards);
			EventManager.getInstance().startListening(MainEvent.REDRAW_CARD_AT, redrawCardAt);

			EventManager.getInstance().startListening(MainEvent.SET_LOCK_CARDS, setLockCards);

			EventManager.getInstance().startListening(MainEvent.PULSE_START_CARD_AT, pulseStartCardAt);
			EventManager.getInstance().startListening(MainEvent.PULSE_STOP_CARD_AT, pulseStopCardAt);
			EventManager.getInstance().startListening(MainEvent.SHAKE_CARD_AT, shakeCardAt);

			EventManager.getInstance().startListening(MainEvent.ANIMATE_TABLEAU_START, animateTableauStart);
			EventManager.getInstance().startListening(MainEvent.ANIMATE_TABLEAU_CARD_TO_ACTIVE, animateTableauCardToActive);
			EventManager.getInstance().startListening(MainEvent.ANIMATE_STOCK_CARD_TO_ACTIVE, animateStockCardToActive);

			EventManager.getInstance().startListening(MainEvent.SHAKE_CAMERA, shakeCamera);

		}

		private void Start()
		{
			_model = Model.getInstance();
			_globalModel = Global.Model.getInstance();

			_controller = Controller.getInstance();
			_globalController = Global.Controller.getInstance();

			// The background sprite is loaded by the name stored on the current level.
			GameObject.Find("SceneBackground").GetComponent<SpriteRenderer>().sprite = 
				Resources.Load ("global prefabs/background/" + _globalModel.currentGrid.getCurrentLevel().background, typeof(Sprite)) as Sprite;
			
			RectTransform activePileRect = _activePile.transform as RectTransform;
			// The anchor span is a fraction of the parent. Multiplying it by the screen units
			// gives the pile's size without reading rect sizes.
			float w = activePileRect.anchorMax.x - activePileRect.anchorMin.x;
			_activePileRectWidth = w * Global.UIConfig.SCREEN_UNIT_WIDTH;
			float h = activePileRect.anchorMax.y - activePileRect.anchorMin.y;
			_activePileRectHeight = h * Global.UIConfig.SCREEN_UNIT_HEIGHT;
			float activePileRatio = _activePileRectWidth / _activePileRectHeight;

			float cardImgRatio = _activePile.GetComponent<Image>().sprite.bounds.size.x / _activePile.GetComponent<Image>().sprite.bounds.size.y;

			// If the card image is relatively wider than the pile, width is the limiting side.
			// Example: pile 2 by 3 gives ratio 0.67, card 1 by 1.4 gives 0.71, which is larger, so
			// the animated card is sized by width.
			_useWidthForAnimCardScaling = cardImgRatio > activePileRatio;



		}

		private void Update()
		{
			// Update writes the camera position every frame, either jittered or reset to
			// _originalPos, so any other script moving the camera's localPosition is overridden.
			if (_shakeDuration > 0)
			{
				// The random point lies inside a sphere, so z is jittered as well as x and y.
				Camera.main.transform.localPosition = _originalPos + Random.insideUnitSphere * _shakeAmount;

				_shakeDuration -= Time.deltaTime * _decreaseFactor;
			}
			else
			{
				// Clamps the negative remainder left by the last subtraction back to zero.
				_shakeDuration = 0f;
				Camera.main.transform.localPosition = _originalPos;
			}
		}

		/******************************************
		 * 
		 * CARD SPRITES
		 * 
		******************************************/

		private void resetBoard(System.Object data)
		{
			// Board dimensions come from the current level of the current grid.
			Global.Level cLvl = _globalModel.currentGrid.getCurrentLevel();

			// Destroys the previous board's sprites before the array is replaced. The array is
			// null before the first reset.
			if (_cardSpriteRefs != null)
			{
				foreach (CardSprite curCardSprite in _cardSpriteRefs)
				{
					if (curCardSprite != null)
					{
						Destroy(curCardSprite.gameObject);
					}
				}
			}

			_cardSpriteRefs = new CardSprite[cLvl.boardWidth,cLvl.boardHeight];
			// Centres seven card widths on zero. For example, cardWidthSize 1 gives _startX -3.5.
			_startX = -(_model.cardWidthSize * (7f/2f));
			_startY = -1.7f;
		}

		private void addCardAt(System.Object data)
		{
			// The payload must be a Card, or the cast throws.
			Card card = (Card)data;
			GameObject tile = createCardSpriteGameObject(_cardContainer.transform);

			// Spacing is measured only while it is still 0. The value from the first tile is kept
			// for all later boards, because resetBoard does not clear it.
			if (_xSpacing == 0f)
			{
				_xSpacing = tile.GetComponent<Renderer>().bounds.size.x * 0.5f;
				_ySpacing = tile.GetComponent<Renderer>().bounds.size.y * 0.5f;
			}

			// Example: _startX -3.5, _xSpacing 0.5 and xPos 4 give x = -1.5.
			tile.transform.localPosition = new Vector3(_startX + card.xPos * _xSpacing, _startY + card.yPos * _ySpacing, 0);
			// Sorting order grows with depth, so a card with zPos 2 gets order 6 and draws over a
			// card with zPos 1, which gets order 3.
			tile.GetComponent<CardSprite>().setProps(_controller, card, card.zPos * 3);
			_cardSpriteRefs[card.xPos,card.yPos] = tile.GetComponent<CardSprite>();

		}

		private void removeCardAt(System.Object data)
		{
			Card card = (Card)data;

			// Throws if the slot has no sprite. The reference is then nulled so later handlers and
			// resetBoard skip it.
			Destroy(_cardSpriteRefs[card.xPos,card.yPos].gameObject);
			_cardSpriteRefs[card.xPos,card.yPos] = null;
		}

		private void removeAndBurstCardAt(System.Object data)
		{
			BurstData burstData = (BurstData)data;

			Card card = burstData.card;

			// The sprite is read before removeCardAt runs, because the burst needs its position,
			// scale and sorting order.
			GameObject cardSprite = _cardSpriteRefs[card.xPos,card.yPos].gameObject;

			burstCardSprite(cardSprite, burstData.burstType);
			removeCardAt(card);
		}

		/******************************************
		 * 
		 * REDRAWS
		 * 
		******************************************/
		private void redrawCards(System.Object data)
		{
		 	// Walks every tableau card in the model, so each of those cards must have a sprite in
		 	// its slot.
		 	foreach (Card card in TableauUtil.getTableauAsCardList(_model.cards))
			{
				_cardSpriteRefs[card.xPos,card.yPos].redraw();
			}
		}

		private void redrawCardAt(System.Object data)
		{
			Card card = (Card)data;
			_cardSpriteRefs[card.xPos,card.yPos].redraw();
		}

		/******************************************
		 * 
		 * LOCKS
		 * 
		******************************************/

		private void setLockCards(System.Object data)
		{
			// The lock state comes from the model, not from the event payload.
			bool isLocked = _model.lockInterface == true;
			foreach (Card card in TableauUtil.getTableauAsCardList(_model.cards))
			{
				_cardSpriteRefs[card.xPos,card.yPos].setLock(isLocked);
			}
		}


		/******************************************
		 * 
		 * PULSES
		 * 
		******************************************/

		private void pulseStartCardAt(System.Object data)
		{
			Card card = (Card)data;
			_cardSpriteRefs[card.xPos,card.yPos].showPulse(true);
		}
		private void pulseStopCardAt(System.Object data)
		{
			Card card = (Card)data;
			_cardSpriteRefs[card.xPos,card.yPos].showPulse(false);
		}

		private void shakeCardAt(System.Object data)
		{
			Card card = (Card)data;
			_cardSpriteRefs[card.xPos,card.yPos].showShake();
		}

		/******************************************
		 * 
		 * ANIMATIONS
		 * 
		******************************************/

		private void animateTableauStart(System.Object data)
		{
			List<Card> cardList = (List<Card>)data;

			// Builds a 50 by 50 grid whose first index is the card's place in the list and whose
			// second is its zPos. More than 50 cards, or a zPos of 50 or more, would index out of
			// range.
			Card[,] cardArr = new Card[50, 50];
			for (int i = 0; i < 50; i++)
			{
				int cLen = 0;
				foreach (Card curCard in cardList)
				{
					cardArr[cLen, curCard.zPos] = curCard;
					cLen++;
				}
			}
			int X = cardArr.GetUpperBound(0);
			int Y = cardArr.GetUpperBound(1);
		
			int totalCards = cardList.Count;

			float delay = 0f;
			int curCardCount = 0;
			bool cardsEntered;
			int breakCount = 0;
			bool alternator = true;

			// Walks depth layers from bottom to top, so lower cards enter first. Each layer that
			// had a card adds 0.1 s: layers 0, 1 and 2 start at 0, 0.1 and 0.2 s.
			for (int y = 0; y <= Y; y++)
			{
				breakCount = 0;
				for (int x = 0; x <= X; x++)
				{
					if (cardArr[x, y] != null)
					{
						Card curCard = cardArr[x, y];
						cardsEntered = animateCardEntrance(curCard.xPos, curCard.yPos, delay, curCardCount, totalCards, alternator);
						if (cardsEntered)
						{
							// Only cards that have a sprite are counted. Completion is reported
							// when the card numbered totalCards - 1 finishes, which needs every
							// listed card to have a sprite.
							curCardCount++;
							breakCount++;
						}
					}
				}
				if (breakCount > 0)
				{
					delay = delay + 0.1f;
					alternator = !alternator;
				}
			}
			// The sound plays at once, while the entrance tweens are still waiting on their
			// delays.
			_globalController.playSoundEffect(Global.SoundScript.SoundEffect.levelStart);
		}

		/// <summary>
		/// Drops one board card in from 7 units above and 5 times its size. It returns false, with
		/// no tween, when the slot has no sprite.
		/// </summary>
		private bool animateCardEntrance(int x, int y, float delay, int cardCount, int totalCards, bool alternator)
		{
			if (_cardSpriteRefs[x,y] != null)
			{
				GameObject tile = _cardSpriteRefs[x,y].gameObject;
				// Hidden while the delay runs, so the card does not show at its final spot before
				// it animates. The scale tween's OnStart shows it again.
				tile.GetComponent<CardSprite>().showRenderers(false);

				// From() makes the tween start at the given value and end at the current position.
				// Only the last counted card's completion notifies the controller.
				tile.transform.DOLocalMoveY(tile.transform.localPosition.y + 7, 0.4f).SetDelay(delay).SetEase(Ease.OutQuart)
					.From()
						.OnComplete(() => {
						if (cardCount == totalCards - 1)
						{
							_controller.tableauStartAnimsComplete();
						}
					});
				
				// The scale tween runs from 5 times the current size down to it, finishing
				// slightly before the 0.4 s move.
				tile.transform.DOScale(tile.transform.localScale.x * 5f, 0.38f).SetDelay(delay).SetEase(Ease.OutQuart)
					.From()
						.OnStart(() => {
						tile.GetComponent<CardSprite>().showRenderers(true);
					});
				

				return true;
			}
			return false;
		}



		private void animateTableauCardToActive(System.Object data)
		{
			Card card = (Card)data;
			// The flying sprite gets its own Card, marked free, so changes to it stay off the
			// tableau card.
			Card newCard = new Card(card.xPos, card.yPos, card.zPos, card.cardStr);
			newCard.setFree(true);

			// lock animating card size too
			GameObject animCard = createCardSpriteGameObject();
			DisplayUtil.setSpriteWidth(animCard, 1.047f);
			animCard.GetComponent<CardSprite>().setProps(_controller, newCard, SORTING_ORDER_TABLEAU_ANIMATION);
			// animCard has no parent, so its localPosition is a world position, taken from the
			// board sprite it replaces.
			animCard.transform.localPosition = _cardSpriteRefs[card.xPos,card.yPos].gameObject.transform.position;
			animCard.GetComponent<CardSprite>().startParticles();
			// Each flight gets the next order up, so overlapping flights stack in the order they
			// started.
			SORTING_ORDER_TABLEAU_ANIMATION++;

			float timeReqd = DisplayUtil.getTimeReqdRelativeToScreen(
				animCard.transform.position, _activePile.transform.position, 6f);
			// The duration is compressed: a raw value of 0.4 gives 0.3 + 0.2 = 0.5 s.
			timeReqd = 0.3f + timeReqd * 0.5f;


			// Spins when the streak count is a multiple of 5, including 0. Integer division sets
			// the turns, so a streak of 10 adds 720 degrees.
			if (_model.streakCounter % 5 == 0)
			{
				float rotationAdd = (float)(_model.streakCounter / 5) * 360;
				// this will "hitch" on each streak trigger, but whatever, leave it
				animCard.transform.DORotate(new Vector3(animCard.transform.rotation.x, animCard.transform.rotation.y, animCard.transform.rotation.z + rotationAdd), timeReqd * 0.99f, RotateMode.LocalAxisAdd )
					.SetEase(Ease.OutBack, 1.2f, 0.2f);
			}

			// Grows 20% and back through two yoyo loops, each 0.49 of the flight, so the pulse
			// ends just before arrival.
			animCard.transform.DOScale(animCard.transform.localScale * 1.2f, timeReqd * 0.49f).SetLoops(2, LoopType.Yoyo)
				.SetEase(Ease.OutQuart );

			// On arrival the temporary sprite is removed and the controller is given the card
			// string that reached the pile.
			animCard.transform.DOLocalMove(_activePile.transform.position, timeReqd).SetEase(Ease.OutQuart )
				.OnComplete(() => {
					GameObject.Destroy(animCard);
					_controller.activeCardUpdateThenTestReady(card.cardStr);
				});
		}

		private void animateStockCardToActive(System.Object data)
		{

			// Placeholder grid position, built from the model's real active card string and not
			// marked free.
			Card newCard = new Card(0, 0, 0, _model.activeCardActualStr);
			newCard.setFree(false);

			GameObject animCard = createCardSpriteGameObject();
			// Scales the animated card to fit the active pile on its limiting side, as chosen in
			// Start.
			if (_useWidthForAnimCardScaling)
			{
				DisplayUtil.setSpriteWidth(animCard, _activePileRectWidth);
			}
			else
			{
				DisplayUtil.setSpriteHeight(animCard, _activePileRectHeight);
			}
			animCard.GetComponent<CardSprite>().setProps(_controller, newCard, SORTING_ORDER_ANIMATION);
			// Unparented, so the cached world position of the stock pile can be used directly.
			animCard.transform.localPosition = _stockPilePosition;

			float timeReqd = DisplayUtil.getTimeReqdRelativeToScreen(_stockPilePosition, _activePile.transform.position, 4.5f);

			// OutBack overshoots the pile slightly before settling. The stock path passes null to
			// the controller, where the tableau path passes the card string.
			animCard.transform.DOLocalMove(_activePile.transform.position, timeReqd).SetEase(Ease.OutBack )
				.OnComplete(() => {
					GameObject.Destroy(animCard);
					_controller.activeCardUpdateThenTestReady(null);
				});

			// Flips 180 degrees around y. The quaternion y component is the sine of half the
			// angle, so 0.7 is reached near 89 degrees, about when the card is edge-on, and from
			// there it is forced face up.
			animCard.transform.DOLocalRotate(new Vector3(0, 180, 0), timeReqd - 0.01f).OnUpdate(() => {
					if (animCard.transform.rotation.y >= 0.7f)
					{
						animCard.GetComponent<CardSprite>().forceFaceUpHackForAnimationPurposesOnly();
					}
				});
		}



		/******************************************
		 * 
		 * CAMERA FX
		 * 
		******************************************/
		private void shakeCamera(System.Object data)
		{
			// The payload must be a boxed int. Strength 100 gives an amount of 0.3, and each call
			// restarts the 0.5 s duration.
			int strength = (int)data;
			_shakeAmount = 0.003f * strength;
			_shakeDuration = 0.5f;
		}



		// *** HELPER METHODS ***

		// -- CARD SPRITE --

		private GameObject createCardSpriteGameObject(Transform container = null)
		{
			//instantiate a card at position (0,0,0) and zero rotation.
			GameObject tile = Instantiate(_cardSource, Vector3.zero, Quaternion.identity, container);
			// Every card sprite starts at the model's card width. The animation paths resize it
			// afterwards where needed.
			DisplayUtil.setSpriteWidth(tile, _model.cardWidthSize);
			
			return tile;
		}

		// -- BURSTS --

		private void burstCardSprite(GameObject cardSprite, BurstData.BurstType burstType)
		{
			Vector3 spritePos = cardSprite.transform.position;

			// Starts from the default prefab, and the switch swaps in the star, hammer, bolt or
			// fox burst.
			GameObject burstSource = _burstSource;

			switch(burstType)
			{
				case BurstData.BurstType.stars:
					burstSource = _burst02Source;
					break;
				case BurstData.BurstType.hammers:
					burstSource = _burst03Source;
					break;
				case BurstData.BurstType.bolts:
					burstSource = _burst04Source;
					break;
				case BurstData.BurstType.foxes:
					burstSource = _burst05Source;
					break;
				default:
					break;
			}

			GameObject burst = Instantiate(burstSource, Vector3.zero, Quaternion.identity);
			// Copies the card's scale so the burst matches the size of the card it replaces.
			burst.transform.localScale = cardSprite.transform.localScale;
			burst.transform.position = spritePos;
			// The burst type with enum value 0 takes the card's own sorting order. Every other
			// type draws at the animation order, above the board.
			burst.GetComponent<ParticleSystemRenderer>().sortingOrder = (int)burstType == 0 ? 
				cardSprite.gameObject.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder : SORTING_ORDER_ANIMATION;

			// The burst object is destroyed after one second, however long its particles would
			// run.
			DOVirtual.DelayedCall(1f, () => {
				Destroy (burst);
			});
		}
	}
}
