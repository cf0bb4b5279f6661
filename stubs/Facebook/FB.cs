/*
 * Stand-in for the Facebook SDK (Facebook.Unity): Init answers on a later frame, as the SDK does
 * asynchronously; app events are printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        static FB() { Host.OnReset += () => IsInitialized = false; }

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            Host.nextFrame.Add(() =>
            {
                IsInitialized = true;
                Console.WriteLine("FB: initialized");
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp() { Console.WriteLine("FB.ActivateApp"); }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            Console.WriteLine("FB.LogAppEvent " + logEvent + " " + valueToSum + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
