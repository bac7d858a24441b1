using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using GarviNix.AppResource;
using GarviNix.Utility;
using Microsoft.Win32.SafeHandles;
using Newtonsoft.Json;

namespace UsnJournal
{
    /// <summary>
    /// Remembers the NTFS change journal position of each backed-up volume, so the next machine
    /// backup can tell whether an incremental scan is enough. A volume whose journal cannot be read
    /// (no NTFS journal, or not Windows) always needs a full scan.
    /// </summary>
    public static class UsnProgram
    {
        private const uint GENERIC_READ = 0x80000000;
        private const uint FILE_SHARE_READ_WRITE = 0x00000003;
        private const uint OPEN_EXISTING = 3;
        private const uint FSCTL_QUERY_USN_JOURNAL = 0x000900f4;

        [StructLayout(LayoutKind.Sequential)]
        private struct USN_JOURNAL_DATA
        {
            public ulong UsnJournalID;
            public long FirstUsn;
            public long NextUsn;
            public long LowestValidUsn;
            public long MaxUsn;
            public ulong MaximumSize;
            public ulong AllocationDelta;
        }

        private class UsnState
        {
            public ulong JournalId { get; set; }
            public long NextUsn { get; set; }
        }

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes,
            uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle hDevice, uint dwIoControlCode, IntPtr lpInBuffer, uint nInBufferSize,
            out USN_JOURNAL_DATA lpOutBuffer, uint nOutBufferSize, out uint lpBytesReturned, IntPtr lpOverlapped);

        private static string StateFile()
        {
            return (Util.GetLocalPath() + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\UsnJournalInfo.json").Replace('\\', Path.DirectorySeparatorChar);
        }

        private static Dictionary<string, UsnState> LoadState()
        {
            string file = StateFile();
            if (File.Exists(file))
                return JsonConvert.DeserializeObject<Dictionary<string, UsnState>>(File.ReadAllText(file, Encoding.UTF8)) ?? new Dictionary<string, UsnState>();
            return new Dictionary<string, UsnState>();
        }

        private static string VolumeLetter(string volume)
        {
            volume = volume.Trim();
            return volume.Length > 0 ? volume.Substring(0, 1).ToUpperInvariant() : string.Empty;
        }

        private static bool TryQueryJournal(string letter, out USN_JOURNAL_DATA data)
        {
            data = new USN_JOURNAL_DATA();
            using (SafeFileHandle handle = CreateFile(@"\\.\" + letter + ":", GENERIC_READ, FILE_SHARE_READ_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero))
            {
                uint returned;
                return !handle.IsInvalid && DeviceIoControl(handle, FSCTL_QUERY_USN_JOURNAL, IntPtr.Zero, 0, out data,
                    (uint)Marshal.SizeOf(typeof(USN_JOURNAL_DATA)), out returned, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Records the journal position of each volume in the '#'-separated list.
        /// </summary>
        public static void GetUsnInfoForNtFsVolumes(string volumes, Util objUtil)
        {
            try
            {
                Dictionary<string, UsnState> state = LoadState();
                foreach (string volume in (volumes ?? string.Empty).Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string letter = VolumeLetter(volume);
                    USN_JOURNAL_DATA data;
                    if (letter.Length > 0 && TryQueryJournal(letter, out data))
                        state[letter] = new UsnState { JournalId = data.UsnJournalID, NextUsn = data.NextUsn };
                    else
                        state.Remove(letter);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(StateFile()));
                File.WriteAllText(StateFile(), JsonConvert.SerializeObject(state), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("UsnProgram.GetUsnInfoForNtFsVolumes: " + ex.Message);
            }
        }

        /// <summary>
        /// A full scan is needed when a volume has no recorded position, its journal was recreated,
        /// or the journal no longer reaches back to the recorded position.
        /// </summary>
        public static bool CheckIfFullScanRequired(Dictionary<string, string> volumes, Util objUtil, string userName, bool isOnlineBackup)
        {
            try
            {
                Dictionary<string, UsnState> state = LoadState();
                foreach (string volume in volumes.Keys)
                {
                    string letter = VolumeLetter(volume);
                    UsnState saved;
                    USN_JOURNAL_DATA data;
                    if (!state.TryGetValue(letter, out saved) || !TryQueryJournal(letter, out data)
                        || data.UsnJournalID != saved.JournalId || data.LowestValidUsn > saved.NextUsn)
                        return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("UsnProgram.CheckIfFullScanRequired: " + ex.Message);
                return true;
            }
        }
    }
}
