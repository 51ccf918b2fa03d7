/*
 * An asset of read-only display text for a fight: its name and description, plus its type and tier
 * stored as plain strings rather than the FightType enum.
 */
using UnityEngine;

namespace wcbm
{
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
