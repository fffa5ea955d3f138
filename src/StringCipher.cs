using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Decrypts a text that the game's server encrypted with the pass phrase it shares with the game:
/// Base64 of a 16-byte IV followed by the AES-CBC cipher text, the key being the SHA-256 of the
/// pass phrase.
/// </summary>
public class StringCipher
{
    public static string passPhrase = string.Empty;

    public static string Decrypt(string cipherText)
    {
        byte[] data = Convert.FromBase64String(cipherText);
        using (Aes aes = Aes.Create())
        {
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(passPhrase));
            return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
        }
    }
}
