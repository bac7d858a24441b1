/*
 * Turns a full command line into a short --cmd argument whose real content is kept in files. The
 * command loses its --password-file and --pvt-key values, is split into one argument per line, is
 * AES-encrypted and is written to a timestamped args file in the user's folder. The encoded
 * password and encryption key from the user configuration go into a sibling file, named by
 * appending CredentialFileSuffix to the args path. The returned --cmd value holds only an
 * AES-encrypted --utf8-cmd pointer to the args file, in Unix-style path form. The caller gets the
 * args path back and passes it to DeleteArgumentFiles to remove both files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Sync
{
    /// <summary>
    /// Encrypts a command line in AES-256-CBC form. Password and private-key parameters are removed
    /// from the arguments, the remaining argument list is encrypted into a temp args file, the encoded
    /// credentials are written to a sibling credential file, and the args file path is passed via --utf8-cmd.
    /// The <c>--cmd</c> value is standard-Base64 (<c>+</c>, <c>/</c>, <c>=</c> as-is), not Base64-URL.
    /// </summary>
    public class Utf8CommandEncryptor
    {
        /// <summary>
        /// Appended to the args file path to name the credential file; WriteCredentialFile and
        /// DeleteArgumentFiles both derive the path from it, so they must keep using the same
        /// value.
        /// </summary>
        public const string CredentialFileSuffix = "_.c9fd7dd";
        /// <summary>
        /// Key text for every EncodeCommand call; its UTF-8 bytes must be 16, 24 or 32 long, or
        /// AesEncrypt fails and returns an empty string.
        /// </summary>
        private const string AesCommandKey = "AES_COMMAND_KEY_PLACEHOLDER_0032";

        /// <summary>
        /// Builds the primary argument list, writes it encrypted to a temp args file, writes the credential
        /// line to a sibling <c>_.c9fd7dd</c> credential file, encrypts the --utf8-cmd pointer to the args file,
        /// and returns the Base64 --cmd text with no extra file paths.
        /// </summary>
        /// <param name="command">Full argument line.</param>
        /// <param name="argumentFilePath">Path to the temp args file that contains the encrypted argument list.</param>
        /// <returns>Encrypted argument payload for use as --cmd=...</returns>
        public string EncryptCommand(string command, out string argumentFilePath)
        {
            // Assigned first so that every early return leaves the out parameter empty.
            argumentFilePath = string.Empty;

            if (string.IsNullOrEmpty(command))
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Utf8CommandEncryptor: command is empty");
                return string.Empty;
            }

            try
            {
                // Secret parameters are removed before tokenizing, so the matched values do not
                // reach the args file; if only those parameters were given, the result is empty
                // and the method stops.
                string argFileContent = ConvertToArgFileFormat(RemovePasswordAndPvtKeyParameters(command));
                if (string.IsNullOrEmpty(argFileContent))
                {
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Utf8CommandEncryptor: no arguments remain to encrypt");
                    return string.Empty;
                }

                string encryptedArgs = EncodeCommand(argFileContent);
                if (string.IsNullOrEmpty(encryptedArgs))
                {
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Utf8CommandEncryptor: failed to encrypt argument list");
                    return string.Empty;
                }

                string aesTextFilename = string.Empty;
                if (!WriteArgsFile(encryptedArgs, out aesTextFilename))
                {
                    return string.Empty;
                }
                // Published as soon as the args file exists, so a caller can still delete it with
                // DeleteArgumentFiles when a later step fails and an empty string comes back.
                argumentFilePath = aesTextFilename;

                string credentialLine = EncodeUserCredentials();
                if (string.IsNullOrEmpty(credentialLine))
                {
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Utf8CommandEncryptor: failed to build credential line");
                    return string.Empty;
                }

                // Written only after the args file exists, because its path is the args path plus
                // CredentialFileSuffix.
                if (!WriteCredentialFile(credentialLine, aesTextFilename))
                {
                    return string.Empty;
                }

                string argsFileUnix = ToUnixPath(aesTextFilename);
                // A second, independent encryption with a fresh IV, so only the pointer to the
                // args file goes on the command line and the arguments themselves do not.
                string encryptedUtf8Cmd = EncodeCommand(string.Format(@"--utf8-cmd=""{0}""", argsFileUnix));
                if (string.IsNullOrEmpty(encryptedUtf8Cmd))
                {
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Utf8CommandEncryptor: failed to encrypt utf8-cmd pointer");
                    return string.Empty;
                }

                // Standard Base64 contains no spaces or quotes, so the quoted value stays a single
                // argument.
                return string.Format(@"--cmd=""{0}""", encryptedUtf8Cmd.Trim());
            }
            catch (System.Exception e)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Exception in Utf8CommandEncryptor.EncryptCommand " + e.Message + " " + e.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// Generates a 16-byte cryptographically strong IV.
        /// </summary>
        public static byte[] GenerateIV()
        {
            try
            {
                // CBC needs an IV equal to the 16-byte AES block size, and a new random one per
                // call makes equal plaintexts encrypt differently.
                byte[] iv = new byte[16];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(iv);
                }
                return iv;
            }
            catch (System.Exception e)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Utf8CommandEncryptor.GenerateIV failed " + e.Message);
                // Callers treat null as failure, and EncodeCommand checks for it before
                // encrypting.
                return null;
            }
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes of <paramref name="plainText"/> with AES-256-CBC (PKCS7)
        /// using the UTF-8 encoding of <paramref name="key"/> as the key and
        /// <paramref name="iv"/> as the CBC IV (16 bytes). Returns Base64(IV || ciphertext),
        /// with no URL-safe alphabet transformation.
        /// </summary>
        /// <param name="plainText">UTF-8 content to encrypt (for example a temp file path).</param>
        /// <param name="key">Must be 32 bytes when encoded as UTF-8 (AES-256 key size).</param>
        /// <param name="iv">16-byte IV from <see cref="GenerateIV"/>.</param>
        public static string AesEncrypt(string plainText, string key, byte[] iv)
        {
            if (string.IsNullOrEmpty(plainText) || string.IsNullOrEmpty(key) || iv == null)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Utf8CommandEncryptor.AesEncrypt missing plainText, key, or IV");
                return string.Empty;
            }

            try
            {
                using (Aes aes = Aes.Create())
                {
                    if (aes == null)
                    {
                        TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Utf8CommandEncryptor.AesEncrypt Aes.Create failed");
                        return string.Empty;
                    }

                    // Assigning a key whose byte length is not a valid AES size throws, and the
                    // catch below turns that into an empty result.
                    aes.Key = Encoding.UTF8.GetBytes(key);
                    aes.IV = iv;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;

                    using (ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV))
                    {
                        byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
                        byte[] cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
                        // Example: a 20-byte plaintext pads to 32 cipher bytes, so combined is 16
                        // + 32 = 48 bytes and the Base64 result is 64 characters; the IV is the
                        // first 16 decoded bytes.
                        byte[] combined = new byte[aes.IV.Length + cipherBytes.Length];
                        Buffer.BlockCopy(aes.IV, 0, combined, 0, aes.IV.Length);
                        Buffer.BlockCopy(cipherBytes, 0, combined, aes.IV.Length, cipherBytes.Length);
                        return Convert.ToBase64String(combined);
                    }
                }
            }
            catch (System.Exception e)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Exception in Utf8CommandEncryptor.AesEncrypt " + e.Message + " " + e.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// Removes the args file and its credential sibling; missing files are skipped and delete
        /// errors are only traced, so this can run after a partial failure.
        /// </summary>
        public void DeleteArgumentFiles(string argumentFilePath)
        {
            if (string.IsNullOrEmpty(argumentFilePath))
            {
                return;
            }

            TryDeleteFile(argumentFilePath);
            TryDeleteFile(argumentFilePath + CredentialFileSuffix);
        }

        private string EncodeUserCredentials()
        {
            // Uses the per-user sync config when its path resolves, otherwise the common config
            // file.
            string userConfigurationFile = PathEngine.GetSyncConfigFullFilePath(PathEngine.PathEngineValues.BriveDorUserName);
            if (string.IsNullOrEmpty(userConfigurationFile))
            {
                userConfigurationFile = PathEngine.GetCommonConfigFullFilePath();
            }

            string encodedPassword = UserSettingsReaderWriter.GetConfigurationValue(userConfigurationFile, ConfigurationKey.EncodedPassword);
            string encodedEncryptionKey = UserSettingsReaderWriter.GetConfigurationValue(userConfigurationFile, ConfigurationKey.EncodedEncryptionKey);

            // Missing values become empty strings, so the line is at least "$$$" and both fields
            // keep their positions; for example, password P and key K give "P$$$K".
            return (encodedPassword ?? string.Empty) + "$$$" + (encodedEncryptionKey ?? string.Empty);
        }

        private static string RemovePasswordAndPvtKeyParameters(string command)
        {
            if (string.IsNullOrEmpty(command))
            {
                return string.Empty;
            }
            // Matches either flag up to a quoted value or the next whitespace, ignoring case; sync
            // --password-file="C:\a b.txt" --x=1 becomes sync with a double space before --x=1,
            // and the next line collapses that space.
            string cleaned = Regex.Replace(command, @"(?:--password-file|--pvt-key)=(?:""[^""]*""|\S+)", string.Empty, RegexOptions.IgnoreCase);
            return Regex.Replace(cleaned, @"[ \t]+", " ").Trim();
        }

        /// <summary>
        /// Splits on unquoted spaces, tabs and line breaks while keeping quoted runs together, then
        /// joins the pieces with newlines, one argument per line.
        /// </summary>
        private static string ConvertToArgFileFormat(string command)
        {
            if (string.IsNullOrEmpty(command)) return string.Empty;

            List<string> args = new List<string>();
            StringBuilder currentArg = new StringBuilder();
            bool inQuotes = false;

            for (int i = 0; i < command.Length; i++)
            {
                char c = command[i];
                if (c == '"')
                {
                    // A quote toggles the state but is kept for now, so a quoted value such as "b
                    // c" stays one token until the quote closes.
                    inQuotes = !inQuotes;
                    currentArg.Append(c);
                }
                else if (!inQuotes && (c == ' ' || c == '\t' || c == '\r' || c == '\n'))
                {
                    if (currentArg.Length > 0)
                    {
                        string arg = currentArg.ToString();
                        arg = arg.Replace("\"", ""); // remove quotes since newline is separator
                        args.Add(arg);
                        currentArg.Clear();
                    }
                }
                else
                {
                    currentArg.Append(c);
                }
            }
            // The input was trimmed, so the last argument always ends here; for example, a "b c" d
            // gives a, b c and d on three lines, and a final --name="x y" keeps its quotes unless
            // it starts with --temp= or contains both @ and ::.
            if (currentArg.Length > 0)
            {
                string lastArg = currentArg.ToString();
                if (lastArg.StartsWith("--temp=", StringComparison.OrdinalIgnoreCase) ||
                    (lastArg.Contains("@") && lastArg.Contains("::")))
                {
                    lastArg = lastArg.Replace("\"", "");
                }
                args.Add(lastArg);
            }

            if (args.Count == 0) return string.Empty;
            return string.Join("\n", args.ToArray());
        }

        private static string EncodeCommand(string commandstructure)
        {
            if (string.IsNullOrEmpty(commandstructure))
            {
                return string.Empty;
            }

            byte[] iv = GenerateIV();
            if (iv == null || iv.Length != 16)
            {
                return string.Empty;
            }

            string encrypted = AesEncrypt(commandstructure, AesCommandKey, iv);
            if (string.IsNullOrEmpty(encrypted))
            {
                return string.Empty;
            }

            return encrypted;
        }

        private static bool WriteArgsFile(string encryptedArgs, out string argsFilePath)
        {
            argsFilePath = CreateUniqueFilePath("args", ".txt");
            if (string.IsNullOrEmpty(argsFilePath))
            {
                return false;
            }

            try
            {
                File.WriteAllText(argsFilePath, encryptedArgs.Trim(), Encoding.UTF8);
                return true;
            }
            catch (System.Exception e)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Utf8CommandEncryptor: failed to write args file " + e.Message + " " + e.StackTrace);
                // Cleared so that EncryptCommand does not report the path of a file that was not
                // written.
                argsFilePath = string.Empty;
                return false;
            }
        }

        private static bool WriteCredentialFile(string credentialLine, string argsFilePath)
        {
            if (string.IsNullOrEmpty(argsFilePath))
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Utf8CommandEncryptor: args file path is empty, cannot write credentials");
                return false;
            }

            // Layout: <argsfile>_.c9fd7dd
            string credentialFilePath = argsFilePath + CredentialFileSuffix;
            try
            {
                File.WriteAllText(credentialFilePath, credentialLine, Encoding.UTF8);
                return true;
            }
            catch (System.Exception e)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Utf8CommandEncryptor: failed to write credential file " + e.Message + " " + e.StackTrace);
                return false;
            }
        }

        private static string CreateUniqueFilePath(string prefix, string extension)
        {
            string tempDirectory = PathEngine.GetUserIDFolderPath(PathEngine.PathEngineValues.BriveDorUserName);
            if (string.IsNullOrEmpty(tempDirectory))
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Utf8CommandEncryptor: temp directory is empty");
                return string.Empty;
            }

            if (!Directory.Exists(tempDirectory))
            {
                // Created on demand, and CreateDirectory also makes any missing parent folders.
                Directory.CreateDirectory(tempDirectory);
            }

            // The name is the prefix, a 17-digit local timestamp to the millisecond, an
            // underscore, the managed thread id and the extension, which keeps paths apart across
            // threads and milliseconds.
            string fileName = string.Format("{0}{1}_{2}{3}",
                prefix,
                DateTime.Now.ToString("yyyyMMddHHmmssfff"),
                System.Threading.Thread.CurrentThread.ManagedThreadId,
                extension);

            return Path.Combine(tempDirectory, fileName);
        }

        private static string ToUnixPath(string windowsPath)
        {
            if (string.IsNullOrEmpty(windowsPath))
            {
                return string.Empty;
            }

            string unixPath = windowsPath;
            if (unixPath.IndexOf('\\') < 0)
            {
                // Paths without backslashes are taken as already Unix-style and returned
                // untouched, without a leading slash added.
                return unixPath;
            }

            // The > 0 test skips a colon at index 0, and every colon is then removed, turning the
            // drive letter into a path segment: C:\Users\a\args.txt becomes /C/Users/a/args.txt.
            if (unixPath.IndexOf(':') > 0)
            {
                unixPath = unixPath.Replace(":", "");
            }

            unixPath = unixPath.Replace('\\', '/');
            return "/" + unixPath;
        }

        private static void TryDeleteFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (System.Exception e)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Utf8CommandEncryptor: failed to delete file " + filePath + " " + e.Message);
            }
        }
    }
}
