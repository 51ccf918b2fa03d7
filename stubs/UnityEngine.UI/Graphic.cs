// Stand-in for UnityEngine.UI.Graphic: a UI element that draws nothing headless; keeps its colour and material.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;

        private Color m_Color = Color.white;
        private Material m_Material;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        /// <summary>
        /// A new blank material that has only the name; Unity's default carries the UI shader.
        /// </summary>
        public static Material defaultGraphicMaterial => s_DefaultUI != null ? s_DefaultUI : s_DefaultUI = new Material { name = "Default UI Material" };

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultGraphicMaterial;
            set => m_Material = value;
        }

        public RectTransform rectTransform => transform as RectTransform;
    }
}
