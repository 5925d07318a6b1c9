// Stand-in for the Unity engine (UnityEngine): MonoBehaviour (messages called by name, coroutines),
// Coroutine and the yield instructions. Not Unity's code; only the members the game uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledState;
        Messages msgs;

        internal Messages Msgs => msgs ??= Messages.For(GetType());

        // Awake once when first active; OnEnable / OnDisable as the enabled+active state changes.
        internal void RefreshState()
        {
            if (destroyed || go == null || !go.inScene)
                return;
            if (!awoken && go.activeInHierarchy)
            {
                awoken = true;
                Call(Msgs.Awake);
            }
            bool want = !destroyed && isEnabled && go.activeInHierarchy;
            if (want && !enabledState)
            {
                enabledState = true;
                Call(Msgs.OnEnable);
            }
            else if (!want && enabledState)
            {
                enabledState = false;
                Call(Msgs.OnDisable);
            }
            if (!go.activeInHierarchy)
                StopAllCoroutines();
        }

        internal override void DestroyComponent()
        {
            if (destroyed)
                return;
            if (enabledState)
            {
                enabledState = false;
                Call(Msgs.OnDisable);
            }
            StopAllCoroutines();
            if (awoken)
                Call(Msgs.OnDestroy);
            destroyed = true;
        }

        internal void Call(MethodInfo m, object arg = null)
        {
            if (m == null)
                return;
            try
            {
                object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e)
                    StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine);

        Coroutine Begin(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + go.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            c.stack.Push(routine);
            EngineHost.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
                routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineHost.coroutines)
                if (c.owner == this && c.routine == routine)
                    c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineHost.coroutines)
                if (c.owner == this)
                    c.done = true;
        }
    }

    // Per-type cache of the message methods (they may be private, and declared on a base class).
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        /// <summary>
        /// Only these nine messages are looked up and called in this stub; Unity also sends others,
        /// such as OnTriggerExit, OnCollisionEnter or OnApplicationQuit, which a script here never
        /// receives.
        /// </summary>
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnTriggerEnter;

        public static Messages For(Type t)
        {
            if (!cache.TryGetValue(t, out Messages m))
            {
                m = new Messages();
                foreach (FieldInfo f in typeof(Messages).GetFields())
                    f.SetValue(m, Find(t, f.Name));
                cache[t] = m;
            }
            return m;
        }

        public static MethodInfo Find(Type t, string name)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1)
                        return m;
            return null;
        }
    }

    public partial class YieldInstruction
    {
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        int resumeFrame, endOfFrame;
        double resumeTime;

        // Runs the routine up to its next yield (nested IEnumerators run inside it).
        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (done)
                    return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        done = true;
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                resumeFrame = Time.frameCount + 1;
                if (wait is WaitForSeconds ws)
                    resumeTime = Time.timeD + ws.seconds - 1e-5;
                else if (wait is WaitForEndOfFrame)
                    endOfFrame = EngineHost.inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                return;
            }
        }

        internal bool WaitsOnFinished => wait is Coroutine c && c.done;

        internal bool Ready(bool endOfFramePhase)
        {
            if (done || owner.destroyed)
                return false;
            if (wait is WaitForEndOfFrame)
                return endOfFramePhase && Time.frameCount >= endOfFrame;
            if (endOfFramePhase)
                return false;
            if (wait is WaitForSeconds)
                return Time.frameCount >= resumeFrame && Time.timeD >= resumeTime;
            if (wait is Coroutine c)
                return c.done;
            return Time.frameCount >= resumeFrame;
        }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction
    {
    }
}
