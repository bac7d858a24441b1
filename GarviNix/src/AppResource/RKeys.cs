/*
 * Declares a single public class whose members are all string constants, each a named key holding
 * the exact text that callers receive when they write RKeys.NAME in place of a literal. The class
 * has no methods, no instance fields and no shared state: every member is a const, so each is
 * implicitly static and is read through the type name without creating an object. Most values
 * repeat their field name in the same upper or mixed case, but a number of values differ from
 * their names. Any string comparison sees only the value, never the field name. The regions group
 * keys for the editor only and change nothing when the code is compiled or run.
 */
using System;

namespace GarviNix.AppResource
{
    /// <summary>
    /// Description				: constant strings to access resource
    /// </summary>
    public class RKeys : Object
    {
        #region Variables
        // <!-- Configuration -->

        public const string APPID = "Id";
        /// <summary>
        /// Because these are const fields, the compiler copies each value into every assembly that
        /// reads it. A changed value therefore reaches callers in other assemblies only after they
        /// are rebuilt, while a renamed field breaks those callers at compile time instead. The
        /// explicit Object base is the base every class has anyway. The implicit public constructor
        /// still lets code create an instance, but that instance offers nothing beyond the
        /// constants.
        /// </summary>
        public const string PREFTABSETCONTROLTYPE = "PrefTabSetControlType";
        /// <summary>
        /// The field name is all capitals but the value is "PrefTabPagesRemove". An ordinal,
        /// case-sensitive comparison treats those two spellings as different strings, so only the
        /// value as written here is the key.
        /// </summary>
        public const string PREFTABPAGESREMOVE = "PrefTabPagesRemove";
        public const string MENUSTATUS = "MenuStatus";
        public const string MENUSCHEDULER = "MenuScheduler";
        /// <summary>
        /// The value "MenuCDP" shares only a text fragment with CDPLIMIT, CDP_DUMP_FNAME and the
        /// other CDP keys further down. The class defines no link between them, so changing one
        /// leaves the others as they are.
        /// </summary>
        public const string MENUCDP = "MenuCDP";
        public const string MENUWEBMANAGEMENT = "MenuWebManagement";
        /// <summary>
        /// The trailing digits are fixed text: TOOLSTRIPMENUITEM1 and TOOLSTRIPMENUITEM2 are the
        /// separate strings "ToolStripMenuItem1" and "ToolStripMenuItem2". A third item would need
        /// its own constant, because nothing here builds these keys from a counter.
        /// </summary>
        public const string TOOLSTRIPSEPARATOR1 = "ToolStripSeparator1";
        public const string TOOLSTRIPMENUITEM1 = "ToolStripMenuItem1";
        public const string TOOLSTRIPMENUITEM2 = "ToolStripMenuItem2";
       
        /// <summary>
        /// The tray keys that follow use mixed-case values, except GUIEXENAME, whose value
        /// "GUI_EXE_NAME" keeps underscores and capitals. Adding a key in the style of its
        /// neighbours would not reproduce that one.
        /// </summary>
        public const string TRAYTITLE = "TrayTitle";
        public const string GUIEXENAME = "GUI_EXE_NAME";
        public const string TRAYLOGO = "TrayLogo";
        public const string NOTIFYICONTRAY = "NotifyIconTray";
        /// <summary>
        /// Its value is NOTIFYICONTRAY's value "NotifyIconTray" with "Quota" appended. A
        /// StartsWith("NotifyIconTray") test therefore matches both keys, while an equality test
        /// keeps them apart.
        /// </summary>
        public const string NOTIFYICONTRAYQUOTA = "NotifyIconTrayQuota";		// M2 Task
        public const string PICUPGRADEVISIBLE = "PicUpgradeVisible";
        /// <summary>
        /// PNLRECT1Y and PNLRECT2Y are two fixed keys that differ only by the digit. Like the
        /// ToolStrip items, the digit is literal text and not an index computed at run time.
        /// </summary>
        public const string PNLRECT1Y = "PnlRect1Y";
        public const string PNLRECT2Y = "PnlRect2Y";

        /// <summary>
        /// VERSIONTEXTDATE's value "VersionTextDate" begins with the value of VERSION, "Version",
        /// which is declared much later. A prefix match on "Version" would also pick up this key.
        /// </summary>
        public const string VERSIONTEXTDATE = "VersionTextDate";
        public const string SAPPNAME = "SAppName";
        public const string CHECKFORUPDATELINK = "CheckForUpdateLink"; // Check for update

         /// <summary>
         /// CHECKFORUPDATELINKCOBRAND and CHECKFORUPDATELINKCUSTOM both begin with the value of
         /// CHECKFORUPDATELINK, "CheckForUpdateLink". A prefix match on that text returns all three
         /// keys, while equality selects exactly one.
         /// </summary>
         public const string CHECKFORUPDATELINKCOBRAND = "CheckForUpdateLinkCoBrand"; // Check for update for co-brand cases

        public const string CHECKFORUPDATELINKCUSTOM = "CheckForUpdateLinkCustom"; // Check for update for custom cases

        public const string SERVER = "Server";
        public const string SERVERPARAMETERS = "ServerParameters";
        /// <summary>
        /// The value ends in a lowercase "rsync" even though the field name is all capitals, giving
        /// "ServerParametersrsync". SUCCESSLINKRSYNC follows the same pattern with
        /// "SuccessLinkrsync". Each is paired with the key just above it that lacks the suffix.
        /// </summary>
        public const string SERVERPARAMETERSRSYNC = "ServerParametersrsync";
        public const string SUCCESSLINK = "SuccessLink";
        public const string SUCCESSLINKRSYNC = "SuccessLinkrsync";

        public const string PREFLINK = "PrefLink";
        public const string PREFGENLINK = "PrefGenLink";
        public const string EXCLUDELINK = "ExcludeLink";
        /// <summary>
        /// Unlike its neighbours, this value is "Networklink" with a lowercase l, so it cannot be
        /// rebuilt by camel-casing the field name. Copy the literal or use the constant rather than
        /// deriving it.
        /// </summary>
        public const string NETWORKLINK = "Networklink";
        public const string MAPPEDDRIVELINK = "MappedDriveLink";
        public const string SERVERADDRESS = "ServerAddress";
        public const string CGIPATH = "CGIPath";
        public const string SYNCCGIPATH = "SyncCGIPath";
        /// <summary>
        /// SYNCSERVERADDRESS and SYNCCGIPATH mirror SERVERADDRESS and CGIPATH with a "Sync" prefix
        /// in both name and value. The two pairs are independent keys, so one pair can change
        /// without touching the other.
        /// </summary>
        public const string SYNCSERVERADDRESS = "SyncServerAddress";	
        /// <summary>
        /// WEBSTATUS, LOCALBKPSTATUS and SYSINFOSTATUS have all-capital values, unlike the
        /// mixed-case keys around them. Case is part of each key, so copying a neighbour's casing
        /// when adding a similar key would produce a different string.
        /// </summary>
        public const string WEBSTATUS = "WEBSTATUS";

        public const string LOCALBKPSTATUS = "LOCALBKPSTATUS";
        public const string SYSINFOSTATUS = "SYSINFOSTATUS";

        /// <summary>
        /// CGIPARAM ("CGIParam") and SERVERCGIPARAM ("ServerCGIParam") are distinct keys. The
        /// longer value ends with the shorter one, so an EndsWith test cannot tell them apart and
        /// only exact comparison can.
        /// </summary>
        public const string CGIPARAM = "CGIParam";
        public const string MYACCOUNTICON = "MyAccountIcon";
        public const string SIGNUPLINK = "SignupLink";
        public const string FORGOTPASSWORDLINK = "ForgotPasswordLink";
        /// <summary>
        /// The value is "ReActivateLink", which is not derived from the field name
        /// REACTIVATIONLINK. Anything matching on text has to use this exact form, including the
        /// capital A.
        /// </summary>
        public const string REACTIVATIONLINK = "ReActivateLink";
        public const string ONLINESYNCTOUR = "OnlineSyncTour";

        #region Executables
        public const string WEBEXE = "WEBEXE";
        public const string STOPEXE = "STOPEXE";
        /// <summary>
        /// SERVICEEXE ("SERVICEEXE") and SERVICE_EXE ("ServiceExe") differ only in letter case.
        /// string.Equals with its default ordinal rule treats them as two keys, while
        /// StringComparison.OrdinalIgnoreCase treats them as one.
        /// </summary>
        public const string SERVICEEXE = "SERVICEEXE";
        /// <summary>
        /// BACKGROUNDEXE holds "BackgroundExe", the same text as BACKGROUND_EXE further down. Both
        /// fields therefore compile to equal strings, and either name can replace the other without
        /// changing the value a caller passes.
        /// </summary>
        public const string BACKGROUNDEXE = "BackgroundExe";
        /// <summary>
        /// The service keys INSTALLSERVICE, STARTSERVICE and STOPSERVICE are among those whose
        /// value equals the field name character for character. For these three, searching for the
        /// name also finds the key text.
        /// </summary>
        public const string INSTALLSERVICE = "INSTALLSERVICE";          // INSTALL SERVICE
        public const string STARTSERVICE = "STARTSERVICE";              // START SERVICE
        public const string STOPSERVICE = "STOPSERVICE";                // STOP SERVICE
        #endregion

        /// <summary>
        /// The value "IBimg" shares nothing with the field name IMG_CREATOR_EXE. A text search for
        /// the field name finds callers but not uses of the literal, so search for both when
        /// tracing this key.
        /// </summary>
        public const string IMG_CREATOR_EXE = "IBimg";
        public const string CMDLINEEXENAME = "CmdLineEXEName";
        /// <summary>
        /// The value is "CmdLineSyncEXEName", without the EXPRESS part of the field name. It
        /// differs from CMDLINEEXENAME's "CmdLineEXEName" only by the inserted "Sync".
        /// </summary>
        public const string CMDLINESYNCEXPRESSEXENAME = "CmdLineSyncEXEName";
        public const string IMGTHUMBFILENAME = "ImgThumbFileName";	// Thumbnail
        /// <summary>
        /// The field name has VIDEOS with an S, but the value is "VideoThumbFileName". It parallels
        /// IMGTHUMBFILENAME's "ImgThumbFileName", and the value alone decides the key.
        /// </summary>
        public const string VIDEOSTHUMBFILENAME = "VideoThumbFileName";   // Thumbnail
        public const string DUMPPATH = "DumpPath";
        public const string IBCOMMON = "IBCOMMON";
        public const string TRACEFILE = "TraceFileName";
        /// <summary>
        /// TRACEFILE and SERVTRACEFILE give "TraceFileName" and "ServiceTraceFileName". The second
        /// value ends with the first, so an EndsWith("TraceFileName") test matches both, whereas
        /// the field name SERVTRACEFILE does not spell out "Service".
        /// </summary>
        public const string SERVTRACEFILE = "ServiceTraceFileName";

        #region Server details
        public const string SERVERNAME = "ServerName";				// CGI URL
        public const string PINGADDRESS = "PingAddress";				// Ping Address
        public const string TOMCATSERVERNAME = "TomcatServerName";
        public const string SERVERCGIPATH = "ServerCGIPath";
        /// <summary>
        /// The field name abbreviates to LOCALPVTCLDSERVERCGIPATH, while the value spells out
        /// "LocalPvtCloudServerCGIPath". SERVERCGIPATH's value "ServerCGIPath" is a suffix of it.
        /// </summary>
        public const string LOCALPVTCLDSERVERCGIPATH = "LocalPvtCloudServerCGIPath";
        /// <summary>
        /// The field name shortens the last word to ACCT, but the value is "ConfigSyncAccount".
        /// Searching the source for "ConfigSyncAcct" finds neither the value nor any literal use of
        /// it.
        /// </summary>
        public const string CONFIGSYNCACCT = "ConfigSyncAccount";
        public const string SERVERCGIPARAM = "ServerCGIParam";
        #endregion

        public const string IDREGPATH = "IDREGPATH";
        
        #region control values
        // Login Link
        public const string LOGINLINK = "LoginLink";
        /// <summary>
        /// PICSHOWBWVISIBLE and LBLBWRATEVISIBLE keep the control-type fragments Pic and Lbl in
        /// their values. Those fragments are plain text and are not checked against any control in
        /// this class.
        /// </summary>
        public const string PICSHOWBWVISIBLE = "PicShowBWVisible";
        public const string LBLBWRATEVISIBLE = "LblBWRateVisible";
        public const string PNLRESTOREPORTABLEVISIBLE = "PnlRestorePortableVisible";
        public const string PNLRESTOREICONSVISIBLE = "PnlRestoreIconsVisible";
        public const string LBLSEARCHPATHVISIBLE = "LblSearchPathVisible";
        /// <summary>
        /// The value "MenuVersionFileNamePrefix" contains "File", which the field name
        /// MENUVERSIONNAMEPREFIX leaves out. Derive nothing from the name; use the constant.
        /// </summary>
        public const string MENUVERSIONNAMEPREFIX = "MenuVersionFileNamePrefix";
        public const string SHARETOOLSTRIPMENUITEMVISIBLE = "ShareToolStripMenuItemVisible";               // ToolStrip Share Menu
        public const string MENUREINDEXVISIBLE = "MenuReindexVisible";		// [1.13.08.4]
        public const string MENUSEARCHSHAREVISIBLE = "MenuSearchShareVisible";	// [1.13.08.5]
        /// <summary>
        /// The field name SNDERRHLPLINK is abbreviated, while the value spells out
        /// "SendErrorReportHelpLink". The two forms share no searchable fragment beyond the final
        /// "Link".
        /// </summary>
        public const string SNDERRHLPLINK = "SendErrorReportHelpLink"; // Send Error Report
        public const string PNLSELECTDRIVEVISIBLE = "PnlSelectDriveVisible";  // [1.13.08.25]
        public const string CMBBOXPORTABLEDRIVEVISIBLE = "CmbBoxPortableDriveVisible";  // [1.13.08.25]
        public const string LBLSTORAGESPACEVISIBLE = "LblStorageSpaceVisible";  // [1.13.08.25]
        /// <summary>
        /// Field name and value diverge in the middle: the value does not contain the word that
        /// sits between "PIC" and "ONLINEBACKUP" in the field name. Callers only ever see the
        /// value, so match on that. IDRIVEONLINEBACKUPIMAGE further down diverges in the same way.
        /// </summary>
        public const string PICIDRIVEONLINEBACKUPVISIBLE = "PicBriveDorOnlineBackupVisible";
        public const string LBLVERSIONTOP = "LblVersionTop";  // [1.13.08.35]
        public const string PNLNEXTSCHTIMEVISIBLE = "PnlNextSchTimeVisible";  // [1.13.08.35]
        /// <summary>
        /// LBLQUOTAVISIBLE and PRGSQUOTAVISIBLE end with the same "QuotaVisible" but are separate
        /// keys. Nothing in this class ties one to the other.
        /// </summary>
        public const string LBLQUOTAVISIBLE = "LblQuotaVisible";		// [4.24.08.2]

        public const string PRGSQUOTAVISIBLE = "PrgsQuotaVisible";	// [4.24.08.2]
        public const string PNLUPGRADEVISIBLE = "PnlUpgradeVisible";
        public const string PICTSEARCHSHAREVISIBLE = "PictSearchShareVisible";
        /// <summary>
        /// The value "TimerSchStatusEnabled" begins with "TimerSchStatus", the value of
        /// TIMERSCHSTATUS declared much later. Prefix matching would confuse the two, and equality
        /// does not.
        /// </summary>
        public const string TIMERSCHSTATUSENABLED = "TimerSchStatusEnabled";
        public const string PNLSEARCHPAGEVISIBLE = "PnlSearchPageVisible";
        /// <summary>
        /// CMBBOXPORTABLEDRIVEVISIBLE and CMBBOXPORTABLEDRIVEENABLED share the stem
        /// "CmbBoxPortableDrive" and differ only in the Visible or Enabled ending. The ending is
        /// literal text, so each state needs its own constant.
        /// </summary>
        public const string CMBBOXPORTABLEDRIVEENABLED = "CmbBoxPortableDriveEnabled";  // [3.19.08.7]
        #endregion
        /// <summary>
        /// Declared between two regions rather than inside the control-values region, although its
        /// name follows the same Visible pattern. Where a const sits among regions has no effect on
        /// its value or its access.
        /// </summary>
        public const string PNLBANDWIDTHVISIBLE = "PnlBandWidthVisible";
        public const string CDPLIMIT = "CDPLimit";					// M2 - Protected files limit
        #region user/common/dat/tmp files
        /// <summary>
        /// Values in this region mix casing styles: "schDataFile" starts in lowercase,
        /// "openfilepath" is all lowercase and "UNCFile" is mixed. No single casing rule turns
        /// these field names into their values.
        /// </summary>
        public const string SCHDATAFILE = "schDataFile";
        public const string UNCFILE = "UNCFile";
        public const string OPENFILEPATH = "openfilepath";
        /// <summary>
        /// PVTKEY's value is "PvtKeyFile", not "PvtKey". It is also unrelated to MSG_PVTKEY and
        /// MSG_PRIVATEKEY in the message keys.
        /// </summary>
        public const string PVTKEY = "PvtKeyFile";                     // M2
        public const string EXCLUDEFULLPATH = "ExclFullpath";		   	// M2
        /// <summary>
        /// The field name EXLUDEFULLFOLDSERPATH does not resemble its value "Exclopt". Of the four
        /// exclusion keys, only this one departs from the "Excl" plus path-kind form, so look it up
        /// by value rather than guessing from the name.
        /// </summary>
        public const string EXLUDEFULLFOLDSERPATH = "Exclopt";		   	// M2
        /// <summary>
        /// "ExclPartFlepath" and "ExclPartFldPath" differ in their middle letters and in the case
        /// of the p in "path". An ordinal comparison therefore needs the exact literal, and
        /// referencing the constants avoids retyping it.
        /// </summary>
        public const string EXLUDEPARTIALFILEPATH = "ExclPartFlepath";	// M2
        public const string EXLUDE_PARTIALFOLDERPATH = "ExclPartFldPath";	// M2
        public const string EVS_ENCODE_PVT_KEY = "EVS_ENCODE_PVT_KEY";
        /// <summary>
        /// Field names must be unique within the class or the code does not compile, but values
        /// need not be. This field and BACKGROUNDEXE both hold "BackgroundExe", which shows that a
        /// repeated value builds without any warning.
        /// </summary>
        public const string BACKGROUND_EXE = "BackgroundExe";
        public const string SERVICE_EXE = "ServiceExe";
        #endregion
        #region Backupset/RestoreSet/Version/INI
        public const string FILEVERSION = "FileVersion";
        /// <summary>
        /// The field name abbreviates to FNAME, while the value "BackupsetXMLFileName" spells out
        /// FileName. BKPSETXMLFNAME and BACKUPSET_FILE_NAME are separate keys even though both
        /// refer to a set file name.
        /// </summary>
        public const string BKPSETXMLFNAME = "BackupsetXMLFileName";
        public const string WATCHERSTATUSINI = "WatcherStatusIni";
        /// <summary>
        /// INI_SEC_CDP's value "WatcherIniSection" has no word in common with its field name. It
        /// pairs by text with WATCHERSTATUSINI ("WatcherStatusIni") above rather than with the
        /// other CDP keys.
        /// </summary>
        public const string INI_SEC_CDP = "WatcherIniSection";
        public const string BACKUPSET_NAME = "BackupsetName";
        public const string MAPPED_DRIVE_BACKUPSET_NAME = "MappedDriveBackupsetName";
        /// <summary>
        /// BACKUPSET_NAME ("BackupsetName") is not a prefix of BACKUPSET_FILE_NAME
        /// ("BackupsetFileName"), because "File" is inserted in the middle. The BACKUPNOWSET pair
        /// below repeats the same split with "BackupNowSet".
        /// </summary>
        public const string BACKUPSET_FILE_NAME = "BackupsetFileName";
        public const string BACKUPNOWSET_NAME = "BackupNowSetName";	// manual bksets
        public const string BACKUPNOWSET_FILE_NAME = "BackupNowSetFileName";	// manual bksets
        /// <summary>
        /// The value "TempCDPListFileName" puts "Temp" first, whereas the field name puts TEMP
        /// after CDP. CDP_DUMP_FNAME's value "CDPListFileName" is a suffix of it, so an EndsWith
        /// test matches both keys.
        /// </summary>
        public const string CDP_TEMP_DUMP_FNAME = "TempCDPListFileName";
        public const string CDP_DUMP_FNAME = "CDPListFileName";
        public const string CDP_ACTIVE_FNAME = "CDPActiveFileName";
        public const string FILE_ENUM_ACTIVE_FNAME = "FileEnumActiveFileName";
        public const string CDP_BKSET_FNAME = "CDPBkSetFileName";
        public const string RESTORESETFNAME = "RestoresetFileName";	
        /// <summary>
        /// The value "RemoteMgmtBksetName" abbreviates differently from the field name
        /// REMOTE_MANAGE_DEFAULT_BKPSET, and it has no "Default" part.
        /// </summary>
        public const string REMOTE_MANAGE_DEFAULT_BKPSET = "RemoteMgmtBksetName";
        /// <summary>
        /// "scheduletermfile" and "schedulerestoretermfile" are entirely lowercase, unlike the
        /// mixed-case keys around them. The restore variant inserts "restore" in the middle instead
        /// of appending it.
        /// </summary>
        public const string SCHEDULE_TERM_FILE = "scheduletermfile";
        public const string SCHEDULE_RESTORE_TERM_FILE = "schedulerestoretermfile";
        public const string BACKUP_LOCATION = "BackupLocation";
        /// <summary>
        /// The constant holds only the key text "RemotingServerPort". No numeric port is defined
        /// anywhere in this class.
        /// </summary>
        public const string REMOTING_PORT = "RemotingServerPort";
        public const string PRV_SCH_DATA_FILE = "PrvSchData";
        /// <summary>
        /// The value "OpenFileLaunchStatus" puts the words in a different order from the field name
        /// OPEN_FILE_STATUS_LAUNCH_FILE and drops its final FILE.
        /// </summary>
        public const string OPEN_FILE_STATUS_LAUNCH_FILE = "OpenFileLaunchStatus";
        /// <summary>
        /// ADMIN_VSS_FILE, ADMIN_ADV_FILE and ADMSTATUS hold the short lowercase values "admvss",
        /// "admadv" and "admstatus". Their _DISKIMG variants further down are upper-case keys of
        /// their own and not these values with a suffix.
        /// </summary>
        public const string ADMIN_VSS_FILE = "admvss";
        public const string ADMIN_ADV_FILE = "admadv";
        public const string ADMSTATUS = "admstatus";
        /// <summary>
        /// The value "IBLocalAppPathFName" contains "App", which the field name
        /// IBLOCAL_PATH_FILE_NAME does not, and it shortens the final words to "FName".
        /// </summary>
        public const string IBLOCAL_PATH_FILE_NAME = "IBLocalAppPathFName";
        public const string SERVICE_NAME = "ServiceName";
        public const string SERVICE_DISPLAYNAME = "ServiceDisplayName";
        public const string APPOLDPATH = "AppOldPath";
        #endregion

