/*
 * An asset that pairs a skill suffix with its description and with the attribute and amount of its
 * stat requirement.
 */
using UnityEngine;

namespace wcbm
{
    [CreateAssetMenu(fileName = "Skill Suffix", menuName = "ScriptableObjects/SkillSuffix")]
    public class BoxerSkillSuffixSO : ScriptableObject
    {
        public SkillSuffix suffix;
        [TextArea] public string description;
        public BoxerAttributes statRequirement;
        public float requirementAmount;
    }
}
