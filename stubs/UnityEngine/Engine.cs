// Stand-in for the Unity player loop (not a Unity API): runs frames at a fixed step so a run
// repeats exactly, calls Awake, Start, Update and OnGUI as Unity does, destroys objects at the end
// of a frame, and delivers taps, drags and key presses as Unity's input system would.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> _roots = new List<GameObject>();
		internal static List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		internal static List<MonoBehaviour> _pendingAwake = new List<MonoBehaviour>();
		internal static List<Object> _toDestroy = new List<Object>();
		internal static int _deferAwake;
		internal static int _loadingAsset;
		private static Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>Game time that one frame advances, in seconds.</summary>
		public static float frameStep = 1f / 30f;

		/// <summary>Called at the end of each frame, before its destruction, when set (the host looks at the screen).</summary>
		public static Action frameEnded;

		/// <summary>The active scene objects, in creation order.</summary>
		public static List<GameObject> roots { get { return new List<GameObject>(_roots); } }

		internal static void componentAdded(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			_behaviours.Add(mb);
			if (_deferAwake > 0) _pendingAwake.Add(mb);
			else tryAwake(mb);
		}

		internal static void flushAwake()
		{
			if (_deferAwake > 0) return;
			MonoBehaviour[] list = _pendingAwake.ToArray();
			_pendingAwake.Clear();
			foreach (MonoBehaviour mb in list) tryAwake(mb);
		}

		internal static void awakeTree(GameObject go)
		{
			if (_deferAwake > 0) return;
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>()) tryAwake(mb);
		}

		private static void tryAwake(MonoBehaviour mb)
		{
			if (mb._awoken || mb._destroyed || !mb.gameObject.activeInHierarchy) return;
			mb._awoken = true;
			invoke(mb, "Awake");
		}

		private static bool isLive(MonoBehaviour mb)
		{
			return !mb._destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		internal static MethodInfo findMethod(Type type, string name, int paramCount)
		{
			var key = (type, name, paramCount);
			if (_methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == paramCount) { found = m; break; }
				}
			}
			_methods[key] = found;
			return found;
		}

		internal static void invoke(object target, string name)
		{
			MethodInfo m = findMethod(target.GetType(), name, 0);
			if (m != null) call(target, m, new object[0]);
		}

		internal static void call(object target, MethodInfo m, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		/// <summary>Runs one frame: a pending scene load, Start, Update, tweens, then destruction.</summary>
		public static void runFrame()
		{
			Time.advance(frameStep);
			if (SceneManager._pending != null) SceneManager.loadPending();
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb._awoken && !mb._started && isLive(mb)) { mb._started = true; invoke(mb, "Start"); }
			}
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb._started && isLive(mb)) invoke(mb, "Update");
			}
			DG.Tweening.DOTween.update(Time.deltaTime, Time.unscaledDeltaTime);
			frameEnded?.Invoke();
			destroyPending();
		}

		/// <summary>Runs frames for the given span of unscaled time.</summary>
		public static void runFor(float seconds)
		{
			float end = Time.unscaledTime + seconds;
			do runFrame(); while (Time.unscaledTime < end - frameStep / 2);
		}

		/// <summary>
		/// Runs frames until no scene load, destruction, delayed call or finite tween is left that
		/// can still move (tweens on scaled time wait while timeScale is 0), at most maxSeconds.
		/// </summary>
		public static void settle(float maxSeconds = 60f)
		{
			float end = Time.unscaledTime + maxSeconds;
			do runFrame();
			while ((SceneManager._pending != null || _toDestroy.Count > 0 || DG.Tweening.DOTween.hasRunningWork()) && Time.unscaledTime < end);
		}

		private static void destroyPending()
		{
			Object[] list = _toDestroy.ToArray();
			_toDestroy.Clear();
			foreach (Object obj in list)
			{
				if (obj is GameObject go) destroyNow(go);
				else if (obj is Component c && c) { c._destroyed = true; c.gameObject._components.Remove(c); }
			}
			_behaviours.RemoveAll(b => b._destroyed);
		}

		private static void destroyNow(GameObject go)
		{
			if (go._destroyed) return;
			if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
			else _roots.Remove(go);
			go.markDestroyed();
		}

		internal static void unloadScene(bool all)
		{
			foreach (GameObject go in _roots.ToArray()) if (all || !go._keepOnLoad) destroyNow(go);
			_behaviours.RemoveAll(b => b._destroyed);
			_toDestroy.Clear();
		}

		/// <summary>Destroys every object, tween and scene load, and rewinds time: a fresh player.</summary>
		public static void reset()
		{
			unloadScene(true);
			_pendingAwake.Clear();
			_deferAwake = 0;
			SceneManager._pending = null;
			DG.Tweening.DOTween.clear();
			Time.reset();
		}

		/// <summary>Builds objects as a scene does: every Awake runs once the whole group exists.</summary>
		public static void build(Action builder)
		{
			_deferAwake++;
			try { builder(); }
			finally { _deferAwake--; }
			flushAwake();
		}

		// ---- input ----

		private static PointerEventData pointer(float dx)
		{
			Vector2 press = new Vector2(Screen.width / 2f, Screen.height / 2f);
			return new PointerEventData { pressPosition = press, position = press + new Vector2(dx, 0) };
		}

		private static List<T> handlers<T>(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				List<T> found = new List<T>();
				foreach (Component c in t.gameObject._components.ToArray()) if (c is T h && (!(c is Behaviour b) || b.enabled)) found.Add(h);
				if (found.Count > 0) return found;
			}
			return new List<T>();
		}

		/// <summary>A finger's tap: the pointer-click handlers of the object or its nearest ancestor that has any.</summary>
		public static bool tap(GameObject go)
		{
			if (!go || !go.activeInHierarchy) return false;
			List<IPointerClickHandler> list = handlers<IPointerClickHandler>(go);
			foreach (IPointerClickHandler h in list) guard(() => h.OnPointerClick(pointer(0)));
			return list.Count > 0;
		}

		/// <summary>A drag that starts on the object and moves dx pixels sideways.</summary>
		public static bool drag(GameObject go, float dx)
		{
			if (!go || !go.activeInHierarchy) return false;
			PointerEventData data = pointer(dx);
			List<IBeginDragHandler> begin = handlers<IBeginDragHandler>(go);
			foreach (IBeginDragHandler h in begin) guard(() => h.OnBeginDrag(data));
			foreach (IDragHandler h in handlers<IDragHandler>(go)) guard(() => h.OnDrag(data));
			foreach (IEndDragHandler h in handlers<IEndDragHandler>(go)) guard(() => h.OnEndDrag(data));
			return begin.Count > 0;
		}

		/// <summary>A key pressed and released: OnGUI sees a KeyDown event, then a KeyUp event.</summary>
		public static void key(KeyCode code)
		{
			foreach (EventType type in new[] { EventType.KeyDown, EventType.KeyUp })
			{
				Event.current = new Event { keyCode = code, type = type };
				foreach (MonoBehaviour mb in _behaviours.ToArray())
				{
					if (mb._awoken && isLive(mb)) invoke(mb, "OnGUI");
				}
			}
		}

		internal static void guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
