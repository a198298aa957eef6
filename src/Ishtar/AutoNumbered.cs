using System.Threading;

namespace Ishtar
{
    /// <summary>
    /// Every instance takes the next number of its own type T, starting at 1; 0 is never handed
    /// out, so it can mean "no number".
    /// </summary>
    public abstract class AutoNumbered<T>
    {
        private static int s_lastNumber;
        private readonly uint m_number;

        protected AutoNumbered()
        {
            uint number;
            do
            {
                number = (uint)Interlocked.Increment(ref s_lastNumber);
            } while (0 == number);
            m_number = number;
        }

        public uint GetObjectNumber()
        {
            return m_number;
        }
    }
}
