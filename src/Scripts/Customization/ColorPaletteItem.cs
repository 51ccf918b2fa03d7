/*
 * Forwards a click on a palette swatch to its ColorPaletteLayout, passing the swatch's material
 * and its palette index. The layout and index come from SetColorPaletteLayout, which must run
 * before the first click, while the button listener is attached in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class ColorPaletteItem : MonoBehaviour
    {
        [SerializeField] private Material _paletteMaterial; 
        
        private ColorPaletteLayout _layout;
        private Button _button;
        private int _paletteIndex;
        
        public Material PaletteMaterial => _paletteMaterial;

        private void Start()
        {
            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnClicked);
        }

        public void SetColorPaletteLayout(ColorPaletteLayout layout, int paletteIndex)
        {
            _layout = layout;
            _paletteIndex = paletteIndex;
        }

        public void OnClicked()
        {
            _layout.OnColorSelected(_paletteMaterial, _paletteIndex);
        }
    }
}
