namespace wcbm
{
	/// <summary>
	/// A trinket's rarity, lowest first; the value plus one is its number of stars.
	/// </summary>
	public enum TrinketRarity
	{
		Common,
		Refined,
		Superior,
		Masterwork
	}
}
