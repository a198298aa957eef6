using UnityEngine;

public class ByteArrayHolder : ScriptableObject
{
    public byte[] content;

    public ByteArrayHolder()
    {

    }
    /// <summary>
    /// Allocates length bytes and copies all of content to the front, so length 8 with 5 input
    /// bytes leaves 3 trailing zeros; a length below content.Length makes Array.Copy throw.
    /// </summary>
    public void SetByteArrayHolder(byte[] content, long length)
    {
        this.content = new byte[length];
        System.Array.Copy(content, 0, this.content, 0, content.Length);
    }
}

public class CsvElementHolder : ScriptableObject
{
    public string content;

    public CsvElementHolder()
    {

    }
    public void SetCsvElementHolder(string content)
    {
        // Stores the reference without copying or parsing.
        this.content = content;
    }
}
