/*
 * Draws one stat as a filled bar and shows up to three markers, for a major increase, minor
 * increase or minor decrease, by switching their canvas groups' alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
	public class TrainingStatItem : MonoBehaviour
	{
		[SerializeField] CanvasGroup majorIncrease = default;
		[SerializeField] CanvasGroup minorIncrease = default;
		[SerializeField] CanvasGroup minorDecrease = default;
		[SerializeField] Image statValue = default;

		readonly float valueBarMaxWidth = 497f;

		public void SetBarWidth(float val)
		{
			// Expects a value from 0 to 100: 75 fills three quarters of the bar.
			statValue.fillAmount = (val / 100);
		}

		public void ResetStatsChanges()
		{
			majorIncrease.alpha = 0;
			minorIncrease.alpha = 0;
			minorDecrease.alpha = 0;
		}

		public void ShowStatsChange(bool isMajorIncrease, bool isMinorIncrease, bool isMinorDecrease)
		{
			majorIncrease.alpha = isMajorIncrease ? 1 : 0;
			minorIncrease.alpha = isMinorIncrease ? 1 : 0;
			minorDecrease.alpha = isMinorDecrease ? 1 : 0;
		}
	}
}
