// Stand-in for the Unity engine's coroutine scheduler and yield instructions (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Has no progress in this stub: a coroutine that yields one resumes the next frame, while
    /// Unity waits until the operation is done.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    /// <summary>
    /// A coroutine that yields another Coroutine resumes the next frame here, not when the inner
    /// one finishes as in Unity.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object waitingOn;
        internal int yieldFrame;
        internal float resumeTime;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        // The first step runs at once, as in Unity.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || coroutine.done)
            {
                coroutine.done = true;
                running.Remove(coroutine);
                return;
            }
            object current = coroutine.routine.Current;
            coroutine.yieldFrame = Time.frameCount;
            if (current is WaitForSeconds wait) coroutine.resumeTime = Time.time + wait.seconds;
            coroutine.waitingOn = current;
        }

        // Resumes the coroutines whose wait is over: after Update, or at the end of the frame.
        internal static void Resume(bool endOfFrame)
        {
            foreach (var coroutine in running.ToArray())
            {
                if (coroutine.done || (coroutine.waitingOn is WaitForEndOfFrame) != endOfFrame) continue;
                bool ready = coroutine.waitingOn switch
                {
                    WaitForEndOfFrame _ => true,
                    WaitForSeconds _ => Time.time >= coroutine.resumeTime,
                    _ => coroutine.yieldFrame < Time.frameCount,
                };
                if (ready) Step(coroutine);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var coroutine in running)
                if (coroutine.owner == (object)owner) coroutine.done = true;
            running.RemoveAll(c => c.done);
        }

        internal static void Clear() => running.Clear();
    }
}
