using System;
using System.Collections;
using System.Collections.Generic;

namespace WELROFEN.Util {
    /// <summary>
    /// Extension methods for pass efficient Enumerator.
    /// </summary>
    public static class IEnumerableExtension {
        public static System.Random random = new System.Random();

        /// <summary>
        /// Does something for each item in the source, passing it to the specified method.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) {
            foreach(T item in source) { action(item); }
        }

        /// <summary>
        /// Does something for each item in the source, passing it to the specified method.
        /// The method can return a bool value. if it is 'true', the enumeration stop at the time.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Func<T, bool> func) {
            // The loop stops at the first item for which func returns true, and later items are
            // never passed to it.
            foreach(T item in source) { if(func(item)) break; }
        }

        /// <summary>
        /// Does something for each item in the source, passing it to the specified method. -> Coroutine Ver
        /// </summary>
        public static IEnumerator ForEach<T>(this IEnumerable<T> source, Func<T, IEnumerator> func) {
            // Nothing runs until the result is iterated; under StartCoroutine each nested
            // coroutine finishes before the next item starts.
            foreach(T item in source) { yield return func(item); }
        }
    }
}
