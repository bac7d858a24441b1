/*
 * Shared enums, structs and event-argument classes, plus three working methods. UpdateSeekIDs
 * fills three MD5-based identifiers on each record of a list. ChangeLSOstatus and GetLOSstatus run
 * PowerShell against every 802.3 network adapter that is up. The first turns its IPv4 large send
 * offload on or off, and the second reads that setting back and stores a summary value in the user
 * profile. Exceptions inside their try blocks are traced or swallowed, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Runtime.InteropServices;
using System.Management.Automation;
using GarviNix.LDB;

namespace GarviNix.Utility
{
    public partial class Util
    {
        /// <summary>
        /// Represents the operation mode.
        /// </summary>
        public enum Operation
        {
            BACKUP,
            RESTORE,
            SYSBACKUP,
            SystemBkpRestr,
            Undefined
        }

        /// <summary>
        /// Control type of backup control.
        /// </summary>
        public enum BackupControlType
        {
            /// <summary>
            /// Members without an initializer count up from zero, so Online is 0, Network 1 and
            /// Local 2. The upper-case ONLINE (3) and LOCAL (4) are separate values and never equal
            /// Online or Local.
            /// </summary>
            Online,
            Network,
            Local,
            ONLINE,
            LOCAL,
            EXPRESS,
            Backup,
            BackupOnlineBackupSet,
            BackupLocalBackupSet,
            // The WinForms client's other names for its three backup panels (the main window sets
            // one, the panel reads others): online, local (a drive or folder), mapped drive.
            Cloud = Online,
            /// <summary>
            /// Each alias shares its target's number, so Cloud == Online is true and Enum.Parse of
            /// LocalIN yields Local. A switch cannot list two names of one value as separate cases,
            /// and ToString on such a value may return any name sharing it.
            /// </summary>
            OnlineBackup = Online,
            GeneralIN = Online,
            Both = Local,
            LocalBackup = Local,
            PortableBackup = Local,
            LocalIN = Local,
            NetworkBackup = Network,
            MappedDrive = Network,
            MappedDriveBackup = Network,
            NetworkIN = Network
        }

        /// <summary>
        /// Control alignment of backup control.
        /// </summary>
        public enum BackupControlAlign
        {
            /// <summary>
            /// Values run 0 to 16 in order; Online, Local and Network here are this enum's own
            /// members and unrelated to the same names in BackupControlType.
            /// </summary>
            ShowNetworkBackupControl,
            ShowLocalBackupControl,
            ShowOnlineBackupControl,
            HideNetworkBackupControl,
            HideLocalBackupControl,
            None,
            Default,
            DefaultCenter,
            Full,
            Maximus,
            BottomAlign,
            AccessKey,
            Online,
            Local,
            Network,
            MappedDriveTab,
            MappedDriveEmpty
        }

        /// <summary>
        /// Message box operaion types to be used in CustomMessageBox
        /// </summary>
        public enum MessageBoxOperation
        {
            /// <summary>
            /// Numbers are fixed explicitly, so a cast such as (MessageBoxOperation)3 gives
            /// MoveToOriginal, and inserting a member elsewhere does not renumber the rest.
            /// </summary>
            Restore = 0,
            Delete = 1,
            Share = 2,
            MoveToOriginal = 3,
            Other = 4,
            Info = 5,
            Empty = 6,
            Move = 7,
            SearchResults = 8,
            SelectFile = 9
        }

        /// <summary>
        /// structure for the mac-ip pair
        /// </summary>
        public struct MacIpPair
        {
            public string MacAddress;
            public string IpAddress;
        }

        /// <summary>
        /// Diskimage details structure
        /// </summary>
        public struct DiskImageDetails
        {
            public string DestinationPath;
            public string SourceDiveLetter;
            public string DiskId;
        }

        /// <summary>
        /// enum to specify the type of the esx server
        /// </summary>
        /// <remarks>Connect - added newly for supporting esxi 4.1 in Connect. Since connect does not support Vi object for 4.1, its added separetly.</remarks>
        public enum VMwareHostType
        {
            /// <summary>
            /// Esx and ESX, like VCenter, Vcenter, vCenter and VCENTER, are distinct values, so
            /// comparing one spelling with another is false.
            /// </summary>
            Esx,
            ViCentre,
            Connect,
            ESX,
            Esxi,
            ELXi,
            VCenter,
            Vcenter,
            vCenter,
            VCENTER,
            Vsphere,
            DRIVESLIST,
            Unknown,
            NOTINITIALIZED
        }

        /// <summary>
        /// structure for the vm list view item details. This structure is useful in scheduler to add the vm which is selected in scheduler.
        /// </summary>
        public struct VMListDeatils
        {
            /// <summary>
            /// Nested by value: copying a VMListDeatils copies its VMServerDetails, password
            /// included, and changing the copy leaves the original untouched.
            /// </summary>
            public Util.VMServerDetails vmSrvDetails;
            public string vm_datacentre;
            public string vm_ip;
            public string vm_name;
            public string vm_vmxpath;
            public string vm_size;
        }

        /// <summary>
        /// structure for the esx server details
        /// </summary>
        public struct VMServerDetails
        {
            public string Server;
            public string Port;
            public string Username;
            public string Password;
            public string BackupPath;
            public string LoginType;
            public string VMVersion;
        }

        #region Class Members

        /// <summary>
        /// Sequential layout with ANSI strings: four ints, then four pointers to single-byte
        /// strings, in declaration order. Reordering or retyping fields changes what native code
        /// receives.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct structNetResource
        {
            public int iScope;
            public int iType;
            public int iDisplayType;
            public int iUsage;
            [MarshalAs(UnmanagedType.LPStr)]
            public string sLocalName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string sRemoteName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string sComment;
            [MarshalAs(UnmanagedType.LPStr)]
            public string sProvider;
        }

        #endregion

        /// <summary>
        /// Sets FullPathSeekId, FolderSeekId and FileSeekId on each record in place, in list order,
        /// from its Unix-form FilePath and serverRoot. The file ID hashes only the last path
        /// segment, so the same file name in any folder gets the same FileSeekId.
        /// </summary>
        public void UpdateSeekIDs(List<RecordDetails> files, string serverRoot)
        {
            try
            {
                string completePath = "";

                Byte[] filePathBytes;
                Byte[] filePathHashBytes;

                StringBuilder result = new StringBuilder();

                // One MD5 instance serves every record; each ComputeHash call hashes its input
                // from scratch, so nothing carries over between calls.
                using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                {
                    files.ForEach(fileInfo =>
                    {
                        string UnixformatedPath = Util.ConvertToUnixPath(fileInfo.FilePath);

                        //creating Full Path SeekID
                        completePath = "/" + serverRoot + UnixformatedPath;
                        // A single left-to-right pass turns each // into /. With serverRoot empty
                        // and path /a/b.txt, //a/b.txt becomes /a/b.txt; with serverRoot root the
                        // result is /root/a/b.txt. A run of three slashes ends as two.
                        completePath = completePath.Replace(@"//", "/");
                        filePathBytes = Encoding.UTF8.GetBytes(completePath); //Get the Byte array for the File path
                        filePathHashBytes = md5.ComputeHash(filePathBytes);   // Calculate MD5 on File path byte Array
                        result = new StringBuilder();
                        // MD5 gives 16 bytes, each written as two lower-case hex digits, so every
                        // ID is 32 characters; a byte of 10 becomes 0a.
                        for (int i = 0; i < filePathHashBytes.Length; i++) // Convert the byte array to Hex string
                        {
                            result.Append(filePathHashBytes[i].ToString("x2"));
                        }
                        fileInfo.FullPathSeekId = result.ToString();

                        //creating Folder Path SeekID
                        completePath = "/" + serverRoot + UnixformatedPath.Substring(0, UnixformatedPath.LastIndexOf("/") + 1);
                        // Keeps the path up to and including its last slash, so /a/b.txt with
                        // serverRoot root gives /root/a/. A path with no slash gives an empty
                        // prefix and hashes just / plus serverRoot.
                        completePath = completePath.Replace(@"//", "/");
                        filePathBytes = Encoding.UTF8.GetBytes(completePath);
                        filePathHashBytes = md5.ComputeHash(filePathBytes);
                        result = new StringBuilder();
                        for (int i = 0; i < filePathHashBytes.Length; i++)
                        {
                            result.Append(filePathHashBytes[i].ToString("x2"));
                        }
                        fileInfo.FolderSeekId = result.ToString();

                        //creating File Path SeekID
                        completePath = UnixformatedPath.Substring(UnixformatedPath.LastIndexOf("/") + 1);
                        // Takes the text after the last slash (b.txt for /a/b.txt), or the whole
                        // path when it has no slash; no serverRoot is added.
                        completePath = completePath.Replace(@"//", "/");
                        filePathBytes = Encoding.UTF8.GetBytes(completePath);
                        filePathHashBytes = md5.ComputeHash(filePathBytes);
                        result = new StringBuilder();
                        for (int i = 0; i < filePathHashBytes.Length; i++)
                        {
                            result.Append(filePathHashBytes[i].ToString("x2"));
                        }
                        fileInfo.FileSeekId = result.ToString();
                    });
                }
            }
            catch (Exception ex)
            {
                // Any exception, a null list included, ends processing: records already handled
                // keep their new IDs and the rest keep their old ones.
                Write_Trace("Error in UpdateSeekIDs() :" + ex);
            }
        }

        /// <summary>
        /// A status of "1" disables IPv4 large send offload on each matching adapter; any other
        /// value, null included, enables it.
        /// </summary>
        public void ChangeLSOstatus(string status)
        {
            Write_Trace("Enter LOS status Change: " + status);
            try
            {
                using (PowerShell PowerShellInstance = PowerShell.Create())
                {
                    // Lists the names of adapters whose Status is up and whose PhysicalMediaType
                    // is 802.3; each name comes back as one output object.
                    string psQuery = "Get-NetAdapter | % { Process { If ( $_.Status -eq 'up' -and $_.PhysicalMediaType -eq '802.3'){ $_.Name } }};";
                    // use "AddScript" to add the contents of a script file to the end of the execution pipeline.
                    // use "AddCommand" to add individual commands/cmdlets to the end of the execution pipeline.
                    PowerShellInstance.AddScript(psQuery);
                    // invoke execution on the pipeline (collecting output)
                    Collection<PSObject> PSOutput = PowerShellInstance.Invoke();
                    // loop through each output object item
                    foreach (PSObject outputItem in PSOutput)
                    {
                        // A fresh PowerShell instance per adapter keeps each command's pipeline
                        // separate. The empty catch means one adapter's failure neither stops the
                        // others nor reaches the trace.
                        using (PowerShell PowerShellInstance2 = PowerShell.Create())
                        {
                            try
                            {
                                string psCommand2 = string.Format("{0}-NetAdapterLso", status == "1" ? "Disable" : "Enable");
                                // IncludeHidden and IPv4 are added without values, so they go in
                                // as switch parameters; the adapter name is the output object's
                                // string form.
                                PowerShellInstance2.AddCommand(psCommand2).AddParameter("Name", outputItem.ToString()).AddParameter("IncludeHidden").AddParameter("IPv4");
                                PowerShellInstance2.Invoke();
                                Write_Trace(outputItem.ToString() + " - LSO " + (status == "1" ? "Disable" : "Enable"));
                            }
                            catch
                            {

                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Write_Trace("DisableLOS :" + ex.Message);
            }
            Write_Trace("Exited DisableLOS.");
        }

        /// <summary>
        /// Reads back what ChangeLSOstatus sets and stores it as ISNETWORKRESOURCEOPTIMISED: 0 if
        /// any up 802.3 adapter has IPv4 large send offload enabled, otherwise 1. So after a
        /// successful ChangeLSOstatus("1") it records 1, and with no matching adapter it also
        /// records 1.
        /// </summary>
        public void GetLOSstatus()
        {
            Write_Trace("Enter GetLOSstatus.");
            bool IPV4Enabled = false;
            try
            {
                using (PowerShell PowerShellInstance = PowerShell.Create())
                {
                    string psQuery = "Get-NetAdapter | % { Process { If ( $_.Status -eq 'up' -and $_.PhysicalMediaType -eq '802.3') { Get-NetAdapterLso -Name $_.Name } }};";
                    // use "AddScript" to add the contents of a script file to the end of the execution pipeline.
                    // use "AddCommand" to add individual commands/cmdlets to the end of the execution pipeline.
                    PowerShellInstance.AddScript(psQuery);

                    // invoke execution on the pipeline (collecting output)
                    Collection<PSObject> PSOutput = PowerShellInstance.Invoke();
                    // loop through each output object item
                    foreach (PSObject outputItem in PSOutput)
                    {
                        // The comparison ignores case, so True and true both count; any exception
                        // while reading the value skips the profile write below.
                        if (outputItem.Properties["IPv4Enabled"].Value.ToString().ToLowerInvariant() == "true")
                        {
                            IPV4Enabled = true;
                        }
                    }
                }
                // Reached only when the query and loop finish without an exception, so a failed
                // query leaves the stored value unchanged.
                WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ISNETWORKRESOURCEOPTIMISED", IPV4Enabled ? "0" : "1");
            }
            catch (Exception ex)
            {
                Write_Trace("GetLOSstatus :" + ex.Message);
            }
            Write_Trace("Exited GetLOSstatus.");
        }

        public class StatusEventArgs : EventArgs
        {
            private string stat;

            public StatusEventArgs(string status)
            {
                stat = status;
            }

            public string Status
            {
                get { return stat; }
                set { stat = value; }
            }
        }

        public class BckupRestErrorEventArgs : EventArgs
        {
            private string strerr;
            private bool status;

            public BckupRestErrorEventArgs(string error, string stat)
            {
                strerr = error;
                // bool.Parse accepts only true or false in any letter case, with surrounding
                // spaces allowed. Input such as 1, yes or an empty string throws FormatException,
                // and null throws ArgumentNullException, so the object is never built.
                status = bool.Parse(stat);
            }

            public bool Status
            {
                get { return status; }
                set { status = value; }
            }

            public string StrErr
            {
                get { return strerr; }
                set { strerr = value; }
            }
        }

        public class UpdateStatusEventArgs : EventArgs
        {
            private bool isSuccess;

            public bool IsSuccess
            {
                get { return isSuccess; }
                set { isSuccess = value; }
            }

            public UpdateStatusEventArgs(bool isSuccess)
            {
                IsSuccess = isSuccess;
            }
        }

        public class UserChangedEventArgs : EventArgs
        {
            private string prevusername;
            private string currentuser;

            public UserChangedEventArgs(string prevuser, string currentusr)
            {
                prevusername = prevuser;
                currentuser = currentusr;
            }

            public string PrevUserName
            {
                get { return prevusername; }
                set { prevusername = value; }
            }

            public string CurrentUser
            {
                get { return currentuser; }
                set { currentuser = value; }
            }
        }

        public class ProgressStateEventArgs : EventArgs
        {
            private string prgspercentage;
            private bool bislabelvisible;

            public ProgressStateEventArgs(string percentage, bool bislabelvisible)
            {
                prgspercentage = percentage;
                this.bislabelvisible = bislabelvisible;
            }

            public string ProgrsPercentage
            {
                get { return prgspercentage; }
                set { prgspercentage = value; }
            }

            public bool bIsLabelVisible
            {
                get { return bislabelvisible; }
                set { bislabelvisible = value; }
            }
        }
    }
}
