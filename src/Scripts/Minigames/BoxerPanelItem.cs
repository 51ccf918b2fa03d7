/*
 * Labels a panel entry with a boxer's full name and remembers that boxer; InitializeBlank clears
 * the boxer and shows given text, which GetText returns.
 */
using TMPro;
using UnityEngine;
namespace wcbm
{
    public class BoxerPanelItem : MonoBehaviour
    {
        [SerializeField]
        TMP_Text nameText = null;

        public Boxer Boxer { get; private set; }

        public void Setup(Boxer boxer)
        {
            Boxer = boxer;
            nameText.text = boxer.GetFullName();
        }

        public void InitializeBlank(string text)
        {
            Boxer = null;
            nameText.text = text;
        }

        public string GetText()
        {
            return nameText.text;
        }
    }
}
