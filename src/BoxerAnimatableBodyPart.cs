/*
 * Inspector data for one customizable body part: its BoxerPart, the sprite object for each
 * variant, and optional parts whose chosen variant or color it copies. FightBoxerAnimator reads
 * these links and writes PartIndex and ColorIndex at runtime.
 */
using DG.Tweening;
using UnityEngine;

namespace wcbm
{
    public class BoxerAnimatableBodyPart : MonoBehaviour
    {
        [SerializeField] private BoxerPart boxerPart;
        [SerializeField] private BoxerAnimatableBodyPart colorDependency;
        [SerializeField] private BoxerAnimatableBodyPart partDependency;
        [SerializeField] private bool _isGeneralColor;
        [SerializeField] private bool ignoreColor;

        [SerializeField] private BoxerAnimatableSprite[] variants;

        public BoxerPart BoxerPart => boxerPart;

        public BoxerAnimatableBodyPart ColorDependency => colorDependency;

        public BoxerAnimatableBodyPart PartDependency => partDependency;

        public bool IsGeneralColor => _isGeneralColor;

        public bool IgnoreColor => ignoreColor;

        public BoxerAnimatableSprite[] Variants => variants;

        /// <summary>
        /// Written when a customization is applied, so parts that name this one as a dependency
        /// read the current choice.
        /// </summary>
        public int PartIndex { get; set; }

        public int ColorIndex { get; set; }


    }
}
