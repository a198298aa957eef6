/// <summary>
/// CRC-32 of the downloaded files (reflected polynomial 0xEDB88320, start and final xor
/// 0xFFFFFFFF), the same sum that the file lists on the asset server carry.
/// </summary>
public static class Crc32
{
    private static readonly uint[] s_table = _MakeTable();

    public static uint CountCrc(byte[] data)
    {
        uint crc = 0xFFFFFFFFu;
        foreach (byte b in data)
        {
            crc = s_table[(crc ^ b) & 0xFF] ^ (crc >> 8);
        }
        return crc ^ 0xFFFFFFFFu;
    }

    private static uint[] _MakeTable()
    {
        uint[] table = new uint[256];
        for (uint i = 0; i < 256; i++)
        {
            uint c = i;
            for (int k = 0; k < 8; k++)
            {
                c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            }
            table[i] = c;
        }
        return table;
    }
}
