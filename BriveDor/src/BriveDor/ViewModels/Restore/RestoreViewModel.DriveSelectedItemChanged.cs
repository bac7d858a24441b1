/*
 * Reacts to a change of the selected restore destination, held in DriveSelectedItem, in one of
 * three ways. An empty selection is refilled from the stored LocalPortableDrive profile value; a
 * value starting with a backslash is treated as a network or folder path and checked on a
 * background task; anything else is treated as a drive letter and checked for readiness and write
 * access. Accepted selections are written back to the profile and announced with a
 * CHANGELOCALDESTINATIONDRIVE command. The finally block then compares the selection with the
 * stored profile value and, when they differ, records a drive-change button click on the UI
 * thread.
 */
using GarviNix;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using System;
using System.IO;
using System.Threading.Tasks;
using DralaTec;
using Network = GarviNix.Network;

namespace BriveDor.ViewModels.Restore
{
    public partial class RestoreViewModel : BaseViewModel
    {
        #region delegates
        public delegate bool RaiseRTOWindowHandler(bool showContinueButton);
        [Flags]
        private enum RestoreType
        {
            Restore = 0,
            HyperV = 1,
            VMware = 2
        }
        #endregion

        #region Private methods

        /// <summary>
        /// fromConstructor matters only when the selection is empty; early returns and caught
        /// exceptions still pass through the finally block.
        /// </summary>
        private async Task OnDriveSelectedItemChanged(bool fromConstructor)
        {
            #region Setting the Previous Drive Name(Used for the Restore Page)
            try
            {
                if (string.IsNullOrEmpty(DriveSelectedItem))
                {
                    string localPortableDestiantion = string.Empty;
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref localPortableDestiantion);
                    // When called from the constructor the stored value is taken without any
                    // checks, with the "_fromConstructor" suffix appended.
                    if (fromConstructor)
                    {
                        DriveSelectedItem = localPortableDestiantion + "_fromConstructor";
                    }
                    else if (localPortableDestiantion.StartsWith(@"\"))
                    {
                        DriveSelectedItem = localPortableDestiantion;
                    }
                    else if (DriveComboBox.Contains(localPortableDestiantion))
                    {
                        DriveSelectedItem = localPortableDestiantion;
                    }
                    else
                    {
                        // Falls back to the first entry in DriveComboBox and saves it; if the list
                        // is empty the indexer throws, the outer catch ends the try block and the
                        // command below is not sent.
                        DriveSelectedItem = DriveComboBox[0];
                        ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", DriveSelectedItem.ToString());
                    }
                }
                else if (DriveSelectedItem.StartsWith(@"\"))
                {
                    bool found = true;
                    // The tree shows its loading state while the path is checked; this block
                    // clears it only on the failure path.
                    RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM.IsTreeLoading = true;
                    // The node command, network connection and directory work run off the UI
                    // thread; found is captured by the lambda and read after the await.
                    await Task.Run(() =>
                    {

                        // A failure to send NODESTOREDESTINATIONTYPE is only traced and does not
                        // change found.
                        try
                        {
                            TCPClient nodeClient = TCPClientWrapper.Instance;
                            TCPCommand nodeCommand = new TCPCommand(Commands.NODESTOREDESTINATIONTYPE);
                            nodeClient.SendMessage(nodeCommand);
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_UITrace("Error while sending the NODESTORELOCATION command " + ex.Message.ToString());
                        }
                        #region NAS Support
                        if (DriveSelectedItem.Contains(@"network\")) // Handles both UNC paths and network drives
                        {
                            String[] sDriveSelected = DriveSelectedItem.Split('\\');
                            String sNetworkAlias = "";
                            // Keeps all but the last three backslash-separated segments, each
                            // followed by a backslash. Example: \\host\share\network\a\b splits
                            // into seven parts (the first two empty), so i runs from 0 to 3 and
                            // the alias becomes \\host\share\.
                            for (int i = 0; i < sDriveSelected.Length - 3; i++)
                            {
                                sNetworkAlias += sDriveSelected[i] + "\\";
                            }
                            String sRestorePath = sNetworkAlias + Client.Utility.UserDetails.strPortablePath;

                            // Any return value other than "0" counts as a failed connection.
                            if (Network.NetworkDrive.ConnectNetwork(DriveSelectedItem, sRestorePath, Client.Utility.UserDetails.strPassword) != "0")
                            {
                                found = false;
                            }
                            #region Logging network connection details for troubleshooting

                            ObjUtil.Write_UITrace("DriveSelectedItem after trimming network\\ : " + DriveSelectedItem);
                            ObjUtil.Write_UITrace("sDriveSelected array for network drives : ");
                            foreach (String val in sDriveSelected)
                            {
                                ObjUtil.Write_UITrace(val);
                            }

                            ObjUtil.Write_UITrace("sNetworkAlias : " + sNetworkAlias);
                            ObjUtil.Write_UITrace("sRestorePath : " + sRestorePath);
                            ObjUtil.Write_UITrace("Password Length used for network connection : " + Client.Utility.UserDetails.strPassword.Length);
                            ObjUtil.Write_UITrace("found value : " + found);

                            #endregion
                        }

                        else
                        {
                            try
                            {
                                // Paths without network\ are created if absent; any exception from
                                // the check or the creation marks the path as not found.
                                if (!System.IO.Directory.Exists(DriveSelectedItem))
                                {
                                    System.IO.Directory.CreateDirectory(DriveSelectedItem);
                                }
                            }
                            catch
                            {
                                found = false;
                            }
                        }
                        #endregion
                    });

                    if (!found)
                    {
                        RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM.IsTreeLoading = false;
                        BriveDorMessageBoxForm.Show("Could not connect to the selected path ", PopupType.information);
                        return;
                    }
                    else
                    {
                        // Only a reachable path becomes the local backup destination and is
                        // persisted before the local data is refreshed for it.
                        ViewModelService.Instance.LocalBackupDestination = DriveSelectedItem;

                        ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", DriveSelectedItem.ToString());
                        ChangeLocalDataForSelectedDrive();
                    }
                }
                else
                {
                    // Here DriveSelectedItem is a bare drive letter; the write-access check below
                    // builds the folder by appending ":\", strPortablePath and a trailing
                    // backslash, so D becomes D:\ followed by the portable folder.
                    DriveInfo drive = new DriveInfo(DriveSelectedItem);
                    // A drive that is not ready is only traced, with no message box, and the
                    // command below is skipped.
                    if (!drive.IsReady)
                    {
                        ObjUtil.Write_UITrace(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_DRIVE_NOT_CONNECTED"), DriveSelectedItem));
                        return;
                    }
                    else
                    {
                        bool isPermission = await ObjUtil.ChkforWriteAccess_Folder(DriveSelectedItem + ":\\" + Client.Utility.UserDetails.strPortablePath + @"\", true);
                        if (!isPermission)
                        {
                            BriveDorMessageBoxForm.Show(GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_PERMISSONDENIED"), DriveSelectedItem), PopupType.information);
                            return;
                        }
                        ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", DriveSelectedItem);

                        ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableNameAndType", string.Format("{0}\u0008{1}", "Local Disk" + "[" + DriveSelectedItem + "]", DriveConnectionType.drive));
                        ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableType", DriveConnectionType.drive.ToString());
                    }
                }
                // Reached after the empty-selection branch and after either successful check, and
                // sent with IsProfileSpecific set to false.
                TCPClient client = TCPClientWrapper.Instance;
                TCPCommand command = new TCPCommand(Commands.CHANGELOCALDESTINATIONDRIVE, DriveSelectedItem);
                command.IsProfileSpecific = false;
                client.SendMessage(command);
            }
            catch(Exception)
            {

            }
            
            finally
            {
                // Runs after early returns and exceptions too; the profile value read here is the
                // baseline for deciding whether the drive changed.
                var previousDrive = string.Empty;
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref previousDrive);
                // Invoke the change Drive selection only when there is a change on the drive selected
                if (!string.IsNullOrEmpty(DriveSelectedItem) && !DriveSelectedItem.Equals(previousDrive))
                {
                    // Queued on the dispatcher and not awaited, so this method does not wait for
                    // the click to be recorded.
                    App.Current.Dispatcher.InvokeAsync(() =>
                    {
                        ObjUtil.ButtonClicks.SetButtonClicks(ButtonType.ChangeRestoreDrive);
                    }
                    );
                }
            }
            #endregion
        }
        #endregion
    }
}
