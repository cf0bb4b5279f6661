/*
 * Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredInt holds a plain
 * int, and ObscuredPrefs keeps its values through PlayerPrefs.
 */
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        private readonly int value;

        private ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.value + 1); }

        public override string ToString() { return value.ToString(); }
    }

    public static class ObscuredPrefs
    {
        public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }

        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
        public static int GetInt(string key) { return PlayerPrefs.GetInt(key); }

        public static void SetLong(string key, long value) { PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static long GetLong(string key)
        {
            return long.TryParse(PlayerPrefs.GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : 0;
        }

        public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
        public static bool GetBool(string key) { return PlayerPrefs.GetInt(key) == 1; }

        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
        public static string GetString(string key) { return PlayerPrefs.GetString(key); }
    }
}
