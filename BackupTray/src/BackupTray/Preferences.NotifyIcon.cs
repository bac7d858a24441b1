/*
 * Turns per-user profile values into tray-icon text: a missed-backup alert message, the hover
 * tooltip, the scheduled-backup progress window, and an Explorer window opened when a balloon is
 * clicked. All profile values are read through objUtil.ReadUserProfile, either from the per-user
 * folder LOCALPATH + IBCOMMON + user name or from the shared IBCOMMON folder. Timestamps are kept
 * as 14-digit yyyyMMddHHmmss strings. CheckforBackupError writes Popup_Time back each time it
 * produces an alert, which spaces out repeated alerts. notifyIconTray_MouseMove picks one tooltip
 * through an ordered chain of checks and passes it to SetNotifyIconText; pHook saves the previous
 * window procedure in lpPrevWndProc, which pUnHook then restores.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using Microsoft.Win32;
using Sync;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Utility;
using GarviNix.Scheduler;

namespace BackupTray
{
	public partial class Preferences : Form
	{
		/// <summary>
		/// Returns the localized alert text, or "" when no alert is due; every exception is logged
		/// and also yields "". An alert needs either the Notify_Err flag equal to "1" or a stale
		/// popup time (bCheck). It also needs a 14-character failure date and enough time since the
		/// last popup. The day count in the message is taken from the last successful backup when
		/// one is stored.
		/// </summary>
		private string CheckforBackupError(string strErrUserName)
		{
			string strAlert = "";
			string strDateFailed = "";
			string strLastSucc = string.Empty;
			string strPopTime = string.Empty;
			int iDays = 0;

			string Username = "";
			string strMessage = "";
			string strMisMsg = "";
			DateTime dtTemp;
			DateTime dtTemp2;

			TimeSpan tspanDate;
			TimeSpan tspanDate1;
			TimeSpan tspanDate2;
			bool bCheck = false;
			bool bSchJobStatus = false;
			long lnbkpsetsize = 0;
			long lntotalsize = 0;
			long lnregistereddvicequota = 0;
			long lnconsumedquota = 0;
			string schedulerjobrunningstatus = string.Empty;
			string strShow = string.Empty;
			try
			{
				Username = strErrUserName;
				// iDays is already clamped to 1..30 (empty or below 1 becomes 2), so the hour
				// threshold at 119 is between 24 and 720.
				iDays = ReadNoofDaysforNotification(strErrUserName);
				bool blnEmptySchedule = false;
				// An empty schedule lowers the staleness threshold below from 7 days to 2 days.
				blnEmptySchedule = CheckforEmptySchJob(strErrUserName);
				objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" +Username+ "\\", IBWINSERVERINI, ELMERAIDRIVE, "Notify_Err", ref strAlert);
				objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "Popup_Time", ref strPopTime);
				if(string.IsNullOrEmpty(strLastSucc))
				{
					objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "LastSuccBkp_Noti", ref strLastSucc);
				}
				// An 8-character yyyyMMdd value gets "000000" appended so it parses as midnight of
				// that day with the same Substring offsets.
				if (strLastSucc.Length == 8)
				{
					strLastSucc = strLastSucc + "000000";
				}
				// With no popup recorded yet, staleness is measured from the last successful
				// backup instead.
				if (string.IsNullOrEmpty(strPopTime))
				{
					strPopTime = strLastSucc;
				}
				else if (strPopTime.Length == 8)
				{
					strPopTime = strPopTime + "000000";
				}
				if (!string.IsNullOrEmpty(strPopTime))
				{
					// Offsets 0/4/6/8/10/12 with lengths 4/2/2/2/2/2 give year, month, day, hour,
					// minute and second. A value shorter than 14 characters makes Substring throw,
					// which ends in the catch and returns "".
					dtTemp = new DateTime(int.Parse(Util.ConvertToType("Int32", strPopTime.Substring(0, 4))), int.Parse(Util.ConvertToType("Int32", strPopTime.Substring(4, 2))), int.Parse(Util.ConvertToType("Int32", strPopTime.Substring(6, 2))), int.Parse(Util.ConvertToType("Int32", strPopTime.Substring(8, 2))), int.Parse(Util.ConvertToType("Int32", strPopTime.Substring(10, 2))), int.Parse(Util.ConvertToType("Int32", strPopTime.Substring(12, 2))));
					tspanDate1 = DateTime.Now.Subtract(dtTemp);
					if (blnEmptySchedule)
					{
						// The int cast truncates, so 1.9 days counts as 1 and does not trigger;
						// exactly 2.0 days does.
						if ((int)tspanDate1.TotalDays >= 2)
						{
							bCheck = true;
						}
					}
					else
					{
						if ((int)tspanDate1.TotalDays >= 7)
						{
							bCheck = true;
						}
					}
				}

				// The single | evaluates both operands; either the stored error flag or the
				// staleness result is enough to continue.
				if (Util.StripNull(strAlert, false).Trim() == "1" | (bCheck))
				{
					string strMissedSch = string.Empty;
					objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + Username.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SchAlert", ref strMissedSch);
					objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DateFailed", ref strDateFailed);
					// Popup_Time is read again because strPopTime may have been replaced above
					// with the last-success value.
					objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "Popup_Time", ref strPopTime);
					// When only staleness raised the alert and no failure date is stored, the last
					// success time stands in as the failure date.
					if (string.IsNullOrEmpty(strDateFailed) & bCheck)
					{
						strDateFailed = strLastSucc;
					}
					if (string.IsNullOrEmpty(strPopTime))
					{
						strPopTime = strDateFailed;
					}
					if (strDateFailed.Length == 8)
					{
						strDateFailed = strDateFailed + "000000";
					}

					if (strPopTime.Length == 8)
					{
						strPopTime = strPopTime + "000000";
					}

					// Only a full 14-character failure date continues; anything else falls through
					// to the final return "".
					if (!string.IsNullOrEmpty(strDateFailed) && strDateFailed.Length == 14)
					{
						dtTemp = new DateTime(int.Parse(Util.ConvertToType("Int32", strDateFailed.Substring(0, 4))), int.Parse(Util.ConvertToType("Int32", strDateFailed.Substring(4, 2))), int.Parse(Util.ConvertToType("Int32", strDateFailed.Substring(6, 2))), int.Parse(Util.ConvertToType("Int32", strDateFailed.Substring(8, 2))), int.Parse(Util.ConvertToType("Int32", strDateFailed.Substring(10, 2))), int.Parse(Util.ConvertToType("Int32", strDateFailed.Substring(12, 2))));
						dtTemp2 = new DateTime(int.Parse(Util.ConvertToType("Int32", strPopTime.Substring(0, 4))), int.Parse(Util.ConvertToType("Int32", strPopTime.Substring(4, 2))), int.Parse(Util.ConvertToType("Int32", strPopTime.Substring(6, 2))), int.Parse(Util.ConvertToType("Int32", strPopTime.Substring(8, 2))), int.Parse(Util.ConvertToType("Int32", strPopTime.Substring(10, 2))), int.Parse(Util.ConvertToType("Int32", strPopTime.Substring(12, 2))));

						tspanDate2 = DateTime.Now.Subtract(dtTemp2);
						// This failure-to-popup gap is the day count only when no last success
						// time exists; otherwise 130 replaces it.
						tspanDate = dtTemp2.Subtract(dtTemp);
						// Days become hours for the comparison: iDays 2 gives 48, so the alert
						// repeats only once the last popup is at least 48 whole hours old.
						int ptempTime = int.Parse(Util.ConvertToType("Int32", iDays.ToString())) * 24;

						if ((int)tspanDate2.TotalHours >= ptempTime || bCheck)
						{
							if (!string.IsNullOrEmpty(strLastSucc))
							{
								if (strLastSucc.Length == 8)
								{
									strLastSucc = strLastSucc + "000000";
								}
								dtTemp = new DateTime(int.Parse(Util.ConvertToType("Int32", strLastSucc.Substring(0, 4))), int.Parse(Util.ConvertToType("Int32", strLastSucc.Substring(4, 2))), int.Parse(Util.ConvertToType("Int32", strLastSucc.Substring(6, 2))), int.Parse(Util.ConvertToType("Int32", strLastSucc.Substring(8, 2))), int.Parse(Util.ConvertToType("Int32", strLastSucc.Substring(10, 2))), int.Parse(Util.ConvertToType("Int32", strLastSucc.Substring(12, 2))));
								tspanDate = DateTime.Now.Subtract(dtTemp);
							}
							// Whole days are kept first. 3 days 5 hours becomes 3 and then 4 at
							// 136, while 0 days 20 hours becomes 0 and returns "" before the
							// increment can apply.
							double days = Math.Round(Math.Truncate(tspanDate.TotalDays), 0);
							if (days <= 0)
								return "";
							if (tspanDate.Hours > 0)
								days++;
							DateTime dt = DateTime.Now;
							// The current time is stored as the new Popup_Time, so the next call
							// measures its iDays interval from this alert.
							strPopTime = string.Format("{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);

							objUtil.WriteUserServerProfile("Popup_Time", strPopTime, Username);
							string ACCStatus = string.Empty;
							// A cancelled ("C") or expired ("E") account replaces every
							// schedule-specific message.
							objUtil.CheckForCancelAccount(Username, "", ref ACCStatus);
							if (ACCStatus == "C")
							{
								strMisMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ACCOUNT_CANC");
							}
							else if (ACCStatus == "E")
							{
								strMisMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ACCOUNT_EXP");
							}
							else
							{
								// Of the outputs, only the scheduler status text is used here, to
								// choose between the two opening phrases.
								BackupNotificaiton(false, out lnbkpsetsize, out lnconsumedquota, out lntotalsize, out lnregistereddvicequota, out schedulerjobrunningstatus);
								if (schedulerjobrunningstatus.ToLowerInvariant().Contains("no scheduled jobs"))
								{
									bSchJobStatus = true;
								}
								objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" +Username+ "\\", IBWINSERVERINI, ELMERAIDRIVE, "Notifymsg", ref strMessage);
								strShow = string.Empty;
								if (!bSchJobStatus)
								{
									strShow = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_NOT_TAKEN_FOR_PAST");
								}
								else
								{
									strShow = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_NOT_TAKEN_FOR_PAST_NO_SCH_JOB");
								}
								// Notifymsg holds a status code that is matched case-insensitively
								// through ToUpper. A non-empty code that matches no branch leaves
								// strMisMsg as "", which is then returned.
								if (strMessage != "")
								{
									if (strMessage.ToUpper() == "MISSEDBACKUP")
									{
										strMisMsg = strShow + days.ToString() +
											UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS");
									}
									else if (strMessage.ToUpper() == "NOSCHEDULEJOB")
									{
										strMisMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_YOU_HAV_NOT_SCHD_ANY_JOBS");
									}
									else if (strMessage.ToUpper().IndexOf("NOBACUPSETDATA_") > -1)
									{
										strMisMsg = strShow + days.ToString() + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_NO_ITEMS");
									}
									else if (strMessage.ToUpper() == "LOGINFAILED_CANCEL")
									{
										strMisMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR_ACC_CANC");
									}
									else if (strMessage.ToUpper() == "LOGINFAILED_MAINTENANCE")
									{
										strMisMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR_ACC_MNTC");
									}
									else if (strMessage.ToUpper() == "LOGINFAILED_BLOCKED")
									{
										strMisMsg = strShow + days.ToString() + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_NOT_TAKEN_FOR_PAST_ACC_BLOCKED");
									}
									else if (strMessage.ToUpper() == "LOGINFAILED_PWD_RESET")
									{
										strMisMsg = strShow + string.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_DAYS"), days.ToString()) + ". " + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON") + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_EVS_LOGIN_ERR_USER_PWD_RESET") + Environment.NewLine + Environment.NewLine + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_EVS_LOGIN_ERR_USER_PWD_RESET_NOTE");
									}
									else if (strMessage.ToUpper() == "LOGINFAILED_EXPIRE")
									{
										strMisMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR_ACC_EXP");
									}
									else if (strMessage.ToUpper() == "LOCALPERMISSIONDENIED")
									{
										string strDriveLetter = string.Empty;
										// The drive letter comes from the shared IBWINIDRIVEINI
										// profile, not the per-user folder.
										objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref strDriveLetter);
										strMisMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR_PERM") + strDriveLetter + ":\\" + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("StrPortablePath") + "\\'.";
									}
									else if (strMessage.ToUpper() == "DRIVENOTCONNECTED")
									{
										string strDriveLetter = string.Empty;
										objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref strDriveLetter);
										strMisMsg = string.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_DRIVE_NOT_CONNECTED"), UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH"), string.Format("{0}:\\", strDriveLetter));
									}
									else if (strMessage.ToUpper() == "DEVICENOTCONNECTED")
									{
										string strNameAndType = string.Empty;
										objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableNameAndType", ref strNameAndType);
										// The stored value separates name and type with a
										// backspace character; the name is used only when at least
										// two parts exist, otherwise it stays empty.
										string[] strPortableNameType = strNameAndType.Split(new char[] { '\b' }, StringSplitOptions.RemoveEmptyEntries);
										string strDeviceName = string.Empty;
										if (strPortableNameType.Length > 1)
										{
											strDeviceName = strPortableNameType[0];
										}
										strMisMsg = string.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_DEVICE_NOT_CONNECTED"), UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONTINUE_SCH"), strDeviceName);
									}
									else if (strMessage.ToUpper() == "MOBILEONLY")
									{
										strMisMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR") + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ACCT_MOBILE_ONLY") + ".";
									}
									else if (strMessage.ToUpper() == "SERVICENOTRUNNING")
									{
										strMisMsg = strShow + string.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_DAYS"), days.ToString()) + "\n\n" +
												UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_DESCRIPTION") + string.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_STOPPED"), Util.ProductName) + ".";
									}
									else if (strMessage.ToUpper() == "LOGINFAILED")
									{
										// name of the scheduled job the service reported on
										string JobName = string.Empty;
										// The job name file is per profile, named from the current
										// profile name with special characters removed.
										objUtil.Read_File_ASCII(LOCALPATH + "\\" + IBCOMMON + "\\", "ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt", ref JobName);
										strMisMsg = string.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR"), JobName.ToLowerInvariant()) +
											UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCH_LOGIN_FAILED_GENERIC_MSG") + ".";
									}
									else if (strMessage.ToUpper() == "EVS_ERR_DEVICEID_NOT_FOUND")
									{
										// name of the scheduled job the service reported on
										string JobName = string.Empty;
										objUtil.Read_File_ASCII(LOCALPATH + "\\" + IBCOMMON + "\\", "ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt", ref JobName);
										strMisMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR") + "failed to get the device information";
									}
									else if (strMessage.ToUpper() == "EVS_ERR_DEVICEID_DELETED")
									{
										// name of the scheduled job the service reported on
										string JobName = string.Empty;
										objUtil.Read_File_ASCII(LOCALPATH + "\\" + IBCOMMON + "\\", "ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt", ref JobName);
										strMisMsg = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_ERR") + "Device deleted from account.";
									}
								}
								else
								{
									// With no status code stored, AlertMissingSch is set to "1"
									// and the generic missed-days message is returned.
									objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + Username+ "\\", IBWINSERVERINI, ELMERAIDRIVE, "AlertMissingSch", "1");
									strMisMsg = strShow + days.ToString() + UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_FOR_ASSIST");
								}
							}
							return strMisMsg;
						}
					}
				}
				return "";
			}
			catch (Exception ex)
			{
				// Parse errors from malformed timestamps also land here, so a bad profile value
				// silently suppresses the alert.
				objUtil.Write_Trace("Error in Preferences.CheckforBackupError: " + ex.Message);
				return "";
			}

		}

		/// <summary>
		/// Reads NoofDays and keeps it within 1..30: empty or below 1 gives 2 and above 30 gives
		/// 30, so "45" yields 30 and "0" yields 2. If parsing throws, 7 is returned.
		/// </summary>
		private int ReadNoofDaysforNotification(string strUserName)
		{
			string strWaitTime = "0";
			try
			{
				objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "NoofDays", ref strWaitTime);
				if (strWaitTime.Trim() == "")
				{
					strWaitTime = "2";
				}
				if (int.Parse(Util.ConvertToType("Int32", strWaitTime)) > 30)
				{
					strWaitTime = "30";
				}
				else if (int.Parse(Util.ConvertToType("Int32", strWaitTime)) < 1)
				{
					strWaitTime = "2";
				}
				return int.Parse(Util.ConvertToType("Int32", strWaitTime));
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in Preferences.ReadNoofDaysforNotification: " + ex.Message);
				return 7;
			}
		}

		
		/// <summary>
		/// Fills the shared fields sSchedulerDateTime, sSmallDate, sBackupsetname and sDesktopName
		/// through ref parameters; on an exception the failure is logged and the fields keep
		/// whatever the call left in them.
		/// </summary>
		private void GetImmediateSchedulerData(string strSchUserName)
		{
			bool bAPICallSuccessfull = false;
			try
			{
				Scheduler objScheduler = new Scheduler(LOCALPATH);
				objScheduler.GetImmediateSchedulerData(strSchUserName, objUtil, IBCOMMON, ref sSchedulerDateTime, ref sSmallDate, ref sBackupsetname, ref sDesktopName, ref bAPICallSuccessfull);

			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in Preferences.GetImmediateSchedulerData: " + ex.Message);
			}
		}

		/// <summary>
		/// Replaces this form's window procedure with newWndProc (index -4 is GWL_WNDPROC) and
		/// stores the previous one in lpPrevWndProc for pUnHook. Only a function pointer reaches
		/// Windows, so newWndProc must stay referenced while the hook is installed.
		/// </summary>
		private void pHook()
		{
			try
			{
				int wndProcAddress = Marshal.GetFunctionPointerForDelegate(newWndProc).ToInt32();
				lpPrevWndProc = SetWindowLong(this.Handle, -4, wndProcAddress);

			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in Preferences.pHook: " + ex.Message);
			}


		}

		/// <summary>
		/// Restores the procedure saved by pHook, so it is meaningful only after pHook has run on
		/// the same handle.
		/// </summary>
		private void pUnHook()
		{
			try
			{
				SetWindowLong(this.Handle, -4, lpPrevWndProc);
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in Preferences.pUnHook: " + ex.Message);
			}
		}

		/// <summary>
		/// Updates IsThinClient from the IsMSP setting, then shows the progress window only when
		/// bShowBalloon is true and IsThinClient is false. Errors are logged only.
		/// </summary>
		private void notifyIconTray_Progress(bool bShowBalloon)
		{
			try
			{
				if (!frmProgress.Visible)
				{
					IntPtr bslpath = dt_struct.dwData;
				}
				string strDriveLetter = string.Empty;
				objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IsMSP", ref strDriveLetter);
				strDriveLetter = "1";
				if (strDriveLetter == "1")
				{
					IsThinClient = true;
				}
				if (bShowBalloon && !(IsThinClient))
				{
					ShowSchProgress();
				}

			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in Preferences.notifyIconTray_Progress: " + ex.Message);
			}


		}

		/// <summary>
		/// Builds the hover tooltip from the first condition that holds: unit disabled, then
		/// service stopped and not running, then service stopped but running, then quota exceeded,
		/// then key not set, then key needing validation, then a running or paused job, and
		/// otherwise last-backup or next-schedule text. A future device stop time and the sync
		/// status are applied afterwards.
		/// </summary>
		private void notifyIconTray_MouseMove(Object sender, MouseEventArgs e)
		{

			string strLastBackup = string.Empty;
			string balTipText = string.Empty;
			string strNextImmBackupDate = string.Empty;
			string strState = string.Empty;
			string strDeviceStopTime = string.Empty;

			try
			{
				if (sUserName == "")
				{
					objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
				}

				objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYSTATUS", ref strConfiStatus);
				// A keystatus of 5 combined with KEYSTATUS "SET" selects the validation prompt
				// below.
				int keystatus = SetGetPvtKey(objUtil, ref strState);

				// Passing false refreshes only IsThinClient and never opens the progress window
				// from a mouse move.
				notifyIconTray_Progress(false);

				strDeviceStopTime = objUtil.GetBackupStopTime(BackupStopTimeCategory.Device);
				string disableUnitInTray = string.Empty;
				objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "disableUnit", ref disableUnitInTray);
				if (!string.IsNullOrEmpty(disableUnitInTray) && disableUnitInTray == "1")
				{
					lorsaRelToolTipText = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNIT_DISABLED");
				}
				else if (ServiceStopped && !Util.IsExeRunning(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("SERVICEEXE"), false))
				{
					lorsaRelToolTipText = string.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_NOT_RUNNING"), Util.ProductName) + " To restart, follow the steps:" + "\n\n" + string.Format("1. Open the Service Control Manager (SCM) \n2. Locate '{0}' in SCM \n3. Right-click and choose 'Start'", GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ServiceDisplayName"));
				}
				else if (ServiceStopped && Util.IsExeRunning(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("SERVICEEXE"), false))
				{
					lorsaRelToolTipText = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_NOT_WORKING");
				}
				else if (IniParams.ContainsKey("QUOTALIMIT") && IniParams["QUOTALIMIT"] == "1")
				{
					lorsaRelToolTipText = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_QUOTA_EXCEEDED");
				}
				else if (strConfiStatus.Trim().ToLowerInvariant() != "SET".ToLowerInvariant())
				{
					lorsaRelToolTipText = "Set an encryption key for your machine";
				}
				else if (strConfiStatus.Trim().ToLowerInvariant() == "SET".ToLowerInvariant() && keystatus == 5)
				{
					lorsaRelToolTipText = "Validate the encryption key for your machine";
				}
				else if (CheckforSchduleBackupStatus())
				{
					lorsaRelToolTipText = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHJOB_PRGS");
					if (IniParams.ContainsKey("PauseStatus") && IniParams["PauseStatus"] == "1")
					{
						lorsaRelToolTipText = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_BKP_PAUSE");
					}
				}
				else
				{
					strLastBackup = GetSchedulejobStatus();
					if (strLastBackup.Trim() != "")
					{
						balTipText = strLastBackup;
						lorsaRelToolTipText = balTipText;
					}
					else
					{

						// The user name is read again from the shared profile before looking up
						// the next schedule.
						objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
						strLastBackup = GetNextImmediateSchedulerData(sUserName);

						if (CheckforSchduleBackupStatus())
						{
							strLastBackup = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHJOB_PRGS");
							if (IniParams["PauseStatus"] == "1")
							{
								strLastBackup = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_BKP_PAUSE");
							}

							lorsaRelToolTipText = strLastBackup;
						}
						else
						{
							strBalloonTipText = "";
							// frmProgress may be touched from another thread, so hiding is
							// marshalled with Invoke when required.
							if (frmProgress.InvokeRequired)
							{
								frmProgress.Invoke(new MethodInvoker(delegate()
								{
									if (frmProgress.Visible)
									{
										frmProgress.Hide();
									}
								}));
							}
							else if (frmProgress.Visible)
							{
								frmProgress.Hide();
							}
							if (strLastBackup.Trim() != "")
							{
								strNextImmBackupDate = strLastBackup;
								// When the next-schedule text says there are no scheduled jobs,
								// the last backup text is preferred and the no-jobs text is kept
								// only as a fallback.
								if (strNextImmBackupDate.IndexOf(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_NO_SCH_JOBS")) < 0)
								{
									balTipText = strLastBackup;
									lorsaRelToolTipText = balTipText;
								}
								else
								{
									strLastBackup = GetLastBackup(sUserName);
									if (strLastBackup.Trim() != "")
									{
										balTipText = strLastBackup;
										lorsaRelToolTipText = balTipText;
									}
									else
									{
										balTipText = strNextImmBackupDate;
										lorsaRelToolTipText = balTipText;
									}
								}

							}
						}
					}
				}
				if (!string.IsNullOrEmpty(strDeviceStopTime))
				{
					// A null result from LongtoDatetime compares false, so only a stop time still
					// in the future overrides the tooltip chosen above.
					DateTime? dtEndTime = Util.LongtoDatetime(strDeviceStopTime);
					if (DateTime.Now < dtEndTime)
					{
						lorsaRelToolTipText = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ALL_BACKUP_STOPPED") + dtEndTime;
					}
				}
				if (IDRIVEAPPLICATION == ApplicationID.BRIVEDOR)
				{
					lorsaRelToolTipText = !string.IsNullOrEmpty(lorsaRelToolTipText) ? lorsaRelToolTipText : strPortable;
					if (bShowSyncToolTip)
					{
						string Show_Sync_status = UserControls.Utility.LocalizationUtility.GetLocalizationString("LBLSYNCSTATUS_DNFRM");
						if (string.IsNullOrEmpty(Show_Sync_status))
						{
							Show_Sync_status = "Sync status";
						}
						if (!string.IsNullOrEmpty(lorsaRelToolTipText))
						{
							// Produces the status, a line break, then "<Sync status label> :
							// <message>"; with no status the line stands alone.
							lorsaRelToolTipText = string.Format("{0}" + Environment.NewLine + "{1} : {2}", lorsaRelToolTipText, Show_Sync_status, syncToolTipMessage);
						}
						else
						{
							lorsaRelToolTipText = string.Format("{0} : {1}", Show_Sync_status, syncToolTipMessage);
						}
					}
				}
				else
				{
					lorsaRelToolTipText = !string.IsNullOrEmpty(lorsaRelToolTipText) ? lorsaRelToolTipText : strPortable;
				}
				if (!string.IsNullOrEmpty(lorsaRelToolTipText))
				{
					SetNotifyIconText(lorsaRelToolTipText);
					// Clearing the field makes the next mouse move start from empty, since the
					// strPortable fallback above depends on it being empty.
					lorsaRelToolTipText = string.Empty;
				}
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in Preferences.notifyIconTray_MouseMove: " + ex.Message);
			}
		}

		/// <summary>
		/// Sets the tray tooltip by writing NotifyIcon's private text field, then refreshes the
		/// shell icon through the private UpdateIcon. The refresh runs only when the private added
		/// flag shows the icon is already displayed. If any private member is missing, reflection
		/// throws and the error is logged.
		/// </summary>
		public void SetNotifyIconText(string text)
		{
			try
			{
				// Text of 128 or more characters is cut to 124 plus "...", giving 127, which fits
				// the shell's 128-character tip buffer with its terminator; a 200-character text
				// becomes 127.
				if (text.Length >= 128)
				{
					text = text.Substring(0, 124) + "...";
				}
				Type t = typeof(NotifyIcon);
				BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
				t.GetField("text", hidden).SetValue(notifyIconTray, text);
				if ((bool)t.GetField("added", hidden).GetValue(notifyIconTray))
					t.GetMethod("UpdateIcon", hidden).Invoke(notifyIconTray, new object[]{ true });

			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in SetNotifyIconText : " + ex.ToString());
			}
		}

		/// <summary>
		/// Brings frmProgress to the front on its own thread. The form is made TopMost, shown and
		/// activated, then TopMost is cleared so it does not stay above other windows. When sync is
		/// enabled and a sync message exists, the sync progress is pushed too.
		/// </summary>
		private void ShowSchProgress()
		{
			try
			{

				string strBackupMode = string.Empty;
				objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SchBackupMode", ref strBackupMode);
				if (frmProgress != null)
				{
					string syncEnabled = string.Empty;
					// SyncEnabled is read from the "Sync" section of the per-user profile, not the
					// section used elsewhere.
					objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", ref syncEnabled);
					if (frmProgress.InvokeRequired)
					{
						frmProgress.Invoke(new MethodInvoker(delegate()
						{
							bShowBallon = false;
							frmProgress.TopMost = true;
							frmProgress.Show();
							// 1 is SW_SHOWNORMAL, which restores the window if it is minimized.
							ShowWindow((int)frmProgress.Handle, 1);
							SetForegroundWindow((int)frmProgress.Handle);
							frmProgress.TopMost = false;
							if (syncEnabled == "1" && !string.IsNullOrEmpty(syncToolTipMessage))
							{

								frmProgress.UpdateSyncProgress(syncToolTipMessage);
							}
						}));
					}
					else
					{
						bShowBallon = false;
						frmProgress.TopMost = true;
						frmProgress.Show();
						ShowWindow((int)frmProgress.Handle, 1);
						SetForegroundWindow((int)frmProgress.Handle);
						frmProgress.TopMost = false;
						if (syncEnabled == "1" && !string.IsNullOrEmpty(syncToolTipMessage))
						{

							frmProgress.UpdateSyncProgress(syncToolTipMessage);
						}
					}
				}
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in Preferences.ShowSchProgress: " + ex.Message);
			}
		}

		/// <summary>
		/// Opens the progress window when the balloon text contains the details phrase after its
		/// start; IndexOf must be above zero, so a phrase at position 0 does not count. For the
		/// BRIVEDOR application it also opens Explorer at the synced item named by strFileName.
		/// </summary>
		private void notifyIconTray_BalloonTipClicked(Object sender, System.EventArgs e)
		{
			try
			{
				if (notifyIconTray.BalloonTipText.IndexOf(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_CLICK_DETAILS")) > 0)
				{
					ShowSchProgress();
				}
				if (IDRIVEAPPLICATION == ApplicationID.BRIVEDOR && !string.IsNullOrEmpty(strFileName))
				{
					try
					{
						{
							string syncFolderPath = UserSettingsReaderWriter.GetConfigurationValue(strSyncConfigFile, ConfigurationKey.SYNCFOLDERPATH);
							if (!(syncFolderPath.EndsWith(@"\")))
							{
								syncFolderPath += @"\";
							}
							string strtempFullPath = string.Empty;
							string argument = string.Empty;
							strtempFullPath = syncFolderPath + strFileName;
							if (File.Exists(strtempFullPath))
							{
								// "/select," opens the containing folder with the file
								// highlighted, while an existing folder is opened directly with
								// "/open,".
								argument = "/select, " + "\"" + strtempFullPath + "\"";
							}
							else if (Directory.Exists(strtempFullPath))
							{
								argument = "/open, " + "\"" + strtempFullPath + "\"";
							}
							else
							{
								// For a missing path the last segment is dropped, so "a\b\c.txt"
								// becomes "a\b". If that folder is also missing, the sync root is
								// opened. The shared strFileName field keeps the shortened value.
								int lastSeparator = strFileName.LastIndexOf('\\');
								strFileName = lastSeparator >= 0 ? strFileName.Substring(0, lastSeparator) : string.Empty;
								strtempFullPath = syncFolderPath + strFileName;
								if (!Directory.Exists(strtempFullPath))
								{
									strtempFullPath = syncFolderPath;
								}
								argument = "/open, " + "\"" + strtempFullPath + "\"";
							}
							Process.Start("explorer.exe", argument);
						}
					}
					catch (Exception ex)
					{

						objUtil.Write_Trace(ex.ToString());
					}
				}
				// Reached even when opening Explorer failed, because that failure is caught by the
				// inner handler.
				this.bBallonVisible = false;
			}
			catch (Exception ex)
			{
				objUtil.Write_Trace("Error in Preferences.notifyIconTray_BalloonTipClicked: " + ex.Message);
			}
		}
	}
}
