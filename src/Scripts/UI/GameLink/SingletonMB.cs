/*
 * Lazily finds and caches one scene object of type T, and finds it again once the cached one is
 * destroyed.
 */
using UnityEngine;

namespace wcbm
{
    public class SingletonMB<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance => instance ? instance : instance = FindObjectOfType<T>();
    }
}
