/*
 * Keeps the last configuration JSON in Unity PlayerPrefs under a single settings key so it can be
 * read back later.
 */
using UnityEngine;

namespace tweety.Config
{
    public static class ConfigurationBackup
    {
        public static void SubmitConfig(string json)
        {
            PlayerPrefs.SetString(TweetySettings.ConfigPrefsKey, json);
        }

        public static string GetLastSavedConfig()
        {
            return PlayerPrefs.GetString(TweetySettings.ConfigPrefsKey);
        }
    }
}
