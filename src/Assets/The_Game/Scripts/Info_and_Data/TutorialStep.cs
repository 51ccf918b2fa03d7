/*
 * Serializable data for one tutorial step, set in the inspector: its type, title and long
 * description, exposed to code only through getters.
 */
using System;
using UnityEngine;

namespace wcbm
{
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
