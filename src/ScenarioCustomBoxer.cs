/*
 * Serializable preset for a scenario boxer: a name, a description, a portrait, and indices
 * choosing the custom part, the hair and the colours.
 */
using System;
using UnityEngine;

namespace wcbm
{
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