        #region Tray Resource Variables
        /// <summary>
        /// Every key in this region uses its field name verbatim as its value: all capitals with
        /// the IMG_TRAYMNU_ prefix. For these keys, searching by name and searching by value find
        /// the same text.
        /// </summary>
        public const string IMG_TRAYMNU_UPGRADE = "IMG_TRAYMNU_UPGRADE";
        public const string IMG_TRAYMNU_STARTAPP = "IMG_TRAYMNU_STARTAPP";
        public const string IMG_TRAYMNU_WEB = "IMG_TRAYMNU_WEB";
        public const string IMG_TRAYMNU_VER = "IMG_TRAYMNU_VER";
        public const string IMG_TRAYMNU_PREF = "IMG_TRAYMNU_PREF";
        public const string IMG_TRAYMNU_PROXYSETTINGS = "IMG_TRAYMNU_PROXYSETTINGS";
        public const string IMG_TRAYMNU_STATUS = "IMG_TRAYMNU_STATUS";
        /// <summary>
        /// The CDP entry, like the REMOTEMNG entry below it, comes as two keys with _NOR and _CLK
        /// suffixes. The suffixes are fixed text, and nothing in this class switches between the
        /// two.
        /// </summary>
        public const string IMG_TRAYMNU_CDP_NOR = "IMG_TRAYMNU_CDP_NOR";
        public const string IMG_TRAYMNU_CDP_CLK = "IMG_TRAYMNU_CDP_CLK";
        public const string IMG_TRAYMNU_REMOTEMNG_NOR = "IMG_TRAYMNU_REMOTEMNG_NOR";
        public const string IMG_TRAYMNU_REMOTEMNG_CLK = "IMG_TRAYMNU_REMOTEMNG_CLK";
        public const string IMG_TRAYMNU_LOGS = "IMG_TRAYMNU_LOGS";
        public const string IMG_TRAYMNU_ERRORRPT = "IMG_TRAYMNU_ERRORRPT";
        public const string IMG_TRAYMNU_HELP = "IMG_TRAYMNU_HELP";
        public const string IMG_TRAYMNU_QUIT = "IMG_TRAYMNU_QUIT";
        public const string IMG_TRAYMNU_MNGSCH = "IMG_TRAYMNU_MNGSCH";
        public const string IMG_TRAYMNU_SCH = "IMG_TRAYMNU_SCH";
        /// <summary>
        /// PAUSE/RESUME and DISABLE/ENABLE are separate keys. Adding a new state means adding a
        /// constant, because no key in this class is formed by appending a state name at run time.
        /// </summary>
        public const string IMG_TRAYMNU_PAUSE = "IMG_TRAYMNU_PAUSE";
        public const string IMG_TRAYMNU_RESUME = "IMG_TRAYMNU_RESUME";
        public const string IMG_TRAYMNU_STOP = "IMG_TRAYMNU_STOP";
        public const string IMG_TRAYMNU_DISABLE = "IMG_TRAYMNU_DISABLE";
        public const string IMG_TRAYMNU_ENABLE = "IMG_TRAYMNU_ENABLE";
        public const string IMG_TRAYMNU_REFER = "IMG_TRAYMNU_REFER";
        #endregion

        #region Verified Metadata Support
        /// <summary>
        /// VERMETADATAINI and MAILBOXRIGHTS form a region of their own. Their all-capital values
        /// equal their field names.
        /// </summary>
        public const string VERMETADATAINI = "VERMETADATAINI";
        public const string MAILBOXRIGHTS = "MAILBOXRIGHTS";
        #endregion

        #region Adv. Backpup restore Resource Variables
        /// <summary>
        /// The help keys come in pairs whose values end in "Bkp" or "Rst". For example,
        /// ADV_HELP_SQL_BKP is "AdvHelpSqlBkp" and ADV_HELP_SQL_RST is "AdvHelpSqlRst", so each
        /// value is "AdvHelp", an area fragment and an operation.
        /// </summary>
        public const string ADV_HELP_HOME = "AdvHelpHome";
        public const string ADV_HELP_SQL_BKP = "AdvHelpSqlBkp";
        public const string ADV_HELP_SQL_RST = "AdvHelpSqlRst";
        public const string ADV_HELP_EXCH_BKP = "AdvHelpExchBkp";
        public const string ADV_HELP_EXCH_RST = "AdvHelpExchRst";
        public const string ADV_HELP_BRICK_BKP = "AdvHelpBrickBkp";
        public const string ADV_HELP_BRICK_RST = "AdvHelpBrickRst";
        public const string ADV_HELP_ORA_BKP = "AdvHelpOraBkp";
        public const string ADV_HELP_ORA_RST = "AdvHelpOraRst";
        public const string ADV_HELP_SHP_BKP = "AdvHelpShpBkp";
        public const string ADV_HELP_SHP_RST = "AdvHelpShpRst";
        public const string ADV_HELP_SYS_BKP = "AdvHelpSysBkp";
        public const string ADV_HELP_SYS_RST = "AdvHelpSysRst";
        public const string ADV_HELP_HYPV_BKP = "AdvHelpHypVBkp";
        public const string ADV_HELP_HYPV_RST = "AdvHelpHypVRst";
        public const string ADV_HELP_VMW_BKP = "AdvHelpVmWBkp";
        /// <summary>
        /// This value ends in "VRst" rather than "Rst": "AdvHelpVmWVRst" carries a V that
        /// "AdvHelpVmWBkp" lacks. A value built as "AdvHelp" + "VmW" + "Rst" would therefore not
        /// equal this key.
        /// </summary>
        public const string ADV_HELP_VMW_RST = "AdvHelpVmWVRst";
        public const string ADV_HELP_OFFICE365_BKP = "AdvHelpOffice365Bkp";         
        /// <summary>
        /// The same extra V appears in "AdvHelpOffice365VRst" but not in "AdvHelpOffice365Bkp".
        /// Among the restore keys in this region, only this one and ADV_HELP_VMW_RST have it; the V
        /// in ADV_HELP_HYPV_RST belongs to the area fragment shared with its Bkp partner.
        /// </summary>
        public const string ADV_HELP_OFFICE365_RST = "AdvHelpOffice365VRst";         

        /// <summary>
        /// OFFICE365RIGHTS has a mixed-case value and sits among the help keys, but it does not
        /// follow the AdvHelp pattern. It pairs by name with MAILBOXRIGHTS, which has an
        /// all-capital value.
        /// </summary>
        public const string OFFICE365RIGHTS = "Office365Rights";         

        public const string VMWAREVDDKFILE = "VMwareVDDKFile";
        #endregion

        #region User/Common sys dat files
        /// <summary>
        /// Keys in this region repeat their field names exactly in upper case. Name and value can
        /// therefore be used interchangeably when searching.
        /// </summary>
        public const string IBIDSYSTEMSTATE = "IBIDSYSTEMSTATE";
        public const string IB_ID_SQLBACKUPEXE = "IB_ID_SQLBACKUPEXE";
        public const string IB_ID_SQLDBLISTEXE = "IB_ID_SQLDBLISTEXE";
        public const string IB_ID_SHAREPOINTEXE = "IB_ID_SHAREPOINTEXE";
        /// <summary>
        /// The four EXCHBKP executable keys differ by a token placed before "EXE". Because of that
        /// placement, "IB_ID_EXCHBKPEXE" is not a prefix of "IB_ID_EXCHBKP64EXE" or of the
        /// versioned keys, so both prefix and equality tests keep them apart.
        /// </summary>
        public const string IB_ID_EXCHBKP64EXE = "IB_ID_EXCHBKP64EXE";		// x64 bit 
        public const string IB_ID_EXCHBKP2010EXE = "IB_ID_EXCHBKP2010EXE";
        public const string IB_ID_EXCHBKP2013EXE = "IB_ID_EXCHBKP2013EXE";
        public const string IB_ID_EXCHBKPEXE = "IB_ID_EXCHBKPEXE";
        public const string IB_ID_EXCHBRICKEXE = "IB_ID_EXCHBRICKEXE";
        public const string ELMERA_BRIVEDOR_REGEXE = "ELMERA_BRIVEDOR_REGEXE";
        public const string IB_ID_SYSTEMBKPEXE = "IB_ID_SYSTEMBKPEXE";
        public const string IB_ID_HYPERVBKPEXE = "IB_ID_HYPERVBKPEXE";
        public const string IBIDEXCHBRICKBKSET = "IBIDEXCHBRICKBKSET";
        public const string IBIDEXCHBRICKINI = "IBIDEXCHBRICKINI";
        /// <summary>
        /// IBIDEXCHBRICK's value is a prefix of IBIDEXCHBRICKBKSET, IBIDEXCHBRICKINI,
        /// IBIDEXCHBRICKSTATUSTXT and IBIDEXCHBRICKNOW, so five keys start with the same text. A
        /// StartsWith test on it matches all five.
        /// </summary>
        public const string IBIDEXCHBRICK = "IBIDEXCHBRICK";
        public const string ELMERAIDRIVEEXCHBACKUPSET = "ELMERAIDRIVEEXCHBACKUPSET";
        /// <summary>
        /// IBIDSYSTEMSTATE, at the top of the region, is likewise a prefix of IBIDSYSTEMSTATEBKF,
        /// IBIDSYSTEMSTATEBKSET and IBIDSYSTEMSTATEDATA. IBIDSYSTEMIMAGEDATA is unrelated text.
        /// </summary>
        public const string IBIDSYSTEMSTATEBKF = "IBIDSYSTEMSTATEBKF";
        public const string IBIDSYSTEMSTATEBKSET = "IBIDSYSTEMSTATEBKSET";
        public const string IBIDEXCHANGESERVERBKSET = "IBIDEXCHANGESERVERBKSET";
        public const string IBIDEXCHBRICKSTATUSTXT = "IBIDEXCHBRICKSTATUSTXT";
        public const string IBIDEXCHBRICKNOW = "IBIDEXCHBRICKNOW";
        public const string IBIDSHAREPOINTBKSET = "IBIDSHAREPOINTBKSET";
        /// <summary>
        /// The set part is spelled BKUPSET here but BKSET in IBIDSHAREPOINTBKSET, and
        /// IBIDSHAREPOINTSERVERBKSET inserts SERVER before BKSET. Each value equals its name, so
        /// those spellings are the keys.
        /// </summary>
        public const string IBIDSHAREPOINTBKUPSETINI = "IBIDSHAREPOINTBKUPSETINI";
        public const string IBIDSHAREPOINTSERVERBKSET = "IBIDSHAREPOINTSERVERBKSET";
        public const string IBIDORACLEBACKUP = "IBIDORACLEBACKUP";
        public const string IBIDORACLEBKSET = "IBIDORACLEBKSET";
        public const string IBIDORACLELOG = "IBIDORACLELOG";
        public const string IBIDSQLSERVERBKSET = "IBIDSQLSERVERBKSET";
        public const string IBIDOFFICE365BKSET = "IBIDOFFICE365BKSET";
        /// <summary>
        /// IBIDSQLBACKUP and IBIDSQLSERVERBKSET share only "IBIDSQL". Neither is a prefix of the
        /// other.
        /// </summary>
        public const string IBIDSQLBACKUP = "IBIDSQLBACKUP";
        public const string IBIDOFFICE365BACKUP = "IBIDOFFICE365BACKUP";
        public const string IBIDOFFICE365RESTORE = "IBIDOFFICE365RESTORE";
        public const string IBIDVMWAREBACKUP = "IBIDVMWAREBACKUP";
        public const string IBIDSYSTEMSTATEDATA = "IBIDSYSTEMSTATEDATA";
        public const string IBIDTEMP = "IBIDTEMP";
        public const string IBIDDISKIMGBKSET = "IBIDDISKIMGBKSET";
        public const string IBIDVMWAREBKSET = "IBIDVMWAREBKSET";
        public const string IBIDHYPERVBKSET = "IBIDHYPERVBKSET";
        public const string IBIDHYPERVDATA = "IBIDHYPERVDATA";
        /// <summary>
        /// The data key spells IMAGE in full, while IBIDDISKIMGBKSET abbreviates it to IMG, and
        /// IBID_DISKIMAGEEXE adds an underscore after IBID. These are three separate spellings that
        /// must be copied exactly as written.
        /// </summary>
        public const string IBIDDISKIMAGEDATA = "IBIDDISKIMAGEDATA";
        /// <summary>
        /// Although its name marks it as a variant of ADMIN_ADV_FILE, this key's value is its own
        /// upper-case name, not "admadv" plus a suffix. ADMSTATUS_DISKIMG likewise does not extend
        /// "admstatus".
        /// </summary>
        public const string ADMIN_ADV_FILE_DISKIMG = "ADMIN_ADV_FILE_DISKIMG";
        public const string ADMSTATUS_DISKIMG = "ADMSTATUS_DISKIMG";
        public const string IBID_DISKIMAGEEXE = "IBID_DISKIMAGEEXE";
        public const string UPDATESEARCHBARTEXT = "UpdateSearchBarText"; // [1.13.08.32]

        public const string TITLE = "Title";// [1.5.09.23]
        /// <summary>
        /// VERSION's short value "Version" appears inside FILEVERSION ("FileVersion") and at the
        /// start of VERSIONTEXTDATE ("VersionTextDate"). Only an exact match singles it out.
        /// </summary>
        public const string VERSION = "Version";					    // [1.5.09.23]
        public const string ICON = "Icon";
        /// <summary>
        /// "Logo" is contained in TRAYLOGO's "TrayLogo" and in LOGOCLICKLINK's "LogoClickLink".
        /// ICON's "Icon" is similarly short, so equality rather than substring search identifies
        /// these keys.
        /// </summary>
        public const string LOGO = "Logo";							// [1.5.09.23]
        public const string STRPORTABLE = "StrPortable";				// [1.5.09.23]
        /// <summary>
        /// STRPORTABLE's value "StrPortable" is a prefix of this one, "StrPortablePath".
        /// STRAPPLICATIONDATAPATH is a separate path key with no shared prefix beyond "Str".
        /// </summary>
        public const string STRPORTABLEPATH = "StrPortablePath";		// [1.5.09.23]
        public const string STRAPPLICATIONDATAPATH = "StrApplicationDataPath"; // [1.5.09.23]
        public const string STRPREFWINDOW = "StrPrefWindow";			// [1.5.09.23]
        public const string STRTRAYEXENAME = "StrTrayExeName";          // [1.5.09.23]
        /// <summary>
        /// MAINTABCONTROLTYPE and PREFTABSETCONTROLTYPE both end in "ControlType".
        /// MAINTABCONTROLREMOVEPAGE and PREFTABPAGESREMOVE form a second parallel pair with
        /// different word orders, so the main and preference keys cannot be mapped onto each other
        /// by swapping a prefix.
        /// </summary>
        public const string MAINTABCONTROLTYPE = "MainTabControlType";  // [1.5.09.23]
        public const string MAINTABCONTROLREMOVEPAGE = "MainTabControlRemovePage"; // [1.5.09.23]
        public const string REFRESHTOOLTIPIMAGE = "RefreshTooltipImage"; // [1.5.09.23]
        /// <summary>
        /// As with PICIDRIVEONLINEBACKUPVISIBLE, the value does not repeat the first word of the
        /// field name. The value ends with "OnlineBackupImage", and that value is what callers
        /// pass.
        /// </summary>
        public const string IDRIVEONLINEBACKUPIMAGE = "BriveDorOnlineBackupImage"; // [1.5.09.23]
        public const string VISUALBKP3IMAGE = "VisualBkp3Image"; // [1.5.09.23]
        /// <summary>
        /// The position keys come as Left/Top pairs on a shared stem, for example
        /// "VisualBkp3LocationLeft" and "VisualBkp3LocationTop". The stem's own image key ends in
        /// "Image" instead, and the VisualRest2 and RestoreIcons keys below use the same Left/Top
        /// pairing.
        /// </summary>
        public const string VISUALBKP3LOCATIONLEFT = "VisualBkp3LocationLeft"; // [1.5.09.23]
        public const string VISUALBKP3LOCATIONTOP = "VisualBkp3LocationTop"; // [1.5.09.23]
        public const string VISUALBKP2VISIBLE = "VisualBkp2Visible"; // [1.5.09.23]
        /// <summary>
        /// "VisualRest2" is a prefix of both of its location keys. VISUALBKP2VISIBLE and the
        /// VisualBkp3 keys above differ by the digit, which is literal text.
        /// </summary>
        public const string VISUALREST2 = "VisualRest2"; // [1.5.09.23]
        public const string VISUALREST2LOCATIONLEFT = "VisualRest2LocationLeft"; // [1.5.09.23]
        public const string VISUALREST2LOCATIONTOP = "VisualRest2LocationTop"; // [1.5.09.23]
        public const string TIMERSCHSTATUS = "TimerSchStatus"; // [1.5.09.23]
        /// <summary>
        /// LBLSEARCHPATH's value "LblSearchPath" is a prefix of LBLSEARCHPATHVISIBLE's
        /// "LblSearchPathVisible". Both keys exist, so a prefix test does not separate them.
        /// </summary>
        public const string LBLSEARCHPATH = "LblSearchPath"; // [1.5.09.23]
        public const string RESTOREICONSLOCATIONLEFT = "RestoreIconsLocationLeft"; // [1.5.09.23]
        public const string RESTOREICONSLOCATIONTOP = "RestoreIconsLocationTop"; // [1.5.09.23]
        public const string UPGRADELINK = "UpgradeLink";				// Upgrade Link [1.5.09.23]
        public const string LOGOCLICKLINK = "LogoClickLink";			// Logo Click Link [1.5.09.23]
        public const string STRPREVID = "StrPrevID";					// [1.5.09.23]
        public const string HELPURL = "HelpURL";						// [1.5.09.23]
        public const string HELPBACKUPLINK = "HelpBackupLink";			// [1.5.09.23]
        public const string HELPSEARCHLINK = "HelpSearchLink";			// [1.5.09.23]
        public const string HELPTRASHLINK = "HelpTrashLink";			// [1.5.09.23]
        public const string HELPRESTORELINK = "HelpRestoreLink";		// [1.5.09.23]
        public const string HELPSCHRESTORELINK = "HelpSchRestoreLink";	// [1.5.09.23]
        public const string HELPSCHLINK = "HelpSchLink";				// [1.5.09.23]
        public const string HELPSETTINGSLINK = "HelpSettingsLink";		// [1.5.09.23]
        public const string HELPLOGLINK = "HelpLogLink";				// [1.5.09.23]
        public const string HELPSYNCLINK = "HelpSyncLink";				// [1.5.09.23]
        public const string HELPDEFAULTLINK = "HelpDefaultLink";		// [1.5.09.23]
        /// <summary>
        /// From here on, the help keys drop the "Link" ending used by HELPBACKUPLINK through
        /// HELPDEFAULTLINK, as in "HelpLocalBackup" and "HelpDiskImage". Appending "Link" to these
        /// values yields keys that this class does not define.
        /// </summary>
        public const string HELPLOCALBACKUP = "HelpLocalBackup";		// [1.5.09.23]
        public const string HELPDISKIMAGE = "HelpDiskImage";			// [1.5.09.23]
        public const string HELPDISKIMAGEBKP = "HelpDiskImageBkp";	    // [1.5.09.23]
        public const string HELPDISKIMAGERST = "HelpDiskImageRst";		// [1.5.09.23]
        /// <summary>
        /// "HelpDiskImage" is a prefix of all three keys above and of this one, and
        /// "HelpDiskImageRst" is a prefix of "HelpDiskImageRstHdd". Only equality picks a single
        /// entry from this group.
        /// </summary>
        public const string HELPDISKIMAGERSTHDD = "HelpDiskImageRstHdd";// [1.5.09.23]
        public const string DISKIMAGEHOWTO = "DiskImageHowTo";
        public const string RECOVERHD = "RecoverHD";
        public const string RECOVEROS = "RecoverOS";
        public const string MANAGEDISKSPACE = "ManageDiskSpace";
        /// <summary>
        /// An all-capital value placed among mixed-case help keys. Its position does not change it,
        /// and its name follows the IBID form of the file keys above.
        /// </summary>
        public const string IBIDMACHINEBKSET = "IBIDMACHINEBKSET";
        /// <summary>
        /// HELPSYSBKP ("HelpSysBkp") and ADV_HELP_SYS_BKP ("AdvHelpSysBkp") are different keys
        /// because the latter carries the "Adv" prefix. The same holds for the two Rst keys.
        /// </summary>
        public const string HELPSYSBKP = "HelpSysBkp";					// [1.5.09.23]
        public const string HELPSYSRST = "HelpSysRst";					// [1.5.09.23]
        public const string NODEITEMPATH = "NodeItemPath";				// [1.5.09.23]
        public const string MENUSEARCHOPENCANCEL = "MenuSearchOpenCancel";// [1.5.09.23]

