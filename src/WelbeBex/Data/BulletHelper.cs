/*
 * Packs four small numbers into one decimal int and unpacks them again: Code places them at fixed
 * powers of ten, and Decode reads them back digit by digit through getDigit.
 */
using System;

namespace WelbeBex.Data {
  public class BulletHelper {

    public static int Code(int playerID, int cannonType, int bulletType, int sid)
    {
      return playerID * (int)Math.Pow(10.0, 8.0) + cannonType * (int)Math.Pow(10.0, 6.0) + bulletType * (int)Math.Pow(10.0, 4.0) + sid;
    }

    /// <summary>
    /// Player is read from digit 8 alone, cannon from digits 7-6, bullet from 5-4 and SID from 3-0,
    /// so only values up to 9, 99, 99 and 9999 come back unchanged; for example, Code(2, 3, 15, 42)
    /// = 203150042 decodes to {2, 3, 15, 42}.
    /// </summary>
    public static int[] Decode(int bulletCode)
    {
      int[] numArray = new int[4];
      numArray[0] = BulletHelper.getDigit(bulletCode, 8);
      numArray[1] = BulletHelper.getDigit(bulletCode, 7) * 10 + BulletHelper.getDigit(bulletCode, 6);
      numArray[2] = BulletHelper.getDigit(bulletCode, 5) * 10 + BulletHelper.getDigit(bulletCode, 4);
      numArray[3] = BulletHelper.getDigit(bulletCode, 3) * 1000 + BulletHelper.getDigit(bulletCode, 2) * 100 + BulletHelper.getDigit(bulletCode, 1) * 10 + BulletHelper.getDigit(bulletCode, 0);
      return numArray;
    }

    /// <summary>
    /// Digits are counted from 0 at the ones place: 203150042 / 10^4 = 20315.0042, % 10 = 5.0042,
    /// which truncates to 5.
    /// </summary>
    private static int getDigit(int value, int n)
    {
      return (int)((double)value / Math.Pow(10.0, (double)n) % 10.0);
    }
  }
}
