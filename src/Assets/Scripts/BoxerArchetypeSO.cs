/*
 * Gives each archetype a cap for each of the seven boxer stats. An archetype's own share of an
 * attribute is divided by the highest share of that attribute among all the archetypes passed in,
 * and the result scales Boxer.MAX_STAT. Only the ratio between shares matters, so the archetype
 * with the largest share of an attribute always gets the full cap for it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace wcbm
{
    [CreateAssetMenu(fileName = "Boxer Archetype", menuName = "ScriptableObjects/BoxerArchetype")]
    public class BoxerArchetypeSO : ScriptableObject
    {
        /// <summary>
        /// These are relative weights, not stat values. Doubling every archetype's strength leaves
        /// every strength cap the same.
        /// </summary>
        public float strength;
        public float speed;
        public float accuracy;
        public float technique;
        public float endurance;
        public float blocking;
        public float footwork;

        [SerializeField] [TextArea] private string[] descriptions;
        [SerializeField] [TextArea] private string[] femaleDescriptions;

        public string[] Descriptions => descriptions;
        public string[] FemaleDescriptions => femaleDescriptions;

        /// <summary>
        /// The caps of the seven stats, Strength to Footwork.
        /// </summary>
        public IEnumerable<float> GetMaxStats(BoxerArchetypeSO[] archetypes)
        {
            // Walks the enum by incrementing it, so it yields every numeric value from Strength to
            // Footwork in that order. It is lazy, so the archetypes are read only when the result
            // is enumerated.
            for (var attribute = BoxerAttributes.Strength; attribute <= BoxerAttributes.Footwork; attribute++)
            {
                yield return GetMaxStat(archetypes, attribute);
            }
        }

        public float GetMaxStat(BoxerArchetypeSO[] archetypes, BoxerAttributes attribute)
        {
            // Max throws on an empty array, so at least one archetype must be passed.
            float highestShare = archetypes.Max(archetype => archetype.GetShare(attribute));
            // If no archetype has a positive share, the ratio below would divide by zero or a
            // negative, so the full cap is returned instead.
            if (highestShare <= 0)
            {
                return Boxer.MAX_STAT;
            }

            // Example: this share is 0.3 and the highest is 0.6, so the cap is half of MAX_STAT.
            return Boxer.MAX_STAT * GetShare(attribute) / highestShare;
        }

        private float GetShare(BoxerAttributes attribute)
        {
            switch (attribute)
            {
                case BoxerAttributes.Strength: return strength;
                case BoxerAttributes.Speed: return speed;
                case BoxerAttributes.Accuracy: return accuracy;
                case BoxerAttributes.Technique: return technique;
                case BoxerAttributes.Endurance: return endurance;
                case BoxerAttributes.Blocking: return blocking;
                case BoxerAttributes.Footwork: return footwork;
                // An attribute outside the seven has share 0, so its cap is 0 whenever some other
                // archetype has a positive share.
                default: return 0;
            }
        }
    }
}
