/*
 * Supplies a tree view with the folders of the remote cloud drive and loads each folder's children
 * on demand from a browseFolder REST call. GetChildren starts GetAuthList on a worker thread and
 * keeps pumping UI messages until that thread ends. Each response line goes to
 * threadExecute_AuthListOutputReceived, which collects folder items into lstFolderitems. The
 * completion callback, EVSResponseReceived, then sorts those items, caches a copy under the parent
 * path and raises NodesInserted. Because strPath, parentNode and lstFolderitems are shared across
 * these steps, GetChildren waits for any earlier fetchThread before starting a new fetch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using TreeView.Controls.Tree;

using Newtonsoft.Json.Linq;

using GarviNix.Utility;
using GarviNix.Connect;
using AppResource = GarviNix.AppResource;

using Client.TreeViews;
using BriveDor.ViewModels.EVSOperations;

namespace Client.Utility
{
    public class SyncBrowserModel : ITreeModel
    {
        public delegate void ChangeCursor(bool IsWaitCursor);
        public delegate void APIFailed();

        public event ChangeCursor ChangeCursorForProcessing;
        public event APIFailed RestAPIFailed;

        private GarviNix.Utility.Util objUtil = null;
        private Parser objXmlparser = null;
        /// <summary>
        /// Maps a parent item's path to its sorted child folders, so a folder that has been
        /// expanded once is not fetched again until RemoveCacheForRefresh clears it.
        /// </summary>
        Dictionary<string, List<BaseItem>> _cache = new Dictionary<string, List<BaseItem>>();

        private string APP_PATH = UserDetails.GetUserDetailsObj().sAppPath;
        private string EXE_PATH = UserDetails.GetUserDetailsObj().sEXEPath;

        List<BaseItem> lstFolderitems = new List<BaseItem>();

        BaseItem parentNode = null;

        Thread fetchThread = null;

        string IBWINSERVERINI = string.Empty;
        string IBWINIDRIVEINI = string.Empty;
        string ELMERAIDRIVE = string.Empty;
        string IBCOMMON = string.Empty;

        /// <summary>
        /// Holds the remote path of the folder being fetched. The response handler prefixes it to
        /// each child's name.
        /// </summary>
        string strPath = string.Empty;

        public SyncBrowserModel()
        {
            APP_PATH = UserDetails.GetUserDetailsObj().sAppPath;
            EXE_PATH = UserDetails.GetUserDetailsObj().sEXEPath;


            IBWINSERVERINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");

            IBWINIDRIVEINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");

            ELMERAIDRIVE = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");

            IBCOMMON = AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");

            objUtil = new GarviNix.Utility.Util(APP_PATH, EXE_PATH);

            objXmlparser = new Parser();
        }

        private string GetSyncConfigPath()
        {
            try
            {
                string sSyncConfigpath = string.Empty;

                sSyncConfigpath = Sync.PathEngine.GetSyncConfigFullFilePath(UserDetails.GetUserDetailsObj().sUsername);

                if (string.IsNullOrEmpty(sSyncConfigpath))
                {
                    // Used when the path engine gives no path: the config file name is placed
                    // under the app path, the common folder and the user's name.
                    sSyncConfigpath = APP_PATH + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\" + Util.SyncConfigFile(APP_PATH);
                }
                return sSyncConfigpath;
            }
            catch
            {
                return string.Empty;
            }
        }

        public System.Collections.IEnumerable GetChildren(TreePath treePath)
        {
            List<BaseItem> items = null;
            string itemPath = string.Empty;

            AsyncCallback callBack = new AsyncCallback(EVSResponseReceived);
            try
            {
                // The root level is a single "My Cloud Drive" item unless a ROOT entry is cached.
                // A cache miss performs no remote call at this level.
                if (treePath.IsEmpty())
                {
                    if (_cache.ContainsKey("ROOT"))
                    {
                        items = _cache["ROOT"];
                    }
                    else
                    {
                        items = new List<BaseItem>();
                        items.Add(new RootItem("My Cloud Drive", this));
                    }
                }
                else
                {
                    BaseItem item = treePath.LastNode as BaseItem;
                    // Waits out an earlier fetch so its shared fields are not overwritten, pumping
                    // messages so the UI stays responsive meanwhile.
                    while (fetchThread != null && fetchThread.IsAlive)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                    if (_cache.ContainsKey(item.ItemPath))
                    {
                        items = (List<BaseItem>)_cache[item.ItemPath];
                    }
                    else
                    {
                        // The display root maps to the remote root "/". Every other item already
                        // carries its remote path.
                        if (item.ItemPath == "My Cloud Drive")
                        {
                            itemPath = strPath = "/";
                        }
                        else
                        {
                            itemPath = strPath = item.ItemPath;
                        }
                        // The response handler uses parentNode to build each child, and
                        // EVSResponseReceived uses it as the cache key.
                        parentNode = item;

                        Thread oThread = new Thread(delegate () { GetAuthList(itemPath, callBack); });
                        fetchThread = oThread;
                        oThread.Start();

                        if (ChangeCursorForProcessing != null)
                        {
                            ChangeCursorForProcessing(true);
                        }

                        // The UI thread pumps messages until the worker ends. On a cache miss
                        // items stays null, and the children reach the tree through the
                        // NodesInserted event raised in EVSResponseReceived.
                        while (oThread.IsAlive)
                        {
                            System.Windows.Forms.Application.DoEvents();
                            System.Threading.Thread.Sleep(20);
                        }

                        if (ChangeCursorForProcessing != null)
                        {
                            ChangeCursorForProcessing(false);
                        }
                    }
                }
                return items;
            }
            catch
            {
                return items;
            }
            finally
            {
                // Runs on every exit path, so the wait cursor is always reset even after an
                // exception.
                if (ChangeCursorForProcessing != null)
                {
                    ChangeCursorForProcessing(false);
                }
            }
        }

        public void GetAuthList(string itemPath, AsyncCallback callBack)
        {
            GlobalOperation objGlb = new GlobalOperation();
            CallBackResult oResult = new CallBackResult(objGlb, itemPath);
            oResult.IsSuccess = true;
            try
            {
                string sAuthList = string.Empty;
                string syncfilepath = GetSyncConfigPath();
                string sUserName = Sync.UserSettingsReaderWriter.GetConfigurationValue(syncfilepath, Sync.ConfigurationKey.LOGINNAME);
                string sPassWord = Sync.UserSettingsReaderWriter.GetConfigurationValue(syncfilepath, Sync.ConfigurationKey.PASSWORD);
                string serverip = Sync.UserSettingsReaderWriter.GetConfigurationValue(syncfilepath, Sync.ConfigurationKey.ARCHIVEBOXFQDN);
                string serverport = Sync.UserSettingsReaderWriter.GetConfigurationValue(syncfilepath, Sync.ConfigurationKey.ARCHIVEBOXPORT);

                /*Get AUTHLIST from EVS Server*/
                HttpConnect objcon = new HttpConnect(APP_PATH, EXE_PATH);
                // The handler is attached before the request, so that every output line of this
                // call is collected into lstFolderitems.
                objcon.AuthListOutputReceived += new HttpConnect.AuthListOutputHandler(threadExecute_AuthListOutputReceived);
                // Waits while any other HttpConnect request is marked in progress, pumping
                // messages between 100 ms sleeps.
                while (HttpConnect.InProgress)
                {
                    System.Threading.Thread.Sleep(100);
                    System.Windows.Forms.Application.DoEvents();
                }

                // Normalizes the path so it starts and ends with a slash, so "Docs" becomes
                // "/Docs/".
                if (!itemPath.StartsWith("/"))
                {
                    itemPath = "/" + itemPath;
                }

                if (!itemPath.EndsWith("/"))
                {
                    itemPath = itemPath + "/";
                }

                //Call API script and API Process
                bool bProxyStatus = false;
                string apiscriptpath = "/evs/browseFolder?"; //Default in EVS

                // When the Id resource is "1", the script path becomes "/sc/evs/browseFolder?".
                if (AppResource.ResourceDictionary.Resources.GetResource("Id") == "1")
                {
                    apiscriptpath = "/sc" + apiscriptpath;
                }
                bProxyStatus = objGlb.GetProxyStatus();
                // The user name, password and path are URL-encoded into the query, and the call
                // asks for JSON output. On failure, RestAPIFailed is raised on this worker thread.
                if (!objcon.ExecuteRESTAPI(serverip.Trim(), serverport.Trim(), apiscriptpath, "uid=" + System.Web.HttpUtility.UrlEncode(sUserName.Trim()) + "&pwd=" + System.Web.HttpUtility.UrlEncode(sPassWord.Trim()) + "&p=" + System.Web.HttpUtility.UrlEncode(itemPath) + "&json=yes", bProxyStatus, Util.StripSpecialChars(Util.GetCurrentProfilename()),true))
                {
                    oResult.IsSuccess = false;
                    if (RestAPIFailed != null)
                    {
                        RestAPIFailed();
                    }
                }
                else
                {
                    oResult.IsSuccess = true;
                }
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                // The finally block runs even after the return statements and after exceptions, so
                // the callback always fires. If an exception occurs before the REST call,
                // IsSuccess is still true.
                if (callBack != null)
                {
                    callBack(oResult);
                }
            }
        }

        private void threadExecute_AuthListOutputReceived(string authlist,bool bNeedDateTimeConversiontoLocal = false)
        {
            try
            {
                string xmlData = authlist;
                // A line is accepted only if it is a single self-closing element whose restype
                // attribute is "0". All other lines are ignored and add no item.
                if (xmlData.StartsWith("<") && xmlData.EndsWith("/>") && GarviNix.Utility.Util.GetAttributeValue("restype=\"", xmlData) == "0")
                {
                    string foldername = GarviNix.Utility.Util.GetAttributeValue("resname=\"", xmlData);
                    // The child path is the folder being fetched plus the name and a slash. For
                    // example, strPath "/" and resname "Docs" give "/Docs/".
                    FolderItem item = new FolderItem(strPath + foldername + "/", parentNode, this);
                    item.ItemPath = strPath + foldername + "/";
                    item.nPortable = UserDetails.IDRIVEAPPLICATION;
                    item.DisplayName = foldername;
                    lstFolderitems.Add(item);
                }
            }
            catch { }
        }

        private void EVSResponseReceived(IAsyncResult asyncResult)
        {
            try
            {
                // When no folder lines were collected, nothing is cached, so the next expansion of
                // the same folder fetches it again.
                if (lstFolderitems.Count > 0)
                {
                    lstFolderitems.Sort(delegate (BaseItem c1, BaseItem c2) { return c1.Name.CompareTo(c2.Name); });
                    // Dictionary.Add throws if this parent is already cached. The exception is
                    // traced and NodesInserted is not raised.
                    _cache.Add(parentNode.ItemPath, new List<BaseItem>(lstFolderitems));
                    if (NodesInserted != null)
                    {
                        NodesInserted(this, new TreeModelEventArgs(GetPath(parentNode), lstFolderitems.Cast<object>().ToArray()));
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Sync EVSResponseReceived : " + ex.Message);
            }
            finally
            {
                // The cache above holds a copy, so clearing the list here leaves the cached entry
                // intact.
                lstFolderitems.Clear();
            }
        }

        /// <summary>
        /// Returns false when no listener is attached to NodesInserted, and also when raising the
        /// event throws.
        /// </summary>
        public bool AddNodeToTreeView(BaseItem NodeToAdd, List<BaseItem> lst_FolderToAdd)
        {
            try
            {
                if (NodesInserted != null)
                {
                    NodesInserted(this, new TreeModelEventArgs(GetPath(NodeToAdd), lst_FolderToAdd.Cast<object>().ToArray()));
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("Sync AddNodeToTreeView: " + Ex.Message);
                return false;
            }
        }

        public bool IsLeaf(TreePath treePath)
        {
            // Only FileItem nodes are leaves. Folder and root items are always treated as
            // expandable.
            return treePath.LastNode is FileItem;
        }

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        internal void OnNodesChanged(BaseItem item)
        {
            if (NodesChanged != null)
            {
                // The changed item is reported under its parent's path, because the item appears
                // in the event's child array.
                TreePath path = GetPath(item.Parent);
                NodesChanged(this, new TreeModelEventArgs(path, new object[] { item }));
            }
        }

        private TreePath GetPath(BaseItem item)
        {
            TreePath treePath;
            try
            {
                if (item == null)
                    treePath = TreePath.Empty;
                else
                {
                    // Walks from the item up to the root. Stack.ToArray returns items in pop
                    // order, so pushing C, B, A yields the path A, B, C with the root first.
                    Stack<object> stack = new Stack<object>();
                    while (item != null)
                    {
                        stack.Push(item);
                        item = item.Parent;
                    }
                    treePath = new TreePath(stack.ToArray());
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("Sync GetPath.Reason: " + Ex.ToString());
                treePath = TreePath.Empty;
            }
            return treePath;
        }

        public void RemoveCacheForRefresh(string itempath)
        {

            try
            {
                // Matching is by prefix, so "/Docs/" removes "/Docs/" and "/Docs/Sub/". The
                // matches are copied into a list first, because a dictionary cannot be changed
                // while it is being enumerated.
                foreach (var s in _cache.Where(q => q.Key.StartsWith(itempath)).ToList())
                {
                    _cache.Remove(s.Key);
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Sync RemoveCacheForRefresh: " + e.ToString());
            }
        }

        public bool GetOperationFinished()
        {
            return true;
        }

        public event EventHandler<TreeModelEventArgs> NodesInserted;

        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public event EventHandler<TreePathEventArgs> StructureChanged;
        public void OnStructureChanged()
        {
            if (StructureChanged != null)
            {
                StructureChanged(this, new TreePathEventArgs());
            }
        }
    }
}
