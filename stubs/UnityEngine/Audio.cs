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
        public static float volume = 1f;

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
        public float length = 1f;
    }

    /// <summary>Play/PlayOneShot add the clip's name to the static list Played. isPlaying holds from Play
    /// until Stop (there is no clock of sound).</summary>
    public partial class AudioSource : Behaviour
    {
        public static readonly List<string> Played = new List<string>();

        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        float vol = 1f;
        bool playing;

        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            if (clip == null)
                return;
            playing = true;
            Played.Add(clip.name);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
                Played.Add(clip.name);
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }
    }
}
