/*
 * Writes a boxer's full name, or any given string, into one TextMeshPro text field.
 */
using UnityEngine;
using TMPro;

namespace wcbm
{
    public class CustomizationBoxerName : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _textField;

        public void SetBoxer(Boxer boxer)
        {
            _textField.text = boxer.GetFullName();
        }

        public void SetText(string boxerName)
        {
            _textField.text = boxerName;
        }
    }
}
