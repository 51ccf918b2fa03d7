/*
 * Describes a workout and the stats it raises strongly, raises slightly and lowers; it defaults to
 * a rest day.
 */
using Newtonsoft.Json;

namespace wcbm
{
	[System.Serializable]
	public class Training
	{
		public WorkoutType workout;
		public BoxerAttributes majorIncrease;
		public BoxerAttributes minorIncrease;
		public BoxerAttributes minorDecrease;

		public Training(WorkoutType workout = WorkoutType.RestDay) => this.workout = workout;
	}
}
