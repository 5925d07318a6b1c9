using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named timers on game time (scaled). A name holds one timer: adding under a used name replaces
/// it. A hidden object of the current scene drives them; the first timer added after a scene load
/// drops the old scene's timers.
/// </summary>
public static class TimerManager
{
    class Timer
    {
        public float interval;
        public float left;
        public bool repeat;
        public Action<object[]> callback;
    }

    static Dictionary<string, Timer> timers = new Dictionary<string, Timer>();
    static TimerRunner runner;

    public static void AddDelayTimer(string name, float seconds, Action<object[]> callback)
    {
        Add(name, seconds, false, callback);
    }

    public static void AddTimerRepeat(string name, float seconds, Action<object[]> callback)
    {
        Add(name, seconds, true, callback);
    }

    static void Add(string name, float seconds, bool repeat, Action<object[]> callback)
    {
        if (runner == null)
        {
            timers.Clear();
            runner = new GameObject("TimerManager").AddComponent<TimerRunner>();
        }
        timers[name] = new Timer { interval = seconds, left = seconds, repeat = repeat, callback = callback };
    }

    public static void Destroy(string name)
    {
        timers.Remove(name);
    }

    public static bool IsHaveTimer(string name)
    {
        return timers.ContainsKey(name);
    }

    static void Tick(float deltaTime)
    {
        foreach (KeyValuePair<string, Timer> pair in new List<KeyValuePair<string, Timer>>(timers))
        {
            Timer timer;
            // Skips timers removed or replaced by an earlier callback of this tick.
            if (!timers.TryGetValue(pair.Key, out timer) || timer != pair.Value)
            {
                continue;
            }
            timer.left -= deltaTime;
            if (timer.left > 0)
            {
                continue;
            }
            if (timer.repeat)
            {
                timer.left += timer.interval;
            }
            else
            {
                timers.Remove(pair.Key);
            }
            timer.callback(new object[0]);
        }
    }

    class TimerRunner : MonoBehaviour
    {
        void Update()
        {
            Tick(Time.deltaTime);
        }
    }
}
