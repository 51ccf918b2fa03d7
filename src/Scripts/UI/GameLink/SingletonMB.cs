using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// A MonoBehaviour of which the scenes hold one: Instance is that one, found when first asked for.
    /// </summary>
    public class SingletonMB<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance => instance ? instance : instance = FindObjectOfType<T>();
    }
}
