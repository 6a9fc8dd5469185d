// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform): objects with components in a transform
// tree, with the lifecycle that the Engine class runs frame by frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal static int _nextId;
		internal bool _destroyed;
		internal int _id = ++_nextId;

		public string name { get; set; }

		public int GetInstanceID() { return _id; }

		private static bool isNull(Object o) { return (object)o == null || o._destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (isNull(a) || isNull(b)) return isNull(a) && isNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !isNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && isNull(this); }
		public override int GetHashCode() { return _id; }
		/// <summary>
		/// Returns the bare name, unlike Unity, which appends the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null, false, Vector3.zero); }
		/// <summary>
		/// Ignores the rotation argument, unlike Unity, which gives the copy that rotation; the
		/// overload with a parent does the same.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, null, true, position); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Instantiate(original, parent, true, position); }

		private static T Instantiate<T>(T original, Transform parent, bool atPosition, Vector3 position) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			Engine._deferAwake++;
			GameObject copy = source.cloneTree(parent);
			copy.name = source.name + "(Clone)";
			if (atPosition) copy.transform.position = position;
			Engine._deferAwake--;
			Engine.flushAwake();
			if (original is GameObject) return copy as T;
			return copy.GetComponent(original.GetType()) as T;
		}

		/// <summary>Marks the object for destruction at the end of the current frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj) Engine._toDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component).gameObject;
			// Marks the root of whatever tree the object is in, unlike Unity, which only keeps
			// objects that are already roots and just warns for a child.
			go.transform.root.gameObject._keepOnLoad = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _isAsset;
		internal bool _keepOnLoad;

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			_isAsset = Engine._loadingAsset > 0;
			attach(new Transform());
			if (!_isAsset) Engine._roots.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		private GameObject(string name, bool isAsset) { this.name = name; _isAsset = isAsset; }

		private void attach(Component c)
		{
			c.gameObject = this;
			if (c is Transform t) { transform = t; _components.Insert(0, t); }
			else _components.Add(c);
		}

		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy { get { return _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			_activeSelf = value;
			if (value && !_isAsset) Engine.awakeTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (transform.GetType() == type) return transform;
				RectTransform rect = new RectTransform();
				transform.moveTo(rect);
				_components.Remove(transform);
				attach(rect);
				return rect;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			attach(c);
			if (!_isAsset) Engine.componentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in _components) if (c.GetType().Name == type) return c;
			return null;
		}

		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }

		/// <summary>The first active object with the name, searching the scene in creation order.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject root in Engine._roots.ToArray())
			{
				GameObject found = root.findActive(name);
				if (found != null) return found;
			}
			return null;
		}

		private GameObject findActive(string n)
		{
			if (!_activeSelf || _destroyed) return null;
			// Matches the whole name only, unlike Unity's GameObject.Find, which reads a name
			// containing '/' as a path down the hierarchy.
			if (name == n) return this;
			foreach (Transform child in transform._children)
			{
				GameObject found = child.gameObject.findActive(n);
				if (found != null) return found;
			}
			return null;
		}

		internal GameObject cloneTree(Transform parent)
		{
			GameObject copy = new GameObject(name, false);
			copy._activeSelf = _activeSelf;
			foreach (Component c in _components) copy.attach(c.cloneFor());
			if (parent == null) Engine._roots.Add(copy);
			else copy.transform.setParentOnly(parent);
			foreach (Transform child in transform._children.ToArray()) child.gameObject.cloneTree(copy.transform);
			foreach (Component c in copy._components) if (!(c is Transform)) Engine.componentAdded(c);
			return copy;
		}

		internal void markDestroyed()
		{
			_destroyed = true;
			foreach (Component c in _components) c._destroyed = true;
			foreach (Transform child in transform._children) child.gameObject.markDestroyed();
		}
	}

	public class Component : Object
	{
		private GameObject _gameObject;
		public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; name = value.name; } }
		public Transform transform { get { return _gameObject.transform; } }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }

		internal virtual Component cloneFor()
		{
			Component c = (Component)MemberwiseClone();
			c._id = ++_nextId;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;
	}

	public class Transform : Component
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();
		private Vector3 _localEulerAngles;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return _parent; } }
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }

		public Vector3 localEulerAngles { get { return _localEulerAngles; } set { _localEulerAngles = value; } }
		public Quaternion localRotation { get { return Quaternion.Euler(_localEulerAngles); } }
		public Quaternion rotation { get { return _parent == null ? localRotation : _parent.rotation * localRotation; } }

		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

		public Vector3 position
		{
			// Combines only the parents' positions and scales; unlike Unity, a parent's rotation
			// does not turn the child's offset.
			get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
			set
			{
				if (_parent == null) { localPosition = value; return; }
				Vector3 s = _parent.lossyScale, d = value - _parent.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			Vector3 worldScale = lossyScale;
			setParentOnly(p);
			// Keeps world position and scale but not world rotation, unlike Unity, which also
			// keeps the world rotation when worldPositionStays is true.
			if (worldPositionStays)
			{
				position = world;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(worldScale.x / ps.x, worldScale.y / ps.y, worldScale.z / ps.z);
			}
			if (!gameObject._isAsset) Engine.awakeTree(gameObject);
		}

		internal void setParentOnly(Transform p)
		{
			if (_parent != null) _parent._children.Remove(this);
			else Engine._roots.Remove(gameObject);
			_parent = p;
			if (p != null) p._children.Add(this);
			else if (!gameObject._isAsset) Engine._roots.Add(gameObject);
		}

		public void SetSiblingIndex(int index)
		{
			List<Transform> list = _parent._children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		/// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current._children) if (child.gameObject.name == part) { next = child; break; }
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		public new T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public new T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			collect(found);
			return found.ToArray();
		}

		private void collect<T>(List<T> found)
		{
			if (!gameObject._activeSelf) return;
			foreach (Component c in gameObject._components) if (c is T t) found.Add(t);
			foreach (Transform child in _children) child.collect(found);
		}

		internal void moveTo(Transform other)
		{
			other._parent = _parent;
			other._children = _children;
			foreach (Transform child in _children) child._parent = other;
			if (_parent != null) _parent._children[_parent._children.IndexOf(this)] = other;
			other.localPosition = localPosition;
			other.localScale = localScale;
			other._localEulerAngles = _localEulerAngles;
		}

		internal override Component cloneFor()
		{
			Transform t = (Transform)base.cloneFor();
			t._parent = null;
			t._children = new List<Transform>();
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; }
		public Vector2 anchorMax { get; set; } = new Vector2(1, 1);
		public Vector2 anchoredPosition { get; set; }
	}
}
