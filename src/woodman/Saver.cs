/*
 * Thin wrapper over PlayerPrefs: a read gives the supplied default when the key is absent, and
 * each write is flushed to disk at once with PlayerPrefs.Save.
 */
using UnityEngine;

namespace woodman
{
    /// <summary>
    /// Saved settings and progress of the runner (PlayerPrefs), with defaults.
    /// </summary>
    public static class Saver
    {
        public static int GetInt(string key, int def)
        {
            return PlayerPrefs.GetInt(key, def);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            // Saving on every set keeps progress if the app is killed, at the cost of one disk
            // write per call.
            PlayerPrefs.Save();
        }

        public static string GetString(string key, string def)
        {
            return PlayerPrefs.GetString(key, def);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }
    }
}
