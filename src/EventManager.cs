using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Holds one event object per name. Scene scripts listen with one argument (the kind StartEvent and
/// MainEvent are), global scripts with two (GlobalEvent). A name nobody listens to does nothing.
/// </summary>
public class EventManager
{
	private static EventManager _instance = null;

	private Dictionary<string, UnityEvent<System.Object>> _events = new Dictionary<string, UnityEvent<System.Object>>();
	private Dictionary<string, Global.GlobalEvent> _globalEvents = new Dictionary<string, Global.GlobalEvent>();

	public static EventManager getInstance()
	{
		if (_instance == null)
		{
			_instance = new EventManager();
		}
		return _instance;
	}

	public void startListening(string eventName, UnityAction<System.Object> listener)
	{
		if (!_events.ContainsKey(eventName))
		{
			_events[eventName] = new UnityEvent<System.Object>();
		}
		_events[eventName].AddListener(listener);
	}

	public void startListening(string eventName, UnityAction<System.Object, System.Object> listener)
	{
		if (!_globalEvents.ContainsKey(eventName))
		{
			_globalEvents[eventName] = new Global.GlobalEvent();
		}
		_globalEvents[eventName].AddListener(listener);
	}

	public void triggerEvent(string eventName, System.Object data = null, System.Object data2 = null)
	{
		UnityEvent<System.Object> thisEvent;
		if (_events.TryGetValue(eventName, out thisEvent))
		{
			thisEvent.Invoke(data);
		}

		Global.GlobalEvent thisGlobalEvent;
		if (_globalEvents.TryGetValue(eventName, out thisGlobalEvent))
		{
			thisGlobalEvent.Invoke(data, data2);
		}
	}
}
