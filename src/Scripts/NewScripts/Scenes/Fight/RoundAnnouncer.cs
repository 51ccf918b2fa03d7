using System.Collections;
using TMPro;
using UnityEngine;

namespace wcbm
{
	public class RoundAnnouncer : MonoBehaviour
	{
		[SerializeField] private TMP_Text roundText;
		[SerializeField] private float duration = 2f;

		/// <summary>
		/// Shows the banner for the given round.
		/// </summary>
		/// <returns>How long the announcement lasts, in seconds.</returns>
		public float Announce(int round)
		{
			roundText.text = LocalizationManager.RealtimeTextLocalization("Round") + " " + round;
			gameObject.SetActive(true);
			StopAllCoroutines();
			StartCoroutine(HideRoutine());
			return duration;
		}

		private IEnumerator HideRoutine()
		{
			yield return new WaitForSeconds(duration);
			gameObject.SetActive(false);
		}
	}
}
