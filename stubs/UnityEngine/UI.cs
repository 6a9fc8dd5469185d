// Stand-in for Unity's UI components (UnityEngine.UI): Text, Image, Button and Toggle.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

		/// <summary>A tap clicks the button only while it is interactable.</summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			// Ignores eventData and the enabled state, unlike Unity, whose Button presses only on
			// a left click while active and interactable; Toggle below does the same.
			if (interactable) onClick.invokeFrom(this);
		}

		internal override Component cloneFor()
		{
			Button b = (Button)base.cloneFor();
			b.onClick = new ButtonClickedEvent();
			b.onClick._persistent.AddRange(onClick._persistent);
			return b;
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }

		private bool _isOn = true;

		public ToggleEvent onValueChanged { get; private set; } = new ToggleEvent();

		/// <summary>Setting a new value fires onValueChanged.</summary>
		public bool isOn
		{
			get { return _isOn; }
			set { if (_isOn == value) return; _isOn = value; onValueChanged.invokeFrom(this, value); }
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable) isOn = !isOn;
		}

		internal override Component cloneFor()
		{
			Toggle t = (Toggle)base.cloneFor();
			t.onValueChanged = new ToggleEvent();
			t.onValueChanged._persistent.AddRange(onValueChanged._persistent);
			return t;
		}
	}
}
