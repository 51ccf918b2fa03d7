using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// A skill suffix that skill training can teach: when its effect happens, and the stat a boxer needs
    /// at least at the given amount to learn it (None: no requirement).
    /// </summary>
    [CreateAssetMenu(fileName = "Skill Suffix", menuName = "ScriptableObjects/SkillSuffix")]
    public class BoxerSkillSuffixSO : ScriptableObject
    {
        public SkillSuffix suffix;
        [TextArea] public string description;
        public BoxerAttributes statRequirement;
        public float requirementAmount;
    }
}
