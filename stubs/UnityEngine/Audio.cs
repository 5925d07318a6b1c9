// Stand-in for the Unity engine (UnityEngine): AudioListener, AudioSource, AudioClip, FFTWindow.
// Not Unity's code; only the members the game uses. No audio engine: silence, and a record of what was played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FFTWindow
    {
        Rectangular,
        Triangle,
        Hamming,
        Hanning,
        Blackman,
        BlackmanHarris
    }

    public partial class AudioListener : Behaviour
    {
        /// <summary>Silence: all zeros.</summary>
        public static float[] GetSpectrumData(int numSamples, int channel, FFTWindow window)
        {
            return new float[numSamples];
        }

        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            Array.Clear(samples, 0, samples.Length);
        }
    }

    /// <summary>A blank clip (Resources.Load gives one per missing sound).</summary>
    public partial class AudioClip : Object
    {
    }

    /// <summary>Play/PlayOneShot add the clip's name to the static list Played.</summary>
    public partial class AudioSource : Behaviour
    {
        public static readonly List<string> Played = new List<string>();

        public AudioClip clip;
        public bool loop;
        float vol = 1f;

        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }

        public void Play()
        {
            if (clip == null)
                return;
            Played.Add(clip.name);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
                Played.Add(clip.name);
        }

        public void Stop()
        {
        }
    }
}
