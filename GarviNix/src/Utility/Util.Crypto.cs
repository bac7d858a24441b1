using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using GarviNix.AppResource;

namespace GarviNix.Utility
{
    /// <summary>
    /// Stored secrets (passwords and keys in files and the registry), content exchanged with
    /// the servers, checksums and encodings. Stored secrets are AES-256-CBC with a random IV
    /// kept in front of the cipher text, all in Base64; every program of the product on a
    /// machine reads what another wrote.
    /// </summary>
    public partial class Util
    {
        /// <summary>
        /// Key of the stored secrets, derived from the product's settings folder name.
        /// </summary>
        private static byte[] m_StoreKey;
        private static string m_StoreKeyName;

        private static byte[] StoreKey
        {
            get
            {
                // Made again when the resources name another data folder (LoadResources).
                string name = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
                if (m_StoreKey == null || m_StoreKeyName != name)
                {
                    byte[] salt = Encoding.UTF8.GetBytes("GarviNix.Util.Store");
                    using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(name + "|secrets"), salt, 1000))
                    {
                        m_StoreKey = derive.GetBytes(32);
                    }
                    m_StoreKeyName = name;
                }
                return m_StoreKey;
            }
        }

        private static string StoreEncrypt(string plain)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = StoreKey;
                aes.GenerateIV();
                byte[] data = Encoding.UTF8.GetBytes(plain);
                using (ICryptoTransform enc = aes.CreateEncryptor())
                {
                    byte[] cipher = enc.TransformFinalBlock(data, 0, data.Length);
                    byte[] all = new byte[aes.IV.Length + cipher.Length];
                    Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
                    Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
                    return Convert.ToBase64String(all);
                }
            }
        }

        private static string StoreDecrypt(string stored)
        {
            byte[] all = Convert.FromBase64String(stored.Trim());
            using (Aes aes = Aes.Create())
            {
                aes.Key = StoreKey;
                byte[] iv = new byte[16];
                Buffer.BlockCopy(all, 0, iv, 0, 16);
                aes.IV = iv;
                using (ICryptoTransform dec = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(all, 16, all.Length - 16));
                }
            }
        }

        /// <summary>
        /// Encrypts a password or key for storing. Null or empty gives "".
        /// </summary>
        public static string EncryptPwd(string plain)
        {
            if (string.IsNullOrEmpty(plain))
            {
                return string.Empty;
            }
            return StoreEncrypt(plain);
        }

        /// <summary>
        /// Reverses EncryptPwd. Anything that is not such a value gives "".
        /// </summary>
        public static string DecryptPwd(string stored)
        {
            if (string.IsNullOrEmpty(stored))
            {
                return string.Empty;
            }
            try
            {
                return StoreDecrypt(stored);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The form in which a password or key is handed to the engine; DecryptPwd reverses it.
        /// </summary>
        public static string EncryptPrivateKey(string plain)
        {
            return EncryptPwd(plain);
        }

        /// <summary>
        /// Hides a value before it goes into a trace.
        /// </summary>
        public static string EncryptString(string plain)
        {
            return EncryptPwd(plain);
        }

        /// <summary>
        /// Content of the remote-management channels, encrypted as stored secrets are.
        /// </summary>
        public static string EncryptContent(string content)
        {
            return EncryptPwd(content);
        }

        /// <summary>
        /// Reverses EncryptContent; content that is not encrypted comes back unchanged.
        /// </summary>
        public static string DecryptContent(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }
            try
            {
                return StoreDecrypt(content);
            }
            catch
            {
                return content;
            }
        }

        /// <summary>
        /// VMware passwords are kept encrypted; the VMware tools need them plain. A value that is
        /// not encrypted is returned as it is.
        /// </summary>
        public string EncryptVmwarePassWord(string password)
        {
            string plain = DecryptPwd(password);
            return string.IsNullOrEmpty(plain) ? password : plain;
        }

        /// <summary>
        /// The key the product's web services share with it (16 bytes in UTF-8, so AES-128) for
        /// the credentials it sends them; the same value the sign-in's social login names.
        /// </summary>
        public static string GetAESKey()
        {
            return "PLACEHOLDER_KEY1";
        }

        /// <summary>
        /// AES-CBC with PKCS7 padding under the caller's key; the IV, given back in iv, is the
        /// key's first 16 bytes, so a server holding the key reads the cipher text (as Base64).
        /// </summary>
        public static string AESEncrypt(byte[] plain, byte[] key, out byte[] iv)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                iv = new byte[16];
                Array.Copy(key, iv, 16);
                aes.IV = iv;
                using (ICryptoTransform enc = aes.CreateEncryptor())
                {
                    return Convert.ToBase64String(enc.TransformFinalBlock(plain, 0, plain.Length));
                }
            }
        }

        /// <summary>
        /// Reverses AESEncrypt; the plain text is UTF-8.
        /// </summary>
        public static string AESDecrypt(byte[] cipher, byte[] key, byte[] iv)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.IV = iv;
                using (ICryptoTransform dec = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(cipher, 0, cipher.Length));
                }
            }
        }

        /// <summary>
        /// Lower-case hex MD5 of the UTF-8 text; "" for null.
        /// </summary>
        public static string CreateChecksumForString(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// The text in Base64 of its UTF-8 bytes.
        /// </summary>
        public static string GetEncodedString(string text)
        {
            return ConvertToBase64(text);
        }

        public static string ConvertToBase64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        public static string ConvertFromBase64(string base64)
        {
            if (string.IsNullOrEmpty(base64))
            {
                return string.Empty;
            }
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        /// <summary>
        /// Base64 that can stand in a URL path: '+' and '/' become '-' and '_', no padding.
        /// </summary>
        public static string ConvertToBase64forWebsockURL(string text)
        {
            return ConvertToBase64(text).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// GZip of the UTF-8 text, as Base64.
        /// </summary>
        public static string CompressString(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress, true))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// Reverses CompressString.
        /// </summary>
        public static string DecompressString(string compressed)
        {
            using (MemoryStream input = new MemoryStream(Convert.FromBase64String(compressed)))
            using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Reverses CompressString into text; false (text unchanged) when the input is not
        /// compressed data.
        /// </summary>
        public static bool DecompressString(string compressed, ref string text)
        {
            try
            {
                text = DecompressString(compressed);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Shows only the first and last character of a value for traces ("secret" gives
        /// "s****t"); nVisible other than 0 keeps that many characters at the start.
        /// </summary>
        public string GetMaskedString(string value, int nVisible)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            if (nVisible > 0)
            {
                return value.Length <= nVisible ? value : value.Substring(0, nVisible) + new string('*', value.Length - nVisible);
            }
            if (value.Length <= 2)
            {
                return new string('*', value.Length);
            }
            return value[0] + new string('*', value.Length - 2) + value[value.Length - 1];
        }

        public string GetMaskedString(string value)
        {
            return GetMaskedString(value, 0);
        }

        private static string PvtKeyFileName(string userName)
        {
            string name = ResourceDictionary.Resources.GetResource("PvtKeyFile");
            return string.IsNullOrEmpty(name) ? "pvtkey.txt" : name;
        }

        /// <summary>
        /// The account's private key: the key file in its folder, else the "&lt;user&gt;encw"
        /// registry value (current user, then machine), decrypted. Stays empty when none is
        /// stored.
        /// </summary>
        public bool GetPvtKey(string userName, ref string pvtKey)
        {
            string stored = string.Empty;
            Read_File(APPDATA_PATH + IBCOMMON + "\\" + userName.Trim() + "\\", PvtKeyFileName(userName), ref stored);
            string key = DecryptPwd(stored);
            if (string.IsNullOrEmpty(key))
            {
                object value = ReadFromRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, userName.Trim() + "encw")
                    ?? ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, userName.Trim() + "encw");
                key = value == null ? string.Empty : DecryptPwd(value.ToString());
            }
            pvtKey = key;
            return !string.IsNullOrEmpty(key);
        }

        /// <summary>
        /// The account's stored password (&lt;user&gt;.txt in its folder) and private key, plain;
        /// with bEncrypted both stay in their stored, encrypted form.
        /// </summary>
        public bool ReadEvsEncPswdPvtKey(string userName, bool bEncrypted, ref string password, ref string pvtKey)
        {
            string stored = string.Empty;
            Read_File(APPDATA_PATH + IBCOMMON + "\\" + userName.Trim() + "\\", userName.Trim() + ".txt", Encoding.Unicode, ref stored);
            string key = string.Empty;
            GetPvtKey(userName, ref key);
            password = bEncrypted ? stored.Trim() : DecryptPwd(stored);
            pvtKey = bEncrypted ? EncryptPwd(key) : key;
            return !string.IsNullOrEmpty(password);
        }

        /// <summary>
        /// True when the password given is the one stored for the account.
        /// </summary>
        public bool VerifyLoginIni(string userName, string password)
        {
            string stored = string.Empty;
            string key = string.Empty;
            ReadEvsEncPswdPvtKey(userName, false, ref stored, ref key);
            return !string.IsNullOrEmpty(stored) && stored == password;
        }

        /// <summary>
        /// True when this account logged in here before: the "&lt;user&gt;_chk" file written at
        /// login holds the checksum of the account name.
        /// </summary>
        public bool CheckForFileChecksum_Login(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return false;
            }
            string stored = string.Empty;
            if (!Read_File(APPDATA_PATH + IBCOMMON + "\\" + userName.Trim() + "\\", userName.Trim() + "_chk", Encoding.ASCII, ref stored))
            {
                return false;
            }
            return stored.Trim() == CreateChecksumForString(GetEncodedString(userName.Trim().ToLowerInvariant()));
        }

        /// <summary>
        /// The sign-in token kept in the common settings (TOKEN); bDecrypt reads it as an
        /// encrypted value.
        /// </summary>
        public string GetToken(bool bDecrypt)
        {
            string token = string.Empty;
            ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "TOKEN", ref token);
            return bDecrypt ? DecryptPwd(token) : token;
        }

        private string VMCredentialFile
        {
            get { return APPDATA_PATH + IBCOMMON + "\\"; }
        }

        /// <summary>
        /// Adds a line of saved VMware logins to VMCredentials.ini, or empties it (bClear).
        /// </summary>
        public bool Write_VMCredential(string data, bool bClear)
        {
            if (bClear)
            {
                return WriteFile(VMCredentialFile, "VMCredentials.ini", string.Empty, Encoding.UTF8, false);
            }
            return WriteFile(VMCredentialFile, "VMCredentials.ini", data + Environment.NewLine, Encoding.UTF8, true);
        }

        public string Read_VMCredential()
        {
            string data = string.Empty;
            Read_File(VMCredentialFile, "VMCredentials.ini", ref data);
            return data;
        }
    }
}
