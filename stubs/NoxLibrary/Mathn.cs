// Stand-in for NoxLibrary.Mathn (NoxLibrary): small number helpers — clamping, bounds, rounding and mapping to and from a range.
using System;
using System.Collections;

namespace NoxLibrary
{
    public static class Mathn
    {
        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int AtLeast(int value, int min)
        {
            return value < min ? min : value;
        }

        public static float AtLeast(float value, float min)
        {
            return value < min ? min : value;
        }

        public static int AtMost(int value, int max)
        {
            return value > max ? max : value;
        }

        public static float AtMost(float value, float max)
        {
            return value > max ? max : value;
        }

        // True when min <= value < max, the bounds of an index into a run of max - min items.
        public static bool Within(int value, int min, int max)
        {
            return value >= min && value < max;
        }

        public static bool IsIndexOf(int index, ICollection collection)
        {
            return collection != null && index >= 0 && index < collection.Count;
        }

        public static int FloorToInt(float value)
        {
            return (int)Math.Floor(value);
        }

        public static int RoundToInt(float value)
        {
            return (int)Math.Round(value, MidpointRounding.ToEven);
        }

        // Where value sits between min and max, 0 at min and 1 at max.
        public static float ToRelative(float value, float min, float max)
        {
            return max == min ? 0f : (value - min) / (max - min);
        }

        // The value that sits at the fraction relative between min and max.
        public static float ToAbsolute(float relative, float min, float max)
        {
            return min + (max - min) * relative;
        }
    }
}