        public const string RESTOREFILEDATAINDEX = "RestoreFileDataIndex"; // [1.5.09.23]

        public const string DOWNLOADLINK = "DownloadLink";
        // ini files name
        public const string IBWINSERVERINI = "IBWINSERVERINI";
        public const string IBWINIDRIVEINI = "IBWINIDRIVEINI";
        /// <summary>
        /// ELMERAIDRIVE is a prefix of ELMERAIDRIVEEXCHBACKUPSET, declared earlier. IBWINIDRIVEINI
        /// and IBWINSERVERINI differ only in their middle word.
        /// </summary>
        public const string ELMERAIDRIVE = "ELMERAIDRIVE";
        public const string IBIDSHAREPOINTITEM = "IBIDSHAREPOINTITEM";

        public const string HOMELINK = "HomeLink";
        #endregion

        #region "Multiple Profile Support"
        /// <summary>
        /// The value "IDLE_EXE" omits the _PAUSE ending of the field name IDLE_EXE_PAUSE.
        /// </summary>
        public const string IDLE_EXE_PAUSE = "IDLE_EXE";		//To pause schedule backup when idle exe used
        public const string ONLINE_APP_EXE = "ONLINEAPPEXE";	//For check and pause incremental schedule backup with force update

        /// <summary>
        /// The value "PREV_ONLINEAPPEXE" is ONLINE_APP_EXE's value "ONLINEAPPEXE" with "PREV_" in
        /// front. The underscores inside the field names do not carry over into the values.
        /// </summary>
        public const string PREV_ONLINE_APP_EXE = "PREV_ONLINEAPPEXE";	//For check and pause incremental schedule backup with slience update to manual update

        #endregion

        #region CBT FAQ Link
        public const string CBTFAQLINK = "CBTFAQLINK";	//CBT FAQ Link
        #endregion

        #region "URL for BriveDorService ACLFile executable downloaded by BriveDorBackground Exe"
        /// <summary>
        /// The values drop the underscores of their field names and keep a lowercase "x64" suffix;
        /// for example, OPEN_EXE_2003_x64 is "OPENEXE2003x64". Each plain key is a prefix of its
        /// x64 partner.
        /// </summary>
        public const string OPEN_EXE_2003 = "OPENEXE2003";
        public const string OPEN_EXE_2003_x64 = "OPENEXE2003x64";
        public const string OPEN_EXE_VISTA = "OPENEXEVISTA";
        public const string OPEN_EXE_VISTA_x64 = "OPENEXEVISTAx64";
        public const string OPEN_EXE_XP = "OPENEXEXP";
        public const string OPEN_EXE_XP_x64 = "OPENEXEXPx64";
        public const string OPEN_EXE_WIN8 = "OPENEXEWIN8";
        public const string OPEN_EXE_WIN8_x64 = "OPENEXEWIN8x64";
        #endregion

        #region "SSL links"
        /// <summary>
        /// The four SSL keys join "SSL" and a three-letter code with no separator, so SSL_INT
        /// becomes "SSLINT". The codes are kept exactly as written and are not expanded anywhere in
        /// this class.
        /// </summary>
        public const string SSL_INT = "SSLINT";
        public const string SSL_RST = "SSLRST";
        public const string SSL_SCH = "SSLSCH";
        public const string SSL_LOG = "SSLLOG";
        #endregion

        #region "System Image Security: Case 1440: Summary:Protect System Image for Different Profile Issue"
        /// <summary>
        /// This key is distinct from IBIDSYSTEMSTATEDATA and IBIDDISKIMAGEDATA despite the shared
        /// "DATA" ending. Its region wraps this single key.
        /// </summary>
        public const string IBIDSYSTEMIMAGEDATA = "IBIDSYSTEMIMAGEDATA";
        #endregion

        #region Keys for string resource file
        #region Context message Keys
        #region Common messages		
        /// <summary>
        /// From here on, most values are upper-case keys equal to their field names. The trailing
        /// comments give wording, but each constant holds only the key and never the wording
        /// itself.
        /// </summary>
        public const string MSG_WEEKDAYS = "MSG_WEEKDAYS";
        public const string MSG_DLYSCH = "MSG_DLYSCH";
                               //WEEKDAYS Monday-Friday
        public const string BACKUPTYPE_ONLINE = "BACKUPTYPE_ONLINE"; //Online backup
        /// <summary>
        /// BACKUPTYPE_BACKUP and BACKUPTYPE_LOCAL are two distinct keys even though both trailing
        /// comments mention local backup. The value, not the comment, decides which key a caller
        /// passes.
        /// </summary>
        public const string BACKUPTYPE_BACKUP = "BACKUPTYPE_BACKUP"; //Local backup
        public const string BACKUPTYPE_NETWORK = "BACKUPTYPE_NETWORK"; //Network backup
        public const string BACKUPTYPE_LOCAL = "BACKUPTYPE_LOCAL"; //Local mount backup
        public const string MSG_START_BKP_IMDLY = "MSG_START_BKP_IMDLY"; //Your next scheduled event: Backup will start immediately
        public const string SCH_COLUMN_HEADER_NEXTTRANSFER = "SCH_COLUMN_HEADER_NEXTTRANSFER";
        public const string SCH_COLUMN_HEADER_STATUS = "SCH_COLUMN_HEADER_STATUS";
        public const string SCH_COLUMN_HEADER_USRNAME = "SCH_COLUMN_HEADER_USRNAME";
        public const string SCH_COLUMN_HEADER_BKPRESTORESET = "SCH_COLUMN_HEADER_BKPRESTORESET";
        /// <summary>
        /// SCH_COLUMN_HEADER_BKPSET is not a prefix of SCH_COLUMN_HEADER_BKPRESTORESET. After
        /// "BKP", one continues with "SET" and the other with "RESTORESET".
        /// </summary>
        public const string SCH_COLUMN_HEADER_BKPSET = "SCH_COLUMN_HEADER_BKPSET";
        public const string LBL_SCH_HEADER = "LBL_SCH_HEADER";
        public const string LBL_BKP_STARTTIME = "LBL_BKP_STARTTIME";
        /// <summary>
        /// LBL_SCH_HEADER is a prefix of LBL_SCH_HEADER_RESTORE. LBL_BKP_STARTTIME has a restore
        /// counterpart in MSG_REST_STARTTIME, which uses a different prefix.
        /// </summary>
        public const string LBL_SCH_HEADER_RESTORE = "LBL_SCH_HEADER_RESTORE";
        public const string LBL_SCH_MISSED_JOB_CAPTION = "LBL_SCH_MISSED_JOB_CAPTION"; // [3.20.08.3]
                                                                        //For next scheduled time
        public const string LV_OPERATION = "LV_OPERATION";
        /// <summary>
        /// LV_OPERATION, LV_DTTIME, LV_DURATION and LV_FILES have unprefixed twins OPERATION,
        /// DTTIME, DURATION and FILES in the log region below. The LV_ prefix makes them different
        /// strings, so the two sets never compare equal.
        /// </summary>
        public const string LV_DTTIME = "LV_DTTIME";
        public const string LV_DURATION = "LV_DURATION";
        public const string LV_FILES = "LV_FILES";
        public const string LV_STATUS = "LV_STATUS";
        /// <summary>
        /// The four LV_FILTER keys carry no numeric period: "LV_FILTER_ONE_WEEK" is plain text. No
        /// day count can be read from these constants.
        /// </summary>
        public const string LV_FILTER_ONE_WEEK = "LV_FILTER_ONE_WEEK";
        public const string LV_FILTER_TWO_WEEKS = "LV_FILTER_TWO_WEEKS";
        public const string LV_FILTER_ONE_MONTH = "LV_FILTER_ONE_MONTH";
        public const string LV_FILTER_BEGINNINF_OF_TIME = "LV_FILTER_BEGINNINF_OF_TIME";
        // Main screen
        public const string LBL_MAINUI_VERSION = "LBL_MAINUI_VERSION";
        public const string LBL_MAINUI_APP_CONFIGURED_TO_BACKUP = "LBL_MAINUI_APP_CONFIGURED_TO_BACKUP";
        public const string LBL_MAINUI_APP_FILES_SIZE = "LBL_MAINUI_APP_FILES_SIZE";
        /// <summary>
        /// LBL_MAINUI_APP_FILES_SIZE is a prefix of this key. LBL_MAINUI_APP_CONFIGURED_TO_BACKUP
        /// and MSG_APPCONFIGUREDTOBACKUP are separate keys that differ in prefix and underscores.
        /// </summary>
        public const string LBL_MAINUI_APP_FILES_SIZE_LOADING = "LBL_MAINUI_APP_FILES_SIZE_LOADING";
        #region MainUI Treeview headers
        public const string MAINUI_LOCALTV_COLUMN_NAME = "MAINUI_LOCALTV_COLUMN_NAME";
        public const string MAINUI_LOCALTV_COLUMN_SIZE = "MAINUI_LOCALTV_COLUMN_SIZE";
        public const string MAINUI_LOCALTV_COLUMN_SELECTEDFILESFORBKP = "MAINUI_LOCALTV_COLUMN_SELECTEDFILESFORBKP";
        public const string MAINUI_LOCALTV_COLUMN_DATEMODIFIED = "MAINUI_LOCALTV_COLUMN_DATEMODIFIED";
        public const string MAINUI_LOCALTV_COLUMN_VERSION = "MAINUI_LOCALTV_COLUMN_VERSION";
        /// <summary>
        /// These three keys use "BCKUPSET", while other keys in the class write "BKPSET" or
        /// "BACKUPSET". The spelling inside the value is what counts.
        /// </summary>
        public const string MAINUI_BCKUPSET_HEADER_NAME = "MAINUI_BCKUPSET_HEADER_NAME";
        public const string MAINUI_BCKUPSET_HEADER_SIZE = "MAINUI_BCKUPSET_HEADER_SIZE";
        public const string MAINUI_BCKUPSET_HEADER_DATEMODIFIED = "MAINUI_BCKUPSET_HEADER_DATEMODIFIED";
        public const string MAINUI_RESTORESET_HEADER_NAME = "MAINUI_RESTORESET_HEADER_NAME";
        public const string MAINUI_TRASHSET_HEADER_NAME = "MAINUI_TRASHSET_HEADER_NAME";
        #endregion //MainUI Treeview headers
        public const string LBL_MAINUI_SELECT_FILES_FOR_BKP = "LBL_MAINUI_SELECT_FILES_FOR_BKP";
        public const string LBL_MAINUI_NEXT_SCH_EVENT = "LBL_MAINUI_NEXT_SCH_EVENT";
        public const string LBL_MAINUI_SCH_BKP_STAT_DISABLED = "LBL_MAINUI_SCH_BKP_STAT_DISABLED";
        public const string LBL_MAINUI_SCH_BKPSET_EMPTY = "LBL_MAINUI_SCH_BKPSET_EMPTY";
        public const string LBL_MAINUI_SCH_BKP_STAT_NO_EVENT = "LBL_MAINUI_SCH_BKP_STAT_NO_EVENT";
        public const string LBL_MAINUI_SCH_BKP_STAT_IMDTE = "LBL_MAINUI_SCH_BKP_STAT_IMDTE";
        public const string LBL_MAINUI_SEARCHPORTABLE = "LBL_MAINUI_SEARCHPORTABLE";
        /// <summary>
        /// LBL_MAINUI_SEARCHACCOUNT and SEARCHACCOUNT, declared further down, end with the same
        /// text but are separate keys. An EndsWith("SEARCHACCOUNT") test matches both.
        /// </summary>
        public const string LBL_MAINUI_SEARCHACCOUNT = "LBL_MAINUI_SEARCHACCOUNT";
        public const string LBL_MAINUI_RST_HEADER = "LBL_MAINUI_RST_HEADER";
        #region Sync Screen
        public const string LBL_MAINUI_SYNC_HEADER = "LBL_MAINUI_SYNC_HEADER"; //Online Sync
        /// <summary>
        /// The ACT, DIS and EN title keys here, each numbered 1 and 2, have counterparts under
        /// MSG_ID_SYNC_ in the sync progress region. The prefixes differ, so the two groups never
        /// share a key.
        /// </summary>
        public const string LBL_MAINUI_SYNC_ACT_TITLE1 = "LBL_MAINUI_SYNC_ACT_TITLE1";
        public const string LBL_MAINUI_SYNC_ACT_TITLE2 = "LBL_MAINUI_SYNC_ACT_TITLE2";
        public const string LBL_MAINUI_SYNC_ACTIVATE = "LBL_MAINUI_SYNC_ACTIVATE";
        public const string LBL_MAINUI_SYNC_DIS_TITLE1 = "LBL_MAINUI_SYNC_DIS_TITLE1";
        public const string LBL_MAINUI_SYNC_DIS_TITLE2 = "LBL_MAINUI_SYNC_DIS_TITLE2";
        public const string LBL_MAINUI_SYNC_EN_TITLE1 = "LBL_MAINUI_SYNC_EN_TITLE1";
        public const string LBL_MAINUI_SYNC_EN_TITLE2 = "LBL_MAINUI_SYNC_EN_TITLE2";
        #endregion //Sync Screen
        public const string LBL_MAINUI_LOCALBKP_HEADER = "LBL_MAINUI_LOCALBKP_HEADER"; //Local backup
        public const string LBL_MAINUI_LOCAL_BKP_ADD_BKSET = "LBL_MAINUI_LOCAL_BKP_ADD_BKSET";
        /// <summary>
        /// LBL_MAINUI_LOCAL_BKP_CHANGE_BKSET and MSG_CHANGE_BKSET carry the same trailing
        /// description but are different keys, as are LBL_MAINUI_LOCAL_BKP_ADD_BKSET and
        /// MSG_ADD_BKSET.
        /// </summary>
        public const string LBL_MAINUI_LOCAL_BKP_CHANGE_BKSET = "LBL_MAINUI_LOCAL_BKP_CHANGE_BKSET"; //Change Backup Set
                                                                                 // Adv backup and Restore screen
        #region SQL Backup
        public const string MSG_ADVBKP_SQL_PNL_MSG1 = "MSG_ADVBKP_SQL_PNL_MSG1";
        /// <summary>
        /// Each advanced-backup panel gets MSG1, MSG2 and HEADER keys, with the area name in the
        /// middle. The panel keys near the end of the class, such as SQL_PNL_MSG1, use the same
        /// numbering without the MSG_ADVBKP_ prefix, and the two sets are different strings.
        /// </summary>
        public const string MSG_ADVBKP_SQL_PNL_MSG2 = "MSG_ADVBKP_SQL_PNL_MSG2";
        public const string MSG_ADVBKP_SQL_PNL_HEADER = "MSG_ADVBKP_SQL_PNL_HEADER";
        #endregion //SQL Backup
        #region Exchange Backup
        public const string MSG_ADVBKP_EXCH_PNL_MSG1 = "MSG_ADVBKP_EXCH_PNL_MSG1";
        public const string MSG_ADVBKP_EXCH_PNL_MSG2 = "MSG_ADVBKP_EXCH_PNL_MSG2";
        public const string MSG_ADVBKP_EXCH_PNL_HEADER = "MSG_ADVBKP_EXCH_PNL_HEADER";
        #endregion //Exchange Backup
        #region Share Point Backup
        public const string MSG_ADVBKP_SHAREPOINT_PNL_MSG1 = "MSG_ADVBKP_SHAREPOINT_PNL_MSG1";
        public const string MSG_ADVBKP_SHAREPOINT_PNL_MSG2 = "MSG_ADVBKP_SHAREPOINT_PNL_MSG2";
        public const string MSG_ADVBKP_SHAREPOINT_PNL_HEADER = "MSG_ADVBKP_SHAREPOINT_PNL_HEADER";
        #endregion //Share Point Backup
        #region Sys State
        /// <summary>
        /// Unlike the other panel groups, this one has a single MSG without a digit, so no
        /// "MSG_ADVBKP_SYSSTATE_PNL_MSG1" is defined. SYS_PNL_MSG in the panel messages region uses
        /// the same single-message form.
        /// </summary>
        public const string MSG_ADVBKP_SYSSTATE_PNL_MSG = "MSG_ADVBKP_SYSSTATE_PNL_MSG";
        public const string MSG_ADVBKP_SYSSTATE_PNL_HEADER = "MSG_ADVBKP_SYSSTATE_PNL_HEADER";
        #endregion //Sys State
        #region Hyper V Backup
        public const string MSG_ADVBKP_HYPERV_PNL_MSG1 = "MSG_ADVBKP_HYPERV_PNL_MSG1";
        public const string MSG_ADVBKP_HYPERV_PNL_MSG2 = "MSG_ADVBKP_HYPERV_PNL_MSG2";
        public const string MSG_ADVBKP_HYPERV_PNL_HEADER = "MSG_ADVBKP_HYPERV_PNL_HEADER";
        #endregion //Hyper V Backup
        #region Brick level Backup
        public const string MSG_ADVBKP_BRICK_PNL_MSG1 = "MSG_ADVBKP_BRICK_PNL_MSG1";
        public const string MSG_ADVBKP_BRICK_PNL_MSG2 = "MSG_ADVBKP_BRICK_PNL_MSG2";
        public const string MSG_ADVBKP_BRICK_PNL_HEADER = "MSG_ADVBKP_BRICK_PNL_HEADER";
        #endregion //Brick level Backup
        #region Oracle Backup
        public const string MSG_ADVBKP_ORACLE_PNL_MSG1 = "MSG_ADVBKP_ORACLE_PNL_MSG1";
        public const string MSG_ADVBKP_ORACLE_PNL_MSG2 = "MSG_ADVBKP_ORACLE_PNL_MSG2";
        public const string MSG_ADVBKP_ORACLE_PNL_HEADER = "MSG_ADVBKP_ORACLE_PNL_HEADER";
        #endregion //Oracle Backup
                                 // Search/share window
                                 // Tooltips
        public const string TT_AUTOPAUSECHECKBANDWIDTH = "TT_AUTOPAUSECHECKBANDWIDTH";
        /// <summary>
        /// Tooltip keys start with "TT_" in both name and value. A key reused elsewhere under a
        /// different prefix, such as MSG_BROWSE alongside TT_BROWSE, is a separate string.
        /// </summary>
        public const string TT_CPU_THROTTLE = "TT_CPU_THROTTLE";
        public const string TT_BWTHROTTLE = "TT_BWTHROTTLE";
        public const string TT_ENABLEMANUALSETTINGS = "TT_ENABLEMANUALSETTINGS";
        public const string TT_AUTOIESETTINGS = "TT_AUTOIESETTINGS";
        public const string TT_ENABLEPROXYAUTHENTICATION = "TT_ENABLEPROXYAUTHENTICATION";
        public const string TT_OPTIONAUTOSYNC = "TT_OPTIONAUTOSYNC";
        public const string TT_UNCAUTHENTICATION = "TT_UNCAUTHENTICATION";
        public const string TT_CDP = "TT_CDP"; //Enable Real Time Updates
        public const string TT_CDP_DEDUP = "TT_CDP_DEDUP"; //Show directory as single file on trash
        public const string TT_VSSFOROPENFILES = "TT_VSSFOROPENFILES"; //Open file backup
        public const string TT_VSSTEMPPATH = "TT_VSSTEMPPATH"; //Browse Button
        public const string TT_MPCNAME = "TT_MPCNAME"; //Change MPC Name
        public const string TT_MPCNAME_PORTABLE = "TT_MPCNAME_PORTABLE"; //Change Device Name
        public const string TT_7DAYSALERT = "TT_7DAYSALERT"; //Do not show 7 day backup alert
        public const string TT_BACKUPHIDDEN = "TT_BACKUPHIDDEN";
        public const string TT_AUTOSHUTDOWN = "TT_AUTOSHUTDOWN";
        public const string TT_MAPDRIVEHELP = "TT_MAPDRIVEHELP";
        public const string TT_PROXY = "TT_PROXY";
        public const string TT_BANDWIDTH = "TT_BANDWIDTH";
        public const string TT_EXCLUDEHELP = "TT_EXCLUDEHELP"; //Exclude from Backup Help
        public const string TT_VERSIONHELP = "TT_VERSIONHELP";
        public const string TT_RESTOREHELP = "TT_RESTOREHELP"; //[1.26.09.3]
        /// <summary>
        /// The _IB and _ID suffixes distinguish sibling keys. TT_SLEEPMODEHELP2_ID places its digit
        /// before the suffix, so it is not TT_SLEEPMODEHELP_ID with a digit appended.
        /// </summary>
        public const string TT_SLEEPMODEHELP_IB = "TT_SLEEPMODEHELP_IB";
        public const string TT_SLEEPMODEHELP_ID = "TT_SLEEPMODEHELP_ID";
        public const string TT_SLEEPMODEHELP2_ID = "TT_SLEEPMODEHELP2_ID";
        public const string TT_STOPSCH = "TT_STOPSCH";
        public const string TT_SWITCHPROFILE = "TT_SWITCHPROFILE";
        public const string TT_REMEMBER = "TT_REMEMBER";
        /// <summary>
        /// TT_MULTIPROFILE_ID and TT_MULTIPROFILE_IB, declared a few keys apart, form another
        /// _ID/_IB pair. Their shared stem is not a key of its own.
        /// </summary>
        public const string TT_MULTIPROFILE_ID = "TT_MULTIPROFILE_ID";
        public const string TT_AUTO_UPDATE = "TT_AUTO_UPDATE";
        public const string TT_NETWORK_OPTIMISE = "TT_NETWORK_OPTIMISE";
        public const string TT_MULTIPROFILE_IB = "TT_MULTIPROFILE_IB";
        public const string TT_WIFI_TEMP_PATH = "TT_WIFI_TEMP_PATH";
        public const string TT_MINTOTRAY = "TT_MINTOTRAY";
        public const string TT_CHECKLATEST = "TT_CHECKLATEST"; //Check for latest version
        /// <summary>
        /// TT_RESUMESCHBACKUP and TT_PAUSESCHBACKUP differ from TT_RESUMEBACKUP and TT_PAUSEBACKUP,
        /// declared further down, only by "SCH". The two pairs are separate keys.
        /// </summary>
        public const string TT_RESUMESCHBACKUP = "TT_RESUMESCHBACKUP"; //Resume
        public const string TT_PAUSESCHBACKUP = "TT_PAUSESCHBACKUP"; //Pause
        public const string TT_HIDEPROGRESS = "TT_HIDEPROGRESS"; //Hide progress
        public const string TT_STOPSCHBACKUP = "TT_STOPSCHBACKUP"; //Stop backup
        public const string TT_SELECTOPTIONS = "TT_SELECTOPTIONS"; //Select options button
        public const string TT_CLOSESCREEN = "TT_CLOSESCREEN";
        public const string TT_SYNC_SELECTIVE_SYNC = "TT_SYNC_SELECTIVE_SYNC";
        public const string TT_EDIT_FOLDER_NAME = "TT_EDIT_FOLDER_NAME";
        public const string TT_SYSTEM_STATE = "TT_SYSTEM_STATE"; //System State
        public const string TT_SCHEDULE_BKP_UNDERWAY = "TT_SCHEDULE_BKP_UNDERWAY";
        public const string TT_CLOSE = "TT_CLOSE"; //Close
        public const string TT_TRASH = "TT_TRASH"; //Move To Trash
        public const string TT_SHARE = "TT_SHARE";
        public const string TT_DELETE = "TT_DELETE";
        public const string TT_RETRIEVE = "TT_RETRIEVE";
        public const string TT_RESTOREDELFILES = "TT_RESTOREDELFILES"; //Restore deleted files
        public const string TT_DELETETRASHPERMENTLY = "TT_DELETETRASHPERMENTLY"; //Delete from trash permanently
        public const string TT_MOVETRASHBACK = "TT_MOVETRASHBACK"; //Move back to storage
        public const string TT_SHAREFILES = "TT_SHAREFILES"; //Share files
        public const string TT_DELETEFILES = "TT_DELETEFILES"; //Delete files
        public const string TT_RESTOREFILES = "TT_RESTOREFILES"; //Restore files
        /// <summary>
        /// TT_ARCHIVECLEAN is a prefix of TT_ARCHIVECLEAN_SEL on the next line, so a StartsWith
        /// test cannot tell the all-items key from the selected-items key.
        /// </summary>
        public const string TT_ARCHIVECLEAN = "TT_ARCHIVECLEAN"; //Delete All Archive
        public const string TT_ARCHIVECLEAN_SEL = "TT_ARCHIVECLEAN_SEL"; //Delte selected Archive
        public const string TT_BROWSE = "TT_BROWSE"; //Browse
        public const string TT_STOPRESTORE = "TT_STOPRESTORE"; //Restore stop
        public const string TT_STOPBACKUP = "TT_STOPBACKUP"; //Backup stop
        public const string TT_RESUMEBACKUP = "TT_RESUMEBACKUP"; //Resume backup
        public const string TT_PAUSEBACKUP = "TT_PAUSEBACKUP"; //Pause backup
        public const string TT_SHOWPROGRESS = "TT_SHOWPROGRESS"; //show progress
        public const string TT_UPGRADEHIGHSTORAGE = "TT_UPGRADEHIGHSTORAGE"; //Upgrade to higher storage
        public const string TT_RESTOREWINDOW = "TT_RESTOREWINDOW";
        public const string TT_MAXIMIZE = "TT_MAXIMIZE";
        public const string TT_MINIMIZE = "TT_MINIMIZE";
        public const string TT_SCHEDULEBACKUPPROGRESS = "TT_SCHEDULEBACKUPPROGRESS"; //Schedule Backup Progress
        public const string TT_SCHEDULERESTOREPROGRESS = "TT_SCHEDULERESTOREPROGRESS"; //Schedule Restore Progress
        public const string TT_TOTSTORAGESPACEUSED = "TT_TOTSTORAGESPACEUSED";
        public const string TT_BACK = "TT_BACK"; //Back
        public const string TT_REGULATEBANDWIDTH = "TT_REGULATEBANDWIDTH"; //Regulate Bandwidth
        public const string TT_AUTOPAUSE = "TT_AUTOPAUSE"; //Auto pause when. . .
        public const string TT_CHANGEFOLDERNAME = "TT_CHANGEFOLDERNAME";
        /// <summary>
        /// TT_STARTSCLEANUP, TT_STOPSCLEANUP and TT_PERIODICCLEANUP sit beside the MSG_CLEANUPNOW
        /// and MSG_PERIODICCLEANUP keys further down. TT_PERIODICCLEANUP and MSG_PERIODICCLEANUP
        /// end with the same text but are distinct keys.
        /// </summary>
        public const string TT_STARTSCLEANUP = "TT_STARTSCLEANUP";
        public const string TT_STOPSCLEANUP = "TT_STOPSCLEANUP";
        public const string TT_PERIODICCLEANUP = "TT_PERIODICCLEANUP";
        public const string TT_SYNC = "TT_SYNC";
        public const string TT_SHAREPOINTSERVER = "TT_SHAREPOINTSERVER";
        public const string TT_ORACLESERVER = "TT_ORACLESERVER";
        public const string TT_EXCHANGESERVER = "TT_EXCHANGESERVER";
        /// <summary>
        /// These help texts use the MSG_ prefix with a _HELP suffix rather than TT_, even though
        /// they sit among the tooltip keys. The prefix is part of the value, so a key formed with
        /// TT_ would not match them.
        /// </summary>
        public const string MSG_BKPSTARTTIME_HELP = "MSG_BKPSTARTTIME_HELP";
        public const string MSG_DAILYSCH_HELP = "MSG_DAILYSCH_HELP";
        public const string MSG_SELDAY_HELP = "MSG_SELDAY_HELP";
        public const string MSG_CUTOFFTIME_HELP = "MSG_CUTOFFTIME_HELP";
        public const string MSG_NOTIFYONDESK_HELP = "MSG_NOTIFYONDESK_HELP";
        public const string MSG_LOCKICON_HELP = "MSG_LOCKICON_HELP";
        public const string MSG_EMAILNOTIFY_HELP = "MSG_EMAILNOTIFY_HELP";
        public const string MSG_HELP_BROWSE_LOCAL = "MSG_HELP_BROWSE_LOCAL";

