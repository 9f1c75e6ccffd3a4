// Stand-in for Unity's coroutines: YieldInstruction, WaitForSeconds, Coroutine and the engine's coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        bool done;
        int readyFrame;
        double readyTime;
        Coroutine waitingFor;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.Runs)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            running.Add(co);
            co.Step();
            return co;
        }

        // Runs the routine to its next yield and notes what it waits for.
        void Step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                done = true;
                return;
            }
            // Any yielded value other than WaitForSeconds, a Coroutine or an IEnumerator,
            // WaitForEndOfFrame included, only waits for the next frame here. Unity resumes
            // WaitForEndOfFrame at the end of the same frame.
            readyFrame = Time.frameCount + 1;
            readyTime = 0;
            waitingFor = null;
            switch (routine.Current)
            {
                case WaitForSeconds w:
                    readyTime = Time.scaledClock + w.seconds;
                    break;
                case Coroutine c:
                    waitingFor = c;
                    break;
                case IEnumerator nested:
                    waitingFor = Start(owner, nested);
                    break;
            }
        }

        internal void Stop() => done = true;

        internal static void StopAll(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, owner) && (routine == null || co.routine == routine))
                {
                    co.done = true;
                }
            }
        }

        internal static void ResumeAll()
        {
            foreach (Coroutine co in running.ToList())
            {
                if (co.done)
                {
                    continue;
                }
                if (!co.owner || !co.owner.gameObject.Runs)
                {
                    co.done = true;
                }
                else if (Time.frameCount >= co.readyFrame && Time.scaledClock >= co.readyTime && (co.waitingFor == null || co.waitingFor.done))
                {
                    co.Step();
                }
            }
            running.RemoveAll(c => c.done);
        }
    }
}
