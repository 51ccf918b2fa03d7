using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace wcbm
{
    /// <summary>
    /// Tells listeners when the pointer enters or clicks this object, for items that are not buttons themselves.
    /// </summary>
    public class SelectableHelper : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
    {
        public Action OnPointerEntered;
        public Action OnPointerClicked;

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnPointerEntered?.Invoke();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnPointerClicked?.Invoke();
        }
    }
}
