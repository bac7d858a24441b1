using System;
using System.Windows.Forms;
using Client.Forms;
using Client.TreeViews;
using Client.Utility;
using GarviNix.Utility;
using UserControls;
using UserControls.Utility;

namespace Client.ClientEVSOperations
{
    /// <summary>
    /// Renames the item selected in the restore tree at the storage (--rename2, old and new path)
    /// and in the tree.
    /// </summary>
    public class EVSRename
    {
        private readonly Main_UI m_UIForm;
        private readonly TreeControl m_Tree;
        private readonly string sNewName;
        private readonly Backup.Controls.LoginControl frmLogin;
        private readonly bool bIsLocalBackup;

        public EVSRename(ref TreeControl remoteTree, string newName, Backup.Controls.LoginControl loginControl, bool isLocalBackup)
        {
            m_Tree = remoteTree;
            sNewName = newName;
            frmLogin = loginControl;
            bIsLocalBackup = isLocalBackup;
            m_UIForm = (Main_UI)Application.OpenForms["Main_UI"];
        }

        public void cont_Rename()
        {
            GlobalOperation globalOp = new GlobalOperation();
            Util objUtil = new Util(globalOp.sLogPath, globalOp.sEXEPath);
            BaseItem item = m_Tree.m_treeViewAdv.SelectedNode == null ? null : m_Tree.m_treeViewAdv.SelectedNode.Tag as BaseItem;
            if (item == null || item.IsRoot || item is ExpanderItem || !Main_UI.m_OperComplete.IsRenameComplete)
                return;
            Main_UI.m_OperComplete.IsRenameComplete = false;
            try
            {
                m_Tree.Cursor = Cursors.WaitCursor;
                m_UIForm.ShowProcessing(true, "Renaming");
                string oldPath = item.ItemPath.TrimEnd('/');
                string newPath = oldPath.Substring(0, oldPath.LastIndexOf('/') + 1) + sNewName;
                globalOp.OpType = "rename";
                globalOp.deviceID = m_Tree.m_treeViewAdv.DeviceID;
                globalOp.bIsLocalBackup = bIsLocalBackup;
                globalOp.sSourcePath = "/";
                if (bIsLocalBackup)
                {
                    globalOp.nPortable = UserDetails.IDRIVEAPPLICATION;
                    globalOp.sPortablePath = m_UIForm.GetPortablePath() + globalOp.sUsername + "\\";
                }
                ExecuteThread.PrepareFiles(globalOp, objUtil, "Rename");
                GlobalType.RenameDetail rename = new GlobalType.RenameDetail { sOldName = oldPath, sNewName = newPath };
                string sVerificationCheck = string.Empty;
                bool done = new ExecuteThread().ThreadInterface(globalOp, new GlobalType.SearchMethods(), rename, ref sVerificationCheck) && string.IsNullOrEmpty(sVerificationCheck);
                m_UIForm.ShowProcessing(false, "Renaming");
                if (done)
                {
                    item.ItemPath = item.IsFile ? newPath : newPath + "/";
                    item.DisplayName = null;
                    m_Tree.m_treeViewAdv.FullUpdate();
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RENAME_SUCC"), string.Empty, MessageBoxFormButtons.OK);
                }
                else
                {
                    objUtil.Write_Trace("EVSRename: " + sVerificationCheck);
                    if (sVerificationCheck.Trim().ToLowerInvariant() == "encryption verification failed")
                        m_UIForm.ShowPrivateKeyScreen(frmLogin, globalOp.sUsername, globalOp.sPassword, true, true);
                    else if (!string.IsNullOrEmpty(sVerificationCheck))
                        MessageBoxForm.Show(sVerificationCheck, string.Empty, MessageBoxFormButtons.OK);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("EVSRename.cont_Rename: " + ex.Message);
                m_UIForm.ShowProcessing(false, "Renaming");
            }
            finally
            {
                m_Tree.Cursor = Cursors.Arrow;
                Main_UI.m_OperComplete.IsRenameComplete = true;
            }
        }
    }
}
