using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// A gym workout: its name and picture, and the stats a day of it raises a lot, raises a little and lowers a little.
    /// </summary>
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
