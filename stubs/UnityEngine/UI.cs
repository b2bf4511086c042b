// Stand-in for Unity: UnityEngine.UI (widget values and their UnityEvents; nothing is drawn).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;

		private float _fillAmount = 1f;
		public float fillAmount {
			get { return _fillAmount; }
			set { _fillAmount = Mathf.Clamp(value, 0f, 1f); }
		}
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;

		// Unity's IsActive and IsInteractable together: a widget that is hidden, disabled or not
		// interactable ignores the user.
		protected bool Usable() {
			return interactable && enabled && gameObject.activeInHierarchy;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		// A click by the user: does nothing unless the button is active, enabled and interactable.
		public void Press() {
			if (Usable())
				onClick.Invoke();
		}

		public void OnPointerClick(PointerEventData eventData) {
			Press();
		}
	}

	public class Slider : Selectable
	{
		public float minValue = 0f;
		public float maxValue = 1f;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();

		private float _value;
		public float value {
			get { return _value; }
			set {
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == _value)
					return;
				_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		public UnityEvent<string> onValueChanged = new UnityEvent<string>();
		// Raised by the host when the user finishes typing.
		public UnityEvent<string> onEndEdit = new UnityEvent<string>();

		private string _text = "";
		public string text {
			get { return _text; }
			set {
				string v = value ?? "";
				if (v == _text)
					return;
				_text = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Toggle : Selectable
	{
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		private ToggleGroup _group;
		public ToggleGroup group {
			get { return _group; }
			set {
				ToggleGroup old = _group;
				SetGroup(value);
				_group = value;
				if (value != null && value != old && _isOn && IsActive())
					value.NotifyToggleOn(this);
			}
		}

		private bool _isOn;
		public bool isOn {
			get { return _isOn; }
			set {
				if (value == _isOn)
					return;
				_isOn = value;
				// In a group that may not be all off, the last toggle on stays on; turning one on
				// turns the others off.
				if (_group != null && IsActive() && (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff))) {
					_isOn = true;
					_group.NotifyToggleOn(this);
				}
				onValueChanged.Invoke(_isOn);
			}
		}

		private bool IsActive() {
			return enabled && gameObject.activeInHierarchy;
		}

		private void SetGroup(ToggleGroup newGroup) {
			if (_group != null)
				_group.UnregisterToggle(this);
			if (newGroup != null && IsActive())
				newGroup.RegisterToggle(this);
		}

		// As in Unity, only an active toggle is a member of its group.
		private void OnEnable() {
			SetGroup(_group);
		}

		private void OnDisable() {
			SetGroup(null);
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		public bool allowSwitchOff;

		private List<Toggle> toggles = new List<Toggle>();

		public void RegisterToggle(Toggle toggle) {
			if (!toggles.Contains(toggle))
				toggles.Add(toggle);
		}

		public void UnregisterToggle(Toggle toggle) {
			toggles.Remove(toggle);
		}

		public void NotifyToggleOn(Toggle toggle) {
			toggles.RemoveAll(t => t == null);
			foreach (Toggle t in toggles.ToArray())
				if (t != toggle)
					t.isOn = false;
		}

		public bool AnyTogglesOn() {
			toggles.RemoveAll(t => t == null);
			return toggles.Exists(t => t.isOn);
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;
			public Sprite image;

			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public OptionData(Sprite image) { this.image = image; }
			public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
		}

		public List<OptionData> options = new List<OptionData>();
		public UnityEvent<int> onValueChanged = new UnityEvent<int>();

		private int _value;
		public int value {
			get { return _value; }
			set {
				// As in Unity: no change and no event when the value is the same or there are no options.
				if (value == _value || options.Count == 0)
					return;
				_value = Mathf.Clamp(value, 0, options.Count - 1);
				onValueChanged.Invoke(_value);
			}
		}
	}

	public class LayoutElement : MonoBehaviour
	{
		public float preferredHeight = -1f;
	}

	public sealed class LayoutRebuilder
	{
		// Nothing is laid out in the stand-in.
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}

	public class GraphicRaycaster : MonoBehaviour { }
}
