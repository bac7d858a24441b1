/*
 * Measures the total byte size of a folder, first through the COM FileSystemObject and, when that
 * gives zero, through a recursive native FindFirstFile/FindNextFile walk that adds into the shared
 * Foldersize field. It also looks up mail paths in a table, prepares a database directory, and
 * decides when to rebuild the cloud listing from a per-user status and date entry kept in a user
 * profile. GetDBStatusAndDate parses that entry, RecalculateListing chooses between recalculating
 * and only showing the quota, and CallReCalculateListing requests the rebuild and rewrites the
 * entry with status "0" and today's date.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Data.SqlClient;
using System.Threading;

using GarviNix.Utility;

namespace Client.Utility
{
    public class Clientutil
    {
        /// <summary>
        /// Fixes the inline character count marshaled for cFileName in WIN32_FIND_DATA.
        /// </summary>
        public const int MAX_PATH = 3072;
        public const int MAX_ALTERNATE = 14;

        /// <summary>
        /// FindFirstFile results are compared against this handle value to detect a search that
        /// could not start.
        /// </summary>
        private IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// Running total that GetFolderSizeitems adds to and never resets, so a second direct scan on
        /// the same instance returns the sum of both scans; CalculateSize clears it before its scan.
        /// </summary>
        public long Foldersize = 0;

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindFirstFile(string lpFileName, out WIN32_FIND_DATA lpFindFileData);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        public static extern bool FindNextFile(IntPtr hFindFile, out WIN32_FIND_DATA lpFindFileData);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool FindClose(IntPtr hFindFile);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern int GetFileAttributes(string lpFileName);

        [DllImport("Kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern IntPtr CreateFile(
             string fileName,
             [MarshalAs(UnmanagedType.U4)] FileAccess fileAccess,
             [MarshalAs(UnmanagedType.U4)] FileShare fileShare,
             IntPtr securityAttributes,
             [MarshalAs(UnmanagedType.U4)] FileMode creationDisposition,
            int flags,
            IntPtr template);

        [DllImport("kernel32", CharSet = CharSet.Auto, SetLastError = true, ExactSpelling = true)]
        internal static extern Int32 CloseHandle(IntPtr hObject);

        private List<string> lstFileFolderFullPath = new List<string>();
        private List<string> lstFilePartial = new List<string>();
        private List<string> lstFolderPartial = new List<string>();

        /// <summary>
        /// The marshaler copies these fields in declaration order, so the order must match the
        /// native find-data record; the two size halves are combined in GetFolderSizeitems.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WIN32_FIND_DATA
        {
            public FileAttributes dwFileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
            public uint nFileSizeHigh;
            public uint nFileSizeLow;
            public uint dwReserved0;
            public uint dwReserved1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string cFileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_ALTERNATE)]
            public string cAlternate;
        }

        protected string APPDATA_PATH = string.Empty;
        protected string EXEPATH = string.Empty;
        private string IBWINSERVERINI = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;

        protected string IBCOMMON = string.Empty;
        public GarviNix.Utility.GlobalType.LocalDatabase StructLDB;

        private GlobalOperation GlobalOp = new GlobalOperation();

        public Clientutil()
        {
        }

        #region Calculate Folder Sizes
        /// <summary>
        /// Calc1
        /// </summary>
        public long CalculateSize(string Folderlist)
        {
            // GetWSHFolderSize returns 0 both for an empty folder and for any COM failure, so a
            // zero here always triggers the native fallback scan.
            long folderSize = (long)CalcFolderSize(Folderlist);
            if (folderSize == 0)
            {
                // The running total is cleared first because GetFolderSizeitems only adds to it
                // and returns the accumulated value.
                Foldersize = 0;
                folderSize = GetFolderSizeitems(Folderlist, "*.*", false);
            }
            return folderSize;
        }

        public string StripNull(string strdata, bool bflag)
        {
            string strStripdata;
            try
            {
                // Removes only trailing newline and null characters. Any exception, such as a null
                // input, yields an empty string instead.
                strStripdata = strdata.ToString().TrimEnd('\n', '\0').ToString();
                return strStripdata;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Gives the recursive byte total under sEnumPath, or the size of a single match when bFile
        /// is true. Each directory level adds into the shared Foldersize field and returns that
        /// field, not a per-call sum. Any exception stops the walk and returns whatever has been
        /// added so far.
        /// </summary>
        public long GetFolderSizeitems(string sEnumPath, string SearchCriteria, bool bFile)
        {
            IntPtr fileHandle = new IntPtr(-1);
            string tname1 = "";
            WIN32_FIND_DATA findData = new WIN32_FIND_DATA();
            bool bfound = false;
            string startPath = "";
            string findStr = "";
            string nextDir = "";
            string UnipathPrefix = @"\\?\";
            int did_something = 0;
            try
            {
                nextDir = sEnumPath;
                if (!bFile)
                {
                    // A bare drive letter becomes a drive root, so "C" turns into "C:\" before the
                    // search pattern is appended. For example, "C" with "*.*" gives "C:\*.*"
                    // followed by a null character.
                    if (nextDir.Length == 1)
                    {
                        nextDir += ":\\";
                    }
                    if (!nextDir.EndsWith("\\"))
                    {
                        nextDir += "\\";
                    }
                    findStr = nextDir + SearchCriteria + "\0";
                }
                else
                {
                    // In file mode the path is passed as given, so it must already name the file
                    // or pattern to match.
                    findStr = nextDir;
                }
                // Search strings longer than 240 characters get the \\?\ prefix, which lets the
                // Win32 file functions accept paths beyond the usual length limit.
                if (findStr.Length > 240)
                {
                    fileHandle = FindFirstFile(UnipathPrefix + findStr, out findData);
                }
                else
                {
                    fileHandle = FindFirstFile(findStr, out findData);
                }

                if (fileHandle != INVALID_HANDLE_VALUE)
                {
                    do
                    {
                        // Sleeping 1 ms per entry yields the CPU during long scans, at the cost of
                        // at least one millisecond for every entry found.
                        System.Threading.Thread.Sleep(1);
                        did_something++;
                        // The "." and ".." entries are skipped because following them would
                        // re-scan the current or parent directory without end.
                        tname1 = StripNull(findData.cFileName, false);
                        if (tname1 != "." && tname1 != "..")
                        {
                            findData.cFileName = StripNull(findData.cFileName, false);
                            // In a do-while loop, continue jumps straight to the loop condition,
                            // so this branch fetches the next entry itself and the FindNextFile
                            // call at the end of the body is not repeated.
                            if (findData.cFileName.CompareTo("") == 0)
                            {
                                bfound = FindNextFile(fileHandle, out findData);
                                continue;
                            }
                            else
                            {
                                // In file mode startPath stays empty, so the attribute check uses
                                // the path itself and the directory branch is never taken.
                                if (!bFile)
                                {
                                    startPath = findData.cFileName;
                                }
                            }
                            if (did_something % 10 == 0)
                            {
                                did_something = 0;
                            }
                            if (!(GetFileAttributes(nextDir + startPath) == 22))
                            {
                                // Subdirectories recurse with the same pattern. The nested call
                                // adds into Foldersize directly, so its return value is not needed
                                // here.
                                if ((startPath != "" && (findData.dwFileAttributes & FileAttributes.Directory) != 0))
                                {
                                    GetFolderSizeitems(nextDir + startPath, SearchCriteria, bFile);
                                }
                                else
                                {
                                    // The size arrives as two 32-bit halves. For example, a high
                                    // part of 1 and a low part of 5 give 4294967296 + 5 =
                                    // 4294967301 bytes.
                                    Int64 length = ((Int64)findData.nFileSizeHigh << 32) + findData.nFileSizeLow;
                                    Foldersize += length;
                                }
                            }
                        }
                        bfound = FindNextFile(fileHandle, out findData);
                    } while (bfound == true);
                    // The handle is closed once here and then marked invalid, so it is not closed
                    // a second time.
                    if (fileHandle != INVALID_HANDLE_VALUE)
                    {
                        FindClose(fileHandle);
                        fileHandle = INVALID_HANDLE_VALUE;
                    }
                }
                if (fileHandle != INVALID_HANDLE_VALUE)
                {
                    FindClose(fileHandle);
                    fileHandle = INVALID_HANDLE_VALUE;
                }
            }
            catch
            {

            }
            // Because the field is shared, this value also includes anything left over from
            // earlier scans on the same instance that were not cleared.
            return Foldersize;
        }
        #endregion Calculate Folder Sizes
        #region Windows User Logs
        public string GetDatabasePath()
        {
            try
            {
                // Creates the directory chain for APPDATA_PATH if needed. If that fails, an empty
                // string is returned in place of the path.
                GarviNix.Utility.Util.CreateDirStructure(APPDATA_PATH);
                return APPDATA_PATH;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public bool GetSpecialFolderPaths(string sKey, ref string strOutMailPath)
        {
            try
            {
                Hashtable sMailPath = GarviNix.Utility.Util.GetMailPaths();

                // When the table is null or empty, strOutMailPath keeps its incoming value and the
                // method still returns true. False is returned only when an exception occurs.
                if (sMailPath != null && sMailPath.Count > 0)
                {
                    if (sMailPath.ContainsKey(sKey))
                    {
                        strOutMailPath = sMailPath[sKey].ToString();
                    }
                    else
                    {
                        strOutMailPath = "";
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion Windows User Logs

        #region EVS
        public void RecalculateListing(string sCallingFrom)
        {
            GlobalOperation GlobalOp = new GlobalOperation();
            string ReCalculateUserName = string.Empty;
            string ReCalculateStatus = string.Empty;
            string DayDifference = string.Empty;
            int TotalDays = 0;
            Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            Client.ClientEVSOperations.EVSGetQuota objQuota = new Client.ClientEVSOperations.EVSGetQuota();
            // The quota is shown from the stored file before any decision, so the user sees a
            // value even when no recalculation follows.
            objQuota.RSyncQuotaDisplay("QuotaFromFile", string.Empty);
            try
            {
                // Fills the status and the whole number of days since the stored date. If no entry
                // exists, the status stays empty and the day count stays 0.
                GetDBStatusAndDate(UserDetails.GetUserDetailsObj().sUsername, ref ReCalculateStatus, ref TotalDays);
                // An empty status, meaning no stored entry, or status "0" always triggers a
                // rebuild. Status "2" triggers one only under the caller and user conditions
                // below.
                if (ReCalculateStatus == "0" || ReCalculateStatus == "2" || ReCalculateStatus == string.Empty)
                {
                    if (ReCalculateStatus.Equals("2"))
                    {
                        // ReCalculateCurrentUser holds the name last written by
                        // CallReCalculateListing, and a rebuild happens only when the current user
                        // is a different one.
                        objUtil.ReadUserProfile(GlobalOp.sAppPath + objUtil.IBCOMMON + "\\", objUtil.IBWINIDRIVEINI, objUtil.ELMERAIDRIVE, "ReCalculateCurrentUser", ref ReCalculateUserName);
                        // A call from the quota path needs at least one day since the stored date.
                        // A call from login needs no minimum age.
                        if (sCallingFrom.Equals("Quota") && TotalDays >= 1)
                        {
                            if (!UserDetails.GetUserDetailsObj().sUsername.Equals(ReCalculateUserName))
                            {
                                CallReCalculateListing();
                            }
                        }
                        else if (sCallingFrom.Equals("Login"))
                        {
                            if (!UserDetails.GetUserDetailsObj().sUsername.Equals(ReCalculateUserName))
                            {
                                CallReCalculateListing();
                            }
                        }
                    }
                    else
                    {
                        CallReCalculateListing();
                    }
                }
                else if (ReCalculateStatus == "1" && TotalDays >= 1 && sCallingFrom.Equals("Quota"))
                {
                    CallReCalculateListing();
                }
                else if (ReCalculateStatus == "1" && TotalDays >= 7 && sCallingFrom.Equals("Login"))
                {
                    CallReCalculateListing();
                }
                else if (ReCalculateStatus == "1")
                {
                    objQuota.RSyncQuotaDisplay("CalculateAndDisplay", string.Empty);
                }
            }
            catch (Exception Reason)
            {
                objUtil.Write_Trace("RecalculateListing: " + Reason.Message);
            }
        }

        public void CallReCalculateListing()
        {
            GlobalOperation GlobalOp = new GlobalOperation();
            Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            try
            {
                Client.ClientEVSOperations.EVSGetQuota objQuota = new Client.ClientEVSOperations.EVSGetQuota();
                // Marks the listing for rebuild, then records status "0" with today's date in
                // MM/dd/yyyy form. That is the format GetDBStatusAndDate later slices by position.
                objUtil.SetRestLdbIniUploadListing("RecalculateListing", UserDetails.GetUserDetailsObj().sUsername, false);
                objUtil.WriteUserProfile(GlobalOp.sAppPath + objUtil.IBCOMMON + "\\", objUtil.IBWINIDRIVEINI, objUtil.ELMERAIDRIVE, "ReCalculate_" + UserDetails.GetUserDetailsObj().sUsername, "0" + "<<" + DateTime.Now.ToString("MM/dd/yyyy"));
                // Storing the user here is what later lets RecalculateListing skip status "2"
                // rebuilds for this same user.
                objUtil.WriteUserProfile(GlobalOp.sAppPath + objUtil.IBCOMMON + "\\", objUtil.IBWINIDRIVEINI, objUtil.ELMERAIDRIVE, "ReCalculateCurrentUser", UserDetails.GetUserDetailsObj().sUsername);
                string dbStatus = string.Empty;
                string DayDifference = string.Empty;
            }
            catch (Exception Reason)
            {
                objUtil.Write_Trace("CallReCalculateListing: " + Reason.Message);
            }
        }

        public void GetDBStatusAndDate(string sUserName, ref string dbStatus, ref int totalDays)
        {
            string dbStatusValues = string.Empty;
            string Dbdate = string.Empty;
            GlobalOperation GlobalOp = new GlobalOperation();
            Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            // The profile key is built from the current user held in UserDetails. Its value is
            // expected to look like "status<<MM/dd/yyyy".
            objUtil.ReadUserProfile(GlobalOp.sAppPath + objUtil.IBCOMMON + "\\", objUtil.IBWINIDRIVEINI, objUtil.ELMERAIDRIVE, "ReCalculate_" + UserDetails.GetUserDetailsObj().sUsername, ref dbStatusValues);
            try
            {
                if (dbStatusValues.Trim().Length > 0)
                {
                    // If the value has no "<<" part, sData[1] throws after dbStatus is already
                    // set. The catch then leaves totalDays unchanged.
                    string[] sData = dbStatusValues.Split(new string[] { "<<" }, StringSplitOptions.RemoveEmptyEntries);
                    dbStatus = sData[0]; Dbdate = sData[1];
                    // The date is read by character position: characters 0 to 1 are the month, 3
                    // to 4 the day, and 6 to 9 the year, matching the format written in
                    // CallReCalculateListing.
                    DateTime lastDate = new DateTime(int.Parse(Util.ConvertToType("Int32", Dbdate.Substring(6, 4))), int.Parse(Util.ConvertToType("Int32", Dbdate.Substring(0, 2))), int.Parse(Util.ConvertToType("Int32", Dbdate.Substring(3, 2))));
                    TimeSpan noOfDates = DateTime.Now.Subtract(lastDate);
                    // The cast truncates, so 1.9 elapsed days counts as 1.
                    totalDays = (int)noOfDates.TotalDays;
                }
            }
            catch
            {
            }
        }
        #endregion EVS

        #region Calculate FolderSize

        public double GetWSHFolderSize(string Fldr)
        {
            try
            {
                // The COM FileSystemObject totals the folder's contents itself. Any failure, such
                // as a missing or inaccessible folder, returns 0.
                IWshRuntimeLibrary.FileSystemObject FSO = new IWshRuntimeLibrary.FileSystemObject();
                double dFldrSize = Convert.ToDouble(FSO.GetFolder(Fldr).Size);
                // The COM reference is released right after the size is read, so the object does
                // not wait for garbage collection.
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(FSO);
                return dFldrSize;
            }
            catch
            {
                return 0;
            }

        }

        /// <summary>
        /// Calc2
        /// </summary>
        public double CalcFolderSize(string folderPath)
        {
            double dFolderSize = 0;
            try
            {
                dFolderSize = GetWSHFolderSize(folderPath);
                return dFolderSize;
            }
            catch
            {
                return dFolderSize;
            }
        }

        #endregion
    }
}
