// Stand-in for UnityEngine's coroutine machinery: Coroutine and WaitForSeconds, stepped by EngineLoop.
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal readonly string method;
        internal bool done;
        double until;
        int readyFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            this.owner = owner; this.routine = routine; this.method = method;
        }

        internal void Stop()
        {
            done = true;
            owner.routines.Remove(this);
        }

        internal bool Ready() => !done && Time.frameCount >= readyFrame && Time.timeD + 1e-6 >= until;

        internal void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Stop(); EngineLoop.Report(e); return; }
            if (done) return;
            if (!more) { Stop(); return; }
            readyFrame = Time.frameCount + 1;
            // Any yielded value other than WaitForSeconds waits only one frame here, even another
            // Coroutine; Unity waits for a yielded Coroutine to finish.
            until = routine.Current is WaitForSeconds ws ? Time.timeD + ws.seconds : 0;
        }
    }
}
