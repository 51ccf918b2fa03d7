// Stand-in for NoxLibrary.MegaFormulas (NoxLibrary): progression curves for stats.
namespace NoxLibrary
{
    public static class MegaFormulas
    {
        // The result for value on a progression through (minValue, minResult), (midValue, midResult) and (maxValue, maxResult),
        // straight between those points and held at the ends outside them.
        public static float OverallProgression(float value, float minResult, float maxResult, float minValue, float maxValue, float midValue, float midResult)
        {
            if (value <= minValue)
            {
                return minResult;
            }
            if (value >= maxValue)
            {
                return maxResult;
            }
            if (value <= midValue)
            {
                return Mathn.ToAbsolute(Mathn.ToRelative(value, minValue, midValue), minResult, midResult);
            }
            return Mathn.ToAbsolute(Mathn.ToRelative(value, midValue, maxValue), midResult, maxResult);
        }
    }
}
