/*
 * Keeps a keyed registry of ServerTimer components along with the latest seconds-since-start that
 * was recorded for each. Timers set in the inspector are registered in Start, and keys first seen
 * in SetServerTime get a new timer GameObject under timerParent. StartServerTimer and
 * CompleteServerTimer forward to the server manager only when the timer reports ready or complete.
 * SetServerTime stores the elapsed time and then calls the timer's ReadUpdateFromServer.
 */
using System.Collections.Generic;
using UnityEngine;

public class ServerTimerManager : MonoBehaviour
{
    public Transform timerParent;
    public List<ServerTimer> timerList;
    
    /// <summary>
    /// Elapsed seconds per key, read through GetSecondsSinceStart.
    /// </summary>
    private Dictionary<string, float> ServerTimes = new Dictionary<string, float>();
    public Dictionary<string, ServerTimer> ServerTimers = new Dictionary<string, ServerTimer>();

    void Start()
    {
        foreach (ServerTimer item in timerList)
        {
            AddServerTimer(item);
        }
    }

    public void AddServerTimer(ServerTimer timer)
    {
        // The first registration of a key wins, and later timers with the same key are ignored.
        if (ServerTimers.ContainsKey(timer.timerKey) == false)
        {
            ServerTimers.Add(timer.timerKey, timer);
        }
    }

    public ServerTimer AddNewServerTimer(string timerKey, float duration)
    {
        if (!ServerTimers.ContainsKey(timerKey))
        {
            GameObject timerObject = new GameObject();
            timerObject.name = timerKey;
            timerObject.transform.SetParent(timerParent);
            ServerTimer serverTimer = timerObject.AddComponent<ServerTimer>();
            serverTimer.started = false;
            serverTimer.timerKey = timerKey;
            serverTimer.totalTime = duration;
            AddServerTimer(serverTimer);
        }
        // Returns the existing timer when the key is already known, ignoring the new duration.
        return ServerTimers[timerKey];
    }

    public void StartServerTimer(string timerKey)
    {
        if (ServerTimers.ContainsKey(timerKey) && ServerTimers[timerKey].ready)
        {
            // The duration is cast to whole seconds for the server, so 90.7 becomes 90.
            ApplicationManager.instance.serverManager.StartServerTimer(timerKey, (int)ServerTimers[timerKey].totalTime);
            ServerTimers[timerKey].ResetTimer();
            // Records zero elapsed time locally straight away, without waiting for the server.
            SetServerTime(timerKey, 0, ServerTimers[timerKey].totalTime);
        }
    }

    public void CompleteServerTimer(string timerKey)
    {
        if (ServerTimers.ContainsKey(timerKey) && ServerTimers[timerKey].complete)
        {
            ApplicationManager.instance.serverManager.CompleteServerTimer(timerKey);
        }
    }

    public void SetServerTime(string timerKey, float secondsSince, float duration)
    {
        // A null key is ignored without error.
        if (timerKey != null)
        {
            if (!ServerTimers.ContainsKey(timerKey))
            {
                // An unknown key gets a new timer built with the reported duration.
                AddNewServerTimer(timerKey, duration);
            }

            if (!ServerTimes.ContainsKey(timerKey))
            {
                ServerTimes.Add(timerKey, secondsSince);
            }
            else
            {
                ServerTimes[timerKey] = secondsSince;
            }
            ServerTimers[timerKey].ReadUpdateFromServer();
        }
    }

    public float GetSecondsSinceStart(string timerKey)
    {
        if (ServerTimes.ContainsKey(timerKey))
        {
            return ServerTimes[timerKey];
        }
        // Returns -1 when no time has been recorded for the key.
        return -1;
    }
}
