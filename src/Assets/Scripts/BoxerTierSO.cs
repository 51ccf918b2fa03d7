using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// The total of a boxer's seven stats at each tier: what a generated boxer of that tier gets,
    /// and the most a boxer of that tier has when judged by its stats.
    /// </summary>
    [CreateAssetMenu(fileName = "Boxer Tier", menuName = "ScriptableObjects/BoxerTier")]
    public class BoxerTierSO : ScriptableObject
    {
        public int amateurTier;
        public int noviceTier;
        public int bronzeTier;
        public int silverTier;
        public int goldTier;
        public int worldClassTier;
    }
}
