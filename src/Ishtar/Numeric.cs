namespace Ishtar
{
    public static class Numeric
    {
        /// <summary>
        /// Serial-number order on a wrapping counter: lhs is less when it is behind rhs by less
        /// than half the range, so 0xFFFFFFFF is less than 1.
        /// </summary>
        public static bool IsCyclicLessThan(uint lhs, uint rhs)
        {
            return (int)(lhs - rhs) < 0;
        }
    }
}