        public const string MSG_ADV_ONLINE_BKP = "MSG_ADV_ONLINE_BKP";
        public const string MSG_ADV_LOCAL_BKP = "MSG_ADV_LOCAL_BKP";

        public const string SQL_REFRESH = "SQL_REFRESH";

        /// <summary>
        /// MSG_ONLINE_HELP and MSG_ONLINE_HLP, declared much later, differ only in "HELP" versus
        /// "HLP". Both are defined, so the two spellings are two keys.
        /// </summary>
        public const string MSG_ONLINE_HELP = "MSG_ONLINE_HELP";
        //Refresh drives List help message
        public const string MSG_REFRESH_DRIVES_LIST = "MSG_REFRESH_DRIVES_LIST";
        /// <summary>
        /// MSG_CAL_QUOTA, MSG_CALC_QUOTA and MSG_CALC_QUOTA_UNDERWAY are three keys.
        /// "MSG_CALC_QUOTA" is a prefix of the UNDERWAY key, while "MSG_CAL_QUOTA" is a prefix of
        /// neither.
        /// </summary>
        public const string MSG_CAL_QUOTA = "MSG_CAL_QUOTA";
        public const string MSG_CALC_QUOTA_UNDERWAY = "MSG_CALC_QUOTA_UNDERWAY";
        public const string MSG_SELECTIVE_SYNC = "MSG_SELECTIVE_SYNC";
        public const string MSG_ID_SYNC_PAUSE = "MSG_ID_SYNC_PAUSE";
        public const string MSG_ID_SYNC_RESUME = "MSG_ID_SYNC_RESUME";
        /// <summary>
        /// MSG_ID_SEL_SYNC_HELP and MSG_ID_SYNC_HELP differ by "SEL_". MSG_SELECTIVE_SYNC and
        /// TT_SYNC_SELECTIVE_SYNC are further keys with similar wording.
        /// </summary>
        public const string MSG_ID_SEL_SYNC_HELP = "MSG_ID_SEL_SYNC_HELP";
        public const string MSG_CLEANUPNOW = "MSG_CLEANUPNOW";
        public const string MSG_PERIODICCLEANUP = "MSG_PERIODICCLEANUP";
        public const string MSG_CLEANUPPERCENTAGE = "MSG_CLEANUPPERCENTAGE";
        public const string MSG_CLEANUPDAYS = "MSG_CLEANUPDAYS";
        public const string MSG_ID_SYNC_HELP = "MSG_ID_SYNC_HELP";
        public const string MSG_BROWSE = "MSG_BROWSE";
        public const string MSG_SYNC_QUOTA_HELP = "MSG_SYNC_QUOTA_HELP";
        public const string MSG_CHANGE_SYNC_FOLDER = "MSG_CHANGE_SYNC_FOLDER";
        public const string MSG_VIEW_SYNC_FOLDER = "MSG_VIEW_SYNC_FOLDER";
        public const string MSG_HELP_TOOLTIP_TITLE = "MSG_HELP_TOOLTIP_TITLE";
        public const string MSG_EXCH_CLUSTER_HELP = "MSG_EXCH_CLUSTER_HELP";
        //[1.13.08.2]
        public const string SEARCHACCOUNT = "SEARCHACCOUNT";
        public const string SEARCHPORTABLE = "SEARCHPORTABLE";
        public const string ACCOUNTSEARCH = "ACCOUNTSEARCH";
        public const string DEVICESEARCH = "DEVICESEARCH";
        public const string ACCOUNTLOCATION = "ACCOUNTLOCATION";
        public const string DEVICELOCATION = "DEVICELOCATION";
        /// <summary>
        /// LOCATION is a suffix of ACCOUNTLOCATION, DEVICELOCATION and SEARCHLOCATION, and
        /// SEARCHACCOUNT and ACCOUNTSEARCH hold the same words in opposite order. Only exact
        /// matching keeps these eight keys apart.
        /// </summary>
        public const string LOCATION = "LOCATION";
        public const string SEARCHLOCATION = "SEARCHLOCATION";
        //Reindex Help Message
        public const string MSG_REINDEXINGUNDERWAY = "MSG_REINDEXINGUNDERWAY";
        //Stop Reindex
        public const string MSG_STOPREINDEXING = "MSG_STOPREINDEXING";
        //Stop Button of Archive
        public const string MSG_STOPBACKUPRESTORE = "MSG_STOPBACKUPRESTORE";
        //Stop Button of Archive/Trash
        public const string MSG_STOPDELETE = "MSG_STOPDELETE";
        //Stop event in Putback
        public const string MSG_STOPPUTBACK = "MSG_STOPPUTBACK";
        //On Stop
        public const string MSG_STOPSEARCH = "MSG_STOPSEARCH";
        //Can't select the node when restore in progress
        public const string MSG_CANTSELECTNODE = "MSG_CANTSELECTNODE";
        public const string MSG_RESTOREINSTANCE = "MSG_RESTOREINSTANCE";
        public const string MSG_SELECTAUTOBKP = "MSG_SELECTAUTOBKP";
        //Private encryption key field error
        public const string MSG_PRIVATEKEY = "MSG_PRIVATEKEY";
        /// <summary>
        /// MSG_ENCON_SHARE shares no prefix with the encryption-key keys further down, which spell
        /// out ENCRYPTIONKEY or use ENCKEY.
        /// </summary>
        public const string MSG_ENCON_SHARE = "MSG_ENCON_SHARE";
        //Message to be displayed while deleting a bkpset
        public const string MSG_DELETEBKPSET = "MSG_DELETEBKPSET";
        //Update backup set success msg.
        public const string MSG_UPDBCKPSET = "MSG_UPDBCKPSET";
        public const string MSG_FULL_BKPSETDEL = "MSG_FULL_BKPSETDEL";
        //Message to be displayed while deleting a restoreset
        public const string MSG_DELETERSTSET = "MSG_DELETERSTSET";
        /// <summary>
        /// The restore-set keys spell the set differently: MSG_DELETERSTSET uses RSTSET and
        /// MSG_FULL_RESSETDEL uses RESSET. Neither value can be formed from the other's spelling.
        /// </summary>
        public const string MSG_FULL_RESSETDEL = "MSG_FULL_RESSETDEL";
        /// <summary>
        /// MSG_BKPUNDERWAY and MSG_BACKUP_UNDERWAY are distinct keys, as are MSG_RSTUNDERWAY and
        /// MSG_REST_UNDERWAY. Each pair differs only in abbreviation and underscores.
        /// </summary>
        public const string MSG_BKPUNDERWAY = "MSG_BKPUNDERWAY"; //Backup underway !
        public const string MSG_RSTUNDERWAY = "MSG_RSTUNDERWAY"; //Restore underway !
        public const string MSG_BKPSETEMPTY = "MSG_BKPSETEMPTY";
        public const string MSG_CANTSELECTPDRIVELOCATION = "MSG_CANTSELECTPDRIVELOCATION";
        public const string MSG_SELECTEDFORLOCALBKP = "MSG_SELECTEDFORLOCALBKP"; //[1.13.08.6] private message
        public const string MSG_WIFI_BKP_WARNING = "MSG_WIFI_BKP_WARNING"; 
        /// <summary>
        /// MSG_SELECTEDFORLOCALBKP is a prefix of this key, so the warning key is also found by any
        /// prefix test aimed at the plain one.
        /// </summary>
        public const string MSG_SELECTEDFORLOCALBKP_WARNING = "MSG_SELECTEDFORLOCALBKP_WARNING"; //[1.13.08.6] private message
        public const string MSG_SELECTEDFORRESTORE = "MSG_SELECTEDFORRESTORE"; //[5.6.08.1] private message
        public const string MSG_SELECTLOCALBKPDRIVE = "MSG_SELECTLOCALBKPDRIVE"; //[1.13.08.34]
        public const string MSG_CHANGELOCALBKPLOCATION = "MSG_CHANGELOCALBKPLOCATION"; //[1.13.08.34]
        public const string MSG_PERMISSONDENIED = "MSG_PERMISSONDENIED"; //[7.7.08.3]
        public const string MSG_ARRANGEANDVERIFYPDATA = "MSG_ARRANGEANDVERIFYPDATA";
        public const string MSG_UPGRADEACCOUNT = "MSG_UPGRADEACCOUNT";
        public const string MSG_NOFILESSELECTEDFORBKP = "MSG_NOFILESSELECTEDFORBKP";
        public const string MSG_CONTINUEBKP = "MSG_CONTINUEBKP";
        /// <summary>
        /// MSG_APPCONFIGURED on the next line is a prefix of this key.
        /// LBL_MAINUI_APP_CONFIGURED_TO_BACKUP spells the same words with underscores and is a
        /// third key.
        /// </summary>
        public const string MSG_APPCONFIGUREDTOBACKUP = "MSG_APPCONFIGUREDTOBACKUP";
        public const string MSG_APPCONFIGURED = "MSG_APPCONFIGURED";
        public const string MSG_BACKUPPATH = "MSG_BACKUPPATH";
        public const string MSG_SCHSTATUS = "MSG_SCHSTATUS";
        public const string MSG_FOLDERNAMECHAR = "MSG_FOLDERNAMECHAR";
        public const string MSG_FOLDERCANTCREATE = "MSG_FOLDERCANTCREATE";
        public const string MSG_KNOWMORE = "MSG_KNOWMORE";
        public const string MSG_BKPS_EMPTY_NAME = "MSG_BKPS_EMPTY_NAME"; //Please enter backupset name
        public const string MSG_BKPS_INAVLID_NAME = "MSG_BKPS_INAVLID_NAME"; //Invalid backup set name
        public const string MSG_BKPS_DUPLICATE_NAME = "MSG_BKPS_DUPLICATE_NAME"; //Backupset name is already exist. Please try another.
        public const string MSG_BKPS_DEFAULT_SETS = "MSG_BKPS_DEFAULT_SETS";
        public const string MSG_CUR_BKPSET_EMPTY = "MSG_CUR_BKPSET_EMPTY"; //Cannot remove the last selected backupset!
        /// <summary>
        /// MSG_BKPSET_DELETE, MSG_DELETEBKPSET and MSG_BKPSET_DELETE_WITHOUT_NOTE are three keys
        /// built from the same words in a different order or with a suffix. The first is a prefix
        /// of the third.
        /// </summary>
        public const string MSG_BKPSET_DELETE = "MSG_BKPSET_DELETE";
        public const string MSG_BKPSET_DELETE_WITHOUT_NOTE = "MSG_BKPSET_DELETE_WITHOUT_NOTE"; //[1.13.08.18] //If you delete backupset %bkpsetname%, the corrosponding data and versioning files in backup server will be deleted   Are you sure want to delete %bkpsetname%?
        public const string MSG_BKPSET_DEFAULT_DELETE = "MSG_BKPSET_DEFAULT_DELETE";
        public const string MSG_ENC_FLD_SELECT = "MSG_ENC_FLD_SELECT";
        public const string MSG_AC_ENC = "MSG_AC_ENC";
        public const string MSG_BKPS_RESVRD_NAME = "MSG_BKPS_RESVRD_NAME";
        public const string MSG_SNAPSHOTS_FAILED = "MSG_SNAPSHOTS_FAILED";//Unable to retrieve snapshots
        public const string MSG_NO_SPL_CHARS = "MSG_NO_SPL_CHARS";
        // Search / share window messages
        public const string MSG_REMOVE_FROM_EXCLUDE = "MSG_REMOVE_FROM_EXCLUDE";
        public const string MSG_EXCLUDE_FROM_BACKUP = "MSG_EXCLUDE_FROM_BACKUP";
        public const string MSG_BACKUP_UNDERWAY = "MSG_BACKUP_UNDERWAY";
        public const string MSG_VIEW_TRAY = "MSG_VIEW_TRAY";
        //Show a message that we are unable to change backup location when mirror path is selected
        public const string MSG_CANT_EDIT_BKP_LOC = "MSG_CANT_EDIT_BKP_LOC";
        public const string MSG_SNAPSHOT_ENABLE = "MSG_SNAPSHOT_ENABLE";
        public const string MSG_SNAPSHOT_DISABLE = "MSG_SNAPSHOT_DISABLE";
        public const string MSG_ENC_FODLER_RENAME = "MSG_ENC_FODLER_RENAME";
        public const string MSG_PREV_VER = "MSG_PREV_VER";
        // versionselectionformv2
        public const string MSG_GEN_VER_LIST = "MSG_GEN_VER_LIST";
        public const string MSG_CONT_BKPSET = "MSG_CONT_BKPSET";
        // Search / share window
        public const string MSG_CONT_BKPSET_SIZE = "MSG_CONT_BKPSET_SIZE";
        /// <summary>
        /// MSG_CONT_BKPSET is a prefix of both MSG_CONT_BKPSET_SIZE and this key. MSG_CONT_RESTSET
        /// spells the set as RESTSET, unlike the restore keys above.
        /// </summary>
        public const string MSG_CONT_BKPSET_DATEMODIFIED = "MSG_CONT_BKPSET_DATEMODIFIED";
        public const string MSG_CONT_RESTSET = "MSG_CONT_RESTSET";
        /// <summary>
        /// MSG_DEL_SEL_ITEM and MSG_DEL_ALL_ITEM have longer counterparts further down,
        /// MSG_DELETESELECTED and MSG_DELETE_ALLITEMS. The trailing comments are alike, but all
        /// four are distinct keys.
        /// </summary>
        public const string MSG_DEL_SEL_ITEM = "MSG_DEL_SEL_ITEM"; //Delete Selected
        public const string MSG_DEL_ALL_ITEM = "MSG_DEL_ALL_ITEM"; //Delete All
        public const string MSG_SELECTED = "MSG_SELECTED";
        public const string MSG_SCH = "MSG_SCH";
        public const string MSG_LSTNG = "MSG_LSTNG";
        public const string MSG_TRASH = "MSG_TRASH";
        public const string MSG_LOGIN_URACCT = "MSG_LOGIN_URACCT";
        //Do you want to quit BriveDor!
        public const string MSG_LIKE_QUIT_APP = "MSG_LIKE_QUIT_APP";
        public const string MSG_YESNO_CHKBOX = "MSG_YESNO_CHKBOX";
        public const string MSG_SELECT_FOLFIL_BKP = "MSG_SELECT_FOLFIL_BKP";
        public const string MSG_NO_EVENT = "MSG_NO_EVENT";
        public const string MSG_ACTIVTY_LOG = "MSG_ACTIVTY_LOG";
        /// <summary>
        /// MSG_SCHBKP is a prefix of many later keys, including MSG_SCHBKP_ERR,
        /// MSG_SCHBKPRST_ERR_ACC_CANC and MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS. A StartsWith test on
        /// it cannot single it out.
        /// </summary>
        public const string MSG_SCHBKP = "MSG_SCHBKP";
        public const string MSG_SCHRESTORE = "MSG_SCHRESTORE";
        public const string MSG_SELECT_FOLFIL_RESTORE = "MSG_SELECT_FOLFIL_RESTORE";
        public const string MSG_RETRVNG_DATA = "MSG_RETRVNG_DATA";
        public const string MSG_REINDEX_DB = "MSG_REINDEX_DB";
        public const string MSG_ADV_BKP_RESTORE = "MSG_ADV_BKP_RESTORE";
        //Backup set title format
        public const string MSG_TIME_ELAPSED = "MSG_TIME_ELAPSED";
        /// <summary>
        /// MSG_EST_TIMELEFT and MSG_TIME_EST, in the restore log keys further down, are separate
        /// keys. Likewise, MSG_TIME_ELAPS there is a prefix of MSG_TIME_ELAPSED on the line above
        /// this one.
        /// </summary>
        public const string MSG_EST_TIMELEFT = "MSG_EST_TIMELEFT";
        public const string MSG_OUTOF = "MSG_OUTOF";
        // Restore window
        public const string MSG_INI_RESTORE = "MSG_INI_RESTORE";
        public const string MSG_REST_UNDERWAY = "MSG_REST_UNDERWAY";
        /// <summary>
        /// MSG_STAT_PAUSED and MSG_STAT_DISABLED both begin with MSG_STAT, a key declared further
        /// down, which is also a prefix of MSG_STATUS.
        /// </summary>
        public const string MSG_STAT_PAUSED = "MSG_STAT_PAUSED";
        public const string MSG_STAT_DISABLED = "MSG_STAT_DISABLED";

