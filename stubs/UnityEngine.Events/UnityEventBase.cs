// Stand-in for UnityEngine.Events.UnityEventBase: the listener list shared by UnityEvent kinds (only listeners added from code; scene-wired ones are not written).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        protected void AddDelegate(Delegate listener)
        {
            listeners.Add(listener);
        }

        protected void RemoveDelegate(Delegate listener)
        {
            int index = listeners.LastIndexOf(listener);
            if (index >= 0)
            {
                listeners.RemoveAt(index);
            }
        }

        // A copy, so listeners may add or remove listeners while the event runs.
        protected Delegate[] CurrentDelegates()
        {
            return listeners.ToArray();
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }
    }
}
