// Stand-in for the GameSparks SDK's GameSparksUnity component: reports the service available and hands each reply to its callback on a later frame, in order.
using System;
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;

public class GameSparksUnity : MonoBehaviour
{
    private static readonly List<(int frame, Action deliver)> pending = new List<(int, Action)>();

    internal static void Queue(Action deliver) => pending.Add((Time.frameCount, deliver));

    internal static void ClearQueue() => pending.Clear();

    // Like the real SDK, availability arrives once connected, on a later frame, so every Start has subscribed by then.
    void Start()
    {
        Queue(() => GS.GameSparksAvailable?.Invoke(true));
    }

    void Update()
    {
        for (int i = 0; i < pending.Count;)
        {
            if (pending[i].frame == Time.frameCount)
            {
                i++;
                continue;
            }
            Action deliver = pending[i].deliver;
            pending.RemoveAt(i);
            try
            {
                deliver();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
