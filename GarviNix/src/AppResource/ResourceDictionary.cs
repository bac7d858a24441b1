using System;
using System.Collections.Generic;
using System.IO;

namespace GarviNix.AppResource
{
    /// <summary>
    /// The products that share this library; the value is the application id passed to
    /// Resources.LoadResources and returned by the "Id" resource.
    /// </summary>
    public enum ProductApplications
    {
        Brivedor = 1,
        Mobile = 2
    }

    /// <summary>
    /// Product names, file, folder and exe names, server names and links, looked up by the keys
    /// named in RKeys. An unknown key gives an empty string, which callers test with Length or
    /// IsNullOrEmpty.
    /// </summary>
    public class ResourceDictionary
    {
        public static class Resources
        {
            /// <summary>
            /// Optional file beside the running program: "key=value" lines that replace table values,
            /// so server names and links can point at another machine without a rebuild.
            /// </summary>
            public const string OVERRIDE_FILE = "GarviNix.Resources.ini";

            private static readonly object sync = new object();
            private static Dictionary<string, string> table;
            private static int applicationId = (int)ProductApplications.Brivedor;

            /// <summary>
            /// Selects the product whose values are returned; the next lookup reloads the table.
            /// </summary>
            public static void LoadResources(int appId)
            {
                lock (sync)
                {
                    applicationId = appId;
                    table = null;
                }
            }

            public static string GetResource(string key)
            {
                if (string.IsNullOrEmpty(key))
                    return string.Empty;
                lock (sync)
                {
                    if (table == null)
                        table = Load();
                    string value;
                    return table.TryGetValue(key, out value) ? value : string.Empty;
                }
            }

            /// <summary>
            /// Loads the table at the start of a worker thread, before its first lookup.
            /// </summary>
            public static void InitializeThread()
            {
                lock (sync)
                {
                    if (table == null)
                        table = Load();
                }
            }

            private static Dictionary<string, string> Load()
            {
                Dictionary<string, string> values = new Dictionary<string, string>(Defaults, StringComparer.Ordinal);
                values["Id"] = applicationId.ToString();
                string overrides = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, OVERRIDE_FILE);
                if (File.Exists(overrides))
                {
                    foreach (string line in File.ReadAllLines(overrides))
                    {
                        int pos = line.IndexOf('=');
                        if (pos > 0 && !line.TrimStart().StartsWith(";"))
                            values[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
                    }
                }
                return values;
            }

            private const string WEB = "https://www.brivedor.example";

