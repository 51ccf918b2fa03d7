/*
 * Shows one of two colour palettes for a customization part, marks the palette entry matching the
 * part's current material as the stored input selection, and applies a picked colour back to the
 * part. At start, each item is bound to this layout together with its array index. A picked item
 * reports its material and index; these are written to the part before the recruitment controller
 * is told. Disabling the layout also reports back to that controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace wcbm
{
    public class ColorPaletteLayout : LayoutController
    {
        /// <summary>
        /// Casts the inherited controller field, so this is null when the layout is driven by any
        /// other kind of controller.
        /// </summary>
        public RecruitmentSceneController Controller { get { return controller as RecruitmentSceneController; } }

        [SerializeField]
        private GameObject generalPalette;
        [SerializeField]
        private GameObject skinPalette;
        [SerializeField]
        private ColorPaletteItem[] generalPaletteItems;
        [SerializeField]
        private ColorPaletteItem[] skinPaletteItems;
        private CustomizationPart _currentPart;
        private int _paletteIndex;

        protected override void Start()
        {
            base.Start();

            // Each item gets its index within its own array, so general and skin items share the
            // indices 0, 1, 2 and so on.
            for (int i = 0; i < generalPaletteItems.Length; i++)
            {
                generalPaletteItems[i].SetColorPaletteLayout(this, i);
            }

            for (int j = 0; j < skinPaletteItems.Length; j++)
            {
                skinPaletteItems[j].SetColorPaletteLayout(this, j);
            }
        }

        public void OnInit(CustomizationPart customizationPart)
        {
            _currentPart = customizationPart;

            generalPalette.SetActive(customizationPart.CustomVariantSO.IsGeneralColor);
            skinPalette.SetActive(!customizationPart.CustomVariantSO.IsGeneralColor);

            ColorPaletteItem[] paletteItems = customizationPart.CustomVariantSO.IsGeneralColor ? generalPaletteItems : skinPaletteItems;

            // Matches by substring, so a current material named "Red (Instance)" selects an item
            // whose material is "Red". The first match in array order wins.
            int index = Array.FindIndex(paletteItems, obj => customizationPart.GetMaterial().name.Contains(obj.PaletteMaterial.name));

            if (index == -1)
            {
                Debug.LogError("Did not find material index!");
                return;
            }

            ColorPaletteItem selectedItem = paletteItems[index];
            App.InputManager.StoreSelection(selectedItem.gameObject);
        }

        public void OnColorSelected(Material newMaterial, int paletteIndex)
        {
            _currentPart.SetMaterial(newMaterial, paletteIndex, false);
            Controller.OnChangedColor();
        }

        protected override void OnDisable()
        {
            Controller.OnDidntChangeColor();
        }
    }
}
