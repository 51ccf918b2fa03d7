namespace wcbm
{
	/// <summary>
	/// Outcome of a match, seen from the player's boxer. None while the match is still going on.
	/// </summary>
	public enum FightResult
	{
		None,
		Winner,
		Loser,
		Draw
	}
}
