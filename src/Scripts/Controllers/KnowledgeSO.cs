/*
 * An asset for one knowledge entry: its category and item, a category name, a description, a
 * graphic, an animation and an isAnimated flag.
 */
using UnityEngine;

namespace wcbm
{
    [CreateAssetMenu(fileName = "Knowledge", menuName = "ScriptableObjects/Knowledge")]
    public class KnowledgeSO : ScriptableObject
    {
        public KnowledgeCategory category;
        public KnowledgeItem item;
        public string categoryName;
        [TextArea] public string description;
        public bool isAnimated;
        public Sprite graphic;
        public KnowledgeAnimation animation;
    }
}
