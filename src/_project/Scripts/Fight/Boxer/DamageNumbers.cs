/*
 * Spawns floating damage labels under this object. Each call clones the text prefab, colors it by
 * kind of hit, and starts a coroutine that raises the label and fades it out over lifetime
 * seconds, then destroys it. Damage is rounded to a whole number; Mathf.RoundToInt rounds halves
 * to even, so 12.5 shows as 12 and 13.5 as 14.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace wcbm
{
    public class DamageNumbers : MonoBehaviour
    {
        [SerializeField] private TMP_Text numberPrefab;
        [SerializeField] private Color regularColor = Color.white;
        [SerializeField] private Color criticalColor = Color.red;
        [SerializeField] private Color blockedColor = Color.gray;
        [SerializeField] private float lifetime = 1f;
        [SerializeField] private float riseSpeed = 60f;

        public void ShowRegularDamage(float damage)
        {
            Show(Mathf.RoundToInt(damage).ToString(), regularColor);
        }

        public void ShowCriticalDamage(float damage)
        {
            Show(Mathf.RoundToInt(damage) + "!", criticalColor);
        }

        /// <summary>
        /// Shows the damage that got through, after the struck-out damage the punch would have done unblocked.
        /// </summary>
        public void ShowBlockedDamage(float damage, float unblockedDamage)
        {
            // The <s> rich-text tag strikes out the unblocked value: 30 unblocked with 9 getting
            // through shows a crossed-out 30 followed by 9.
            Show($"<s>{Mathf.RoundToInt(unblockedDamage)}</s> {Mathf.RoundToInt(damage)}", blockedColor);
        }

        public void ShowText(string text)
        {
            Show(text, regularColor);
        }

        private void Show(string text, Color color)
        {
            TMP_Text number = Instantiate(numberPrefab, transform);
            number.text = text;
            number.color = color;
            number.gameObject.SetActive(true);
            StartCoroutine(FloatRoutine(number, color));
        }

        private IEnumerator FloatRoutine(TMP_Text number, Color color)
        {
            for (float time = 0; time < lifetime; time += Time.deltaTime)
            {
                number.transform.localPosition += Vector3.up * (riseSpeed * Time.deltaTime);
                // Alpha falls linearly from the color's own alpha toward 0: halfway through a
                // 1-second lifetime, it is at half.
                number.color = new Color(color.r, color.g, color.b, color.a * (1 - time / lifetime));
                yield return null;
            }
            Destroy(number.gameObject);
        }
    }
}