            private static readonly Dictionary<string, string> Defaults = new Dictionary<string, string>
            {
                // Product, registry and INI names
                { "ELMERAIDRIVE", "ElmeRa" },
                { "IDREGPATH", "ElmeRaW" },
                { "SAppName", "BriveDor" },
                { "SAppNameThinClient", "BriveDorThinClient" },
                { "SAppNameForManualCheck", "BriveDor" },
                { "Title", "BriveDor" },
                { "ServiceDisplayName", "BriveDor Service" },
                { "Version", "" },
                { "StrPrevID", "" },
                { "GetGrpName", "/sc/cgi-bin/get_group_name" },
                { "IBCOMMON", "IBCOMMON" },
                { "IBWINIDRIVEINI", "IBWinElmeRa.ini" },
                { "IBWINSERVERINI", "IBWinServer.ini" },
                { "IBIDEXCHBRICKINI", "IBExchBrick.ini" },
                { "IBIDSHAREPOINTBKUPSETINI", "IBSharePointBackupSet.ini" },

                // Data files and folders
                { "BackupsetXMLFileName", "BackupSet.xml" },
                { "RestoresetFileName", "RestoreSet.txt" },
                { "schDataFile", "schedule.xml" },
                { "scheduletermfile", "sch_term.txt" },
                { "schedulerestoretermfile", "sch_restore_term.txt" },
                { "admadv", "admadv.txt" },
                { "admstatus", "admstatus.txt" },
                { "PvtKeyFile", "PvtKey.txt" },
                { "TraceFileName", "Trace.txt" },
                { "UNCFile", "\\UNCDetails.txt" },
                { "openfilepath", "OpenFiles.txt" },
                { "ExclPartFldPath", "ExcludePartial.txt" },
                { "BackupLocation", "BackupLocation.txt" },
                { "IBLocalAppPathFName", "IBLocalAppPath.txt" },
                { "DumpPath", "IBDump" },
                { "ImgThumbFileName", "ImgThumbDump.txt" },
                { "VideoThumbFileName", "VideoThumbDump.txt" },
                { "StrPortable", "ElmeRa" },
                { "StrPortablePath", "ElmeRaPortable" },
                { "MenuVersionFileNamePrefix", "" },
                { "BackupNowSetName", "BackupNow" },
                { "MappedDriveBackupsetName", "MappedDriveBackupSet" },
                { "CDPLimit", "10000" },
                { "BAL_TIP_MESSAGE", "drive is connected." },
                { "UpdateSearchBarText", "" },

                // Advanced backup sets, folders and files
                { "IBIDDISKIMAGEDATA", "IDDriveImage" },
                { "IBIDSYSTEMIMAGEDATA", "IDHDImage" },
                { "IBIDDISKIMGBKSET", "IDDiskImageBkset" },
                { "IBIDMACHINEBKSET", "MachineBackupSet" },
                { "IBIDSYSTEMSTATEBKSET", "SystemStateBackupSet" },
                { "IBIDSYSTEMSTATEDATA", "IDSystemState" },
                { "IBIDSYSTEMSTATEBKF", "SystemState.bkf" },
                { "IBIDEXCHANGESERVERBKSET", "ExchangeServerBackupSet" },
                { "ELMERAIDRIVEEXCHBACKUPSET", "IDExchangeBackup" },
                { "IBIDEXCHBRICK", "ExchangeMailboxBackupSet" },
                { "IBIDEXCHBRICKBKSET", "IDExchangeMailbox" },
                { "IBIDEXCHBRICKNOW", "ExchangeMailboxBackupNow" },
                { "IBIDEXCHBRICKSTATUSTXT", "ExchBrickStatus.txt" },
                { "IBIDHYPERVBKSET", "HyperVBackupSet" },
                { "IBIDHYPERVDATA", "IDHyperV" },
                { "IBIDVMWAREBKSET", "VMwareBackupSet" },
                { "IBIDVMWAREBACKUP", "IDVMware" },
                { "IBIDOFFICE365BKSET", "Office365BackupSet" },
                { "IBIDOFFICE365BACKUP", "IDOffice365" },
                { "IBIDOFFICE365RESTORE", "IDOffice365Restore" },
                { "IBIDORACLEBKSET", "OracleBackupSet" },
                { "IBIDORACLEBACKUP", "IDOracle" },
                { "IBIDORACLELOG", "OracleBackup.log" },
                { "IBIDSHAREPOINTSERVERBKSET", "SharePointServerBackupSet" },
                { "IBIDSHAREPOINTBKSET", "IDSharePoint" },
                { "IBIDSQLSERVERBKSET", "IDSQLServerBkset" },
                { "IBIDSQLBACKUP", "IDSQLServer" },

                // Programs
                { "GUI_EXE_NAME", "Client.exe" },
                { "ONLINEAPPEXE", "BriveDor.exe" },
                { "PREV_ONLINEAPPEXE", "ElmeRa.exe" },
                { "StrTrayExeName", "BriveDorTray.exe" },
                { "SERVICEEXE", "BriveDorService.exe" },
                { "ServiceExe", "BriveDorService.exe" },
                { "BackgroundExe", "BGLauncher.exe" },
                { "WEBEXE", "BriveDorRemoteManage.exe" },
                { "CmdLineEXEName", "id_evs.exe" },
                { "SSLRST", "id_sslrst.exe" },
                { "IDLE_EXE", "id_idle.exe" },
                { "IBimg", "id_thumbnail.exe" },
                { "INSTALLSERVICE", "InstallService.bat" },
                { "STARTSERVICE", "StartService.bat" },
                { "ELMERA_BRIVEDOR_REGEXE", "id_reg.exe" },
                { "IBID_DISKIMAGEEXE", "id_diskimage.exe" },
                { "IB_ID_SYSTEMBKPEXE", "id_systembackup.exe" },
                { "IB_ID_EXCHBKPEXE", "id_exchbackup.exe" },
                { "IB_ID_EXCHBKP64EXE", "id_exchbackup64.exe" },
                { "IB_ID_EXCHBKP2010EXE", "id_exchbackup2010.exe" },
                { "IB_ID_EXCHBKP2013EXE", "id_exchbackup2013.exe" },
                { "IB_ID_EXCHBRICKEXE", "id_exchbrick.exe" },
                { "IB_ID_HYPERVBKPEXE", "id_hypervbackup.exe" },
                { "IB_ID_SHAREPOINTEXE", "id_sharepoint.exe" },
                { "IB_ID_SQLBACKUPEXE", "id_sqlbackup.exe" },
                { "IB_ID_SQLDBLISTEXE", "id_sqldblist.exe" },

                // Servers and links; point them at another machine with GarviNix.Resources.ini
                { "Server", "www.brivedor.example" },
                { "ServerName", "www.brivedor.example" },
                { "TomcatServerName", "www.brivedor.example" },
                // The remote-management server (websocket, relay) and its tables (port 443)
                { "RemoteManageServer", "notify.brivedor.example" },
                { "RemoteManagePort", "443" },
                { "RemoteManageDBServer", "notify.brivedor.example" },
                { "CGIPath", "/sc/cgi-bin/Notify_email_brivedor" },
                { "CGIParam", "username=" },
                { "ServerParameters", "/sc/getserverlogin?uname=" },
                { "ServerParametersrsync", "/sc/getserverloginrsync?uname=" },
                { "SuccessLink", WEB + "/account/success?token={0}&lang={1}" },
                { "SuccessLinkrsync", WEB + "/account/success?token=" },
                { "HomeLink", WEB + "/home?session={0}" },
                { "LoginLink", "/login" },
                { "UpgradeLink", WEB + "/upgrade" },
                { "ReActivateLink", WEB + "/reactivate?username=" },
                { "SignupLink", WEB + "/signup" },
                { "ForgotPasswordLink", WEB + "/forgot-password" },
                { "DownloadLink", WEB + "/download" },
                { "LogoClickLink", WEB },
                { "LogoCommonLink", WEB + "/product/" },
                { "CheckForUpdateLink", WEB + "/update?app={0}" },
                { "CheckForUpdateLinkThinClient", WEB + "/update?app={0}" },
                { "CheckForUpdateLinkCoBrand", WEB + "/update?app=" },
                { "CheckForUpdateLinkCustom", WEB + "/update" },

                // Help pages, appended to Util.HelpURL unless they are whole links
                { "OnlineHelpURL", "/help" },
                { "HelpDefaultLink", "/help/index.htm" },
                { "HelpBackupLink", "/help/backup.htm" },
                { "HelpRestoreLink", "/help/restore.htm" },
                { "HelpSchLink", "/help/schedule.htm" },
                { "HelpSchRestoreLink", "/help/schedule-restore.htm" },
                { "HelpSearchLink", "/help/search.htm" },
                { "HelpTrashLink", "/help/trash.htm" },
                { "HelpLogLink", "/help/logs.htm" },
                { "HelpSettingsLink", "/help/settings.htm" },
                { "HelpExclusionsLink", "/help/exclusions.htm" },
                { "HelpMappedDriveLink", "/help/mapped-drive.htm" },
                { "HelpArchiveCleanLink", "/help/archive-cleanup.htm" },
                { "HelpBandwidthThrottleLink", "/help/bandwidth-throttle.htm" },
                { "HelpCpuThrottleLink", "/help/cpu-throttle.htm" },
                { "HelpDiskImageBkp", "/help/disk-image.htm" },
                { "HelpSysBkp", "/help/system-backup.htm" },
                { "HelpSystemStateLink", "/help/system-state.htm" },
                { "HelpSqlBackupLink", "/help/sql-server.htm" },
                { "HelpMsExchangeLink", "/help/exchange.htm" },
                { "HelpExchangeBrickLink", "/help/exchange-mailbox.htm" },
                { "HelpMsSharePointLink", "/help/sharepoint.htm" },
                { "HelpOracleLink", "/help/oracle.htm" },
                { "HelpHyperVLink", "/help/hyper-v.htm" },
                { "HelpVMwareLink", "/help/vmware.htm" },
                { "Networklink", "/help/network-drive.htm" },
                { "HelpLocalBackup", WEB + "/help/{0}/local-backup.htm" },
                { "HelpSyncLink", WEB + "/help/{0}/sync.htm" },
                { "AdvHelpHome", "/help/advanced/index.htm" },
                { "AdvHelpBrickBkp", "/help/advanced/exchange-mailbox-backup.htm" },
                { "AdvHelpBrickRst", "/help/advanced/exchange-mailbox-restore.htm" },
                { "AdvHelpExchBkp", "/help/advanced/exchange-backup.htm" },
                { "AdvHelpExchRst", "/help/advanced/exchange-restore.htm" },
                { "AdvHelpHypVBkp", "/help/advanced/hyper-v-backup.htm" },
                { "AdvHelpHypVRst", "/help/advanced/hyper-v-restore.htm" },
                { "AdvHelpOffice365Bkp", "/help/advanced/office365-backup.htm" },
                { "AdvHelpOffice365VRst", "/help/advanced/office365-restore.htm" },
                { "AdvHelpOraBkp", "/help/advanced/oracle-backup.htm" },
                { "AdvHelpOraRst", "/help/advanced/oracle-restore.htm" },
                { "AdvHelpShpBkp", "/help/advanced/sharepoint-backup.htm" },
                { "AdvHelpShpRst", "/help/advanced/sharepoint-restore.htm" },
                { "AdvHelpSqlBkp", "/help/advanced/sql-backup.htm" },
                { "AdvHelpSqlRst", "/help/advanced/sql-restore.htm" },
                { "AdvHelpSysBkp", "/help/advanced/system-backup.htm" },
                { "AdvHelpSysRst", "/help/advanced/system-restore.htm" },
                { "AdvHelpVmWBkp", "/help/advanced/vmware-backup.htm" },
                { "AdvHelpVmWVRst", "/help/advanced/vmware-restore.htm" },

                // Window layout switches; image names are left empty (no art ships)
                { "CmbBoxPortableDriveVisible", "True" },
                { "LblQuotaVisible", "True" },
                { "LblStorageSpaceVisible", "True" },
                { "LblVersionTop", "6" },
                { "MenuReindexVisible", "False" },
                { "MenuScheduler", "True" },
                { "MenuSearchShareVisible", "False" },
                { "MenuStatus", "True" },
                { "MenuWebManagement", "True" },
                { "PicBriveDorOnlineBackupVisible", "False" },
                { "PictSearchShareVisible", "False" },
                { "PnlBandWidthVisible", "True" },
                { "PnlNextSchTimeVisible", "True" },
                { "PnlSearchPageVisible", "True" },
                { "PnlSelectDriveVisible", "True" },
                { "PnlUpgradeVisible", "True" },
                { "ShareToolStripMenuItemVisible", "False" },
                { "TimerSchStatusEnabled", "True" },
                { "ToolStripMenuItem1", "True" },
                { "NotifyIconTray", "" },
                { "MainTabControlType", "" },
                { "MainTabControlRemovePage", "" },
                { "VisualRest2", "" },
                { "Icon", "" },
                { "Logo", "" },
                { "TrayLogo", "" },
                { "RefreshTooltipImage", "" },
                { "BriveDorOnlineBackupImage", "" },
                { "VisualBkp3Image", "" },
                { "IMG_TRAYMNU_CDP_CLK", "" },
                { "IMG_TRAYMNU_CDP_NOR", "" },
                { "IMG_TRAYMNU_DISABLE", "" },
                { "IMG_TRAYMNU_ENABLE", "" },
                { "IMG_TRAYMNU_PAUSE", "" },
                { "IMG_TRAYMNU_RESUME", "" },
                { "IMG_TRAYMNU_REMOTEMNG_CLK", "" },
                { "IMG_TRAYMNU_REMOTEMNG_NOR", "" },
            };
        }
    }
}
