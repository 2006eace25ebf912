// Stand-in for UnityEngine's coroutine machinery: Coroutine, YieldInstruction and the Wait* instructions, stepped by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        public WaitForSecondsRealtime(float time) { until = Time.unscaledTimeD + time; }
        public override bool keepWaiting => Time.unscaledTimeD + 1e-6 < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string method;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        double until;
        int readyFrame;
        bool atEnd;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string method)
        {
            this.owner = owner; this.root = root; this.method = method;
            stack.Push(root);
        }

        internal void Stop()
        {
            done = true;
            owner.routines.Remove(this);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done || atEnd != endOfFrame || Time.frameCount < readyFrame) return false;
            switch (wait)
            {
                case WaitForSeconds _: return Time.timeD + 1e-6 >= until;
                case Coroutine c: return c.done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return true;
            }
        }

        internal void Step(bool endOfFrame)
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Stop(); EngineLoop.Report(e); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator nested && !(wait is CustomYieldInstruction)) { stack.Push(nested); continue; }
                atEnd = wait is WaitForEndOfFrame;
                readyFrame = atEnd && !endOfFrame ? Time.frameCount : Time.frameCount + 1;
                if (wait is WaitForSeconds ws) until = Time.timeD + ws.seconds;
                return;
            }
        }
    }
}
