using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AgentDynamicSetup
{
    /// <summary>
    /// AES with a key and IV derived from a pass phrase and salt; the text travels as Base64.
    /// </summary>
    public static class Encryption
    {
        public static string Encrypt(string text, string passPhrase, string salt)
        {
            using (Aes aes = CreateAes(passPhrase, salt))
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    cs.Write(plain, 0, plain.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static string Decrypt(string cipherText, string passPhrase, string salt)
        {
            using (Aes aes = CreateAes(passPhrase, salt))
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    byte[] cipher = Convert.FromBase64String(cipherText);
                    cs.Write(cipher, 0, cipher.Length);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        private static Aes CreateAes(string passPhrase, string salt)
        {
            Rfc2898DeriveBytes keyBytes = new Rfc2898DeriveBytes(passPhrase, Encoding.UTF8.GetBytes(salt), 1000);
            Aes aes = Aes.Create();
            aes.Key = keyBytes.GetBytes(32);
            aes.IV = keyBytes.GetBytes(16);
            return aes;
        }
    }
}
