// Stand-in for the Unity engine: the UI widgets, which draw nothing here. They keep the values set;
// setting Slider.value, Toggle.isOn or Dropdown.value fires onValueChanged when the value changes,
// as in Unity, and the host clicks a Button by invoking its onClick.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	public class Graphic : EventSystems.UIBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		public int fontSize = 14;

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		/// <summary>
		/// Unclamped here; Unity's fillAmount setter clamps to 0 to 1.
		/// </summary>
		public float fillAmount = 1f;
	}

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
	}

	public class Selectable : EventSystems.UIBehaviour
	{
		public bool interactable = true;
		public ColorBlock colors = new ColorBlock { normalColor = Color.white };
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_Value;
		/// <summary>
		/// Plain fields here, so changing minValue or maxValue does not clamp value again as
		/// Unity's setters do.
		/// </summary>
		public float minValue;
		public float maxValue = 1f;
		public SliderEvent onValueChanged = new SliderEvent();

		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn = true;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (value == m_IsOn) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text = "";

			public OptionData(string text) { this.text = text; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] int m_Value;
		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();

		public int value
		{
			get { return m_Value; }
			set
			{
				// With no options this sets value to 0 and can fire onValueChanged; Unity's
				// Dropdown leaves value unchanged then.
				int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