        public const string MSG_SHARING = "MSG_SHARING"; // Please upgrade your account to start sharing... clicking here
        /// <summary>
        /// MSG_ADD_BKPSET here and MSG_ADD_BKSET further down differ by one letter, P, and carry
        /// the same trailing description. They are still two keys, and swapping one for the other
        /// changes the text the caller passes.
        /// </summary>
        public const string MSG_ADD_BKPSET = "MSG_ADD_BKPSET"; //Add Backup Set
        public const string MSG_REM_BKPSET = "MSG_REM_BKPSET"; //Remove backup set
        public const string MSG_NO_FILES_SEL_RESTORE = "MSG_NO_FILES_SEL_RESTORE";
        public const string MSG_LIKE_SEL_RESTORE_FUTURE_DATE = "MSG_LIKE_SEL_RESTORE_FUTURE_DATE";
        public const string MSG_RETR_PROP = "MSG_RETR_PROP"; //Retriveing Properties from server
        public const string MSG_BW_SPEED = "MSG_BW_SPEED"; //Message to run bandwidth test
        public const string MSG_EXCLUDE_LOG_LINK = "MSG_EXCLUDE_LOG_LINK"; //Please select a file or folder pattern for the exclude list!
        public const string MSG_EXCLUDE_LINK = "MSG_EXCLUDE_LINK";   //Please refer the BriveDor backup client user guide to customize Exclude from Backup settings.    
        /// <summary>
        /// The cut-off pair mirrors the exclude pair above, with one _LOG key and one _LINK key.
        /// MSG_CUTOFFTIME_HELP among the help keys is a third, separate key with the same stem.
        /// </summary>
        public const string MSG_CUTOFFTIME_LOG = "MSG_CUTOFFTIME_LOG";
        public const string MSG_CUTOFFTIME_LINK = "MSG_CUTOFFTIME_LINK";
        public const string MSG_SINGLE_PROFILE = "MSG_SINGLE_PROFILE";

        #region "Sync Progress messages"
        public const string MSG_ID_SYNC_ENABLE = "MSG_ID_SYNC_ENABLE";
        /// <summary>
        /// MSG_ID_SYNC_MODIFY and MSG_ID_SYNC_ENABLE have no _TITLE form. The numbered title keys
        /// that follow come in DIS, EN and ACT variants, each numbered 1 and 2.
        /// </summary>
        public const string MSG_ID_SYNC_MODIFY = "MSG_ID_SYNC_MODIFY";
        public const string MSG_ID_SYNC_DIS_TITLE1 = "MSG_ID_SYNC_DIS_TITLE1";
        public const string MSG_ID_SYNC_DIS_TITLE2 = "MSG_ID_SYNC_DIS_TITLE2";
        public const string MSG_ID_SYNC_EN_TITLE1 = "MSG_ID_SYNC_EN_TITLE1";
        public const string MSG_ID_SYNC_EN_TITLE2 = "MSG_ID_SYNC_EN_TITLE2";
        public const string MSG_ID_SYNC_ACT_TITLE1 = "MSG_ID_SYNC_ACT_TITLE1";
        public const string MSG_ID_SYNC_ACT_TITLE2 = "MSG_ID_SYNC_ACT_TITLE2";
        #endregion //Sync Progress messages

        #region "Multiple profile support messages"
        public const string MSG_ANOTHER_USER_INSTANCE = "MSG_ANOTHER_USER_INSTANCE"; // ANOTHER ID LOGED
        public const string MSG_ANOTHER_INSTANCE = "MSG_ANOTHER_INSTANCE"; // ANOTHER SAME ID
        public const string MSG_NOT_CURRENT_PROFILE = "MSG_NOT_CURRENT_PROFILE"; // IB EXE RUNNING
        /// <summary>
        /// MSG_NOT_CURRENT_PROFILE is a prefix of this key. MSG_ANOTHER_INSTANCE is not a prefix of
        /// MSG_ANOTHER_USER_INSTANCE, because "USER_" sits in the middle.
        /// </summary>
        public const string MSG_NOT_CURRENT_PROFILE_ANOTHER = "MSG_NOT_CURRENT_PROFILE_ANOTHER"; // ANOTHER ID IB EXE RUNNING
        /// <summary>
        /// MSG_SERVICE_NOT_RUNNING is a suffix of MSG_TRAY_SERVICE_NOT_RUNNING, declared much
        /// later. MSG_SERVICE_NOT_WORKING is a third, unrelated key.
        /// </summary>
        public const string MSG_SERVICE_NOT_RUNNING = "MSG_SERVICE_NOT_RUNNING"; // SERVICE NOT RUNNING
        #endregion //Multiple profile support messages

