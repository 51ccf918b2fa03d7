namespace wcbm
{
	/// <summary>
	/// A boxer's stats. None is "no stat"; the stats follow from 1 in the order the gym's stat panel lists them
	/// (an innate bonus or penalty stat is stored as this number).
	/// </summary>
	public enum BoxerAttributes
	{
		None,
		Strength,
		Speed,
		Accuracy,
		Technique,
		Endurance,
		Blocking,
		Footwork
	}
}
