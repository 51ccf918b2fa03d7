namespace wcbm
{
	/// <summary>
	/// A boxer's (and a facility's) rank, from Amateur (0) to World Class (5); the value is also the step on that ladder
	/// (max reputation 25 + 15 per tier, facility upgrade index, opponent tier arithmetic).
	/// Unranked is a boxer with no rank yet. The other names are other names for the same ranks:
	/// Tomato and None for the lowest rank, Legend for Gold (the least a Qualifier opponent is),
	/// Dreamchaser for World Class (the least a Championship opponent is, the most a challenger is).
	/// </summary>
	public enum BoxerTier
	{
		Unranked = -1,
		Amateur,
		Novice,
		Bronze,
		Silver,
		Gold,
		WorldClass,

		Tomato = Amateur,
		None = Amateur,
		Legend = Gold,
		Dreamchaser = WorldClass
	}
}
