/*
 * Stand-in for Unity's UI (UnityEngine.UI and UnityEngine.Events): controls keep their values and,
 * as Unity's do, call their listeners when the host clicks, slides, toggles or types into them.
 * Nothing is drawn.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<Action> listeners = new List<Action>();
		public void AddListener(Action call) { listeners.Add(call); }
		public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
	}

	public class UnityEvent<T>
	{
		readonly List<Action<T>> listeners = new List<Action<T>>();
		public void AddListener(Action<T> call) { listeners.Add(call); }
		public void Invoke(T value) { foreach (Action<T> a in listeners.ToArray()) a(value); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Selectable : Behaviour
	{
		/// <summary>The control that has the focus, as the event system keeps it.</summary>
		public static Selectable selected;
		public void Select() { selected = this; }
	}

	public class Button : Selectable
	{
		public readonly UnityEvent onClick = new UnityEvent();
	}

	public class Slider : Selectable
	{
		public float minValue = 0, maxValue = 1;
		public bool wholeNumbers;
		public readonly UnityEvent<float> onValueChanged = new UnityEvent<float>();
		float current;
		/// <summary>Clamped to the range and, as in Unity, the listeners hear every change.</summary>
		public float value {
			get { return current; }
			set {
				float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Toggle : Selectable
	{
		public readonly UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		bool on;
		public bool isOn {
			get { return on; }
			set {
				if (value == on) return;
				on = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
		public bool isFocused { get; private set; }
		public void ActivateInputField() { isFocused = true; }
		/// <summary>What typing TEXT and leaving the field does.</summary>
		public void Type(string value) {
			text = value;
			isFocused = false;
		}
	}
}
