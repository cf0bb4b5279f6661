/*
 * Returns a uniformly random element of a list, or the default value for a null or empty list;
 * Unity's integer Random.Range excludes its upper bound, so every index stays in range.
 */
using System.Collections.Generic;
using UnityEngine;

namespace tweety.Utils
{
    public static class ListExtensions
    {
        public static T RandomItem<T>(this IList<T> list)
        {
            if (list == null || list.Count == 0) return default(T);
            
            return list[Random.Range(0, list.Count)];
        }
    }
}
