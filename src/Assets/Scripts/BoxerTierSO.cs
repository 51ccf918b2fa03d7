/*
 * An asset holding six integers, one for each tier from amateur through world class.
 */
using UnityEngine;

namespace wcbm
{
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
