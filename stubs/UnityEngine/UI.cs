// Stand-in for the engine's UI: events, the event system's pointer state and handlers, the UI
// components (Graphic, Text, Image, Selectable, Button, Slider, ScrollRect, Canvas) and TextMeshPro's
// text, as plain state that the start presses, slides and shows.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T>(T value);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}

	public class UnityEvent<T>
	{
		readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
		public void AddListener(UnityAction<T> call) => listeners.Add(call);
		public void Invoke(T value) { foreach (UnityAction<T> a in listeners.ToArray()) a(value); }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour { }

	/// <summary>The pointer's UI state: the start sets the UI object the pointer is pressing.</summary>
	public class EventSystem
	{
		public static EventSystem current { get; } = new EventSystem();
		public GameObject pointerOver;
		public bool IsPointerOverGameObject() => pointerOver != null;
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases() { }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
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

	/// <summary>Pressed between the pointer's down and up on its object.</summary>
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public bool interactable = true;
		bool pressed;
		public bool IsPressed() => pressed && interactable && enabled && gameObject.activeInHierarchy;
		public virtual void OnPointerDown(PointerEventData eventData) => pressed = true;
		public virtual void OnPointerUp(PointerEventData eventData) => pressed = false;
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
		float current;

		/// <summary>Kept between 0 and 1; a change fires onValueChanged.</summary>
		public float value
		{
			get => current;
			set
			{
				float v = Mathf.Clamp01(value);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform viewport, content;
	}
}

namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.UI.Graphic
	{
		public string text = "";
	}
}
