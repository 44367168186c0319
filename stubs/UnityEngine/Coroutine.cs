// Stand-in for the Unity engine (not Unity's code): a running coroutine, advanced once a frame by the engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        int yieldFrame;
        double resumeAt = double.MinValue, resumeAtRealtime = double.MinValue;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            root = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                return !done && Engine.Frame > yieldFrame && Time.timeDouble >= resumeAt &&
                    Time.unscaledTimeDouble >= resumeAtRealtime && (waitFor == null || waitFor.done);
            }
        }

        internal void Advance()
        {
            resumeAt = resumeAtRealtime = double.MinValue;
            waitFor = null;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); done = true; return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object y = top.Current;
                yieldFrame = Engine.Frame;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                // Only WaitForSeconds, WaitForSecondsRealtime and another Coroutine add a wait
                // here. Any other yielded value, including WaitForEndOfFrame and
                // WaitForFixedUpdate, resumes in a later frame's coroutine pass. Unity resumes
                // those at the frame's end or after the fixed step.
                if (y is WaitForSeconds w) resumeAt = Time.timeDouble + w.seconds;
                else if (y is WaitForSecondsRealtime r) resumeAtRealtime = Time.unscaledTimeDouble + r.seconds;
                else if (y is Coroutine c) waitFor = c;
                return;
            }
        }
    }
}
