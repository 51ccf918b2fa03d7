// Stand-in for NoxLibrary.Extensions (NoxLibrary): extension helpers on numbers, collections and game objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NoxLibrary
{
    public static class Extensions
    {
        public static float AtLeast(this float value, float min)
        {
            return Mathn.AtLeast(value, min);
        }

        public static float AtMost(this float value, float max)
        {
            return Mathn.AtMost(value, max);
        }

        public static bool Within(this int value, int min, int max)
        {
            return Mathn.Within(value, min, max);
        }

        public static bool IsIndexOf(this int index, ICollection collection)
        {
            return Mathn.IsIndexOf(index, collection);
        }

        // One item picked at random; there must be at least one.
        public static T Random<T>(this IEnumerable<T> source)
        {
            var items = source as IList<T> ?? source.ToList();
            if (items.Count == 0)
            {
                throw new InvalidOperationException("Sequence contains no elements");
            }
            return items[UnityEngine.Random.Range(0, items.Count)];
        }

        // One item picked at random, or the default value when there is none.
        public static T RandomOrDefault<T>(this IEnumerable<T> source)
        {
            var items = source as IList<T> ?? source.ToList();
            return items.Count == 0 ? default : items[UnityEngine.Random.Range(0, items.Count)];
        }

        // The position of the first item equal to item, or -1.
        public static int IndexOf<T>(this IEnumerable<T> source, T item)
        {
            return source.IndexOf(other => EqualityComparer<T>.Default.Equals(other, item));
        }

        // The position of the first item that matches, or -1.
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> match)
        {
            int index = 0;
            foreach (T other in source)
            {
                if (match(other))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        public static List<string> ToStringList<T>(this IEnumerable<T> source, Func<T, string> toString)
        {
            return source.Select(toString).ToList();
        }

        public static bool HasComponent<T>(this GameObject gameObject)
        {
            return gameObject != null && gameObject.GetComponent(typeof(T)) != null;
        }

        // The object this one sits under, or null at the top of the scene.
        public static GameObject GetParent(this GameObject gameObject)
        {
            Transform parent = gameObject.transform.parent;
            return parent == null ? null : parent.gameObject;
        }
    }
}
