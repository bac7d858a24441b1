// Part of the Exchange stand-in (not Microsoft's code): the Exchange Management Shell snap-ins and
// cmdlets the product sends, added to the PowerShell stand-in's table (stubs/PowerShellStandIn) and
// run on the organisation kept by Organization; the snap-ins are there once the stand-in Exchange is
// installed. Export and import requests move one step each time their statistics are read (Queued →
// InProgress → Completed/Failed); at completion an export writes the mailbox's items to the PST path
// as the server sees it, and an import reads them back into the mailbox. Export/import cmdlets exist
// only for a user holding the 'Mailbox Import Export' role, as in Exchange.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using PowerShellStandIn;

namespace ExchangeStandIn
{
    public sealed class ExchangeCmdlets : ICmdletModule
    {
        public const string SnapIn = "Microsoft.Exchange.Management.PowerShell.E2010";
        public const string ImportExportRole = "Mailbox Import Export";

        public void Register(CmdletTable table)
        {
            table.AddSnapIn(SnapIn, () => Organization.InstalledRoot() != null);
            table.AddSnapIn("Microsoft.Exchange.Management.PowerShell.SnapIn", () => Organization.InstalledRoot() != null);
            foreach (var cmdlet in Table)
                table.Add(cmdlet.Key, cmdlet.Value);
        }

        private static readonly Dictionary<string, CmdletHandler> Table =
            new Dictionary<string, CmdletHandler>(StringComparer.OrdinalIgnoreCase)
            {
                ["Get-MailboxServer"] = c => Organization.Load().Servers.Select(s => Object(s, "Name", s, "RedundantMachines", null)).ToList(),
                ["Get-MailboxDatabase"] = c => Databases(c, false),
                ["Get-PublicFolderDatabase"] = c => Databases(c, true),
                ["Get-Mailbox"] = c =>
                {
                    Organization o = Organization.Load();
                    return o.Mailboxes.Where(m => c.GetString("Database") == null || string.Equals(m.Database, c.GetString("Database"), StringComparison.OrdinalIgnoreCase))
                        .Select(m => Object(m.Name, "Name", m.Name, "OrganizationalUnit", m.OrganizationalUnit, "Database", m.Database)).ToList();
                },
                ["Get-MailboxStatistics"] = c =>
                {
                    Mailbox m = Organization.Load().FindMailbox(Identity(c));
                    return new List<PSObject> { Object(m.Name, "DisplayName", m.Name, "ItemCount", m.Items.Count, "TotalItemSize", Size(m.Size), "Database", m.Database) };
                },
                ["Mount-Database"] = c => Change(c, (o, d) =>
                {
                    if (!File.Exists(o.LocalPath(d.EdbFilePath)) || !Directory.Exists(o.LocalPath(d.LogFolderPath)))
                        throw new InvalidOperationException("Couldn't mount the database that you specified. Specified database: " + d.Name + "; Error code: the database file or its log folder is missing.");
                    d.Mounted = true;
                }),
                ["Dismount-Database"] = c => Change(c, (o, d) => d.Mounted = false),
                ["Set-MailboxDatabase"] = c => Change(c, (o, d) => d.AllowFileRestore = c.GetString("AllowFileRestore") == "True"),
                ["Set-PublicFolderDatabase"] = c => Change(c, (o, d) => d.AllowFileRestore = c.GetString("AllowFileRestore") == "True"),
                ["New-ManagementRoleAssignment"] = c =>
                {
                    Organization o = Organization.Load();
                    var assignment = new RoleAssignment { Role = c.GetString("Role"), User = c.GetString("User"), Name = c.GetString("Role") + "-" + c.GetString("User") };
                    o.RoleAssignments.Add(assignment);
                    o.Save();
                    return new List<PSObject> { Object(assignment.Name, "Name", assignment.Name, "Role", assignment.Role, "RoleAssigneeName", assignment.User) };
                },
                ["New-MailboxExportRequest"] = c => NewRequest(c, false),
                ["New-MailboxImportRequest"] = c => NewRequest(c, true),
                ["Get-MailboxExportRequest"] = c => Requests(c, false),
                ["Get-MailboxImportRequest"] = c => Requests(c, true),
                ["Get-MailboxExportRequestStatistics"] = c => Statistics(c),
                ["Get-MailboxImportRequestStatistics"] = c => Statistics(c),
                ["Remove-MailboxExportRequest"] = c =>
                {
                    Organization o = Organization.Load();
                    var names = c.Input.Select(i => ((MailboxRequest)i.BaseObject).Name).ToList();
                    if (Identity(c) != null) names.Add(Identity(c).Substring(Identity(c).LastIndexOf('\\') + 1));
                    o.Requests.RemoveAll(r => !r.Import && names.Contains(r.Name));
                    o.Save();
                    return new List<PSObject>();
                },
            };

