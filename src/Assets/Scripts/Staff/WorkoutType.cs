namespace wcbm
{
	/// <summary>
	/// A day's training. RestDay is 0 (also "no stat"); the seven starting workouts follow in the order of the
	/// stats they train (see BoxerAttributes), then the workouts each of them unlocks, then the days given to
	/// a skill training week or a fight.
	/// </summary>
	public enum WorkoutType
	{
		RestDay,
		Weightlifting,
		Sprinting,
		TennisBallTraining,
		Swimming,
		Marathon,
		PunchStopper,
		LadderExercises,

		RoastingChestnutRetrieval,
		TirePulling,
		Cycling,
		ObstacleCourse,
		Archery,
		FlyCatching,
		SalmonHunt,
		Takigyo,
		OceanRun,
		GeneralCleaning,
		Catch,
		BattingCage,
		Firewalking,
		PunchPunchRevolution,

		SkillTraining,
		FightDay
	}
}
