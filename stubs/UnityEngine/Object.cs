// Stand-in for the Unity engine: objects, Unity's null, game objects, components, the hierarchy
// and the script lifecycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy by reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = string.Empty;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return ReferenceEquals(this, other); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		/// <summary>Prefabs are builder functions registered by the host; each call builds a live copy.</summary>
		public static Object Instantiate(Object original)
		{
			GameObject prefab = original as GameObject ?? (original as Component).gameObject;
			// Only prefabs made by Engine.Prefab carry a builder, so instantiating a live scene
			// object or one of its components fails here. Unity clones any object.
			GameObject copy = Engine.Build(prefab.builder);
			copy.name = prefab.name + "(Clone)";
			if (original is Component)
				return copy.GetComponent(original.GetType());
			return copy;
		}

		public static void Destroy(Object obj)
		{
			if (obj)
				Engine.destroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component).gameObject;
			// Any object is flagged here, even a child, whereas Unity keeps only root objects
			// across loads and warns about the rest.
			go.dontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			// Only components added through AddComponent are searched, so asking for GameObject or
			// Transform yields an empty array here; Unity finds those too.
			return Engine.components.Where(c => !c.destroyed && c.gameObject.activeInHierarchy).OfType<T>().ToArray();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Func<GameObject> builder;
		internal bool pending, dontDestroyOnLoad;
		bool _activeSelf = true;

		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.Register(this);
		}

		/// <summary>An inert object that is not in any scene: the host's prefab.</summary>
		internal GameObject(string name, Func<GameObject> builder)
		{
			this.name = name;
			this.builder = builder;
		}

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get { return _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			_activeSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			if (c is Transform t)
			{
				if (transform != null)
				{
					t.parent = transform.parent;
					t.children.AddRange(transform.children);
					foreach (Transform child in t.children)
						child.parent = t;
					if (t.parent != null)
						t.parent.children[t.parent.children.IndexOf(transform)] = t;
					components.Remove(transform);
					transform.destroyed = true;
				}
				transform = t;
				components.Insert(0, t);
				return c;
			}
			components.Add(c);
			Engine.components.Add(c);
			c.Refresh();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		public T GetComponentInChildren<T>() { return (T)(object)FindInChildren(typeof(T), true); }

		Component FindInChildren(Type type, bool self)
		{
			if (!self && !_activeSelf)
				return null;
			Component found = GetComponent(type);
			foreach (Transform child in transform.children)
				found = found ?? child.gameObject.FindInChildren(type, false);
			return found;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

		internal virtual void Refresh() { }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; Refresh(); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;

		internal override void Refresh()
		{
			if (destroyed)
				return;
			bool live = gameObject.activeInHierarchy && !gameObject.pending;
			if (live && !awoken)
			{
				awoken = true;
				Engine.Send(this, "Awake");
				if (destroyed)
					return;
			}
			bool on = live && enabled;
			if (on != onEnabled)
			{
				onEnabled = on;
				Engine.Send(this, on ? "OnEnable" : "OnDisable");
			}
			if (!gameObject.activeInHierarchy)
				Engine.coroutines.RemoveAll(co => co.owner == this);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = this };
			co.stack.Push(routine);
			Engine.Step(co);
			if (!co.done)
				Engine.coroutines.Add(co);
			return co;
		}

		public void StopCoroutine(Coroutine routine) { routine.done = true; }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		}
	}

	public class Transform : Component
	{
		internal Transform parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position { get; set; }

		/// <summary>Rotation as Euler angles in degrees.</summary>
		public Vector3 eulerAngles { get; set; }

		public int childCount { get { return children.Count; } }

		public Transform root { get { return parent == null ? this : parent.root; } }

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// worldPositionStays is ignored and position is never made relative to the parent. Unity
		/// keeps or recomputes the world position according to that argument.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (parent != null)
				parent.children.Remove(this);
			parent = newParent;
			if (parent != null)
				parent.children.Add(this);
			Engine.Refresh(gameObject);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			// point is ignored and only eulerAngles change, whereas Unity also moves the position
			// around point.
			Vector3 e = eulerAngles;
			eulerAngles = new Vector3((e.x + axis.x * angle) % 360, (e.y + axis.y * angle) % 360, (e.z + axis.z * angle) % 360);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 offsetMax { get; set; }
		public Vector2 pivot { get; set; }
		public Vector2 sizeDelta { get; set; }
	}
}
