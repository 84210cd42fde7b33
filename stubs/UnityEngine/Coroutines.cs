// Stand-in for Unity's coroutine and wait types: YieldInstruction, Coroutine, WaitFor*, CustomYieldInstruction, AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A Coroutine holds the engine's state for one run: its owner, nested enumerators on a stack,
    /// and what it is waiting for.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double waitUntil;
        internal int waitFrame;
        internal bool endOfFrame, done;
        internal Coroutine() { }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Run as a nested IEnumerator: MoveNext() is keepWaiting, so it resumes its caller once keepWaiting is false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeNow + waitTime;
                bool wait = Time.realtimeNow < until;
                if (!wait) Reset();
                return wait;
            }
        }
        public override void Reset() { until = -1; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float prog;

        public virtual bool isDone => done;
        public virtual float progress => done ? 1f : prog;
        /// <summary>
        /// This class only stores the flag; in Unity, false holds a scene load at progress 0.9
        /// until it is set true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            prog = 1f;
            done = true;
        }
    }
}