        /// <summary>
        /// MSG_PVTKEYVERIFICATIONFAILED and MSG_ENCKEY_VER_FAIL are two separate keys with
        /// different abbreviations. Neither contains the other.
        /// </summary>
        public const string MSG_PVTKEYVERIFICATIONFAILED = "MSG_PVTKEYVERIFICATIONFAILED";
        public const string MSG_DELETESELECTED = "MSG_DELETESELECTED"; //Delete Selected
        public const string MSG_FORCEBACKUPRESTART = "MSG_FORCEBACKUPRESTART";
        public const string MSG_DELETE_ALLITEMS = "MSG_DELETE_ALLITEMS"; //Delete All
        public const string MSG_DELETESELECTEDPERMANENTLY = "MSG_DELETESELECTEDPERMANENTLY"; //Delete Selected
        public const string MSG_FOLDERSIZANDCOUNT = "MSG_FOLDERSIZANDCOUNT"; //Selected count alert message
        /// <summary>
        /// MSG_FOLDERSIZE is not a prefix of MSG_FOLDERSIZANDCOUNT, because the latter continues
        /// "SIZ" with "AND" rather than "E".
        /// </summary>
        public const string MSG_FOLDERSIZE = "MSG_FOLDERSIZE"; //Folder size is more than %s.Are you sure you want to continue for restore?
        public const string MSG_EXECUTE_EMPTY_TRASH = "MSG_EXECUTE_EMPTY_TRASH";
        public const string MSG_REINDEXINGCOMPLETE = "MSG_REINDEXINGCOMPLETE";
        public const string MSG_CLEANINGNOWABORTED = "MSG_CLEANINGNOWABORTED";
        public const string MSG_NOITEMSTODELETE = "MSG_NOITEMSTODELETE";
        public const string MSG_ENTERENCRYPTIONKEY = "MSG_ENTERENCRYPTIONKEY";
        /// <summary>
        /// The digits inside these names are part of the key text only. The constants hold no
        /// length rule, since each is just its own name as a string.
        /// </summary>
        public const string MSG_ENCRYPTIONKEYCONTAIN4ORMORE = "MSG_ENCRYPTIONKEYCONTAIN4ORMORE";
        public const string MSG_ENCRYPTIONKEYCONTAIN6ORMORE = "MSG_ENCRYPTIONKEYCONTAIN6ORMORE"; //Your encryption key should contain at least 6 characters! 
        public const string MSG_ENCRYPTIONKEYCONTAINSPACE = "MSG_ENCRYPTIONKEYCONTAINSPACE";
        public const string MSG_ENCRYPTIONKEYCONTAINUPTO255 = "MSG_ENCRYPTIONKEYCONTAINUPTO255";
        public const string MSG_LOGINNOTSUCCESSFUL = "MSG_LOGINNOTSUCCESSFUL";
        public const string MSG_PWDCANTEXCEED255 = "MSG_PWDCANTEXCEED255"; //Password cannot exceed %s characters.
        public const string MSG_PVTKEYCANTEXCEED255 = "MSG_PVTKEYCANTEXCEED255"; //Encryption key cannot exceed %s characters.
        public const string MSG_UNABLESETPVTKEY = "MSG_UNABLESETPVTKEY"; //Unable to configure encryption key.
        public const string MSG_ENCRYPTKEYSAME = "MSG_ENCRYPTKEYSAME"; //Private encryption key and Your Private encryption key cannot be same.
        public const string MSG_SNAPSHOT_SELECTION = "MSG_SNAPSHOT_SELECTION";
        public const string MSG_NO_SCH_JOBS = "MSG_NO_SCH_JOBS"; // you havn;t sch any jos message from bkpuhist.java
        public const string MSG_BWTEST_PROG = "MSG_BWTEST_PROG";
        public const string MSG_BWTEST_UPLOAD = "MSG_BWTEST_UPLOAD";
        public const string MSG_BWTEST_DNLOAD = "MSG_BWTEST_DNLOAD";
        public const string MSG_CALC_QUOTA = "MSG_CALC_QUOTA";
        public const string MSG_OF_MANY = "MSG_OF_MANY";
        public const string MSG_MOVING = "MSG_MOVING"; //Please wait moving
        public const string MSG_RENAMING = "MSG_RENAMING"; //Renaming %s %s %s
        public const string MSG_RENAME_SUCC = "MSG_RENAME_SUCC"; //%s ,%s is renamed Successfully %s %s
        /// <summary>
        /// MSG_RENAME_SUCC is a prefix of MSG_RENAME_SUCC_FROM, and all five rename keys begin with
        /// "MSG_RENAME_". Only the full value tells success, cancellation and error apart.
        /// </summary>
        public const string MSG_RENAME_SUCC_FROM = "MSG_RENAME_SUCC_FROM"; //%s ,%s is renamed Successfully from %s %s
        public const string MSG_TO = "MSG_TO";
        public const string MSG_RENAME_CANC = "MSG_RENAME_CANC"; //Renaming cancelled %s %s
        public const string MSG_RENAME_ERR = "MSG_RENAME_ERR"; //Error while renaming %s %s
        public const string MSG_RESTORE_LOCATE = "MSG_RESTORE_LOCATE";
        public const string MSG_TRASH_LIST_GEN = "MSG_TRASH_LIST_GEN";
        public const string MSG_SNAPSHOT_LIST_GEN = "MSG_SNAPSHOT_LIST_GEN";
        public const string MSG_SEARCHING = "MSG_SEARCHING";
        public const string MSG_SEARCH_DONE = "MSG_SEARCH_DONE";
        /// <summary>
        /// MSG_SEARCHING, MSG_SEARCH_DONE and MSG_SEARCH_RET do not share a usable prefix.
        /// "MSG_SEARCH" matches all three but also MSG_SEARCHING, so it separates nothing.
        /// </summary>
        public const string MSG_SEARCH_RET = "MSG_SEARCH_RET";
        public const string MSG_CALCULATING = "MSG_CALCULATING";
        public const string MSG_ADD_BKSET = "MSG_ADD_BKSET"; //Add Backup Set
        public const string MSG_CHANGE_BKSET = "MSG_CHANGE_BKSET"; //Change Backup Set
        #region Online syncing
        public const string MSG_PREP_FILE_LIST = "MSG_PREP_FILE_LIST"; //Preparing file list. . .
        public const string MSG_SYNC_FILES_INFO = "MSG_SYNC_FILES_INFO";
        public const string MSG_REMAINING_FILES_INFO = "MSG_REMAINING_FILES_INFO";
        public const string MSG_TOTAL_FILES_INFO = "MSG_TOTAL_FILES_INFO";
        public const string MSG_BACKEDUP_FILES_INFO = "MSG_BACKEDUP_FILES_INFO";
        public const string MSG_MORE = "MSG_MORE"; //additional message for pathtoshow
        #endregion //Online syncing
        public const string MSG_MOST_RECENT = "MSG_MOST_RECENT";
        public const string MSG_BKP_LOCAL_DEV = "MSG_BKP_LOCAL_DEV"; //Backup to local drive/external device underway!
        public const string MSG_BKP_LOCAL_BKP_CANCEL = "MSG_BKP_LOCAL_BKP_CANCEL"; //Backup canceled during Local Backup
        public const string MSG_EST_BKPSET_SIZE = "MSG_EST_BKPSET_SIZE"; //Estimated Backup set Size
        public const string MSG_VER_RST = "MSG_VER_RST";
        public const string MSG_FILES_SCAN = "MSG_FILES_SCAN"; //Files Scanned
        public const string MSG_FILES_SCANNING = "MSG_FILES_SCANNING";
        public const string MSG_BTN_CLEANUP = "MSG_BTN_CLEANUP";
        public const string MSG_BTN_STOP = "MSG_BTN_STOP";
        public const string MSG_FONT_MISSING = "MSG_FONT_MISSING";
        public const string MSG_FILES_PRESENT_LOC = "MSG_FILES_PRESENT_LOC";
        public const string MSG_RESTORE_STATUS = "MSG_RESTORE_STATUS";
        public const string MSG_BACKUP_STATUS = "MSG_BACKUP_STATUS";
        public const string MSG_LOCAL_BKP_STATUS = "MSG_LOCAL_BKP_STATUS";
        /// <summary>
        /// MSG_FILES_PRESENT_LOC, MSG_FILES_PRESENT_ACC and MSG_FILES_PRESENT_DEVC differ only in
        /// their last fragment, and each is its own key.
        /// </summary>
        public const string MSG_FILES_PRESENT_ACC = "MSG_FILES_PRESENT_ACC";
        public const string MSG_FILES_PRESENT_DEVC = "MSG_FILES_PRESENT_DEVC";
        public const string MSG_ACCOUNT_CANC = "MSG_ACCOUNT_CANC";
        /// <summary>
        /// MSG_ACCOUNT_CANC and MSG_ACCOUNT_EXP are distinct from MSG_ACCOUNTCANCELED and from the
        /// scheduled-job ERR_ACC keys below, which use the same fragments under other prefixes.
        /// </summary>
        public const string MSG_ACCOUNT_EXP = "MSG_ACCOUNT_EXP";
        #region Backup progress - In Progress
        public const string MSG_IB_BKP_PROG = "MSG_IB_BKP_PROG"; //In Progress. . .
        public const string MSG_BKP_PAUSE = "MSG_BKP_PAUSE"; //Pause. . .
        #endregion //Backup progress - In Progress
        #region Schduled Backup/Restore Progress Message
        public const string MSG_SCHBKP_ERR_ACC_CANC = "MSG_SCHBKP_ERR_ACC_CANC";
        public const string MSG_SCHBKP_ERR_ACC_MNTC = "MSG_SCHBKP_ERR_ACC_MNTC";
        public const string MSG_SCHBKP_ERR_ACC_EXP = "MSG_SCHBKP_ERR_ACC_EXP";
        public const string MSG_SCHBKP_ERR_PERM = "MSG_SCHBKP_ERR_PERM";
        public const string MSG_SCHBKP_ERR = "MSG_SCHBKP_ERR";
        public const string MSG_BKP_ERR_NO_FILES = "MSG_BKP_ERR_NO_FILES";
        public const string MSG_RST_ERR_NO_FILES = "MSG_RST_ERR_NO_FILES";
        /// <summary>
        /// Each MSG_SCHBKPRST_ERR_ACC_ key matches an MSG_SCHBKP_ERR_ACC_ key above with "RST"
        /// inserted, and both sets start with "MSG_SCHBKP". Matching on that prefix cannot separate
        /// backup-only keys from combined ones.
        /// </summary>
        public const string MSG_SCHBKPRST_ERR_ACC_CANC = "MSG_SCHBKPRST_ERR_ACC_CANC";
        public const string MSG_SCHBKPRST_ERR_ACC_MNTC = "MSG_SCHBKPRST_ERR_ACC_MNTC";
        public const string MSG_SCHBKPRST_ERR_ACC_EXP = "MSG_SCHBKPRST_ERR_ACC_EXP";
        #endregion //Schduled Backup/Restore Progress Message
        public const string MSG_PREF_RSYNC = "MSG_PREF_RSYNC";
        public const string MSG_DELETE_ARCHIVE = "MSG_DELETE_ARCHIVE";
        public const string MSG_LOCALBKP_CANTACESS = "MSG_LOCALBKP_CANTACESS";
        public const string MSG_RESTORE = "MSG_RESTORE";
        /// <summary>
        /// MSG_BKP is a prefix of MSG_BKP_LOCAL_DEV, MSG_BKP_PAUSE, MSG_BKP_PRGS and others.
        /// MSG_LOCALBKP is a prefix of MSG_LOCALBKP_CANTACESS.
        /// </summary>
        public const string MSG_BKP = "MSG_BKP";
        public const string MSG_LOCALBKP = "MSG_LOCALBKP";
        public const string MSG_SCHC = "MSG_SCHC";
        public const string MSG_WHERE_RESTORE = "MSG_WHERE_RESTORE"; //Where would you like to restore files from ?
        public const string MSG_SELECT = "MSG_SELECT";
        public const string MSG_WHERE_BACKUP = "MSG_WHERE_BACKUP"; //Where would you like to backup files from ?
        public const string MSG_MY_LOCAL = "MSG_MY_LOCAL";
        public const string MSG_MY_ACCOUNT = "MSG_MY_ACCOUNT";
        public const string MSG_ROOT_CANT_SEL = "MSG_ROOT_CANT_SEL";
        public const string MSG_WRITE_PER_DEN = "MSG_WRITE_PER_DEN";
        public const string MSG_SEL_RESTORE_LOC = "MSG_SEL_RESTORE_LOC";
        public const string MSG_SEL_BKP_LOC = "MSG_SEL_BKP_LOC";
        public const string MSG_PATH = "MSG_PATH";
        public const string MSG_ENC_DATA = "MSG_ENC_DATA";
        public const string MSG_WARN_DOESNT_STORE_PVT_KEY = "MSG_WARN_DOESNT_STORE_PVT_KEY";
        public const string MSG_SET_PVT_KEY = "MSG_SET_PVT_KEY";
        public const string MSG_ENTER_UNAME_EMAIL = "MSG_ENTER_UNAME_EMAIL";
        /// <summary>
        /// The _COBRAND key extends MSG_ENTER_UNAME_EMAIL. MSG_ENTER_EMAIL and MSG_ID_ENTER_EMAIL,
        /// declared further down, are separate keys.
        /// </summary>
        public const string MSG_ENTER_UNAME_EMAIL_COBRAND = "MSG_ENTER_UNAME_EMAIL_COBRAND";
        public const string MSG_ENTER_PWD = "MSG_ENTER_PWD";
        public const string MSG_UNKNOWN_ERROR = "MSG_UNKNOWN_ERROR";
        public const string MSG_MANY_ROWS = "MSG_MANY_ROWS";
        public const string MSG_ERROR = "MSG_ERROR";
        public const string MSG_VALID_EMAIL = "MSG_VALID_EMAIL"; //Please enter a valid email ID.
        public const string MSG_INVALID_CHARS = "MSG_INVALID_CHARS";
        public const string MSG_EMAIL_CONTAIN_INVALID_CHARS = "MSG_EMAIL_CONTAIN_INVALID_CHARS";
        public const string MSG_NO_CONNECTION = "MSG_NO_CONNECTION";
        public const string MSG_UNABLE_CON_ENSURE_ASS_EMAIL = "MSG_UNABLE_CON_ENSURE_ASS_EMAIL";
        public const string MSG_MULTIPLE_ACCT_ASS_EMAIL = "MSG_MULTIPLE_ACCT_ASS_EMAIL";
        public const string MSG_UNABLE_CON_ACCT_CANCEL = "MSG_UNABLE_CON_ACCT_CANCEL";
        public const string MSG_UNABLE_CON_ACCT_EXPIRE = "MSG_UNABLE_CON_ACCT_EXPIRE";
        public const string MSG_UNABLE_CON_ACCT_UNDER_MAINT = "MSG_UNABLE_CON_ACCT_UNDER_MAINT";
        /// <summary>
        /// MSG_UNABLE_CON is a prefix of the four MSG_UNABLE_CON_ keys above it but not of
        /// MSG_UNABLE_TO_CONNECT, which continues with "_TO" after "UNABLE".
        /// </summary>
        public const string MSG_UNABLE_CON = "MSG_UNABLE_CON";
        public const string MSG_ACCT_CREATED_PRIOR_DOWNLOAD = "MSG_ACCT_CREATED_PRIOR_DOWNLOAD";
        /// <summary>
        /// MSG_ACCT_CREATED_PRIOR, on the next line, is a prefix of both DOWNLOAD keys, and the
        /// _IDMAC key extends the plain DOWNLOAD key.
        /// </summary>
        public const string MSG_ACCT_CREATED_PRIOR_DOWNLOAD_IDMAC = "MSG_ACCT_CREATED_PRIOR_DOWNLOAD_IDMAC";
        public const string MSG_ACCT_CREATED_PRIOR = "MSG_ACCT_CREATED_PRIOR";
        public const string MSG_UNABLE_TO_CONNECT = "MSG_UNABLE_TO_CONNECT";
        /// <summary>
        /// MSG_ACCT_MOBILE_ONLY is a prefix of MSG_ACCT_MOBILE_ONLY_NOTIFIC on the line after the
        /// next comment.
        /// </summary>
        public const string MSG_ACCT_MOBILE_ONLY = "MSG_ACCT_MOBILE_ONLY";
        //Mobile only accun't cant be support. To get your account data, please download this application in your mobile device
        public const string MSG_ACCT_MOBILE_ONLY_NOTIFIC = "MSG_ACCT_MOBILE_ONLY_NOTIFIC";
        //This user account seems to have been created through BriveDor mobile application. This application supports BriveDor account created after %s.
        public const string MSG_APPN_SUPPORT_ONLY_AFTER = "MSG_APPN_SUPPORT_ONLY_AFTER";
        public const string MSG_ENCKEY = "MSG_ENCKEY";
        public const string MSG_CNFM_ENCKEY = "MSG_CNFM_ENCKEY";
        /// <summary>
        /// MSG_ENCKEY is a prefix of this key. MSG_CNFM_ENCKEY puts its extra word in front
        /// instead, so it shares no prefix with either.
        /// </summary>
        public const string MSG_ENCKEY_VER_FAIL = "MSG_ENCKEY_VER_FAIL";//1.13.08.7
        public const string MSG_LOGIN = "MSG_LOGIN";
        public const string MSG_NOT_FOUND = "MSG_NOT_FOUND";
        /// <summary>
        /// MSG_PVTKEY has nothing usable in common with PVTKEY, whose value is "PvtKeyFile", or
        /// with MSG_PRIVATEKEY. The three are separate keys.
        /// </summary>
        public const string MSG_PVTKEY = "MSG_PVTKEY";
        public const string MSG_WWW_IB_COM = "MSG_WWW_IB_COM";
        public const string MSG_WWW_ID_COM = "MSG_WWW_ID_COM";
        public const string MSG_CLICK = "MSG_CLICK";
        public const string MSG_ID_INDEX_LINK = "MSG_ID_INDEX_LINK";
        public const string MSG_IB_INDEX_LINK = "MSG_IB_INDEX_LINK";
        public const string MSG_ID_SETUP_LINK = "MSG_ID_SETUP_LINK";
        /// <summary>
        /// MSG_BW_INPRGS, MSG_BW_SPEED and the MSG_BWTEST_ keys all begin with "MSG_BW".
        /// MSG_BAND_TEST is a further key that spells the word out.
        /// </summary>
        public const string MSG_BW_INPRGS = "MSG_BW_INPRGS";
        public const string MSG_SIGN_NEW_ACCT = "MSG_SIGN_NEW_ACCT";
        public const string MSG_FG_PWD = "MSG_FG_PWD";
        public const string MSG_ONLINE_HLP = "MSG_ONLINE_HLP";
        public const string MSG_SEND_ERR_RPT = "MSG_SEND_ERR_RPT";
        public const string MSG_ACC_SETTINGS = "MSG_ACC_SETTINGS";
        public const string MSG_BAND_TEST = "MSG_BAND_TEST";
        public const string MSG_DOWNLOAD = "MSG_DOWNLOAD";
        public const string MSG_UPLOAD = "MSG_UPLOAD";
        public const string MSG_ID_WARNIG = "MSG_ID_WARNIG"; //[1.5.09.22]  BriveDor Warning
        public const string MSG_ID_SETS_ENC_KEY = "MSG_ID_SETS_ENC_KEY"; //[1.5.09.22] Settings and encryption key updated. Application will restart to reflect following settings;\n\n•
        public const string MSG_ID_ENTER_EMAIL = "MSG_ID_ENTER_EMAIL";
        public const string MSG_ARCHIVE_PER_DELETES_LARGEDPI = "MSG_ARCHIVE_PER_DELETES_LARGEDPI"; //Delete permanently buttons on toolbar
        /// <summary>
        /// MSG_ARCHIVE_PER_DELETES is a prefix of the _LARGEDPI key above it. The MSG_PORT_ pair
        /// below repeats the same split with a PORT_ prefix.
        /// </summary>
        public const string MSG_ARCHIVE_PER_DELETES = "MSG_ARCHIVE_PER_DELETES";
        public const string MSG_PORT_ARCHIVE_PER_DELETES_LARGEDPI = "MSG_PORT_ARCHIVE_PER_DELETES_LARGEDPI"; //Delete permanent button on toolbar
        public const string MSG_PORT_ARCHIVE_PER_DELETES = "MSG_PORT_ARCHIVE_PER_DELETES";
        public const string MSG_DISABLE_SYNC = "MSG_DISABLE_SYNC";
        public const string MSG_SYNC_UNCHECKED_TREE = "MSG_SYNC_UNCHECKED_TREE";
        public const string MSG_SYNC_CHECKED_TREE = "MSG_SYNC_CHECKED_TREE";
        public const string MSG_SYNC_RESTAPI_FAIL = "MSG_SYNC_RESTAPI_FAIL";
        public const string MSG_SYNC_FOLDER_EXIST = "MSG_SYNC_FOLDER_EXIST";
        public const string MSG_ENABLECDPOPTION = "MSG_ENABLECDPOPTION";
        public const string MSG_DISABLECDPOPTION = "MSG_DISABLECDPOPTION";
        public const string MSG_LOGINTOIDRIVE = "MSG_LOGINTOIDRIVE";
        public const string MSG_AUTHENTICATIONFAILED = "MSG_AUTHENTICATIONFAILED";
        public const string MSG_ACCOUNTCANCELED = "MSG_ACCOUNTCANCELED";
        public const string MSG_REMOTEMANAGE = "MSG_REMOTEMANAGE";
        public const string MSG_LATESTVERSION = "MSG_LATESTVERSION";
        public const string MSG_UPGRADETOLATEST = "MSG_UPGRADETOLATEST";
        public const string MSG_WARNINGINTRNLSUPPORT = "MSG_WARNINGINTRNLSUPPORT";
        public const string MSG_STOPSCHEDULEDBKP = "MSG_STOPSCHEDULEDBKP"; //Are you sure you want to stop scheduled backup/restore process now ?
        public const string MSG_SCH_MISSED_JOB_CAPTION = "MSG_SCH_MISSED_JOB_CAPTION"; //Missed next scheduled backup/restore
        /// <summary>
        /// The three MSG_SCH_IN_PROG_ keys share that prefix and differ in their final fragment.
        /// "MSG_SCH_IN_PROG_IMEDIATE" is spelled exactly as written.
        /// </summary>
        public const string MSG_SCH_IN_PROG_EDIT = "MSG_SCH_IN_PROG_EDIT";
        public const string MSG_SCH_IN_PROG_NO_SCH_JOB = "MSG_SCH_IN_PROG_NO_SCH_JOB";
        public const string MSG_SCH_IN_PROG_IMEDIATE = "MSG_SCH_IN_PROG_IMEDIATE";
        public const string MSG_ENTERPROXY = "MSG_ENTERPROXY";
        /// <summary>
        /// MSG_ENTERPROXY is a prefix of MSG_ENTERPROXYPORT. The username and password keys insert
        /// other words and are not extensions of it.
        /// </summary>
        public const string MSG_ENTERPROXYPORT = "MSG_ENTERPROXYPORT";
        public const string MSG_ENTERUSERNAMEFORPROXY = "MSG_ENTERUSERNAMEFORPROXY";
        public const string MSG_ENTERPWDFORPROXY = "MSG_ENTERPWDFORPROXY";
        public const string MSG_PROXYSETTINGSDISABLED = "MSG_PROXYSETTINGSDISABLED";
        public const string MSG_SELECTAUTOSYNC = "MSG_SELECTAUTOSYNC";
        public const string MSG_DISABLEDALLSCHJOBS = "MSG_DISABLEDALLSCHJOBS";
        //1.13.08.2
        public const string MSG_USED_ALLOWED_SPACE = "MSG_USED_ALLOWED_SPACE";//You've used %size of %size storage space
        public const string MSG_FUTHER_BACKUP_UPGRADE = "MSG_FUTHER_BACKUP_UPGRADE";//To take backup of your data further, please upgrade your account, Click on the "Upgrade" button to upgrade your account.
        public const string MSG_DATA_PROTECTED_UPTO = "MSG_DATA_PROTECTED_UPTO";
        public const string MSG_MORE_SPACE = "MSG_MORE_SPACE";
                                    //Data protected up to %d but %d storage space occupied
        public const string MSG_NOT_SCH_ANY_JOBS = "MSG_NOT_SCH_ANY_JOBS";
        public const string MSG_PAST_WEEK = "MSG_PAST_WEEK";
        public const string MSG_ENTER_EMAIL = "MSG_ENTER_EMAIL"; //1.28.09.26
        public const string MSG_ENTER_FEED_BACK = "MSG_ENTER_FEED_BACK"; //Please enter the following feedback details and we will get back to you soon 
        public const string MSG_ID_SYNC_DISABLE_MSG = "MSG_ID_SYNC_DISABLE_MSG"; //That was cool :),Well, you have just disabled sync settings....! :( 
        public const string MSG_SEND_FEDBK_RPT = "MSG_SEND_FEDBK_RPT"; //Send error report
        public const string MSG_IB_USRNAME = "MSG_IB_USRNAME";
        /// <summary>
        /// MSG_USED_SPACE and MSG_USED_ALLOWED_SPACE above differ by "ALLOWED_". Neither is a
        /// prefix of the other.
        /// </summary>
        public const string MSG_USED_SPACE = "MSG_USED_SPACE";
        //Progress Message
        public const string MSG_FILES_CONS_RESTORE = "MSG_FILES_CONS_RESTORE";
        public const string MSG_FILES_FAIL_RESTORE = "MSG_FILES_FAIL_RESTORE";
        public const string MSG_FILES_NOW_RESTORE = "MSG_FILES_NOW_RESTORE";
        /// <summary>
        /// The six MSG_FILES_ keys here form a three-by-two grid: CONS, FAIL or NOW crossed with
        /// RESTORE or BACKUP. No value is assembled from parts, so a new state needs two new
        /// constants, one per operation.
        /// </summary>
        public const string MSG_FILES_CONS_BACKUP = "MSG_FILES_CONS_BACKUP";
        public const string MSG_FILES_FAIL_BACKUP = "MSG_FILES_FAIL_BACKUP";
        public const string MSG_FILES_NOW_BACKUP = "MSG_FILES_NOW_BACKUP";
        public const string MSG_FLS = "MSG_FLS";
        public const string MSG_FULLBKP = "MSG_FULLBKP";//Performing full backup underway!
        public const string MSG_INCRMTLBKP = "MSG_INCRMTLBKP";//Performing incremental backup underway!
        // Restore daily log message
        public const string MSG_TIME_ELAPS = "MSG_TIME_ELAPS";
        /// <summary>
        /// MSG_TIME_ELAPS, just above, is a prefix of MSG_TIME_ELAPSED in the backup set keys.
        /// MSG_TIME_EST has no such partner, since its counterpart there is spelled
        /// MSG_EST_TIMELEFT.
        /// </summary>
        public const string MSG_TIME_EST = "MSG_TIME_EST";
        //Operation summary
        public const string MSG_OPTIT_REST = "MSG_OPTIT_REST";
        /// <summary>
        /// MSG_OPTIT_REST and MSG_OPTIT_BKP are separate from REST_OPSUMMARY and BKP_OPSUMMARY near
        /// the end of the class.
        /// </summary>
        public const string MSG_OPTIT_BKP = "MSG_OPTIT_BKP";
        //Tray message
        public const string MSG_ELMERA = "MSG_ELMERA";
        public const string MSG_BRIVEDOR = "MSG_BRIVEDOR";
        public const string MSG_PGRS = "MSG_PGRS";
        public const string MSG_MIRRPATH = "MSG_MIRRPATH";
        public const string MSG_RELPATH = "MSG_RELPATH";
        public const string MSG_CLICK_DETAILS = "MSG_CLICK_DETAILS";
        /// <summary>
        /// MSG_PREF is a prefix of MSG_PREF_RSYNC, declared earlier. MSG_TRAY_HELPS, on the next
        /// line, is likewise extended by nothing but differs from MSG_TRAY below.
        /// </summary>
        public const string MSG_PREF = "MSG_PREF"; //Preferences
        public const string MSG_TRAY_HELPS = "MSG_TRAY_HELPS"; //Help
        public const string MSG_SEL_OPENFLBKP = "MSG_SEL_OPENFLBKP";//Please select files/folders to backup open files
        //Error status code message
        public const string MSG_NEW_ITEM = "MSG_NEW_ITEM";
        public const string MSG_SCHJOB_PRGS = "MSG_SCHJOB_PRGS";
        public const string MSG_QUOTA_EXCEEDED = "MSG_QUOTA_EXCEEDED"; //%s Quota exceeded
        public const string MSG_START = "MSG_START";
        public const string MSG_QUIT = "MSG_QUIT";
        public const string MSG_TRAY = "MSG_TRAY";
        public const string MSG_UPGRADE_LATEST = "MSG_UPGRADE_LATEST";
        /// <summary>
        /// MSG_STAT is a prefix of MSG_STAT_PAUSED, MSG_STAT_DISABLED and MSG_STATUS. STATUS,
        /// further down, is another key that MSG_STATUS ends with.
        /// </summary>
        public const string MSG_STAT = "MSG_STAT";
        public const string MSG_COMPL = "MSG_COMPL";
        // my account
        public const string MSG_FILES_BKPD_AGO = "MSG_FILES_BKPD_AGO";
        public const string MSG_THERE_NOBKP_ATMPT = "MSG_THERE_NOBKP_ATMPT";
        //some text view msg
        public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST = "MSG_SCHBKP_NOT_TAKEN_FOR_PAST";
        public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS = "MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS";
        public const string MSG_YOU_HAV_NOT_SCHD_ANY_JOBS = "MSG_YOU_HAV_NOT_SCHD_ANY_JOBS";
        /// <summary>
        /// MSG_SCHBKP_NOT_TAKEN_FOR_PAST is a prefix of the three longer keys here, and the
        /// _PAST_DAYS key is a prefix of the _NO_ITEMS and _FOR_ASSIST variants. Each variant is a
        /// complete key of its own.
        /// </summary>
        public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_NO_ITEMS = "MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_NO_ITEMS";
        public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_FOR_ASSIST = "MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_FOR_ASSIST";
        public const string MSG_YOUR_NXT_SCHED = "MSG_YOUR_NXT_SCHED";
        public const string MSG_START_ON = "MSG_START_ON";
        public const string MSG_NEXT = "MSG_NEXT";
        public const string MSG_OP_START_IMDTLY = "MSG_OP_START_IMDTLY";
        public const string MSG_YOUR_NXT_SCH_EVENT_NO_SCHJOBS = "MSG_YOUR_NXT_SCH_EVENT_NO_SCHJOBS";
        public const string MSG_ENBLE = "MSG_ENBLE";		
        public const string MSG_ENBLE_JOBS = "MSG_ENBLE_JOBS";
        /// <summary>
        /// MSG_DISABLE is a prefix of MSG_DISABLE_JOBS, MSG_DISABLE_SYNC and MSG_DISABLECDPOPTION.
        /// MSG_ENBLE, without the A, is a prefix only of MSG_ENBLE_JOBS.
        /// </summary>
        public const string MSG_DISABLE = "MSG_DISABLE";
        public const string MSG_DISABLE_JOBS = "MSG_DISABLE_JOBS";
        /// <summary>
        /// Several keys describe an immediate start with different abbreviations: IMDTLY here and
        /// in MSG_OP_START_IMDTLY, IMDLY in MSG_START_BKP_IMDLY and MSG_START_REST_IMDLY, and IMDTE
        /// in IMDTE itself. Each spelling is a different key.
        /// </summary>
        public const string MSG_NXT_SCHD_JOB_START_IMDTLY = "MSG_NXT_SCHD_JOB_START_IMDTLY";
        public const string MSG_NXT_SCHD_JOB_START_ON = "MSG_NXT_SCHD_JOB_START_ON";
        //Backup stats
        public const string MSG_BKP_PRGS = "MSG_BKP_PRGS";
        public const string MSG_STATUS = "MSG_STATUS";
        public const string MSG_MIN = "MSG_MIN";
        public const string MSG_UNABLE_PERFORM_BKPOP_REASON_PVTENC_FAIL = "MSG_UNABLE_PERFORM_BKPOP_REASON_PVTENC_FAIL";
        public const string MSG_UNABLE_PERFORM_RESTOP_REASON_PVTENC_FAIL = "MSG_UNABLE_PERFORM_RESTOP_REASON_PVTENC_FAIL";
        public const string MSG_UNABLE_PERFORM_BKPOP_REASON_OP_CANCEL = "MSG_UNABLE_PERFORM_BKPOP_REASON_OP_CANCEL";
        /// <summary>
        /// The MSG_UNABLE_PERFORM_ keys pair a BKPOP or RESTOP operation with a REASON.
        /// PVTENC_FAIL, OP_CANCEL and UIDPWD_MISMATCH exist for both operations, while NO_DEST
        /// exists only for RESTOP, so no backup key with that reason is defined.
        /// </summary>
        public const string MSG_UNABLE_PERFORM_RESTOP_REASON_NO_DEST = "MSG_UNABLE_PERFORM_RESTOP_REASON_NO_DEST";
        public const string MSG_UNABLE_PERFORM_RESTOP_REASON_OP_CANCEL = "MSG_UNABLE_PERFORM_RESTOP_REASON_OP_CANCEL";
        public const string MSG_UNABLE_PERFORM_BKPOP_REASON_UIDPWD_MISMATCH = "MSG_UNABLE_PERFORM_BKPOP_REASON_UIDPWD_MISMATCH";
        public const string MSG_UNABLE_PERFORM_RESTOP_REASON_UIDPWD_MISMATCH = "MSG_UNABLE_PERFORM_RESTOP_REASON_UIDPWD_MISMATCH";
        public const string MSG_BKPOP_ABORTED_DUE_TO_EXCEEDED_QUOTA = "MSG_BKPOP_ABORTED_DUE_TO_EXCEEDED_QUOTA";
        public const string MSG_OPENFILE_TEMPPATH = "MSG_OPENFILE_TEMPPATH";
        public const string MSG_TRAY_SERVICE_NOT_RUNNING = "MSG_TRAY_SERVICE_NOT_RUNNING";
        //[1.13.08.7]
        public const string MSG_SERVICE_NOT_WORKING = "MSG_SERVICE_NOT_WORKING";
        //Added for Status code TreeviewDescription
        public const string STATUS = "STATUS";
        public const string MSG_START_REST_IMDLY = "MSG_START_REST_IMDLY";
        /// <summary>
        /// MSG_REST_STARTTIME is the restore counterpart of LBL_BKP_STARTTIME only by wording. The
        /// prefixes differ, so they cannot be swapped by replacing BKP with REST.
        /// </summary>
        public const string MSG_REST_STARTTIME = "MSG_REST_STARTTIME";

