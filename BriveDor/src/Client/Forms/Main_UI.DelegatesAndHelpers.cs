using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Client.TreeViews;

using GarviNix.TCP;
using GarviNix.Utility;

using TreeView.Controls.Tree;

// ReSharper disable IdentifierTypo

namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        #region Variable initialization

        /// <summary>
        /// These fields are static, so each value is shared process-wide rather than held per
        /// struct instance.
        /// </summary>
        public struct SearchPage
        {
            public static string m_SearchPageStart = "";
            public static string m_SearchPageEnd = "";
        }

        /// <summary>
        /// Static, so this flag is shared by all instances and threads. Nothing here synchronizes
        /// reads and writes.
        /// </summary>
        private static bool mutexIsLocked = false;

        /// <summary>
        /// Seeded with a single "0" entry, so the list is not empty at startup. Being static, it is
        /// shared by every Main_UI instance.
        /// </summary>
        private static List<string> SearchPages = new List<string>() { "0" };

        private static List<string> SearchRefIds = new List<string>() { "0" };

        private static List<string> SearchFrestypes = new List<string>() { "0" };

        public static bool m_bRefreshRemoteTree = false;
        //Scheduler Variable

        /// <summary>
        /// The b show quota exceed
        /// </summary>
        public static bool bShowQuotaExceed = true;
        /// <summary>
        /// The STO p_ portable delete
        /// </summary>
        public static bool STOP_PORTABLE_DELETE = false;
        /// <summary>
        /// Manual backup-{Started via Backup Now or HP Button
        /// </summary>
        public static bool bBackupIsRunning = false;
        /// <summary>
        /// The current progress for backup set
        /// </summary>
        public static bool bBackupShowProgreesPanel = false;

        public static string CurrentProgressForBkpsetName { get; set; } = string.Empty;

        /// <summary>
        /// Scheduled backup is running
        /// </summary>
        private static bool bSchBackupIsRunning = false;

        /// Manual Restore -{Restore was started via Restore now}

        /// <summary>
        /// Th_s the restore is running
        /// </summary>
        public static bool bRestoreIsRunning = false;
        /// <summary>
        /// The Show Restore Progress value
        /// </summary>
        public static bool bRestoreShowProgreesPanel = false;
        /// <summary>
        /// The m SCH res is running
        /// </summary>
        private static bool bSchRestoreIsRunning = false;

        /// <summary>
        /// The b bare backup is running
        /// </summary>
        private static bool bDiskImageRunning = false;

        /// <summary>
        /// The BACKU p_ DUMM y_ PROGRESS
        /// </summary>
        private static double BACKUP_DUMMY_PROGRESS = 0;
        /// <summary>
        /// The RESTOR e_ DUMM y_ PROGRESS
        /// </summary>
        private static double RESTORE_DUMMY_PROGRESS = 0;

        public static bool IsCPUThrottleEnabled = false;

        #endregion

        #region Nested Classes

        /// <summary>
        /// this struct is used to get the automapping fileslist
        /// </summary>
        public struct STRUCTAUTOFILELIST
        {
            public string sGetLotusNotes;
            public string sGetYahooPath;
            public string sGetMSNPath;
            public string sGetDesktopPath;
            public string sGetMyDocumentsPath;
            public string sGetMyMusicPath;
            public string sGetMyPicturesPath;
            public string sGetMyVideosPath;
            public string sGetMyFavouritesPath;
            public string sGetOutlkExpAddrBookPath;
            public string sGetMozillaPath;
            public string sGetAutoOutlkExpPath;
            public string sGetAutoMSOutlkPath;
        }

        #endregion Nested Classes

        #region Structures

        /// <summary>
        /// The field order and pointer-sized fields follow the Win32 COPYDATASTRUCT layout used
        /// with WM_COPYDATA. nint keeps dwData and lpData correct on both 32-bit and 64-bit
        /// processes. cbData is the byte length of the block at lpData.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public nint dwData;
            public int cbData;
            public nint lpData;
        }

        /// <summary>
        /// Struct FolderSizeList for pulby out the folder size
        /// </summary>

        public struct FolderSizeList
        {
            public string Folderpath;
            public long FolderSize;
            public long DateTime;
            public int EnumStatus;
        }

        #endregion Structures

        #region Delegates

        private delegate void AddItemCallback();

        /// <summary>
        /// Delegate Win32WndProc for portable dirve
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="msg"></param>
        /// <param name="Wparam"></param>
        /// <param name="lparam"></param>
        private delegate int Win32WndProc(int hWnd, int msg, nint Wparam, nint lparam);

        /// <summary>
        /// Change Tabe index delegate
        /// </summary>
        private delegate void ChangeTabIndex();

        private delegate void DataReceiveHandler(object sender, EventArgs e);

        private delegate void DataReceivedHandler(ProgressResponse response);

        private delegate void EndDelegate();

        private delegate void PauseDelegate(bool bpause);

        private delegate string PortableDelegate();

        private delegate void ShowProgressDelegate();

        /// <summary>
        /// Delegate View Log
        /// </summary>
        private delegate void ViewLog();

        private delegate string[] copydelegate();

        private delegate DialogResult delDisplaySummary();

        private delegate string delGetMirrorPath();

        private delegate bool delMirrorPath();

        private delegate void delUICall();

        private delegate void valueDelegate();

        #endregion Delegates

        #region AllMethods
        
        /// <summary>
        /// Checks if the set is default.
        /// </summary>
        /// <param name="set">The set.</param>
        /// <returns><c>true</c> if [is default set] [the specified set]; otherwise, <c>false</c>.</returns>
        private bool IsDefaultSet(string set)
        {
            // This comparison is ordinal and case-sensitive, unlike IsCurrentBackupSet. A null set
            // throws.
            return set.Equals(DEFAULT_BKPSET);
        }

        /// <summary>
        /// Determines whether [is current backup set] [the specified s].
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns><c>true</c> if [is current backup set] [the specified s]; otherwise, <c>false</c>.</returns>
        private bool IsCurrentBackupSet(string s)
        {
            // Only the stored set name is trimmed. A leading or trailing space in s prevents a
            // match. A null s throws.
            return s.ToLowerInvariant() == m_CurrentBackupSet.Trim().ToLowerInvariant();
        }

        #endregion AllMethods
    }

    /// <summary>
    ///this class is used to display the backupset details tooltip in the backupset dropdown
    /// </summary>
    public class BackupsetDetails
    {
        public string BackupsetName = "";
        public int ItemCount;
        /// <summary>
        /// Starts as an empty list rather than null. Nothing here keeps ItemCount equal to
        /// lstBkpItems.Count.
        /// </summary>
        public List<string> lstBkpItems = new List<string>();
    }

    public static class ComboBoxExtensions
    {
        #region AllMethods

        /// <summary>
        /// Contains String extension to string here
        /// </summary>
        /// <param name="collecton">The collection can be string type passed here</param>
        /// <param name="item">item is the string item passed here</param>
        /// <param name="ignoreCase">Ignore case is alnoe given for checking case sensetive</param>
        /// <returns>
        ///   <c>true</c> if [contains string] [the specified collecton]; otherwise, <c>false</c>.
        /// </returns>
        public static bool ContainsString(this ComboBox.ObjectCollection collecton, string item, bool ignoreCase) => collecton.Cast<object>().Any(entry => entry is string i && string.Compare(i, item, ignoreCase) == 0);

        /// <summary>Runs the action on the combo box's own thread.</summary>
        public static void InvokeIfRequired(this ComboBox comboBox, MethodInvoker action)
        {
            if (comboBox.InvokeRequired)
                comboBox.Invoke(action);
            else
                action();
        }

        #endregion AllMethods
    }

    #region Custom Sorting

    /// <summary>
    /// Alphabetic Sorting
    /// </summary>
    public class CompareNames : IComparer<TreeNodeAdv>
    {
        public int Compare(TreeNodeAdv node1, TreeNodeAdv node2)
        {
            try
            {
                BaseItem t1, t2;
                t1 = node1.Tag as BaseItem;
                t2 = node2.Tag as BaseItem;
                // A Tag that is not a BaseItem casts to null, and the resulting exception is
                // caught so that pair compares as equal. Names compare case-insensitively, so
                // "a.txt" and "A.TXT" tie.
                return string.Compare(t1!.Name, t2!.Name, true);
            }
            catch (System.Exception)
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Size Sorting
    /// </summary>
    public class CompareSizes : IComparer<TreeNodeAdv>
    {
        public int Compare(TreeNodeAdv node1, TreeNodeAdv node2)
        {
            int iReturn = 0;
            try
            {
                BaseItem t1, t2;
                t1 = node1.Tag as BaseItem;
                t2 = node2.Tag as BaseItem;
                // If either node holds a FolderItem, the pair compares as equal. A folder
                // therefore ties with every file and keeps no fixed place in a size sort.
                if (node1.Tag is FolderItem || node2.Tag is FolderItem)
                    return 0;
                // Sizes are compared after conversion through Util.GetSizeinBytes, not as raw Size
                // strings. Any exception leaves iReturn at 0, so the pair ties.
                if (Util.GetSizeinBytes(t1!.Size) > Util.GetSizeinBytes(t2!.Size))
                    iReturn = 1;
                else if (Util.GetSizeinBytes(t1.Size) < Util.GetSizeinBytes(t2.Size))
                    iReturn = -1;
            }
            catch
            {
            }
            return iReturn;
        }
    }

    /// <summary>
    /// Date modified comparer
    /// </summary>
    public class CompareModifiedDates : IComparer<TreeNodeAdv>
    {
        public int Compare(TreeNodeAdv node1, TreeNodeAdv node2)
        {
            try
            {
                BaseItem t1, t2;
                t1 = node1.Tag as BaseItem;
                t2 = node2.Tag as BaseItem;
                // DateTime.Parse uses the current culture. A Date that fails to parse in that
                // culture makes the pair compare as equal.
                var dt1 = DateTime.Parse(t1!.Date);
                return dt1.CompareTo(DateTime.Parse(t2!.Date));
            }
            catch (System.Exception)
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Versions comparer
    /// </summary>
    public class CompareVersions : IComparer<TreeNodeAdv>
    {
        public int Compare(TreeNodeAdv node1, TreeNodeAdv node2)
        {
            int res;
            try
            {
                BaseItem t1, t2;
                t1 = node1.Tag as BaseItem;
                t2 = node2.Tag as BaseItem;
                // Versions compare as integers, so 9 sorts before 10, unlike the string order
                // where "10" comes before "9". A missing or non-numeric Version makes the pair
                // equal.
                var v1 = int.Parse(t1!.Version);
                res = v1.CompareTo(int.Parse(t2!.Version));
            }
            catch (System.Exception)
            {
                res = 0;
            }
            return res;
        }
    }

    #endregion Custom Sorting

    #region Custom Classes

    /// <summary>
    /// Stores version details
    /// </summary>
    public class VersionDetails
    {
        /// <summary>
        /// Both values are set only in the constructor and exposed read-only, so a VersionDetails
        /// does not change after creation.
        /// </summary>
        private string versionString;
        private string versionIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionDetails"/> class.
        /// </summary>
        /// <param name="versionName">Name of the version.</param>
        /// <param name="versionIndex">Index of the version.</param>

        public VersionDetails(string versionName, string versionIndex)
        {
            versionString = versionName;
            this.versionIndex = versionIndex;
        }

        #region Property Getter

        /// <summary>
        /// Gets the version string.
        /// </summary>
        /// <returns></returns>
        public string VersionString => versionString;

        /// <summary>
        /// Gets the index of the version.
        /// </summary>
        /// <returns></returns>
        public string VersionIndex => versionIndex;

        #endregion Property Getter
    }

    #endregion Custom Classes

    #region exclude items duplicates

    internal class CompareExcludeItems : IEqualityComparer<string>
    {
        #region Public Methods
        
        /// <summary>
        /// Equalses the specified items.
        /// </summary>
        /// <param name="x">The item one.</param>
        /// <param name="y">The item two.</param>
        /// <returns><c>true</c> if the specified x equals y; otherwise, <c>false</c>.</returns>
        bool IEqualityComparer<string>.Equals(string x, string y)
        {
            // Equality is ordinal and case-sensitive, so paths that differ only in case stay
            // distinct. A null x throws.
            return x.Equals(y);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <param name="obj">The input.</param>
        /// <returns>the hashcode</returns>
        int IEqualityComparer<string>.GetHashCode(string obj)
        {
            // Uses the string's own hash so it agrees with the ordinal Equals above. A null obj
            // throws.
            return obj.GetHashCode();
        }
        
        #endregion Public Methods
    }

    #endregion exclude items duplicates
}
