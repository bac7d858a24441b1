using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Client.ClientEVSOperations;
using Client.TreeViews;
using GarviNix.Utility;
using TreeView.Controls.Tree;
using UserControls.Utility;

namespace Client.Utility
{
    /// <summary>A computer of the account, with the folder its backup sits in ("/&lt;name&gt;/").</summary>
    public class Device
    {
        public string Name { get; set; }
        public string DeviceID { get; set; }
        public string RefFolder { get; set; }
    }

    /// <summary>
    /// The folders and files a tree shows: with "Local" this computer's drives and folders under
    /// "My Local"; otherwise the backed-up files of the selected computer under "My Account", or,
    /// for a backup to a local drive (bIsLocalBackup), under "My Device". Backed-up folders are
    /// listed by the engine (auth-list) when first opened; each folder's children are kept in
    /// _cache by its path until a refresh removes them.
    /// </summary>
    public class FolderBrowserModel : ITreeModel
    {
        public Dictionary<string, List<BaseItem>> _cache = new Dictionary<string, List<BaseItem>>();

        /// <summary>The account's computers (Device), for the folders that stand for one.</summary>
        public ArrayList devices = new ArrayList();

        private readonly string source;
        private RootItem root;

        /// <summary>Computer whose backup is listed (engine form), and whether it is a local backup.</summary>
        public string DeviceID { get; set; }
        public bool bIsLocalBackup { get; set; }

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public event EventHandler<TreePathEventArgs> StructureChanged;

        public FolderBrowserModel(string sourceName)
        {
            source = sourceName ?? string.Empty;
            DeviceID = string.Empty;
        }

        private bool IsLocal
        {
            get { return source.Equals("Local", StringComparison.OrdinalIgnoreCase); }
        }

        private string RootKey
        {
            get { return IsLocal ? "MSG_MY_LOCAL" : "MSG_MY_ACCOUNT"; }
        }

        /// <summary>The root's name in the chosen language.</summary>
        public void Localize()
        {
            if (root != null)
            {
                if (!bIsLocalBackup || IsLocal)
                    root.DisplayName = LocalizationUtility.GetLocalizationString(RootKey);
                if (NodesChanged != null)
                    NodesChanged(this, new TreeModelEventArgs(TreePath.Empty, new object[] { root }));
            }
        }

        public IEnumerable GetChildren(TreePath treePath)
        {
            if (treePath.IsEmpty())
            {
                if (root == null)
                {
                    root = new RootItem(IsLocal ? "My Local" : bIsLocalBackup ? "My Device" : "My Account", this);
                    Localize();
                }
                return new List<BaseItem> { root };
            }
            BaseItem item = treePath.LastNode as BaseItem;
            if (item == null || item.IsFile)
                return new List<BaseItem>();
            string key = item.IsRoot ? (IsLocal ? "My Local" : "/") : item.ItemPath;
            List<BaseItem> children;
            if (_cache.TryGetValue(key, out children))
                return children;
            children = IsLocal ? ListLocal(item) : ListRemote(item, key);
            _cache[key] = children;
            return children;
        }

        public bool IsLeaf(TreePath treePath)
        {
            BaseItem item = treePath.LastNode as BaseItem;
            return item != null && item.IsFile;
        }

        public void OnStructureChanged()
        {
            if (StructureChanged != null)
                StructureChanged(this, new TreePathEventArgs());
        }

        /// <summary>Takes an item out of its folder, after it was deleted or moved at the storage.</summary>
        public void RemoveItem(BaseItem item)
        {
            if (item == null || item.Parent == null)
                return;
            BaseItem parent = item.Parent;
            string key = parent.IsRoot ? (IsLocal ? "My Local" : "/") : parent.ItemPath;
            List<BaseItem> children;
            if (!_cache.TryGetValue(key, out children))
                return;
            int index = children.IndexOf(item);
            if (index < 0)
                return;
            children.RemoveAt(index);
            if (NodesRemoved != null)
                NodesRemoved(this, new TreeModelEventArgs(GetPath(parent), new int[] { index }, new object[] { item }));
        }

        /// <summary>Forgets a folder's listing (and those under it), so it is listed anew.</summary>
        public void Refresh(BaseItem folder)
        {
            string key = folder == null || folder.IsRoot ? (IsLocal ? "My Local" : "/") : folder.ItemPath;
            foreach (string cached in _cache.Keys.Where(k => k.StartsWith(key, StringComparison.OrdinalIgnoreCase)).ToList())
                _cache.Remove(cached);
            if (StructureChanged != null)
                StructureChanged(this, new TreePathEventArgs(folder == null ? TreePath.Empty : GetPath(folder)));
        }

        private static TreePath GetPath(BaseItem item)
        {
            Stack<object> stack = new Stack<object>();
            for (; item != null; item = item.Parent)
                stack.Push(item);
            return new TreePath(stack.ToArray());
        }

