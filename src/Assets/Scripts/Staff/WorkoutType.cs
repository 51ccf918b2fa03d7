/*
 * Workout kinds for a day of a boxer's schedule, from a rest day through the drills to
 * SkillTraining and FightDay. The daily event writes FightDay into the schedule of a boxer it
 * books for a fight.
 */
namespace wcbm
{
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
