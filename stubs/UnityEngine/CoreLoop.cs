// Stand-in for the Unity engine (UnityEngine): the frame loop the host drives (EngineHost, which Unity does not
// have), scene loading and Time. Not Unity's code; only the members the game uses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static float FrameTime = 0.02f;
        public static int LoadedLevel;
        public static event Action FrameUpdate;
        public static event Action<string> Log;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        internal static bool building, inEndOfFrame, pendingLoad;
        static Action lastBuild;

        internal static void WriteLog(string line)
        {
            Console.WriteLine(line);
            Log?.Invoke(line);
        }

        public static void LoadScene(Action build)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT == null)
                    Object.DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Physics.Reset();
            // Every LoadScene puts time, frameCount and timeScale back to their starting values
            // here, unlike Unity, where Time.time and Time.frameCount count from application start
            // and timeScale carries over from one scene to the next.
            Time.Reset();
            Input.Reset();
            pendingLoad = false;
            lastBuild = build;
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb)
                        mb.RefreshState();
        }

        internal static void RequestReload()
        {
            pendingLoad = lastBuild != null;
        }

        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            for (int i = 0; i < n; i++)
                Frame();
        }

        public static void Frame()
        {
            Time.BeginFrame();
            RunStarts();
            Time.fixedAccum += Time.deltaTime;
            while (Time.fixedAccum >= Time.fixedDeltaTime - 1e-6)
            {
                Time.fixedAccum -= Time.fixedDeltaTime;
                Time.inFixed = true;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (mb.enabledState && mb.started && !mb.destroyed)
                        mb.Call(mb.Msgs.FixedUpdate);
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            RunStarts();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.enabledState && mb.started && !mb.destroyed)
                    mb.Call(mb.Msgs.Update);
            RunCoroutines(false);
            try
            {
                FrameUpdate?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.enabledState && mb.started && !mb.destroyed)
                    mb.Call(mb.Msgs.LateUpdate);
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            foreach (var d in destroyQueue.ToArray())
                if (Time.timeD >= d.due - 1e-5)
                {
                    destroyQueue.Remove(d);
                    Object.DestroyNow(d.obj);
                }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            if (pendingLoad)
                LoadScene(lastBuild);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.enabledState && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    mb.Call(mb.Msgs.Start);
                }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready(endOfFrame))
                    c.Advance();
            // a routine that waited on another one finished in this pass resumes in this frame too
            foreach (Coroutine c in coroutines.ToArray())
                if (!endOfFrame && c.WaitsOnFinished && c.Ready(false))
                    c.Advance();
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
        }
    }

    public static partial class Time
    {
        internal static double timeD, fixedAccum;
        internal static bool inFixed;
        static float scale = 1f, delta;

        public static float time => (float)timeD;
        public static float deltaTime => inFixed ? fixedDeltaTime : delta;
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }

        internal static void Reset()
        {
            scale = 1f;
            delta = 0;
            unscaledDeltaTime = 0;
            timeD = fixedAccum = 0;
            frameCount = 0;
        }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = EngineHost.FrameTime;
            delta = EngineHost.FrameTime * scale;
            timeD += delta;
        }
    }
}
