using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// A skill prefix that skill training can teach: what its effect is, and the stat a boxer needs
    /// at least at the given amount to learn it (None: no requirement).
    /// </summary>
    [CreateAssetMenu(fileName = "Skill Prefix", menuName = "ScriptableObjects/SkillPrefix")]
    public class BoxerSkillPrefixSO : ScriptableObject
    {
        public SkillPrefix prefix;
        [TextArea] public string description;
        public BoxerAttributes statRequirement;
        public float requirementAmount;
    }
}
