namespace BoardKings.Core
{
    public static class FloatExtensions
    {
        // whether the value lies between the two bounds, both included
        public static bool InBetween(this float value, float min, float max)
        {
            return value >= min && value <= max;
        }
    }
}
