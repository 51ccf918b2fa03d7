// Stand-in for UnityEngine.Random: a seedable System.Random behind Unity's static calls.
namespace UnityEngine
{
    public static class Random
    {
        private const int Steps = 1 << 24;

        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // Between 0 and 1, both ends included.
        public static float value => generator.Next(0, Steps + 1) / (float)Steps;

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // Upper end excluded; when the ends are swapped the range runs the other way.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            if (minInclusive < maxExclusive)
            {
                return generator.Next(minInclusive, maxExclusive);
            }
            return generator.Next(maxExclusive + 1, minInclusive + 1);
        }
    }
}
