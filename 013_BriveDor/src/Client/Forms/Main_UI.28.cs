using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Backup.Forms;
using Client.Utility;
using GarviNix.Utility;

namespace Client.Forms
{
    public partial class Main_UI
    {
        /// <summary>
        /// Offers the account's computers to a new computer (AdoptPCHome): adopt one of them,
        /// or create a new location. True when the user went through with one of the two.
        /// </summary>
        public bool AdoptPC(List<ComboBoxItemDeviceID> deviceIDNodes)
        {
            try
            {
                using (AdoptPCHome adoptHome = new AdoptPCHome())
                {
                    adoptHome.FillPCDetails(deviceIDNodes);
                    return adoptHome.ShowDialog(this) == DialogResult.Yes;
                }
            }
            catch (Exception ex)
            {
                Write_Trace("AdoptPC: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Files dragged out of the restore tree were dropped in a folder: they are restored there.
        /// </summary>
        private void WatcherSystem_StartDragDropRestore(string sTargetPath)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => WatcherSystem_StartDragDropRestore(sTargetPath)));
                return;
            }
            if (!bIsDragDropRestore)
                return;
            bIsDragDropRestore = false;
            UserDetails.GetUserDetailsObj().sDragDropTarget = sTargetPath;
            if (TVControl.EnumRstSet.Count == 0)
                return;
            bDoDragDropRestore = true;
            GlobalOperation globalOp = new GlobalOperation();
            new Util(globalOp.sAppPath, globalOp.sEXEPath).WriteintoUTF8file(globalOp.sAppPath + IBCOMMON + "\\" + globalOp.sUsername, "DragDropRestoreSet.txt",
                string.Join(Environment.NewLine, TVControl.EnumRstSet.ConvertAll(Util.ConvertToUnixPath)), true);
            btnRestoreNow_Click(this, EventArgs.Empty);
        }
    }
}
