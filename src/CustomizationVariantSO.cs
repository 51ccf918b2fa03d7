using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// The variants of one boxer part (one list per variant of the part it depends on; a part that depends
    /// on no other part has one), and how the part is coloured: from the general palette or the skin palette,
    /// and whether the player may recolour it.
    /// </summary>
    [CreateAssetMenu(fileName = "Customization Variant", menuName = "ScriptableObjects/CustomizationVariant")]
    public class CustomizationVariantSO : ScriptableObject
    {
        [SerializeField] private BoxerPart boxerBodyPart;
        /// <summary>
        /// One entry per variant of the part this depends on, or a single entry when
        /// hasPartDependency is false.
        /// </summary>
        [SerializeField] private CustomizationVariant[] customVariants;
        /// <summary>
        /// True uses the general palette, false the skin palette. Whether the player may change it
        /// is isRecolorable.
        /// </summary>
        [SerializeField] private bool isGeneralColor;
        [SerializeField] private bool isRecolorable;
        [SerializeField] private bool hasPartDependency;

        public BoxerPart BoxerBodyPart => boxerBodyPart;
        public CustomizationVariant[] CustomVariants => customVariants;
        public bool IsGeneralColor => isGeneralColor;
        public bool IsRecolorable => isRecolorable;
        public bool HasPartDependency => hasPartDependency;
    }
}