        #region "constants used in setting processed bkp restore count"
        public const string MSG_UHAV_SET = "MSG_UHAV_SET";
        #endregion

        #region added for stop scheduled backup satus
        /// <summary>
        /// This key is spelled CUT_OFF with an underscore, unlike the CUTOFFTIME keys, so a search
        /// for "CUTOFF" does not find it.
        /// </summary>
        public const string MSG_CUT_OFF_SCHBKPOP = "MSG_CUT_OFF_SCHBKPOP";
        #endregion

        #region Field validation messages
        public const string MSG_EXAMPLE_EMAIL = "MSG_EXAMPLE_EMAIL";
        #endregion

        #endregion
        #region Keys for Common Messages
        /// <summary>
        /// These schedule words are bare keys without a MSG_ prefix. WEEKDAYS is a separate key
        /// from MSG_WEEKDAYS. Because each is a compile-time constant, the fields can serve as
        /// switch case labels, such as case RKeys.DAILY:, which a static readonly field could not.
        /// </summary>
        public const string IMDTE = "IMDTE"; //IMMEDIATE
        public const string MONTHLY = "MONTHLY";
        public const string HOURLY = "HOURLY";
        public const string DAILY = "DAILY";
        public const string WEEKLY = "WEEKLY";
        public const string WEEKDAYS = "WEEKDAYS";
        public const string WEEKEND = "WEEKEND";
        /// <summary>
        /// The seven day keys are three-letter capital abbreviations starting with SUN. Unlike enum
        /// members, consts carry no numeric value, so their order in the source gives them no index
        /// and no weekday number can be derived from them.
        /// </summary>
        public const string SUN = "SUN";
        public const string MON = "MON";
        public const string TUE = "TUE";
        public const string WED = "WED";
        public const string THU = "THU";
        public const string FRI = "FRI";
        public const string SAT = "SAT";
        #endregion

        #region Keys for Context Messages
        #region Scheduled Backup
        #region btnbackupstats_click
        /// <summary>
        /// MSG_INPRGS differs from MSG_BW_INPRGS and from MSG_IB_BKP_PROG. Although all three
        /// concern progress, none is a prefix of another.
        /// </summary>
        public const string MSG_INPRGS = "MSG_INPRGS";
        public const string MSG_DEFLT_BKPSET = "MSG_DEFLT_BKPSET";
        public const string MSG_STOPNG = "MSG_STOPNG";
        #endregion
        #endregion
        #region Archive
        public const string MSG_INVALID_FL = "MSG_INVALID_FL";
        public const string MSG_SEL_ONE_FL = "MSG_SEL_ONE_FL";
        #endregion
        #region Log
        public const string OPERATION = "OPERATION";
        public const string DTTIME = "DTTIME";
        public const string DURATION = "DURATION";
        public const string FILES = "FILES";
        /// <summary>
        /// DELETE and ARCHIVE are short generic words contained in many longer values; for example,
        /// MSG_DELETE_ARCHIVE contains both. Substring checks cannot be used to find these keys.
        /// </summary>
        public const string DELETE = "DELETE";
        public const string ARCHIVE = "ARCHIVE";
        public const string MSG_VIEW_ENTIRE_LOG = "MSG_VIEW_ENTIRE_LOG";
        /// <summary>
        /// MSG_NO_ITEMS and MSG_NOITEMSTODELETE differ by an underscore and a suffix. "MSG_NO"
        /// begins both of them and MSG_NO_EVENT as well.
        /// </summary>
        public const string MSG_NO_ITEMS = "MSG_NO_ITEMS"; //No items selected
                                     //Field validation messages
        public const string MSG_SELFOL_ARCHIVE = "MSG_SELFOL_ARCHIVE";          	
        #endregion
        #region Field validation messages
        public const string CANCEL = "CANCEL";
        /// <summary>
        /// NO and OK are the two-character keys in this class. "NO" also occurs inside many other
        /// values, such as MSG_NO_EVENT, so only equality identifies it. Constants like these can
        /// also appear in attribute arguments and default parameter values.
        /// </summary>
        public const string NO = "NO";
        public const string YES = "YES";
        #endregion
        #region Short Cut Lables in Tables
        public const string VIEWLOG = "VIEWLOG";
        public const string LOCATE = "LOCATE";
        public const string REST_OPSUMMARY = "REST_OPSUMMARY";
        public const string BKP_OPSUMMARY = "BKP_OPSUMMARY";
        public const string OK = "OK";
        public const string CONTINUE = "CONTINUE";
        public const string UPGRADE = "UPGRADE";
        public const string AUTHENTICATE = "AUTHENTICATE";
        /// <summary>
        /// VIEW is a prefix of VIEWLOG at the top of this region, so a prefix test on "VIEW"
        /// matches both shortcut keys.
        /// </summary>
        public const string VIEW = "VIEW";
        #endregion
        #endregion

        #region Network Backup/Restore
        /// <summary>
        /// All keys in this region begin with MSG_WIFI_. MSG_WIFI_BKP_WARNING, declared among the
        /// common messages, shares the prefix but sits outside the region, which makes no
        /// difference to it.
        /// </summary>
        public const string MSG_WIFI_NOT_A_STORAGE = "MSG_WIFI_NOT_A_STORAGE";
        public const string MSG_WIFI_INVALID_CREDENTIALS = "MSG_WIFI_INVALID_CREDENTIALS";
        public const string MSG_WIFI_AUTH_PROG = "MSG_WIFI_AUTH_PROG";
        public const string MSG_WIFI_MAP_PROG = "MSG_WIFI_MAP_PROG";
        public const string MSG_WIFI_EMPTY_USERNAME = "MSG_WIFI_EMPTY_USERNAME";
        public const string MSG_WIFI_CANNOT_ACCESS = "MSG_WIFI_CANNOT_ACCESS";
        public const string MSG_WIFI_CONNECT_ERROR = "MSG_WIFI_CONNECT_ERROR";
        /// <summary>
        /// MSG_WIFI_CANNOT_ACCESS is a prefix of this key, so the share-specific key is also
        /// matched by any prefix test on the general one.
        /// </summary>
        public const string MSG_WIFI_CANNOT_ACCESS_SHARE = "MSG_WIFI_CANNOT_ACCESS_SHARE";
        public const string MSG_WIFI_SCH_IN_PROG = "MSG_WIFI_SCH_IN_PROG";
        #endregion //Network Backup/Restore

        #region Exchange Backup
        public const string MSG_EXCH_RESTORECOMPLETE = "MSG_EXCH_RESTORECOMPLETE";
        //"Restore completed. Archive restored are available in restore location"
        public const string MSG_EXCH_RESTOREFAILED = "MSG_EXCH_RESTOREFAILED";
        //"Restore failed. Please try again.Archive restored are available in restore location"
        public const string MSG_EXCH_NOTINSTALLED = "MSG_EXCH_NOTINSTALLED";
        /// <summary>
        /// MSG_EXCH_SELECTTEMPLOC is a prefix of MSG_EXCH_SELECTTEMPLOC_RESTORE. The PUBFOLDER pair
        /// uses _BKP and _RESTORE endings, so its backup key is not a prefix of its restore key.
        /// </summary>
        public const string MSG_EXCH_SELECTTEMPLOC = "MSG_EXCH_SELECTTEMPLOC";
        public const string MSG_EXCH_SELECTPUBFOLDER_BKP = "MSG_EXCH_SELECTPUBFOLDER_BKP";
        /// <summary>
        /// MSG_BKPSET_ERROR carries no area prefix even though it sits in this region. It begins
        /// with "MSG_BKPSET_", like the backup-set deletion keys.
        /// </summary>
        public const string MSG_BKPSET_ERROR = "MSG_BKPSET_ERROR";
        public const string MSG_EXCH_SELECTPUBFOLDER_RESTORE = "MSG_EXCH_SELECTPUBFOLDER_RESTORE";
        public const string MSG_INVALIDFOLDER_BKP = "MSG_INVALIDFOLDER_BKP";
        public const string MSG_EXCH_SELECTTEMPLOC_RESTORE = "MSG_EXCH_SELECTTEMPLOC_RESTORE";
        public const string MSG_EXCH_SELECT_LOCAL_RST_LOCN = "MSG_EXCH_SELECT_LOCAL_RST_LOCN";//IDEN-A4-06/02/2019
        public const string MSG_EXCH_SELECTEXCHBKPFLDR_RESTORE = "MSG_EXCH_SELECTEXCHBKPFLDR_RESTORE";
        #endregion //Exchange Backup

        #region Brick Level Backup/Restore
        public const string MSG_BRICK_SELECTTEMPLOC_BKP = "MSG_BRICK_SELECTTEMPLOC_BKP";
        /// <summary>
        /// MSG_BRICK_SELECTPSTFILE is a prefix of MSG_BRICK_SELECTPSTFILE_RESTORE.
        /// MSG_OFFICE365_SELOFLFILE_RESTORE, placed in the same region, uses a different prefix.
        /// </summary>
        public const string MSG_BRICK_SELECTPSTFILE = "MSG_BRICK_SELECTPSTFILE";
        public const string MSG_BRICK_INAVLIDFILE = "MSG_BRICK_INAVLIDFILE";
        public const string MSG_BRICK_RESTORECOMPLETE = "MSG_BRICK_RESTORECOMPLETE";
        public const string MSG_BRICK_SELECTPSTFILE_RESTORE = "MSG_BRICK_SELECTPSTFILE_RESTORE";
        public const string MSG_OFFICE365_SELOFLFILE_RESTORE = "MSG_OFFICE365_SELOFLFILE_RESTORE";
        #endregion //Brick Level Backup/Restore

        #region Brick Level Exchange Backup
        public const string MSG_BRICK_PSTMAILBOXSAME = "MSG_BRICK_PSTMAILBOXSAME";
        public const string MSG_BRICK_EIS_NOTRUNNING = "MSG_BRICK_EIS_NOTRUNNING";
        public const string MSG_BRICK_INSTALL_EXCHMPI = "MSG_BRICK_INSTALL_EXCHMPI";
        public const string MSG_BRICK_EXCHMPILINK = "MSG_BRICK_EXCHMPILINK";
        public const string MSG_BRICK_SELMAILBOX = "MSG_BRICK_SELMAILBOX";
        #endregion //Brick Exchange Backup

        #region Oracle Backup/Restore
        public const string MSG_ORC_LOGIN_USERNAME = "MSG_ORC_LOGIN_USERNAME";
        public const string MSG_ORC_LOGIN_PASSWORD = "MSG_ORC_LOGIN_PASSWORD";
        public const string MSG_ORC_LOGIN_HOST = "MSG_ORC_LOGIN_HOST";
        public const string MSG_ORC_LOGIN_ERROR = "MSG_ORC_LOGIN_ERROR";
        public const string MSG_ORC_ARCHIVELOGERROR = "MSG_ORC_ARCHIVELOGERROR";
        public const string MSG_ORC_NOTINSTALLED = "MSG_ORC_NOTINSTALLED";
        public const string MSG_ORC_BKPFOLDEREMPTY = "MSG_ORC_BKPFOLDEREMPTY";
        public const string MSG_ORC_SELECTBKPFOLDERCAPTION = "MSG_ORC_SELECTBKPFOLDERCAPTION";

        /// <summary>
        /// MSG_ORC_SELECTBKPFOLDER is a prefix of MSG_ORC_SELECTBKPFOLDERCAPTION, which is declared
        /// before it, so the order of declaration says nothing about which key is the shorter one.
        /// </summary>
        public const string MSG_ORC_SELECTBKPFOLDER = "MSG_ORC_SELECTBKPFOLDER";
        public const string MSG_ORC_RESTOREFAILED = "MSG_ORC_RESTOREFAILED";
        public const string MSG_ORC_RESTORECOMPLETED = "MSG_ORC_RESTORECOMPLETED";
        #endregion //Oracle Backup/Restore

        #region System State Backup/Restore
        public const string MSG_SYSSTATE_SEL_IBSYS_ST_DIR = "MSG_SYSSTATE_SEL_IBSYS_ST_DIR"; // "Please select IB_SYSTEMSTATE directory before backup";
        public const string MSG_SYSSTATE_OS_RST = "MSG_SYSSTATE_OS_RST";//"The IB system state file will be extracted to the selected restore location. You would be required to import the extracted system state files manually to restore current os state. Are you sure you want to proceed ?";
        public const string MSG_SYSSTATE_SELTEMPLOC = "MSG_SYSSTATE_SELTEMPLOC";//"Please select temporary location before restore";
        public const string MSG_SYSSTATE_RESTART_MSG = "MSG_SYSSTATE_RESTART_MSG";//"Restore completed.Do you want to restart BriveDor ?";
        public const string MSG_SYSSTATE_UNABLE_RST = "MSG_SYSSTATE_UNABLE_RST";//"Unable to restore systemstate files"
        #endregion //System State Backup/Restore

        #region SQL Backup/Restore
        public const string MSG_SQL_SRV_EMPTY = "MSG_SQL_SRV_EMPTY";//"Server field cannot be empty";
        public const string MSG_SQL_USR_EMPTY = "MSG_SQL_USR_EMPTY";//"User name field cannot be empty";	
        public const string MSG_SQL_PSWD_EMPTY = "MSG_SQL_PSWD_EMPTY";//"Password field cannot be empty";	
        public const string MSG_SQL_SEL_DMP = "MSG_SQL_SEL_DMP";//"Please select database to backup"
        public const string MSG_SQL_SEL_DIR = "MSG_SQL_SEL_DIR";//"Please select destination directory";
        public const string MSG_SQL_SEL_FILE = "MSG_SQL_SEL_FILE";//"Please select sql file to restore";
        public const string MSG_SQL_SEL_SQL = "MSG_SQL_SEL_SQL";//"Please select a .sql file to restore";
        public const string MSG_SEL_OFFICE365 = "MSG_SEL_OFFICE365";//"Please select a Office Dump to restore";
        public const string MSG_SQL_ERR_BKSET = "MSG_SQL_ERR_BKSET";//"Unable to view items. Error reading Backup set";
        public const string MSG_SQL_ERR_BKSETXML = "MSG_SQL_ERR_BKSETXML";//"Unable to view items. Unable to find or access the Backup set %s";
        public const string MSG_SQL_RST_COMPLTD = "MSG_SQL_RST_COMPLTD";//"Restore completed. Backup file is avaliable in restore location";
        /// <summary>
        /// MSG_SQL_SEL_DMP is a prefix of this key. MSG_SQL_SEL_SQL and MSG_SQL_SEL_FILE, like
        /// MSG_SEL_OFFICE365, are further selection keys that neither contains.
        /// </summary>
        public const string MSG_SQL_SEL_DMP_RST = "MSG_SQL_SEL_DMP_RST";//"Please select Dump file to restore";
        public const string MSG_SEL_LOCAL_DIR = "MSG_SEL_LOCAL_DIR";
        public const string MSG_SQL_REM_DMP = "MSG_SQL_REM_DMP";//"Unable to remote the dump file. Dump file are available in restore location";
        public const string MSG_SQL_DB_NO_EMPTY = "MSG_SQL_DB_NO_EMPTY";//"The database is not empty. Please install the latest BriveDor client and try again.";
        public const string MSG_SQL_ADM_PRVG = "MSG_SQL_ADM_PRVG";//"Sufficient permissions not followed. Please provide enough permissions (or) run the BriveDor application as an external user.";	
        public const string MSG_OFFICE365_NO_DBS = "MSG_OFFICE365_NO_DBS";//"Unable to read Office365 to file.Please Retry"
        #endregion // SQL Backup/Restore

        #region Share Point Backup/Restore
        public const string MSG_SHP_INSTLD = "MSG_SHP_INSTLD";
        public const string MSG_SHP_BKP_TITLE = "MSG_SHP_BKP_TITLE";
        public const string MSG_SHP_RST_TITLE = "MSG_SHP_RST_TITLE";

        public const string MSG_SHP_SEL_BKP_DIR = "MSG_SHP_SEL_BKP_DIR";//"Please select folder to backup";//"Please select ShatrePoint backup directory";
        /// <summary>
        /// MSG_SHP_SEL_BKP_DIR is a prefix of this key, and MSG_SHP_SEL_WEBSITE is a prefix of
        /// MSG_SHP_SEL_WEBSITE_RST below.
        /// </summary>
        public const string MSG_SHP_SEL_BKP_DIR4RST = "MSG_SHP_SEL_BKP_DIR4RST";//"Please select ShatrePoint backup directory";
        public const string MSG_SHP_SEL_WEBSITE = "MSG_SHP_SEL_WEBSITE";
        public const string MSG_SHP_SEL_TMP_LOC = "MSG_SHP_SEL_TMP_LOC";
        public const string MSG_SHP_SEL_WEBSITE_RST = "MSG_SHP_SEL_WEBSITE_RST";
        public const string MSG_SHP_VIEW_LOG = "MSG_SHP_VIEW_LOG";
        public const string MSG_TAB_RESTORE_PROGRESS = "MSG_TAB_RESTORE_PROGRESS";
        /// <summary>
        /// MSG_TAB_RESTORE_PROGRESS and MSG_BKPSET_SAVE_SUCCESS sit in this region without the
        /// MSG_SHP_ prefix. They are general keys that happen to be placed here.
        /// </summary>
        public const string MSG_BKPSET_SAVE_SUCCESS = "MSG_BKPSET_SAVE_SUCCESS";
        #endregion //Share Point Backup/Restore

        #region Hyper V Backup/Restore
        public const string MSG_HYP_SEL_VM_BKP = "MSG_HYP_SEL_VM_BKP";
        public const string MSG_HYP_TMP_LOC_BKP = "MSG_HYP_TMP_LOC_BKP";
        #endregion //Hyper V Backup/Restore

