/*
 * Routes named events to listeners registered in memory. Each ListenerName can hold a
 * string-argument event and a no-argument event in separate dictionaries, and StartListening
 * creates the event on first use and then adds to it. TriggerEvent invokes only one of the two:
 * the string event when one was ever registered for that name, otherwise the no-argument event,
 * and nothing when neither exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class OneArgumentEvent : UnityEvent<string>
{
}

public class ListenerManager : MonoBehaviour
{
    private Dictionary<ListenerName, OneArgumentEvent> listenerDict =
        new Dictionary<ListenerName, OneArgumentEvent>();

    private Dictionary<ListenerName, UnityEvent> noArgumentListenerDict =
        new Dictionary<ListenerName, UnityEvent>();

    /// <summary>
    /// Drops every registered listener of both kinds.
    /// </summary>
    public void Reset()
    {
      listenerDict.Clear();
      noArgumentListenerDict.Clear();
    }

    public void StartListening(ListenerName listenerName, UnityAction listener)
    {
      UnityEvent thisEvent = null;
      if (noArgumentListenerDict.TryGetValue(listenerName, out thisEvent))
      {
        thisEvent.AddListener(listener);
      }
      else
      {
        thisEvent = new UnityEvent();
        thisEvent.AddListener(listener);
        noArgumentListenerDict.Add(listenerName, thisEvent);
      }
    }

    public void StopListening(ListenerName listenerName, UnityAction listener)
    {
      UnityEvent thisEvent = null;
      if (noArgumentListenerDict.TryGetValue(listenerName, out thisEvent))
      {
        thisEvent.RemoveListener(listener);
      }
    }

    public void StartListening(ListenerName listenerName, UnityAction<string> listener)
    {
        OneArgumentEvent thisEvent = null;
        if (listenerDict.TryGetValue(listenerName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new OneArgumentEvent();
            thisEvent.AddListener(listener);
            listenerDict.Add(listenerName, thisEvent);
        }
    }

    /// <summary>
    /// Removing a listener leaves its event in the dictionary, so TriggerEvent keeps choosing the
    /// string event for that name even after every string listener has stopped.
    /// </summary>
    public void StopListening(ListenerName listenerName, UnityAction<string> listener)
    {
        OneArgumentEvent thisEvent = null;
        if (listenerDict.TryGetValue(listenerName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }
	
    public void TriggerEvent(ListenerName listenerName, string param = null)
    {
        OneArgumentEvent thisEvent = null;
        if (listenerDict.TryGetValue(listenerName, out thisEvent))
        {
            thisEvent.Invoke(param);
        }
        else
        {
          UnityEvent thisEvent2 = null;
          if (noArgumentListenerDict.TryGetValue(listenerName, out thisEvent2))
          {
            thisEvent2.Invoke();
          }
        }
    }
}
