/*
 * Adds a ForEach that also passes each item's zero-based position, so items a, b and c get 0, 1
 * and 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Utils.Extensions
{
    public static class CollectionExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> sequence, Action<T, int> action)
        {
            var index = 0;
            foreach (T item in sequence)
            {
                action(item, index);
                index++;
            }
        }
    }
}
