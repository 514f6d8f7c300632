// Stands in for Unity's UI: Button and Slider with the events the scene wires, the EventSystem's
// selection, and UnityEvent. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { listeners.ForEach(call => call()); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { listeners.ForEach(call => call(arg0)); }
	}
}

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue;
		public float maxValue = 1f;
		float sliderValue;

		/// <summary>Clamped to the range; a change runs onValueChanged.</summary>
		public float value {
			get { return sliderValue; }
			set {
				float clamped = Mathf.Clamp(value, minValue, maxValue);
				if (clamped != sliderValue) {
					sliderValue = clamped;
					onValueChanged.Invoke(clamped);
				}
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
		public GameObject firstSelectedGameObject;
		public GameObject currentSelectedGameObject { get; private set; }

		void Awake()
		{
			if (!current) {
				current = this;
			}
		}

		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
	}
}

namespace UnityEngine.Experimental.UIElements
{
	/// <summary>Only so that the scripts' using of this namespace resolves.</summary>
	public class VisualElement { }
}
