using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using DG.Tweening;

namespace Main
{
	/// <summary>
	/// The view of one card on the "main prefabs/BaseCard10" prefab: its face when free or forced
	/// face up, else its back; a second card behind it when it is a double. A tap on an unlocked card
	/// reports the card to the controller.
	/// </summary>
	public class CardSprite : MonoBehaviour, IPointerClickHandler
	{
		private static Sprite BACK_SPRITE;

		private Controller _controller;
		private Card _card;
		private bool _isLocked = false;
		private SpriteRenderer _renderer;
		private GameObject _double;
		private Vector3 _baseScale;

		private void Awake()
		{
			if (BACK_SPRITE == null)
			{
				BACK_SPRITE = Resources.Load("main prefabs/cards8/cardback", typeof(Sprite)) as Sprite;
			}
			_renderer = GetComponent<SpriteRenderer>();
			_double = transform.Find("Double").gameObject;
		}

		public void setProps(Controller controller, Card card, int sortingOrder)
		{
			_controller = controller;
			_card = card;
			_baseScale = transform.localScale;
			GetComponent<SortingGroup>().sortingOrder = sortingOrder;
			redraw();
		}

		public void redraw()
		{
			if (_card.isFree || _card.isFaceUpOverride)
			{
				_renderer.sprite = GameBoardScript.CARD_SPRITE_SOURCES[Array.IndexOf(GameBoardScript.CARD_SPRITE_SOURCE_NAMES, _card.cardStr)];
			}
			else
			{
				_renderer.sprite = BACK_SPRITE;
			}
			_double.SetActive(_card.isDouble);
		}

		public void setLock(bool isLocked)
		{
			_isLocked = isLocked;
		}

		public void showPulse(bool isPulsing)
		{
			transform.DOKill();
			transform.localScale = _baseScale;
			if (isPulsing)
			{
				transform.DOScale(_baseScale.x * 1.1f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
			}
		}

		public void showShake()
		{
			transform.DOLocalRotate(new Vector3(0, 0, 8), 0.05f).SetLoops(4, LoopType.Yoyo);
		}

		public void showRenderers(bool isShown)
		{
			foreach (Renderer r in GetComponentsInChildren<Renderer>())
			{
				r.enabled = isShown;
			}
		}

		public void startParticles()
		{
			GetComponentInChildren<ParticleSystem>().Play();
		}

		public void forceFaceUpHackForAnimationPurposesOnly()
		{
			_card.isFaceUpOverride = true;
			redraw();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!_isLocked)
			{
				_controller.onCardDown(_card);
			}
		}
	}
}
