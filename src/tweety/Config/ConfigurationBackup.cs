using UnityEngine;

namespace tweety.Config
{
    public static class ConfigurationBackup
    {
        public static void SubmitConfig(string json)
        {
            PlayerPrefs.SetString("_tweety_config_backup", json);
        }

        public static string GetLastSavedConfig()
        {
            return PlayerPrefs.GetString("_tweety_config_backup");
        }
    }
}
