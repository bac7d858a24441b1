using System;
using System.Collections.Generic;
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
    /// Empties the trash shown in the restore tree ("My Trash"): the checked items, or all of it
    /// when bAll, are deleted for good at the storage (--empty-trash) and leave the tree.
    /// </summary>
    public class EVSEmptyTrash
    {
        private readonly Main_UI m_UIForm;
        private readonly TreeViewAdv m_RemoteTree;
        private readonly bool bAll;
        private readonly EVSGlobals objGlobal;
        private readonly bool bIsLocalBackup;

        public EVSEmptyTrash(ref TreeViewAdv remoteTree, bool bEmptyAll, EVSGlobals objGlobalParam, bool isLocalBackup)
        {
            m_RemoteTree = remoteTree;
            bAll = bEmptyAll;
            objGlobal = objGlobalParam ?? new EVSGlobals();
            bIsLocalBackup = isLocalBackup;
            m_UIForm = (Main_UI)Application.OpenForms["Main_UI"];
        }

        public void ExecuteEmptyTrash()
        {
            GlobalOperation globalOp = new GlobalOperation();
            Util objUtil = new Util(globalOp.sLogPath, globalOp.sEXEPath);
            if (!Main_UI.m_OperComplete.IsDeleteComplete)
                return;
            if (m_RemoteTree == null || m_RemoteTree.Root.Children.Count == 0)
                return;
            TreeNodeAdv trash = m_RemoteTree.Root.Children[0];
            TreeViewControl_Old checks = new TreeViewControl_Old();
            List<string> paths = bAll ? trash.Children.Select(n => n.Tag as BaseItem).Where(i => i != null && !(i is ExpanderItem)).Select(i => i.IsFile ? i.ItemPath : i.ItemPath.TrimEnd('/') + "/").ToList()
                                      : checks.DeleteTreeNodes(trash, true);
            if (paths.Count == 0)
            {
                m_UIForm.ShowNotSelected(Util.MessageBoxOperation.Delete);
                return;
            }
            if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_EXECUTE_EMPTY_TRASH"), string.Empty, MessageBoxFormButtons.YesNo) != DialogResult.Yes)
                return;

            Main_UI.m_OperComplete.IsDeleteComplete = false;
            try
            {
                m_UIForm.ShowProcessing(true, LocalizationUtility.GetLocalizedMessage("MSG_DELETING_FROM_TRASH"));
                globalOp.OpType = "emptytrash";
                globalOp.deviceID = m_RemoteTree.DeviceID;
                globalOp.bIsLocalBackup = bIsLocalBackup;
                globalOp.sSourcePath = "/";
                ExecuteThread.PrepareFiles(globalOp, objUtil, "EmptyTrash");
                objUtil.WriteintoUTF8file(globalOp.sAppPath + "\\" + globalOp.sLocalTemp, globalOp.sFilesFrom, string.Join(Environment.NewLine, paths.Select(Util.ConvertToUnixPath)), true);
                string sVerificationCheck = string.Empty;
                bool done = new ExecuteThread().ThreadInterface(globalOp, new GlobalType.SearchMethods { Trash = true }, new GlobalType.RenameDetail(), ref sVerificationCheck) && string.IsNullOrEmpty(sVerificationCheck);
                m_UIForm.ShowProcessing(false, string.Empty);
                if (done)
                {
                    if (bAll)
                        checks.SetCheckState(trash, CheckState.Checked);
                    checks.DeleteTreeNodes(trash, false);
                    m_RemoteTree.FullUpdate();
                }
                else
                {
                    objUtil.Write_Trace("EVSEmptyTrash: " + sVerificationCheck);
                    if (!string.IsNullOrEmpty(sVerificationCheck))
                        MessageBoxForm.Show(sVerificationCheck, string.Empty, MessageBoxFormButtons.OK);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("EVSEmptyTrash.ExecuteEmptyTrash: " + ex.Message);
                m_UIForm.ShowProcessing(false, string.Empty);
            }
            finally
            {
                Main_UI.m_OperComplete.IsDeleteComplete = true;
            }
        }
    }
}
