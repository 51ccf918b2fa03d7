/*
 * Counts a boxer's landed hits in a row: each successful hit adds one, and taking a hit or calling
 * Reset sets the count to 0. The counter text shows only from 2 upward, so a single hit stays
 * hidden.
 */
using TMPro;
using UnityEngine;

namespace wcbm
{
    public class ComboHitCounter : MonoBehaviour
    {
        [SerializeField] private TMP_Text counterText;

        public int Value { get; private set; }

        public void OnBoxerSuccessfulHit()
        {
            Value++;
            Refresh();
        }

        public void OnBoxerTakenHit()
        {
            Value = 0;
            Refresh();
        }

        public void Reset()
        {
            Value = 0;
            Refresh();
        }

        private void Refresh()
        {
            counterText.text = Value.ToString();
            counterText.gameObject.SetActive(Value >= 2);
        }
    }
}
