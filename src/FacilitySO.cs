/*
 * Data asset for a facility: a bonus title, an effect text, and per rank a tier, a cost and a
 * point gain.
 */
using System;
using UnityEngine;

namespace wcbm
{
    [CreateAssetMenu(fileName = "Facility", menuName = "ScriptableObjects/Facility")]
    public class FacilitySO : ScriptableObject
    {
        public string facilityBonusTitle;
        public string effectDescription;
        public FacilityRank[] facilityRank;

        [Serializable]
        public class FacilityRank
        {
            public BoxerTier tier;
            public int cost;
            public float pointGain;
        }
    }
}
