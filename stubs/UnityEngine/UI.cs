// Stand-in for Unity's UnityEvents, uGUI and event system, TextMeshPro's text components and the
// post-processing package's volume. The host's click, hover and navigation go through EventSystem.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase { }

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		/// <summary>
		/// Only listeners added with AddListener run here, whereas Unity's UnityEvent also runs the
		/// persistent listeners set up in the Inspector.
		/// </summary>
		public void Invoke() { foreach (UnityAction call in calls.ToList()) call(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToList()) call(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public enum EventTriggerType { PointerEnter, PointerExit, Select, Deselect }

	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		[Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void Execute(EventTriggerType id, BaseEventData data)
		{
			foreach (Entry entry in triggers.Where(e => e.eventID == id).ToList()) entry.callback.Invoke(data);
		}

		public void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
		public void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
		public void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
		public void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }
	}

	/// <summary>The first enabled one is current; selecting sends Deselect and Select. The host's pointer and
	/// navigation calls are ignored while no event system is on.</summary>
	public class EventSystem : MonoBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		static GameObject hovered;
		GameObject selected;

		public static EventSystem current { get { return systems.FirstOrDefault(); } }
		public GameObject currentSelectedGameObject { get { return selected ? selected : null; } }

		void OnEnable() { systems.Add(this); }
		void OnDisable() { systems.Remove(this); }

		public void SetSelectedGameObject(GameObject selection)
		{
			if (selection == selected) return;
			GameObject old = selected;
			selected = selection;
			Send<IDeselectHandler>(old, h => h.OnDeselect(new BaseEventData(this)));
			Send<ISelectHandler>(selection, h => h.OnSelect(new BaseEventData(this)));
		}

		static bool Send<T>(GameObject target, Action<T> call)
		{
			if (!target) return false;
			List<T> handlers = target.components.OfType<T>().ToList();
			foreach (T handler in handlers) EngineHost.Call(() => call(handler));
			return handlers.Count > 0;
		}

		/// <summary>Host: a click on target, or on the nearest parent that takes clicks.</summary>
		public static bool Click(GameObject target)
		{
			if (current == null) return false;
			Rewired.ReInput.UseController(Rewired.ControllerType.Mouse);
			var data = new PointerEventData(current);
			Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
			for (Transform t = target.transform; t != null; t = t.parent)
				if (Send<IPointerClickHandler>(t.gameObject, h => h.OnPointerClick(data))) break;
			return true;
		}

		/// <summary>Host: the pointer leaves what it was over and enters target; both go up to the parents they do not share.</summary>
		public static bool Hover(GameObject target)
		{
			if (current == null) return false;
			Rewired.ReInput.UseController(Rewired.ControllerType.Mouse);
			var data = new PointerEventData(current);
			List<GameObject> left = Chain(hovered), entered = Chain(target);
			foreach (GameObject go in left.Except(entered)) Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
			hovered = target;
			foreach (GameObject go in entered.Except(left)) Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
			return true;
		}

		static List<GameObject> Chain(GameObject go)
		{
			var chain = new List<GameObject>();
			for (Transform t = go ? go.transform : null; t != null; t = t.parent) chain.Add(t.gameObject);
			return chain;
		}

		/// <summary>Host: up, down, left or right from the selection, along its navigation.</summary>
		public static bool Navigate(string direction)
		{
			EventSystem system = current;
			var from = system?.currentSelectedGameObject?.GetComponent<UI.Selectable>();
			if (from == null) return false;
			UI.Navigation nav = from.navigation;
			UI.Selectable to = direction == "up" ? nav.selectOnUp : direction == "down" ? nav.selectOnDown : direction == "left" ? nav.selectOnLeft : nav.selectOnRight;
			if (to == null || !to.gameObject.activeInHierarchy) return false;
			system.SetSelectedGameObject(to.gameObject);
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public struct Navigation
	{
		/// <summary>
		/// Only explicit targets exist here, whereas Unity's Navigation also has a mode whose
		/// default, Automatic, picks neighbours by layout instead of these fields.
		/// </summary>
		public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
	}

	public class Selectable : MonoBehaviour
	{
		[SerializeField] Navigation nav;
		public bool interactable = true;
		public Navigation navigation { get { return nav; } set { nav = value; } }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable && isActiveAndEnabled) onClick.Invoke();
		}
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		/// <summary>
		/// Empty in this stub, whereas Unity resizes the RectTransform to the sprite's pixel size.
		/// </summary>
		public void SetNativeSize() { }
	}
}

namespace TMPro
{
	public class TMP_Text : UnityEngine.Behaviour
	{
		public string text = "";
	}

	public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.Rendering.PostProcessing
{
	public class PostProcessVolume : Behaviour { }
}
