/*
 * The four trinket rarity grades. TrinketTextSO picks a trinket's text by matching this value.
 */
namespace wcbm
{
	public enum TrinketRarity
	{
		Common,
		Refined,
		Superior,
		Masterwork
	}
}
