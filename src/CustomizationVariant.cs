using System;
using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// One variant of a customization part: the sprites a boxer can pick among, and for parts whose colours
    /// come with the sprite (the necklace), the material that goes with each of them.
    /// </summary>
    [Serializable]
    public class CustomizationVariant
    {
        [SerializeField] private Sprite[] subVariants;
        /// <summary>
        /// One material per sprite in subVariants, for parts whose colours come with the sprite.
        /// </summary>
        [SerializeField] private Material[] predefinedMaterials;

        public Sprite[] SubVariants => subVariants;
        public Material[] PredefinedMaterials => predefinedMaterials;
    }
}
