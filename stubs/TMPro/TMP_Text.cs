// Stand-in for TMPro.TMP_Text (TextMeshPro): the text of a text component, kept as set; no mesh is built headless.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// ForceMeshUpdate does nothing; TextMeshPro rebuilds the mesh.
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? string.Empty;
        }

        public float fontSizeMax { get; set; } = 72f;

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        // No mesh headless: the text is already current.
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
        }
    }
}
