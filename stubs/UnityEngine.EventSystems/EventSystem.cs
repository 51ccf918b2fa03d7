// Stand-in for UnityEngine.EventSystems.EventSystem: holds the selected object and tells objects when they gain or lose the selection.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        private BaseEventData m_DummyData;

        // The last enabled EventSystem. The game reads it every frame without a check, as a scene always holds one;
        // when no loaded scene has one, one is made and kept across scene loads.
        public static EventSystem current
        {
            get
            {
                if (currentIfAny == null)
                {
                    var holder = new GameObject("EventSystem");
                    DontDestroyOnLoad(holder);
                    holder.AddComponent<EventSystem>();
                }
                return currentIfAny;
            }
        }

        // The last enabled EventSystem, without making one.
        internal static EventSystem currentIfAny
        {
            get
            {
                enabledSystems.RemoveAll(system => system == null);
                return enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null;
            }
        }

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        private BaseEventData baseEventDataCache => m_DummyData ??= new BaseEventData(this);

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, baseEventDataCache);
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected == m_CurrentSelected)
            {
                m_SelectionGuard = false;
                return;
            }
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            m_SelectionGuard = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            enabledSystems.Remove(this);
            enabledSystems.Add(this);
        }

        protected override void OnDisable()
        {
            enabledSystems.Remove(this);
            base.OnDisable();
        }
    }
}
