// Stand-in engine: coroutines (nested IEnumerators and the yield types of Core/Coroutines.cs), Invoke /
// InvokeRepeating by method name, and AsyncOperations driven by the frames. Host.RunFrame calls the phases.
// A coroutine stops with its object (destroyed or deactivated), as in Unity; disabling the script does not.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Runs each coroutine as a stack of enumerators: Step advances the top enumerator until it
    /// yields a wait, pushes any IEnumerator it yields, pops finished ones, and ends the coroutine
    /// when the stack empties or MoveNext throws. ResumeCoroutines resumes next-frame and seconds
    /// waits only in a later frame than the yield, and Resume(kind) steps every coroutine waiting
    /// on that kind. Finish steps the waiters of a finished coroutine at once, while StopAll only
    /// marks its coroutines done and wakes no waiters. RunInvokes adds the repeat interval to the
    /// due time before each call, so a late frame fires the call only once, and it drops cancelled
    /// entries and entries whose owner is destroyed. TickOperations calls each operation's step
    /// until the step reports done or throws, and then finishes the operation.
    /// </summary>
    internal enum WaitKind { NextFrame, Seconds, EndOfFrame, FixedUpdate, Coroutine, Operation }

    internal static class Scheduler
    {
        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
            public bool cancelled;
        }

        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();

        internal static void Reset()
        {
            foreach (Coroutine c in s_Running) c.m_Done = true;
            s_Running.Clear();
            s_Invokes.Clear();
            s_Operations.Clear();
        }

        // ---- coroutines ----------------------------------------------------------------------------------

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner.m_GameObject == null ? "" : owner.name) + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                c.m_YieldFrame = Time.frameCount;
                c.m_WaitOn = null;
                if (y is IEnumerator nested && !(y is Coroutine)) { c.m_Stack.Push(nested); continue; }
                if (y is WaitForSeconds w) { c.m_Wait = WaitKind.Seconds; c.m_ResumeTime = Time.time + w.m_Seconds; return; }
                if (y is WaitForEndOfFrame) { c.m_Wait = WaitKind.EndOfFrame; return; }
                if (y is WaitForFixedUpdate) { c.m_Wait = WaitKind.FixedUpdate; return; }
                if (y is Coroutine other && !other.m_Done) { c.m_Wait = WaitKind.Coroutine; c.m_WaitOn = other; return; }
                if (y is AsyncOperation op) { c.m_Wait = WaitKind.Operation; c.m_WaitOn = op; return; }
                c.m_Wait = WaitKind.NextFrame;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            c.m_Stack.Clear();
            foreach (Coroutine waiter in s_Running.ToArray())
                if (!waiter.m_Done && waiter.m_Wait == WaitKind.Coroutine && ReferenceEquals(waiter.m_WaitOn, c) && OwnerAlive(waiter))
                    Step(waiter);
        }

        static bool OwnerAlive(Coroutine c)
        {
            MonoBehaviour o = c.m_Owner;
            return !o.m_Destroyed && o.m_GameObject != null && o.m_GameObject.activeInHierarchy;
        }

        // The normal coroutine phase, after Update: next-frame, seconds, coroutine and operation waits.
        internal static void ResumeCoroutines()
        {
            int frame = Time.frameCount;
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Done) continue;
                if (!OwnerAlive(c)) { c.m_Done = true; continue; }
                bool ready;
                switch (c.m_Wait)
                {
                    case WaitKind.NextFrame: ready = c.m_YieldFrame < frame; break;
                    case WaitKind.Seconds: ready = c.m_YieldFrame < frame && Time.time >= c.m_ResumeTime; break;
                    case WaitKind.Coroutine: ready = ((Coroutine)c.m_WaitOn).m_Done; break;
                    case WaitKind.Operation: ready = ((AsyncOperation)c.m_WaitOn).isDone; break;
                    default: ready = false; break;
                }
                if (ready) Step(c);
            }
            s_Running.RemoveAll(c => c.m_Done);
        }

        internal static void Resume(WaitKind kind)
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Done || c.m_Wait != kind) continue;
                if (!OwnerAlive(c)) { c.m_Done = true; continue; }
                Step(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return;
            foreach (Coroutine c in s_Running.ToArray())
                if (ReferenceEquals(c.m_Owner, owner) && ReferenceEquals(c.m_Routine, routine)) Finish(c);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_Owner, owner)) Finish(routine);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_Running.ToArray())
                if (ReferenceEquals(c.m_Owner, owner) && c.m_MethodName == methodName) Finish(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running.ToArray())
                if (ReferenceEquals(c.m_Owner, owner) && !c.m_Done) { c.m_Done = true; c.m_Stack.Clear(); }
        }

        // ---- Invoke ----------------------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (Invocation i in s_Invokes)
                if (ReferenceEquals(i.owner, owner) && (method == null || i.method == method)) i.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (Invocation i in s_Invokes)
                if (!i.cancelled && ReferenceEquals(i.owner, owner) && (method == null || i.method == method)) return true;
            return false;
        }

        internal static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.ToArray())
            {
                if (i.cancelled || i.owner.m_Destroyed) { i.cancelled = true; continue; }
                if (Time.time < i.due || !i.owner.m_GameObject.activeInHierarchy) continue;
                if (i.repeat > 0f) i.due += i.repeat; else i.cancelled = true;
                if (!Messages.SendByName(i.owner, i.method, null))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
            s_Invokes.RemoveAll(i => i.cancelled);
        }

        // ---- operations --------------------------------------------------------------------------------------

        internal static void TrackOperation(AsyncOperation op)
        {
            if (!s_Operations.Contains(op)) s_Operations.Add(op);
        }

        internal static void TickOperations()
        {
            foreach (AsyncOperation op in s_Operations.ToArray())
            {
                if (op.isDone || op.m_Step == null) { s_Operations.Remove(op); continue; }
                bool done;
                try
                {
                    done = op.m_Step();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                }
                if (done)
                {
                    s_Operations.Remove(op);
                    op.StandInFinish();
                }
            }
        }
    }
}
