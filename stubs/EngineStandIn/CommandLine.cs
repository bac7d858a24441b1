// Engine stand-in: reads the engine's arguments the three ways the project hands them over (see
// Program.cs): plain arguments, a UTF-8 argument file named by --utf8-cmd= (one argument a line),
// and Sync's --cmd= (AES-256-CBC, Base64 of IV + cipher text) naming an encrypted argument file
// with its credential file "<args file>_.c9fd7dd" ("<password>$$$<key>") beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace EngineStandIn
{
    public sealed class CommandLine
    {
        /// <summary>Options by name ("--o", "-n"); a flag has the value "".</summary>
        public readonly Dictionary<string, string> Options = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>Arguments that are no option, in order: local paths and user@host::path.</summary>
        public readonly List<string> Positionals = new List<string>();

        public string Password = string.Empty;
        public string PrivateKey = string.Empty;

        public bool Has(string name)
        {
            return Options.ContainsKey(name);
        }

        public string Get(string name)
        {
            string value;
            return Options.TryGetValue(name, out value) ? value : string.Empty;
        }

        public static CommandLine Parse(string[] args)
        {
            CommandLine cmd = new CommandLine();
            // The caller separates its arguments with "\r" (EVSLaunch) as well as spaces.
            foreach (string arg in args)
                foreach (string part in arg.Split('\r', '\n'))
                    cmd.Add(part, false);
            return cmd;
        }

        private void Add(string arg, bool fromEncryptedFile)
        {
            arg = arg.Trim();
            if (arg.Length == 0)
                return;
            if (arg.StartsWith("--cmd=", StringComparison.Ordinal))
            {
                string pointer = Utf8CommandKey.Decrypt(Unquote(arg.Substring(6)));
                Add(pointer, true);
                return;
            }
            if (arg.StartsWith("--utf8-cmd=", StringComparison.Ordinal))
            {
                ReadArgumentFile(Paths.Native(Unquote(arg.Substring(11))), fromEncryptedFile);
                return;
            }
            if (arg.StartsWith("-", StringComparison.Ordinal))
            {
                int eq = arg.IndexOf('=');
                string name = eq < 0 ? arg : arg.Substring(0, eq);
                string value = eq < 0 ? string.Empty : Unquote(arg.Substring(eq + 1));
                if (name == "--password-file")
                    Password = value;
                else if (name == "--pvt-key")
                    PrivateKey = value;
                Options[name] = value;
                return;
            }
            Positionals.Add(arg.IndexOf("::", StringComparison.Ordinal) > 0 ? arg.Replace("\"", string.Empty) : Unquote(arg));
        }

        private void ReadArgumentFile(string path, bool encrypted)
        {
            string text = File.ReadAllText(path, Encoding.UTF8);
            if (encrypted)
            {
                text = Utf8CommandKey.Decrypt(text.Trim());
                string credentials = path + "_.c9fd7dd";
                if (File.Exists(credentials))
                {
                    string[] parts = File.ReadAllText(credentials, Encoding.UTF8).Split(new[] { "$$$" }, StringSplitOptions.None);
                    Password = parts[0].Trim();
                    PrivateKey = parts.Length > 1 ? parts[1].Trim() : string.Empty;
                }
            }
            foreach (string line in text.Split('\n'))
                Add(line, false);
        }

        private static string Unquote(string value)
        {
            value = value.Trim();
            if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                value = value.Substring(1, value.Length - 2);
            return value;
        }
    }

    /// <summary>
    /// Sync.Utf8CommandEncryptor's command key: read from that class (its constant AesCommandKey)
    /// in the Sync assembly beside the program, so both sides share one key source.
    /// </summary>
    internal static class Utf8CommandKey
    {
        private const string EncryptorType = "Sync.Utf8CommandEncryptor";

        public static string Decrypt(string base64)
        {
            byte[] all = Convert.FromBase64String(base64);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(FindKey());
                byte[] iv = new byte[16];
                Buffer.BlockCopy(all, 0, iv, 0, 16);
                aes.IV = iv;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform dec = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(all, 16, all.Length - 16));
            }
        }

        private static string FindKey()
        {
            // The exe sits in cmd_sutil\ or cmd_sdutil\ under the program folder.
            string here = AppDomain.CurrentDomain.BaseDirectory;
            string[] folders = { here, Path.GetDirectoryName(here.TrimEnd('/', '\\')) ?? here };
            IEnumerable<string> candidates = folders.Select(f => Path.Combine(f, "Sync.dll"))
                .Concat(folders.Where(Directory.Exists).SelectMany(f => Directory.GetFiles(f, "*.dll")));
            foreach (string dll in candidates.Where(File.Exists))
            {
                try
                {
                    Type type = Assembly.LoadFrom(dll).GetType(EncryptorType, false);
                    FieldInfo key = type == null ? null : type.GetField("AesCommandKey", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                    if (key != null)
                        return (string)key.GetRawConstantValue();
                }
                catch (Exception)
                {
                }
            }
            throw new InvalidOperationException("--cmd= needs " + EncryptorType + " (the Sync assembly) beside the program for its key");
        }
    }
}
