using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BriveDor.ViewModels.Utility;
using Client.ClientEVSOperations;
using Client.Utility;
using GarviNix.Utility;

namespace BriveDor.ViewModels.EVSOperations
{
    /// <summary>
    /// What a delete removes: items of the backup (to the trash), or items of the trash (for
    /// good).
    /// </summary>
    public enum DeleteType
    {
        RestoreDelete,
        TrashDelete
    }

    /// <summary>
    /// Deletes items of a device's backup through the engine: from the backup (they go to the
    /// trash) or, in the trash view, for good.
    /// </summary>
    public class Delete
    {
        private readonly ComboBoxItemDeviceID device;
        private readonly AuthListType listType;

        public Delete(ComboBoxItemDeviceID device, AuthListType listType)
        {
            this.device = device;
            this.listType = listType;
        }

        /// <summary>
        /// Deletes the paths; the engine's error text, or empty when it succeeded.
        /// </summary>
        public Task<string> Delete_Function(List<string> paths, DeleteType type)
        {
            return Task.Run(() =>
            {
                GlobalOperation globalOp = new GlobalOperation();
                Util objUtil = new Util(globalOp.sLogPath, globalOp.sEXEPath);
                bool fromTrash = listType == AuthListType.TrashTreeview;
                bool isLocal = listType == AuthListType.LocalTreeview || listType == AuthListType.WimlibLocalTreeview;
                try
                {
                    globalOp.OpType = fromTrash ? "dft" : "delete";
                    globalOp.deviceID = device == null ? CurrentUserData.DeviceId : (isLocal ? device.ServerRoot : device.DeviceID);
                    globalOp.bIsLocalBackup = isLocal;
                    globalOp.sSourcePath = "/";
                    if (isLocal)
                    {
                        globalOp.nPortable = UserDetails.IDRIVEAPPLICATION;
                        globalOp.sPortablePath = objUtil.GetPortablePath(CurrentUserData.AppPath, BackupSetType.FILE) + globalOp.sUsername + "\\";
                    }
                    ExecuteThread.PrepareFiles(globalOp, objUtil, fromTrash ? "DFT" : "Delete");
                    objUtil.WriteintoUTF8file(globalOp.sAppPath + "\\" + globalOp.sLocalTemp, globalOp.sFilesFrom, string.Join(Environment.NewLine, paths.Select(Util.ConvertToUnixPath)), true);
                    string verification = string.Empty;
                    bool done = new ExecuteThread().ThreadInterface(globalOp, new GlobalType.SearchMethods { Trash = fromTrash }, new GlobalType.RenameDetail(), ref verification);
                    return done ? verification : (string.IsNullOrEmpty(verification) ? "delete failed" : verification);
                }
                catch (Exception ex)
                {
                    objUtil.Write_UITrace("Error in Delete.Delete_Function: " + ex.Message);
                    return ex.Message;
                }
            });
        }
    }
}