        private static List<PSObject> Databases(CommandCall c, bool publicFolders)
        {
            return Organization.Load().Databases
                .Where(d => d.IsPublicFolderDatabase == publicFolders && (Identity(c) == null || string.Equals(d.Name, Identity(c), StringComparison.OrdinalIgnoreCase)))
                .Select(d => Object(d.Name, "Name", d.Name, "Server", d.Server, "Recovery", d.Recovery, "Mounted", d.Mounted,
                    "AllowFileRestore", d.AllowFileRestore, "EdbFilePath", d.EdbFilePath, "LogFolderPath", d.LogFolderPath,
                    "LogFilePrefix", d.LogFilePrefix, "GUID", d.Guid))
                .ToList();
        }

        private static List<PSObject> Change(CommandCall c, Action<Organization, MailboxDatabase> change)
        {
            Organization o = Organization.Load();
            change(o, o.FindDatabase(Identity(c)));
            o.Save();
            return new List<PSObject>();
        }

        /// <summary>-Identity, or the first positional value.</summary>
        private static string Identity(CommandCall c) => c.GetString("Identity", 0);

        private static void RequireImportExportRole(Organization o)
        {
            string user = Environment.UserDomainName + "\\" + Environment.UserName;
            if (!o.RoleAssignments.Any(a => a.Role == ImportExportRole && string.Equals(a.User, user, StringComparison.OrdinalIgnoreCase)))
                throw new CommandNotFoundException("The term is not recognized as the name of a cmdlet: " + user + " doesn't hold the '" + ImportExportRole + "' role.");
        }

        private static List<PSObject> NewRequest(CommandCall c, bool import)
        {
            Organization o = Organization.Load();
            RequireImportExportRole(o);
            Mailbox mailbox = o.FindMailbox(c.GetString("Mailbox"));
            var request = new MailboxRequest
            {
                Import = import, Name = c.GetString("Name"), Mailbox = mailbox.Identity, FilePath = c.GetString("FilePath"), Status = "Queued", Database = mailbox.Database
            };
            o.Requests.Add(request);
            o.Save();
            return new List<PSObject> { Object(request, "Name", request.Name, "Mailbox", request.Mailbox, "Status", request.Status) };
        }

        private static List<PSObject> Requests(CommandCall c, bool import)
        {
            Organization o = Organization.Load();
            RequireImportExportRole(o);
            string mailbox = c.GetString("Mailbox") == null ? null : o.FindMailbox(c.GetString("Mailbox")).Identity;
            return o.Requests
                .Where(r => r.Import == import && (c.GetString("Name") == null || r.Name == c.GetString("Name")) && (mailbox == null || r.Mailbox == mailbox)
                            && (c.GetString("Status") == null || string.Equals(r.Status, c.GetString("Status"), StringComparison.OrdinalIgnoreCase)))
                .Select(r => Object(r, "Name", r.Name, "Mailbox", r.Mailbox, "Status", r.Status))
                .ToList();
        }

        private static List<PSObject> Statistics(CommandCall c)
        {
            Organization o = Organization.Load();
            var output = new List<PSObject>();
            foreach (MailboxRequest input in c.Input.Select(i => (MailboxRequest)i.BaseObject))
            {
                MailboxRequest r = o.Requests.First(x => x.Name == input.Name && x.Import == input.Import);
                Mailbox mailbox = o.FindMailbox(r.Mailbox);
                if (r.Status == "Queued") { r.Status = "InProgress"; r.PercentComplete = 25; }
                else if (r.Status == "InProgress" && r.PercentComplete < 75) r.PercentComplete += 25;
                else if (r.Status == "InProgress") Complete(o, r, mailbox);
                output.Add(Object(r, "Name", r.Name, "Status", r.Status, "PercentComplete", r.PercentComplete,
                    r.Import ? "TargetDatabase" : "SourceDatabase", r.Database, "EstimatedTransferSize", Size(mailbox.Size)));
            }
            o.Save();
            return output;
        }

        /// <summary>An export writes "Mailbox: identity" and one item a line; an import adds that file's items to the mailbox.</summary>
        private static void Complete(Organization o, MailboxRequest r, Mailbox mailbox)
        {
            try
            {
                string pst = o.ServerPath(r.FilePath);
                if (r.Import)
                    mailbox.Items.AddRange(File.ReadAllLines(pst).Skip(1));
                else
                    File.WriteAllLines(pst, new[] { "Mailbox: " + mailbox.Identity }.Concat(mailbox.Items));
                r.Status = "Completed";
                r.PercentComplete = 100;
            }
            catch (Exception)
            {
                r.Status = "Failed";
            }
        }

        /// <summary>Exchange's size text, e.g. "1.5 KB (1,536 bytes)".</summary>
        private static string Size(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB" };
            double value = bytes;
            int unit = 0;
            while (value >= 1024 && unit < units.Length - 1) { value /= 1024; unit++; }
            return value.ToString("0.#") + " " + units[unit] + " (" + bytes.ToString("N0", System.Globalization.CultureInfo.InvariantCulture) + " bytes)";
        }

        private static PSObject Object(object baseObject, params object[] properties)
        {
            var result = new PSObject(baseObject);
            for (int i = 0; i < properties.Length; i += 2)
                result.Properties.Add(new PSNoteProperty((string)properties[i], properties[i + 1]));
            return result;
        }
    }
}
