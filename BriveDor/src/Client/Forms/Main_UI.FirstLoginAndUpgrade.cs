/*
 * Sends account-upgrade and workspace requests to a backup server, runs the first-login setup for
 * a user, and builds the default backup set from the user's special folders. UpgradeAccount and
 * WorkspaceLogin follow the same path: pick a server name from the per-user server profile or from
 * resources, post the URL-encoded credentials, and open a browser link built from the server's
 * reply. DoFirstLogin reads and writes the shared and per-user profile INI files, sends commands
 * to the background service through TCPClientWrapper, and calls CreateDefaultBackupset to fill
 * TVControl.EnumBkupSet and set m_CurrentBackupSet. These methods share form state such as
 * bIsInstallation, the demo flags and the backup set combo box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Web;
using Client.Utility;
using AdvanceBackup;
using Client.TreeViews;
using Backup.Controls;
using Newtonsoft.Json;
using UserControls;
using UserControls.Utility;
using Microsoft.Win32;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Security;
using System.Security.Principal;
using GarviNix;
using GarviNix.Localization;
using GarviNix.TCP;
using GarviNix.Connect;
using GarviNix.MFTEnumeration;
using GarviNix.Utility;
using GarviNix.AppResource;
using BriveDor.ViewModels.TCP;

namespace Client.Forms
{
    /// <summary>
    ///  Main Home Page Form  frmMain class
    /// </summary>
    public sealed partial class Main_UI : Form
    {
        #region Methods

        /// <summary>
        /// Only one upgrade request runs at a time. A call made while lockUpgradeObj is held
        /// returns at once without doing anything, because TryEnter does not wait.
        /// </summary>
        public void UpgradeAccount()
        {
            if (System.Threading.Monitor.TryEnter(lockUpgradeObj))
            {
                // New GlobalOperation and Util objects are built on each call, so the user name,
                // password and paths are read fresh for this request.
                GlobalOperation GlobalOp = new GlobalOperation();
                Util objutil = new Util(GlobalOp.sAppPath, GlobalOp.sEXEPath);
                string sServerResponse = "", strPostData = "";
                string sServerName = "", sServerNamefromprofile = "";

                // new bool() is false; it is replaced with the real proxy setting just before the
                // post.
                bool proxyEnabled = new bool();
                try
                {
                    // For application types 3 and 4 the server comes from the user's own server
                    // INI. Every other type uses the TomcatServerName resource instead.
                    if (UserDetails.IDRIVEAPPLICATION == 3 || UserDetails.IDRIVEAPPLICATION == 4)
                    {
                        // The profile path is the app data path plus the shared common folder and
                        // a folder named after the user, so each user keeps their own server INI.
                        objutil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SERVERNAME", ref sServerNamefromprofile);

                        if (!string.IsNullOrEmpty(sServerNamefromprofile))
                        {
                            if (!UserDetails.GetUserDetailsObj().bIsRsyncUser)
                            {
                                // The match ignores case, so a stored name in any letter case is
                                // mapped to the fixed alternative host. Rsync users always get
                                // that alternative host, whatever is stored.
                                if (sServerNamefromprofile.ToLowerInvariant() == "www.backupserver.example")
                                    sServerName = "www5.backupserver.example";
                                else
                                    sServerName = sServerNamefromprofile;
                            }
                            else
                            {
                                sServerName = "www5.backupserver.example";
                            }
                        }
                        else
                        {
                            // With no stored server name, the home page is opened in the browser,
                            // with the current language code put into the link's format
                            // placeholder. If HomeLink is empty, execution falls through and the
                            // post is sent with an empty server name.
                            if (ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                            {
                                System.Diagnostics.Process.Start(string.Format(ResourceDictionary.Resources.GetResource("HomeLink"), strCurLanguageCode));

                                // The lock is released by hand here because this return skips the
                                // release at the end of the method.
                                System.Threading.Monitor.Exit(lockUpgradeObj);
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (ResourceDictionary.Resources.GetResource("TomcatServerName").Length > 0)
                            sServerName = ResourceDictionary.Resources.GetResource("TomcatServerName");
                    }
                    // If ServerParameters is empty, strPostData stays empty and the post is still
                    // sent with no body.
                    if (ResourceDictionary.Resources.GetResource("ServerParameters").Length > 0)
                    {

                        if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                        {
                            // The user name and password are URL-encoded so that characters such
                            // as spaces or & don't break the form body. For example, "a b&c"
                            // becomes "a+b%26c". The rsync prefix replaces the normal one, but the
                            // presence check above is still made on ServerParameters.
                            strPostData = ResourceDictionary.Resources.GetResource("ServerParametersrsync") + HttpUtility.UrlEncode(GlobalOp.sUsername) + "&pwd=" + HttpUtility.UrlEncode(GlobalOp.sPassword) + "&op_type=upgrade";
                        }
                        else
                        {
                            strPostData = ResourceDictionary.Resources.GetResource("ServerParameters") + HttpUtility.UrlEncode(GlobalOp.sUsername) + "&pwd=" + HttpUtility.UrlEncode(GlobalOp.sPassword) + "&op_type=upgrade";
                        }
                    }

                    // The proxy setting is read just before the request so that the post honours
                    // the current configuration.
                    proxyEnabled = GlobalOp.GetProxyStatus();

                    // ExecutePost returns false when the request fails. In that case the generic
                    // UpgradeLink page is opened instead.
                    if (new HttpConnect(GlobalOp.sLogPath, GlobalOp.sEXEPath).ExecutePost(sServerName, strPostData, "", proxyEnabled, "POST", out sServerResponse))
                    {
                        // Only newline and carriage return characters are trimmed, so spaces or
                        // tabs around the reply are kept.
                        sServerResponse = sServerResponse.Trim(new[] { '\n', '\r' });

                        // A reply that succeeds at the transport level but has no "SUCCESS:"
                        // marker opens nothing.
                        if (sServerResponse.Contains("SUCCESS:"))
                        {
                            // Every occurrence of the marker is removed and the rest is used as a
                            // token. For example, "SUCCESS:abc123" leaves "abc123", which is then
                            // added to the success link.
                            sServerResponse = sServerResponse.Replace("SUCCESS:", "");

                            if (!UserDetails.GetUserDetailsObj().bIsRsyncUser)
                            {
                                if (ResourceDictionary.Resources.GetResource("SuccessLink").Length > 0)
                                {
                                    if (UserDetails.IDRIVEAPPLICATION == 4)
                                    {
                                        System.Diagnostics.Process.Start("https://" + sServerName + ResourceDictionary.Resources.GetResource("SuccessLink") + sServerResponse);
                                    }
                                    else if (UserDetails.IDRIVEAPPLICATION == 1)
                                    {
                                        // The chosen language is cut at the first hyphen, so
                                        // "en-US" gives "en". A language with no hyphen is used
                                        // whole.
                                        Util.OpenServerUrl(string.Format(ResourceDictionary.Resources.GetResource("SuccessLink"), sServerResponse, LocalizationResourceManager.Instance.UserChosenLanguage.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries)[0]));
                                    }
                                }
                            }
                            else
                            {
                                if (ResourceDictionary.Resources.GetResource("SuccessLinkrsync").Length > 0)
                                    System.Diagnostics.Process.Start(ResourceDictionary.Resources.GetResource("SuccessLinkrsync") + sServerResponse);
                            }
                        }
                    }
                    else
                    {
                        if (ResourceDictionary.Resources.GetResource("UpgradeLink").Length > 0)
                        {
                            System.Diagnostics.Process.Start(ResourceDictionary.Resources.GetResource("UpgradeLink"));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are only traced. The sleep and the lock release below still run, so a
                    // failed attempt does not block later clicks for good.
                    Write_Trace("UpgradeAccount: " + ex.Message);
                }

                // The one second pause keeps the lock held briefly, so repeated clicks right after
                // the browser opens are ignored. Every exception is caught above, so this release
                // is always reached; an early return inside the try releases the lock itself
                // first.
                System.Threading.Thread.Sleep(1000);
                System.Threading.Monitor.Exit(lockUpgradeObj);
            }
        }

        /// <summary>
        /// Works the same way as UpgradeAccount, but under its own lock, lockworkspaceObj, so that
        /// an upgrade and a workspace request don't block each other. The op_type sent to the
        /// server is taken from param.
        /// </summary>
        public void WorkspaceLogin(string param)
        {
            if (System.Threading.Monitor.TryEnter(lockworkspaceObj))
            {
                GlobalOperation GlobalOp = new GlobalOperation();
                Util objutil = new Util(GlobalOp.sAppPath, GlobalOp.sEXEPath);
                string sServerResponse = "", strPostData = "";
                string sServerName = "", sServerNamefromprofile = "";

                bool proxyEnabled = new bool();
                try
                {
                    // Server choice is the same as in UpgradeAccount: the per-user INI for types 3
                    // and 4 with the same host mapping, otherwise the TomcatServerName resource.
                    if (UserDetails.IDRIVEAPPLICATION == 3 || UserDetails.IDRIVEAPPLICATION == 4)
                    {
                        objutil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SERVERNAME", ref sServerNamefromprofile);

                        if (!string.IsNullOrEmpty(sServerNamefromprofile))
                        {
                            if (!UserDetails.GetUserDetailsObj().bIsRsyncUser)
                            {
                                if (sServerNamefromprofile.ToLowerInvariant() == "www.backupserver.example")
                                    sServerName = "www5.backupserver.example";
                                else
                                    sServerName = sServerNamefromprofile;
                            }
                            else
                            {
                                sServerName = "www5.backupserver.example";
                            }
                        }
                        else
                        {
                            if (ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                            {
                                System.Diagnostics.Process.Start(string.Format(ResourceDictionary.Resources.GetResource("HomeLink"), strCurLanguageCode));

                                // This early return skips the release at the end of the method, so
                                // the lock is freed here first.
                                System.Threading.Monitor.Exit(lockworkspaceObj);
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (ResourceDictionary.Resources.GetResource("TomcatServerName").Length > 0)
                            sServerName = ResourceDictionary.Resources.GetResource("TomcatServerName");
                    }
                    if (ResourceDictionary.Resources.GetResource("ServerParameters").Length > 0)
                    {
                        if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                        {
                            // param is added to the body as it is, without URL encoding, unlike
                            // the user name and password before it.
                            strPostData = ResourceDictionary.Resources.GetResource("ServerParametersrsync") + HttpUtility.UrlEncode(GlobalOp.sUsername) + "&pwd=" + HttpUtility.UrlEncode(GlobalOp.sPassword) + "&op_type=" + param;
                        }
                        else
                        {
                            strPostData = ResourceDictionary.Resources.GetResource("ServerParameters") + HttpUtility.UrlEncode(GlobalOp.sUsername) + "&pwd=" + HttpUtility.UrlEncode(GlobalOp.sPassword) + "&op_type=" + param;
                        }
                    }

                    proxyEnabled = GlobalOp.GetProxyStatus();

                    // A failed post opens UpgradeLink, the same as the upgrade flow.
                    if (new HttpConnect(GlobalOp.sLogPath, GlobalOp.sEXEPath).ExecutePost(sServerName, strPostData, "", proxyEnabled, "POST", out sServerResponse))
                    {
                        sServerResponse = sServerResponse.Trim(new[] { '\n', '\r' });

                        // After the marker is removed, the rest of the reply is used as the token
                        // in the link.
                        if (sServerResponse.Contains("SUCCESS:"))
                        {
                            sServerResponse = sServerResponse.Replace("SUCCESS:", "");

                            if (!UserDetails.GetUserDetailsObj().bIsRsyncUser)
                            {
                                if (ResourceDictionary.Resources.GetResource("SuccessLink").Length > 0)
                                {
                                    // Type 4 builds an https link from the server name. Type 1
                                    // fills the format string with the token and the language part
                                    // before the hyphen.
                                    if (UserDetails.IDRIVEAPPLICATION == 4)
                                    {
                                        System.Diagnostics.Process.Start("https://" + sServerName + ResourceDictionary.Resources.GetResource("SuccessLink") + sServerResponse);
                                    }
                                    else if (UserDetails.IDRIVEAPPLICATION == 1)
                                    {
                                        // This opens the formatted link through Process.Start
                                        // directly, where UpgradeAccount goes through
                                        // Util.OpenServerUrl.
                                        System.Diagnostics.Process.Start(string.Format(ResourceDictionary.Resources.GetResource("SuccessLink"), sServerResponse, LocalizationResourceManager.Instance.UserChosenLanguage.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries)[0]));
                                    }
                                }
                            }
                            else
                            {
                                if (ResourceDictionary.Resources.GetResource("SuccessLinkrsync").Length > 0)
                                    System.Diagnostics.Process.Start(ResourceDictionary.Resources.GetResource("SuccessLinkrsync") + sServerResponse);
                            }
                        }
                    }
                    else
                    {
                        if (ResourceDictionary.Resources.GetResource("UpgradeLink").Length > 0)
                        {
                            System.Diagnostics.Process.Start(ResourceDictionary.Resources.GetResource("UpgradeLink"));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Write_Trace("WorkspaceLogin: " + ex.Message);
                }

                // The lock is held for one more second so that quick repeat calls are dropped. An
                // early return before this line releases the lock itself first.
                System.Threading.Thread.Sleep(1000);
                System.Threading.Monitor.Exit(lockworkspaceObj);
            }
        }

        /// <summary>
        /// Runs the setup for a user after login. Work that must happen only once is guarded by the
        /// FirstLogin value in the user's server INI. That value is set to "1" near the end, so if
        /// an exception is thrown before then, the first-login steps run again on the next call.
        /// </summary>
        public void DoFirstLogin()
        {
            string FirstLogin_Status = "";
            GlobalOperation GlobalOp = new GlobalOperation();
            Util objutil = new Util(GlobalOp.sAppPath, GlobalOp.sEXEPath);
            string strlocalbkptemp = "";
            try
            {
                // Tells the service to refresh its user information before the local dedup state
                // is set.
                TCPClientWrapper.Instance.SendMessage(new UpdateUsersInfoCommand());

                string isDedupServer = string.Empty;
                // This read uses the form's objUtil and Util.GetLocalPath(), not the local objutil
                // and GlobalOp.sAppPath used by the other reads.
                objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IsDedupServer", ref isDedupServer);
                // Only the exact string "1" turns dedup on. An empty or missing value, or any
                // other text, turns it off.
                if (isDedupServer == "1")
                    UtilDedup.Instance.IsDedupServer = true;
                else
                    UtilDedup.Instance.IsDedupServer = false;

                UtilDedup.Instance.UpdateUsersInfo();

                // Steps for a fresh installation. bIsInstallation is reset to false later, but
                // only in the first-login branch.
                if (bIsInstallation)
                {
                    objutil.UpdateCompName(UserDetails.GetUserDetailsObj().sUsername);
                    // The OS info call runs on a separate thread that is started and never joined,
                    // so the login does not wait for it, and its failures are not caught by this
                    // method's handler.
                    Thread t = new Thread(() =>
                    {
                        objutil.SendOSInfoScriptCall(GlobalOp.sUsername, GlobalOp.sPassword, objutil.GetCompName(GlobalOp.sUsername), true, true);
                    });

                    t.Start();
                    // masterpropinstall is written to the shared INI, not the per-user one.
                    objutil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "masterpropinstall", "new");
                }

                objutil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "FirstLogin", ref FirstLogin_Status);

                // A missing FirstLogin value reads as an empty string and is treated the same as
                // "0".
                if (FirstLogin_Status == "0" || FirstLogin_Status == "")
                {
                    // The default backup set is created below only when no schedule event exists
                    // yet, which is shown by the label text matching the localized no-event
                    // message.
                    lbl_NxtSchTime.Text = schControl.GetNextScheduleTime(true);

                    // Sets the user's VerifySelectionDuration to one hour in hh:mm:ss form.
                    objutil.WriteUserServerProfile("VerifySelectionDuration", "01:00:00", GlobalOp.sUsername);
                    objutil.Write_Trace("[DeleteComputer] Before Creating CreateDefaultBackupset : lbl_NxtSchTime.Text" + lbl_NxtSchTime.Text);
                    if (lbl_NxtSchTime.Text == LocalizationUtility.GetLocalizedMessage("MSG_NO_EVENT"))
                    {
                        objutil.Write_Trace("[DeleteComputer] Creating CreateDefaultBackupset Now");

                        // CreateDefaultBackupset sets m_CurrentBackupSet, which the messages below
                        // need. The order of these calls must stay as it is.
                        CreateDefaultBackupset();
                        
                        // For dedup users, the creation message is sent only when the stats
                        // arguments built for the new set report that enumeration has completed.
                        // Non-dedup users always send it.
                        if(UtilDedup.Instance.IsDedupServer) // Dedup
                        {
                            var m_StatsArgs = new UpdateStatsToMainUIEventArgs(UserDetails.GetUserDetailsObj().sUsername, m_CurrentBackupSet);
                            if (m_StatsArgs.IsEnumCompleted)
                            {
                                var msg = new BackupSetContentChanged(UserDetails.GetUserDetailsObj().sUsername, m_CurrentBackupSet, false, BackupSetChangeType.BackupSetCreated, new List<string>(), "", EnumRequestSource.HOME);
                                msg.ProfileName = Util.StripSpecialChars(Util.GetCurrentProfilename());
                                TCPClientWrapper.Instance.SendMessage(msg);
                                objutil.Write_Trace("Start first enum for dedup user.");
                            }
                        }
                        else //Non-Dedup
                        {
                            var msg = new BackupSetContentChanged(UserDetails.GetUserDetailsObj().sUsername, m_CurrentBackupSet, false, BackupSetChangeType.BackupSetCreated, new List<string>(), "", EnumRequestSource.HOME);
                            msg.ProfileName = Util.StripSpecialChars(Util.GetCurrentProfilename());
                            TCPClientWrapper.Instance.SendMessage(msg);
                            objutil.Write_Trace("Start first enum for non dedup user.");
                        }

                        // The local backup set is created only for users who are neither rsync nor
                        // private cloud. Its content is the default folder list, joined with CRLF.
                        if (UserDetails.GetUserDetailsObj().bIsRsyncUser == false && UserDetails.GetUserDetailsObj().bPrivateCloud == false)
                        {
                            objutil.WriteBackupSetXML(LOCALBKPSET_NAME, GlobalOp.sUsername, BackupSetType.LOCALBACKUP);
                            objutil.WriteBackupSetContent(LOCALBKPSET_NAME, GlobalOp.sUsername, String.Join("\r\n", Util.GetDefaultBackupset().ToArray()));
                            // Tells the service about the new local set through the bkpsetcmd
                            // command.
                            TCPClientWrapper.Instance.SendMessage(new RemoteManageBkpSetCommand(UserDetails.GetUserDetailsObj().sUsername, LOCALBKPSET_NAME, GlobalOp.sprofilename, "bkpsetcmd"));
                        }

                        if (UserDetails.GetUserDetailsObj().bIsRsyncUser == false)
                        {
                            // The default set is announced to the service for every non-rsync
                            // user, including private cloud users.
                            TCPClientWrapper.Instance.SendMessage(new RemoteManageBkpSetCommand(UserDetails.GetUserDetailsObj().sUsername, DEFAULT_BKPSET, GlobalOp.sprofilename, "bkpsetcmd"));
                        }

                    }

                    // On a fresh installation, all three demo flags are set and the restore demo
                    // is saved to the shared INI. bIsInstallation is then cleared, so these steps
                    // don't run again in this session.
                    if (bIsInstallation)
                    {
                        objutil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ShowRestoreDemo", "1");
                        bShowRestoreDemo = true;
                        bShowLocalBkpDemo = true;
                        bShowBackupDemo = true;
                        bIsInstallation = false;
                    }

                    // Seeding the notification timestamp is optional; any error here is swallowed
                    // so it can't stop the rest of the login.
                    try
                    {
                        string sLastSuccBkpNoti = string.Empty;
                        // The value is read from the shared INI but written to the user's server
                        // profile, and only when it is empty.
                        objutil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LastSuccBkp_Noti", ref sLastSuccBkpNoti);
                        if (string.IsNullOrEmpty(sLastSuccBkpNoti))
                        {
                            DateTime dtNow = DateTime.Now;
                            // Each field is zero-padded, so month 3 becomes "03" and hour 7
                            // becomes "07". This gives a fixed 14-digit yyyyMMddHHmmss string.
                            string sTimeStamp = string.Format("{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}", dtNow.Year, dtNow.Month, dtNow.Day, dtNow.Hour, dtNow.Minute, dtNow.Second);
                            objutil.WriteUserServerProfile("LastSuccBkp_Noti", sTimeStamp, GlobalOp.sUsername);
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // On later logins, a local backup set is created only when CreateLocalBkpTemp
                    // is "1". The flag is then set back to "0" so this happens only once.
                    objutil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "CreateLocalBkpTemp", ref strlocalbkptemp);
                    if (strlocalbkptemp == "1")
                    {
                        objutil.WriteBackupSetXML(LOCALBKPSET_NAME, GlobalOp.sUsername, BackupSetType.LOCALBACKUP);
                        objutil.WriteBackupSetContent(LOCALBKPSET_NAME, GlobalOp.sUsername, String.Join("\r\n", Util.GetDefaultBackupset().ToArray()));
                        objutil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "CreateLocalBkpTemp", "0");
                    }
                }

                // For dedup users, the scanning controls are turned on and a backup notification
                // command is sent with the user name in lower case. For others, the pending-backup
                // notification is stopped.
                if(UtilDedup.Instance.IsDedupServer)//Dedup
                {
                    OnlineBackupControl.EnableScanningControls();
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.BRIVEDOR_BACKUP_NOTIFICATION, UserDetails.GetUserDetailsObj().sUsername.ToLowerInvariant()));
                }
                else
                    OnlineBackupControl.StopBkpPendingNotification();

                string show_restore_demo = "";

                // The restore demo flag is only ever set to true here, so a true value set earlier
                // in this call is kept.
                objutil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ShowRestoreDemo", ref show_restore_demo);
                if (show_restore_demo == "1")
                    bShowRestoreDemo = true;

                // The same variable is reused for the next read, so it is cleared first; otherwise
                // the value just read would remain if the next read left it unchanged.
                show_restore_demo = string.Empty;

                // Unlike the restore flag, this flag is set either way, so the true value set
                // during installation is replaced by the stored ShowLocalBkpDemo setting.
                objutil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ShowLocalBkpDemo", ref show_restore_demo);
                if (show_restore_demo == "1")
                    bShowLocalBkpDemo = true;
                else
                    bShowLocalBkpDemo = false;
                
                // Schedule data is loaded only for application types 1 and 4 when
                // ProceedWithOperation returns false. In every other case the schedule data file
                // in the common folder is deleted.
                if (!frmLogin.ProceedWithOperation() && (UserDetails.IDRIVEAPPLICATION == 1 || UserDetails.IDRIVEAPPLICATION == 4))
                {
                    schControl.ReadSchData(true, true);
                }
                else
                    Util.Delete(false, GlobalOp.sAppPath + "\\" + IBCOMMON + "\\" + SCHDATAFILE);

                // Passes the current app data path, exe path and user name to the advanced backup
                // control.
                advancedBackup1.ApplicationDetails = new AppDetails()
                {
                    AppDataPath = GlobalOp.sAppPath,
                    ExePath = GlobalOp.sEXEPath,
                    UserName = GlobalOp.sUsername
                };

                // Marks first login as done. It comes after all the one-time work so that an
                // earlier failure leaves the flag unset.
                objutil.WriteUserServerProfile("FirstLogin", "1", GlobalOp.sUsername);
                // The large-file values below are written to the shared INI on every call, not
                // only on the first login.
                SetEnumerationType();
                #region Large File Migration

                // The chunk size is stored as the decimal string "524288000".
                objutil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LargeFileChunkSize", Convert.ToString(524288000));
                // Path.GetTempPath returns a path that ends in a backslash, so this gives an
                // IDTEMP subfolder inside the temp folder. The same folder is saved as both the
                // user and the OS temp path.
                string sLargeFileUserTempPath = Path.GetTempPath() + "IDTEMP\\";
                objutil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LargeFileUserTempPath", sLargeFileUserTempPath);
                objutil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LargeFileOSTempPath", sLargeFileUserTempPath);
                #endregion Large File Migration
            }
            catch (Exception ex)
            {
                this.Write_Trace("DoFirstLogin: " + ex.Message);
            }
        }

        // Used in case of checking online version for first time user or brivedor exe installation
        private void CreateDefaultBackupset()
        {
            // Builds the folder list in a local list first, so that empty and duplicate-covering
            // entries can be removed before anything is added to TVControl.EnumBkupSet.
            List<string> backupSetList = new List<string>();
            try
            {
                // When GetVersion(2) returns less than 6, only Desktop and Documents are used.
                // Otherwise Music, Pictures, Videos and the OneDrive folder are added as well.
                if (GetVersion(2) < 6)
                {
                    backupSetList.Add(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                    backupSetList.Add(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                }
                else
                {
                    backupSetList.Add(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                    backupSetList.Add(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic));
                    backupSetList.Add(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
                    // SHGetSpecialFolderPath writes into a 260-character buffer. A result of
                    // length 0 or 1 is treated as not found and is skipped.
                    StringBuilder builder = new StringBuilder(260);
                    SHGetSpecialFolderPath(IntPtr.Zero, builder, CSIDL_MYVIDEO, false);
                    if (builder.ToString().Length > 1)
                    {
                        backupSetList.Add(builder.ToString());
                    }
                    backupSetList.Add(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                    string onedrivepath = Util.GetOneDrivePath();
                    if (!string.IsNullOrEmpty(onedrivepath))
                    {
                        // Folders inside the OneDrive folder are dropped and the OneDrive root is
                        // added in their place, so it is backed up once. For example, Desktop
                        // under the OneDrive folder is removed and the OneDrive root covers it.
                        backupSetList.RemoveAll(delegate(string x) { return x.StartsWith(onedrivepath); });
                        backupSetList.Add(onedrivepath);
                    }
                }

                // GetFolderPath returns an empty string for a folder that doesn't exist. Such
                // entries are dropped so no empty path reaches the backup set.
                backupSetList.RemoveAll(delegate(string item) { return string.IsNullOrEmpty(item); });

                // Items are added to the shared EnumBkupSet without clearing it first, so any
                // entries already there stay and are written out below.
                foreach (string backupSetItem in backupSetList)
                {
                    TVControl.EnumBkupSet.Add(backupSetItem);
                }

                GlobalOperation globalOperation = new GlobalOperation();
                Util objUtil = new Util(globalOperation.sAppPath, globalOperation.sEXEPath);

                // An empty combo box, or one that still shows the placeholder text (in any letter
                // case), makes DEFAULT_BKPSET the set name. Otherwise the typed name is used.
                if (string.IsNullOrEmpty(cmbbox_BackupsetName.Text.Trim()) || string.Compare(cmbbox_BackupsetName.Text, "Enter backup set name.", true) == 0) //C110215-3 added
                {
                    objUtil.WriteBackupSetXML(DEFAULT_BKPSET, globalOperation.sUsername, BackupSetType.BACKUP);
                    m_CurrentBackupSet = DEFAULT_BKPSET;
                }
                else
                {
                    objUtil.WriteBackupSetXML(cmbbox_BackupsetName.Text, globalOperation.sUsername, BackupSetType.BACKUP);
                    m_CurrentBackupSet = cmbbox_BackupsetName.Text;
                }
                //Clear this set to add directory
                bAddBkpsetFlag = false;
                // Writes the combined contents of EnumBkupSet as the set's content, under the name
                // just chosen.
                objUtil.WriteBackupSetContent(m_CurrentBackupSet, globalOperation.sUsername, TVControl.EnumBkupSet, 0);

                // The placeholder entry is removed from the list once a real set exists.
                if (cmbbox_BackupsetName.Items.ContainsString("Enter backup set name.", true))
                    cmbbox_BackupsetName.Items.RemoveAt(cmbbox_BackupsetName.FindStringExact("Enter backup set name."));
                // The set name is added to the combo box only if it isn't already there. Either
                // way it ends up selected.
                if (!cmbbox_BackupsetName.Items.ContainsString(m_CurrentBackupSet, true))
                    cmbbox_BackupsetName.SelectedIndex = cmbbox_BackupsetName.Items.Add(m_CurrentBackupSet);
                else
                    cmbbox_BackupsetName.SelectedIndex = cmbbox_BackupsetName.FindStringExact(m_CurrentBackupSet);
            }
            catch (Exception ex)
            {
                Write_Trace("CreateDefaultBackupset: " + ex.Message);
            }
        }

        /// <summary>
        /// Fills TVControl.EnumBkupSet with the same special folders as CreateDefaultBackupset, but
        /// adds them directly, with no empty-entry filter, no set file written and no combo box
        /// change. The video folder goes into EnumMyFilesSet instead.
        /// </summary>
        private void CreateDefaultBackupsetforsplfolder()
        {
            try
            {
                // Removes empty entries from EnumMyFilesSet before any folders are added.
                TVControl.EnumMyFilesSet.RemoveAll(delegate(string x) { return x == ""; });
                TVControl.EnumMyFilesSet.Select(X => new ListViewItem(X.ToString(), 1)).ToArray();

                // The GetVersion(2) threshold of 6 chooses between the short and the full folder
                // list, the same as in CreateDefaultBackupset.
                if (GetVersion(2) < 6)
                {
                    TVControl.EnumBkupSet.Add(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                    TVControl.EnumBkupSet.Add(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                }
                else
                {
                    TVControl.EnumBkupSet.Add(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                    TVControl.EnumBkupSet.Add(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic));
                    TVControl.EnumBkupSet.Add(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
                    // The folder ID is passed as a literal here, where CreateDefaultBackupset uses
                    // the CSIDL_MYVIDEO constant. A result of one character or less is skipped.
                    StringBuilder builder = new StringBuilder(260);
                    SHGetSpecialFolderPath(IntPtr.Zero, builder, 0x000e, false);
                    if (builder.ToString().Length > 1)
                    {
                        TVControl.EnumMyFilesSet.Add(builder.ToString());
                    }

                    TVControl.EnumBkupSet.Add(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                    // Entries inside the OneDrive folder are replaced by the OneDrive root, as in
                    // CreateDefaultBackupset.
                    string onedrivepath = Util.GetOneDrivePath();
                    if (!string.IsNullOrEmpty(onedrivepath))
                    {
                        TVControl.EnumBkupSet.RemoveAll(delegate(string x) { return x.StartsWith(onedrivepath); });
                        TVControl.EnumBkupSet.Add(onedrivepath);
                    }
                }
            }
            catch (Exception ex)
            {
                Write_Trace("CreateDefaultBackupset: " + ex.Message);
            }
        }

        #region Events

        /// <summary>
        /// Starts sharing from the tree view by passing "FromTreeView" to ShareFilesFolders.
        /// </summary>
        private void pictTreeViewShare_Click(object sender, EventArgs e)
        {
            ShareFilesFolders("FromTreeView");
        }

        /// <summary>
        /// Starts sharing from the search results by passing "FromSearch" to ShareFilesFolders.
        /// </summary>
        private void mnuSearchShare_Click(object sender, EventArgs e)
        {
            ShareFilesFolders("FromSearch");
        }

        #endregion Events

        #endregion Methods
    }
}
