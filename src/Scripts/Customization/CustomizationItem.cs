/*
 * Drives one row of the customization menu: the row shows a body part's category and current
 * variant and lets the player step through variants. Setup binds the row to a CustomizationPart,
 * registers the row back on the part, subscribes to pointer events from SelectableHelper, and
 * hides the arrows when the part has nothing to cycle. OnChangeItem steps the part's variant and
 * refreshes the label through SetItemName. Pointer enter and click both report the row and its
 * stored index to the callback given by SetHighlightCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class CustomizationItem : MonoBehaviour
    {
        [SerializeField] private TMP_Text _categoryName;
        [SerializeField] private TMP_Text _itemName;
        [SerializeField] private GameObject[] _arrowObjs;
        [SerializeField] private GameObject[] _arrowInactiveObjs;
        [SerializeField] private GameObject _tempPointer;
        
        private CustomizationPart _customizationPart;

        private SelectableHelper selectableHelper;
        
        private int itemIndex = 0;
        private Action<CustomizationItem, int> onHighlighted;

        public IEnumerable<GameObject> ArrowObjs => _arrowObjs;

        public CustomizationPart CustomPart => _customizationPart;

        public void Setup(CustomizationPart part)
        {
            if(selectableHelper == null)
            {
                selectableHelper = GetComponent<SelectableHelper>();
            }
            
            selectableHelper.OnPointerEntered += PointerEntered;
            selectableHelper.OnPointerClicked += PointerEntered;
            
            _categoryName.text = LocalizationManager.RealtimeTextLocalization(part.BodyPartName);
            _customizationPart = part;
            part.SetCustomizationItem(this);
            SetItemName();

            // Arrows are hidden when the first variant has at most one sub-variant or the part is
            // not customizable; OnChangeItem applies the same test and ignores input in that case.
            if (part.CustomVariants[0].SubVariants.Length <= 1 || !part.IsCustomizable)
            {
                foreach (var arrow in _arrowObjs)
                {
                    arrow.SetActive(false);
                }
            }
        }

        public void OnChangeItem(int dir)
        {
            if(_customizationPart.CustomVariants[0].SubVariants.Length <= 1 || !_customizationPart.IsCustomizable) return;
            _customizationPart.ChangeVariant(dir);
            SetItemName();
        }

        public void SetItemName(bool isAuxiliary = false)
        {
            // Parts that are not required reserve index 0 for none, so their shown number is the
            // index itself, while required parts show index + 1. Example: a required part at index
            // 0 shows 1.
            var indexOffset = _customizationPart.NotRequired ? 0 : 1;

            // && binds tighter than ||, so None is shown for a non-required part at index 0, or
            // for any part whose current sprite is null.
            if (_customizationPart.CurrentVariantIndex == 0 && _customizationPart.NotRequired || _customizationPart.CurrentVariantSprite == null)
            {
                _itemName.text = _customizationPart.BodyPartName + " (None)";
                // Only the raw part name is replaced with its localized text, so a suffix such as
                // the number or None is kept.
                _itemName.text = _itemName.text.Replace(_customizationPart.BodyPartName, LocalizationManager.RealtimeTextLocalization(_customizationPart.BodyPartName));
            } else if (isAuxiliary || _customizationPart.BodyPartName.Contains("Detail"))
            {
                _itemName.text = _customizationPart.BodyPartName;
                _itemName.text = _itemName.text.Replace(_customizationPart.BodyPartName, LocalizationManager.RealtimeTextLocalization(_customizationPart.BodyPartName));
            } else if (_customizationPart.BoxerSpriteParts.Length > 1 || _customizationPart.CustomVariants[0].SubVariants.Length > 1)
            {
                _itemName.text = $"{_customizationPart.BodyPartName} {_customizationPart.CurrentVariantIndex + indexOffset}";
                _itemName.text = _itemName.text.Replace(_customizationPart.BodyPartName, LocalizationManager.RealtimeTextLocalization(_customizationPart.BodyPartName));
            }
            else
            {
                _itemName.text = _customizationPart.BodyPartName;
                _itemName.text = _itemName.text.Replace(_customizationPart.BodyPartName, LocalizationManager.RealtimeTextLocalization(_customizationPart.BodyPartName));
            }
        }

        public void SetPointer(bool enable)
        {
            _tempPointer.SetActive(enable);
        }

        public void SetHighlightCallback(Action<CustomizationItem, int> callback, int index = 0)
        {
            onHighlighted = callback;
            itemIndex = index;
        }

        private void PointerEntered()
        {
            onHighlighted?.Invoke(this, itemIndex);
        }

        public void BoxerNameSetup()
        {
            if(selectableHelper == null)
            {
                selectableHelper = GetComponent<SelectableHelper>();
            }
            
            selectableHelper.OnPointerClicked += PointerEntered;
            // Clearing the part means OnChangeItem and SetItemName, which dereference it, must not
            // be called on a row set up this way.
            _customizationPart = null;
        }
    }
}
