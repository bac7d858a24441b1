// Stand-in for the AES helper library the sign-in code uses (outside code, not the maker's):
// AES in CBC mode with PKCS7 padding under the key and IV it is given, text as UTF-8.
using System;
using System.Security.Cryptography;
using System.Text;

namespace CsharpAes
{
    public class SimpleAes
    {
        private readonly byte[] key;
        private readonly byte[] iv;

        public SimpleAes(byte[] key, byte[] iv)
        {
            this.key = key;
            this.iv = iv;
        }

        public byte[] Encrypt(string plainText)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(key, iv))
            {
                byte[] data = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

    }
}
