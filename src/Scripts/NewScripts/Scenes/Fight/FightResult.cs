/*
 * Possible fight outcomes: none yet, winner, loser or draw.
 */
namespace wcbm
{
	public enum FightResult
	{
		None,
		Winner,
		Loser,
		Draw
	}
}
