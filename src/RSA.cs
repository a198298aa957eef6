/*
 * Static RSA helpers built on RSACryptoServiceProvider, with keys exchanged as XML strings.
 * Generator creates a key pair. RSAEncrypt encrypts a string's UTF-16 bytes with a public key and
 * returns Base64, and RSADecrypt reverses that with the private key. Both sides must use the same
 * text encoding for the round trip to hold.
 */
using System.Text;
using System.Security.Cryptography;

public static class RSA
{
	/// <summary>
	/// Public key in the XML form that FromXmlString reads; pass it to RSAEncrypt.
	/// </summary>
	public static string LOBBY_RSA_PUBLICKEY = "<RSAKeyValue><Modulus>wnwidBiEsU6DOznX6rYz2ZarRCv/UE3jBr/kH45s1UoOiizNS3ULv46zL8+BQF0qPvggEEgR72gybD5HyH2ioyTp/7y5p+MzLryYX1C9IYUVGsfOj6J3Zg/UDW8WgZ/kjrVLVKiFo/lZX4sugedYvCz5CQpDQWZ5VnfRky3Zoqy2C2QvYp4iTVUevnPyVt+oH+PvcSb9IL9kNQyHz/SQ5PrnzqjvEaE4TY1k2MYnyGllCFnxtmuYsqzWcyZ/sExYcCSSTVXSahYQ2OWVDARMw/zwRaqfrGw0RoTXygAa5Uo43R8V60jO7hOOGKbBzcNWSjfE38W/i43/7bzitph7mw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
	public static string LOBBY_RSA_PRIVATECKEY = "<RSAKeyValue>RSA_PRIVATE_KEY_PLACEHOLDER</RSAKeyValue>";


	public static void Generator(out string PrivateKey, out string PublicKey, int KeySize)
	{
		// Sizes under 512 bits fall back to 2048; for example, KeySize 256 yields a 2048-bit pair.
		if (KeySize < 512)
		{
			KeySize = 2048;
		}
		RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider(KeySize);
		PrivateKey = rsaProvider.ToXmlString(true);
		PublicKey = rsaProvider.ToXmlString(false);
	}

    //  PublicKey 加密 
    public static string RSAEncrypt(string PublicKey, string encryptstring)
    {
        CspParameters param = new CspParameters();
        // The 2048 given here is replaced by the size of the key loaded with FromXmlString.
        RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider(2048, param);
        rsaProvider.FromXmlString(PublicKey);

        byte[] encryptbyte = new UnicodeEncoding().GetBytes(encryptstring);
        // false selects PKCS#1 v1.5 padding, which limits the input: a 2048-bit key takes at most
        // 245 bytes, or 122 UTF-16 characters.
        byte[] returnbyte = rsaProvider.Encrypt(encryptbyte, false);

        string Base64Str = System.Convert.ToBase64String(returnbyte);
        return Base64Str;
    }

    //  PrivateKey 解密 
    public static string RSADecrypt(string PrivateKey, string decryptstring)
    {
        CspParameters param = new CspParameters();
        RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider(2048, param);
        rsaProvider.FromXmlString(PrivateKey);

        byte[] decryptbyte = System.Convert.FromBase64String(decryptstring);
        // Throws a CryptographicException when the data was not encrypted with the matching public
        // key.
        byte[] returnbyte = rsaProvider.Decrypt(decryptbyte, false);

        string decryptionString = new UnicodeEncoding().GetString(returnbyte);
        return decryptionString;
    }
}
