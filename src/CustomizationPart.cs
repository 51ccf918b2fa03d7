/*
 * Holds one customizable piece of a boxer's look and keeps its sprite, material and linked parts
 * in step. ChangeVariant takes the variant chosen by the parent's index, or the first one, and
 * steps this part's index with wraparound or sets it directly. It then refreshes the sprite,
 * re-clamps children with a zero step, passes the same step to auxiliary parts, shows the matching
 * animatable sprite and applies the necklace material rule. SetMaterial records the palette index,
 * recolors this part unless it ignores its own color, and then pushes the material to
 * color-dependent parts and to the active animatable sprite. Drawing goes through a SpriteRenderer
 * when there is one, otherwise through a UI Image.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using NoxLibrary;

namespace wcbm
{
    /// <summary>
    /// Customization Part.
    /// Contains the information about the current state of part of Boxer (eg.: Boxer's Eyebrows, Mouth, Shoes, Shirt, Headgear, etc...)
    /// </summary>
    public class CustomizationPart : MonoBehaviour
    {
        [SerializeField] private bool _hideFromList;
        /// <summary>
        /// When set, SetMaterial leaves this part's own renderer alone, and GetMaterial returns the
        /// first color dependency's material if that array is set.
        /// </summary>
        [SerializeField] private bool _ignoreOwnColor;
        [SerializeField] private bool _isLooks;
        [SerializeField] private bool _isCustomizable = true;
        [SerializeField] private bool _notRequired;

        [Space] [SerializeField] private BoxerView _boxerView;
        [SerializeField] private BoxerPart _boxerPart;
        [SerializeField] private string _bodyPartName;
        /// <summary>
        /// The parent's CurrentVariantIndex selects which entry of CustomVariants this part uses.
        /// Without a parent, or with an index out of range, entry 0 is used.
        /// </summary>
        [SerializeField] private CustomizationPart _parentDependency;
        /// <summary>
        /// Children are re-run with ChangeVariant(0) after every change here, so each keeps its
        /// index but is re-clamped to the newly selected variant.
        /// </summary>
        [SerializeField] private CustomizationPart[] _childrenDependency;
        /// <summary>
        /// Auxiliary parts receive the same step and force flag as this part.
        /// </summary>
        [SerializeField] private CustomizationPart[] _auxiliaryParts;
        [SerializeField] private CustomizationPart[] _colorDependency;
        /// <summary>
        /// This array is indexed by _currentVariantIndex, and only the entry at that index is
        /// shown.
        /// </summary>
        [SerializeField] private BoxerAnimatableSprite[] _boxerSpriteParts;
        [SerializeField] private CustomizationVariantSO _customVariantSO;
        private int _currentVariantIndex;
        private SpriteRenderer _spriteRenderer;
        private Image _image;
        /// <summary>
        /// Stays false until Start runs, so the career-mode head rule doesn't apply before then.
        /// </summary>
        private bool isCareerMode;
        private CustomizationItem _customItem;
        
        public bool HideFromList => _hideFromList;
        public bool IsCustomizable => _isCustomizable;
        public bool IgnoreOwnColor => _ignoreOwnColor;
        public bool IsLooks => _isLooks;
        public bool NotRequired => _notRequired;
        public BoxerView BoxerView => _boxerView;
        public BoxerPart BoxerPart => _boxerPart;
        public string BodyPartName => _bodyPartName;
        public CustomizationPart ParentDependency => _parentDependency;
        public CustomizationPart[] ChildrenDependency => _childrenDependency;
        public CustomizationPart[] AuxiliaryParts => _auxiliaryParts;
        public CustomizationPart[] ColorDependency => _colorDependency;
        public BoxerAnimatableSprite[] BoxerSpriteParts => _boxerSpriteParts;
        public CustomizationVariantSO CustomVariantSO => _customVariantSO;
        public CustomizationVariant[] CustomVariants => _customVariantSO.CustomVariants;
        public Sprite CurrentVariantSprite { get; private set; }
        public int CurrentVariantIndex => _currentVariantIndex;
        public int PaletteIndex { get; private set; }
        /// <summary>
        /// The Image is fetched lazily because Awake assigns it only when no SpriteRenderer exists.
        /// This also covers access before Awake.
        /// </summary>
        public Image Image
        {
            get
            {
                if (_image == null)
                    _image = GetComponent<Image>();
                return _image;
            }
            private set => _image = value;
        }

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();

            if (_spriteRenderer == null)
                Image = GetComponent<Image>();
        }

        private void Start()
        {
            isCareerMode = GameData.GetGameMode() == GameMode.CareerMode;
        }

        public void SetCustomizationItem(CustomizationItem item)
        {
            _customItem = item;
        }

        public void ChangeVariant(int dir, bool force = false)
        {
            // For example, a parent index of 2 with three variants selects variant 2, while a
            // parent index of 5 falls back to variant 0.
            var curParentVariant = _customVariantSO.CustomVariants[_parentDependency != null &&
                                                                   _parentDependency.CurrentVariantIndex <
                                                                   _customVariantSO.CustomVariants.Length
                ? _parentDependency.CurrentVariantIndex
                : 0];
            
            // With force, dir is taken as the absolute index without wraparound. An out-of-range
            // value is caught in UpdateVariantSprite.
            if (force) _currentVariantIndex = dir;
            else
            {
                // In career mode the head's last sub-variant is left out of cycling. With five
                // sub-variants the index cycles 0 to 3: stepping +1 from 3 gives 0, and -1 from 0
                // gives 3.
                var subVariantsCount = _boxerPart == BoxerPart.Head && isCareerMode
                    ? curParentVariant.SubVariants.Length - 1
                    : curParentVariant.SubVariants.Length;

                _currentVariantIndex += dir;

                if (_currentVariantIndex >= subVariantsCount)
                    _currentVariantIndex = 0;
                else if (_currentVariantIndex < 0)
                    _currentVariantIndex = subVariantsCount - 1;
            }

            UpdateVariantSprite(curParentVariant);
            UpdateChildren();
            UpdateAuxiliary(dir, force);
            UpdateBoxerSprite();
            NecklaceSpecialCondition(curParentVariant);
        }

        private void UpdateVariantSprite(CustomizationVariant variant)
        {
            // When the index is out of range, only the index is reset to 0, and
            // CurrentVariantSprite keeps its previous value for this call.
            try
            {
                CurrentVariantSprite = variant.SubVariants[_currentVariantIndex];
            }
            catch (System.IndexOutOfRangeException _)
            {
                Debug.Log($"Error while Updating variant sprite: {BodyPartName} in {_currentVariantIndex}");
                _currentVariantIndex = 0;
            }

            if (_spriteRenderer != null)
            {
                _spriteRenderer.sprite = CurrentVariantSprite;
            }
            else
            {
                Image.sprite = CurrentVariantSprite;

                var color = Image.color;
                // A null sprite hides the Image by setting alpha 0, and any sprite makes it fully
                // opaque.
                color.a = CurrentVariantSprite == null ? 0 : 1;
                Image.color = color;
            }
        }

        private void UpdateChildren()
        {
            if (_childrenDependency != null)
                foreach (var customizationPart in _childrenDependency)
                    customizationPart.ChangeVariant(0);
        }

        private void UpdateAuxiliary(int dir, bool force = false)
        {
            if (_auxiliaryParts != null)
            {
                foreach (var customizationPart in _auxiliaryParts)
                {
                    customizationPart.ChangeVariant(dir, force);

                    if (customizationPart._customItem != null)
                        customizationPart._customItem.SetItemName(true);
                }
            }
        }

        private void UpdateBoxerSprite()
        {
            if (!HasBoxerSpriteParts())
                return;

            // All animatable sprites are deactivated first, so at most the one matching the
            // current index is shown.
            foreach (var part in _boxerSpriteParts)
                if (part != null)
                    part.gameObject.SetActive(false);

            BoxerAnimatableSprite curSpritePart = null;

            if (Mathn.IsIndexOf(_currentVariantIndex, _boxerSpriteParts))
                if (_boxerSpriteParts[_currentVariantIndex] != null)
                    curSpritePart = _boxerSpriteParts[_currentVariantIndex];

            if (curSpritePart == null)
                return;

            curSpritePart.SetIdlePose();

            // A part that ignores its own color leaves the animatable sprite's material as it is.
            if (_ignoreOwnColor == false)
                curSpritePart.SetMaterial(GetMaterial());

            curSpritePart.gameObject.SetActive(true);
        }

        private bool HasBoxerSpriteParts() => _boxerSpriteParts != null && _boxerSpriteParts.Length != 0;

        private void NecklaceSpecialCondition(CustomizationVariant variant)
        {
            // The necklace takes its material from the variant's PredefinedMaterials at the
            // current index and records palette index 0.
            if (_bodyPartName.Equals("Necklace"))
                SetMaterial(variant.PredefinedMaterials[_currentVariantIndex], 0);
        }

        public Material GetMaterial()
        {
            // Only when ignoring own color with dependencies set does the lookup go to the first
            // color dependency, which may itself recurse.
            if (!_ignoreOwnColor || _colorDependency == null)
            {
                return _spriteRenderer
                    ? _spriteRenderer.material
                    : Image.material;
            }

            return _colorDependency[0].GetMaterial();
        }

        public void SetMaterial(Material newMaterial, int paletteIndex, bool checkRecolorable = false)
        {
            // With checkRecolorable, a variant set that isn't recolorable leaves everything
            // unchanged, including PaletteIndex.
            if (checkRecolorable && !_customVariantSO.IsRecolorable) return;

            PaletteIndex = paletteIndex;

            if (!_ignoreOwnColor)
            {
                if (_spriteRenderer != null)
                    _spriteRenderer.material = newMaterial;
                else
                    Image.material = newMaterial;
            }
            // Color dependencies are recolored even when this part ignores its own color.
            if (_colorDependency != null)
            {
                foreach (var customizationPart in _colorDependency)
                    customizationPart.SetMaterial(newMaterial, paletteIndex);
            }

            if (HasBoxerSpriteParts() && !_ignoreOwnColor)
            {
                BoxerAnimatableSprite curSpritePart = null;

                if (Mathn.IsIndexOf(_currentVariantIndex, _boxerSpriteParts))
                    if (_boxerSpriteParts[_currentVariantIndex] != null)
                        curSpritePart = _boxerSpriteParts[_currentVariantIndex];

                if (curSpritePart != null)
                {
                    curSpritePart.SetMaterial(GetMaterial());
                }
            }
        }
    }
}
