using System;
using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// Looks of a story character boxer: head part, hair, colors and portrait, looked up by name.
    /// </summary>
    [Serializable]
    public struct ScenarioCustomBoxer
    {
        public string boxerName;
        public int boxerCustomPartIndex;
        public int hairIndex;
        public int boxerSkinColorIndex;
        public int gloveColorIndex;
        public int trunksColorIndex;
        public int bootsColorIndex;
        public Sprite boxerPortraitSprite;
        [TextArea] public string boxerDescription;
    }
}
