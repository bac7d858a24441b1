using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace GarviNix.Utility
{
    /// <summary>
    /// The Util conversions in the extension form the remote-management code calls them in.
    /// </summary>
    public static class UtilExtensions
    {
        public static string ConvertToBase64(this string text)
        {
            return Util.ConvertToBase64(text);
        }

        public static string CompressString(this string text)
        {
            return Util.CompressString(text);
        }

        public static string EncryptContent(this string content)
        {
            return Util.EncryptContent(content);
        }

        /// <summary>
        /// Util.AESEncrypt under key; the IV given in iv, or a new one given back there.
        /// </summary>
        public static string AESEncrypt(this byte[] plain, byte[] key, ref byte[] iv)
        {
            if (iv == null)
            {
                return Util.AESEncrypt(plain, key, out iv);
            }
            using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = key;
                aes.IV = iv;
                using (System.Security.Cryptography.ICryptoTransform enc = aes.CreateEncryptor())
                {
                    return Convert.ToBase64String(enc.TransformFinalBlock(plain, 0, plain.Length));
                }
            }
        }

        /// <summary>
        /// Whether path lies inside folder ("C:\A\b.txt" in "C:\A\"), ignoring case.
        /// </summary>
        public static bool IsSubPathOf(this string path, string folder)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(folder))
            {
                return false;
            }
            string parent = folder.EndsWith("\\") || folder.EndsWith("/") ? folder : folder + "\\";
            return path.StartsWith(parent, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The account the process runs as (Windows: its access token).
        /// </summary>
        public static WindowsIdentity WindowsIdentity(this Process process)
        {
            IntPtr token = IntPtr.Zero;
            try
            {
                if (!OpenProcessToken(process.Handle, TOKEN_QUERY | TOKEN_DUPLICATE, out token))
                {
                    throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                }
                return new System.Security.Principal.WindowsIdentity(token);
            }
            finally
            {
                if (token != IntPtr.Zero)
                {
                    CloseHandle(token);
                }
            }
        }

        private const uint TOKEN_QUERY = 0x0008;
        private const uint TOKEN_DUPLICATE = 0x0002;

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);
    }
}
