using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Client.Forms;
using Client.TreeViews;
using Client.Utility;
using GarviNix.Utility;
using TreeView.Controls.Tree;
using UserControls;
using UserControls.Utility;

namespace Client.ClientEVSOperations
{
    /// <summary>
    /// Deletes the checked backed-up items at the storage: those checked in the restore tree, or
    /// the checked search results; from the trash (bTrash) they are purged for good. Deleted
    /// items leave the tree or the list; the window's result message follows.
    /// </summary>
    public class EVSDelete
    {
        private readonly Main_UI m_UIForm;
        private readonly UserControls.ListViewControl listview_Search;
        private readonly TreeViewAdv m_RemoteTree;
        private readonly EVSGlobals objGlobal;
        private readonly bool bTrash;
        private readonly bool bIsLocalBackup;

        public EVSDelete(ref UserControls.ListViewControl listview, bool bFromTrash, EVSGlobals objGlobalParam, bool isLocalBackup)
        {
            listview_Search = listview;
            bTrash = bFromTrash;
            objGlobal = objGlobalParam ?? new EVSGlobals();
            bIsLocalBackup = isLocalBackup;
            m_UIForm = (Main_UI)Application.OpenForms["Main_UI"];
        }

        public EVSDelete(ref TreeViewAdv remoteTree, EVSGlobals objGlobalParam, bool isLocalBackup)
        {
            m_RemoteTree = remoteTree;
            objGlobal = objGlobalParam ?? new EVSGlobals();
            bIsLocalBackup = isLocalBackup;
            m_UIForm = (Main_UI)Application.OpenForms["Main_UI"];
        }

        public void cont_Delete()
        {
            GlobalOperation globalOp = new GlobalOperation();
            Util objUtil = new Util(globalOp.sLogPath, globalOp.sEXEPath);
            if (!Main_UI.m_OperComplete.IsDeleteComplete || !Main_UI.m_OperComplete.IsMTOComplete)
                return;
            List<string> paths = SelectedPaths();
            if (paths.Count == 0)
            {
                m_UIForm.ShowNotSelected(Util.MessageBoxOperation.Delete);
                return;
            }
            if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage(bTrash ? "MSG_DELETESELECTEDPERMANENTLY" : "MSG_DELETESELECTED"), string.Empty, MessageBoxFormButtons.YesNo) != DialogResult.Yes)
                return;

            Main_UI.m_OperComplete.IsDeleteComplete = false;
            try
            {
                m_UIForm.ShowProcessing(true, LocalizationUtility.GetLocalizedMessage(bTrash ? "MSG_DELETING_FROM_TRASH" : "MSG_DELETING"));
                globalOp.OpType = bTrash ? "dft" : "delete";
                globalOp.deviceID = m_RemoteTree != null ? m_RemoteTree.DeviceID : (listview_Search.Tag == null ? m_UIForm.TreeView_Remote.m_treeViewAdv.DeviceID : listview_Search.Tag.ToString());
                globalOp.bIsLocalBackup = bIsLocalBackup;
                globalOp.sSourcePath = "/";
                if (bIsLocalBackup)
                {
                    globalOp.nPortable = UserDetails.IDRIVEAPPLICATION;
                    globalOp.sPortablePath = m_UIForm.GetPortablePath() + globalOp.sUsername + "\\";
                }
                ExecuteThread.PrepareFiles(globalOp, objUtil, bTrash ? "DFT" : "Delete");
                objUtil.WriteintoUTF8file(globalOp.sAppPath + "\\" + globalOp.sLocalTemp, globalOp.sFilesFrom, string.Join(Environment.NewLine, paths.Select(Util.ConvertToUnixPath)), true);

                string sVerificationCheck = string.Empty;
                if (new ExecuteThread().ThreadInterface(globalOp, new GlobalType.SearchMethods { Trash = bTrash }, new GlobalType.RenameDetail(), ref sVerificationCheck) && string.IsNullOrEmpty(sVerificationCheck))
                {
                    RemoveDeleted();
                    Main_UI.m_bRefreshRemoteTree = true;
                    m_UIForm.ShowProcessing(false, string.Empty);
                }
                else
                {
                    m_UIForm.ShowProcessing(false, string.Empty);
                    objUtil.Write_Trace("EVSDelete: " + sVerificationCheck);
                    if (!string.IsNullOrEmpty(sVerificationCheck))
                        MessageBoxForm.Show(sVerificationCheck, string.Empty, MessageBoxFormButtons.OK);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("EVSDelete.cont_Delete: " + ex.Message);
                m_UIForm.ShowProcessing(false, string.Empty);
            }
            finally
            {
                Main_UI.m_OperComplete.IsDeleteComplete = true;
            }
        }

        private List<string> SelectedPaths()
        {
            if (m_RemoteTree != null)
                return m_RemoteTree.Root.Children.Count == 0 ? new List<string>() : new TreeViewControl_Old().DeleteTreeNodes(m_RemoteTree.Root.Children[0], true);
            return listview_Search.Search_Cache.Where(entry => entry.Value).Select(entry => entry.Key).ToList();
        }

        private void RemoveDeleted()
        {
            if (m_RemoteTree != null)
            {
                new TreeViewControl_Old().DeleteTreeNodes(m_RemoteTree.Root.Children[0], false);
                m_RemoteTree.FullUpdate();
                return;
            }
            foreach (string key in listview_Search.Search_Cache.Where(entry => entry.Value).Select(entry => entry.Key).ToList())
                listview_Search.Search_Cache.Remove(key);
            foreach (ListViewItem item in listview_Search.m_ListViewControl.CheckedItems.Cast<ListViewItem>().ToList())
                listview_Search.m_ListViewControl.Items.Remove(item);
        }

        /// <summary>
        /// A folder of the local backup drive: with bCheckOnly, whether it holds any file;
        /// otherwise its contents are removed (and the folder, with bDeleteRoot).
        /// </summary>
        public bool DeleteFolder(string folder, bool bDeleteRoot, Util objUtil, bool bCheckOnly)
        {
            try
            {
                string path = folder.Replace('\\', Path.DirectorySeparatorChar);
                if (!Directory.Exists(path))
                    return false;
                if (bCheckOnly)
                    return Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories).Any();
                foreach (string sub in Directory.GetDirectories(path))
                    Directory.Delete(sub, true);
                foreach (string file in Directory.GetFiles(path))
                    File.Delete(file);
                if (bDeleteRoot)
                    Directory.Delete(path, true);
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("EVSDelete.DeleteFolder(" + folder + "): " + ex.Message);
                return false;
            }
        }
    }
}
