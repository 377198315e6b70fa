using System.Collections.Generic;

namespace BrataRen.Framework.Core.EventSystem
{
  /// <summary>
  /// Events by name. A fire-once listener added after its event has fired gets the last payload at
  /// once.
  /// </summary>
  public static class EventDispatcher
  {
    public delegate void EventDispatchAction(string i_eventType, Dictionary<string, object> i_payload);

    private class Listener
    {
      public EventDispatchAction action;
      public bool fireOnce;
    }

    private static readonly Dictionary<string, List<Listener>> listeners = new Dictionary<string, List<Listener>>();
    private static readonly Dictionary<string, Dictionary<string, object>> lastPayloads = new Dictionary<string, Dictionary<string, object>>();

    public static void AddEventListener(string i_eventType, EventDispatchAction i_action, bool i_fireOnce)
    {
      Dictionary<string, object> payload;
      if (i_fireOnce && lastPayloads.TryGetValue(i_eventType, out payload))
      {
        i_action(i_eventType, payload);
        return;
      }
      if (!listeners.ContainsKey(i_eventType))
      {
        listeners[i_eventType] = new List<Listener>();
      }
      listeners[i_eventType].Add(new Listener { action = i_action, fireOnce = i_fireOnce });
    }

    public static void DispatchEvent(string i_eventType, Dictionary<string, object> i_payload)
    {
      Dictionary<string, object> payload = i_payload ?? new Dictionary<string, object>();
      lastPayloads[i_eventType] = payload;
      if (!listeners.ContainsKey(i_eventType))
      {
        return;
      }
      List<Listener> current = new List<Listener>(listeners[i_eventType]);
      listeners[i_eventType].RemoveAll(l => l.fireOnce);
      foreach (Listener listener in current)
      {
        listener.action(i_eventType, payload);
      }
    }
  }
}
