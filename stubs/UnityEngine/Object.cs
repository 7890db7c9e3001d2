// Stand-in for the Unity engine: objects, game objects, components and transforms, written from the
// game's calls. The life cycle itself is run by EngineHost (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static void Destroy(Object o) { EngineHost.Destroy(o); }
		public static void DontDestroyOnLoad(Object o) { (o as GameObject ?? (o as Component)?.gameObject).keep = true; }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return EngineHost.Instantiate(original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// Unlike Unity, which gives the clone the rotation passed in, this stub ignores the
			// rotation argument.
			return EngineHost.Instantiate(original, null, position);
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		/// <summary>The first live one in load order.</summary>
		public static Object FindObjectOfType(Type type)
		{
			return EngineHost.components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed && !c.go.pendingDestroy && c.go.activeInHierarchy);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep, pendingDestroy;
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name, params Type[] componentTypes)
		{
			this.name = name;
			EngineHost.gameObjects.Add(this);
			transform = (Transform)EngineHost.Attach(this, componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			EngineHost.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = EngineHost.Attach(this, (Component)Activator.CreateInstance(type, true));
			EngineHost.Refresh(this);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		/// <summary>Searches this object and the children that are active within it.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> found)
		{
			found.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform.children)
				if (child.gameObject.active) Collect(child.gameObject, found);
		}

		/// <summary>Calls the named method, with the argument where it takes one, on every behaviour here.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToList())
			{
				var method = EngineHost.FindMethod(c.GetType(), methodName);
				// A method name that no component defines does nothing here, whereas Unity's
				// SendMessage with its default options logs an error when nothing receives the
				// message.
				if (method != null)
					EngineHost.Call(() => method.Invoke(c, method.GetParameters().Length == 1 ? new[] { value } : null));
			}
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, enabledCalled, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		internal override string GetName() { return go.name; }
		internal override void SetName(string value) { go.name = value; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set { if (isEnabled == value) return; isEnabled = value; EngineHost.Refresh(go); }
		}
		public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T instance = (T)Activator.CreateInstance(typeof(T), true);
			EngineHost.InitSerialized(instance, 0);
			return instance;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 position
		{
			// World position here is the parent's world position plus localPosition, with no
			// parent rotation or scale. Unity applies both, so a parent at (2,0,0) with localScale
			// 2 and a child at local (1,0,0) gives (3,0,0) here but (4,0,0) in Unity.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>Keeps the world position, as Unity does by default.</summary>
		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			position = world;
			EngineHost.Refresh(go);
		}

		/// <summary>A direct child by name, or a path such as "Dialog/Text"; inactive ones included.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current.children.FirstOrDefault(c => c.name == part);
				if (current == null) return null;
			}
			return current;
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class RectTransform : Transform { }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Field)] public abstract class PropertyAttribute : Attribute { }
}
