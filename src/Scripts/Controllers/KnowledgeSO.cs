using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// One entry of the knowledge dictionary: its page, its title and text (localization keys), and a picture or a boxer animation.
    /// </summary>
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
