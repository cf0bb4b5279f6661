/*
 * Picks items at random with probability proportional to their Weight, summing the weights once at
 * construction and keeping its own copy of the items.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace tweety.Utils
{
    public class RandomWeightedPicker<T> where T : IWeighted
    {
        private readonly IEnumerable<T> _items;
        private readonly double _totalWeight;

        public RandomWeightedPicker(IEnumerable<T> items)
        {
            var tmp = items as T[] ?? items.ToArray();
            _items = new List<T>(tmp);
            _totalWeight = tmp.Sum(item => item.Weight);
        }

        /// <summary>
        /// Gets a weighted random element.
        /// </summary>
        public T Next()
        {
            double random = Random.Range(0f, (float) _totalWeight);
            // Subtracts each weight from the draw until the result goes negative. Example: weights
            // 1 and 3 with a draw of 2.5 give 1.5 after the first item, then below zero, so the
            // second item is picked. The list must not be empty, because Last is evaluated before
            // the search runs.
            return _items.Where(item => (random -= item.Weight) < 0).DefaultIfEmpty(_items.Last()).First();
        }
    }
}
