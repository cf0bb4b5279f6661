/*
 * Stand-in for the Unity engine's services and UI pieces: Analytics and Social (leaderboards,
 * achievements and the sign-in service) print what they are sent; UnityEngine.UI Text and
 * RectMask2D, UnityEngine.Events UnityEvent, and the Advertisements and SceneManagement
 * namespaces that files name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("Analytics.CustomEvent " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public class LocalUser
        {
            /// <summary>
            /// Sign-in always succeeds at once here; Unity's Social API passes the platform's
            /// actual result to the callback.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                Console.WriteLine("Social: local user signed in");
                callback(true);
            }
        }

        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("Social.ReportScore " + board + " " + score);
            callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine("Social.ReportProgress " + achievementID + " " + progress);
            callback(true);
        }

        public static void ShowLeaderboardUI() { Console.WriteLine("Social.ShowLeaderboardUI"); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class RectMask2D : MonoBehaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke() { foreach (UnityAction listener in listeners.ToList()) listener(); }
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>
    /// Empty here; Unity's Advertisement class offers members such as Initialize and Show.
    /// </summary>
    public static class Advertisement { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
