/*
 * Writes prefixed messages to the Unity console, with separate static switches to silence info and
 * error output.
 */
using UnityEngine;

namespace tweety.Utils
{
    public static class Logger
    {
        /// <summary>
        /// Public mutable fields, so any code can turn either kind of logging on or off at runtime.
        /// </summary>
        public static bool EnableInfos = true;
        public static bool EnableErrors = true;
        public static void Info(string message)
        {
            if (EnableInfos)
                Debug.Log($"{TweetySettings.LoggerPrefix} {message}");
        }
        
        public static void Error(string message)
        {
            if (EnableErrors)
                Debug.LogError($"{TweetySettings.LoggerPrefix} {message}");
        }
    }
}
