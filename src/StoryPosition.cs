using System;
using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// Where a story boxer's custom portrait sits in the fight portraits, full and masked.
    /// </summary>
    [Serializable]
    public class StoryPosition
    {
        /// <summary>
        /// Boxer name(s) this position applies to.
        /// </summary>
        public string boxerName;
        public Vector3 position;
        /// <summary>
        /// Scales default to one so an entry that sets only positions keeps the portrait at natural
        /// size.
        /// </summary>
        public Vector3 scale = Vector3.one;
        public Vector3 maskedPosition;
        public Vector3 maskedScale = Vector3.one;
    }
}
