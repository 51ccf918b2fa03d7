// Stand-in for NoxLibrary.SingletonSO<T> (NoxLibrary): a settings asset with one shared instance, loaded from Resources by its type name.
using UnityEngine;

namespace NoxLibrary
{
    public abstract class SingletonSO<T> : ScriptableObject where T : SingletonSO<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<T>(typeof(T).Name);
                }
                return instance;
            }
        }
    }
}
