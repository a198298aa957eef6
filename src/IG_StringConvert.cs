using System.Text;

/// <summary>
/// Text to bytes and back for the info and list files that are stored compressed (UTF-8).
/// </summary>
public static class IG_StringConvert
{
    public static string GetString(byte[] data)
    {
        return Encoding.UTF8.GetString(data);
    }

    public static byte[] GetBytes(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }
}
