using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;

namespace Hyperv
{
    public enum BackupType
    {
        FULL,
        INCREMENTAL
    }

    /// <summary>What a backup run knows of one VM's checkpoint: the name of the snapshot it made.</summary>
    public class HypervDiskData
    {
        public string snapshotId;
    }

    /// <summary>A VM's configuration as recorded in the backup INI, read back for an express restore.</summary>
    public class HyperVVMConfig
    {
        public string BackedupVM { get; set; }
        public string BackedUpVMID { get; set; }
        public string ConfigVersion { get; set; }
        public int ProcessorCount { get; set; }
        public long MemoryMB { get; set; }
        public bool DynamicMemoryEnabled { get; set; }
        public long MinimumMemoryMB { get; set; }
        public long MaximumMemoryMB { get; set; }
        public int Generation { get; set; }
        public bool? SecureBootEnabled { get; set; }
        public string SecureBootTemplateId { get; set; }
        /// <summary>Generation 1: the BIOS boot order.</summary>
        public List<ushort> BootOrder { get; set; } = new List<ushort>();
        /// <summary>Generation 2: the firmware boot entries, in boot order.</summary>
        public List<HyperVBootSource> BootSources { get; set; } = new List<HyperVBootSource>();
        public string NetworkAdapter { get; set; }
        public List<HyperVDiskLayout> DiskLayout { get; set; } = new List<HyperVDiskLayout>();
    }

    /// <summary>One firmware boot entry of a generation 2 VM (BOOT_SOURCE_n of the backup INI).</summary>
    public class HyperVBootSource
    {
        public int Priority { get; set; }
        public uint TypeValue { get; set; }
        public string Type { get; set; }
        public string DeviceType { get; set; }
        public string Description { get; set; }
        public string FirmwarePath { get; set; }
        public string DiskPath { get; set; }
        public string OriginalDiskPath { get; set; }
        public string ControllerType { get; set; }
        public int ControllerNumber { get; set; }
        public int ControllerLocation { get; set; }
        public string AdapterName { get; set; }
        public string SwitchName { get; set; }
    }

    /// <summary>Where one hard disk of a VM is attached (DISK_n of the backup INI).</summary>
    public class HyperVDiskLayout
    {
        public string OriginalPath { get; set; }
        public string AttachedPath { get; set; }
        public string ControllerType { get; set; }
        public int ControllerNumber { get; set; }
        public int ControllerLocation { get; set; }
    }

    /// <summary>A hard disk of a VM on the host: its base disk path, virtual size and format.</summary>
    public class HyperVDiskInfo
    {
        public string Path { get; set; }
        public long Size { get; set; }
        public string Type { get; set; }
    }

    /// <summary>The VM an express restore works on: the one it created, or the one it overwrites.</summary>
    public class ExpressCreateVMDetails
    {
        public string OriginalVMName { get; set; }
        public string CreatedVMName { get; set; }
        public string VMID_CreatedVM { get; set; }
        public bool IsRestoreAsVM { get; set; }
        public bool IsOverWrite { get; set; }
    }

    /// <summary>The v2 virtualization scope, connected, for a using block.</summary>
    public sealed class ManagementScopeHolder : IDisposable
    {
        public ManagementScopeHolder()
        {
            Scope = new ManagementScope(@"root\virtualization\v2");
            Scope.Connect();
        }

        public ManagementScope Scope { get; }

        public void Dispose()
        {
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct IO_COUNTERS
    {
        public ulong ReadOperationCount;
        public ulong WriteOperationCount;
        public ulong OtherOperationCount;
        public ulong ReadTransferCount;
        public ulong WriteTransferCount;
        public ulong OtherTransferCount;
    }

    /// <summary>
    /// An INI file read whole into memory: sections and keys keep their order, names compare
    /// without case; Flush writes it back.
    /// </summary>
    public class INIFile
    {
        private readonly string path;
        private readonly List<KeyValuePair<string, List<KeyValuePair<string, string>>>> sections =
            new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();

        public INIFile(string path)
        {
            this.path = path;
            if (!File.Exists(path))
            {
                return;
            }
            List<KeyValuePair<string, string>> current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = Section(line.Substring(1, line.Length - 2), true);
                }
                else if (current != null && line.Contains("=") && !line.StartsWith(";"))
                {
                    int eq = line.IndexOf('=');
                    current.Add(new KeyValuePair<string, string>(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim()));
                }
            }
        }

