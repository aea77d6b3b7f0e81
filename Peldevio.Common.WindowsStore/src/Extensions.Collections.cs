/*
 * Runs an action on every item of a sequence in enumeration order, optionally also passing the
 * item's zero-based position.
 */
using System;
using System.Collections.Generic;

namespace Peldevio
{
    public static partial class Extensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }
        public static void ForEachIndexed<T>(this IEnumerable<T> items, Action<int, T> action)
        {
            int i = 0;
            // Post-increment passes 0 to the first item, 1 to the second, and so on.
            foreach (var item in items)
                action(i++, item);
        }
    }
}
