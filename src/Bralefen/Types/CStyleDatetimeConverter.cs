using System;

namespace Bralefen.Types
{
    /// <summary>
    /// C time_t (seconds since 1970-01-01 UTC, 32 bits) to and from local DateTime.
    /// </summary>
    public static class CStyleDatetimeConverter
    {
        public static DateTime ConvertCStyleTicksToCShapDatetime(int ticks)
        {
            return DateTimeOffset.FromUnixTimeSeconds(ticks).LocalDateTime;
        }

        public static int ConvertCShapDatetimeToCStyleTicks(DateTime value)
        {
            return (int)((value.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond);
        }
    }
}