        public const string LBL_ADV_ONLINE_BKP_PATH = "LBL_ADV_ONLINE_BKP_PATH";
        /// <summary>
        /// LBL_ADV_ONLINE_BKP_PATH and LBL_ADV_LOCAL_BKP_PATH have counterparts named LBL_VMWARE_
        /// in the VM backup region. The prefixes differ, so these are separate keys.
        /// </summary>
        public const string LBL_ADV_LOCAL_BKP_PATH = "LBL_ADV_LOCAL_BKP_PATH";
        #region Adv Backup Restore - Exchange Server
        public const string EXCHANGE_MESG_VER_2007 = "EXCHANGE_MESG_VER_2007";//Exchange 2007 is installed
        public const string EXCHANGE_MESG_VER_2010 = "EXCHANGE_MESG_VER_2010";//Exchange 2010 is installed
        public const string EXCHANGE_DISPL_MESG1 = "EXCHANGE_DISPL_MESG1";//Click the Add Computer button to add all your Exchange Servers
        public const string EXCHANGE_DISPL_MESG2 = "EXCHANGE_DISPL_MESG2";//Add backup temp location
        public const string EXCHANGE_DISPL_MESG3 = "EXCHANGE_DISPL_MESG3";//Select the databases to backup (Selection is done per Storage Group)
        public const string EXCHANGE_DISPL_MESG4 = "EXCHANGE_DISPL_MESG4";//Select the databases to restore
        public const string EXCHANGE_DISPL_MESG4_MNTC = "EXCHANGE_DISPL_MESG4_MNTC";
        public const string EXCHANGE_DISPL_MESG5 = "EXCHANGE_DISPL_MESG5";//Restore location:
        public const string EXCHANGE_DISPL_MESG6 = "EXCHANGE_DISPL_MESG6";//View the restore log
        public const string EXCHANGE_DISPL_MESG7 = "EXCHANGE_DISPL_MESG7";//Click Close button to exit.
        public const string EXCHANGE_DISPL_MESG8 = "EXCHANGE_DISPL_MESG8";//Restore log
        public const string EXCHANGE_DISPL_MESG9 = "EXCHANGE_DISPL_MESG9";//Temp location
        /// <summary>
        /// EXCHANGE_DISPL_MESG1 is a prefix of EXCHANGE_DISPL_MESG10, and EXCHANGE_DISPL_MESG4_MNTC
        /// extends MESG4. A loop building "EXCHANGE_DISPL_MESG" + i for i from 1 to 10 would
        /// produce MESG4 but never MESG4_MNTC.
        /// </summary>
        public const string EXCHANGE_DISPL_MESG10 = "EXCHANGE_DISPL_MESG10";//Exchange Server isn't present in this machine.\n\nNote : Exchange server provided with Operating system like Small business  server is not a complete installation of Exchange server.
        #endregion //Adv Backup Restore - Exchange Server

        #region Brick Based Exchange
        public const string EXCHBRICK_BKP_LOC = "EXCHBRICK_BKP_LOC"; //Backup and Restore location 
        public const string EXCHBRICK_SEL_MAILBOX_BKP = "EXCHBRICK_SEL_MAILBOX_BKP"; //Select the mailboxes to backup
        /// <summary>
        /// The three brick keys share "EXCHBRICK_" and differ only in their endings; _BKP and _RST
        /// select the mailbox direction.
        /// </summary>
        public const string EXCHBRICK_SEL_MAILBOX_RST = "EXCHBRICK_SEL_MAILBOX_RST"; //Select the mailboxes to restore
        #endregion //Brick Based Exchange

        #region Adv Backup restore - hyper v
        public const string HYPERV_NOT_INSTALLLED = "HYPERV_NOT_INSTALLLED";//Hyper V not installed
        public const string HYPERV_SEL_BKP_DIR = "HYPERV_SEL_BKP_DIR";//Please select Hyper V backup/restore location
        public const string HYPERV_MSG_VM = "HYPERV_MSG_VM";//Select VMs to backup
        public const string HYPERV_RESTORE = "HYPERV_RESTORE";//Restore location and VM restored
        public const string HYPERV_RST_FINISH = "HYPERV_RST_FINISH";//Click Restore to continue.You will be required to import VMs manually after restore.Click Close to exit.Click View log for more details
        #endregion //Adv Backup restore - hyper v

        #region Adv Backup restore - Oracle Server
        public const string ORACLE_MSG_1 = "ORACLE_MSG_1";//Backup/Restore location
        public const string ORACLE_MSG_2 = "ORACLE_MSG_2";//Restore Log
        public const string ORACLE_SEL_BKP_DIR = "ORACLE_SEL_BKP_DIR";//Select Oracle backup directory
        #endregion //Adv Backup restore - Oracle Server

        #region Backup set
        /// <summary>
        /// The constant holds only the key. The file count in its trailing comment is not defined
        /// or checked anywhere in this class.
        /// </summary>
        public const string BKPSET_SIZE_MORE = "BKPSET_SIZE_MORE";//Backupset size exceeds the 10000 files. Create a new backup set to avoid errors
        #endregion //Backup set

        #region System State
        public const string SYS_STATE_BKP_DIR = "SYS_STATE_BKP_DIR";
        public const string SYS_STATE_MSG = "SYS_STATE_MSG";
        #endregion //System State

        #region Open error log buttons
        public const string OPEN_ERR_LOG = "OPEN_ERR_LOG";
        #endregion //Open error log buttons

        #region Panel messages
        #region SQL
        public const string SQL_PNL_MSG1 = "SQL_PNL_MSG1";
        public const string SQL_PNL_MSG2 = "SQL_PNL_MSG2";
        #endregion

        #region Exchange
        public const string EXCH_PNL_MSG1 = "EXCH_PNL_MSG1";
        public const string EXCH_PNL_MSG2 = "EXCH_PNL_MSG2";
        #endregion

        #region Share Point
        public const string SHPT_PNL_MSG1 = "SHPT_PNL_MSG1";
        public const string SHPT_PNL_MSG2 = "SHPT_PNL_MSG2";
        #endregion

        #region Brick Level
        public const string BRICK_PNL_MSG1 = "BRICK_PNL_MSG1";
        public const string BRICK_PNL_MSG2 = "BRICK_PNL_MSG2";
        #endregion

        #region Oracle
        public const string ORACLE_PNL_MSG1 = "ORACLE_PNL_MSG1";
        public const string ORACLE_PNL_MSG2 = "ORACLE_PNL_MSG2";
        #endregion

        #region Sys State
        /// <summary>
        /// SYS_PNL_MSG has no digit, matching MSG_ADVBKP_SYSSTATE_PNL_MSG. Every other panel group
        /// defines both MSG1 and MSG2.
        /// </summary>
        public const string SYS_PNL_MSG = "SYS_PNL_MSG";
        #endregion

        #region Hyper V
        public const string HYPERV_PNL_MSG1 = "HYPERV_PNL_MSG1";
        public const string HYPERV_PNL_MSG2 = "HYPERV_PNL_MSG2";
        #endregion

        #region Disk Image
        public const string DISKIMG_PNL_MSG1 = "DISKIMG_PNL_MSG1";
        public const string DISKIMG_PNL_MSG2 = "DISKIMG_PNL_MSG2";
        #endregion
        #endregion

        #region Disk Image
        public const string DISKIMG_SEL_BKP_DIR = "DISKIMG_SEL_BKP_DIR";
        public const string DISKIMG_TMPLOC_BKP = "DISKIMG_TMPLOC_BKP";
        public const string DISKIMG_SEL_DRV_BKP = "DISKIMG_SEL_DRV_BKP";
        public const string DISKIMG_SAME_SRC_BKP = "DISKIMG_SAME_SRC_BKP";
        public const string DISKIMG_SAME_SRC_RST = "DISKIMG_SAME_SRC_RST";
        public const string DISKIMG_DRIVE_LIST_LBL_SRC = "DISKIMG_DRIVE_LIST_LBL_SRC";
        public const string DISKIMG_DRIVE_LIST_LBL_DST = "DISKIMG_DRIVE_LIST_LBL_DST";
        public const string DISKIMG_LBL_BKP_TITLE = "DISKIMG_LBL_BKP_TITLE";
        public const string DISKIMG_LBL_RST_TITLE = "DISKIMG_LBL_RST_TITLE";
        public const string DISKIMG_CON_EXT_DRV = "DISKIMG_CON_EXT_DRV";
        public const string DISKIMG_DISKSPACE = "DISKIMG_DISKSPACE";
        public const string DISKIMG_BKP_CANCEL_CNF = "DISKIMG_BKP_CANCEL_CNF";
        /// <summary>
        /// DISKIMG_BKP_CANCEL is a prefix of DISKIMG_BKP_CANCEL_CNF above it.
        /// DISKIMG_LOCAL_BKP_CANCEL inserts LOCAL_ and is not matched by that prefix.
        /// </summary>
        public const string DISKIMG_BKP_CANCEL = "DISKIMG_BKP_CANCEL";
        public const string DISKIMG_BKP_SUCCESS = "DISKIMG_BKP_SUCCESS";
        public const string DISKIMG_BKP_TERMINATE = "DISKIMG_BKP_TERMINATE";
        public const string DISKIMG_RST_TERMINATE = "DISKIMG_RST_TERMINATE";
        public const string DISKIMG_RST_SUCCESS = "DISKIMG_RST_SUCCESS";
        public const string DISKIMG_RST_SEL_IMG = "DISKIMG_RST_SEL_IMG";
        public const string DISKIMG_SEL_DST_DRIVE = "DISKIMG_SEL_DST_DRIVE";
        public const string DISKIMG_OS_DRIVE_SEL = "DISKIMG_OS_DRIVE_SEL";
        public const string DISKIMG_RST_LESS_SIZE = "DISKIMG_RST_LESS_SIZE";
        public const string DISKIMG_RST_CNF = "DISKIMG_RST_CNF";
        /// <summary>
        /// DISKIMG_RST_CNF and DISKIMG_RST_HDD_CNF differ by "HDD_". Since it sits in the middle,
        /// neither is a prefix of the other.
        /// </summary>
        public const string DISKIMG_RST_HDD_CNF = "DISKIMG_RST_HDD_CNF";
        public const string DISKIMG_LOCAL_BKP_CANCEL = "DISKIMG_LOCAL_BKP_CANCEL";
        public const string DISKIMG_NO_DRIVE_ID = "DISKIMG_NO_DRIVE_ID";
        public const string DISKIMG_SEL_DRIVE_NOT_READY = "DISKIMG_SEL_DRIVE_NOT_READY";
        /// <summary>
        /// DISKIMG_DRIVE_NOT_READY is a suffix of DISKIMG_SEL_DRIVE_NOT_READY, so an EndsWith test
        /// matches both keys.
        /// </summary>
        public const string DISKIMG_DRIVE_NOT_READY = "DISKIMG_DRIVE_NOT_READY";
        public const string DISKIMG_SRC_DEST_DRIVE_FAT_NTFS1 = "DISKIMG_SRC_DEST_DRIVE_FAT_NTFS1";
        public const string DISKIMG_SRC_DEST_PERM_ERROR = "DISKIMG_SRC_DEST_PERM_ERROR";
        public const string DISKIMG_FILE_NOTFOUND = "DISKIMG_FILE_NOTFOUND";
        public const string DISKIMG_OTHER_PROFILE = "DISKIMG_OTHER_PROFILE";
        public const string DISKIMG_INVALID_IMG_FILE = "DISKIMG_INVALID_IMG_FILE";
        #endregion

        #region VMware Backup
        public const string VMWARE_PNL_MSG1 = "VMWARE_PNL_MSG1";
        public const string VMWARE_PNL_MSG2 = "VMWARE_PNL_MSG2";
        /// <summary>
        /// These constants depart from the capital naming used elsewhere: lblSteps,
        /// btnInitVDService and the other lbl keys are camel case, and their values repeat that
        /// case. "lblSteps" and a spelling such as "LBLSTEPS" are therefore different strings under
        /// ordinal comparison.
        /// </summary>
        public const string lblSteps = "lblSteps";
        public const string lblStep1 = "lblStep1";
        /// <summary>
        /// "lblStep1" is a prefix of "lblStep11", "lblStep2" of "lblStep22" and "lblStep3" of
        /// "lblStep33". Each pair needs exact matching to stay apart.
        /// </summary>
        public const string lblStep11 = "lblStep11";
        public const string lblStep2 = "lblStep2";
        public const string lblStep22 = "lblStep22";
        public const string lblStep3 = "lblStep3";
        public const string lblStep33 = "lblStep33";
        public const string btnInitVDService = "btnInitVDService";
        public const string lblErrorStatus = "lblErrorStatus";
        public const string VMWARE_ERR_EXTRACT = "VMWARE_ERR_EXTRACT";
        public const string VMWARE_BROWSE_VD_KIT = "VMWARE_BROWSE_VD_KIT";
        public const string VMWARE_INITIALIZING_VD_SER = "VMWARE_INITIALIZING_VD_SER";
        public const string VMWARE_CLD_NOT_START_VDDK_SER = "VMWARE_CLD_NOT_START_VDDK_SER";
        public const string VMWARE_ERR_IN_INI_SER = "VMWARE_ERR_IN_INI_SER";
        public const string lblTitleVMware = "lblTitleVMware";
        public const string lblHostType = "lblHostType";
        public const string lblIPAddress = "lblIPAddress";
        public const string VMWARE_LOGIN_ESX = "VMWARE_LOGIN_ESX";
        public const string VMWARE_LOGIN_VCENTER = "VMWARE_LOGIN_VCENTER";
        public const string VMWARE_SESS_NOT_AUTH = "VMWARE_SESS_NOT_AUTH";
        public const string MSG_ADV_VMWARE_BKPPROG = "MSG_ADV_VMWARE_BKPPROG";
        public const string MSG_ADV_OFFICE365_BKPPROG = "MSG_ADV_OFFICE365_BKPPROG";
        public const string VMWARE_VM_BKP_TO_ACC = "VMWARE_VM_BKP_TO_ACC";
        public const string VMWARE_ESX_IP_VM_NAME = "VMWARE_ESX_IP_VM_NAME";
        public const string VMWARE_VMX_PATH = "VMWARE_VMX_PATH";
        public const string VMW_COL_HEADER_SIZE = "VMW_COL_HEADER_SIZE";
        public const string VMWARE_LOCALBKP_LOCA = "VMWARE_LOCALBKP_LOCA";
        public const string VMWARE_UNABLE_TO_CONN_VM_SERVER = "VMWARE_UNABLE_TO_CONN_VM_SERVER";
        public const string VMWARE_IP_VM_VC = "VMWARE_IP_VM_VC";
        public const string VMWARE_PORT_VM_VC = "VMWARE_PORT_VM_VC";
        public const string VMWARE_UNAME_VM_VC = "VMWARE_UNAME_VM_VC";
        public const string VMWARE_PWD_VM_VC = "VMWARE_PWD_VM_VC";
        public const string VMWARE_FILE_VER_MISMATCH = "VMWARE_FILE_VER_MISMATCH";
        public const string VMWARE_DOWNLOAD_PWRCLI = "VMWARE_DOWNLOAD_PWRCLI";
        public const string VMWARE_INST_VER_5_5 = "VMWARE_INST_VER_5_5";
        public const string VMWARE_VDDK_VER_551 = "VMWARE_VDDK_VER_551";
        public const string VMWARE_VDDK_VER_650 = "VMWARE_VDDK_VER_650";
        public const string VMWARE_ALLOW_64_BIT = "VMWARE_ALLOW_64_BIT";
        public const string VMWARE_VIMINFO_FOT_FOUND = "VMWARE_VIMINFO_FOT_FOUND";
        public const string VMWARE_RESTORE_COMP = "VMWARE_RESTORE_COMP";
        public const string VMWARE_ATT_VMDKS_CREATE_VM = "VMWARE_ATT_VMDKS_CREATE_VM";
        public const string VMWARE_VMDK_NOT_FOUND = "VMWARE_VMDK_NOT_FOUND";
        public const string VMWARE_RESTORE_ERR = "VMWARE_RESTORE_ERR";
        public const string VMWARE_SEL_VM_4_RESTORE = "VMWARE_SEL_VM_4_RESTORE";
        public const string VMWARE_WARNING = "VMWARE_WARNING";
        public const string VMWARE_RST_OVERWRITE_VMDK = "VMWARE_RST_OVERWRITE_VMDK";
        public const string VMWARE_OFF_VM_BE_4_RST = "VMWARE_OFF_VM_BE_4_RST";
        public const string VMWARE_EXIST_ESXI_DB = "VMWARE_EXIST_ESXI_DB";
        public const string VMWARE_FOLDER = "VMWARE_FOLDER";
        public const string VMWARE_ERR_WHILE_RST = "VMWARE_ERR_WHILE_RST";
        public const string VMWARE_TO_YOUR_MACHINE = "VMWARE_TO_YOUR_MACHINE";
        public const string VMWARE_BKP_DEST_DRIVE_FAT32 = "VMWARE_BKP_DEST_DRIVE_FAT32";
        public const string VMWARE_SEL_BKP_DIR = "VMWARE_SEL_BKP_DIR";//Select VMware backup location for VM conversion
        public const string MSG_VMW_SEL_TMP_PATH = "MSG_VMW_SEL_TMP_PATH";//Select temporary location
        public const string MSG_VMW_SEL_VM_LIST = "MSG_VMW_SEL_VM_LIST";//Select VM list
        public const string LBL_VMWARE_ONLINE_BKP_PATH = "LBL_VMWARE_ONLINE_BKP_PATH";
        public const string LBL_VMWARE_LOCAL_BKP_PATH = "LBL_VMWARE_LOCAL_BKP_PATH";
        /// <summary>
        /// LBL_VMWARE_LOCAL_BKP_PATH is not a prefix of LBL_VMWARE_LOCAL_ENC_BKP_PATH, because
        /// "ENC_" sits in the middle.
        /// </summary>
        public const string LBL_VMWARE_LOCAL_ENC_BKP_PATH = "LBL_VMWARE_LOCAL_ENC_BKP_PATH";
        public const string lblVMwareRestore = "lblVMwareRestore";
        public const string lblSelVMwareDir = "lblSelVMwareDir";
        public const string lblRestoreProgVMware = "lblRestoreProgVMware";
        #endregion VMware Backup
        #endregion

        public const string BKP_FAIL_POWER = "BKP_FAIL_POWER";
        public const string ERR_GET_MOUNT_VOL = "ERR_GET_MOUNT_VOL";
        public const string MSG_RESTART_APP = "MSG_RESTART_APP";
        public const string APP_DISCONNECTED_BKP_ENGINE = "APP_DISCONNECTED_BKP_ENGINE";
        /// <summary>
        /// APP_DISCONNECTED_BKP_ENGINE and APP_RESTART_SERVICE share only "APP_". MSG_RESTART_APP
        /// is a separate key with the words reversed.
        /// </summary>
        public const string APP_RESTART_SERVICE = "APP_RESTART_SERVICE";
        public const string MSG_SERVICE_STOP_ERR = "MSG_SERVICE_STOP_ERR";
        public const string BKP_RST_IN_BACKGROUND = "BKP_RST_IN_BACKGROUND";
        public const string CLICK_RETRIEVE_LATEST_CONT_ACC = "CLICK_RETRIEVE_LATEST_CONT_ACC";
        public const string SEL_FILE_FLD_4_BKP = "SEL_FILE_FLD_4_BKP"; //Select file / folder(s) to backup
        /// <summary>
        /// Searching_IN mixes cases in both name and value, so its key is exactly "Searching_IN". A
        /// match against "SEARCHING_IN" succeeds only under a case-insensitive comparison, and it
        /// is unrelated to MSG_SEARCHING.
        /// </summary>
        public const string Searching_IN = "Searching_IN"; //Searching in
        public const string MSG_PORTSTORAGESPACE = "MSG_PORTSTORAGESPACE";
        public const string VERI_IN_PROG = "VERI_IN_PROG"; //Verification in progress. . .
        #region Reuse existing backup
        /// <summary>
        /// ADD_FILE_FLD_4_RST and SEL_FILE_FLD_4_BKP share "FILE_FLD_4_" but differ in both their
        /// first and last fragments.
        /// </summary>
        public const string ADD_FILE_FLD_4_RST = "ADD_FILE_FLD_4_RST"; //Add file / folder to restore
        #endregion
        public const string MSG_CHANGES_SAVED = "MSG_CHANGES_SAVED";
        public const string LOGIN_FAILED_4_USER = "LOGIN_FAILED_4_USER";

        /// <summary>
        /// The values "Gettoken" and "GetAdmintoken" drop the RM of the field names and use a
        /// lowercase t. A search of the source for the value text will not find references that use
        /// the field name, so search for both.
        /// </summary>
        public const string GETRMTOKEN = "Gettoken";
        public const string GETRMADMINTOKEN = "GetAdmintoken";

        #endregion
        #endregion
    }
}
