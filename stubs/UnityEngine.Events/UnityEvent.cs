// Stand-in for UnityEngine.Events.UnityEvent: an event with no arguments.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        /// <summary>
        /// Drops only the last matching listener here, whereas Unity drops every registration of
        /// it.
        /// </summary>
        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in CurrentDelegates())
            {
                ((UnityAction)call)();
            }
        }
    }
}
