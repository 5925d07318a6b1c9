using UnityEngine;

/// <summary>
/// Plays the game's sounds by name (Resources clips): one-shot UI and game sounds, the looping
/// background music and the looping weather sound of the races. Made on first use when the scene
/// has none.
/// </summary>
public class SoundControl : MonoBehaviour
{
    private static SoundControl _instance;
    public static SoundControl Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("SoundControl").AddComponent<SoundControl>();
            }
            return _instance;
        }
    }

    AudioSource uiSource;
    AudioSource soundSource;
    AudioSource bgSource;
    AudioSource weatherSource;

    void Awake()
    {
        _instance = this;
        uiSource = gameObject.AddComponent<AudioSource>();
        soundSource = gameObject.AddComponent<AudioSource>();
        bgSource = gameObject.AddComponent<AudioSource>();
        bgSource.loop = true;
        weatherSource = gameObject.AddComponent<AudioSource>();
        weatherSource.loop = true;
    }

    public void PlaySoundUI(string name, float vol = 1)
    {
        uiSource.PlayOneShot(Resources.Load<AudioClip>(name), vol);
    }

    public void PlaySound(string name, float vol = 1)
    {
        soundSource.PlayOneShot(Resources.Load<AudioClip>(name), vol);
    }

    public void PlaySoundBG(string name)
    {
        PlayLoop(bgSource, name, 1);
    }

    public void StopBG()
    {
        bgSource.Stop();
    }

    public void PlaySoundWeatherBG(string name, float vol)
    {
        PlayLoop(weatherSource, name, vol);
    }

    public void StopWeatherBG()
    {
        weatherSource.Stop();
    }

    void PlayLoop(AudioSource source, string name, float vol)
    {
        source.clip = Resources.Load<AudioClip>(name);
        source.volume = vol;
        source.Play();
    }
}
