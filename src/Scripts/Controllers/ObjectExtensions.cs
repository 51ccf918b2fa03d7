/*
 * Null checks that also treat destroyed Unity objects as null, plus a cast shorthand and a random
 * pick from a list.
 */
using System.Collections.Generic;

namespace wcbm
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Through an object reference, == null only compares references. Unity's bool conversion
        /// also reports a destroyed object as false.
        /// </summary>
        public static bool IsNull(this object obj) => obj == null || (obj is UnityEngine.Object unityObject && !unityObject);

        public static bool NotNull(this object obj) => !obj.IsNull();

        public static T As<T>(this object obj) where T : class => obj as T;

        /// <summary>
        /// An empty list returns default(T) instead of throwing. The upper bound of the int
        /// Random.Range is exclusive, so every index can be drawn.
        /// </summary>
        public static T GetRandom<T>(this IList<T> list) => list.Count == 0 ? default : list[UnityEngine.Random.Range(0, list.Count)];
    }
}
