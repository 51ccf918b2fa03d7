/*
 * Plain data holder pairing a boxer's name with a workout name and its WorkoutType, all filled by
 * the constructor.
 */
namespace wcbm
{
    public class UnlockedTraining
    {
        public string boxerName;
        public string workoutName;
        public WorkoutType workoutType;

        public UnlockedTraining(string boxerName, string workoutName, WorkoutType workoutType)
        {
            this.boxerName = boxerName;
            this.workoutName = workoutName;
            this.workoutType = workoutType;
        }
    }
}
