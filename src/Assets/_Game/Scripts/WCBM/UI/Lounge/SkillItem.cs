/*
 * Shows one skill, with a name made of the localized prefix and suffix joined by a space beside
 * the given description.
 */
using UnityEngine;
using TMPro;

namespace wcbm
{
	public class SkillItem : MonoBehaviour
	{
		[SerializeField] TMP_Text skillName = default;
		[SerializeField] TMP_Text skillDescription = default;

		public void Setup(Skill skill, string description)
		{
			gameObject.SetActive(true);

			skillName.text = LocalizationManager.RealtimeTextLocalization($"{skill.prefix}") + " " + LocalizationManager.RealtimeTextLocalization($"{skill.suffix}");
			skillDescription.text = description;
		}
	}
}
