namespace wcbm
{
	/// <summary>
	/// A boxer's fighting style. The value indexes BoxersManager's archetype list, which is kept in this order.
	/// </summary>
	public enum BoxerArchetype
	{
		Acrobat,
		Defensive,
		Generic,
		GlassCannon,
		Hare,
		Juggernaut,
		Offensive,
		Tank,
		Tortoise
	}
}
