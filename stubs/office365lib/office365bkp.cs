// Stand-in for the Office 365 mailbox library office365lib (outside code, not in the repo).
// The tenant is a local folder: each mailbox is a subfolder named by its SMTP address; a backup
// exports a mailbox's mail files as one .ofl file (a zip archive), and a restore puts the mail of
// an .ofl file, or another backed-up mail file as it is, into the mailbox folder. The folder is the setting
// OFFICE365_STANDIN_STORE (an environment variable), else office365-standin in the temp folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace office365lib
{
    public class office365bkp
    {
        public static string StorePath
        {
            get
            {
                string store = Environment.GetEnvironmentVariable("OFFICE365_STANDIN_STORE");
                return string.IsNullOrEmpty(store) ? Path.Combine(Path.GetTempPath(), "office365-standin") : store;
            }
        }

        /// <summary>
        /// SMTP addresses of the tenant's mailboxes; an empty token is refused.
        /// </summary>
        public List<string> ListMailboxSMTP(string adminUser, string userName, string token, ref string error, string credentialPath)
        {
            if (string.IsNullOrEmpty(token))
            {
                error = "Unable to fetch graph token ID";
                return new List<string>();
            }
            if (!Directory.Exists(StorePath))
            {
                error = "No mailboxes found for " + adminUser;
                return new List<string>();
            }
            error = string.Empty;
            return Directory.GetDirectories(StorePath).Select(Path.GetFileName).Where(name => name.Contains("@")).OrderBy(name => name).ToList();
        }

        /// <summary>
        /// Exports the mailbox's mail into the .ofl file backupFile; an empty tenant is refused.
        /// </summary>
        public void Dobackup(string adminUser, string mailbox, string tenant, string backupFile, string credentialPath)
        {
            if (string.IsNullOrEmpty(tenant))
                throw new InvalidOperationException("No tenant for the backup.");
            string folder = Path.Combine(StorePath, mailbox);
            if (!Directory.Exists(folder))
                throw new DirectoryNotFoundException("No mailbox " + mailbox);
            if (File.Exists(backupFile))
                File.Delete(backupFile);
            ZipFile.CreateFromDirectory(folder, backupFile);
        }

        /// <summary>
        /// Puts the backed-up mail file back into the mailbox mailLocation.
        /// </summary>
        public void Dorestore(string userName, string mailLocation, string tenant, string backupFile, string credentialPath)
        {
            if (string.IsNullOrEmpty(tenant))
                throw new InvalidOperationException("No tenant for the restore.");
            if (!File.Exists(backupFile))
                throw new FileNotFoundException("Backed-up mail file not found.", backupFile);
            string mailbox = Path.Combine(StorePath, mailLocation);
            Directory.CreateDirectory(mailbox);
            if (backupFile.EndsWith(".ofl", StringComparison.OrdinalIgnoreCase))
            {
                using (ZipArchive archive = ZipFile.OpenRead(backupFile))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.Name.Length > 0))
                    {
                        string target = Path.Combine(mailbox, entry.FullName);
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                }
                return;
            }
            File.Copy(backupFile, Path.Combine(mailbox, Path.GetFileName(backupFile)), true);
        }
    }
}
