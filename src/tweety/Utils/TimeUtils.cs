/*
 * Returns the current UTC time as whole seconds since the Unix epoch, truncated to an int.
 */
using System;
using UnityEngine;

namespace tweety.Utils
{
    public static class TimeUtils
    {
        public static int NowSeconds() => (int) (DateTime.Now.ToUniversalTime() -
                                          new DateTime(1970, 1, 1))
            .TotalSeconds;
    }
}
