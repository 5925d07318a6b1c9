// Stand-in for the Unity engine (UnityEngine): Animation, Animator, AnimationCurve, Keyframe.
// Not Unity's code; only the members the game uses. No clips exist: these record what is asked.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Play(name) makes that clip the one playing (any name is accepted); it plays until Stop.</summary>
    public partial class Animation : Behaviour
    {
        string playing;

        public bool isPlaying { get { return playing != null; } }

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public void Stop()
        {
            playing = null;
        }

        public void Stop(string animation)
        {
            if (playing == animation)
                playing = null;
        }
    }

    /// <summary>Keeps the parameters.</summary>
    public partial class Animator : Behaviour
    {
        [NonSerialized]
        Dictionary<string, object> values = new Dictionary<string, object>();
        public float speed = 1f;

        public void SetBool(string name, bool value) { values[name] = value; }
        public void SetFloat(string name, float value) { values[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }

        T Get<T>(string name, T none)
        {
            object v;
            return values.TryGetValue(name, out v) ? (T)v : none;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
        }
    }

    public partial struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>Evaluate is Unity's cubic Hermite between keys with their tangents: linear for Linear()
    /// curves, smooth (flat tangents) for keys made with Keyframe(time, value). Clamped outside the keys;
    /// 0 with no keys.</summary>
    public partial class AnimationCurve
    {
        List<Keyframe> list = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return list.ToArray(); }
            set
            {
                list = new List<Keyframe>(value ?? new Keyframe[0]);
                list.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return list.Count; } }

        public Keyframe this[int index] { get { return list[index]; } }

        public float Evaluate(float time)
        {
            if (list.Count == 0)
                return 0f;
            if (time <= list[0].time)
                return list[0].value;
            for (int i = 1; i < list.Count; i++)
            {
                if (time > list[i].time)
                    continue;
                Keyframe a = list[i - 1], b = list[i];
                float dt = b.time - a.time;
                float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
                return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                    + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
            }
            return list[list.Count - 1].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }
    }
}