        private List<BaseItem> ListLocal(BaseItem parent)
        {
            List<BaseItem> items = new List<BaseItem>();
            try
            {
                if (parent.IsRoot)
                {
                    foreach (DriveInfo drive in DriveInfo.GetDrives().Where(d => d.IsReady && d.DriveType == DriveType.Fixed))
                        items.Add(new FolderItem(drive.RootDirectory.FullName, parent, this) { DisplayName = drive.Name });
                    return items;
                }
                DirectoryInfo folder = new DirectoryInfo(parent.ItemPath);
                foreach (DirectoryInfo sub in folder.GetDirectories().OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase))
                    items.Add(new FolderItem(sub.FullName, parent, this) { Date = sub.LastWriteTime.ToString() });
                foreach (FileInfo file in folder.GetFiles().OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase))
                    items.Add(new FileItem(file.FullName, parent, this) { Size = Util.FormatSize(file.Length).ToString(), Date = file.LastWriteTime.ToString() });
            }
            catch (Exception ex)
            {
                new Util().Write_Trace("FolderBrowserModel.ListLocal(" + parent.ItemPath + "): " + ex.Message);
            }
            return items;
        }

        /// <summary>
        /// The engine's listing of one backed-up folder; the window stays responsive while it
        /// runs.
        /// </summary>
        private List<BaseItem> ListRemote(BaseItem parent, string folder)
        {
            List<BaseItem> items = new List<BaseItem>();
            GlobalOperation globalOp = new GlobalOperation();
            Util objUtil = new Util(globalOp.sLogPath, globalOp.sEXEPath);
            globalOp.OpType = "authlist";
            globalOp.deviceID = DeviceID;
            globalOp.bIsLocalBackup = bIsLocalBackup;
            globalOp.sSourcePath = folder.EndsWith("/") ? folder : folder + "/";
            // The engine lists the folder named as the listing's destination (as the WPF tree's);
            // none names the account's top.
            globalOp.sDestPath = globalOp.sSourcePath == "/" ? string.Empty : globalOp.sSourcePath;
            string fileName = string.Empty;
            objUtil.VerifyAndReassignFileName(globalOp.sAppPath, "OutputFile_AuthList", ".txt", ref fileName);
            globalOp.sOutputLog = fileName;
            fileName = string.Empty;
            objUtil.VerifyAndReassignFileName(globalOp.sAppPath, "ErrorFile_AuthList", ".txt", ref fileName);
            globalOp.sErrorLog = fileName;
            fileName = string.Empty;
            objUtil.VerifyAndReassignFileName(globalOp.sAppPath, "AuthList_Args", ".txt", ref fileName);
            globalOp.sArgsFile = fileName;
            globalOp.nTotRetryCount = 2;

            Parser parser = new Parser();
            ExecuteThread execute = new ExecuteThread();
            execute.AuthListOutputReceived += (attributes, convert) =>
            {
                if (!attributes.ContainsKey("restype") && !attributes.ContainsKey("is_dir"))
                    return;
                AttributeDetails details = new AttributeDetails();
                parser.XMLParser(globalOp, attributes, ref details, folder);
                if (string.IsNullOrEmpty(details.fName))
                    return;
                string name = details.fName.TrimEnd('/');
                int slash = name.LastIndexOf('/');
                if (slash >= 0)
                    name = name.Substring(slash + 1);
                string path = globalOp.sSourcePath + name;
                BaseItem child = details.frestype == "D" || details.frestype == "1"
                    ? new FolderItem(path, parent, this)
                    : new FileItem(path, parent, this) { Size = details.fSize, Version = details.fVersion };
                child.Date = details.fMod_Time;
                child.IsChecked = parent.IsChecked == CheckState.Checked ? CheckState.Checked : CheckState.Unchecked;
                lock (items)
                    items.Add(child);
            };
            string sErrors = string.Empty;
            // In the window's snapshot view the folder is listed as it was then (EVSSnapshot); in its trash view, the trash.
            Client.Forms.Main_UI window = Application.OpenForms["Main_UI"] as Client.Forms.Main_UI;
            globalOp.IsSnapShotRestore = window != null && window.IsSnapshotSearch && !bIsLocalBackup;
            GlobalType.SnapshotDetail snapshot = new GlobalType.SnapshotDetail { startDate = window == null ? DateTime.MinValue : window.SnapShotStartDate, endDate = window == null ? DateTime.MinValue : window.SnapShotEndDate };
            Thread worker = new Thread(() =>
            {
                if (globalOp.IsSnapShotRestore)
                    new EVSSnapshot().ExecuteSnapshotCommand(execute, folder, snapshot);
                else
                    execute.ThreadInterface(globalOp, new GlobalType.SearchMethods { Trash = window != null && window.IsTrashSearch }, new GlobalType.RenameDetail(), ref sErrors);
            }) { IsBackground = true };
            worker.Start();
            while (worker.IsAlive)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            if (!string.IsNullOrEmpty(sErrors))
                objUtil.Write_Trace("FolderBrowserModel.ListRemote(" + folder + "): " + sErrors);
            return items.OrderBy(i => i.IsFile).ThenBy(i => i.Name, StringComparer.OrdinalIgnoreCase).ToList();
        }
    }
}