        public string GetValue(string section, string key, string defaultValue)
        {
            List<KeyValuePair<string, string>> entries = Section(section, false);
            int index = entries == null ? -1 : entries.FindIndex(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase));
            return index < 0 ? defaultValue : entries[index].Value;
        }

        public void SetValue(string section, string key, string value)
        {
            List<KeyValuePair<string, string>> entries = Section(section, true);
            int index = entries.FindIndex(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase));
            var entry = new KeyValuePair<string, string>(key, value ?? string.Empty);
            if (index < 0)
            {
                entries.Add(entry);
            }
            else
            {
                entries[index] = entry;
            }
        }

        public void Flush()
        {
            StringBuilder text = new StringBuilder();
            foreach (var section in sections)
            {
                text.Append('[').Append(section.Key).Append("]\r\n");
                foreach (var entry in section.Value)
                {
                    text.Append(entry.Key).Append('=').Append(entry.Value).Append("\r\n");
                }
            }
            File.WriteAllText(path, text.ToString());
        }

        private List<KeyValuePair<string, string>> Section(string name, bool create)
        {
            foreach (var section in sections.Where(s => string.Equals(s.Key, name, StringComparison.OrdinalIgnoreCase)))
            {
                return section.Value;
            }
            if (!create)
            {
                return null;
            }
            var entries = new List<KeyValuePair<string, string>>();
            sections.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(name, entries));
            return entries;
        }
    }

    /// <summary>
    /// Restore progress for helpers that do not report it: while the progress file is not written
    /// by anyone else, Poll puts the destination file's size in it.
    /// </summary>
    public class CopyProgressFallback
    {
        private readonly string progressFile;
        private readonly string destination;
        private DateTime lastOwnWrite;

        public CopyProgressFallback(string progressFile, string destination)
        {
            this.progressFile = progressFile;
            this.destination = destination;
            lastOwnWrite = File.Exists(progressFile) ? File.GetLastWriteTimeUtc(progressFile) : DateTime.MinValue;
        }

        public void Poll()
        {
            if (string.IsNullOrEmpty(destination) || !File.Exists(destination))
            {
                return;
            }
            if (File.Exists(progressFile) && File.GetLastWriteTimeUtc(progressFile) != lastOwnWrite)
            {
                return;
            }
            try
            {
                File.WriteAllText(progressFile, new FileInfo(destination).Length.ToString());
                lastOwnWrite = File.GetLastWriteTimeUtc(progressFile);
            }
            catch (IOException)
            {
            }
        }

        public void Complete()
        {
            Poll();
        }
    }
}

namespace HypervBackup
{
    /// <summary>
    /// Undo steps registered while a restore changes the host; Rollback runs them newest first
    /// and collects what fails.
    /// </summary>
    public class RollbackManager
    {
        private readonly List<KeyValuePair<string, Action>> steps = new List<KeyValuePair<string, Action>>();
        private readonly StringBuilder errors = new StringBuilder();

        public bool HasErrors => errors.Length > 0;

        public string RollbackErrors => errors.ToString();

        public void Register(string name, Action undo)
        {
            lock (steps)
            {
                steps.Add(new KeyValuePair<string, Action>(name, undo));
            }
        }

        public void Rollback()
        {
            List<KeyValuePair<string, Action>> toRun;
            lock (steps)
            {
                toRun = Enumerable.Reverse(steps).ToList();
                steps.Clear();
            }
            foreach (var step in toRun)
            {
                try
                {
                    step.Value();
                }
                catch (Exception ex)
                {
                    errors.Append(step.Key).Append(": ").Append(ex.Message).Append("; ");
                }
            }
        }

        /// <summary>Forgets the registered steps; the errors too unless keepErrors.</summary>
        public void Clear(bool keepErrors)
        {
            lock (steps)
            {
                steps.Clear();
            }
            if (!keepErrors)
            {
                errors.Clear();
            }
        }
    }
}
