using System;

namespace Ishtar
{
    /// <summary>
    /// A deadline on the local clock. The parameterless form is already expired.
    /// </summary>
    public class ExpiredTime
    {
        public ExpiredTime()
        {
            deadline = DateTime.MinValue;
        }

        public ExpiredTime(uint durationInMillisecond)
        {
            deadline = DateTime.Now.AddMilliseconds(durationInMillisecond);
        }

        public DateTime deadline { get; private set; }

        public bool IsExpired()
        {
            return DateTime.Now >= deadline;
        }
    }
}
