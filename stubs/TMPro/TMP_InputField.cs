// Stand-in for TMPro.TMP_InputField (TextMeshPro): a Selectable holding editable text, with its change event.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    // Setting the text runs onValueChanged; Submit focuses the field, and Submit again or leaving it ends the edit.
    // No typing is read headless.
    public class TMP_InputField : Selectable, ISubmitHandler
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string m_Text = string.Empty;
        private int m_CharacterLimit;
        private int m_StringAnchorPosition;
        private int m_StringFocusPosition;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public bool isFocused { get; private set; }

        // 0 means no limit; longer texts set afterwards are cut to it.
        public int characterLimit
        {
            get => m_CharacterLimit;
            set => m_CharacterLimit = Math.Max(0, value);
        }

        public string text
        {
            get => m_Text;
            set => SetText(value);
        }

        public int selectionStringAnchorPosition
        {
            get => m_StringAnchorPosition;
            set => m_StringAnchorPosition = Mathf.Clamp(value, 0, m_Text.Length);
        }

        public int selectionStringFocusPosition
        {
            get => m_StringFocusPosition;
            set => m_StringFocusPosition = Mathf.Clamp(value, 0, m_Text.Length);
        }

        private void SetText(string value)
        {
            value ??= string.Empty;
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
            {
                value = value.Substring(0, m_CharacterLimit);
            }
            if (m_Text == value)
            {
                return;
            }
            m_Text = value;
            m_StringAnchorPosition = Math.Min(m_StringAnchorPosition, m_Text.Length);
            m_StringFocusPosition = Math.Min(m_StringFocusPosition, m_Text.Length);
            onValueChanged.Invoke(m_Text);
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isFocused = true;
        }

        public void DeactivateInputField()
        {
            isFocused = false;
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            if (!isFocused)
            {
                // isFocused turns true at once in this stub, whereas TextMeshPro's field only sets
                // it during its next LateUpdate after ActivateInputField.
                ActivateInputField();
                return;
            }
            DeactivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }
    }
}
