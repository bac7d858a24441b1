/*
 * Supplies the data for a file-system tree view. An empty path yields a single root node, the root
 * expands to the default backup-set entries and the local drives, and any other node expands to
 * its directory contents. Each GetChildren enumeration first reloads four exclusion lists from
 * text files in the common folder, and CheckIfExcluded and regex patterns use those lists to set
 * IsExcluded on the items. A directory is listed on a worker thread (GetFilesFolders) while
 * GetChildren keeps the UI pumping messages, then sorts and marks the results. GetDiskInformation
 * checks each drive against a shared disk-information list so external or USB disks are hidden,
 * and the CancelThreads flag lets outside code stop the worker early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;
using GarviNix.Utility;
using System.IO;
using TreeView.Controls.Tree;
using System.Windows.Forms;
using System.ComponentModel;
using GarviNix.AppResource;

namespace DralaTec.CustomControls.TreeView.TreeViewReferences
{
    public class Model : ITreeModel
    {
        /// <summary>
        /// Reset at the start of each GetChildren enumeration and, for a directory node, filled
        /// with its sorted children.
        /// </summary>
        private List<BaseItem> _itemsToRead;
        BackgroundWorker _worker = null;
        internal List<string> excludedfolders { get; set; }
        internal List<string> excludedfiles { get; set; }
        internal List<string> excludedpartialfolders { get; set; }
        internal List<string> excludedpartialfiles { get; set; }
        public List<SpecialItem> SpclItems { get; set; }
        /// <summary>
        /// Folder name read from the application resources; exclusion files are looked up at
        /// Util.GetLocalPath() + IBCOMMON + a backslash + the file name.
        /// </summary>
        readonly string IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");

        /// <summary>
        /// Read by the worker in GetFilesFolders before each directory entry. Setting it to true
        /// stops the listing at the next entry, and GetChildren then shows whatever was collected
        /// up to that point.
        /// </summary>
        public bool CancelThreads
        {
            get
            {
                return _cancelthreads;
            }
            set
            {
                _cancelthreads = value;
            }
        }

        public const int MAX_PATH = 3072;
        public const int MAX_ALTERNATE = 14;

        /// <summary>
        /// WIN32_FIND_DATA structure for file searching result
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WIN32_FIND_DATA
        {
            public FileAttributes dwFileAttributes;  // File Attributes
            public System.Runtime.InteropServices.FILETIME ftCreationTime;
            public System.Runtime.InteropServices.FILETIME ftLastAccessTime;
            public System.Runtime.InteropServices.FILETIME ftLastWriteTime;     // Time of last change
            /// <summary>
            /// The full file size is (nFileSizeHigh &lt;&lt; 32) | nFileSizeLow, so a high part of
            /// 1 and a low part of 0 give 4294967296 bytes.
            /// </summary>
            public uint nFileSizeHigh;  // File length (High bytes)
            public uint nFileSizeLow; // File length (Low bytes)
            public uint dwReserved0;
            public uint dwReserved1;
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string cFileName;
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = MAX_ALTERNATE)]
            public string cAlternate;
        }

        /// <summary>
        /// Call to FindFirstFile win32 api
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindFirstFile(string lpFileName, out WIN32_FIND_DATA lpFindFileData);
        GarviNix.Utility.Util objUtil;
        /// <summary>
        /// When false, drives whose type is Network are dropped from the root listing.
        /// </summary>
        public bool bshowmappeddrives;
        private bool _cancelthreads;
        /// <summary>
        /// When false, GetExcludedPaths leaves all four exclusion lists empty, so no item is marked
        /// excluded.
        /// </summary>
        public bool canExcludefiles;
        /// <summary>
        /// Passed to the RootItem that is yielded for an empty tree path.
        /// </summary>
        public string RootStr;
        /// <summary>
        /// Starts with four empty exclusion lists so CheckIfExcluded and the pattern checks work
        /// before GetExcludedPaths has run. GetChildren replaces these lists on each enumeration.
        /// </summary>
        public Model(string str)
        {
            SpclItems = new List<SpecialItem>();
            RootStr = str;
            objUtil = new GarviNix.Utility.Util(Util.GetLocalPath(), Application.StartupPath);
            excludedfiles = new List<string>();
            excludedfolders = new List<string>();
            excludedpartialfiles = new List<string>();
            excludedpartialfolders = new List<string>();
        }

        /// <summary>
        /// Makes an exact, case-insensitive match of a full path against the folder list and then
        /// the file list; prefix and pattern matches are not checked here. For example, "c:\temp"
        /// matches an entry "C:\TEMP" but not "C:\TEMP\".
        /// </summary>
        private bool CheckIfExcluded(string str)
        {
            if (Enumerable.Contains(excludedfolders, str, StringComparer.InvariantCultureIgnoreCase))
                return true;
            else
            {
                if (Enumerable.Contains(excludedfiles, str, StringComparer.InvariantCultureIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reads one exclusion file and returns one entry per non-empty line. Splitting on both CR
        /// and LF with RemoveEmptyEntries turns "a\r\nb\r\n" into ["a", "b"]. A missing file or
        /// empty content gives an empty list, not null.
        /// </summary>
        private List<string> FetchExcludedPaths(string filename)
        {
            Util objUtil = new Util(Util.GetLocalPath(), Application.StartupPath);
            var defaultcache = "";
            if (System.IO.File.Exists(Util.GetLocalPath() + this.IBCOMMON + "\\" + filename) == true)
            {
                objUtil.Read_File(Util.GetLocalPath() + this.IBCOMMON + "\\", filename, ref defaultcache);
                if (!string.IsNullOrEmpty(defaultcache))
                {
                    return defaultcache.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                }
                else
                {
                    return new List<string>();
                }
            }
            else
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Rebuilds the four exclusion lists from scratch on every call. Because they are cleared
        /// first, a file deleted since the last call leaves its list empty rather than holding old
        /// entries.
        /// </summary>
        private void GetExcludedPaths()
        {
            var path = string.Empty;
            excludedfolders.Clear();
            excludedfiles.Clear();
            excludedpartialfolders.Clear();
            excludedpartialfiles.Clear();
            // With exclusion turned off, the lists stay cleared and the method ends here.
            if (!canExcludefiles)
                return;
            path = "ExcludeOption.txt";
            if (System.IO.File.Exists(Util.GetLocalPath() + this.IBCOMMON + "\\" + path) == true)
            {
                excludedfolders = FetchExcludedPaths(path);

            }

            path = "ExcludeFileFullpath.txt";
            if (System.IO.File.Exists(Util.GetLocalPath() + this.IBCOMMON + "\\" + path) == true)
            {
                excludedfiles = FetchExcludedPaths(path);
            }

            path = "ExcludeWldFld.txt";
            if (System.IO.File.Exists(Util.GetLocalPath() + this.IBCOMMON + "\\" + path) == true)
            {
                excludedpartialfolders = FetchExcludedPaths(path);
            }

            path = "ExcludeWldFile.txt";
            if (System.IO.File.Exists(Util.GetLocalPath() + this.IBCOMMON + "\\" + path) == true)
            {
                excludedpartialfiles = FetchExcludedPaths(path);
            }
            // Only lines whose last character is '1' are kept, and that character is removed:
            // "D:\Data1" becomes "D:\Data", while "D:\Data0" is discarded. The same rule is
            // applied to each of the four lists.
            if (null != excludedfolders && excludedfolders.Count > 0)
            {
                excludedfolders =
                    (from str in excludedfolders.Cast<string>().Where(str => str.EndsWith("1"))
                     select str.Remove(str.Length - 1, 1)).ToList();
            }

            if (null != excludedfiles && excludedfiles.Count > 0)
            {
                excludedfiles =
                    (from str in excludedfiles.Cast<string>().Where(str => str.EndsWith("1"))
                     select str.Remove(str.Length - 1, 1)).ToList();
            }

            if (null != excludedpartialfolders && excludedpartialfolders.Count > 0)
            {
                excludedpartialfolders =
                    (from str in excludedpartialfolders.Cast<string>().Where(str => str.EndsWith("1"))
                     select str.Remove(str.Length - 1, 1)).ToList();
            }
            if (null != excludedpartialfiles && excludedpartialfiles.Count > 0)
            {
                excludedpartialfiles =
                    (from str in excludedpartialfiles.Cast<string>().Where(str => str.EndsWith("1"))
                     select str.Remove(str.Length - 1, 1)).ToList();
            }
        }

        /// <summary>
        /// This is an iterator method, so none of its body runs until the caller starts
        /// enumerating. Each enumeration resets _itemsToRead and reloads the exclusion lists, then
        /// picks one of three branches based on what treePath points to.
        /// </summary>
        public IEnumerable GetChildren(TreePath treePath)
        {
            _itemsToRead = new List<BaseItem>();
            GetExcludedPaths();  //Fetching Excluded files
            var isExcluded = false;
            // An empty path asks for the top level, which is a single RootItem.
            if (treePath.IsEmpty())
            {
                var _Item = new RootItem(RootStr) { IsRoot = true };
                yield return _Item;
            }
            else if (treePath.LastNode is RootItem)
            {
                // Children of the root are the default backup-set entries followed by the local
                // drives.
                var parent = treePath.LastNode as BaseItem;
                var clientdefaultBkpSet = new List<SpecialItem>();
                var items = new List<DirectoryItem>();
                var defaultset = Util.GetDefaultBackupset();
                foreach (var clntInfo in defaultset)
                {
                    // Trailing backslashes are trimmed, so "C:\Users\" is stored as "C:\Users".
                    // Entries that become empty, such as a lone "\", are skipped.
                    var cll = clntInfo.TrimEnd('\\');
                    if (!string.IsNullOrEmpty(cll))
                    {
                        clientdefaultBkpSet.Add(new SpecialItem(cll, null, cll) { IsExcluded = CheckIfExcluded(cll) });
                    }
                }
                // These entries are appended to SpclItems each time the root is expanded; this
                // class does not clear that list.
                SpclItems.AddRange(clientdefaultBkpSet);
                foreach (var item in clientdefaultBkpSet)
                {
                    yield return item;
                }
                // drives and USBdrives are deferred queries, so each Contains call below
                // enumerates DriveInfo.GetDrives() again. ntwkdriveslst is built once by ToList.
                var drives = from drive in DriveInfo.GetDrives()
                             where drive.DriveType == DriveType.CDRom
                             select drive.Name;

                var USBdrives = from drive in DriveInfo.GetDrives()
                                where drive.DriveType == DriveType.Removable
                                select drive.Name;

                // List mapped network drives.
                var ntwkdriveslst = (from drive in DriveInfo.GetDrives()
                                     where drive.DriveType == DriveType.Network
                                     select drive.Name).ToList();

                var systems = Environment.GetLogicalDrives();
                foreach (var systemitem in systems)
                {
                    // Removable drives are skipped outright, and drives that GetDiskInformation
                    // reports as external or USB are skipped as well; every other drive becomes a
                    // DirectoryItem.
                    isExcluded = CheckIfExcluded(systemitem);
                    if (!USBdrives.Contains(systemitem))
                    {
                        if (false == GetDiskInformation(systemitem))
                        {
                            var item = new DirectoryItem(systemitem, parent) { IsExcluded = isExcluded };
                            if (drives.Contains(systemitem))
                            {
                                // CD-ROM drives get image index 5 instead of the default image.
                                item.ImageIndex = 5;
                            }
                            items.Add(item);
                            // Network drives are left out unless bshowmappeddrives is set. The
                            // name from Environment.GetLogicalDrives, such as "Z:\", is compared
                            // with the DriveInfo name, which has the same form.
                            if ((!bshowmappeddrives) && ntwkdriveslst.Contains(item.ItemPath))
                            {
                                items.Remove(item);
                                continue;
                            }
                            yield return item;
                        }
                    }
                }
            }
            else
            {
                // Any other node is a directory to list. GetFilesFolders puts FolderItem entries
                // into the list passed as files and FileItem entries into the one passed as
                // folders.
                var files = new List<BaseItem>();
                var folders = new List<BaseItem>();
                var _item = treePath.LastNode as BaseItem;
                if (_item != null)
                {
                    try
                    {
                        // GetFilesFolders reads this list by position, so the order files, item,
                        // folders must match its indexes 0, 1 and 2.
                        var lstData = new ArrayList();
                        lstData.Add(files);
                        lstData.Add(_item);
                        lstData.Add(folders);
                        var thrdopenPath = new Thread(new ParameterizedThreadStart(GetFilesFolders));
                        thrdopenPath.Start(lstData);
                        // Waits for the worker while pumping window messages every 10 ms, which
                        // keeps the UI responsive during a slow listing. Enumeration does not go
                        // on until the thread has ended.
                        while (thrdopenPath.IsAlive)
                        {
                            Thread.Sleep(10);
                            Application.DoEvents(); 
                        }
                       
                    }
                    catch (Exception)
                    {
                    }
                    // Each list is sorted by Name and then joined, so all FolderItem entries come
                    // first and the FileItem entries follow, each group in alphabetical order.
                    files = files.OrderBy(item => item.Name).ToList();
                    folders = folders.OrderBy(lstItem => lstItem.Name).ToList();
                    files.AddRange(folders);
                    _itemsToRead.AddRange(files);
                    var objUtil = new GarviNix.Utility.Util(Util.GetLocalPath(), Application.StartupPath);
                    foreach (var item in files)
                    {
                        if (item is FolderItem)
                        {
                            // A folder is excluded by an exact path match, or by any pattern in
                            // excludedpartialfolders that objUtil.IsItemMatchingWithRegEx accepts
                            // for its path. Folders that are not excluded get IsDedup set to
                            // false.
                            if (true == CheckIfExcluded(item.ItemPath) || Enumerable.Any(excludedpartialfolders, strpath => objUtil.IsItemMatchingWithRegEx(strpath, item.ItemPath)))
                                item.IsExcluded = true;
                            else
                            {
                                item.IsDedup = false;
                            }
                        }
                        else if (item is FileItem)
                        {
                            // Files use the same test, with the patterns in excludedpartialfiles
                            // in place of the folder patterns.
                            if (true == CheckIfExcluded(item.ItemPath) || Enumerable.Any(excludedpartialfiles, strpath => objUtil.IsItemMatchingWithRegEx(strpath, item.ItemPath)))
                                item.IsExcluded = true;
                            else
                            {
                                item.IsDedup = false;
                            }
                        }
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the shared disk information marks the drive as an external or USB
        /// disk. It returns false otherwise, and also on any error, which is logged. "C:\" is
        /// normalized to "C:" and "D" to "D:" before the lookup.
        /// </summary>
        public bool GetDiskInformation(string driveLetter)
        {
            bool retVal = false;
            try
            {
                driveLetter = driveLetter.TrimEnd('\\');
                if (!driveLetter.EndsWith(":")) driveLetter += ":";
                retVal = CheckForPartitionDiskInfo(driveLetter, retVal);
            }
            catch (Exception exp)
            {
                objUtil.Write_Trace("Error in IsRemovableDrive." + exp);
            }
            return retVal;
        }

        /// <summary>
        /// Check for drive information
        /// </summary>
        private bool CheckForPartitionDiskInfo(string driveLetter, bool retVal)
        {
            // Compares the lowercased letter, for example "c:", with each DeviceID using exact,
            // case-sensitive Equals; the "external" and "usb" checks are case-sensitive substring
            // tests too. The caller passes false as retVal, so the result stays false unless a
            // matching entry qualifies.
            foreach (var info in BriveDor.ViewModels.DiskInformation.Instance.info)
            {
                if (driveLetter.ToLowerInvariant().Equals(info.DeviceID))
                {
                    if (info.MediaType.Contains("external") || info.InterfaceType.Contains("usb"))
                    {
                        retVal = true;
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Worker-thread body started by GetChildren. It fills the two lists it receives by
        /// position and returns nothing, so its results are seen only through those shared lists
        /// once the thread has ended. Any exception is written to the trace, and the lists keep
        /// whatever was added before it.
        /// </summary>
        private void GetFilesFolders(object parameter)
        {
            try
            {
                var file = parameter as ArrayList;
                var files = file[0] as List<BaseItem>;
                var _item = file[1] as BaseItem;

                var excludelist = new List<string>();
                var folders = file[2] as List<BaseItem>;
                foreach (var foundFile in FastDirectoryEnumerator.EnumerateFiles(_item.ItemPath))
                {
                    if (CancelThreads)
                        break;
                    // Skips the "." and ".." entries, and entries whose attributes are exactly
                    // Hidden, System and Directory together. An entry that also has, say, Archive
                    // set is not skipped by this test.
                    if (foundFile.Name.Equals(".") || foundFile.Name.Equals("..") || foundFile.Attributes == (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Directory))
                        continue;
                    // The Directory bit decides the item type: if it is set the entry becomes a
                    // FolderItem, and if it is clear a FileItem.
                    if ((foundFile.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                        files.Add(new FolderItem(foundFile.Path, _item));
                    else
                        folders.Add(new FileItem(foundFile.Path, _item));
                }

                foreach (var item in excludelist)
                {
                    if (item.EndsWith(@"\"))
                    {
                        if (!Directory.Exists(item))
                        {
                            var item1 = item.Substring(0, item.Length - 1);
                            if (item1.StartsWith(_item.ItemPath) && item1 != _item.ItemPath)
                            {
                                item1 = item1.Substring(_item.ItemPath.Length);
                                if (item1.StartsWith(@"\"))
                                    item1 = item1.Substring(1, item1.Length - 1);
                                if (item1.Contains(@"\"))
                                    item1 = @"\" + item1.Substring(0, item1.IndexOf(@"\") + 1);
                                else
                                    item1 = @"\" + item1;
                                if (!Directory.Exists(_item.ItemPath + item1))
                                {
                                    string name;
                                    if (_item.ItemPath.EndsWith(@"\"))
                                        name = _item.ItemPath.Substring(0, _item.ItemPath.Length - 1) + item1;
                                    else
                                        name = _item.ItemPath + item1;
                                    if (name.EndsWith(@"\"))
                                        name = name.Substring(0, name.Length - 1);
                                    var inFiles = new List<BaseItem>();
                                    if (files.Where(x => x.ItemPath == name).ToList().Count == 0)
                                        files.Add(new FolderItem(name, _item) { IsMissing = true });
                                }
                            }
                        }
                    }
                    else
                    {
                        if (!File.Exists(item))
                        {
                            var item1 = item;
                            if (item1.StartsWith(_item.ItemPath) && item1 != _item.ItemPath)
                            {
                                item1 = item1.Substring(_item.ItemPath.Length);
                                if (item1.StartsWith(@"\"))
                                    item1 = item1.Substring(1, item1.Length - 1);
                                if (item1.Contains(@"\"))
                                    item1 = @"\" + item1.Substring(0, item1.IndexOf(@"\") + 1);
                                else
                                    item1 = @"\" + item1;
                                if (!Directory.Exists(_item.ItemPath + item1) || !item1.EndsWith(@"\"))
                                {
                                    if (!item1.EndsWith(@"\"))
                                    {
                                        if (!File.Exists(_item.ItemPath + item1))
                                            folders.Add(new FileItem(_item.ItemPath + item1, _item) { IsMissing = true });
                                    }
                                    else
                                    {
                                        string name;
                                        if (_item.ItemPath.EndsWith(@"\"))
                                            name = _item.ItemPath.Substring(0, _item.ItemPath.Length - 1) + item1;
                                        else
                                            name = _item.ItemPath + item1;
                                        if (name.EndsWith(@"\"))
                                            name = name.Substring(0, name.Length - 1);
                                        var inFiles = new List<BaseItem>();
                                        if (files.Where(x => x.ItemPath == name).ToList().Count == 0)
                                            files.Add(new FolderItem(name, _item) { IsMissing = true });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(ex.ToString());
            }
        }

        /// <summary>
        /// Only nodes whose last element is a FileItem are leaves. Anything else, including a node
        /// that is not a BaseItem, is reported as expandable.
        /// </summary>
        public bool IsLeaf(TreePath treePath)
        {
            var _item = treePath.LastNode as BaseItem;
            return _item is FileItem;
        }

        /// <summary>
        /// True only when the last node is a RootItem, which GetChildren yields for the empty path.
        /// </summary>
        public bool IsRoot(TreePath treePath)
        {
            var _item = treePath.LastNode as BaseItem;
            return _item is RootItem;
        }

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public event EventHandler<TreePathEventArgs> StructureChanged;
    }
}
