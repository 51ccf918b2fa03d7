using System;
using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// A facility's upgrades: for each rank (indexed by BoxerTier, Amateur first) the tier it brings,
    /// the price of upgrading to it and the facility's bonus at it; and the texts that describe the bonus.
    /// </summary>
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
