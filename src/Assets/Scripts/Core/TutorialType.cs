namespace wcbm
{
	/// <summary>
	/// Every tutorial the game can show; the name is also the key under which its completion is saved.
	/// </summary>
	public enum TutorialType
	{
		GameModes,
		OfficeHub,
		TrainingSystem,
		StatTraining,
		StatTrainingUI,
		ClockingOut,
		ClockOutTillTuesday,
		Recruitment,
		RecruitmentAnother,
		Customization,
		StaffRecruitment,
		Roster,
		AfterRosterClosed,
		AccessingBooking,
		BookingFights,
		FightType,
		AfterBookingFriday,
		ClockOutThenParticipate,
		ClockOutSkipDays,
		Fights,
		FightSpeed,
		TacticsAndEndOfRound,
		PostMatch,
		SummaryReport,
		Clinic,
		Lounge,
		Facilities,
		Items,
		TrinketSystem,
		Records
	}
}
