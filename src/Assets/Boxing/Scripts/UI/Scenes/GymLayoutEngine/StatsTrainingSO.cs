/*
 * An editor-created asset for one stat workout: its workout kind, display name and picture, and
 * the attributes stored as its major increase, minor increase and minor decrease.
 */
using UnityEngine;

namespace wcbm
{
    [CreateAssetMenu(fileName = "Stats Training", menuName = "ScriptableObjects/StatsTraining")]
    public class StatsTrainingSO : ScriptableObject
    {
        public WorkoutType workout;
        public string trainingName;
        public Sprite trainingImage;
        public BoxerAttributes majorIncrease;
        public BoxerAttributes minorIncrease;
        public BoxerAttributes minorDecrease;
    }
}
