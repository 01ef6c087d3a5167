/*
 * Encrypts and decrypts whole byte arrays with AES under the static key and IV, so output from
 * Encrypt comes back unchanged through Decrypt.
 */
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES encryption for the save files and sceneNames.dat. Decrypt reverses Encrypt.
/// </summary>
[System.Serializable]
public static class Security
{
    private static readonly byte[] key = Encoding.ASCII.GetBytes("Hx7qLm2VbT9wRc4ZpN8sKd3YfG6jAe5U");
    private static readonly byte[] iv = Encoding.ASCII.GetBytes("t3Qw8ZrM1kVp6XcB");

    public static byte[] Encrypt(byte[] data)
    {
        using (Aes aes = Aes.Create())
        using (ICryptoTransform encryptor = aes.CreateEncryptor(key, iv))
        {
            return encryptor.TransformFinalBlock(data, 0, data.Length);
        }
    }

    public static byte[] Decrypt(byte[] data)
    {
        using (Aes aes = Aes.Create())
        using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
        {
            // Decrypt strips the padding Encrypt added; data not made with this key and IV usually
            // throws CryptographicException here.
            return decryptor.TransformFinalBlock(data, 0, data.Length);
        }
    }
}
