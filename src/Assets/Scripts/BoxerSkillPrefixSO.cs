/*
 * An asset that pairs a skill prefix with its description and with the attribute and amount of its
 * stat requirement.
 */
using UnityEngine;

namespace wcbm
{
    [CreateAssetMenu(fileName = "Skill Prefix", menuName = "ScriptableObjects/SkillPrefix")]
    public class BoxerSkillPrefixSO : ScriptableObject
    {
        public SkillPrefix prefix;
        [TextArea] public string description;
        public BoxerAttributes statRequirement;
        public float requirementAmount;
    }
}
