// Stand-in for the Unity engine: yield instructions and the coroutine runner.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; protected internal set; }
        public float progress { get; protected internal set; }
        public int priority { get; set; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.rt + time; }
        /// <summary>
        /// Time.rt advances by the fixed frame step, so this counts simulated frames rather than
        /// wall-clock time as in Unity; 0.1 s at 1/30 s per frame finishes after three frames.
        /// </summary>
        public override bool keepWaiting { get { return Time.rt < until - 1e-5; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done, eof;
        internal object wait;
        internal double until;
        internal int lastFrame;

        internal bool Ready()
        {
            if (wait == null) return true;
            if (wait is WaitForSeconds) return Time.t >= until - 1e-5;
            if (wait is Coroutine) return ((Coroutine)wait).done;
            if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
            var y = wait as CustomYieldInstruction;
            if (y != null)
            {
                try { return !y.keepWaiting; }
                catch (Exception e) { Debug.LogError(e); return true; }
            }
            return true;
        }

        internal void Step()
        {
            lastFrame = Time.frameCount; wait = null; eof = false;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more || done) { done = true; PlayerLoop.ResumeWaiters(this); return; }
            object cur = routine.Current;
            if (cur is WaitForSeconds) { until = Time.t + ((WaitForSeconds)cur).seconds; wait = cur; }
            else if (cur is WaitForEndOfFrame) eof = true;
            else if (cur is Coroutine || cur is CustomYieldInstruction || cur is AsyncOperation) wait = cur;
            else if (cur is IEnumerator) wait = PlayerLoop.StartRoutine(owner, (IEnumerator)cur, null);
        }
    }
}
