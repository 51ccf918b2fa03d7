using System;
using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// One tutorial panel: which tutorial it is, and the title and text it shows (localization keys).
    /// </summary>
    [Serializable]
    public class TutorialStep
    {
        [SerializeField] private TutorialType tutorialType;
        [SerializeField] private string tutorialTitle;
        [SerializeField] [TextArea] private string tutorialDescription;

        public TutorialType TutorialType => tutorialType;
        public string TutorialTitle => tutorialTitle;
        public string TutorialDescription => tutorialDescription;
    }
}
