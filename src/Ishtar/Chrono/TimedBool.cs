using System.Diagnostics;

namespace Ishtar.Chrono
{
    /// <summary>
    /// Reads false until its duration has passed since Start or Restart, then true.
    /// </summary>
    public class TimedBool
    {
        private readonly Stopwatch m_watch = new Stopwatch();
        private long m_durationInMillisecond;

        public void Start(uint durationInMillisecond)
        {
            m_durationInMillisecond = durationInMillisecond;
            m_watch.Restart();
        }

        public void Restart()
        {
            m_watch.Restart();
        }

        public bool ToBool()
        {
            return m_watch.IsRunning && m_watch.ElapsedMilliseconds >= m_durationInMillisecond;
        }
    }
}
