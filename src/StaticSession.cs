/// <summary>
/// Derives a 32-character hex code from the current time period and two secret tables, and
/// validates a code by recomputing it for the previous, current and next period. GenCode divides
/// the Unix timestamp by nPeriodSecs to get a seed and steps it through a linear congruential
/// generator eight times. Each step is mixed into two check bytes through table lookups and appends
/// four hex digits. Both sides must hold the same tables and period for codes to match.
/// </summary>
public class StaticSession
{
    /// <summary>
    /// Length of one period in seconds; every timestamp in a period gives the same code, e.g. 7200
    /// to 10799 all use seed 2.
    /// </summary>
    static uint nPeriodSecs = 3600;
    // 128-byte secret table, placeholder
    static byte[] abtSecretA = new byte[128];
    // 128-byte secret table, placeholder
    static byte[] abtSecretB = new byte[128];

    public static string GenCode()
    {
        // Seconds since the Unix epoch in UTC, truncated to uint.
        return GenCode((uint)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds);
    }

    public static string GenCode(uint nTimeStamp)
    {
        char[] charArray = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
        string cSessionCode = string.Empty;
        uint nSeed = nTimeStamp / nPeriodSecs;
        byte bCheckA = 0;
        byte bCheckB = 0;
        for (int i = 0; i < 8; i++)
        {
            // LCG
            nSeed = (uint)((nSeed * 6364136223846793005UL + 1442695040888963407UL) >> 32);
            // 查表並使用每次移位後的一個rand確定下一次的移格駑
            bCheckA ^= (byte)(abtSecretA[nSeed & 0x7F] ^ (nSeed >> 8));
            // Masking with 0x7F keeps each index inside the 128-entry tables, and the shifts feed
            // different bytes of the seed into each check byte.
            bCheckB ^= (byte)(abtSecretA[(nSeed >> 16) & 0x7F] ^ (nSeed >> 24));

            // The check bytes carry over between rounds, so each group of digits depends on all
            // earlier steps.
            bCheckA ^= abtSecretB[bCheckB & 0x7F];
            bCheckB ^= abtSecretB[bCheckA & 0x7F];

            // Each byte is written low nibble first: 0x3C appends C and then 3.
            cSessionCode += charArray[bCheckA & 0x0F];
            cSessionCode += charArray[((bCheckA & 0xF0) >> 4) & 0x0F];
            cSessionCode += charArray[bCheckB & 0x0F];
            cSessionCode += charArray[((bCheckB & 0xF0) >> 4) & 0x0F];
        }

        return cSessionCode;
    }

    public static bool CheckCode(string sSessionCode)
    {
        return CheckCode((uint)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds, sSessionCode);
    }

    public static bool CheckCode(uint nTimeStamp, string sSessionCode)
    {
        UnityEngine.Debug.Log(" nTimeStamp ! " + nTimeStamp);
        // A code made in period p is accepted during periods p-1, p and p+1, so it passes for up
        // to three hours.
        return GenCode(nTimeStamp - nPeriodSecs) == sSessionCode || GenCode(nTimeStamp) == sSessionCode || GenCode(nTimeStamp + nPeriodSecs) == sSessionCode;
    }
}
