// Stand-in for the Unity engine (UnityEngine): Animation, Animator, AnimationCurve, Keyframe.
// Not Unity's code; only the members the game uses. No clips exist: these record what is asked.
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

        public void Stop(string animation)
        {
            if (playing == animation)
                playing = null;
        }
    }

    /// <summary>Takes the parameters; nothing reads them back.</summary>
    public partial class Animator : Behaviour
    {
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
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

    /// <summary>Evaluate is Unity's cubic Hermite between keys with their tangents: smooth (flat tangents)
    /// for keys made with Keyframe(time, value). Clamped outside the keys; 0 with no keys.</summary>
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
    }
}
