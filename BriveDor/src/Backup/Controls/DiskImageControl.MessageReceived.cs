/*
 * Handles the messages the service sends over the TCP connection and turns them into changes on
 * the disk-image control. Each call first moves onto the UI thread, then branches on the message's
 * runtime type: progress responses (only those about disk images), backup or restore results,
 * chkdsk and system-partition-restore notices, dummy-progress switches, disk lists, network-share
 * command replies and pause commands. Progress payloads are "::"-separated. They drive tab
 * alignment, the progress display and an elapsed-time stopwatch and timer whose starting offset,
 * StartMillisecond, is built from H:M:S strings. Flags such as bdiskimagerunning, bPauseBackup,
 * bProgresRadioButtonSet and islocalbackup persist between messages and are set or cleared here.
 * Settings come from ini profiles through objUtil.
 */
using Client.Utility;
using GarviNix.TCP;
using GarviNix.Utility;
using Microsoft.Win32;
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using UserControls;
using UserControls.Utility;
namespace Backup.Controls
{
	/// <summary>
	/// User control for disk-image backup.
	/// </summary>
	public partial class DiskImageControl : UserControl
	{
		#region Message events

		/// <summary>
		/// Handle message received events.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="message"></param>
		private void Instance_MessageReceived(object sender, GarviNix.TCP.TCPMessage message)
		{
			// WinForms controls may only be touched from the thread that created them, so a call
			// arriving on another thread is re-run through Invoke with the same sender and
			// message, and this invocation returns at once.
			if (this.InvokeRequired)
			{
				this.Invoke(new GarviNix.TCP.MessageReceivedEventHandler(Instance_MessageReceived), new object[] { sender, message });
				return;
			}

			if (message is GarviNix.TCP.ProgressResponse)
			{
				// Only progress text that mentions "disk image", or either image backup-set name,
				// is handled; the test is case-insensitive. Any other progress message is dropped
				// here, and no later branch sees it because the else-if chain tests the message
				// type, not its content.
				if (message.Contents.ToLowerInvariant().Contains("disk image") == false
					&& message.Contents.ToLowerInvariant().Contains("IDDiskImageBkset".ToLowerInvariant()) == false
					&& message.Contents.ToLowerInvariant().Contains("IDSystemImageBkset".ToLowerInvariant()) == false)
					return;

				// For disk-image text, when sch_term_diskimg.txt exists in the log folder,
				// DiskImgCheckForCancel decides whether the message is dropped. Any exception from
				// the check is swallowed so progress handling goes on. The same file is written
				// with "3" when a BKP_UNDERWAY result finds a disk-image run already going.
				if (message.Contents.ToLowerInvariant().Contains("disk image") == true)
				{
					try
					{
						if (File.Exists(GlobalOp.sLogPath + "\\sch_term_diskimg.txt") == true)
						{
							if (DiskImgCheckForCancel() == true)
								return;
						}
					}
					catch { }
				}
				try
				{
					// Subscribers to StopServicePolling are told with status "0" before any
					// progress is processed; nothing is raised when there are none.
					if (this.StopServicePolling != null)
						this.StopServicePolling(this, new Util.StatusEventArgs("0"));

					string diskImgBackupSetName = string.Empty;
					string currBackupProgress = string.Empty;

					#region Handle ProgressResponse message

					GarviNix.TCP.ProgressResponse response = message as GarviNix.TCP.ProgressResponse;
					string contents = message.Contents;
					// Part 0 names a ProgressType member and part 1 carries the payload. For
					// example, "DiskImageConsoleOutput::<text>" yields that type and "<text>".
					// Code below reads messageParts[1] directly, so a message with no "::" throws
					// IndexOutOfRangeException, which the catch at the end of this block traces.
					string[] messageParts = contents.Split(new string[] { "::" }, StringSplitOptions.None);
					if (messageParts.Length == 0)
					{
						objUtil.Write_Trace(@"ERROR: DiskImageControl-Instance_MessageReceived()-Array empty. Contents value:" + contents);
						return;
					}
					// Enum.Parse is case-sensitive and throws ArgumentException for a name that is
					// not a member; that exception is logged by the general catch below.
					ProgressType progType = (ProgressType)Enum.Parse(typeof(ProgressType), messageParts[0]);

					if (progType == ProgressType.DiskImageConsoleOutput)
					{
						// The elapsed clock is seeded only while its timer is stopped. The
						// payload's total elapsed time becomes StartMillisecond, and the stopwatch
						// restarts from zero.
						if (!backupElapsed_Timer.Enabled)
						{
							DiskImageParserResponse parser = Parse(messageParts[1]);
							if (parser != null && !string.IsNullOrEmpty(parser.TotElapsedTime))
							{
								string[] timearray = parser.TotElapsedTime.Split(new Char[] { ':' });
								long t = 0;
								// Worked example: "01:02:03" gives 1×3,600,000 + 2×60,000 +
								// 3×1,000 = 3,723,000 ms. Fewer than three colon-separated parts,
								// or a non-numeric part, throws and is traced by the outer catch.
								t = (long.Parse(timearray[0]) * 3600000) + (long.Parse(timearray[1]) * 60000) + (long.Parse(timearray[2]) * 1000);
								StartMillisecond = t;
							}

							backupElapsed_Timer.Start();
							backupElapsed_Stopwatch.Reset();
							backupElapsed_Stopwatch.Start();
						}

						this.islocalbackup = true;
						bool encrbasedonlocaldest = false;
						diskImgBackupSetName = string.Empty;
						objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageCurrBackupProgress", ref currBackupProgress);
						objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageCurrBackupSetName", ref diskImgBackupSetName);

						// The encryption flag passed on to UpdateDiskImageProgress depends on the
						// destination. For set names ending in "[local]", the system-image local
						// set reads DiskImageHDDLocalEnc and every other local set reads
						// DiskImageLocalEnc. Only a trimmed value of "1" counts as encrypted. Sets
						// that are not local are always treated as encrypted.
						if (diskImgBackupSetName.Trim().ToLowerInvariant().EndsWith("[local]"))
						{
							string encrauth = string.Empty;
							string strKey = string.Empty;

							strKey = diskImgBackupSetName.Trim().ToLower() == "IDSystemImageBkset[Local]".ToLower() ? "DiskImageHDDLocalEnc" : "DiskImageLocalEnc";

							objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, strKey, ref encrauth);
							if (encrauth.Trim() == @"1")
								encrbasedonlocaldest = true;
							else
								encrbasedonlocaldest = false;
						}
						else
							encrbasedonlocaldest = true;

						// Backup and chkdsk progress both switch to the backup layout. The radio
						// button matching the set name is chosen only once per run, guarded by
						// bProgresRadioButtonSet.
						if (response.OpType == OpType.Backup || response.OpType == OpType.DiskImageChkdsk)
						{
							if (this.BackupTab == false)
								this.BackupCtrlsAlign();

							if (bProgresRadioButtonSet == false)
							{
								CheckProperRadioButton(diskImgBackupSetName);
								bProgresRadioButtonSet = true;
							}
						}

						// Controls are locked only when the message's user equals sTempUserName,
						// ignoring case, and a user is logged in. Progress for another user leaves
						// them usable.
						if (string.Compare(response.UserName, sTempUserName, true) == 0 && UserDetails.GetUserDetailsObj().bLogedin == true)
							EnableDisableCtrls(false);

						// For these four operation types the matching tab is aligned first. Any
						// dummy progress is hidden, and the payload then goes to
						// UpdateDiskImageProgress. isProgressMessageReceived is set and the
						// restore progress control is shown.
						if (response.OpType == OpType.Backup || response.OpType == OpType.RestoreHDD || response.OpType == OpType.BackupHDD || response.OpType == OpType.Restore)
						{
							if (response.OpType == OpType.Restore)
							{
								if (this.RestoreTab == false)
								{
									// The layout is rebuilt only when the restore tab is not
									// already active: pnlBackupOptions goes 73 px left of the
									// description label and 35 px below its bottom, before
									// RestoreCtrlsAlign runs.
									pnlBackupOptions.Location = new System.Drawing.Point(lblBackupDescrption.Left - 85 + 12, (lblBackupDescrption.Bottom + 10 + 15 + 10));
									lblDrivesList.Location = new System.Drawing.Point(3, 13);
									listView_DrivesList.Location = new System.Drawing.Point(20, 210);
									RestoreCtrlsAlign();
								}

								// An empty image-path box is filled from DiskImageRestoreImagePath
								// in the ini, so a restore started elsewhere shows its source
								// image. A path already typed is kept.
								if (string.IsNullOrEmpty(txtDiskImgFilePath.Text))
								{
									string destpath = string.Empty;
									objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageRestoreImagePath", ref destpath);
									txtDiskImgFilePath.Text = destpath;
								}
							}

							if (response.OpType == OpType.RestoreHDD)
							{
								// Same layout and path default as the restore branch, but followed
								// by RestoreHDDCtrlsAlign.
								if (this.RestoreHDDTab == false)
								{
									pnlBackupOptions.Location = new System.Drawing.Point(lblBackupDescrption.Left - 85 + 12, (lblBackupDescrption.Bottom + 10 + 15 + 10));
									lblDrivesList.Location = new System.Drawing.Point(3, 13);
									listView_DrivesList.Location = new System.Drawing.Point(20, 210);
									RestoreHDDCtrlsAlign();
								}

								if (string.IsNullOrEmpty(txtDiskImgFilePath.Text))
								{
									string destpath = string.Empty;
									objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageRestoreImagePath", ref destpath);
									txtDiskImgFilePath.Text = destpath;
								}
							}

							if (response.OpType == OpType.BackupHDD)
							{
								if (this.BackupHDDTab == false)
								{
									this.BackupHDDCtrlsAlign();

									//load the backupset list
									if (lvwBackupHDD.m_ListViewControl.Items.Count <= 0)
									{
										// The backup-set list is loaded only when it has no items,
										// so repeated progress messages do not reload it.
										this.FillHDDBackupListView();
										this.LoadBackupSetHDD();
									}
								}

								if (bProgresRadioButtonSet == false)
								{
									CheckProperRadioButton(diskImgBackupSetName);
									bProgresRadioButtonSet = true;
								}
							}

							if (bShowDummyProgress == true)
								ShowHideDummyProgress(false);
							this.UpdateDiskImageProgress(response, messageParts[1], encrbasedonlocaldest);
							isProgressMessageReceived = true;
							RestoreProgressCtrl(true);
						}
						else if (response.OpType == OpType.DiskImageChkdsk)
						{
							// For chkdsk the raw payload text is shown in lblDummyProg; a failure
							// reading it is traced, not raised. Controls are locked afterwards in
							// either case.
							try
							{
								lblDummyProg.Text = messageParts[1].ToString();
							}
							catch (Exception ex)
							{
								objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
							}
							EnableDisableCtrls(false);
						}
						else if (string.IsNullOrEmpty(messageParts[1]) == false)
						{
							//response will be in the format: <image file path>\n<destination drive path>
							string[] textParts = messageParts[1].Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
							// This branch handles operation types not listed above. When the
							// control is launched, only the destination drive is selected in the
							// list. Otherwise both paths are cached and bcachedresponserecieved is
							// set for later use.
							if (this.launched == true)
							{
								//to update the restore destination drive list box
								if (textParts.Length > 1)
								{
									// Trailing CR/LF is stripped because the list item text is
									// compared exactly; a drive with no matching item leaves the
									// selection unchanged.
									string strDestDrive = textParts[1].TrimEnd(new char[] { '\r', '\n' });

									var item = listView_DrivesList.m_ListViewControl.Items.Cast<ListViewItem>()
										.Where(item1 => item1.Text == strDestDrive).FirstOrDefault();
									if (item != null)
										item.Selected = true;
								}
							}
							else
							{
								//this is when the image path is defaulted by the details received from display UI.
								this.strRestoreDiskImagePath = textParts[0].TrimEnd(new char[] { '\r', '\n' });
								if (textParts.Length > 1)
								{
									this.strRestoreDestDrivePath = textParts[1].TrimEnd(new char[] { '\r', '\n' });
								}
								this.bcachedresponserecieved = true;
							}

							// As above, the running-operation state and the restore progress
							// panels change only for the matching logged-in user. HideShowPanels
							// runs only while the chkdsk label is hidden.
							if (string.Compare(response.UserName, sTempUserName, true) == 0 && UserDetails.GetUserDetailsObj().bLogedin == true)
							{
								this.bdiskimagerunning = (response.OpType == OpType.Restore) ? DiskImageOpType.Restore : DiskImageOpType.RestoreHDD;
								if (lblChkDsk.Visible == false)
									this.HideShowPanels(this, new EventArgs());
								RestoreProgressCtrl(true);
							}
						}
					}

					#endregion
					// This phrase is checked for every progress type. It stops the stopwatch and
					// timer and clears StartMillisecond, so the next qualifying message seeds the
					// clock afresh.
					if (contents.Contains("Disk Image local backup is in progress"))
					{
						backupElapsed_Stopwatch.Stop();
						backupElapsed_Stopwatch.Reset();
						backupElapsed_Timer.Stop();
						StartMillisecond = 0;
					}

					if (progType == ProgressType.None || progType == ProgressType.UserMessage)
					{
						// Plain or user messages about a disk image, other than that phrase or
						// "stop", seed the clock. The offset adds the payload's elapsed time to
						// the DISKIMAGETIMEELAPSED value from the user's server profile. For
						// example, "00:10:00" (600,000 ms) plus "01:00:00" (3,600,000 ms) gives
						// 4,200,000 ms.
						if (contents.Contains("Disk Image") && !contents.Contains("Disk Image local backup is in progress") && messageParts[1] != "stop" && !backupElapsed_Timer.Enabled)
						{
							DiskImageParserResponse parser = Parse(messageParts[1]);
							if (parser != null && !string.IsNullOrEmpty(parser.TotElapsedTime))
							{
								string[] timearray = parser.TotElapsedTime.Split(new Char[] { ':' });
								long t = 0;
								long t1 = 0;
								t = (long.Parse(timearray[0]) * 3600000) + (long.Parse(timearray[1]) * 60000) + (long.Parse(timearray[2]) * 1000);
								string strProfileVal = "";
								objUtil.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref strProfileVal);
								if (!string.IsNullOrEmpty(strProfileVal))
								{
									string[] timearray1 = strProfileVal.Split(new Char[] { ':' });
									t1 = (long.Parse(timearray1[0]) * 3600000) + (long.Parse(timearray1[1]) * 60000) + (long.Parse(timearray1[2]) * 1000);
								}
								StartMillisecond = t + t1;
							}

							backupElapsed_Timer.Start();
							backupElapsed_Stopwatch.Reset();
							backupElapsed_Stopwatch.Start();
						}
					}

					if (progType == ProgressType.None || progType == ProgressType.UserMessage)
					{
						//check for the progress messages of disk image only.
						if (messageParts[1].Contains("IDDiskImageBkset") || messageParts[1].Contains("IDSystemImageBkset") || messageParts[1] == "stop")
						{
							// islocalbackup is cleared here, while islocalprogress records whether
							// the progress came as a UserMessage.
							islocalbackup = false;
							if (progType == ProgressType.UserMessage)
								islocalprogress = true;
							else
								islocalprogress = false;

							lblDiskImgBkpProg.Visible = false;
							lblDiskImgBkpProg.Visible = true;

							#region parse the progress message
							// For DiskImage--Backup,Restore,Full
							AttributeDetails obj = new AttributeDetails();
							GlobalOperation objGlobal = new GlobalOperation();

							// This local objUtil hides the field for the rest of the block. It is
							// built from the paths of a fresh GlobalOperation, which also supplies
							// the user name for the server-ini path below.
							Util objUtil = new Util(objGlobal.sAppPath, objGlobal.sEXEPath);
							//Initialize
							objGlobal.OpType = "Backup";
							string sContent = messageParts[1];
							// The payload is parsed into obj with OpType "Backup". Fields such as
							// fTotelapse, fDesc and fBackUpsetName come from it.
							m_XmlParser.XMLParser(objGlobal, sContent, ref obj, null);

							if (!backupElapsed_Timer.Enabled)
							{
								// The clock is seeded when the parsed total elapsed time is
								// present, or when the description is MSG_PREP_FILE_LIST. In the
								// second case with no elapsed time, t stays 0 and the offset is
								// just the stored profile value.
								if (!string.IsNullOrEmpty(obj.fTotelapse) || obj.fDesc == "MSG_PREP_FILE_LIST")
								{
									long t = 0;
									long t1 = 0;
									if (!string.IsNullOrEmpty(obj.fTotelapse))
									{
										string[] timearray = obj.fTotelapse.Split(new Char[] { ':' });
										t = (long.Parse(timearray[0]) * 3600000) + (long.Parse(timearray[1]) * 60000) + (long.Parse(timearray[2]) * 1000);
									}
									string strProfileVal = "";
									objUtil.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref strProfileVal);
									if (!string.IsNullOrEmpty(strProfileVal))
									{
										string[] timearray1 = strProfileVal.Split(new Char[] { ':' });
										t1 = (long.Parse(timearray1[0]) * 3600000) + (long.Parse(timearray1[1]) * 60000) + (long.Parse(timearray1[2]) * 1000);
									}
									StartMillisecond = t + t1;
								}

								backupElapsed_Timer.Start();
								backupElapsed_Stopwatch.Reset();
								backupElapsed_Stopwatch.Start();
							}
							#endregion

							#region Show/Hide progress
							string sProfileVal = "";
							string bkpPauseFlagSCH = "";

							// Either the per-user PAUSEBACKUP flag in the user's server ini or the
							// scheduled PAUSEBACKUP_SCH flag set to "1" puts the display in paused
							// state with the play image.
							objUtil.ReadUserProfile(objGlobal.sAppPath + IBCOMMON + "\\" + objGlobal.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref sProfileVal);
							objUtil.ReadUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref bkpPauseFlagSCH);
							if (sProfileVal == "1" || bkpPauseFlagSCH == "1")
							{
								bPauseBackup = true;
								pictpauseresume.Image = Backup.Properties.Resources.play_btn;
								PauseResumeClicked(true);
							}

							// An empty description means real progress for a named set; the
							// payload "stop" and any described stage go to ShowDummyProgress
							// instead, with the description and raw payload.
							if (obj.fDesc == "" && messageParts[1] != "stop") //to bypass the progress messages when the backup job goes for "Pre backup tasks in progress..."
							{
								if (bPauseBackup == true)
								{
									PauseResumeClicked(true);
									pictpauseresume.Image = Backup.Properties.Resources.play_btn;
								}
								try
								{
									diskImgBackupSetName = obj.fBackUpsetName.Trim();
									// The set-name prefix picks the tab. An IDDiskImageBkset set
									// uses the backup tab, and an IDSystemImageBkset set uses the
									// HDD-backup tab with its list reloaded. Any exception here,
									// such as a null set name, is swallowed.
									if (obj.fBackUpsetName.Trim().ToLowerInvariant().StartsWith("IDDiskImageBkset".ToLowerInvariant()))
									{
										if (this.BackupTab == false)
											this.BackupCtrlsAlign();

										if (bProgresRadioButtonSet == false)
										{
											CheckProperRadioButton(diskImgBackupSetName);
											bProgresRadioButtonSet = true;
										}
									}
									else if (obj.fBackUpsetName.Trim().ToLowerInvariant().StartsWith("IDSystemImageBkset".ToLowerInvariant()))
									{
										if (this.BackupHDDTab == false)
										{
											this.BackupHDDCtrlsAlign();
											this.FillHDDBackupListView();
											this.LoadBackupSetHDD();
										}

										if (bProgresRadioButtonSet == false)
										{
											CheckProperRadioButton(diskImgBackupSetName);
											bProgresRadioButtonSet = true;
										}
									}
								}
								catch { }
								pictpauseresume.Visible = true;
								// The stop button is kept 3 px above the elapsed-time panel.
								btnStop.Top = flow_DiskImgProg_TimeElapsed.Top - 3;
								// The progress bar is redrawn only when nPrgCnt is a multiple of
								// 10, zero included. The counter is then set back to 0.
								if (nPrgCnt % 10 == 0)
								{
									this.UpdateBackupProgressBar(obj, (progType == ProgressType.UserMessage));
									nPrgCnt = 0;
								}
							}
							else
								ShowDummyProgress(obj.fDesc, sContent, (progType == ProgressType.UserMessage));

							#endregion
						}
					}
				}
				catch (ObjectDisposedException) { }
				catch (Exception ex)
				{
					// This objUtil is the field, not the local one above. ObjectDisposedException
					// is ignored silently, while every other failure is traced when the field is
					// set.
					if (objUtil != null)
						objUtil.Write_Trace("Error on receiving disk image progress response " + ex.ToString());
				}
			}
			else if (message is GarviNix.TCP.BackupRestoreResult)
			{
				//When backup thread completes, BackupRestoreResult will be returned.
				GarviNix.TCP.BackupRestoreResult result = message as GarviNix.TCP.BackupRestoreResult;
				// Clearing cachedresponse and hiding the pause button happen for every result.
				// AppProfileUser is read so that messages below are only traced for results
				// belonging to the current profile.
				String sprofilename = "";
				cachedresponse = null;
				pictpauseresume.Visible = false;
				objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", ref sprofilename);
				// The operation type is compared exactly here. A result only reaches the
				// scheduled-backup branch further down when IsSchedule is true.
				if (result.OpType == OpType.Backup.ToString() && result.IsSchedule != true)
				{
					// BKP_UNDERWAY means another backup holds the service. The running type is
					// logged, and for CDP or disk-image runs a value of "3" is written to the
					// termination file. The backup is then retried right away on the drive and
					// destination currently chosen, except while an interactive online backup runs.
					if (result.Errors == "BKP_UNDERWAY")
					{
						bckupstopped = false;
						string strbackuptype = "";
						objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + result.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "BACKUPTYPE", ref strbackuptype);
						if (sprofilename == Util.StripSpecialChars(Util.GetCurrentProfilename()) && string.Compare(result.UserName, sTempUserName, true) == 0)
						{
							if (strbackuptype == "ONLINE_INT")
							{
								objUtil.Write_Trace("Unable to proceed as the backup operation is underway");
							}
							else if (strbackuptype == "CDP_UNDERWAY")
							{

								// CDP runs write "3" to SCH_TERM_FILE under the application path.
								// Disk-image runs write it to sch_term_diskimg.txt in the log
								// folder, the file tested when later disk-image progress arrives.
								// The thread then sleeps one second before the retry below.
								objUtil.WriteintoUTF8file(GlobalOp.sAppPath, SCH_TERM_FILE, "3", true);

							}
							else if (strbackuptype == "LOCAL_INT" || strbackuptype == "LOCAL_SCH" || strbackuptype == "ONLINE_SCH")
							{
								string strOpType = string.Empty;
								if (strbackuptype == "LOCAL_SCH" || strbackuptype == "LOCAL_INT")
									strOpType = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_STOP_START"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_LOCAL"), LocalizationUtility.GetLocalizedMessage("MSG_DSKIMAGE_BKP"));
								else if (strbackuptype == "ONLINE_SCH")
									strOpType = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_BKP_IN_PRGRS_STOP_START"), LocalizationUtility.GetLocalizedMessage("BACKUPTYPE_ONLINE"), LocalizationUtility.GetLocalizedMessage("MSG_DSKIMAGE_BKP"));

								objUtil.Write_Trace(strOpType);
							}
							else if (strbackuptype == "DISK_IMAGE")
							{
								objUtil.Write_Trace("Disk Image Backup / Restore is already running in one of your system profiles. Stop the running operation and continue.");
								objUtil.WriteintoUTF8file(GlobalOp.sLogPath, "sch_term_diskimg.txt", "3", true);
								System.Threading.Thread.Sleep(1000);
							}
						}

						//enabling the start backup button
						btnScheduleNow.Enabled = linkLabelEdit.Enabled = true;
						if (this.RestoreTab == false)
							pnlBackupOptions1.Visible = lblDestinationDrive.Visible = pnlBackupOptions.Enabled = true;

						// The drive to back up is the combo text plus ":\", so "C" becomes "C:\".
						// A non-null serverName replaces it. The retry needs a selected
						// destination item with at least five sub-items.
						string strDriveToBackup = cmbbox_Drives.Text.Trim() + @":\";
						if (this.serverName != null)
						{
							strDriveToBackup = this.serverName;
						}
						if (strbackuptype != "ONLINE_INT")
							DoDiskImageBackup(strDriveToBackup, listView_DrivesList.m_ListViewControl.SelectedItems[0].Text, listView_DrivesList.m_ListViewControl.SelectedItems[0].SubItems[4].Text, false /* is full backup */);
						else
						{
							EnableDisableCtrls(true);
							this.bdiskimagerunning = DiskImageOpType.None;
						}
						return;
					}
					else if ((this.rbLocalBkp.Checked == true && this.pictEncryptLocalBackup.AccessibleName == "off") || result.Errors != string.Empty || result.Result == false)
					{
						BackupProgressCtrl(false);
						EnableDisableCtrls(true);
					}
					this.bdiskimagerunning = DiskImageOpType.None;
					// PERM_DENIED returns early, so the Backup.ini dump and the showresult reset
					// below are skipped. Each trace in this chain needs both a profile match and
					// showresult set.
					if (result.Errors == "PERM_DENIED")
					{
						//to avoid error messages given client because of other profiles
						if (sprofilename == Util.StripSpecialChars(Util.GetCurrentProfilename()))
						{
							if (this.showresult == true)
								objUtil.Write_Trace("DiskImage Backup: Unable to continue the operation. Ensure that you have write access permission for the destination location");
						}
						return;
					}
					else if (result.Errors == "CANCELLED")
					{
						//to avoid error messages given client because of other profiles
						if (sprofilename == Util.StripSpecialChars(Util.GetCurrentProfilename()))
						{
							if (this.showresult == true)
								objUtil.Write_Trace("DiskImage Backup: The backup operation has been cancelled.");
						}
					}
					else if (result.Errors == "CANCELLED_DISK_NOT_READY")
					{
						//to avoid error messages given client because of other profiles
						if (sprofilename == Util.StripSpecialChars(Util.GetCurrentProfilename()))
						{
							if (this.showresult == true)
								objUtil.Write_Trace("DiskImage Backup: The backup operation has been cancelled due to disconnected drive or drive does not exist.");
						}
					}
					else if (result.Errors == "ABRUPT")
					{
						//to avoid error messages given client because of other profiles
						if (sprofilename == Util.StripSpecialChars(Util.GetCurrentProfilename()))
						{
							if (this.showresult == true)
								objUtil.Write_Trace("Disk Image Backup has been abruptly terminated.");
						}
					}
					else if (string.Empty == result.Errors)
					{
						//to avoid error messages given client because of other profiles
						if (result.Errors == string.Empty && sprofilename == Util.StripSpecialChars(Util.GetCurrentProfilename()))
						{
							if (this.showresult == true)
								objUtil.Write_Trace("Disk Image backup is complete.");
						}
					}
					// A non-empty Backup.ini at the destination is copied into the trace log
					// between marker lines. Read or I/O errors are ignored.
					try
					{
						if (File.Exists(diskImageDestinationPath + "\\Backup.ini"))
						{
							string strBackupIni = string.Empty;
							FileStream fsBackupIni = new FileStream(diskImageDestinationPath + "\\Backup.ini", FileMode.Open, FileAccess.Read, FileShare.Read);
							StreamReader srBackupIni = new StreamReader(fsBackupIni);
							strBackupIni = srBackupIni.ReadToEnd().Trim();
							fsBackupIni.Close();
							srBackupIni.Close();
							if (!string.IsNullOrEmpty(strBackupIni))
							{
								objUtil.Write_Trace("DiskImage Backup: Backup.ini contents: " + "\n" + strBackupIni + "\n" + "End of Backup.ini");
							}
						}
					}
					catch { }
					// showresult is set back to true so the next result is reported even if it had
					// been cleared for this one.
					this.showresult = true;
				}
				else if (result.OpType == OpType.Restore.ToString())
				{
					try
					{
						// A finished restore closes both progress controls, re-enables controls
						// and marks nothing running. Errors are traced instead of raised.
						BackupProgressCtrl(false);
						RestoreProgressCtrl(false);
						EnableDisableCtrls(true);
						this.bdiskimagerunning = DiskImageOpType.None;
					}
					catch (Exception ex)
					{
						objUtil.Write_Trace("Error in DiskImageControl.bgDiskImgRestore_RunWorkerCompleted: " + ex.ToString());
					}
				}
				else if (result.OpType == OpType.RestoreHDD.ToString())
				{
					try
					{
						// Unlike the restore branch, only the backup progress control is closed
						// here.
						BackupProgressCtrl(false);
						EnableDisableCtrls(true);
						this.bdiskimagerunning = DiskImageOpType.None;
					}
					catch (Exception ex)
					{
						objUtil.Write_Trace("Error in DiskImageControl.bgDiskImgRestore_RunWorkerCompleted: " + ex.ToString());
					}
				}
				else if (string.Compare(result.OpType, OpType.Backup.ToString(), true) == 0 && result.IsSchedule == true)
				{
					//handle completion of schedule backups.
					pnlProgress.Visible = false;
					// With the progress panel just hidden, online backups show the options panel.
					// Local backups show the destination panel only when the encryption picture's
					// AccessibleName is "on".
					if (this.BackupTab == true || this.BackupHDDTab == true)
					{
						if (this.rbOnlineBkp.Checked == true)
						{
							pnlBackupOptions1.Visible = true;
							this.pnlDestinationDrive.Visible = false;
						}
						else if (this.rbLocalBkp.Checked == true)
						{
							if (pictEncryptLocalBackup.AccessibleName == "on")
							{
								if (this.pnlProgress.Visible == true)
								{
									this.pnlDestinationDrive.Visible = false;
								}
								else
								{
									this.pnlDestinationDrive.Visible = true;
								}
							}
							else
							{
								this.pnlDestinationDrive.Visible = false;
							}
						}
					}
					// Scheduled completion resets the running type and the pause flag, and stops
					// and zeroes the elapsed clock.
					EnableDisableCtrls(true);
					this.bdiskimagerunning = DiskImageOpType.None;
					bPauseBackup = false;
					backupElapsed_Stopwatch.Stop();
					backupElapsed_Stopwatch.Reset();
					backupElapsed_Timer.Stop();
				}
			}
			else if (message is ChkdskOpMessage)
			{
				// The chkdsk notice always uses the HDD-restore layout. The progress panel is
				// visible exactly when bShow is false.
				if (this.RestoreHDDTab == false)
					RestoreHDDCtrlsAlign();

				ChkdskOpMessage chkdskOp = message as ChkdskOpMessage;
				this.pnlProgress.Visible = !chkdskOp.bShow;
				if (this.pnlProgress.Visible == true)
				{
					// While progress is visible, the destination and options panels are hidden.
					// Otherwise the same online/local visibility rule as scheduled completion
					// applies.
					this.pnlDestinationDrive.Visible = this.pnlBackupOptions1.Visible = false;
				}
				else if (this.BackupTab == true || this.BackupHDDTab == true)
				{
					if (this.rbOnlineBkp.Checked == true)
					{
						pnlBackupOptions1.Visible = true;
						this.pnlDestinationDrive.Visible = false;
					}
					else if (this.rbLocalBkp.Checked == true)
					{
						if (pictEncryptLocalBackup.AccessibleName == "on")
						{
							if (this.pnlProgress.Visible == true)
							{
								this.pnlDestinationDrive.Visible = false;
							}
							else
							{
								this.pnlDestinationDrive.Visible = true;
							}
						}
						else
						{
							this.pnlDestinationDrive.Visible = false;
						}
					}
				}
				// The restore options panel and chkdsk label follow bShow and are brought to the
				// front with the localized running-chkdsk text.
				this.pnlRestorepOptions2.Visible = lblChkDsk.Visible = chkdskOp.bShow;
				pnlRestorepOptions2.BringToFront();
				lblChkDsk.Text = LocalizationUtility.GetLocalizedMessage("MSG_RUNNING_CHKDSK");
				lblChkDsk.BringToFront();
			}
			else if (message is SystemPartitionRestoreMessage)
			{
				if (this.RestoreHDDTab == false)
					RestoreHDDCtrlsAlign();

				SystemPartitionRestoreMessage restoreOp = message as SystemPartitionRestoreMessage;
				// Same visibility rules as the chkdsk notice, but the label text comes from the
				// message itself.
				this.pnlProgress.Visible = !restoreOp.Show;
				if (this.pnlProgress.Visible == true)
				{
					this.pnlDestinationDrive.Visible = this.pnlBackupOptions1.Visible = false;
				}
				else if (this.BackupTab == true || this.BackupHDDTab == true)
				{
					if (this.rbOnlineBkp.Checked == true)
					{
						pnlBackupOptions1.Visible = true;
						this.pnlDestinationDrive.Visible = false;
					}
					else if (this.rbLocalBkp.Checked == true)
					{
						if (pictEncryptLocalBackup.AccessibleName == "on")
						{
							if (this.pnlProgress.Visible == true)
							{
								this.pnlDestinationDrive.Visible = false;
							}
							else
							{
								this.pnlDestinationDrive.Visible = true;
							}
						}
						else
						{
							this.pnlDestinationDrive.Visible = false;
						}
					}
				}
				this.pnlRestorepOptions2.Visible = lblChkDsk.Visible = restoreOp.Show;
				pnlRestorepOptions2.BringToFront();
				lblChkDsk.Text = restoreOp.Message;
				lblChkDsk.BringToFront();
				// Refresh and Application.DoEvents make the pending paint messages run now, so the
				// text appears before this handler returns.
				this.Refresh();
				Application.DoEvents();
			}
			else if (message is DummyProgressMessage)
			{
				if (this.BackupTab == false)
					BackupCtrlsAlign();

				// The options panel is placed 20 px below pnlBackupOptions1 before its visibility
				// changes.
				this.pnlRestorepOptions2.Top = this.pnlBackupOptions1.Bottom + 20;

				DummyProgressMessage responseObj = message as DummyProgressMessage;
				// When Show is true, the progress panel, options, destination label are hidden and
				// backup options disabled; when false all become visible and enabled.
				pnlProgress.Visible = this.pnlBackupOptions1.Visible = this.lblDestinationDrive.Visible = this.pnlBackupOptions.Enabled = !responseObj.Show;
				// An encrypted local destination ("on") shows the destination panel while options
				// are visible; otherwise it is hidden.
				if (pnlBackupOptions1.Visible == true)
				{
					if (this.pictEncryptLocalBackup.AccessibleName == "on")
					{
						this.pnlDestinationDrive.Visible = true;
					}
				}
				else
				{
					this.pnlDestinationDrive.Visible = false;
				}

				if (this.pnlProgress.Visible == true)
				{
					this.pnlDestinationDrive.Visible = this.pnlBackupOptions1.Visible = false;
				}
				else if (this.BackupTab == true || this.BackupHDDTab == true)
				{
					if (this.rbOnlineBkp.Checked == true)
					{
						pnlBackupOptions1.Visible = true;
						this.pnlDestinationDrive.Visible = false;
					}
					else if (this.rbLocalBkp.Checked == true)
					{
						if (pictEncryptLocalBackup.AccessibleName == "on")
						{
							if (this.pnlProgress.Visible == true)
							{
								this.pnlDestinationDrive.Visible = false;
							}
							else
							{
								this.pnlDestinationDrive.Visible = true;
							}
						}
						else
						{
							this.pnlDestinationDrive.Visible = false;
						}
					}
				}
				this.pnlRestorepOptions2.Visible = lblChkDsk.Visible = responseObj.Show;
				pnlRestorepOptions2.BringToFront();
				lblChkDsk.Text = @"Disk Image backup is in progress...";
				lblChkDsk.BringToFront();
				// Controls are locked whether the dummy progress is being shown or hidden.
				EnableDisableCtrls(false);
			}
			else if (message is DiskListResponse)
			{
				DiskListResponse responseObj = message as DiskListResponse;
				// The received disk list is handed on to refill the HDD restore list.
				UpdateHDDRestoreListView(responseObj.DiskList);
			}
			else if (message is GarviNix.TCP.AdvanceBackupResponse)
			{
				// Service polling is stopped with status "0", as for progress responses.
				if (this.StopServicePolling != null)
					this.StopServicePolling(this, new Util.StatusEventArgs("0"));

				GarviNix.TCP.AdvanceBackupResponse msgobj = message as GarviNix.TCP.AdvanceBackupResponse;
				switch (msgobj.CommandType)
				{
					case AdvanceCommands.NetUse:
						// A NetUse reply is shown only when the disk-image mapping window is not
						// open. bNetUseRespReceived is set either way, and other command types are
						// ignored.
						if (!DiskImgMapWinShown)
						{
							HandleNetUseCommandResponse(msgobj.IsSuccess, msgobj.ErrorMessage, Convert.ToString(msgobj.Response));
						}
						bNetUseRespReceived = true;
						break;

				}
			}
			else if (message is PauseCommand)
			{
				PauseCommand PauseObj = message as PauseCommand;
				switch (PauseObj.Pausetype)
				{
					// For these two types "0" means resume and any other content means pause. The
					// stored bPauseBackup is updated before PauseResumeClicked runs.
					case PauseType.RESPONSE_FASTBACKUP:
					case PauseType.RESPONSE_HDD:

						if (PauseObj.Contents == "0")
						{
							bPauseBackup = false;
						}
						else
						{
							bPauseBackup = true;
						}
						PauseResumeClicked(bPauseBackup);
						break;
					// The "COMP" variants apply the same "0"/other rule to the display only,
					// leaving bPauseBackup unchanged.
					case PauseType.RESPONSE_COMPFASTBACKUP:
					case PauseType.RESPONSE_COMPHDD:
						bool bpause = false;
						if (PauseObj.Contents == "0")
						{
							bpause = false;
						}
						else
						{
							bpause = true;
						}
						PauseResumeClicked(bpause);
						break;
				}
			}
		}
		#endregion
	}
}
