/*
 * Asset holding every commentator line and three minimum gaps between lines, with defaults of 5,
 * 15 and 120 seconds. The static accessors all read Instance. GetConditionDialogues filters the
 * lines by situation lazily, in asset order. The gaps are only exposed here for callers to apply.
 */
using System.Collections.Generic;
using System.Linq;
using NoxLibrary;
using UnityEngine;

namespace wcbm
{
    [CreateAssetMenu(fileName = "FightCommentatorDialoguesSO", menuName = "ScriptableObjects/Fight Commentator Dialogues")]
    public class FightCommentatorDialoguesSO : SingletonSO<FightCommentatorDialoguesSO>
    {
        [Tooltip("Seconds between any two lines.")]
        [SerializeField] private float minInterval_Any = 5f;
        [Tooltip("Seconds between two lines for the same situation.")]
        [SerializeField] private float minInterval_SameCondition = 15f;
        [Tooltip("Seconds before the same line can be said again.")]
        [SerializeField] private float minInterval_SameClip = 120f;
        [SerializeField] private FightCommentatorDialogue[] dialogues;

        public static float MinInterval_Any => Instance.minInterval_Any;

        public static float MinInterval_SameCondition => Instance.minInterval_SameCondition;

        public static float MinInterval_SameClip => Instance.minInterval_SameClip;

        public static IEnumerable<FightCommentatorDialogue> GetConditionDialogues(FightCommentatorDialogueCondition condition)
        {
            return Instance.dialogues.Where(dialogue => dialogue.Condition == condition);
        }
    }
}
