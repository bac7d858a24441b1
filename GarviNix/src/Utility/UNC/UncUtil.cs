/*
 * Maps drive letters to network shares and turns drive-letter paths into UNC paths through the
 * Windows networking API in mpr.dll. The constructor fixes the app-data folder and a common
 * subfolder taken from resources. PutSharedFilesasBackupSet reads the saved drive-to-share list
 * from a file in that subfolder. It uses CheckMappedExistsInBacksupSet to keep only the drives
 * that the backup set refers to. For service callers it also reconnects those drives through
 * MapNetworkDrive, which calls DisconnectNetworkDrive when Windows rejects the connection with
 * code 1219. GetUNCPath asks Windows for the share behind a path's drive letter and rebuilds the
 * path on that share.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Security.Principal;
using GarviNix.AppResource;
 

namespace GarviNix.Utility.UNC
{
    public  class UncUtil
    {
        #region UNC connection
        /// <summary>
        /// Sequential layout keeps the fields in the order the native NETRESOURCE structure
        /// expects, because the marshaller passes them to WNetAddConnection2 by position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class NETRESOURCE
        {
            public ResourceScope dwScope;
            public ResourceType dwType;
            public ResourceDisplayType dwDisplayType;
            public ResourceUsage dwUsage;
            public string lpLocalName;
            public string lpRemoteName;
            public string lpComment;
            public string lpProvider;
        }

        #region ENums

        /// <summary>
        /// The enum values are the raw numeric flags the Win32 networking functions read from the
        /// structure fields, so they must not be renumbered.
        /// </summary>
        private enum ResourceScope : int
        {
            RESOURCE_CONNECTED = 0x00000001,
            RESOURCE_GLOBALNET = 0x00000002,
            RESOURCE_REMEMBERED = 0x00000003,
            RESOURCE_RECENT = 0x00000004,
            RESOURCE_CONTEXT = 0x00000005

        };

        private enum ResourceType : int
        {
            RESOURCETYPE_ANY = 0x00000000,
            RESOURCETYPE_DISK = 0x00000001,
            RESOURCETYPE_PRINT = 0x00000002,
            RESOURCETYPE_RESERVED = 0x00000003
        };

        private enum ResourceUsage : int
        {
            RESOURCEUSAGE_CONNECTABLE = 0x00000001,
            RESOURCEUSAGE_CONTAINER = 0x00000002,
            RESOURCEUSAGE_NOLOCALDEVICE = 0x00000004,
            RESOURCEUSAGE_SIBLING = 0x00000008,
            RESOURCEUSAGE_ATTACHED = 0x00000010,
            RESOURCEUSAGE_ALL = (RESOURCEUSAGE_CONNECTABLE | RESOURCEUSAGE_CONTAINER | RESOURCEUSAGE_ATTACHED)
        };

        private enum ResourceDisplayType : int
        {
            RESOURCEDISPLAYTYPE_GENERIC = 0,
            RESOURCEDISPLAYTYPE_DOMAIN = 1,
            RESOURCEDISPLAYTYPE_SERVER = 2,
            RESOURCEDISPLAYTYPE_SHARE = 3,
            RESOURCEDISPLAYTYPE_FILE = 4,
            RESOURCEDISPLAYTYPE_GROUP = 5,
            RESOURCEDISPLAYTYPE_NETWORK = 6,
            RESOURCEDISPLAYTYPE_ROOT = 7,
            RESOURCEDISPLAYTYPE_SHAREADMIN = 8,
            RESOURCEDISPLAYTYPE_DIRECTORY = 9,
            RESOURCEDISPLAYTYPE_TREE = 10,
            RESOURCEDISPLAYTYPE_NDSCONTAINER = 11
        };
        #endregion
        /// <summary>
        /// Breaks the connection for a local device name or remote name. The flag and force
        /// arguments control profile removal and whether open files block the disconnect.
        /// </summary>
        [DllImport("mpr.dll")]
        public static extern int WNetCancelConnection2(string lpName, int dwFlags, bool fForce);

        /// <summary>
        /// Returns 0 on success or a Win32 error code; dwFlags 0 as used here asks for a connection
        /// that is not remembered in the user profile.
        /// </summary>
        [DllImport("mpr.dll")]
        private static extern int WNetAddConnection2(NETRESOURCE lpNetResource, string lpPassword, string lpUsername, int dwFlags);

        // Define WNetGetConnection
        [DllImport("mpr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int WNetGetConnection(
            [MarshalAs(UnmanagedType.LPTStr)] string localName,
            [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName,
            ref int length);

        /// <summary>
        /// Obtains a logon token for the given account; the token must be released with
        /// CloseHandle.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LogonUser(string pszUsername, string pszDomain, string pszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);


        /// <summary>
        /// Win32 success code, equal to the zero result that GetUNCPath tests for.
        /// </summary>
        const int NO_ERROR = 0;
        private string APPDATA_PATH = string.Empty;
        private string IBCOMMON = string.Empty;
        private string EXEPATH = string.Empty;
        /// <summary>
        /// Character capacity given to WNetGetConnection for the remote name buffer.
        /// </summary>
        private int MAX_PATH_LEN = 2048;
        /// <summary>
        /// Passed to WNetCancelConnection2 so that a remembered connection is also removed from the
        /// user profile.
        /// </summary>
        const int CONNECT_UPDATE_PROFILE = 0x00000001;

        #endregion
        /// <summary>
        /// The common subfolder name gets a trailing backslash so that APPDATA_PATH + IBCOMMON +
        /// file name forms a valid path. This works when APPDATA_PATH itself ends with a separator.
        /// </summary>
        public UncUtil(string sAppDataPath,string sExePath)
        {
            APPDATA_PATH = sAppDataPath;
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            if (!IBCOMMON.EndsWith("\\"))
            {
                IBCOMMON += "\\";
            }

        }

        /// <summary>
        /// To get UNC path based on the original path
        /// </summary>
        /// <param name="originalPath">Path like D:\Misc\Backup\SecondBkSet or a UNC share path</param>
        public string GetUNCPath(string originalPath)
        {
            try
            {
                Util m_util = new Util(APPDATA_PATH, EXEPATH);
                // Paths shorter than two characters cannot hold a drive letter and colon, so they
                // yield an empty string.
                if (originalPath.Length >= 2)
                {
                    // A trailing backslash is added so that a bare "D:" and "D:\" both resolve to
                    // the root of the drive.
                    if (!originalPath.EndsWith("\\"))
                    {
                        originalPath = originalPath + "\\";
                    }
                    StringBuilder sb = new StringBuilder(MAX_PATH_LEN);
                    int size = sb.Capacity;

                    // Only a colon in the second position is handled. Any other shape, such as
                    // \\server\share, returns an empty string.
                    if (originalPath.Substring(1, 1) == ":")
                    {
                        string sFirstChar;
                        sFirstChar = originalPath.Substring(0, 1);
                        char cFirstChar = '0';
                        if (!string.IsNullOrEmpty(sFirstChar))
                        {
                            cFirstChar = Convert.ToChar(sFirstChar);
                        }
                        // Accepts only ASCII letters A-Z and a-z as drive letters. Codes 65-90 and
                        // 97-122 cover the upper and lower case.
                        if ((cFirstChar >= 97 && cFirstChar <= 122) || (cFirstChar >= 65 && cFirstChar <= 90))
                        {
                            string mappedDrive = originalPath.Substring(0, 2);
                            // A zero result means the drive is a network connection, and sb now
                            // holds its share name.
                            int error = WNetGetConnection(mappedDrive, sb, ref size);
                            if (error == 0)
                            {
                                DirectoryInfo thisDir = new DirectoryInfo(originalPath);
                                // Removes the root "D:\" from the full path and appends the rest
                                // to the share name. For example, D:\Misc\Backup\ with D: mapped
                                // to \\srv\data gives rest Misc\Backup\ and the result
                                // \\srv\data\Misc\Backup\.
                                string rest = Path.GetFullPath(originalPath).Substring(Path.GetPathRoot(originalPath).Length);
                                return Path.Combine(sb.ToString().TrimEnd(), rest);
                            }
                            else
                            {
                                // A nonzero code means the drive is local, unmapped or otherwise
                                // failed; the code is traced and an empty string returned.
                                m_util.Write_Trace("Mapped drive connection has failed with = " + error.ToString() + " error, for the drive " + mappedDrive);
                                return "";
                            }

                        }
                        else
                        {
                            // The second character is a colon but the first is not a letter, so
                            // the path is returned unchanged with its trailing backslash.
                            return originalPath;
                        }
                    }
                    else
                    {
                        return "";

                    }
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                // Any exception, such as an invalid path from GetFullPath, is turned into an empty
                // string as well.
                return "";
            }
        }

        /// <summary>
        /// Connects the UNC share to the given drive letter under the given account, or the current
        /// one when user and password are null. The connection is not saved to the user profile.
        /// </summary>
        private bool MapNetworkDrive(string unc, string drive, string user, string password)
        {
            int retValue = 1;
            Util m_util = new Util(APPDATA_PATH, EXEPATH);
            try
            {
                NETRESOURCE netResource = new NETRESOURCE();
                netResource.dwScope = ResourceScope.RESOURCE_GLOBALNET;
                netResource.dwType = ResourceType.RESOURCETYPE_DISK;
                netResource.dwUsage = ResourceUsage.RESOURCEUSAGE_CONNECTABLE;
                netResource.dwDisplayType = ResourceDisplayType.RESOURCEDISPLAYTYPE_SHARE;
                netResource.lpLocalName = drive;
                netResource.lpRemoteName = unc;
                netResource.lpProvider = null;

                retValue = WNetAddConnection2(netResource, password, user, 0);
                // Error 1219 means this session already connects to the server with other
                // credentials. The drive is disconnected and false returned, and no retry is made
                // here.
                if (retValue == 1219)    //1219 - Multiple Connections found and will be cancelled
                {
                    DisconnectNetworkDrive(drive);
                    return false;
                }
                else
                {
                    // Any other return code, 0 included, is written to the trace, and the method
                    // returns true. Callers therefore log success for every code except 1219.
                    m_util.Write_Trace("MapNetworkDrive connect error : " + retValue);
                    return true;
                }
            }
            catch (Exception ex)
            {
                m_util.Write_Trace(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Disconnects without forcing, so Windows can refuse if files on the drive are open.
        /// Failures are ignored.
        /// </summary>
        private void DisconnectNetworkDrive(string drive)
        {
            try
            {
                WNetCancelConnection2(drive, CONNECT_UPDATE_PROFILE, false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reports whether any backup-set entry starts with the drive string, compared
        /// case-sensitively. For example, drive "Z:" matches entry "Z:\Docs\a.txt" but not
        /// "z:\Docs".
        /// </summary>
        public bool CheckMappedExistsInBacksupSet(List<string> lstBkSetData, string sMappedDrive)
        {
            try
            {
                if (string.IsNullOrEmpty(sMappedDrive) || lstBkSetData.Count == 0)
                {
                    return false;
                }
                foreach (string sData in lstBkSetData)
                {
                    // An entry shorter than the drive string makes Substring throw. The catch
                    // below then returns false for the whole call, even if a later entry would
                    // have matched.
                    if (sData.Substring(0, sMappedDrive.Length) == sMappedDrive)
                    {
                        return true;
                    }
                }
                
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Loads saved drive mappings, keeps those referenced by the backup set in lstMappedDrives,
        /// and for service callers reconnects them first. Entries are appended, so existing items
        /// in the list are kept.
        /// </summary>
        public void PutSharedFilesasBackupSet(EVSGlobals objGlobal, List<string> lstBkSetData, ref List<GlobalType.MappedDriveInfo> lstMappedDrives,string sCalledFrom)
        {
            string sBuffer = "";
            XmlDocument xmlDoc = null;

            Util m_util = new Util(APPDATA_PATH, EXEPATH);
            try
            {
                // The mapping file is read only if it exists; otherwise sBuffer stays empty and
                // nothing is added.
                if (File.Exists(APPDATA_PATH + IBCOMMON + ResourceDictionary.Resources.GetResource("UNCFile")))
                {
                    m_util.Read_File(APPDATA_PATH + IBCOMMON, ResourceDictionary.Resources.GetResource("UNCFile"), ref sBuffer);
                }
                
                if (sBuffer.Length > 0)
                {
                    // The file holds sibling item elements without a single root, so they are
                    // wrapped in a UNC element to form a loadable XML document.
                    sBuffer = "<UNC>" + sBuffer + "</UNC>";

                    xmlDoc = new XmlDocument();
                    // A null resolver stops the parser from fetching external DTDs or entities
                    // named in the file.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(sBuffer);

                    try
                    {
                        XmlNodeList xmlList = xmlDoc.SelectNodes("//item");
                        foreach (XmlNode node in xmlList)
                        {
                            GlobalType.MappedDriveInfo objMapInfo = new GlobalType.MappedDriveInfo();
                            // Each missing attribute becomes an empty string, so later checks
                            // compare against "" and never null.
                            if (node.Attributes["drive"] != null)
                            {
                                objMapInfo.drive = node.Attributes["drive"].Value;
                            }
                            else
                            {
                                objMapInfo.drive = "";
                            }
                            if (node.Attributes["unc"] != null)
                            {
                                objMapInfo.unc = node.Attributes["unc"].Value;
                            }
                            else
                            {
                                objMapInfo.unc = "";
                            }
                            if (node.Attributes["machine"] != null)
                            {
                                objMapInfo.machine = node.Attributes["machine"].Value;
                            }
                            else
                            {
                                objMapInfo.machine = "";
                            }
                            if (node.Attributes["authunticate"] != null)
                            {
                                objMapInfo.authunticate = node.Attributes["authunticate"].Value;
                            }
                            else
                            {
                                objMapInfo.authunticate = "";
                            }
                            if (node.Attributes["username"] != null)
                            {
                                objMapInfo.username = node.Attributes["username"].Value;
                            }
                            else
                            {
                                objMapInfo.username = "";
                            }
                            if (node.Attributes["password"] != null)
                            {
                                // The stored password is decoded with Util.DecryptPwd before it is
                                // used for the connection.
                                objMapInfo.password = Util.DecryptPwd(node.Attributes["password"].Value);
                            }
                            else
                            {
                                objMapInfo.password = "";
                            }
                            
                            bool bReq = CheckMappedExistsInBacksupSet(lstBkSetData, objMapInfo.drive);
                            // Only callers named "service" or "int-service", in any letter case,
                            // reconnect drives. Other callers just collect the matching entries.
                            if (sCalledFrom.ToLowerInvariant() == "service" || sCalledFrom.ToLowerInvariant() == "int-service")
                            {
                                if (!string.IsNullOrEmpty(objMapInfo.unc))
                                {
                                    if (bReq)
                                    {                                        
                                        // The value "1" means stored credentials are used. Any
                                        // other value passes null for both, so the connection uses
                                        // the current account.
                                        if (objMapInfo.authunticate == "1")
                                        {
                                            if (this.MapNetworkDrive(objMapInfo.unc, objMapInfo.drive, objMapInfo.username, objMapInfo.password))
                                            {
                                                m_util.Write_Trace("MapNetworkDrive successful : " + objMapInfo.drive);
                                            }
                                            else
                                            {
                                                m_util.Write_Trace("Failed to connect MapNetworkDrive : " + objMapInfo.drive);
                                            }
                                        }
                                        else
                                        {
                                            if (this.MapNetworkDrive(objMapInfo.unc, objMapInfo.drive, null, null))
                                            {
                                                m_util.Write_Trace("MapNetworkDrive successful : " + objMapInfo.drive);
                                            }
                                            else
                                            {
                                                m_util.Write_Trace("Failed to connect MapNetworkDrive : " + objMapInfo.drive);
                                            }
                                        }                                                                               
                                    }
                                }
                            }                        
                            
                            // Matching entries are added whether or not a connection was attempted
                            // or succeeded.
                            if (bReq)
                            {
                                lstMappedDrives.Add(objMapInfo);
                            }
                        }
                    }
                    catch
                    {
                        // An XML or processing error stops the loop. Entries already added to
                        // lstMappedDrives stay in the list.
                        return;
                    }

                }
            }
            catch
            {
            }

        }
    }
}
