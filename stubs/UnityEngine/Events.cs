// Stand-in for Unity's events (UnityEngine.Events): UnityEvent with zero, one or two arguments.
// A listener whose target object is destroyed is skipped. A prefab's persistent call names a
// method that is looked up on the sending object or its ancestors when the event fires.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		internal readonly List<string> _persistent = new List<string>();
		private readonly List<Delegate> _listeners = new List<Delegate>();

		protected void add(Delegate d) { _listeners.Add(d); }

		internal void invokeFrom(Component sender, params object[] args)
		{
			foreach (Delegate d in _listeners.ToArray())
			{
				if (d.Target is Object o && !o) continue;
				Engine.guard(() => d.DynamicInvoke(args));
			}
			if (sender == null) return;
			foreach (string method in _persistent)
			{
				for (Transform t = sender.transform; t != null; t = t.parent)
				{
					Component target = null;
					MethodInfo m = null;
					foreach (Component c in t.gameObject._components)
					{
						m = Engine.findMethod(c.GetType(), method, args.Length);
						if (m != null) { target = c; break; }
					}
					if (m != null) { Engine.call(target, m, args); break; }
				}
			}
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { add(call); }
		public void Invoke() { invokeFrom(null); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { add(call); }
		public void Invoke(T0 arg0) { invokeFrom(null, arg0); }
	}

	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { add(call); }
		public void Invoke(T0 arg0, T1 arg1) { invokeFrom(null, arg0, arg1); }
	}
}
