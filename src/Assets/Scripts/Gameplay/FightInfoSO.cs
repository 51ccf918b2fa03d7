using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// What the schedule shows about a kind of fight: its name, type and tier texts and description.
    /// </summary>
    [CreateAssetMenu(fileName = "Fight Info", menuName = "ScriptableObjects/FightInfo")]
    public class FightInfoSO : ScriptableObject
    {
        [SerializeField] private string fightName;
        [SerializeField] private string fightType;
        [SerializeField] private string fightTier;
        [SerializeField] [TextArea] private string description;

        public string FightName => fightName;
        public string FightType => fightType;
        public string FightTier => fightTier;
        public string Description => description;
    }
}
