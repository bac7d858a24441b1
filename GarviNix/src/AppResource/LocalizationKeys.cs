/*
 * Declares one class made only of public string constants, each set to the exact text of its own
 * identifier; it holds no state and no methods, so nothing here depends on call order.
 */
namespace GarviNix.AppResource
{

    public partial class LocalizationKeys
    {
        /// <summary>
        /// Each value in this class is the identifier's own text, so the C# rule against two
        /// members with the same name makes every value distinct. Every identifier here uses only
        /// upper case letters, digits and underscores, so even a case-insensitive comparison cannot
        /// merge two keys. Example: this value is CMB_AUTOUPDATE_FREQ_DAY and the next one is the
        /// same text plus a trailing S. An ordinal equality test tells them apart, but a StartsWith
        /// test on this value matches both.
        /// </summary>
        public const string CMB_AUTOUPDATE_FREQ_DAY = "CMB_AUTOUPDATE_FREQ_DAY";
        public const string CMB_AUTOUPDATE_FREQ_DAYS = "CMB_AUTOUPDATE_FREQ_DAYS";
        public const string CMB_AUTOUPDATE_FREQ_NEVER = "CMB_AUTOUPDATE_FREQ_NEVER";
        /// <summary>
        /// LBLMESSAGE_UPD and LBLMESSAGE_SER, declared near the end of the class, share the prefix
        /// LBLMESSAGE_ and differ only after it. Each is its own key, and a test on the shared
        /// prefix cannot tell them apart.
        /// </summary>
        public const string LBLMESSAGE_UPD = "LBLMESSAGE_UPD";
        public const string MSG_UPDATE_DOWNLOAD_FAILED = "MSG_UPDATE_DOWNLOAD_FAILED";
        /// <summary>
        /// The prefix DISKIMAGE_ is used here and by DISKIMAGE_LV_COL_NAME, while most disk-image
        /// keys further down use DISKIMG_. A filter on either spelling of the prefix misses the
        /// keys written with the other.
        /// </summary>
        public const string DISKIMAGE_HEADER = "DISKIMAGE_HEADER";
        /// <summary>
        /// LBLSELECTFILESFORBKP, LBL_MAINUI_SELECT_FILES_FOR_BKP and MSG_SELECT_FOLFIL_BKP are
        /// three separate values. Underscores count as characters, so LBLSELECTFILESFORBKP does not
        /// equal any of the underscored forms.
        /// </summary>
        public const string LBLSELECTFILESFORBKP = "LBLSELECTFILESFORBKP";
        public const string LBLIDRIVEWIN = "LBLIDRIVEWIN";
        /// <summary>
        /// The trailing digit is part of each key. Appending 1 or 2 to PREF_EXCLUDE_LSTVIEW_HEADER
        /// gives the values on these two lines, and those are the only numeric suffixes declared
        /// for that prefix.
        /// </summary>
        public const string PREF_EXCLUDE_LSTVIEW_HEADER1 = "PREF_EXCLUDE_LSTVIEW_HEADER1";
        public const string PREF_EXCLUDE_LSTVIEW_HEADER2 = "PREF_EXCLUDE_LSTVIEW_HEADER2";
        public const string PC_IN_USE = "PC_IN_USE";
        /// <summary>
        /// CHKBANDWIDTH and THROTTLEVALUE are separate keys from TT_BANDWIDTH, TT_BWTHROTTLE and
        /// TT_REGULATEBANDWIDTH below. No two of these values are equal, even though parts of the
        /// names overlap.
        /// </summary>
        public const string CHKBANDWIDTH = "CHKBANDWIDTH";
        public const string THROTTLEVALUE = "THROTTLEVALUE";
        /// <summary>
        /// MSG_SCH_LOGIN_FAILED, declared later, is a prefix of this value and of the ACC_ variants
        /// that follow it there. A StartsWith test on that shorter key matches this one as well, so
        /// only full equality picks out a single key.
        /// </summary>
        public const string MSG_SCH_LOGIN_FAILED_GENERIC_MSG = "MSG_SCH_LOGIN_FAILED_GENERIC_MSG";
        /// <summary>
        /// MSG_WEEKDAYS and WEEKDAYS, declared among the day names, are different strings, because
        /// the MSG_ prefix is part of the value. Likewise MSG_DLYSCH on the next line, DAILY and
        /// MSG_DAILYSCH_HELP are three distinct keys.
        /// </summary>
        public const string MSG_WEEKDAYS = "MSG_WEEKDAYS";
        public const string MSG_DLYSCH = "MSG_DLYSCH";
        /// <summary>
        /// These four BACKUPTYPE_ values are compile-time constants and pairwise distinct, so all
        /// four can be case labels in one switch statement without a duplicate-label compile error.
        /// </summary>
        public const string BACKUPTYPE_ONLINE = "BACKUPTYPE_ONLINE";
        public const string BACKUPTYPE_BACKUP = "BACKUPTYPE_BACKUP";
        public const string BACKUPTYPE_NETWORK = "BACKUPTYPE_NETWORK";
        public const string BACKUPTYPE_LOCAL = "BACKUPTYPE_LOCAL";
        /// <summary>
        /// The endings IMDLY here, IMDTLY in MSG_OP_START_IMDTLY, and IMDTE in IMDTE and
        /// LBL_MAINUI_SCH_BKP_STAT_IMDTE are each spelled as written. A key typed with a different
        /// ending is a different string and matches none of them.
        /// </summary>
        public const string MSG_START_BKP_IMDLY = "MSG_START_BKP_IMDLY";
        /// <summary>
        /// SCH_COLUMN_HEADER_BKPRESTORESET and SCH_COLUMN_HEADER_BKPSET both begin with
        /// SCH_COLUMN_HEADER_BKP. A prefix test at that length matches both, and they first differ
        /// at the character after BKP.
        /// </summary>
        public const string SCH_COLUMN_HEADER_NEXTTRANSFER = "SCH_COLUMN_HEADER_NEXTTRANSFER";
        public const string SCH_COLUMN_HEADER_STATUS = "SCH_COLUMN_HEADER_STATUS";
        public const string SCH_COLUMN_HEADER_USRNAME = "SCH_COLUMN_HEADER_USRNAME";
        public const string SCH_COLUMN_HEADER_BKPRESTORESET = "SCH_COLUMN_HEADER_BKPRESTORESET";
        public const string SCH_COLUMN_HEADER_BKPSET = "SCH_COLUMN_HEADER_BKPSET";
        /// <summary>
        /// LBL_SCH_HEADER is an exact prefix of LBL_SCH_HEADER_RESTORE two lines down. An equality
        /// check separates them; a StartsWith check on this value matches both.
        /// </summary>
        public const string LBL_SCH_HEADER = "LBL_SCH_HEADER";
        /// <summary>
        /// LBL_BKP_STARTTIME, MSG_REST_STARTTIME and MSG_BKPSTARTTIME_HELP are three separate keys.
        /// They share the text STARTTIME, but no one of them is a prefix of another.
        /// </summary>
        public const string LBL_BKP_STARTTIME = "LBL_BKP_STARTTIME";
        public const string LBL_SCH_HEADER_RESTORE = "LBL_SCH_HEADER_RESTORE";
        /// <summary>
        /// This value and MSG_SCH_MISSED_JOB_CAPTION differ only in their leading LBL_ or MSG_
        /// part. They are distinct keys, and an EndsWith test on SCH_MISSED_JOB_CAPTION matches
        /// both.
        /// </summary>
        public const string LBL_SCH_MISSED_JOB_CAPTION = "LBL_SCH_MISSED_JOB_CAPTION";
        /// <summary>
        /// LV_OPERATION, LV_DTTIME, LV_DURATION, LV_FILES and LV_STATUS each end with the full text
        /// of an unprefixed key declared later (OPERATION, DTTIME, DURATION, FILES, STATUS). The
        /// pairs are never equal: LV_OPERATION has twelve characters and OPERATION has nine.
        /// </summary>
        public const string LV_OPERATION = "LV_OPERATION";
        public const string LV_DTTIME = "LV_DTTIME";
        public const string LV_DURATION = "LV_DURATION";
        public const string LV_FILES = "LV_FILES";
        public const string LV_STATUS = "LV_STATUS";
        /// <summary>
        /// The four LV_FILTER_ values are distinct and can share one switch. The fourth is spelled
        /// BEGINNINF, and its value repeats that spelling exactly, so a key written any other way
        /// is a different string.
        /// </summary>
        public const string LV_FILTER_ONE_WEEK = "LV_FILTER_ONE_WEEK";
        public const string LV_FILTER_TWO_WEEKS = "LV_FILTER_TWO_WEEKS";
        public const string LV_FILTER_ONE_MONTH = "LV_FILTER_ONE_MONTH";
        public const string LV_FILTER_BEGINNINF_OF_TIME = "LV_FILTER_BEGINNINF_OF_TIME";
        public const string LBL_MAINUI_VERSION = "LBL_MAINUI_VERSION";
        /// <summary>
        /// LBL_MAINUI_APP_CONFIGURED_TO_BACKUP and MSG_APPCONFIGUREDTOBACKUP differ in prefix and
        /// in underscores, so neither equals the other.
        /// </summary>
        public const string LBL_MAINUI_APP_CONFIGURED_TO_BACKUP = "LBL_MAINUI_APP_CONFIGURED_TO_BACKUP";
        /// <summary>
        /// LBL_MAINUI_APP_FILES_SIZE is an exact prefix of LBL_MAINUI_APP_FILES_SIZE_LOADING on the
        /// next line. Only full equality separates the two.
        /// </summary>
        public const string LBL_MAINUI_APP_FILES_SIZE = "LBL_MAINUI_APP_FILES_SIZE";
        public const string LBL_MAINUI_APP_FILES_SIZE_LOADING = "LBL_MAINUI_APP_FILES_SIZE_LOADING";
        /// <summary>
        /// The MAINUI_LOCALTV_COLUMN_ family is declared here, with one more member,
        /// MAINUI_LOCALTV_COLUMN_SELECTEDFILESFORBKP, much further down. Declaration order has no
        /// effect on a constant's value, so members can be moved within the class without changing
        /// any key.
        /// </summary>
        public const string MAINUI_LOCALTV_COLUMN_NAME = "MAINUI_LOCALTV_COLUMN_NAME";
        public const string MAINUI_LOCALTV_COLUMN_SIZE = "MAINUI_LOCALTV_COLUMN_SIZE";
        public const string MAINUI_LOCALTV_COLUMN_DATEMODIFIED = "MAINUI_LOCALTV_COLUMN_DATEMODIFIED";
        public const string MAINUI_LOCALTV_COLUMN_VERSION = "MAINUI_LOCALTV_COLUMN_VERSION";
        /// <summary>
        /// The MAINUI_BCKUPSET_HEADER_ family has a fourth member, MAINUI_BCKUPSET_HEADER_VERSION,
        /// declared further down. The BCKUPSET spelling here differs from the BKPSET used in many
        /// other names, so a search on either spelling misses the other.
        /// </summary>
        public const string MAINUI_BCKUPSET_HEADER_NAME = "MAINUI_BCKUPSET_HEADER_NAME";
        public const string MAINUI_BCKUPSET_HEADER_SIZE = "MAINUI_BCKUPSET_HEADER_SIZE";
        public const string MAINUI_BCKUPSET_HEADER_DATEMODIFIED = "MAINUI_BCKUPSET_HEADER_DATEMODIFIED";
        /// <summary>
        /// MAINUI_RESTORESET_HEADER_NAME and MAINUI_TRASHSET_HEADER_NAME are the only HEADER_NAME
        /// keys for their sets. No SIZE or DATEMODIFIED keys are declared for these two prefixes.
        /// </summary>
        public const string MAINUI_RESTORESET_HEADER_NAME = "MAINUI_RESTORESET_HEADER_NAME";
        public const string MAINUI_TRASHSET_HEADER_NAME = "MAINUI_TRASHSET_HEADER_NAME";
        public const string LBL_MAINUI_SELECT_FILES_FOR_BKP = "LBL_MAINUI_SELECT_FILES_FOR_BKP";
        public const string LBL_MAINUI_NEXT_SCH_EVENT = "LBL_MAINUI_NEXT_SCH_EVENT";
        /// <summary>
        /// Of the four LBL_MAINUI_SCH_ keys here, three start with LBL_MAINUI_SCH_BKP_STAT_.
        /// LBL_MAINUI_SCH_BKPSET_EMPTY does not, so a prefix test on the STAT_ form covers only
        /// three of the four.
        /// </summary>
        public const string LBL_MAINUI_SCH_BKP_STAT_DISABLED = "LBL_MAINUI_SCH_BKP_STAT_DISABLED";
        public const string LBL_MAINUI_SCH_BKPSET_EMPTY = "LBL_MAINUI_SCH_BKPSET_EMPTY";
        public const string LBL_MAINUI_SCH_BKP_STAT_NO_EVENT = "LBL_MAINUI_SCH_BKP_STAT_NO_EVENT";
        public const string LBL_MAINUI_SCH_BKP_STAT_IMDTE = "LBL_MAINUI_SCH_BKP_STAT_IMDTE";
        /// <summary>
        /// LBL_MAINUI_SEARCHPORTABLE and LBL_MAINUI_SEARCHACCOUNT end with the text of the
        /// unprefixed SEARCHPORTABLE and SEARCHACCOUNT declared later. Each pair is still two
        /// distinct keys.
        /// </summary>
        public const string LBL_MAINUI_SEARCHPORTABLE = "LBL_MAINUI_SEARCHPORTABLE";
        public const string LBL_MAINUI_SEARCHACCOUNT = "LBL_MAINUI_SEARCHACCOUNT";
        public const string LBL_MAINUI_RST_HEADER = "LBL_MAINUI_RST_HEADER";
        public const string LBL_MAINUI_SYNC_HEADER = "LBL_MAINUI_SYNC_HEADER";
        /// <summary>
        /// The ACT_TITLE1/2, DIS_TITLE1/2 and EN_TITLE1/2 suffixes here also appear after
        /// MSG_ID_SYNC_ further down. Sharing a suffix does not make keys equal:
        /// LBL_MAINUI_SYNC_ACT_TITLE1 and MSG_ID_SYNC_ACT_TITLE1 are different strings.
        /// </summary>
        public const string LBL_MAINUI_SYNC_ACT_TITLE1 = "LBL_MAINUI_SYNC_ACT_TITLE1";
        public const string LBL_MAINUI_SYNC_ACT_TITLE2 = "LBL_MAINUI_SYNC_ACT_TITLE2";
        public const string LBL_MAINUI_SYNC_ACTIVATE = "LBL_MAINUI_SYNC_ACTIVATE";
        public const string LBL_MAINUI_SYNC_DIS_TITLE1 = "LBL_MAINUI_SYNC_DIS_TITLE1";
        public const string LBL_MAINUI_SYNC_DIS_TITLE2 = "LBL_MAINUI_SYNC_DIS_TITLE2";
        public const string LBL_MAINUI_SYNC_EN_TITLE1 = "LBL_MAINUI_SYNC_EN_TITLE1";
        public const string LBL_MAINUI_SYNC_EN_TITLE2 = "LBL_MAINUI_SYNC_EN_TITLE2";
        /// <summary>
        /// LBL_MAINUI_LOCAL_BKP_ADD_BKSET and LBL_MAINUI_LOCAL_BKP_CHANGE_BKSET end with the same
        /// text as MSG_ADD_BKSET and MSG_CHANGE_BKSET declared later. The prefixes keep all four
        /// values distinct.
        /// </summary>
        public const string LBL_MAINUI_LOCALBKP_HEADER = "LBL_MAINUI_LOCALBKP_HEADER";
        public const string LBL_MAINUI_LOCAL_BKP_ADD_BKSET = "LBL_MAINUI_LOCAL_BKP_ADD_BKSET";
        public const string LBL_MAINUI_LOCAL_BKP_CHANGE_BKSET = "LBL_MAINUI_LOCAL_BKP_CHANGE_BKSET";
        /// <summary>
        /// Each MSG_ADVBKP_ family on these lines has a MSG1, MSG2 and HEADER key, except SYSSTATE.
        /// SYSSTATE has a single MSG key without a digit, plus HEADER. Example:
        /// MSG_ADVBKP_SQL_PNL_MSG + 1 gives a declared value, but MSG_ADVBKP_SYSSTATE_PNL_MSG + 1
        /// gives a string that matches no constant here.
        /// </summary>
        public const string MSG_ADVBKP_SQL_PNL_MSG1 = "MSG_ADVBKP_SQL_PNL_MSG1";
        public const string MSG_ADVBKP_SQL_PNL_MSG2 = "MSG_ADVBKP_SQL_PNL_MSG2";
        public const string MSG_ADVBKP_SQL_PNL_HEADER = "MSG_ADVBKP_SQL_PNL_HEADER";
        public const string MSG_ADVBKP_EXCH_PNL_MSG1 = "MSG_ADVBKP_EXCH_PNL_MSG1";
        public const string MSG_ADVBKP_EXCH_PNL_MSG2 = "MSG_ADVBKP_EXCH_PNL_MSG2";
        public const string MSG_ADVBKP_EXCH_PNL_HEADER = "MSG_ADVBKP_EXCH_PNL_HEADER";
        public const string MSG_ADVBKP_SHAREPOINT_PNL_MSG1 = "MSG_ADVBKP_SHAREPOINT_PNL_MSG1";
        public const string MSG_ADVBKP_SHAREPOINT_PNL_MSG2 = "MSG_ADVBKP_SHAREPOINT_PNL_MSG2";
        public const string MSG_ADVBKP_SHAREPOINT_PNL_HEADER = "MSG_ADVBKP_SHAREPOINT_PNL_HEADER";
        /// <summary>
        /// Unlike its neighbours, this key carries no trailing digit, so its value ends in PNL_MSG.
        /// </summary>
        public const string MSG_ADVBKP_SYSSTATE_PNL_MSG = "MSG_ADVBKP_SYSSTATE_PNL_MSG";
        public const string MSG_ADVBKP_SYSSTATE_PNL_HEADER = "MSG_ADVBKP_SYSSTATE_PNL_HEADER";
        public const string MSG_ADVBKP_HYPERV_PNL_MSG1 = "MSG_ADVBKP_HYPERV_PNL_MSG1";
        public const string MSG_ADVBKP_HYPERV_PNL_MSG2 = "MSG_ADVBKP_HYPERV_PNL_MSG2";
        public const string MSG_ADVBKP_HYPERV_PNL_HEADER = "MSG_ADVBKP_HYPERV_PNL_HEADER";
        public const string MSG_ADVBKP_BRICK_PNL_MSG1 = "MSG_ADVBKP_BRICK_PNL_MSG1";
        public const string MSG_ADVBKP_BRICK_PNL_MSG2 = "MSG_ADVBKP_BRICK_PNL_MSG2";
        public const string MSG_ADVBKP_BRICK_PNL_HEADER = "MSG_ADVBKP_BRICK_PNL_HEADER";
        public const string MSG_ADVBKP_ORACLE_PNL_MSG1 = "MSG_ADVBKP_ORACLE_PNL_MSG1";
        public const string MSG_ADVBKP_ORACLE_PNL_MSG2 = "MSG_ADVBKP_ORACLE_PNL_MSG2";
        public const string MSG_ADVBKP_ORACLE_PNL_HEADER = "MSG_ADVBKP_ORACLE_PNL_HEADER";
        /// <summary>
        /// These seven values all end in _BKP_RST and are pairwise distinct. EXCHANGE_BKP_RST and
        /// EXCH_BRICK_BKP_RST start differently after EXCH, so a prefix test on EXCHANGE_ matches
        /// only the first of them.
        /// </summary>
        public const string SQLSERVER_BKP_RST = "SQLSERVER_BKP_RST";
        public const string EXCHANGE_BKP_RST = "EXCHANGE_BKP_RST";
        public const string ORACLE_SERVER_BKP_RST = "ORACLE_SERVER_BKP_RST";
        public const string EXCH_BRICK_BKP_RST = "EXCH_BRICK_BKP_RST";
        public const string SYS_STATE_BKP_RST = "SYS_STATE_BKP_RST";
        public const string SHAREPOINT_BKP_RST = "SHAREPOINT_BKP_RST";
        public const string VMWARE_BKP_RST = "VMWARE_BKP_RST";
        /// <summary>
        /// MSG_WHERE_RESTORE, MSG_WHERE_BACKUP and LBLWHERETORST are three unrelated strings as far
        /// as comparison goes. None is a prefix of another.
        /// </summary>
        public const string MSG_WHERE_RESTORE = "MSG_WHERE_RESTORE";
        /// <summary>
        /// The TT_SYNC key declared later is an exact prefix of every TT_SYNC_ key here and of
        /// TT_SYNC_SELECTIVE_SYNC. Example: TT_SYNC_HALT starts with TT_SYNC, so a StartsWith test
        /// on TT_SYNC cannot single out TT_SYNC itself; only equality can.
        /// </summary>
        public const string TT_SYNC_QUOTA_USED = "TT_SYNC_QUOTA_USED";
        public const string TT_SYNC_VIEW_SYNC_FOLDER = "TT_SYNC_VIEW_SYNC_FOLDER";
        public const string TT_SYNC_HALT = "TT_SYNC_HALT";
        public const string TT_SYNC_VIEW_MODIFIED = "TT_SYNC_VIEW_MODIFIED";
        public const string TT_SYNC_IN_PROGRESS = "TT_SYNC_IN_PROGRESS";
        public const string TT_SYNC_UNLINK_COMPUTER = "TT_SYNC_UNLINK_COMPUTER";
        public const string TT_SYNC_LINK_COMPUTER = "TT_SYNC_LINK_COMPUTER";
        /// <summary>
        /// TT_AUTOPAUSE, declared later, is a prefix of TT_AUTOPAUSECHECKBANDWIDTH with no
        /// separator between them. Prefix matching on TT_AUTOPAUSE therefore matches both keys.
        /// </summary>
        public const string TT_AUTOPAUSECHECKBANDWIDTH = "TT_AUTOPAUSECHECKBANDWIDTH";
        public const string TT_CPU_THROTTLE = "TT_CPU_THROTTLE";
        public const string TT_BWTHROTTLE = "TT_BWTHROTTLE";
        /// <summary>
        /// TT_ENABLEMANUALSETTINGS, TT_AUTOIESETTINGS and TT_ENABLEPROXYAUTHENTICATION share the
        /// word SETTINGS or ENABLE only in part. All three are distinct full keys, and none is a
        /// prefix of another.
        /// </summary>
        public const string TT_ENABLEMANUALSETTINGS = "TT_ENABLEMANUALSETTINGS";
        public const string TT_AUTOIESETTINGS = "TT_AUTOIESETTINGS";
        public const string TT_ENABLEPROXYAUTHENTICATION = "TT_ENABLEPROXYAUTHENTICATION";
        public const string TT_OPTIONAUTOSYNC = "TT_OPTIONAUTOSYNC";
        public const string TT_UNCAUTHENTICATION = "TT_UNCAUTHENTICATION";
        public const string TT_CDP = "TT_CDP";
        public const string TT_VSSFOROPENFILES = "TT_VSSFOROPENFILES";
        public const string TT_VSSTEMPPATH = "TT_VSSTEMPPATH";
        /// <summary>
        /// TT_MPCNAME is an exact prefix of TT_MPCNAME_PORTABLE. MSG_MPC_NAME, declared far below,
        /// has an underscore inside MPC_NAME, so it does not contain TT_MPCNAME's suffix text
        /// MPCNAME.
        /// </summary>
        public const string TT_MPCNAME = "TT_MPCNAME";
        public const string TT_MPCNAME_PORTABLE = "TT_MPCNAME_PORTABLE";
        public const string TT_7DAYSALERT = "TT_7DAYSALERT";
        public const string TT_AUTOSHUTDOWN = "TT_AUTOSHUTDOWN";
        public const string TT_MAPDRIVEHELP = "TT_MAPDRIVEHELP";
        public const string TT_PROXY = "TT_PROXY";
        public const string TT_BANDWIDTH = "TT_BANDWIDTH";
        public const string TT_EXCLUDEHELP = "TT_EXCLUDEHELP";
        public const string TT_VERSIONHELP = "TT_VERSIONHELP";
        public const string TT_RESTOREHELP = "TT_RESTOREHELP";
        /// <summary>
        /// The _IB and _ID endings form two pairs here and at TT_MULTIPROFILE_ID and
        /// TT_MULTIPROFILE_IB. Each pair differs in its last character only, so comparing all but
        /// the last character would merge them.
        /// </summary>
        public const string TT_SLEEPMODEHELP_IB = "TT_SLEEPMODEHELP_IB";
        public const string TT_SLEEPMODEHELP_ID = "TT_SLEEPMODEHELP_ID";
        /// <summary>
        /// TT_STOPSCH is an exact prefix of TT_STOPSCHBACKUP, declared a few lines down, with no
        /// separator in between.
        /// </summary>
        public const string TT_STOPSCH = "TT_STOPSCH";
        public const string TT_SWITCHPROFILE = "TT_SWITCHPROFILE";
        public const string TT_REMEMBER = "TT_REMEMBER";
        public const string TT_MULTIPROFILE_ID = "TT_MULTIPROFILE_ID";
        public const string TT_MULTIPROFILE_IB = "TT_MULTIPROFILE_IB";
        public const string TT_WIFI_TEMP_PATH = "TT_WIFI_TEMP_PATH";
        public const string TT_MINTOTRAY = "TT_MINTOTRAY";
        /// <summary>
        /// TT_CHECKLATEST and TT_CHECK_FOR_LATEST_VER are separate keys. Neither contains the
        /// other, because the second has underscores where the first has none.
        /// </summary>
        public const string TT_CHECKLATEST = "TT_CHECKLATEST";
        /// <summary>
        /// TT_RESUMESCHBACKUP, TT_PAUSESCHBACKUP and TT_STOPSCHBACKUP differ from TT_RESUMEBACKUP,
        /// TT_PAUSEBACKUP and TT_STOPBACKUP further down only by the inner SCH. Each of the six is
        /// its own key.
        /// </summary>
        public const string TT_RESUMESCHBACKUP = "TT_RESUMESCHBACKUP";
        public const string TT_PAUSESCHBACKUP = "TT_PAUSESCHBACKUP";
        public const string TT_HIDEPROGRESS = "TT_HIDEPROGRESS";
        public const string TT_STOPSCHBACKUP = "TT_STOPSCHBACKUP";
        public const string TT_SELECTOPTIONS = "TT_SELECTOPTIONS";
        public const string TT_CLOSESCREEN = "TT_CLOSESCREEN";
        public const string TT_ACCESS_FILES_FROM_WEB = "TT_ACCESS_FILES_FROM_WEB";
        public const string TT_CHECK_FOR_LATEST_VER = "TT_CHECK_FOR_LATEST_VER";
        public const string TT_PREFERENCES = "TT_PREFERENCES";
        public const string TT_REMOTE_MANAGE = "TT_REMOTE_MANAGE";
        public const string TT_SYNC_SELECTIVE_SYNC = "TT_SYNC_SELECTIVE_SYNC";
        public const string TT_EDIT_FOLDER_NAME = "TT_EDIT_FOLDER_NAME";
        public const string TT_SYSTEM_STATE = "TT_SYSTEM_STATE";
        public const string TT_SCHEDULE_BKP_UNDERWAY = "TT_SCHEDULE_BKP_UNDERWAY";
        public const string TT_CLOSE = "TT_CLOSE";
        /// <summary>
        /// TT_SHARE is a prefix of TT_SHAREFILES, and TT_DELETE is a prefix of both TT_DELETEFILES
        /// and TT_DELETETRASHPERMENTLY. The last is spelled PERMENTLY, and the value repeats that
        /// spelling exactly.
        /// </summary>
        public const string TT_TRASH = "TT_TRASH";
        public const string TT_SHARE = "TT_SHARE";
        public const string TT_DELETE = "TT_DELETE";
        public const string TT_RETRIEVE = "TT_RETRIEVE";
        public const string TT_RESTOREDELFILES = "TT_RESTOREDELFILES";
        public const string TT_DELETETRASHPERMENTLY = "TT_DELETETRASHPERMENTLY";
        public const string TT_MOVETRASHBACK = "TT_MOVETRASHBACK";
        public const string TT_SHAREFILES = "TT_SHAREFILES";
        public const string TT_DELETEFILES = "TT_DELETEFILES";
        public const string TT_RESTOREFILES = "TT_RESTOREFILES";
        /// <summary>
        /// TT_ARCHIVECLEAN is a prefix of TT_ARCHIVECLEAN_SEL on the next line, so a prefix test on
        /// the first matches both.
        /// </summary>
        public const string TT_ARCHIVECLEAN = "TT_ARCHIVECLEAN";
        public const string TT_ARCHIVECLEAN_SEL = "TT_ARCHIVECLEAN_SEL";
        public const string TT_BROWSE = "TT_BROWSE";
        public const string TT_STOPRESTORE = "TT_STOPRESTORE";
        public const string TT_STOPBACKUP = "TT_STOPBACKUP";
        public const string TT_RESUMEBACKUP = "TT_RESUMEBACKUP";
        public const string TT_PAUSEBACKUP = "TT_PAUSEBACKUP";
        public const string TT_SHOWPROGRESS = "TT_SHOWPROGRESS";
        public const string TT_UPGRADEHIGHSTORAGE = "TT_UPGRADEHIGHSTORAGE";
        public const string TT_RESTOREWINDOW = "TT_RESTOREWINDOW";
        public const string TT_MAXIMIZE = "TT_MAXIMIZE";
        public const string TT_MINIMIZE = "TT_MINIMIZE";
        /// <summary>
        /// TT_SCHEDULEBACKUPPROGRESS and TT_SCHEDULERESTOREPROGRESS share their first eleven
        /// characters, TT_SCHEDULE, and their last eight, PROGRESS. They differ only in the middle
        /// word.
        /// </summary>
        public const string TT_SCHEDULEBACKUPPROGRESS = "TT_SCHEDULEBACKUPPROGRESS";
        public const string TT_SCHEDULERESTOREPROGRESS = "TT_SCHEDULERESTOREPROGRESS";
        public const string TT_TOTSTORAGESPACEUSED = "TT_TOTSTORAGESPACEUSED";
        public const string TT_BACK = "TT_BACK";
        public const string TT_REGULATEBANDWIDTH = "TT_REGULATEBANDWIDTH";
        public const string TT_AUTOPAUSE = "TT_AUTOPAUSE";
        public const string TT_CHANGEFOLDERNAME = "TT_CHANGEFOLDERNAME";
        /// <summary>
        /// TT_STARTSCLEANUP, TT_STOPSCLEANUP and TT_PERIODICCLEANUP all end with CLEANUP. An
        /// EndsWith test on CLEANUP matches all three; only equality selects one.
        /// </summary>
        public const string TT_STARTSCLEANUP = "TT_STARTSCLEANUP";
        public const string TT_STOPSCLEANUP = "TT_STOPSCLEANUP";
        public const string TT_PERIODICCLEANUP = "TT_PERIODICCLEANUP";
        public const string TT_SYNC = "TT_SYNC";
        public const string TT_SHAREPOINTSERVER = "TT_SHAREPOINTSERVER";
        public const string TT_ORACLESERVER = "TT_ORACLESERVER";
        public const string TT_EXCHANGESERVER = "TT_EXCHANGESERVER";
        /// <summary>
        /// TT_REST_MNU_SEARCH and TT_REST_MNU_RENAME share the prefix TT_REST_MNU_. TT_COL_VERSION
        /// is unrelated to the MAINUI_LOCALTV_COLUMN_VERSION and MAINUI_BCKUPSET_HEADER_VERSION
        /// keys except for the word VERSION.
        /// </summary>
        public const string TT_REST_MNU_SEARCH = "TT_REST_MNU_SEARCH";
        public const string TT_REST_MNU_RENAME = "TT_REST_MNU_RENAME";
        public const string TT_COL_VERSION = "TT_COL_VERSION";
        /// <summary>
        /// Most keys from here to MSG_ID_SYNC_HELP end in _HELP, but MSG_HELP_BROWSE_LOCAL and
        /// MSG_HELP_TOOLTIP_TITLE put HELP right after MSG_. An EndsWith test on _HELP misses those
        /// two.
        /// </summary>
        public const string MSG_BKPSTARTTIME_HELP = "MSG_BKPSTARTTIME_HELP";
        public const string MSG_DAILYSCH_HELP = "MSG_DAILYSCH_HELP";
        public const string MSG_SELDAY_HELP = "MSG_SELDAY_HELP";
        public const string MSG_CUTOFFTIME_HELP = "MSG_CUTOFFTIME_HELP";
        public const string MSG_NOTIFYONDESK_HELP = "MSG_NOTIFYONDESK_HELP";
        public const string MSG_HELP_BROWSE_LOCAL = "MSG_HELP_BROWSE_LOCAL";
        /// <summary>
        /// MSG_ADV_ONLINE_BKP and MSG_ADV_LOCAL_BKP differ only in ONLINE versus LOCAL. They are
        /// separate from the LBL_ADV_ONLINE_BKP_PATH and LBL_ADV_LOCAL_BKP_PATH keys declared
        /// later.
        /// </summary>
        public const string MSG_ADV_ONLINE_BKP = "MSG_ADV_ONLINE_BKP";
        public const string MSG_ADV_LOCAL_BKP = "MSG_ADV_LOCAL_BKP";
        public const string SQL_REFRESH = "SQL_REFRESH";
        /// <summary>
        /// MSG_ONLINE_HELP here and MSG_ONLINE_HLP further down are two separate keys. They differ
        /// in one letter and in length, fifteen characters against fourteen.
        /// </summary>
        public const string MSG_ONLINE_HELP = "MSG_ONLINE_HELP";
        public const string MSG_REFRESH_DRIVES_LIST = "MSG_REFRESH_DRIVES_LIST";
        /// <summary>
        /// MSG_CAL_QUOTA, MSG_CALC_QUOTA_UNDERWAY and the later MSG_CALC_QUOTA are three different
        /// strings. MSG_CAL_QUOTA lacks the C after CAL, so it is not a prefix of either of the
        /// other two.
        /// </summary>
        public const string MSG_CAL_QUOTA = "MSG_CAL_QUOTA";
        public const string MSG_CALC_QUOTA_UNDERWAY = "MSG_CALC_QUOTA_UNDERWAY";
        public const string MSG_SELECTIVE_SYNC = "MSG_SELECTIVE_SYNC";
        public const string MSG_ID_SYNC_PAUSE = "MSG_ID_SYNC_PAUSE";
        public const string MSG_ID_SYNC_RESUME = "MSG_ID_SYNC_RESUME";
        public const string MSG_ID_SEL_SYNC_HELP = "MSG_ID_SEL_SYNC_HELP";
        /// <summary>
        /// MSG_CLEANUPNOW, MSG_PERIODICCLEANUP and MSG_CLEANUPPERCENTAGE are separate from
        /// MSG_BTN_CLEANUP declared later. Note that MSG_CLEANUP is the common prefix of the first
        /// and third only.
        /// </summary>
        public const string MSG_CLEANUPNOW = "MSG_CLEANUPNOW";
        public const string MSG_PERIODICCLEANUP = "MSG_PERIODICCLEANUP";
        public const string MSG_CLEANUPPERCENTAGE = "MSG_CLEANUPPERCENTAGE";
        public const string MSG_ID_SYNC_HELP = "MSG_ID_SYNC_HELP";
        public const string MSG_BROWSE = "MSG_BROWSE";
        public const string MSG_SYNC_QUOTA_HELP = "MSG_SYNC_QUOTA_HELP";
        public const string MSG_CHANGE_SYNC_FOLDER = "MSG_CHANGE_SYNC_FOLDER";
        public const string MSG_VIEW_SYNC_FOLDER = "MSG_VIEW_SYNC_FOLDER";
        public const string MSG_HELP_TOOLTIP_TITLE = "MSG_HELP_TOOLTIP_TITLE";
        /// <summary>
        /// CHKMULTIPROFILE carries no TT_ or MSG_ prefix, so it equals none of the TT_MULTIPROFILE_
        /// keys above.
        /// </summary>
        public const string CHKMULTIPROFILE = "CHKMULTIPROFILE";
        public const string MAINUI_BCKUPSET_HEADER_VERSION = "MAINUI_BCKUPSET_HEADER_VERSION";
        /// <summary>
        /// SEARCHTRASH through SEARCHLOCATION are eight unprefixed keys. SEARCHACCOUNT and
        /// ACCOUNTSEARCH hold the same words in the opposite order, and since comparison is
        /// character by character they are not equal.
        /// </summary>
        public const string SEARCHTRASH = "SEARCHTRASH";
        public const string SEARCHACCOUNT = "SEARCHACCOUNT";
        public const string SEARCHPORTABLE = "SEARCHPORTABLE";
        public const string ACCOUNTSEARCH = "ACCOUNTSEARCH";
        public const string DEVICESEARCH = "DEVICESEARCH";
        public const string ACCOUNTLOCATION = "ACCOUNTLOCATION";
        public const string DEVICELOCATION = "DEVICELOCATION";
        public const string LOCATION = "LOCATION";
        public const string SEARCHLOCATION = "SEARCHLOCATION";
        /// <summary>
        /// MSG_REINDEXINGUNDERWAY, MSG_REINDEXINGCOMPLETE and MSG_REINDEX_DB all start with
        /// MSG_REINDEX. Only the first two continue with ING.
        /// </summary>
        public const string MSG_REINDEXINGUNDERWAY = "MSG_REINDEXINGUNDERWAY";
        public const string MSG_STOPREINDEXING = "MSG_STOPREINDEXING";
        /// <summary>
        /// Several keys across the class start with MSG_STOP, including these, MSG_STOPREINDEXING,
        /// MSG_STOPSCHEDULEDBKP, MSG_STOPNG and MSG_STOPANDEXIT. A prefix test on MSG_STOP matches
        /// all of them.
        /// </summary>
        public const string MSG_STOPBACKUPRESTORE = "MSG_STOPBACKUPRESTORE";
        public const string MSG_STOPDELETE = "MSG_STOPDELETE";
        public const string MSG_STOPPUTBACK = "MSG_STOPPUTBACK";
        public const string MSG_STOPSEARCH = "MSG_STOPSEARCH";
        public const string MSG_STOPSNAPSHOT = "MSG_STOPSNAPSHOT";
        public const string MSG_CANTSELECTNODE = "MSG_CANTSELECTNODE";
        public const string MSG_RESTOREINSTANCE = "MSG_RESTOREINSTANCE";
        public const string MSG_SELECTAUTOBKP = "MSG_SELECTAUTOBKP";
        /// <summary>
        /// MSG_PRIVATEKEY and MSG_PVTKEY, declared later, are different strings. Neither is a
        /// prefix of the other.
        /// </summary>
        public const string MSG_PRIVATEKEY = "MSG_PRIVATEKEY";
        public const string MSG_ENCON_SHARE = "MSG_ENCON_SHARE";
        /// <summary>
        /// MSG_DELETEBKPSET, MSG_FULL_BKPSETDEL, MSG_DELETERSTSET and MSG_FULL_RESSETDEL come in
        /// two pairs. RST and RES are spelled differently within those pairs, and each value
        /// matches its identifier exactly.
        /// </summary>
        public const string MSG_DELETEBKPSET = "MSG_DELETEBKPSET";
        public const string MSG_UPDBCKPSET = "MSG_UPDBCKPSET";
        public const string MSG_FULL_BKPSETDEL = "MSG_FULL_BKPSETDEL";
        public const string MSG_DELETERSTSET = "MSG_DELETERSTSET";
        public const string MSG_FULL_RESSETDEL = "MSG_FULL_RESSETDEL";
        /// <summary>
        /// MSG_BKPUNDERWAY, MSG_BACKUP_UNDERWAY, MSG_LOCALBKPUNDERWAY and LOCAL_BKP_UNDERWAY are
        /// four distinct keys. An EndsWith test on UNDERWAY matches all of them, along with the
        /// REST, DISKIMG and other UNDERWAY keys in this class.
        /// </summary>
        public const string MSG_BKPUNDERWAY = "MSG_BKPUNDERWAY";
        public const string MSG_RSTUNDERWAY = "MSG_RSTUNDERWAY";
        public const string MSG_BKPSETEMPTY = "MSG_BKPSETEMPTY";
        /// <summary>
        /// MSG_SELECTEDFORLOCALBKP is an exact prefix of both MSG_SELECTEDFORLOCALBKP_FAT32 and
        /// MSG_SELECTEDFORLOCALBKP_WARNING, so only full equality separates the three.
        /// </summary>
        public const string MSG_CANTSELECTPDRIVELOCATION = "MSG_CANTSELECTPDRIVELOCATION";
        public const string MSG_SELECTEDFORLOCALBKP = "MSG_SELECTEDFORLOCALBKP";
        public const string MSG_WIFI_BKP_WARNING = "MSG_WIFI_BKP_WARNING";
        public const string MSG_SELECTEDFORLOCALBKP_FAT32 = "MSG_SELECTEDFORLOCALBKP_FAT32";
        public const string MSG_SELECTEDFORLOCALBKP_WARNING = "MSG_SELECTEDFORLOCALBKP_WARNING";
        public const string MSG_SELECTEDFORRESTORE = "MSG_SELECTEDFORRESTORE";
        public const string MSG_SELECTLOCALBKPDRIVE = "MSG_SELECTLOCALBKPDRIVE";
        public const string MSG_CHANGELOCALBKPLOCATION = "MSG_CHANGELOCALBKPLOCATION";
        public const string MSG_PERMISSONDENIED = "MSG_PERMISSONDENIED";
        public const string MSG_ARRANGEANDVERIFYPDATA = "MSG_ARRANGEANDVERIFYPDATA";
        public const string MSG_UPGRADEACCOUNT = "MSG_UPGRADEACCOUNT";
        public const string MSG_NOFILESSELECTEDFORBKP = "MSG_NOFILESSELECTEDFORBKP";
        public const string MSG_CONTINUEBKP = "MSG_CONTINUEBKP";
        public const string MSG_APPCONFIGUREDTOBACKUP = "MSG_APPCONFIGUREDTOBACKUP";
        public const string MSG_APPCONFIGURED = "MSG_APPCONFIGURED";
        public const string MSG_BACKUPPATH = "MSG_BACKUPPATH";
        public const string MSG_SCHSTATUS = "MSG_SCHSTATUS";
        public const string MSG_FOLDERNAMECHAR = "MSG_FOLDERNAMECHAR";
        public const string MSG_FOLDERCANTCREATE = "MSG_FOLDERCANTCREATE";
        public const string MSG_KNOWMORE = "MSG_KNOWMORE";
        /// <summary>
        /// The MSG_BKPS_ keys here and MSG_BKPS_RESVRD_NAME below all end in _NAME except
        /// MSG_BKPS_DEFAULT_SETS. The INAVLID spelling in MSG_BKPS_INAVLID_NAME is kept in its
        /// value.
        /// </summary>
        public const string MSG_BKPS_EMPTY_NAME = "MSG_BKPS_EMPTY_NAME";
        public const string MSG_BKPS_INAVLID_NAME = "MSG_BKPS_INAVLID_NAME";
        public const string MSG_BKPS_DUPLICATE_NAME = "MSG_BKPS_DUPLICATE_NAME";
        public const string MSG_BKPS_DEFAULT_SETS = "MSG_BKPS_DEFAULT_SETS";
        public const string MSG_CUR_BKPSET_EMPTY = "MSG_CUR_BKPSET_EMPTY";
        /// <summary>
        /// MSG_BKPSET_DELETE is a prefix of MSG_BKPSET_DELETE_WITHOUT_NOTE.
        /// MSG_BKPSET_DEFAULT_DELETE does not share that prefix past MSG_BKPSET_DE.
        /// </summary>
        public const string MSG_BKPSET_DELETE = "MSG_BKPSET_DELETE";
        public const string MSG_BKPSET_DELETE_WITHOUT_NOTE = "MSG_BKPSET_DELETE_WITHOUT_NOTE";
        public const string MSG_BKPSET_DEFAULT_DELETE = "MSG_BKPSET_DEFAULT_DELETE";
        public const string MSG_ENC_FLD_SELECT = "MSG_ENC_FLD_SELECT";
        public const string MSG_AC_ENC = "MSG_AC_ENC";
        public const string MSG_BKPS_RESVRD_NAME = "MSG_BKPS_RESVRD_NAME";
        public const string MSG_SNAPSHOTS_FAILED = "MSG_SNAPSHOTS_FAILED";
        public const string MSG_NO_SPL_CHARS = "MSG_NO_SPL_CHARS";
        public const string MSG_REMOVE_FROM_EXCLUDE = "MSG_REMOVE_FROM_EXCLUDE";
        public const string MSG_EXCLUDE_FROM_BACKUP = "MSG_EXCLUDE_FROM_BACKUP";
        public const string MSG_BACKUP_UNDERWAY = "MSG_BACKUP_UNDERWAY";
        public const string MSG_VIEW_TRAY = "MSG_VIEW_TRAY";
        public const string MSG_CANT_EDIT_BKP_LOC = "MSG_CANT_EDIT_BKP_LOC";
        /// <summary>
        /// MSG_SNAPSHOT_ENABLE and MSG_SNAPSHOT_DISABLE both begin with MSG_SNAPSHOT, which is
        /// itself declared as a key a few lines down. So do MSG_SNAPSHOT_SELECTION and
        /// MSG_SNAPSHOT_LIST_GEN.
        /// </summary>
        public const string MSG_SNAPSHOT_ENABLE = "MSG_SNAPSHOT_ENABLE";
        public const string MSG_SNAPSHOT_DISABLE = "MSG_SNAPSHOT_DISABLE";
        public const string MSG_ENC_FODLER_RENAME = "MSG_ENC_FODLER_RENAME";
        public const string MSG_PREV_VER = "MSG_PREV_VER";
        public const string MSG_GEN_VER_LIST = "MSG_GEN_VER_LIST";
        /// <summary>
        /// MSG_CONT_BKPSET is an exact prefix of MSG_CONT_BKPSET_SIZE and
        /// MSG_CONT_BKPSET_DATEMODIFIED. MSG_CONT_RESTSET follows a different pattern after
        /// MSG_CONT_.
        /// </summary>
        public const string MSG_CONT_BKPSET = "MSG_CONT_BKPSET";
        public const string MSG_CONT_BKPSET_SIZE = "MSG_CONT_BKPSET_SIZE";
        public const string MSG_CONT_BKPSET_DATEMODIFIED = "MSG_CONT_BKPSET_DATEMODIFIED";
        public const string MSG_CONT_RESTSET = "MSG_CONT_RESTSET";
        /// <summary>
        /// MSG_DEL_SEL_ITEM and MSG_DEL_ALL_ITEM are separate from MSG_DELETESELECTED and
        /// MSG_DELETE_ALLITEMS declared further down. No pair among the four is equal, even though
        /// the words match.
        /// </summary>
        public const string MSG_DEL_SEL_ITEM = "MSG_DEL_SEL_ITEM";
        public const string MSG_DEL_ALL_ITEM = "MSG_DEL_ALL_ITEM";
        public const string MSG_SELECTED = "MSG_SELECTED";
        public const string MSG_SCH = "MSG_SCH";
        public const string MSG_LSTNG = "MSG_LSTNG";

        public const string MSG_TRASH = "MSG_TRASH";
        public const string MSG_SNAPSHOT = "MSG_SNAPSHOT";

        public const string MSG_LOGIN_URACCT = "MSG_LOGIN_URACCT";

        public const string MSG_LIKE_QUIT_APP = "MSG_LIKE_QUIT_APP";
        public const string MSG_YESNO_CHKBOX = "MSG_YESNO_CHKBOX";
        public const string MSG_SELECT_FOLFIL_BKP = "MSG_SELECT_FOLFIL_BKP";
        public const string MSG_NO_EVENT = "MSG_NO_EVENT";
        public const string MSG_ACTIVTY_LOG = "MSG_ACTIVTY_LOG";
        public const string MSG_SCHBKP = "MSG_SCHBKP";
        public const string MSG_SCHRESTORE = "MSG_SCHRESTORE";
        public const string MSG_SELECT_FOLFIL_RESTORE = "MSG_SELECT_FOLFIL_RESTORE";
        public const string MSG_RETRVNG_DATA = "MSG_RETRVNG_DATA";
        public const string MSG_REINDEX_DB = "MSG_REINDEX_DB";
        public const string MSG_ADV_BKP_RESTORE = "MSG_ADV_BKP_RESTORE";
        /// <summary>
        /// MSG_TIME_ELAPSED and the later MSG_TIME_ELAPS differ by two characters, and
        /// MSG_TIME_ELAPS is a prefix of MSG_TIME_ELAPSED. MSG_EST_TIMELEFT and MSG_TIME_EST are
        /// likewise two separate keys.
        /// </summary>
        public const string MSG_TIME_ELAPSED = "MSG_TIME_ELAPSED";
        public const string MSG_EST_TIMELEFT = "MSG_EST_TIMELEFT";

        /// <summary>
        /// MSG_OUTOF and MSG_OUT_OF, declared near the end, differ by one underscore and are
        /// therefore two keys.
        /// </summary>
        public const string MSG_OUTOF = "MSG_OUTOF";
        /// <summary>
        /// MSG_OF is an exact prefix of MSG_OF_USED and of MSG_OF_MANY, so a StartsWith test on
        /// MSG_OF cannot isolate it.
        /// </summary>
        public const string MSG_OF_USED = "MSG_OF_USED";
        public const string MSG_OF = "MSG_OF";
        public const string MSG_INI_RESTORE = "MSG_INI_RESTORE";
        public const string MSG_REST_UNDERWAY = "MSG_REST_UNDERWAY";
        public const string MSG_STAT_PAUSED = "MSG_STAT_PAUSED";
        public const string MSG_STAT_DISABLED = "MSG_STAT_DISABLED";
        public const string MSG_SHARING = "MSG_SHARING";
        /// <summary>
        /// MSG_ADD_BKPSET and MSG_ADD_BKSET, declared later, differ by a single P. Example:
        /// MSG_ADD_BKPSET has fourteen characters and MSG_ADD_BKSET has thirteen, so ordinal
        /// equality always tells them apart.
        /// </summary>
        public const string MSG_ADD_BKPSET = "MSG_ADD_BKPSET";
        public const string MSG_REM_BKPSET = "MSG_REM_BKPSET";
        public const string MSG_NO_FILES_SEL_RESTORE = "MSG_NO_FILES_SEL_RESTORE";
        public const string MSG_LIKE_SEL_RESTORE_FUTURE_DATE = "MSG_LIKE_SEL_RESTORE_FUTURE_DATE";
        public const string MSG_RETR_PROP = "MSG_RETR_PROP";
        public const string MSG_BW_SPEED = "MSG_BW_SPEED";
        /// <summary>
        /// The four keys here form two pairs ending in _LOG and _LINK. MSG_EXCLUDE_LOG_LINK
        /// contains LINK as well, so an EndsWith test on LINK matches three of the four.
        /// </summary>
        public const string MSG_EXCLUDE_LOG_LINK = "MSG_EXCLUDE_LOG_LINK";
        public const string MSG_EXCLUDE_LINK = "MSG_EXCLUDE_LINK";
        public const string MSG_CUTOFFTIME_LOG = "MSG_CUTOFFTIME_LOG";
        public const string MSG_CUTOFFTIME_LINK = "MSG_CUTOFFTIME_LINK";
        /// <summary>
        /// MSG_ID_SYNC_ENABLE and MSG_ID_SYNC_MODIFY share the prefix MSG_ID_SYNC_ with the TITLE
        /// keys below, with MSG_ID_SYNC_PAUSE, MSG_ID_SYNC_RESUME and MSG_ID_SYNC_HELP above, and
        /// with MSG_ID_SYNC_DISABLE_MSG further down.
        /// </summary>
        public const string MSG_SINGLE_PROFILE = "MSG_SINGLE_PROFILE";
        public const string MSG_ID_SYNC_ENABLE = "MSG_ID_SYNC_ENABLE";
        public const string MSG_ID_SYNC_MODIFY = "MSG_ID_SYNC_MODIFY";
        public const string MSG_ID_SYNC_DIS_TITLE1 = "MSG_ID_SYNC_DIS_TITLE1";
        public const string MSG_ID_SYNC_DIS_TITLE2 = "MSG_ID_SYNC_DIS_TITLE2";
        public const string MSG_ID_SYNC_EN_TITLE1 = "MSG_ID_SYNC_EN_TITLE1";
        public const string MSG_ID_SYNC_EN_TITLE2 = "MSG_ID_SYNC_EN_TITLE2";
        public const string MSG_ID_SYNC_ACT_TITLE1 = "MSG_ID_SYNC_ACT_TITLE1";
        public const string MSG_ID_SYNC_ACT_TITLE2 = "MSG_ID_SYNC_ACT_TITLE2";
        /// <summary>
        /// MSG_ANOTHER_INSTANCE is not a prefix of MSG_ANOTHER_USER_INSTANCE, but
        /// MSG_NOT_CURRENT_PROFILE is a prefix of MSG_NOT_CURRENT_PROFILE_ANOTHER.
        /// </summary>
        public const string MSG_ANOTHER_USER_INSTANCE = "MSG_ANOTHER_USER_INSTANCE";
        public const string MSG_ANOTHER_INSTANCE = "MSG_ANOTHER_INSTANCE";
        public const string MSG_NOT_CURRENT_PROFILE = "MSG_NOT_CURRENT_PROFILE";
        public const string MSG_NOT_CURRENT_PROFILE_ANOTHER = "MSG_NOT_CURRENT_PROFILE_ANOTHER";
        /// <summary>
        /// MSG_SERVICE_NOT_RUNNING, MSG_TRAY_SERVICE_NOT_RUNNING and MSG_SERVICE_NOT_WORKING are
        /// three keys. An EndsWith test on SERVICE_NOT_RUNNING matches the first two.
        /// </summary>
        public const string MSG_SERVICE_NOT_RUNNING = "MSG_SERVICE_NOT_RUNNING";
        public const string MSG_PVTKEYVERIFICATIONFAILED = "MSG_PVTKEYVERIFICATIONFAILED";
        public const string MSG_DELETESELECTED = "MSG_DELETESELECTED";
        public const string MSG_FORCEBACKUPRESTART = "MSG_FORCEBACKUPRESTART";
        public const string MSG_DELETE_ALLITEMS = "MSG_DELETE_ALLITEMS";
        public const string MSG_DELETESELECTEDPERMANENTLY = "MSG_DELETESELECTEDPERMANENTLY";
        public const string MSG_FOLDERSIZANDCOUNT = "MSG_FOLDERSIZANDCOUNT";
        public const string MSG_FOLDERSIZE = "MSG_FOLDERSIZE";
        public const string MSG_EXECUTE_EMPTY_TRASH = "MSG_EXECUTE_EMPTY_TRASH";
        public const string MSG_REINDEXINGCOMPLETE = "MSG_REINDEXINGCOMPLETE";
        public const string MSG_CLEANINGNOWABORTED = "MSG_CLEANINGNOWABORTED";
        public const string MSG_NOITEMSTODELETE = "MSG_NOITEMSTODELETE";
        public const string MSG_ENTERENCRYPTIONKEY = "MSG_ENTERENCRYPTIONKEY";
        public const string MSG_ENCRYPTIONKEYCONTAIN4ORMORE = "MSG_ENCRYPTIONKEYCONTAIN4ORMORE";
        public const string MSG_ENCRYPTIONKEYCONTAIN6ORMORE = "MSG_ENCRYPTIONKEYCONTAIN6ORMORE";
        public const string MSG_ENCRYPTIONKEYCONTAINSPACE = "MSG_ENCRYPTIONKEYCONTAINSPACE";
        public const string MSG_ENCRYPTIONKEYCONTAINUPTO255 = "MSG_ENCRYPTIONKEYCONTAINUPTO255";
        /// <summary>
        /// MSG_LOGINNOTSUCCESSFUL starts with the text of MSG_LOGIN, declared later, with no
        /// separator. A StartsWith test on MSG_LOGIN therefore also matches this key and
        /// MSG_LOGIN_URACCT.
        /// </summary>
        public const string MSG_LOGINNOTSUCCESSFUL = "MSG_LOGINNOTSUCCESSFUL";
        public const string MSG_PWDCANTEXCEED255 = "MSG_PWDCANTEXCEED255";
        public const string MSG_PVTKEYCANTEXCEED255 = "MSG_PVTKEYCANTEXCEED255";
        public const string MSG_UNABLESETPVTKEY = "MSG_UNABLESETPVTKEY";
        public const string MSG_ENCRYPTKEYSAME = "MSG_ENCRYPTKEYSAME";
        public const string MSG_SNAPSHOT_SELECTION = "MSG_SNAPSHOT_SELECTION";
        public const string MSG_NO_SCH_JOBS = "MSG_NO_SCH_JOBS";
        /// <summary>
        /// MSG_BWTEST_PROG, MSG_BWTEST_UPLOAD and MSG_BWTEST_DNLOAD are separate from MSG_UPLOAD
        /// and MSG_DOWNLOAD declared later. DNLOAD and DOWNLOAD are different spellings, so an
        /// EndsWith test on DOWNLOAD misses MSG_BWTEST_DNLOAD.
        /// </summary>
        public const string MSG_BWTEST_PROG = "MSG_BWTEST_PROG";
        public const string MSG_BWTEST_UPLOAD = "MSG_BWTEST_UPLOAD";
        public const string MSG_BWTEST_DNLOAD = "MSG_BWTEST_DNLOAD";
        public const string MSG_CALC_QUOTA = "MSG_CALC_QUOTA";
        public const string MSG_OF_MANY = "MSG_OF_MANY";
        /// <summary>
        /// MSG_RENAME_SUCC is an exact prefix of MSG_RENAME_SUCC_FROM. MSG_RENAMING starts with
        /// MSG_RENAM but not with MSG_RENAME_.
        /// </summary>
        public const string MSG_MOVING = "MSG_MOVING";
        public const string MSG_RENAMING = "MSG_RENAMING";
        public const string MSG_RENAME_SUCC = "MSG_RENAME_SUCC";
        public const string MSG_RENAME_SUCC_FROM = "MSG_RENAME_SUCC_FROM";
        public const string MSG_TO = "MSG_TO";
        public const string MSG_RENAME_CANC = "MSG_RENAME_CANC";
        public const string MSG_RENAME_ERR = "MSG_RENAME_ERR";
        public const string MSG_RESTORE_LOCATE = "MSG_RESTORE_LOCATE";
        public const string MSG_TRASH_LIST_GEN = "MSG_TRASH_LIST_GEN";
        public const string MSG_SNAPSHOT_LIST_GEN = "MSG_SNAPSHOT_LIST_GEN";
        /// <summary>
        /// MSG_SEARCHING, MSG_SEARCH_DONE and MSG_SEARCH_RET all begin with MSG_SEARCH. Only the
        /// last two continue with an underscore.
        /// </summary>
        public const string MSG_SEARCHING = "MSG_SEARCHING";
        public const string MSG_SEARCH_DONE = "MSG_SEARCH_DONE";
        public const string MSG_SEARCH_RET = "MSG_SEARCH_RET";
        public const string MSG_CALCULATING = "MSG_CALCULATING";
        public const string MSG_ADD_BKSET = "MSG_ADD_BKSET";
        public const string MSG_CHANGE_BKSET = "MSG_CHANGE_BKSET";
        public const string MSG_PREP_FILE_LIST = "MSG_PREP_FILE_LIST";
        public const string MSG_SYNC_FILES_INFO = "MSG_SYNC_FILES_INFO";
        public const string MSG_REMAINING_FILES_INFO = "MSG_REMAINING_FILES_INFO";
        public const string MSG_TOTAL_FILES_INFO = "MSG_TOTAL_FILES_INFO";
        public const string MSG_BACKEDUP_FILES_INFO = "MSG_BACKEDUP_FILES_INFO";
        public const string MSG_RETRYING = "MSG_RETRYING";
        public const string MSG_MORE = "MSG_MORE";
        public const string MSG_MOST_RECENT = "MSG_MOST_RECENT";
        /// <summary>
        /// MSG_BKP_LOCAL_BKP_CANCEL is an exact prefix of MSG_BKP_LOCAL_BKP_CANCEL_FOR_DISK,
        /// declared near the end of the class.
        /// </summary>
        public const string MSG_BKP_LOCAL_DEV = "MSG_BKP_LOCAL_DEV";
        public const string MSG_BKP_LOCAL_BKP_CANCEL = "MSG_BKP_LOCAL_BKP_CANCEL";
        public const string MSG_EST_BKPSET_SIZE = "MSG_EST_BKPSET_SIZE";
        public const string MSG_VER_RST = "MSG_VER_RST";
        /// <summary>
        /// MSG_FILES_SCAN is an exact prefix of MSG_FILES_SCANNING on the next line.
        /// </summary>
        public const string MSG_FILES_SCAN = "MSG_FILES_SCAN";
        public const string MSG_FILES_SCANNING = "MSG_FILES_SCANNING";
        public const string MSG_BTN_CLEANUP = "MSG_BTN_CLEANUP";
        public const string MSG_BTN_STOP = "MSG_BTN_STOP";
        public const string MSG_FONT_MISSING = "MSG_FONT_MISSING";
        /// <summary>
        /// MSG_FILES_PRESENT_LOC, MSG_FILES_PRESENT_ACC and MSG_FILES_PRESENT_DEVC differ only
        /// after MSG_FILES_PRESENT_. A prefix test at that length matches all three.
        /// </summary>
        public const string MSG_FILES_PRESENT_LOC = "MSG_FILES_PRESENT_LOC";

        /// <summary>
        /// MSG_RESTORE_STATUS, MSG_BACKUP_STATUS and MSG_LOCAL_BKP_STATUS all end with _STATUS, as
        /// does the STATUS key declared later. Each remains a separate value.
        /// </summary>
        public const string MSG_RESTORE_STATUS = "MSG_RESTORE_STATUS";
        public const string MSG_BACKUP_STATUS = "MSG_BACKUP_STATUS";

        public const string MSG_LOCAL_BKP_STATUS = "MSG_LOCAL_BKP_STATUS";
        public const string MSG_FILES_PRESENT_ACC = "MSG_FILES_PRESENT_ACC";
        public const string MSG_FILES_PRESENT_DEVC = "MSG_FILES_PRESENT_DEVC";
        public const string MSG_ACCOUNT_CANC = "MSG_ACCOUNT_CANC";
        public const string MSG_ACCOUNT_EXP = "MSG_ACCOUNT_EXP";
        public const string MSG_IB_BKP_PROG = "MSG_IB_BKP_PROG";
        public const string MSG_BKP_PAUSE = "MSG_BKP_PAUSE";
        /// <summary>
        /// The MSG_SCHBKP_ERR_ keys end in ACC_CANC, ACC_MNTC, ACC_EXP and PERM, and MSG_SCHBKP_ERR
        /// is a prefix of all four. The MSG_SCHBKPRST_ERR_ keys below use ACC_CANC, ACC_MNTC,
        /// ACC_EXP and ACC_BLOCKED. Replacing SCHBKP with SCHBKPRST gives a declared key for the
        /// first three endings only.
        /// </summary>
        public const string MSG_SCHBKP_ERR_ACC_CANC = "MSG_SCHBKP_ERR_ACC_CANC";
        public const string MSG_SCHBKP_ERR_ACC_MNTC = "MSG_SCHBKP_ERR_ACC_MNTC";
        public const string MSG_SCHBKP_ERR_ACC_EXP = "MSG_SCHBKP_ERR_ACC_EXP";
        public const string MSG_SCHBKP_ERR_PERM = "MSG_SCHBKP_ERR_PERM";
        public const string MSG_SCHBKP_ERR = "MSG_SCHBKP_ERR";
        /// <summary>
        /// MSG_BKP_ERR_NO_FILES and MSG_RST_ERR_NO_FILES differ in their second word only.
        /// </summary>
        public const string MSG_BKP_ERR_NO_FILES = "MSG_BKP_ERR_NO_FILES";
        public const string MSG_RST_ERR_NO_FILES = "MSG_RST_ERR_NO_FILES";
        public const string MSG_SCHBKPRST_ERR_ACC_CANC = "MSG_SCHBKPRST_ERR_ACC_CANC";
        public const string MSG_SCHBKPRST_ERR_ACC_MNTC = "MSG_SCHBKPRST_ERR_ACC_MNTC";
        public const string MSG_SCHBKPRST_ERR_ACC_EXP = "MSG_SCHBKPRST_ERR_ACC_EXP";
        public const string MSG_SCHBKPRST_ERR_ACC_BLOCKED = "MSG_SCHBKPRST_ERR_ACC_BLOCKED";
        /// <summary>
        /// MSG_RESTORE, MSG_BKP and MSG_LOCALBKP are short keys that are prefixes of many longer
        /// ones. Examples are MSG_RESTORE_STATUS, MSG_BKP_PAUSE and MSG_LOCALBKP_CANTACESS, so
        /// prefix matching on them is not selective.
        /// </summary>
        public const string MSG_PREF_RSYNC = "MSG_PREF_RSYNC";
        public const string MSG_DELETE_ARCHIVE = "MSG_DELETE_ARCHIVE";
        public const string MSG_LOCALBKP_CANTACESS = "MSG_LOCALBKP_CANTACESS";
        public const string MSG_RESTORE = "MSG_RESTORE";
        public const string MSG_BKP = "MSG_BKP";
        public const string MSG_LOCALBKP = "MSG_LOCALBKP";
        public const string MSG_SCHC = "MSG_SCHC";
        public const string LBLWHERETORST = "LBLWHERETORST";
        /// <summary>
        /// MSG_SELECT is a prefix of many keys, among them MSG_SELECTED, MSG_SELECTAUTOBKP and
        /// MSG_SELECT_EXCLUDE_FILES.
        /// </summary>
        public const string MSG_SELECT = "MSG_SELECT";

        public const string MSG_WHERE_BACKUP = "MSG_WHERE_BACKUP";
        /// <summary>
        /// MSG_MY_LOCAL and MSG_MY_ACCOUNT are separate from MSG_LOCAL_DEVICE and
        /// MSG_ONLINE_ACCOUNT declared near the end.
        /// </summary>
        public const string MSG_MY_LOCAL = "MSG_MY_LOCAL";
        public const string MSG_MY_ACCOUNT = "MSG_MY_ACCOUNT";
        public const string MSG_ROOT_CANT_SEL = "MSG_ROOT_CANT_SEL";
        /// <summary>
        /// MSG_WRITE_PER_DEN, MSG_WRITE_ACCESS_PER_ERROR and MSG_RST_WRITE_PER_DENIED are three
        /// keys. The first is not a prefix of the third, because the third begins with MSG_RST_.
        /// </summary>
        public const string MSG_WRITE_PER_DEN = "MSG_WRITE_PER_DEN";
        public const string MSG_SEL_RESTORE_LOC = "MSG_SEL_RESTORE_LOC";
        public const string MSG_SEL_BKP_LOC = "MSG_SEL_BKP_LOC";
        public const string MSG_PATH = "MSG_PATH";
        public const string MSG_ENC_DATA = "MSG_ENC_DATA";
        public const string MSG_WARN_DOESNT_STORE_PVT_KEY = "MSG_WARN_DOESNT_STORE_PVT_KEY";
        public const string MSG_SET_PVT_KEY = "MSG_SET_PVT_KEY";

        //Login
        public const string MSG_ENTER_UNAME_EMAIL = "MSG_ENTER_UNAME_EMAIL";
        /// <summary>
        /// MSG_ENTER_UNAME_EMAIL, on the line above, is an exact prefix of this key.
        /// </summary>
        public const string MSG_ENTER_UNAME_EMAIL_COBRAND = "MSG_ENTER_UNAME_EMAIL_COBRAND";
        public const string MSG_ENTER_PWD = "MSG_ENTER_PWD";
        /// <summary>
        /// MSG_ERROR is a prefix of no other key in this class, while MSG_UNKNOWN_ERROR and
        /// MSG_WRITE_ACCESS_PER_ERROR end with ERROR.
        /// </summary>
        public const string MSG_UNKNOWN_ERROR = "MSG_UNKNOWN_ERROR";
        public const string MSG_MANY_ROWS = "MSG_MANY_ROWS";
        public const string MSG_ERROR = "MSG_ERROR";
        public const string MSG_VALID_EMAIL = "MSG_VALID_EMAIL";
        public const string MSG_INVALID_CHARS = "MSG_INVALID_CHARS";
        public const string MSG_EMAIL_CONTAIN_INVALID_CHARS = "MSG_EMAIL_CONTAIN_INVALID_CHARS";
        /// <summary>
        /// MSG_UNABLE_CON is an exact prefix of each MSG_UNABLE_CON_ key above it.
        /// MSG_UNABLE_TO_CONNECT, a few lines down, does not start with MSG_UNABLE_CON.
        /// </summary>
        public const string MSG_NO_CONNECTION = "MSG_NO_CONNECTION";
        public const string MSG_UNABLE_CON_ENSURE_ASS_EMAIL = "MSG_UNABLE_CON_ENSURE_ASS_EMAIL";
        public const string MSG_MULTIPLE_ACCT_ASS_EMAIL = "MSG_MULTIPLE_ACCT_ASS_EMAIL";
        public const string MSG_UNABLE_CON_ACCT_CANCEL = "MSG_UNABLE_CON_ACCT_CANCEL";
        public const string MSG_UNABLE_CON_ACCT_EXPIRE = "MSG_UNABLE_CON_ACCT_EXPIRE";
        public const string MSG_UNABLE_CON_ACCT_UNDER_MAINT = "MSG_UNABLE_CON_ACCT_UNDER_MAINT";
        public const string MSG_UNABLE_CON_SUB_ACCT_BLOCKED = "MSG_UNABLE_CON_SUB_ACCT_BLOCKED";
        public const string MSG_UNABLE_CON = "MSG_UNABLE_CON";
        /// <summary>
        /// MSG_ACCT_CREATED_PRIOR, two lines down, is a prefix of both
        /// MSG_ACCT_CREATED_PRIOR_DOWNLOAD and MSG_ACCT_CREATED_PRIOR_DOWNLOAD_IDMAC, and the
        /// second of those is a prefix of the third.
        /// </summary>
        public const string MSG_ACCT_CREATED_PRIOR_DOWNLOAD = "MSG_ACCT_CREATED_PRIOR_DOWNLOAD";
        public const string MSG_ACCT_CREATED_PRIOR_DOWNLOAD_IDMAC = "MSG_ACCT_CREATED_PRIOR_DOWNLOAD_IDMAC";
        public const string MSG_ACCT_CREATED_PRIOR = "MSG_ACCT_CREATED_PRIOR";
        public const string MSG_UNABLE_TO_CONNECT = "MSG_UNABLE_TO_CONNECT";
        /// <summary>
        /// MSG_ACCT_MOBILE_ONLY is an exact prefix of MSG_ACCT_MOBILE_ONLY_NOTIFIC on the next
        /// line.
        /// </summary>
        public const string MSG_ACCT_MOBILE_ONLY = "MSG_ACCT_MOBILE_ONLY";
        public const string MSG_ACCT_MOBILE_ONLY_NOTIFIC = "MSG_ACCT_MOBILE_ONLY_NOTIFIC";
        public const string MSG_APPN_SUPPORT_ONLY_AFTER = "MSG_APPN_SUPPORT_ONLY_AFTER";
        /// <summary>
        /// MSG_ENCKEY is a prefix of MSG_ENCKEY_VER_FAIL. MSG_CNFM_ENCKEY only contains ENCKEY at
        /// its end.
        /// </summary>
        public const string MSG_ENCKEY = "MSG_ENCKEY";
        public const string MSG_CNFM_ENCKEY = "MSG_CNFM_ENCKEY";
        public const string MSG_ENCKEY_VER_FAIL = "MSG_ENCKEY_VER_FAIL";
        public const string MSG_LOGIN = "MSG_LOGIN";

        public const string MSG_NOT_FOUND = "MSG_NOT_FOUND";
        public const string MSG_PVTKEY = "MSG_PVTKEY";
        public const string MSG_WWW_IB_COM = "MSG_WWW_IB_COM";
        public const string MSG_WWW_ID_COM = "MSG_WWW_ID_COM";

        /// <summary>
        /// MSG_CLICK is a prefix of MSG_CLICK_DETAILS and MSG_CLICK_HERE declared later.
        /// </summary>
        public const string MSG_CLICK = "MSG_CLICK";
        public const string MSG_ID_INDEX_LINK = "MSG_ID_INDEX_LINK";
        public const string MSG_IB_INDEX_LINK = "MSG_IB_INDEX_LINK";
        public const string MSG_ID_SETUP_LINK = "MSG_ID_SETUP_LINK";
        public const string MSG_BW_INPRGS = "MSG_BW_INPRGS";
        public const string MSG_SIGN_NEW_ACCT = "MSG_SIGN_NEW_ACCT";
        public const string MSG_FG_PWD = "MSG_FG_PWD";
        public const string MSG_ONLINE_HLP = "MSG_ONLINE_HLP";
        /// <summary>
        /// MSG_SEND_ERR_RPT and MSG_SEND_FEDBK_RPT, declared later, share MSG_SEND_ and _RPT but
        /// differ in the middle.
        /// </summary>
        public const string MSG_SEND_ERR_RPT = "MSG_SEND_ERR_RPT";
        public const string MSG_ACC_SETTINGS = "MSG_ACC_SETTINGS";
        public const string MSG_BAND_TEST = "MSG_BAND_TEST";
        public const string MSG_DOWNLOAD = "MSG_DOWNLOAD";
        public const string MSG_UPLOAD = "MSG_UPLOAD";

        /// <summary>
        /// MSG_ID_WARNIG keeps its spelling in its value, so a key spelled WARNING is a different
        /// string.
        /// </summary>
        public const string MSG_ID_WARNIG = "MSG_ID_WARNIG";
        public const string MSG_ID_SETS_ENC_KEY = "MSG_ID_SETS_ENC_KEY";
        public const string MSG_ID_ENTER_EMAIL = "MSG_ID_ENTER_EMAIL";

        /// <summary>
        /// The _LARGEDPI keys extend their neighbours: MSG_ARCHIVE_PER_DELETES is a prefix of
        /// MSG_ARCHIVE_PER_DELETES_LARGEDPI, and the same holds for the MSG_PORT_ pair.
        /// </summary>
        public const string MSG_ARCHIVE_PER_DELETES_LARGEDPI = "MSG_ARCHIVE_PER_DELETES_LARGEDPI";
        public const string MSG_ARCHIVE_PER_DELETES = "MSG_ARCHIVE_PER_DELETES";
        public const string MSG_PORT_ARCHIVE_PER_DELETES_LARGEDPI = "MSG_PORT_ARCHIVE_PER_DELETES_LARGEDPI";
        public const string MSG_PORT_ARCHIVE_PER_DELETES = "MSG_PORT_ARCHIVE_PER_DELETES";
        public const string MSG_DISABLE_SYNC = "MSG_DISABLE_SYNC";
        /// <summary>
        /// MSG_SYNC_UNCHECKED_TREE and MSG_SYNC_CHECKED_TREE differ by the UN in the middle. An
        /// EndsWith test on CHECKED_TREE matches both.
        /// </summary>
        public const string MSG_SYNC_UNCHECKED_TREE = "MSG_SYNC_UNCHECKED_TREE";
        public const string MSG_SYNC_CHECKED_TREE = "MSG_SYNC_CHECKED_TREE";
        public const string MSG_SYNC_RESTAPI_FAIL = "MSG_SYNC_RESTAPI_FAIL";
        public const string MSG_SYNC_FOLDER_EXIST = "MSG_SYNC_FOLDER_EXIST";
        /// <summary>
        /// MSG_ENABLECDPOPTION and MSG_DISABLECDPOPTION share the suffix CDPOPTION. The first is
        /// not contained in the second, since DISABLE is not followed by the text ENABLE.
        /// </summary>
        public const string MSG_ENABLECDPOPTION = "MSG_ENABLECDPOPTION";
        public const string MSG_DISABLECDPOPTION = "MSG_DISABLECDPOPTION";
        public const string MSG_LOGINTOIDRIVE = "MSG_LOGINTOIDRIVE";
        public const string MSG_AUTHENTICATIONFAILED = "MSG_AUTHENTICATIONFAILED";
        public const string MSG_ACCOUNTCANCELED = "MSG_ACCOUNTCANCELED";
        public const string MSG_REMOTEMANAGE = "MSG_REMOTEMANAGE";
        public const string MSG_REMOTEMANAGE_LOGIN = "MSG_REMOTEMANAGE_LOGIN";

        /// <summary>
        /// MSG_LATESTVERSION and MSG_UPGRADETOLATEST are unrelated by prefix. MSG_UPGRADE_LATEST,
        /// declared later, differs from the second by one underscore.
        /// </summary>
        public const string MSG_LATESTVERSION = "MSG_LATESTVERSION";
        public const string MSG_UPGRADETOLATEST = "MSG_UPGRADETOLATEST";
        public const string MSG_WARNINGINTRNLSUPPORT = "MSG_WARNINGINTRNLSUPPORT";

        public const string MSG_STOPSCHEDULEDBKP = "MSG_STOPSCHEDULEDBKP";

        public const string MSG_SCH_MISSED_JOB_CAPTION = "MSG_SCH_MISSED_JOB_CAPTION";

        /// <summary>
        /// MSG_SCH_IN_PROG_ is the shared prefix of these three keys. The third is spelled
        /// IMEDIATE, which matches none of the IMDLY, IMDTLY or IMDTE forms elsewhere.
        /// </summary>
        public const string MSG_SCH_IN_PROG_EDIT = "MSG_SCH_IN_PROG_EDIT";
        public const string MSG_SCH_IN_PROG_NO_SCH_JOB = "MSG_SCH_IN_PROG_NO_SCH_JOB";
        public const string MSG_SCH_IN_PROG_IMEDIATE = "MSG_SCH_IN_PROG_IMEDIATE";
        /// <summary>
        /// MSG_ENTERPROXY is an exact prefix of MSG_ENTERPROXYPORT on the next line.
        /// </summary>
        public const string MSG_ENTERPROXY = "MSG_ENTERPROXY";
        public const string MSG_ENTERPROXYPORT = "MSG_ENTERPROXYPORT";
        public const string MSG_ENTERUSERNAMEFORPROXY = "MSG_ENTERUSERNAMEFORPROXY";
        public const string MSG_ENTERPWDFORPROXY = "MSG_ENTERPWDFORPROXY";
        public const string MSG_PROXYSETTINGSDISABLED = "MSG_PROXYSETTINGSDISABLED";

        public const string MSG_SELECTAUTOSYNC = "MSG_SELECTAUTOSYNC";
        public const string MSG_DISABLEDALLSCHJOBS = "MSG_DISABLEDALLSCHJOBS";
        /// <summary>
        /// MSG_USED_ALLOWED_SPACE, MSG_USED_SPACE, MSG_SYNC_USED_SPACE and
        /// MSG_SYNC_USED_SPACE_SUBACC are four distinct keys. MSG_SYNC_USED_SPACE is a prefix of
        /// the last.
        /// </summary>
        public const string MSG_USED_ALLOWED_SPACE = "MSG_USED_ALLOWED_SPACE";
        public const string MSG_FUTHER_BACKUP_UPGRADE = "MSG_FUTHER_BACKUP_UPGRADE";
        public const string MSG_DATA_PROTECTED_UPTO = "MSG_DATA_PROTECTED_UPTO";
        public const string MSG_MORE_SPACE = "MSG_MORE_SPACE";
        public const string MSG_NOT_SCH_ANY_JOBS = "MSG_NOT_SCH_ANY_JOBS";
        public const string MSG_PAST_WEEK = "MSG_PAST_WEEK";
        public const string MSG_ENTER_EMAIL = "MSG_ENTER_EMAIL";
        public const string MSG_ENTER_FEED_BACK = "MSG_ENTER_FEED_BACK";

        public const string MSG_ID_SYNC_DISABLE_MSG = "MSG_ID_SYNC_DISABLE_MSG";

        public const string MSG_SEND_FEDBK_RPT = "MSG_SEND_FEDBK_RPT";
        public const string MSG_IB_USRNAME = "MSG_IB_USRNAME";

        public const string MSG_USED_SPACE = "MSG_USED_SPACE";

        // Info Tips
        public const string MSG_FILES_CONS_RESTORE = "MSG_FILES_CONS_RESTORE";
        /// <summary>
        /// These six keys form a grid of CONS, FAIL and NOW by RESTORE and BACKUP. Any one of them
        /// is built as MSG_FILES_ + part + _ + operation; for example, FAIL and BACKUP give
        /// MSG_FILES_FAIL_BACKUP.
        /// </summary>
        public const string MSG_FILES_FAIL_RESTORE = "MSG_FILES_FAIL_RESTORE";
        public const string MSG_FILES_NOW_RESTORE = "MSG_FILES_NOW_RESTORE";
        public const string MSG_FILES_CONS_BACKUP = "MSG_FILES_CONS_BACKUP";
        public const string MSG_FILES_FAIL_BACKUP = "MSG_FILES_FAIL_BACKUP";
        public const string MSG_FILES_NOW_BACKUP = "MSG_FILES_NOW_BACKUP";

        /// <summary>
        /// MSG_FLS, MSG_FULLBKP and MSG_INCRMTLBKP are kept exactly as spelled. MSG_FULLBKP and
        /// MSG_FULL_BKPSETDEL differ at the fifth character after MSG_.
        /// </summary>
        public const string MSG_FLS = "MSG_FLS";
        public const string MSG_FULLBKP = "MSG_FULLBKP";
        public const string MSG_INCRMTLBKP = "MSG_INCRMTLBKP";
        public const string MSG_TIME_ELAPS = "MSG_TIME_ELAPS";
        public const string MSG_TIME_EST = "MSG_TIME_EST";
        /// <summary>
        /// MSG_OPTIT_REST and MSG_OPTIT_BKP differ only after MSG_OPTIT_, so a prefix test at that
        /// length matches both.
        /// </summary>
        public const string MSG_OPTIT_REST = "MSG_OPTIT_REST";
        public const string MSG_OPTIT_BKP = "MSG_OPTIT_BKP";
        public const string MSG_ELMERA = "MSG_ELMERA";
        public const string MSG_BRIVEDOR = "MSG_BRIVEDOR";
        public const string MSG_PGRS = "MSG_PGRS";
        public const string MSG_MIRRPATH = "MSG_MIRRPATH";
        public const string MSG_RELPATH = "MSG_RELPATH";
        public const string MSG_CLICK_DETAILS = "MSG_CLICK_DETAILS";
        public const string MSG_PREF = "MSG_PREF";
        public const string MSG_CLICK_HERE = "MSG_CLICK_HERE";
        public const string MSG_TRAY_HELPS = "MSG_TRAY_HELPS";
        public const string MSG_SEL_OPENFLBKP = "MSG_SEL_OPENFLBKP";
        public const string MSG_NEW_ITEM = "MSG_NEW_ITEM";
        public const string MSG_SCHJOB_PRGS = "MSG_SCHJOB_PRGS";
        /// <summary>
        /// MSG_QUOTA_EXCEEDED, MSG_SYNC_QUOTA_EXCEEDED, MSG_LOG_QUOTA_EXCEEDED and
        /// MSG_LOG_QUOTA_EXCEEDED_UPGRADE all contain QUOTA_EXCEEDED. The third is a prefix of the
        /// fourth.
        /// </summary>
        public const string MSG_QUOTA_EXCEEDED = "MSG_QUOTA_EXCEEDED";
        /// <summary>
        /// MSG_START is a prefix of MSG_START_ON, MSG_START_BKP_IMDLY and MSG_START_REST_IMDLY.
        /// MSG_TRAY is a prefix of MSG_TRAY_HELPS and MSG_TRAY_SERVICE_NOT_RUNNING.
        /// </summary>
        public const string MSG_START = "MSG_START";
        public const string MSG_QUIT = "MSG_QUIT";
        public const string MSG_TRAY = "MSG_TRAY";
        public const string MSG_UPGRADE_LATEST = "MSG_UPGRADE_LATEST";
        public const string MSG_STAT = "MSG_STAT";
        public const string MSG_COMPL = "MSG_COMPL";
        /// <summary>
        /// MSG_FILES_BKPD_AGO and MSG_THERE_NOBKP_ATMPT do not share the
        /// MSG_SCHBKP_NOT_TAKEN_FOR_PAST prefix used by the keys that follow.
        /// </summary>
        public const string MSG_FILES_BKPD_AGO = "MSG_FILES_BKPD_AGO";
        public const string MSG_THERE_NOBKP_ATMPT = "MSG_THERE_NOBKP_ATMPT";
        /// <summary>
        /// MSG_SCHBKP_NOT_TAKEN_FOR_PAST is an exact prefix of the five keys that follow it on
        /// these lines. MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS is itself a prefix of the NO_ITEMS and
        /// FOR_ASSIST variants, so only equality selects a single key.
        /// </summary>
        public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST = "MSG_SCHBKP_NOT_TAKEN_FOR_PAST";
        public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST_NO_SCH_JOB = "MSG_SCHBKP_NOT_TAKEN_FOR_PAST_NO_SCH_JOB";
        public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS = "MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS";
        public const string MSG_YOU_HAV_NOT_SCHD_ANY_JOBS = "MSG_YOU_HAV_NOT_SCHD_ANY_JOBS";
        public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_NO_ITEMS = "MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_NO_ITEMS";
        public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST_ACC_BLOCKED = "MSG_SCHBKP_NOT_TAKEN_FOR_PAST_ACC_BLOCKED";
        public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_FOR_ASSIST = "MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_FOR_ASSIST";
        /// <summary>
        /// MSG_YOUR_NXT_SCHED and MSG_YOUR_NXT_SCH_EVENT_NO_SCHJOBS share MSG_YOUR_NXT_SCH. The
        /// first continues with ED and the second with _EVENT.
        /// </summary>
        public const string MSG_YOUR_NXT_SCHED = "MSG_YOUR_NXT_SCHED";
        public const string MSG_START_ON = "MSG_START_ON";
        public const string MSG_NEXT = "MSG_NEXT";
        public const string MSG_OP_START_IMDTLY = "MSG_OP_START_IMDTLY";
        public const string MSG_YOUR_NXT_SCH_EVENT_NO_SCHJOBS = "MSG_YOUR_NXT_SCH_EVENT_NO_SCHJOBS";
        /// <summary>
        /// MSG_ENBLE is a prefix of MSG_ENBLE_JOBS, and MSG_DISABLE is a prefix of
        /// MSG_DISABLE_JOBS, MSG_DISABLE_SYNC and MSG_DISABLE_SCH_JOB. ENBLE keeps its spelling in
        /// both values.
        /// </summary>
        public const string MSG_ENBLE = "MSG_ENBLE";
        public const string MSG_ENBLE_JOBS = "MSG_ENBLE_JOBS";
        public const string MSG_DISABLE = "MSG_DISABLE";
        public const string MSG_DISABLE_JOBS = "MSG_DISABLE_JOBS";
        /// <summary>
        /// MSG_NXT_SCHD_JOB_START_IMDTLY and MSG_NXT_SCHD_JOB_START_ON share everything up to
        /// START_. They are separate from MSG_START_ON and MSG_OP_START_IMDTLY above.
        /// </summary>
        public const string MSG_NXT_SCHD_JOB_START_IMDTLY = "MSG_NXT_SCHD_JOB_START_IMDTLY";
        public const string MSG_NXT_SCHD_JOB_START_ON = "MSG_NXT_SCHD_JOB_START_ON";
        public const string MSG_BKP_PRGS = "MSG_BKP_PRGS";
        public const string MSG_STATUS = "MSG_STATUS";
        public const string MSG_MIN = "MSG_MIN";
        /// <summary>
        /// The MSG_UNABLE_PERFORM_ keys split into BKPOP_REASON_ and RESTOP_REASON_ groups.
        /// Swapping BKPOP for RESTOP gives a declared key only for the PVTENC_FAIL, OP_CANCEL and
        /// UIDPWD_MISMATCH endings.
        /// </summary>
        public const string MSG_UNABLE_PERFORM_BKPOP_REASON_PVTENC_FAIL = "MSG_UNABLE_PERFORM_BKPOP_REASON_PVTENC_FAIL";
        public const string MSG_UNABLE_PERFORM_RESTOP_REASON_PVTENC_FAIL = "MSG_UNABLE_PERFORM_RESTOP_REASON_PVTENC_FAIL";
        public const string MSG_UNABLE_PERFORM_BKPOP_REASON_OP_CANCEL = "MSG_UNABLE_PERFORM_BKPOP_REASON_OP_CANCEL";
        public const string MSG_UNABLE_PERFORM_BKPOP_REASON_OP_FORCERESTART = "MSG_UNABLE_PERFORM_BKPOP_REASON_OP_FORCERESTART";
        public const string MSG_UNABLE_PERFORM_BKPOP_REASON_BACKUPSETVERIFYNOWCLICKED = "MSG_UNABLE_PERFORM_BKPOP_REASON_BACKUPSETVERIFYNOWCLICKED";
        public const string MSG_UNABLE_PERFORM_BKPOP_REASON_EXCLUDELISTCHANGED = "MSG_UNABLE_PERFORM_BKPOP_REASON_EXCLUDELISTCHANGED";
        public const string MSG_UNABLE_PERFORM_BKPOP_REASON_OP_DEVICEID_NOT_FOUND = "MSG_UNABLE_PERFORM_BKPOP_REASON_OP_DEVICEID_NOT_FOUND";
        public const string MSG_UNABLE_PERFORM_RESTOP_REASON_NO_DEST = "MSG_UNABLE_PERFORM_RESTOP_REASON_NO_DEST";
        public const string MSG_UNABLE_PERFORM_RESTOP_REASON_OP_CANCEL = "MSG_UNABLE_PERFORM_RESTOP_REASON_OP_CANCEL";
        public const string MSG_UNABLE_PERFORM_BKPOP_REASON_UIDPWD_MISMATCH = "MSG_UNABLE_PERFORM_BKPOP_REASON_UIDPWD_MISMATCH";
        public const string MSG_UNABLE_PERFORM_RESTOP_REASON_UIDPWD_MISMATCH = "MSG_UNABLE_PERFORM_RESTOP_REASON_UIDPWD_MISMATCH";
        /// <summary>
        /// MSG_BKPOP_ABORTED_DUE_TO_EXCEEDED_QUOTA does not share the MSG_UNABLE_PERFORM_ prefix of
        /// the keys above it.
        /// </summary>
        public const string MSG_BKPOP_ABORTED_DUE_TO_EXCEEDED_QUOTA = "MSG_BKPOP_ABORTED_DUE_TO_EXCEEDED_QUOTA";
        public const string MSG_OPENFILE_TEMPPATH = "MSG_OPENFILE_TEMPPATH";
        public const string MSG_TRAY_SERVICE_NOT_RUNNING = "MSG_TRAY_SERVICE_NOT_RUNNING";
        public const string MSG_SERVICE_NOT_WORKING = "MSG_SERVICE_NOT_WORKING";
        /// <summary>
        /// STATUS is a suffix of MSG_STATUS, LV_STATUS, SCH_COLUMN_HEADER_STATUS and others, yet it
        /// equals none of them.
        /// </summary>
        public const string STATUS = "STATUS";
        /// <summary>
        /// MSG_START_REST_IMDLY and MSG_REST_STARTTIME use REST, while MSG_START_BKP_IMDLY and
        /// LBL_BKP_STARTTIME use BKP. The two pairs are not built from one pattern.
        /// </summary>
        public const string MSG_START_REST_IMDLY = "MSG_START_REST_IMDLY";
        public const string MSG_REST_STARTTIME = "MSG_REST_STARTTIME";

        /// <summary>
        /// MSG_UHAV_SET, MSG_CUT_OFF_SCHBKPOP and MSG_EXAMPLE_EMAIL are kept as spelled.
        /// MSG_EXAMPLE, declared much later, is a prefix of MSG_EXAMPLE_EMAIL.
        /// </summary>
        public const string MSG_UHAV_SET = "MSG_UHAV_SET";
        public const string MSG_CUT_OFF_SCHBKPOP = "MSG_CUT_OFF_SCHBKPOP";
        public const string MSG_EXAMPLE_EMAIL = "MSG_EXAMPLE_EMAIL";

        /// <summary>
        /// IMDTE through WEEKEND are seven unprefixed keys with distinct values, so they can all be
        /// case labels in one switch. WEEKDAYS here is not equal to MSG_WEEKDAYS.
        /// </summary>
        public const string IMDTE = "IMDTE";
        public const string MONTHLY = "MONTHLY";
        public const string HOURLY = "HOURLY";
        public const string DAILY = "DAILY";
        public const string WEEKLY = "WEEKLY";
        public const string WEEKDAYS = "WEEKDAYS";
        public const string WEEKEND = "WEEKEND";
        /// <summary>
        /// The seven day keys SUN to SAT are each three upper case letters. An ordinal comparison
        /// with a mixed-case string such as Sun is unequal.
        /// </summary>
        public const string SUN = "SUN";
        public const string MON = "MON";
        public const string TUE = "TUE";
        public const string WED = "WED";
        public const string THU = "THU";
        public const string FRI = "FRI";
        public const string SAT = "SAT";
        /// <summary>
        /// MSG_INPRGS, MSG_STOPNG, MSG_INVALID_FL and MSG_SEL_ONE_FL are kept exactly as spelled.
        /// MSG_STOPNG also falls under a StartsWith test on MSG_STOP.
        /// </summary>
        public const string MSG_INPRGS = "MSG_INPRGS";
        public const string MSG_DEFLT_BKPSET = "MSG_DEFLT_BKPSET";
        public const string MSG_STOPNG = "MSG_STOPNG";
        public const string MSG_INVALID_FL = "MSG_INVALID_FL";
        public const string MSG_SEL_ONE_FL = "MSG_SEL_ONE_FL";


        /// <summary>
        /// OPERATION, DTTIME, DURATION and FILES equal the tail of the LV_ keys above, and DELETE
        /// and ARCHIVE are unprefixed. Each is distinct from every prefixed key here.
        /// </summary>
        public const string OPERATION = "OPERATION";
        public const string DTTIME = "DTTIME";
        public const string DURATION = "DURATION";
        public const string FILES = "FILES";
        public const string DELETE = "DELETE";
        public const string ARCHIVE = "ARCHIVE";
        /// <summary>
        /// MSG_VIEW_ENTIRE_LOG and MSG_VIEW_LOGS, declared later, share MSG_VIEW_. MSG_VIEW_TRAY
        /// shares it as well.
        /// </summary>
        public const string MSG_VIEW_ENTIRE_LOG = "MSG_VIEW_ENTIRE_LOG";
        public const string MSG_NO_ITEMS = "MSG_NO_ITEMS";
        public const string MSG_SELFOL_ARCHIVE = "MSG_SELFOL_ARCHIVE";

        /// <summary>
        /// CANCEL, NO, YES, OK, CONTINUE, UPGRADE, AUTHENTICATE and VIEW are upper case words whose
        /// values are those exact words. NO is the shortest value in the class at two characters,
        /// and it is a prefix of no other key here.
        /// </summary>
        public const string CANCEL = "CANCEL";
        public const string NO = "NO";
        public const string YES = "YES";
        /// <summary>
        /// VIEWLOG, LOCATE, REST_OPSUMMARY and BKP_OPSUMMARY are unprefixed. REST_OPSUMMARY and
        /// BKP_OPSUMMARY share the suffix _OPSUMMARY.
        /// </summary>
        public const string VIEWLOG = "VIEWLOG";
        public const string LOCATE = "LOCATE";
        public const string REST_OPSUMMARY = "REST_OPSUMMARY";
        public const string BKP_OPSUMMARY = "BKP_OPSUMMARY";
        public const string OK = "OK";
        public const string CONTINUE = "CONTINUE";
        public const string UPGRADE = "UPGRADE";
        public const string AUTHENTICATE = "AUTHENTICATE";
        public const string VIEW = "VIEW";


        /// <summary>
        /// The MSG_WIFI_ keys share that prefix with each other only. MSG_SELECT_WIFI_NOT_CONNECTED
        /// and MSG_BACKUP_WIFI_NOT_CONNECTED, declared later, contain WIFI in the middle instead.
        /// </summary>
        public const string MSG_WIFI_NOT_A_STORAGE = "MSG_WIFI_NOT_A_STORAGE";
        public const string MSG_WIFI_INVALID_CREDENTIALS = "MSG_WIFI_INVALID_CREDENTIALS";
        public const string MSG_WIFI_AUTH_PROG = "MSG_WIFI_AUTH_PROG";
        public const string MSG_WIFI_MAP_PROG = "MSG_WIFI_MAP_PROG";
        public const string MSG_WIFI_EMPTY_USERNAME = "MSG_WIFI_EMPTY_USERNAME";
        public const string MSG_WIFI_CANNOT_ACCESS = "MSG_WIFI_CANNOT_ACCESS";
        public const string MSG_WIFI_CONNECT_ERROR = "MSG_WIFI_CONNECT_ERROR";
        /// <summary>
        /// MSG_WIFI_CANNOT_ACCESS is an exact prefix of MSG_WIFI_CANNOT_ACCESS_SHARE.
        /// </summary>
        public const string MSG_WIFI_CANNOT_ACCESS_SHARE = "MSG_WIFI_CANNOT_ACCESS_SHARE";
        public const string MSG_WIFI_SCH_IN_PROG = "MSG_WIFI_SCH_IN_PROG";

        //Exchange Function strings
        public const string MSG_EXCH_RESTORECOMPLETE = "MSG_EXCH_RESTORECOMPLETE";
        /// <summary>
        /// Most keys in this group start with MSG_EXCH_. MSG_BKPSET_ERROR and MSG_INVALIDFOLDER_BKP
        /// sit among them without that prefix, so a filter on MSG_EXCH_ skips those two.
        /// </summary>
        public const string MSG_EXCH_RESTOREFAILED = "MSG_EXCH_RESTOREFAILED";
        public const string MSG_EXCH_NOTINSTALLED = "MSG_EXCH_NOTINSTALLED";
        /// <summary>
        /// MSG_EXCH_SELECTTEMPLOC is an exact prefix of MSG_EXCH_SELECTTEMPLOC_RESTORE a few lines
        /// down.
        /// </summary>
        public const string MSG_EXCH_SELECTTEMPLOC = "MSG_EXCH_SELECTTEMPLOC";
        public const string MSG_EXCH_SELECTPUBFOLDER_BKP = "MSG_EXCH_SELECTPUBFOLDER_BKP";
        public const string MSG_BKPSET_ERROR = "MSG_BKPSET_ERROR";
        public const string MSG_EXCH_SELECTPUBFOLDER_RESTORE = "MSG_EXCH_SELECTPUBFOLDER_RESTORE";
        public const string MSG_INVALIDFOLDER_BKP = "MSG_INVALIDFOLDER_BKP";
        public const string MSG_EXCH_SELECTTEMPLOC_RESTORE = "MSG_EXCH_SELECTTEMPLOC_RESTORE";
        public const string MSG_EXCH_SELECT_LOCAL_RST_LOCN = "MSG_EXCH_SELECT_LOCAL_RST_LOCN";
        public const string MSG_EXCH_REC_DB = "MSG_EXCH_REC_DB";
        public const string MSG_EXCH_RESTORE_CNF = "MSG_EXCH_RESTORE_CNF";
        public const string MSG_EXCH_CHECK_DB = "MSG_EXCH_CHECK_DB";
        public const string MSG_EXCH_SELECTEXCHBKPFLDR_RESTORE = "MSG_EXCH_SELECTEXCHBKPFLDR_RESTORE";

        //Backup Brick Specific
        public const string MSG_BRICK_SELECTTEMPLOC_BKP = "MSG_BRICK_SELECTTEMPLOC_BKP";
        /// <summary>
        /// MSG_BRICK_INAVLIDFILE keeps its spelling in its value. MSG_BRICK_SELECTPSTFILE is a
        /// prefix of MSG_BRICK_SELECTPSTFILE_RESTORE.
        /// </summary>
        public const string MSG_BRICK_SELECTPSTFILE = "MSG_BRICK_SELECTPSTFILE";
        public const string MSG_BRICK_INAVLIDFILE = "MSG_BRICK_INAVLIDFILE";
        public const string MSG_BRICK_RESTORECOMPLETE = "MSG_BRICK_RESTORECOMPLETE";
        public const string MSG_BRICK_SELECTPSTFILE_RESTORE = "MSG_BRICK_SELECTPSTFILE_RESTORE";
        public const string MSG_OFFICE365_SELOFLFILE_RESTORE = "MSG_OFFICE365_SELOFLFILE_RESTORE";
        public const string MSG_BRICK_PSTMAILBOXSAME = "MSG_BRICK_PSTMAILBOXSAME";
        public const string MSG_BRICK_EIS_NOTRUNNING = "MSG_BRICK_EIS_NOTRUNNING";
        public const string MSG_BRICK_INSTALL_EXCHMPI = "MSG_BRICK_INSTALL_EXCHMPI";
        public const string MSG_BRICK_EXCHMPILINK = "MSG_BRICK_EXCHMPILINK";
        public const string MSG_BRICK_SELMAILBOX = "MSG_BRICK_SELMAILBOX";
        /// <summary>
        /// The MSG_ORC_ keys sit under the preceding group comment. Comments and grouping have no
        /// effect on a constant's value or on how it compares.
        /// </summary>
        public const string MSG_ORC_LOGIN_USERNAME = "MSG_ORC_LOGIN_USERNAME";
        public const string MSG_ORC_LOGIN_PASSWORD = "MSG_ORC_LOGIN_PASSWORD";
        public const string MSG_ORC_LOGIN_HOST = "MSG_ORC_LOGIN_HOST";
        public const string MSG_ORC_LOGIN_ERROR = "MSG_ORC_LOGIN_ERROR";
        public const string MSG_ORC_ARCHIVELOGERROR = "MSG_ORC_ARCHIVELOGERROR";
        public const string MSG_ORC_NOTINSTALLED = "MSG_ORC_NOTINSTALLED";
        public const string MSG_ORC_BKPFOLDEREMPTY = "MSG_ORC_BKPFOLDEREMPTY";
        public const string MSG_ORC_SELECTBKPFOLDERCAPTION = "MSG_ORC_SELECTBKPFOLDERCAPTION";
        public const string MSG_ORC_SELECTBKPFOLDER = "MSG_ORC_SELECTBKPFOLDER";
        public const string MSG_ORC_RESTOREFAILED = "MSG_ORC_RESTOREFAILED";
        public const string MSG_ORC_RESTORECOMPLETED = "MSG_ORC_RESTORECOMPLETED";


        //System state backup
        public const string MSG_SYSSTATE_SEL_IBSYS_ST_DIR = "MSG_SYSSTATE_SEL_IBSYS_ST_DIR";
        /// <summary>
        /// The MSG_SYSSTATE_ keys differ from the SYS_STATE_ and LBL_SYS_STATE_ keys elsewhere by
        /// the underscore between SYS and STATE.
        /// </summary>
        public const string MSG_SYSSTATE_OS_RST = "MSG_SYSSTATE_OS_RST";
        public const string MSG_SYSSTATE_SELTEMPLOC = "MSG_SYSSTATE_SELTEMPLOC";
        public const string MSG_SYSSTATE_RESTART_MSG = "MSG_SYSSTATE_RESTART_MSG";
        public const string MSG_SYSSTATE_UNABLE_RST = "MSG_SYSSTATE_UNABLE_RST";

        //SqlBkp
        public const string MSG_SQL_SRV_EMPTY = "MSG_SQL_SRV_EMPTY";
        /// <summary>
        /// Not every key in this group starts with MSG_SQL_: LBLSELDBFILE, MSG_SEL_LOCAL_DIR and
        /// others use different prefixes. MSG_SQL_ERR_BKSET is a prefix of MSG_SQL_ERR_BKSETXML.
        /// </summary>
        public const string MSG_SQL_USR_EMPTY = "MSG_SQL_USR_EMPTY";
        public const string MSG_SQL_PSWD_EMPTY = "MSG_SQL_PSWD_EMPTY";
        /// <summary>
        /// MSG_SQL_SEL_DMP is an exact prefix of MSG_SQL_SEL_DMP_RST, declared a few lines down.
        /// </summary>
        public const string MSG_SQL_SEL_DMP = "MSG_SQL_SEL_DMP";
        public const string LBLSELDBFILE = "LBLSELDBFILE";
        public const string MSG_SQL_SEL_DIR = "MSG_SQL_SEL_DIR";
        public const string MSG_SQL_SEL_FILE = "MSG_SQL_SEL_FILE";
        public const string MSG_SQL_SEL_SQL = "MSG_SQL_SEL_SQL";
        public const string MSG_SEL_OFFICE365 = "MSG_SEL_OFFICE365";
        public const string MSG_SQL_SEL_DB = "MSG_SQL_SEL_DB";
        public const string MSG_OFFICE365_SEL_DB = "MSG_OFFICE365_SEL_DB";
        public const string MSG_SQL_ERR_BKSET = "MSG_SQL_ERR_BKSET";
        public const string MSG_SQL_ERR_BKSETXML = "MSG_SQL_ERR_BKSETXML";
        public const string MSG_SQL_RST_COMPLTD = "MSG_SQL_RST_COMPLTD";
        public const string MSG_SQL_SEL_DMP_RST = "MSG_SQL_SEL_DMP_RST";
        public const string MSG_SEL_LOCAL_DIR = "MSG_SEL_LOCAL_DIR";
        public const string MSG_SQL_REM_DMP = "MSG_SQL_REM_DMP";
        public const string MSG_SQL_DB_NO_EMPTY = "MSG_SQL_DB_NO_EMPTY";
        public const string MSG_SQL_ADM_PRVG = "MSG_SQL_ADM_PRVG";
        public const string MSG_OFFICE365_NO_DBS = "MSG_OFFICE365_NO_DBS";

        //Sharepoint
        public const string MSG_SHP_INSTLD = "MSG_SHP_INSTLD";
        /// <summary>
        /// MSG_SHP_SEL_BKP_DIR is a prefix of MSG_SHP_SEL_BKP_DIR4RST, and MSG_SHP_SEL_WEBSITE is a
        /// prefix of MSG_SHP_SEL_WEBSITE_RST.
        /// </summary>
        public const string MSG_SHP_BKP_TITLE = "MSG_SHP_BKP_TITLE";
        public const string MSG_SHP_RST_TITLE = "MSG_SHP_RST_TITLE";
        public const string MSG_SHP_SEL_BKP_DIR = "MSG_SHP_SEL_BKP_DIR";
        public const string MSG_SHP_SEL_BKP_DIR4RST = "MSG_SHP_SEL_BKP_DIR4RST";
        public const string MSG_SHP_SEL_WEBSITE = "MSG_SHP_SEL_WEBSITE";
        public const string MSG_SHP_SEL_TMP_LOC = "MSG_SHP_SEL_TMP_LOC";
        public const string MSG_SHP_SEL_WEBSITE_RST = "MSG_SHP_SEL_WEBSITE_RST";
        public const string MSG_SHP_VIEW_LOG = "MSG_SHP_VIEW_LOG";

        /// <summary>
        /// MSG_TAB_RESTORE_PROGRESS and MSG_BKPSET_SAVE_SUCCESS stand alone by prefix.
        /// MSG_BKPSET_SAVE_SUCCESS shares MSG_BKPSET_ with MSG_BKPSET_ERROR and the
        /// MSG_BKPSET_DELETE keys.
        /// </summary>
        public const string MSG_TAB_RESTORE_PROGRESS = "MSG_TAB_RESTORE_PROGRESS";
        public const string MSG_BKPSET_SAVE_SUCCESS = "MSG_BKPSET_SAVE_SUCCESS";

        //Hyperv
        public const string MSG_HYP_SEL_VM_BKP = "MSG_HYP_SEL_VM_BKP";
        /// <summary>
        /// MSG_HYP_ is a different prefix from HYPERV_ and MSG_ADV_HYPERV_, so a filter on one of
        /// them misses the others. MSG_RUN and MSG_STOPANDEXIT have no HYP part at all.
        /// </summary>
        public const string MSG_HYP_SEL_VM_RST = "MSG_HYP_SEL_VM_RST";
        public const string MSG_HYP_SEL_DIR = "MSG_HYP_SEL_DIR";
        public const string MSG_HYP_TMP_LOC_BKP = "MSG_HYP_TMP_LOC_BKP";
        public const string MSG_RUN = "MSG_RUN";
        public const string MSG_STOPANDEXIT = "MSG_STOPANDEXIT";

        /// <summary>
        /// MSG_TOO_MANY_ATTEMPTS and MSG_TOO_MANY_SIGNIN_ATTEMPTS share MSG_TOO_MANY_ and the
        /// ATTEMPTS ending but are two keys.
        /// </summary>
        public const string MSG_TOO_MANY_ATTEMPTS = "MSG_TOO_MANY_ATTEMPTS";

        /// <summary>
        /// These four keys form a grid of SELECT and BACKUP by WIFI and DRIVE, each ending in
        /// _NOT_CONNECTED. For example, BACKUP and DRIVE give MSG_BACKUP_DRIVE_NOT_CONNECTED.
        /// </summary>
        public const string MSG_SELECT_WIFI_NOT_CONNECTED = "MSG_SELECT_WIFI_NOT_CONNECTED";
        public const string MSG_SELECT_DRIVE_NOT_CONNECTED = "MSG_SELECT_DRIVE_NOT_CONNECTED";
        public const string MSG_BACKUP_WIFI_NOT_CONNECTED = "MSG_BACKUP_WIFI_NOT_CONNECTED";
        public const string MSG_BACKUP_DRIVE_NOT_CONNECTED = "MSG_BACKUP_DRIVE_NOT_CONNECTED";
        public const string MSG_VERIF_FAILED = "MSG_VERIF_FAILED";
        /// <summary>
        /// MSG_BKPNOW_CANT_START is an exact prefix of MSG_BKPNOW_CANT_START_LOGIN, so only
        /// equality separates them.
        /// </summary>
        public const string MSG_BKPNOW_STATUS = "MSG_BKPNOW_STATUS";
        public const string MSG_BKPNOW_CANT_START = "MSG_BKPNOW_CANT_START";
        public const string MSG_BKPNOW_NO_BKPSET = "MSG_BKPNOW_NO_BKPSET";
        public const string MSG_BKPNOW_CANT_START_LOGIN = "MSG_BKPNOW_CANT_START_LOGIN";
        /// <summary>
        /// MSG_SYNC_CUR_FOLDER and MSG_SYNC_INSIDE_FOLDER differ only in the middle word.
        /// MSG_SYNC_FOLDER_EXIST and MSG_SYNC_FOLDER_CONFIG start with MSG_SYNC_FOLDER instead.
        /// </summary>
        public const string MSG_SYNC_CUR_FOLDER = "MSG_SYNC_CUR_FOLDER";
        public const string MSG_SYNC_INSIDE_FOLDER = "MSG_SYNC_INSIDE_FOLDER";
        public const string MSG_PROD_UPDATE_UNDERWAY = "MSG_PROD_UPDATE_UNDERWAY";

        //PROFILE
        public const string LBL_ADV_ONLINE_BKP_PATH = "LBL_ADV_ONLINE_BKP_PATH";
        /// <summary>
        /// The ADV pair has only ONLINE and LOCAL path keys. Most later PROFILE groups also have a
        /// LOCAL_ENC key; for example, LBL_ADV_LOCAL_ENC_BKP_PATH is not declared, while
        /// LBL_BRICK_LOCAL_ENC_BKP_PATH is.
        /// </summary>
        public const string LBL_ADV_LOCAL_BKP_PATH = "LBL_ADV_LOCAL_BKP_PATH";

        //PROFILE
        public const string LBL_SYS_STATE_ONLINE_BKP_PATH = "LBL_SYS_STATE_ONLINE_BKP_PATH";
        /// <summary>
        /// The SYS_STATE group has ONLINE, LOCAL and LOCAL_ENC path keys. The LOCAL_ENC key is
        /// separated from the other two by a blank line, which has no effect on it.
        /// </summary>
        public const string LBL_SYS_STATE_LOCAL_BKP_PATH = "LBL_SYS_STATE_LOCAL_BKP_PATH";

        public const string LBL_SYS_STATE_LOCAL_ENC_BKP_PATH = "LBL_SYS_STATE_LOCAL_ENC_BKP_PATH";

        //PROFILE
        public const string LBL_SQL_ONLINE_BKP_PATH = "LBL_SQL_ONLINE_BKP_PATH";
        /// <summary>
        /// Two families are interleaved here, each with ONLINE, LOCAL and LOCAL_ENC keys.
        /// Declaration order does not matter for constants, so the interleaving changes no value.
        /// </summary>
        public const string LBL_OFFICE365_ONLINE_BKP_PATH = "LBL_OFFICE365_ONLINE_BKP_PATH";
        public const string LBL_SQL_LOCAL_BKP_PATH = "LBL_SQL_LOCAL_BKP_PATH";
        public const string LBL_OFFICE365_LOCAL_BKP_PATH = "LBL_OFFICE365_LOCAL_BKP_PATH";
        public const string LBL_SQL_LOCAL_ENC_BKP_PATH = "LBL_SQL_LOCAL_ENC_BKP_PATH";
        public const string LBL_OFFICE365_LOCAL_ENC_BKP_PATH = "LBL_OFFICE365_LOCAL_ENC_BKP_PATH";

        //PROFILE
        public const string LBL_BRICK_ONLINE_BKP_PATH = "LBL_BRICK_ONLINE_BKP_PATH";
        /// <summary>
        /// The BRICK, ORA, HYPV, EXCH and SHPT groups each follow the pattern LBL_ + name +
        /// _ONLINE_BKP_PATH, _LOCAL_BKP_PATH and _LOCAL_ENC_BKP_PATH. For example, ORA with
        /// LOCAL_ENC gives LBL_ORA_LOCAL_ENC_BKP_PATH.
        /// </summary>
        public const string LBL_BRICK_LOCAL_BKP_PATH = "LBL_BRICK_LOCAL_BKP_PATH";
        public const string LBL_BRICK_LOCAL_ENC_BKP_PATH = "LBL_BRICK_LOCAL_ENC_BKP_PATH";

        //PROFILE
        public const string LBL_ORA_ONLINE_BKP_PATH = "LBL_ORA_ONLINE_BKP_PATH";
        public const string LBL_ORA_LOCAL_BKP_PATH = "LBL_ORA_LOCAL_BKP_PATH";
        public const string LBL_ORA_LOCAL_ENC_BKP_PATH = "LBL_ORA_LOCAL_ENC_BKP_PATH";

        //PROFILE
        public const string LBL_HYPV_ONLINE_BKP_PATH = "LBL_HYPV_ONLINE_BKP_PATH";
        public const string LBL_HYPV_LOCAL_BKP_PATH = "LBL_HYPV_LOCAL_BKP_PATH";
        public const string LBL_HYPV_LOCAL_ENC_BKP_PATH = "LBL_HYPV_LOCAL_ENC_BKP_PATH";

        //PROFILE
        public const string LBL_EXCH_ONLINE_BKP_PATH = "LBL_EXCH_ONLINE_BKP_PATH";
        public const string LBL_EXCH_LOCAL_BKP_PATH = "LBL_EXCH_LOCAL_BKP_PATH";
        public const string LBL_EXCH_LOCAL_ENC_BKP_PATH = "LBL_EXCH_LOCAL_ENC_BKP_PATH";

        //PROFILE
        public const string LBL_SHPT_ONLINE_BKP_PATH = "LBL_SHPT_ONLINE_BKP_PATH";
        public const string LBL_SHPT_LOCAL_BKP_PATH = "LBL_SHPT_LOCAL_BKP_PATH";
        public const string LBL_SHPT_LOCAL_ENC_BKP_PATH = "LBL_SHPT_LOCAL_ENC_BKP_PATH";

        //Exchange server backup
        //Exchange
        public const string EXCHANGE_MESG_VER_2007 = "EXCHANGE_MESG_VER_2007";
        /// <summary>
        /// EXCHANGE_DISPL_MESG4 is a prefix of EXCHANGE_DISPL_MESG4_MNTC, and EXCHANGE_DISPL_MESG5
        /// is a prefix of EXCHANGE_DISPL_MESG5A. EXCHANGE_DISPL_MESG1 is also a prefix of
        /// EXCHANGE_DISPL_MESG10, so a StartsWith test on MESG1 matches both.
        /// </summary>
        public const string EXCHANGE_MESG_VER_2010 = "EXCHANGE_MESG_VER_2010";
        public const string EXCHANGE_DISPL_MESG1 = "EXCHANGE_DISPL_MESG1";
        public const string EXCHANGE_DISPL_MESG2 = "EXCHANGE_DISPL_MESG2";
        public const string EXCHANGE_DISPL_MESG3 = "EXCHANGE_DISPL_MESG3";
        public const string EXCHANGE_DISPL_MESG4 = "EXCHANGE_DISPL_MESG4";
        public const string EXCHANGE_DISPL_MESG4_MNTC = "EXCHANGE_DISPL_MESG4_MNTC";
        public const string EXCHANGE_DISPL_MESG5 = "EXCHANGE_DISPL_MESG5";
        public const string EXCHANGE_DISPL_MESG5A = "EXCHANGE_DISPL_MESG5A";
        public const string EXCHANGE_DISPL_MESG6 = "EXCHANGE_DISPL_MESG6";
        public const string EXCHANGE_DISPL_MESG7 = "EXCHANGE_DISPL_MESG7";
        public const string EXCHANGE_DISPL_MESG8 = "EXCHANGE_DISPL_MESG8";
        public const string EXCHANGE_DISPL_MESG9 = "EXCHANGE_DISPL_MESG9";
        public const string EXCHANGE_DISPL_MESG10 = "EXCHANGE_DISPL_MESG10";

        //EXCH BRICK
        public const string EXCHBRICK_BKP_LOC = "EXCHBRICK_BKP_LOC";
        /// <summary>
        /// EXCHBRICK_SEL_MAILBOX_BKP and EXCHBRICK_SEL_MAILBOX_RST differ only in their last word.
        /// EXCHBRICK_ has no underscore between EXCH and BRICK, unlike EXCH_BRICK_BKP_RST.
        /// </summary>
        public const string EXCHBRICK_SEL_MAILBOX_BKP = "EXCHBRICK_SEL_MAILBOX_BKP";
        public const string EXCHBRICK_SEL_MAILBOX_RST = "EXCHBRICK_SEL_MAILBOX_RST";


        //Hyperv
        public const string HYPERV_NOT_INSTALLLED = "HYPERV_NOT_INSTALLLED";
        /// <summary>
        /// HYPERV_NOT_INSTALLLED is written with three L characters, and its value repeats that
        /// exactly, so a key with two L characters matches nothing here.
        /// </summary>
        public const string HYPERV_SEL_BKP_DIR = "HYPERV_SEL_BKP_DIR";
        public const string HYPERV_MSG_VM = "HYPERV_MSG_VM";
        public const string HYPERV_RESTORE = "HYPERV_RESTORE";
        public const string HYPERV_RST_FINISH = "HYPERV_RST_FINISH";

        //Oracle
        public const string ORACLE_MSG_1 = "ORACLE_MSG_1";
        /// <summary>
        /// ORACLE_MSG_1 and ORACLE_MSG_2 differ in the final digit only. ORACLE_SEL_BKP_DIR follows
        /// the same _SEL_BKP_DIR ending as HYPERV_SEL_BKP_DIR.
        /// </summary>
        public const string ORACLE_MSG_2 = "ORACLE_MSG_2";
        public const string ORACLE_SEL_BKP_DIR = "ORACLE_SEL_BKP_DIR";

        //SQl
        public const string BKPSET_SIZE_MORE = "BKPSET_SIZE_MORE";
        /// <summary>
        /// SYS_STATE_BKP_DIR sits in the group under the SQl comment. Grouping does not affect its
        /// value, and it differs from MSG_SQL_SEL_BKP_DIR.
        /// </summary>
        public const string SYS_STATE_BKP_DIR = "SYS_STATE_BKP_DIR";
        public const string MSG_SQL_SEL_BKP_DIR = "MSG_SQL_SEL_BKP_DIR";

        //--System State Backup
        public const string SYS_STATE_MSG = "SYS_STATE_MSG";
        /// <summary>
        /// OPEN_ERR_LOG has no prefix, and SYS_STATE_MSG uses SYS_STATE_ rather than the SYS_PNL_
        /// form declared below.
        /// </summary>
        public const string OPEN_ERR_LOG = "OPEN_ERR_LOG";

        //--SQL backup
        public const string SQL_PNL_MSG1 = "SQL_PNL_MSG1";
        /// <summary>
        /// The *_PNL_MSG1 and *_PNL_MSG2 keys from here down have no MSG_ADVBKP_ prefix. For
        /// example, SQL_PNL_MSG1 and MSG_ADVBKP_SQL_PNL_MSG1 are two different keys with a shared
        /// ending.
        /// </summary>
        public const string SQL_PNL_MSG2 = "SQL_PNL_MSG2";

        //--EXCH backup
        public const string EXCH_PNL_MSG1 = "EXCH_PNL_MSG1";
        public const string EXCH_PNL_MSG2 = "EXCH_PNL_MSG2";

        //--Shpt backup
        public const string SHPT_PNL_MSG1 = "SHPT_PNL_MSG1";
        public const string SHPT_PNL_MSG2 = "SHPT_PNL_MSG2";

        //--Brick backup
        public const string BRICK_PNL_MSG1 = "BRICK_PNL_MSG1";
        public const string BRICK_PNL_MSG2 = "BRICK_PNL_MSG2";

        //--Oracle

        public const string ORACLE_PNL_MSG1 = "ORACLE_PNL_MSG1";
        public const string ORACLE_PNL_MSG2 = "ORACLE_PNL_MSG2";

        //--SYS state
        public const string SYS_PNL_MSG = "SYS_PNL_MSG";

        //--HYPERV
        public const string HYPERV_PNL_MSG1 = "HYPERV_PNL_MSG1";
        public const string HYPERV_PNL_MSG2 = "HYPERV_PNL_MSG2";

        //--DISK IMAGE        
        public const string DISKIMG_PNL_MSG1 = "DISKIMG_PNL_MSG1";
        /// <summary>
        /// DISKIMG_PNL_MSG1 and DISKIMG_PNL_MSG2 follow the *_PNL_MSG1 and *_PNL_MSG2 pattern
        /// above. DISKIMG_ is the prefix for every key in this group, which is different from the
        /// DISKIMAGE_ used on a few other keys.
        /// </summary>
        public const string DISKIMG_PNL_MSG2 = "DISKIMG_PNL_MSG2";
        public const string DISKIMG_SEL_BKP_DIR = "DISKIMG_SEL_BKP_DIR";
        public const string DISKIMG_TMPLOC_BKP = "DISKIMG_TMPLOC_BKP";
        public const string DISKIMG_SEL_DRV_BKP = "DISKIMG_SEL_DRV_BKP";
        /// <summary>
        /// DISKIMG_SAME_SRC_BKP and DISKIMG_SAME_SRC_RST differ only in the last word. The same BKP
        /// versus RST split appears in DISKIMG_LBL_BKP_TITLE and DISKIMG_LBL_RST_TITLE.
        /// </summary>
        public const string DISKIMG_SAME_SRC_BKP = "DISKIMG_SAME_SRC_BKP";
        public const string DISKIMG_SAME_SRC_RST = "DISKIMG_SAME_SRC_RST";
        public const string DISKIMG_DRIVE_LIST_LBL_SRC = "DISKIMG_DRIVE_LIST_LBL_SRC";
        public const string DISKIMG_DRIVE_LIST_LBL_DST = "DISKIMG_DRIVE_LIST_LBL_DST";
        public const string DISKIMG_LBL_BKP_TITLE = "DISKIMG_LBL_BKP_TITLE";
        public const string DISKIMG_LBL_RST_TITLE = "DISKIMG_LBL_RST_TITLE";
        public const string DISKIMG_CON_EXT_DRV = "DISKIMG_CON_EXT_DRV";
        public const string DISKIMG_DISKSPACE = "DISKIMG_DISKSPACE";
        /// <summary>
        /// DISKIMG_BKP_CANCEL is a suffix of DISKIMG_LOCAL_BKP_CANCEL and DISKIMG_ONLINE_BKP_CANCEL
        /// but equals neither. DISKIMG_BKP_CANCEL_CNF has it as a prefix.
        /// </summary>
        public const string DISKIMG_BKP_CANCEL_CNF = "DISKIMG_BKP_CANCEL_CNF";
        public const string DISKIMG_BKP_CANCEL = "DISKIMG_BKP_CANCEL";
        public const string DISKIMG_BKP_SUCCESS = "DISKIMG_BKP_SUCCESS";
        /// <summary>
        /// DISKIMG_RST_TERMINATE and DISKIMG_RST_HDD_TERMINATE differ by the inner HDD_, as do
        /// DISKIMG_RST_CNF and DISKIMG_RST_HDD_CNF below.
        /// </summary>
        public const string DISKIMG_BKP_TERMINATE = "DISKIMG_BKP_TERMINATE";
        public const string DISKIMG_RST_TERMINATE = "DISKIMG_RST_TERMINATE";
        public const string DISKIMG_RST_HDD_TERMINATE = "DISKIMG_RST_HDD_TERMINATE";
        public const string DISKIMG_RST_SUCCESS = "DISKIMG_RST_SUCCESS";
        public const string DISKIMG_RST_SEL_IMG = "DISKIMG_RST_SEL_IMG";
        public const string DISKIMG_SEL_DST_DRIVE = "DISKIMG_SEL_DST_DRIVE";
        public const string DISKIMG_OS_DRIVE_SEL = "DISKIMG_OS_DRIVE_SEL";
        public const string DISKIMG_RST_LESS_SIZE = "DISKIMG_RST_LESS_SIZE";
        public const string DISKIMG_RST_CNF = "DISKIMG_RST_CNF";
        public const string DISKIMG_RST_HDD_CNF = "DISKIMG_RST_HDD_CNF";
        public const string DISKIMG_LOCAL_BKP_CANCEL = "DISKIMG_LOCAL_BKP_CANCEL";
        public const string DISKIMG_NO_DRIVE_ID = "DISKIMG_NO_DRIVE_ID";
        /// <summary>
        /// DISKIMG_DRIVE_NOT_READY is a suffix of DISKIMG_SEL_DRIVE_NOT_READY. An EndsWith test on
        /// it matches both keys.
        /// </summary>
        public const string DISKIMG_SEL_DRIVE_NOT_READY = "DISKIMG_SEL_DRIVE_NOT_READY";
        public const string DISKIMG_DRIVE_NOT_READY = "DISKIMG_DRIVE_NOT_READY";
        public const string DISKIMG_SRC_DEST_DRIVE_FAT_NTFS1 = "DISKIMG_SRC_DEST_DRIVE_FAT_NTFS1";
        public const string DISKIMG_SRC_DEST_PERM_ERROR = "DISKIMG_SRC_DEST_PERM_ERROR";
        public const string DISKIMG_FILE_NOTFOUND = "DISKIMG_FILE_NOTFOUND";
        public const string DISKIMG_OTHER_PROFILE = "DISKIMG_OTHER_PROFILE";
        /// <summary>
        /// DISKIMG_INVALID_IMG_FILE, MSG_INVALID_IMAGE_FILE and MSG_INVALID_IMAGE_FAILURE are three
        /// separate keys. IMG and IMAGE are different strings.
        /// </summary>
        public const string DISKIMG_INVALID_IMG_FILE = "DISKIMG_INVALID_IMG_FILE";
        public const string DISKIMG_BKP_DEST_FAT32 = "DISKIMG_BKP_DEST_FAT32";

        /// <summary>
        /// MSG_DISK_IMG_RESTORE_ERR uses DISK_IMG with an underscore, unlike DISKIMG_.
        /// MSG_DSK_IMG_PROGRESS_ERR, a few lines down, uses DSK.
        /// </summary>
        public const string MSG_DISK_IMG_RESTORE_ERR = "MSG_DISK_IMG_RESTORE_ERR";

        //EVS RELATED STRINGS
        public const string MSG_EVS_PROPERTY1 = "MSG_EVS_PROPERTY1";
        /// <summary>
        /// MSG_EVS_PROPERTY1 and MSG_EVS_PROPERTY2 differ only in the final digit.
        /// MSG_ONLINE_BKP_PROGRESS_ERR and MSG_ONLINE_RST_PROGRESS_ERR differ in the middle word.
        /// </summary>
        public const string MSG_EVS_PROPERTY2 = "MSG_EVS_PROPERTY2";
        public const string MSG_ONLINE_BKP_PROGRESS_ERR = "MSG_ONLINE_BKP_PROGRESS_ERR";
        public const string MSG_ONLINE_RST_PROGRESS_ERR = "MSG_ONLINE_RST_PROGRESS_ERR";
        public const string MSG_DSK_IMG_PROGRESS_ERR = "MSG_DSK_IMG_PROGRESS_ERR";
        /// <summary>
        /// MSG_SERVICE_STOP_ERR, MSG_SERVICE_STOPPED and MSG_LOG_SERVICE_STOPPED are distinct.
        /// MSG_SERVICE_STOP is a common prefix of the first two, and MSG_SERVICE_STOP_HELP shares
        /// it too.
        /// </summary>
        public const string MSG_SERVICE_STOP_ERR = "MSG_SERVICE_STOP_ERR";
        public const string MSG_SERVICE_STOPPED = "MSG_SERVICE_STOPPED";
        public const string MSG_INSTALLED_VER = "MSG_INSTALLED_VER";

        public const string MSG_DELETE_RECORD_CONFIRM = "MSG_DELETE_RECORD_CONFIRM";

        //Key to get the display value for realtime scanning option set in the dropdown
        public const string CMB_FREQ_ITEM_REALTIME = "CMB_FREQ_ITEM_REALTIME";

        //Key to get the display value for 30 mins scanning option set in the dropdown
        public const string CMB_FREQ_ITEM_MINS = "CMB_FREQ_ITEM_MINS";

        /// <summary>
        /// The LVW_COL_ prefix is used only by these nine keys, and each differs from the others
        /// after that prefix.
        /// </summary>
        public const string LVW_COL_DBNAME = "LVW_COL_DBNAME";
        public const string LVW_COL_DB_BKPFILE = "LVW_COL_DB_BKPFILE";
        public const string LVW_COL_MOD_DATE = "LVW_COL_MOD_DATE";
        public const string LVW_COL_LOG_MOD = "LVW_COL_LOG_MOD";
        public const string LVW_COL_BKP_DATE = "LVW_COL_BKP_DATE";
        public const string LVW_COL_BKP_TIME = "LVW_COL_BKP_TIME";
        public const string LVW_COL_STATE = "LVW_COL_STATE";
        public const string LVW_COL_VHD_PATH = "LVW_COL_VHD_PATH";
        public const string LVW_COL_IDENTIFIER = "LVW_COL_IDENTIFIER";

        /// <summary>
        /// DISKIMAGE_LV_COL_NAME and SYNC_LV_COL_NAME share the ending _LV_COL_NAME, which is not
        /// the LVW_COL_ form used just above.
        /// </summary>
        public const string DISKIMAGE_LV_COL_NAME = "DISKIMAGE_LV_COL_NAME";
        public const string SYNC_LV_COL_NAME = "SYNC_LV_COL_NAME";

        /// <summary>
        /// MENU_SYNC_STATUS_PAUSE and MENU_SYNC_STATUS_RESTORE share MENU_SYNC_STATUS_. PAUSED and
        /// SYNC_IN_PROGRESS are unprefixed.
        /// </summary>
        public const string MENU_SYNC_STATUS_PAUSE = "MENU_SYNC_STATUS_PAUSE";
        public const string MENU_SYNC_STATUS_RESTORE = "MENU_SYNC_STATUS_RESTORE";
        public const string SYNC_IN_PROGRESS = "SYNC_IN_PROGRESS";
        public const string PAUSED = "PAUSED";

        /// <summary>
        /// MSG_SCH_BKP_IN_PROGRESS is separate from MSG_BKP_IN_PRGRS_SCH, which spells PROGRESS as
        /// PRGRS.
        /// </summary>
        public const string MSG_SCH_BKP_IN_PROGRESS = "MSG_SCH_BKP_IN_PROGRESS";
        // Warning/Error MessageBox from scheduler
        public const string MSG_BKP_IN_PRGRS_STOP_START = "MSG_BKP_IN_PRGRS_STOP_START";
        /// <summary>
        /// MSG_BKP_IN_PRGRS_STOP_START and MSG_BKP_IN_PRGRS_SCH share MSG_BKP_IN_PRGRS_ and differ
        /// only after it.
        /// </summary>
        public const string MSG_BKP_IN_PRGRS_SCH = "MSG_BKP_IN_PRGRS_SCH";

        public const string DISKIMG_ONLINE_BKP_CANCEL = "DISKIMG_ONLINE_BKP_CANCEL";

        /// <summary>
        /// MSG_ADV_COMP_MISSING and MSG_ADV_LOCAL_PROG share only MSG_ADV_ with the BKPPROG keys
        /// further down.
        /// </summary>
        public const string MSG_ADV_COMP_MISSING = "MSG_ADV_COMP_MISSING";
        public const string MSG_ADV_LOCAL_PROG = "MSG_ADV_LOCAL_PROG";
        public const string MSG_LOCALBKPUNDERWAY = "MSG_LOCALBKPUNDERWAY";

        /// <summary>
        /// MSG_USER_DETAILS_REMOVE_WARNING and MSG_USER_SWITCH_WARNING share MSG_USER_ and
        /// _WARNING. MSG_APPCLOSEWARNING does not contain an underscore before WARNING.
        /// </summary>
        public const string MSG_USER_DETAILS_REMOVE_WARNING = "MSG_USER_DETAILS_REMOVE_WARNING";
        public const string MSG_APPCLOSEWARNING = "MSG_APPCLOSEWARNING";
        /// <summary>
        /// MNU_VIEWPROGRESS_1 ends in a digit that is part of the key. No MNU_VIEWPROGRESS_ key
        /// with another digit is declared here.
        /// </summary>
        public const string MNU_VIEWPROGRESS_1 = "MNU_VIEWPROGRESS_1";
        /// <summary>
        /// MSG_NEXT_SCH_EVENT starts with the text of MSG_NEXT. It is distinct from
        /// LBL_MAINUI_NEXT_SCH_EVENT, which has a different prefix.
        /// </summary>
        public const string MSG_NEXT_SCH_EVENT = "MSG_NEXT_SCH_EVENT";

        /// <summary>
        /// MSG_DELETING is a prefix of MSG_DELETING_FROM_TRASH, declared a few lines down.
        /// </summary>
        public const string MSG_DELETING = "MSG_DELETING";
        public const string MSG_SYNC_USED_SPACE = "MSG_SYNC_USED_SPACE";
        public const string MSG_SYNC_USED_SPACE_SUBACC = "MSG_SYNC_USED_SPACE_SUBACC";

        public const string LBLMESSAGE_SER = "LBLMESSAGE_SER";


        /// <summary>
        /// MSG_CONTACT and MSG_RE_ACTIVATE stand alone by prefix. MSG_SCH_REACTIVATE_ACC has
        /// REACTIVATE with no underscore, so it does not contain RE_ACTIVATE.
        /// </summary>
        public const string MSG_USER_SWITCH_WARNING = "MSG_USER_SWITCH_WARNING";
        public const string MSG_WRITE_ACCESS_PER_ERROR = "MSG_WRITE_ACCESS_PER_ERROR";
        public const string MSG_CONTACT = "MSG_CONTACT";
        public const string MSG_RE_ACTIVATE = "MSG_RE_ACTIVATE";
        /// <summary>
        /// These nine keys all match MSG_ADV_ + name + _BKPPROG. The name part is SYS_STATE, SQL,
        /// HYPERV, ORACLE, EXCHANGE, EXCH_BRICK, SHAREPOINT, VMWARE or OFFICE365, and each value is
        /// distinct.
        /// </summary>
        public const string MSG_ADV_SYS_STATE_BKPPROG = "MSG_ADV_SYS_STATE_BKPPROG";
        public const string MSG_ADV_SQL_BKPPROG = "MSG_ADV_SQL_BKPPROG";
        public const string MSG_ADV_HYPERV_BKPPROG = "MSG_ADV_HYPERV_BKPPROG";
        public const string MSG_ADV_ORACLE_BKPPROG = "MSG_ADV_ORACLE_BKPPROG";
        public const string MSG_ADV_EXCHANGE_BKPPROG = "MSG_ADV_EXCHANGE_BKPPROG";
        public const string MSG_ADV_EXCH_BRICK_BKPPROG = "MSG_ADV_EXCH_BRICK_BKPPROG";
        public const string MSG_ADV_SHAREPOINT_BKPPROG = "MSG_ADV_SHAREPOINT_BKPPROG";
        public const string MSG_ADV_VMWARE_BKPPROG = "MSG_ADV_VMWARE_BKPPROG";
        public const string MSG_ADV_OFFICE365_BKPPROG = "MSG_ADV_OFFICE365_BKPPROG";
        /// <summary>
        /// DISKIMG_BKPUNDERWAY and DISKIMG_RESTUNDERWAY have no underscore before UNDERWAY, unlike
        /// LOCAL_BKP_UNDERWAY on the next line.
        /// </summary>
        public const string DISKIMG_BKPUNDERWAY = "DISKIMG_BKPUNDERWAY";
        public const string DISKIMG_RESTUNDERWAY = "DISKIMG_RESTUNDERWAY";
        public const string LOCAL_BKP_UNDERWAY = "LOCAL_BKP_UNDERWAY";
        public const string MSG_BKP_LOCAL_BKP_CANCEL_FOR_DISK = "MSG_BKP_LOCAL_BKP_CANCEL_FOR_DISK";


        /// <summary>
        /// MSG_EVS_LOGIN_ERR_PSWD_NOT_MATCH and MSG_EVS_LOGIN_ERR_PSWDS_NOT_MATCH differ by one S,
        /// so they are two keys of lengths thirty-two and thirty-three.
        /// MSG_EVS_LOGIN_ERR_USER_PWD_RESET is an exact prefix of the _NOTE key after it.
        /// </summary>
        public const string MSG_EVS_LOGIN_ERR_USER_NOT_FOUND = "MSG_EVS_LOGIN_ERR_USER_NOT_FOUND";
        public const string MSG_EVS_LOGIN_ERR_USER_NOT_EXIST = "MSG_EVS_LOGIN_ERR_USER_NOT_EXIST";
        public const string MSG_EVS_LOGIN_ERR_PSWD_NOT_MATCH = "MSG_EVS_LOGIN_ERR_PSWD_NOT_MATCH";
        public const string MSG_EVS_LOGIN_ERR_PSWDS_NOT_MATCH = "MSG_EVS_LOGIN_ERR_PSWDS_NOT_MATCH";
        public const string MSG_EVS_LOGIN_ERR_INVALID_USR = "MSG_EVS_LOGIN_ERR_INVALID_USR";
        public const string MSG_EVS_LOGIN_ERR_INVALID_PWD = "MSG_EVS_LOGIN_ERR_INVALID_PWD";
        public const string MSG_EVS_LOGIN_ERR_USER_PSD_MISMATCH = "MSG_EVS_LOGIN_ERR_USER_PSD_MISMATCH";
        public const string MSG_EVS_LOGIN_ERR_USER_PWD_RESET = "MSG_EVS_LOGIN_ERR_USER_PWD_RESET";
        public const string MSG_EVS_LOGIN_ERR_USER_PWD_RESET_NOTE = "MSG_EVS_LOGIN_ERR_USER_PWD_RESET_NOTE";

        /// <summary>
        /// MSG_DISABLE_SCH_JOB starts with MSG_DISABLE, so it also matches a prefix test on that
        /// shorter key.
        /// </summary>
        public const string MSG_DISABLE_SCH_JOB = "MSG_DISABLE_SCH_JOB";
        /// <summary>
        /// MSG_DAYS, MSG_HR, MSG_MN and MSG_S are short keys. MSG_S is a prefix of every key whose
        /// text continues with S after MSG_, such as MSG_SCH, so it can only be picked out by
        /// equality.
        /// </summary>
        public const string MSG_DAYS = "MSG_DAYS";
        public const string MSG_HR = "MSG_HR";
        public const string MSG_MN = "MSG_MN";
        public const string MSG_S = "MSG_S";
        /// <summary>
        /// MSG_DISK_IMAGE is not a prefix of MSG_DISK_IMG_RESTORE_ERR, since IMAGE and IMG differ
        /// at the fourth letter. MSG_BCKUPRESTRUNNING uses the BCKUP spelling.
        /// </summary>
        public const string MSG_SYNC_FOLDER_CONFIG = "MSG_SYNC_FOLDER_CONFIG";
        public const string MSG_DISK_IMAGE = "MSG_DISK_IMAGE";
        public const string MSG_BCKUPRESTRUNNING = "MSG_BCKUPRESTRUNNING";

        /// <summary>
        /// MSG_CALC_FOLDER_SIZE starts with MSG_CALC, as do MSG_CALC_QUOTA and
        /// MSG_CALC_QUOTA_UNDERWAY. TPSUMMARY_LV has no MSG_ prefix.
        /// </summary>
        public const string MSG_CALC_FOLDER_SIZE = "MSG_CALC_FOLDER_SIZE";
        public const string MSG_DELETING_FROM_TRASH = "MSG_DELETING_FROM_TRASH";
        public const string MSG_TOO_MANY_SIGNIN_ATTEMPTS = "MSG_TOO_MANY_SIGNIN_ATTEMPTS";
        public const string TPSUMMARY_LV = "TPSUMMARY_LV";

        //sync messages
        public const string MSG_FOLDER_MISSING = "MSG_FOLDER_MISSING";
        public const string MSG_FILE_MISSING = "MSG_FILE_MISSING";
        /// <summary>
        /// MSG_SYNC_SYNCUP is a prefix of MSG_SYNC_SYNCUP_INITIALIZING, and MSG_SYNC_SYNCDOWN is a
        /// prefix of MSG_SYNC_SYNCDOWN_FAIL.
        /// </summary>
        public const string MSG_SYNC_INITIALIZING = "MSG_SYNC_INITIALIZING";
        public const string MSG_SYNC_SYNCUP = "MSG_SYNC_SYNCUP";
        public const string MSG_SYNC_PROCESSING = "MSG_SYNC_PROCESSING";
        public const string MSG_SYNC_SYNCUP_INITIALIZING = "MSG_SYNC_SYNCUP_INITIALIZING";
        public const string MSG_SYNC_RETRYING = "MSG_SYNC_RETRYING";
        public const string MSG_SYNC_SYNCDOWN_FAIL = "MSG_SYNC_SYNCDOWN_FAIL";
        /// <summary>
        /// The singular and plural forms come in pairs, FILE_ADDED with FILES_ADDED and
        /// FILE_REMOVED with FILES_REMOVED. The singular is not a prefix of the plural, because
        /// FILE_ and FILES differ at the fifth character.
        /// </summary>
        public const string MSG_SYNC_FILE_ADDED = "MSG_SYNC_FILE_ADDED";
        public const string MSG_SYNC_FILES_ADDED = "MSG_SYNC_FILES_ADDED";
        public const string MSG_SYNC_FILE_UPDATE_TO_LATEST = "MSG_SYNC_FILE_UPDATE_TO_LATEST";
        public const string MSG_SYNC_SYNCDOWN = "MSG_SYNC_SYNCDOWN";
        public const string MSG_SYNC_FILE_REMOVED = "MSG_SYNC_FILE_REMOVED";
        public const string MSG_SYNC_FILES_REMOVED = "MSG_SYNC_FILES_REMOVED";
        /// <summary>
        /// MSG_SYNC_FILE_RENAMED and MSG_SYNC_FILE_MOVED have no plural counterpart here, while
        /// MSG_SYNC_FILES_UPDATED has no singular counterpart. The nearest singular key is
        /// MSG_SYNC_FILE_UPDATE_TO_LATEST.
        /// </summary>
        public const string MSG_SYNC_FILE_RENAMED = "MSG_SYNC_FILE_RENAMED";
        public const string MSG_SYNC_FILES_UPDATED = "MSG_SYNC_FILES_UPDATED";
        public const string MSG_SYNC_FILE_MOVED = "MSG_SYNC_FILE_MOVED";
        public const string MSG_SYNC_DELETING_FILES = "MSG_SYNC_DELETING_FILES";
        public const string MSG_SYNC_RENAMING_FILES = "MSG_SYNC_RENAMING_FILES";
        public const string MSG_SYNC_CREATING_FOLDER = "MSG_SYNC_CREATING_FOLDER";
        public const string MSG_SYNC_MOVING_FILES = "MSG_SYNC_MOVING_FILES";
        public const string MSG_SYNC_APPLYING_SEL_SYNC = "MSG_SYNC_APPLYING_SEL_SYNC";
        public const string MSG_SYNC_QUOTA_EXCEEDED = "MSG_SYNC_QUOTA_EXCEEDED";
        public const string MSG_SYNC_PWD_CHANGED = "MSG_SYNC_PWD_CHANGED";
        public const string MSG_SYNC_LOW_DISK_SPACE = "MSG_SYNC_LOW_DISK_SPACE";
        public const string MSG_SYNC_ACCT_UNDER_MAINTENANCE = "MSG_SYNC_ACCT_UNDER_MAINTENANCE";
        public const string MSG_SYNC_ACCOUNT_CANCELLED = "MSG_SYNC_ACCOUNT_CANCELLED";
        public const string MSG_SYNC_CANNOT_LOCATE_FOLDER = "MSG_SYNC_CANNOT_LOCATE_FOLDER";
        public const string MSG_SYNC_PC_NOT_LINKED = "MSG_SYNC_PC_NOT_LINKED";
        public const string MSG_SYNC_FILES_ARE_UPTODATE = "MSG_SYNC_FILES_ARE_UPTODATE";
        /// <summary>
        /// The time-left keys come as singular and plural pairs for DAY, HOUR, MIN and SEC.
        /// MSG_SYNC_DAY_LEFT and MSG_SYNC_DAYS_LEFT differ by one S, so neither equals or prefixes
        /// the other.
        /// </summary>
        public const string MSG_SYNC_DAY_LEFT = "MSG_SYNC_DAY_LEFT";
        public const string MSG_SYNC_HOUR_LEFT = "MSG_SYNC_HOUR_LEFT";
        public const string MSG_SYNC_MIN_LEFT = "MSG_SYNC_MIN_LEFT";
        public const string MSG_SYNC_SEC_LEFT = "MSG_SYNC_SEC_LEFT";
        public const string MSG_SYNC_DAYS_LEFT = "MSG_SYNC_DAYS_LEFT";
        public const string MSG_SYNC_HOURS_LEFT = "MSG_SYNC_HOURS_LEFT";
        public const string MSG_SYNC_MINS_LEFT = "MSG_SYNC_MINS_LEFT";
        public const string MSG_SYNC_SECS_LEFT = "MSG_SYNC_SECS_LEFT";
        public const string MSG_SYNC_COPY_PROGRESS = "MSG_SYNC_COPY_PROGRESS";

        //Log header for transfer details
        public const string MSG_LOG_TOT_RETRY_ATTEMPTS = "MSG_LOG_TOT_RETRY_ATTEMPTS";
        public const string MSG_LOG_START_TIME = "MSG_LOG_START_TIME";
        public const string MSG_LOG_END_TIME = "MSG_LOG_END_TIME";
        /// <summary>
        /// MSG_LOG_FILES_CONSIDERED_FOR_BKP and MSG_LOG_FILES_CONSIDERED_FOR_REST differ only in
        /// the final word. MSG_LOG_FILES_ALREADY_PRESENT_IN_ is shared by three keys.
        /// </summary>
        public const string MSG_LOG_FILES_CONSIDERED_FOR_BKP = "MSG_LOG_FILES_CONSIDERED_FOR_BKP";
        public const string MSG_LOG_FILES_ALREADY_PRESENT_IN_ACCT = "MSG_LOG_FILES_ALREADY_PRESENT_IN_ACCT";
        public const string MSG_LOG_FILES_ALREADY_PRESENT_IN_DEVICE = "MSG_LOG_FILES_ALREADY_PRESENT_IN_DEVICE";
        public const string MSG_LOG_FILES_BKDUP_NOW = "MSG_LOG_FILES_BKDUP_NOW";
        public const string MSG_LOG_FILES_FAILED_TO_BKP = "MSG_LOG_FILES_FAILED_TO_BKP";
        public const string MSG_LOG_FILES_CONSIDERED_FOR_REST = "MSG_LOG_FILES_CONSIDERED_FOR_REST";
        public const string MSG_LOG_FILES_ALREADY_PRESENT_IN_REST_LOC = "MSG_LOG_FILES_ALREADY_PRESENT_IN_REST_LOC";
        public const string MSG_LOG_FILES_REST_NOW = "MSG_LOG_FILES_REST_NOW";
        public const string MSG_LOG_FILES_FAILED_TO_REST = "MSG_LOG_FILES_FAILED_TO_REST";
        /// <summary>
        /// MSG_LOG_OP_ABORT_DUE_TO_SCHTIME and MSG_LOG_OP_ABORT_DUE_TO_SCH_CUTOFF both start with
        /// MSG_LOG_OP_ABORT_DUE_TO_SCH. A test at that prefix matches both.
        /// </summary>
        public const string MSG_LOG_OP_ABORT_DUE_TO_SCHTIME = "MSG_LOG_OP_ABORT_DUE_TO_SCHTIME";
        public const string MSG_LOG_FILES_EXCLUDED = "MSG_LOG_FILES_EXCLUDED";
        /// <summary>
        /// MSG_LOG_OP_CANCEL_BY_USER and MSG_LOG_OP_CANCELLED_BY_USER are two keys. CANCEL is a
        /// prefix of CANCELLED, but the full values differ in length.
        /// </summary>
        public const string MSG_LOG_OP_CANCEL_BY_USER = "MSG_LOG_OP_CANCEL_BY_USER";
        public const string MSG_LOG_FAILED_VER_UPDATE_RETAINED_ERR = "MSG_LOG_FAILED_VER_UPDATE_RETAINED_ERR";
        public const string MSG_LOG_OP_ABORT_DUE_TO_SCH_CUTOFF = "MSG_LOG_OP_ABORT_DUE_TO_SCH_CUTOFF";
        public const string MSG_LOG_FAILED_TO_CONTINUE = "MSG_LOG_FAILED_TO_CONTINUE";
        public const string MSG_LOG_OP_CANCELLED_BY_USER = "MSG_LOG_OP_CANCELLED_BY_USER";
        /// <summary>
        /// MSG_LOG_ACT_CANCELLED is a prefix of MSG_LOG_ACT_CANCELLED_CONTACT. MSG_LOG_EACT_EXPIRED
        /// has EACT rather than ACT, as written.
        /// </summary>
        public const string MSG_LOG_ACT_CANCELLED_CONTACT = "MSG_LOG_ACT_CANCELLED_CONTACT";
        public const string MSG_LOG_ACT_UNDER_MAINT = "MSG_LOG_ACT_UNDER_MAINT";
        public const string MSG_LOG_EACT_EXPIRED = "MSG_LOG_EACT_EXPIRED";
        /// <summary>
        /// MSG_LOG_UNABLE_TO_CONTINUE_SCH is a prefix of MSG_LOG_UNABLE_TO_CONTINUE_SCH_REASON, and
        /// it ends with the text of MSG_UNABLE_TO_CONTINUE_SCH declared near the end.
        /// </summary>
        public const string MSG_LOG_UNABLE_TO_CONTINUE_SCH = "MSG_LOG_UNABLE_TO_CONTINUE_SCH";
        public const string MSG_LOG_UNABLE_TO_CONTINUE_SCH_REASON = "MSG_LOG_UNABLE_TO_CONTINUE_SCH_REASON";
        public const string MSG_LOG_NO_FILES_TO = "MSG_LOG_NO_FILES_TO";
        public const string MSG_LOG_QUOTA_EXCEEDED = "MSG_LOG_QUOTA_EXCEEDED";
        public const string MSG_LOG_BKP_FAILURE_REASONS = "MSG_LOG_BKP_FAILURE_REASONS";
        public const string MSG_LOG_ENC_VER_FAILED = "MSG_LOG_ENC_VER_FAILED";
        public const string MSG_LOG_PRIVATE_ENC_KEY_MIN_LEN = "MSG_LOG_PRIVATE_ENC_KEY_MIN_LEN";
        public const string MSG_LOG_ACT_CANCELLED = "MSG_LOG_ACT_CANCELLED";
        public const string MSG_LOG_USERNAME_PASSWORD_MISMATCH = "MSG_LOG_USERNAME_PASSWORD_MISMATCH";
        public const string MSG_LOG_OUTPUT_FILE_PARSING_ERR = "MSG_LOG_OUTPUT_FILE_PARSING_ERR";
        public const string MSG_LOG_EFAILED_TO_CREATE_VOL = "MSG_LOG_EFAILED_TO_CREATE_VOL";
        /// <summary>
        /// MSG_LOG_DEV_NOT_CONNECTED is an exact prefix of MSG_LOG_DEV_NOT_CONNECTED_REASON.
        /// </summary>
        public const string MSG_LOG_DEV_NOT_CONNECTED = "MSG_LOG_DEV_NOT_CONNECTED";
        public const string MSG_LOG_UNABLE_TO_VERIFY_DEV_CON = "MSG_LOG_UNABLE_TO_VERIFY_DEV_CON";
        public const string MSG_LOG_BKP_UNEXP_ERR = "MSG_LOG_BKP_UNEXP_ERR";
        public const string MSG_LOG_REST_UNEXP_ERR = "MSG_LOG_REST_UNEXP_ERR";
        /// <summary>
        /// MSG_LOG_REST_PARTIAL_SUCC and MSG_LOG_BKP_PARTIAL_SUCC follow the same REST versus BKP
        /// split as MSG_LOG_REST_UNEXP_ERR and MSG_LOG_BKP_UNEXP_ERR above.
        /// </summary>
        public const string MSG_LOG_REST_PARTIAL_SUCC = "MSG_LOG_REST_PARTIAL_SUCC";
        public const string MSG_LOG_BKP_PARTIAL_SUCC = "MSG_LOG_BKP_PARTIAL_SUCC";
        public const string MSG_LOG_COMMAND_COMPATABILITY = "MSG_LOG_COMMAND_COMPATABILITY";
        public const string MSG_LOG_NO_FILE_DIR = "MSG_LOG_NO_FILE_DIR";
        public const string MSG_LOG_PATH_NOT_FOUND = "MSG_LOG_PATH_NOT_FOUND";
        public const string MSG_LOG_PER_DENIED = "MSG_LOG_PER_DENIED";
        public const string MSG_LOG_FILE_PATH_TOO_LONG = "MSG_LOG_FILE_PATH_TOO_LONG";
        public const string MSG_LOG_QUOTA_EXCEEDED_UPGRADE = "MSG_LOG_QUOTA_EXCEEDED_UPGRADE";
        public const string MSG_LOG_FILE_READ_ERR = "MSG_LOG_FILE_READ_ERR";
        public const string MSG_LOG_NO_FREE_SPACE_ON_DEV = "MSG_LOG_NO_FREE_SPACE_ON_DEV";
        public const string MSG_LOG_DEV_NOT_CONNECTED_REASON = "MSG_LOG_DEV_NOT_CONNECTED_REASON";
        public const string MSG_LOG_INVALID_SUP_FILES = "MSG_LOG_INVALID_SUP_FILES";
        public const string MSG_LOG_SUP_FILES_MISSING = "MSG_LOG_SUP_FILES_MISSING";
        public const string MSG_LOG_DEL_FAILED_INVALID_PATH = "MSG_LOG_DEL_FAILED_INVALID_PATH";
        public const string MSG_LOG_RETR_DETAILS_FAILED = "MSG_LOG_RETR_DETAILS_FAILED";
        public const string MSG_LOG_FILE_PATH_ENC_FAILED = "MSG_LOG_FILE_PATH_ENC_FAILED";
        public const string MSG_LOG_DEC_FAILED = "MSG_LOG_DEC_FAILED";
        public const string MSG_LOG_OPEN_DATA_FILE_ERR = "MSG_LOG_OPEN_DATA_FILE_ERR";
        public const string MSG_LOG_FILE_WRITE_FAILED = "MSG_LOG_FILE_WRITE_FAILED";
        public const string MSG_LOG_REASON_UNKNOWN = "MSG_LOG_REASON_UNKNOWN";
        /// <summary>
        /// MSG_REASON and MSG_EMAIL_REASON share the REASON ending only. MSG_REASON also ends
        /// MSG_LOG_REASON_UNKNOWN's start text MSG_LOG_REASON only partly, so the two are not
        /// equal.
        /// </summary>
        public const string MSG_REASON = "MSG_REASON";
        /// <summary>
        /// Sixteen numbered MSG_LOG_OPTYPE_ keys are declared, with suffixes 1, 3 to 9, 12, 13, 16,
        /// 18, 20 and 26 to 28, plus MSG_LOG_OPTYPE_OTHERS. Appending any other number to
        /// MSG_LOG_OPTYPE_ gives a string that matches no constant here. MSG_LOG_OPTYPE_1 is a
        /// prefix of MSG_LOG_OPTYPE_12, 13, 16 and 18.
        /// </summary>
        public const string MSG_LOG_OPTYPE_1 = "MSG_LOG_OPTYPE_1";
        public const string MSG_LOG_OPTYPE_3 = "MSG_LOG_OPTYPE_3";
        public const string MSG_LOG_OPTYPE_4 = "MSG_LOG_OPTYPE_4";
        public const string MSG_LOG_OPTYPE_5 = "MSG_LOG_OPTYPE_5";
        public const string MSG_LOG_OPTYPE_6 = "MSG_LOG_OPTYPE_6";
        public const string MSG_LOG_OPTYPE_7 = "MSG_LOG_OPTYPE_7";
        public const string MSG_LOG_OPTYPE_8 = "MSG_LOG_OPTYPE_8";
        public const string MSG_LOG_OPTYPE_9 = "MSG_LOG_OPTYPE_9";
        public const string MSG_LOG_OPTYPE_12 = "MSG_LOG_OPTYPE_12";
        public const string MSG_LOG_OPTYPE_13 = "MSG_LOG_OPTYPE_13";
        public const string MSG_LOG_OPTYPE_16 = "MSG_LOG_OPTYPE_16";
        public const string MSG_LOG_OPTYPE_18 = "MSG_LOG_OPTYPE_18";
        public const string MSG_LOG_OPTYPE_20 = "MSG_LOG_OPTYPE_20";
        public const string MSG_LOG_OPTYPE_26 = "MSG_LOG_OPTYPE_26";
        public const string MSG_LOG_OPTYPE_27 = "MSG_LOG_OPTYPE_27";
        public const string MSG_LOG_OPTYPE_28 = "MSG_LOG_OPTYPE_28";
        public const string MSG_LOG_OPTYPE_OTHERS = "MSG_LOG_OPTYPE_OTHERS";
        /// <summary>
        /// The four MSG_LOG_STATUS_ keys are distinct and can share one switch.
        /// MSG_LOG_STATUS_CANCELLED is not equal to CANCEL or MSG_EMAIL_CANCELLED.
        /// </summary>
        public const string MSG_LOG_STATUS_FAILURE = "MSG_LOG_STATUS_FAILURE";
        public const string MSG_LOG_STATUS_SUCCESS = "MSG_LOG_STATUS_SUCCESS";
        public const string MSG_LOG_STATUS_CANCELLED = "MSG_LOG_STATUS_CANCELLED";
        public const string MSG_LOG_STATUS_UNKNOWN = "MSG_LOG_STATUS_UNKNOWN";

        /// <summary>
        /// MSG_RESTART_APP is unrelated by prefix to MSG_RESTORE and the RESTORE keys, since RESTA
        /// and RESTO differ at the fifth letter after MSG_.
        /// </summary>
        public const string MSG_RESTART_APP = "MSG_RESTART_APP";


        /// <summary>
        /// MSG_EXAMPLE is an exact prefix of MSG_EXAMPLE_EMAIL, declared earlier, so a StartsWith
        /// test on MSG_EXAMPLE matches both.
        /// </summary>
        public const string MSG_EXAMPLE = "MSG_EXAMPLE";
        public const string MSG_VIEW_LOGS = "MSG_VIEW_LOGS";
        public const string MSG_OUT_OF = "MSG_OUT_OF";
        /// <summary>
        /// MSG_DISKIMG_RESTORE and MSG_DISKIMG_BACKUP use the DISKIMG spelling after MSG_, unlike
        /// MSG_DISK_IMAGE. MSG_SELECT_EXCLUDE_FOLDERS and MSG_SELECT_EXCLUDE_FILES share
        /// MSG_SELECT_EXCLUDE_F.
        /// </summary>
        public const string MSG_DISKIMG_RESTORE = "MSG_DISKIMG_RESTORE";
        public const string MSG_DISKIMG_BACKUP = "MSG_DISKIMG_BACKUP";
        public const string MSG_SELECT_EXCLUDE_FOLDERS = "MSG_SELECT_EXCLUDE_FOLDERS";
        public const string MSG_SELECT_EXCLUDE_FILES = "MSG_SELECT_EXCLUDE_FILES";

        /// <summary>
        /// Every key in this group starts with MSG_EMAIL_. MSG_EMAIL_FILES is a prefix of
        /// MSG_EMAIL_FILESFAILTO, and MSG_EMAIL_NOCONTINUE is shared by three keys.
        /// </summary>
        public const string MSG_EMAIL_BACKEDUP = "MSG_EMAIL_BACKEDUP";
        public const string MSG_EMAIL_RESTORED = "MSG_EMAIL_RESTORED";
        public const string MSG_EMAIL_DEAR = "MSG_EMAIL_DEAR";
        public const string MSG_EMAIL_USER = "MSG_EMAIL_USER";
        public const string MSG_EMAIL_REF = "MSG_EMAIL_REF";
        public const string MSG_EMAIL_SET = "MSG_EMAIL_SET";
        public const string MSG_EMAIL_SCHTIME = "MSG_EMAIL_SCHTIME";
        public const string MSG_EMAIL_FILECONSIDERFOR = "MSG_EMAIL_FILECONSIDERFOR";
        public const string MSG_EMAIL_FILES = "MSG_EMAIL_FILES";
        public const string MSG_EMAIL_FILESFAILTO = "MSG_EMAIL_FILESFAILTO";
        public const string MSG_EMAIL_SOMEWRONG = "MSG_EMAIL_SOMEWRONG";
        public const string MSG_EMAIL_FURTHERINVEST = "MSG_EMAIL_FURTHERINVEST";
        public const string MSG_EMAIL_REASON = "MSG_EMAIL_REASON";
        public const string MSG_EMAIL_COULDNOTCOMPL = "MSG_EMAIL_COULDNOTCOMPL";
        public const string MSG_EMAIL_NOCONTINUEOP = "MSG_EMAIL_NOCONTINUEOP";
        public const string MSG_EMAIL_NOCONTINUELOCSCHBKP = "MSG_EMAIL_NOCONTINUELOCSCHBKP";
        public const string MSG_EMAIL_WRITEPERMDENY = "MSG_EMAIL_WRITEPERMDENY";
        public const string MSG_EMAIL_NOCONTINUESCHBKP = "MSG_EMAIL_NOCONTINUESCHBKP";
        public const string MSG_EMAIL_ONEMOREFILESNOTRF = "MSG_EMAIL_ONEMOREFILESNOTRF";
        public const string MSG_EMAIL_EXCEEDQUOTA = "MSG_EMAIL_EXCEEDQUOTA";
        public const string MSG_EMAIL_UPGRADEFORBKP = "MSG_EMAIL_UPGRADEFORBKP";
        public const string MSG_EMAIL_INSUFFACCESSRIGHT = "MSG_EMAIL_INSUFFACCESSRIGHT";
        public const string MSG_EMAIL_REGARDS = "MSG_EMAIL_REGARDS";
        public const string MSG_EMAIL_VERSION = "MSG_EMAIL_VERSION";
        public const string MSG_EMAIL_RELEASEDATE = "MSG_EMAIL_RELEASEDATE";
        /// <summary>
        /// MSG_EMAIL_SUCCESSFUL, MSG_EMAIL_CANCELLED and MSG_EMAIL_FAILED pair with the
        /// MSG_LOG_STATUS_ keys by word only. No value here equals a MSG_LOG_STATUS_ value.
        /// </summary>
        public const string MSG_EMAIL_SUCCESSFUL = "MSG_EMAIL_SUCCESSFUL";
        public const string MSG_EMAIL_NOTE = "MSG_EMAIL_NOTE";
        public const string MSG_EMAIL_CANCELLED = "MSG_EMAIL_CANCELLED";
        public const string MSG_EMAIL_FAILED = "MSG_EMAIL_FAILED";
        public const string MSG_EMAIL_SCHEMAILNOTIFY = "MSG_EMAIL_SCHEMAILNOTIFY";

        /// <summary>
        /// USRNAME is an unprefixed key and a suffix of SCH_COLUMN_HEADER_USRNAME and
        /// MSG_IB_USRNAME, yet it equals neither.
        /// </summary>
        public const string MSG_MPC_NAME = "MSG_MPC_NAME";
        public const string USRNAME = "USRNAME";

        /// <summary>
        /// MSG_SCH_LOGIN_FAILED is an exact prefix of the four ACC_ keys below and of
        /// MSG_SCH_LOGIN_FAILED_GENERIC_MSG near the top. MSG_SCH_REACTIVATE_ACC and
        /// MSG_SCH_UNBLOCK_ACC end in ACC without a further word.
        /// </summary>
        public const string MSG_SCH_LOGIN_FAILED = "MSG_SCH_LOGIN_FAILED";
        public const string MSG_SCH_REACTIVATE_ACC = "MSG_SCH_REACTIVATE_ACC";
        public const string MSG_SCH_CUT_OFF_TIME = "MSG_SCH_CUT_OFF_TIME";
        public const string MSG_SCH_LOGIN_FAILED_ACC_CANCELED = "MSG_SCH_LOGIN_FAILED_ACC_CANCELED";
        public const string MSG_SCH_LOGIN_FAILED_ACC_MAINTENANCE = "MSG_SCH_LOGIN_FAILED_ACC_MAINTENANCE";
        public const string MSG_SCH_LOGIN_FAILED_ACC_EXPIRED = "MSG_SCH_LOGIN_FAILED_ACC_EXPIRED";
        public const string MSG_SCH_LOGIN_FAILED_ACC_BLOCKED = "MSG_SCH_LOGIN_FAILED_ACC_BLOCKED";
        public const string MSG_SCH_UNBLOCK_ACC = "MSG_SCH_UNBLOCK_ACC";

        /// <summary>
        /// EXCH_SRV_NOT_INSTALLED differs from MSG_EXCH_NOTINSTALLED in both prefix and
        /// underscores, so they are two keys.
        /// </summary>
        public const string EXCH_SRV_NOT_INSTALLED = "EXCH_SRV_NOT_INSTALLED";

        /// <summary>
        /// MSG_ONLINE_ACCOUNT and MSG_LOCAL_DEVICE are distinct from MSG_MY_ACCOUNT and
        /// MSG_MY_LOCAL declared earlier.
        /// </summary>
        public const string MSG_ONLINE_ACCOUNT = "MSG_ONLINE_ACCOUNT";
        public const string MSG_LOCAL_DEVICE = "MSG_LOCAL_DEVICE";

        /// <summary>
        /// MSG_RST_WRITE_PER_DENIED ends with WRITE_PER_DENIED, while MSG_WRITE_PER_DEN ends in
        /// DEN. An EndsWith test on DENIED does not match the shorter key.
        /// </summary>
        public const string MSG_RST_WRITE_PER_DENIED = "MSG_RST_WRITE_PER_DENIED";
        //--DISK IMAGE MSG

        public const string MSG_DSKIMAGE_BKP = "MSG_DSKIMAGE_BKP";

        /// <summary>
        /// MSG_DESCRIPTION, MSG_SERVICE_STOP_HELP and MSG_KNOW_MORE stand apart. MSG_KNOW_MORE and
        /// MSG_KNOWMORE, declared earlier, differ by one underscore.
        /// </summary>
        public const string MSG_DESCRIPTION = "MSG_DESCRIPTION";
        public const string MSG_SERVICE_STOP_HELP = "MSG_SERVICE_STOP_HELP";
        public const string MSG_KNOW_MORE = "MSG_KNOW_MORE";

        /// <summary>
        /// MSG_SELECT_DMP_ONLY starts with MSG_SELECT, so a prefix test on MSG_SELECT matches it
        /// along with the other MSG_SELECT keys.
        /// </summary>
        public const string MSG_LOG_SERVICE_STOPPED = "MSG_LOG_SERVICE_STOPPED";
        public const string MSG_SELECT_DMP_ONLY = "MSG_SELECT_DMP_ONLY";

        //Key for 'Backup Now' string
        public const string CSTBTNBACKUPNOW = "CSTBTNBACKUPNOW";
        /// <summary>
        /// MSG_LOCAL_BACKUPNOW carries no TT_ in front; the TT_MSG_LOCAL_BACKUPNOW key below does.
        /// </summary>
        public const string MSG_LOCAL_BACKUPNOW = "MSG_LOCAL_BACKUPNOW";
        //Key for tool tip 'Backup Now' string
        public const string TT_CSTBTNBACKUPNOW = "TT_CSTBTNBACKUPNOW";
        /// <summary>
        /// Each TT_ key in this pair is TT_ plus the text of another key. Example: TT_ +
        /// CSTBTNBACKUPNOW gives TT_CSTBTNBACKUPNOW, and TT_ + MSG_LOCAL_BACKUPNOW gives
        /// TT_MSG_LOCAL_BACKUPNOW, both declared here.
        /// </summary>
        public const string TT_MSG_LOCAL_BACKUPNOW = "TT_MSG_LOCAL_BACKUPNOW";

        /// <summary>
        /// MSG_BKP_LOCATION is an exact prefix of MSG_BKP_LOCATION_ONLINE. MSG_SETTINGS is a prefix
        /// of MSG_SETTINGS_CHANGED, declared a few lines down.
        /// </summary>
        public const string MSG_POWER_INSUFFICIENT = "MSG_POWER_INSUFFICIENT";
        public const string MSG_SETTINGS = "MSG_SETTINGS";
        public const string MSG_BKP_LOCATION = "MSG_BKP_LOCATION";
        public const string MSG_BKP_LOCATION_ONLINE = "MSG_BKP_LOCATION_ONLINE";
        /// <summary>
        /// This is the fifth MAINUI_LOCALTV_COLUMN_ key and is declared well apart from the other
        /// four. Its position changes nothing about its value.
        /// </summary>
        public const string MAINUI_LOCALTV_COLUMN_SELECTEDFILESFORBKP = "MAINUI_LOCALTV_COLUMN_SELECTEDFILESFORBKP";
        public const string MSG_DRIVE_MISSING = "MSG_DRIVE_MISSING";
        public const string MSG_VIEWEXCLUDELIST = "MSG_VIEWEXCLUDELIST";
        public const string MSG_SPACEUSED_BKPCTRL = "MSG_SPACEUSED_BKPCTRL";

        public const string MSG_SETTINGS_CHANGED = "MSG_SETTINGS_CHANGED";

        /// <summary>
        /// MSG_LOCAL_BKP_PROGRESS and MSG_ONLINE_BKP_PROGRESS differ from
        /// MSG_ONLINE_BKP_PROGRESS_ERR only by that key's trailing _ERR. A prefix test on
        /// MSG_ONLINE_BKP_PROGRESS matches both.
        /// </summary>
        public const string MSG_LOCAL_BKP_PROGRESS = "MSG_LOCAL_BKP_PROGRESS";
        public const string MSG_ONLINE_BKP_PROGRESS = "MSG_ONLINE_BKP_PROGRESS";

        /// <summary>
        /// MNUWEBMANAGEMENT is a suffix of MSG_MNUWEBMANAGEMENT_DISABLE and
        /// MSG_MNUWEBMANAGEMENT_ENABLE only in part; both of those end in a further word, and none
        /// of the three values is equal to another.
        /// </summary>
        public const string MSG_MNUWEBMANAGEMENT_DISABLE = "MSG_MNUWEBMANAGEMENT_DISABLE";
        public const string MSG_MNUWEBMANAGEMENT_ENABLE = "MSG_MNUWEBMANAGEMENT_ENABLE";
        public const string MNUWEBMANAGEMENT = "MNUWEBMANAGEMENT";
        /// <summary>
        /// MSG_INVALID_EMAIL_ADDRESS and MSG_VALID_EMAIL, declared earlier, are distinct. Example:
        /// a Contains test for VALID_EMAIL matches both, while a StartsWith test on MSG_VALID_EMAIL
        /// matches only the second, since the first continues with IN after MSG_.
        /// </summary>
        public const string MSG_INVALID_EMAIL_ADDRESS = "MSG_INVALID_EMAIL_ADDRESS";

        /// <summary>
        /// MSG_DRIVE_NOT_CONNECTED and MSG_DEVICE_NOT_CONNECTED share MSG_D and _NOT_CONNECTED.
        /// MSG_UNABLE_TO_CONTINUE_SCH is a suffix of MSG_LOG_UNABLE_TO_CONTINUE_SCH.
        /// </summary>
        public const string MSG_DRIVE_NOT_CONNECTED = "MSG_DRIVE_NOT_CONNECTED";
        public const string MSG_DEVICE_NOT_CONNECTED = "MSG_DEVICE_NOT_CONNECTED";
        public const string MSG_UNABLE_TO_CONTINUE_SCH = "MSG_UNABLE_TO_CONTINUE_SCH";

        /// <summary>
        /// The keys in this group mix forms without underscores (LBLBACKUPLOCATION, MNUSETTINGS,
        /// RDBONLINEBACKUP, LBLBKPSETNAME) with underscored ones (MSG_CHANGES_SAVED,
        /// ERROR_ADMIN_LOCKED_SETTING). Each value matches its identifier exactly.
        /// </summary>
        public const string LBLBACKUPLOCATION = "LBLBACKUPLOCATION";
        public const string MSG_CHANGES_SAVED = "MSG_CHANGES_SAVED";
        public const string MNUSETTINGS = "MNUSETTINGS";
        public const string RDBONLINEBACKUP = "RDBONLINEBACKUP";
        public const string LBLBKPSETNAME = "LBLBKPSETNAME";
        public const string ERROR_ADMIN_LOCKED_SETTING = "ERROR_ADMIN_LOCKED_SETTING";
        public const string MSG_GETTING_DEVICE_LIST = "MSG_GETTING_DEVICE_LIST";

        /// <summary>
        /// MSG_INVALID_IMAGE_FILE and MSG_INVALID_IMAGE_FAILURE share MSG_INVALID_IMAGE_F and
        /// differ after it. MSG_OLD_IMAGE_SELECTED stands apart.
        /// </summary>
        public const string MSG_INVALID_IMAGE_FILE = "MSG_INVALID_IMAGE_FILE";

        public const string MSG_OLD_IMAGE_SELECTED = "MSG_OLD_IMAGE_SELECTED";
        /// <summary>
        /// MSG_BACKUP_INI_MISSING, MSG_MBRGPT_FILE_MISSING and MSG_DISK_TYPE_MISSING all end in
        /// _MISSING, as does MSG_MBRGPT_SIZE_MISSING below. MSG_MBRGPT_ is shared by the two MBRGPT
        /// keys and MSG_RESTORE_MBRGPT_RESTORE_FAILED contains it in the middle.
        /// </summary>
        public const string MSG_BACKUP_INI_MISSING = "MSG_BACKUP_INI_MISSING";
        public const string MSG_MBRGPT_FILE_MISSING = "MSG_MBRGPT_FILE_MISSING";
        public const string MSG_DISK_TYPE_MISSING = "MSG_DISK_TYPE_MISSING";
        public const string MSG_INVALID_IMAGE_FAILURE = "MSG_INVALID_IMAGE_FAILURE";
        /// <summary>
        /// MSG_RESTORE_HDD_CONFIRMATION starts with MSG_RESTORE_, as do many keys from here to the
        /// end. That makes a prefix test on MSG_RESTORE_ broad; it also matches MSG_RESTORE_STATUS
        /// and MSG_RESTORE_LOCATE from earlier.
        /// </summary>
        public const string MSG_RESTORE_HDD_CONFIRMATION = "MSG_RESTORE_HDD_CONFIRMATION";
        public const string MSG_RUNNING_CHKDSK = "MSG_RUNNING_CHKDSK";
        public const string MSG_SYSTEM_PARTITION_IN_PROGRESS = "MSG_SYSTEM_PARTITION_IN_PROGRESS";
        public const string MSG_RESTORE_IN_PROGRESS = "MSG_RESTORE_IN_PROGRESS";
        /// <summary>
        /// MSG_SELECT_DISK_FOR_RESTORE and MSG_ATTACH_DISK_FOR_RESTORE share the _DISK_FOR_RESTORE
        /// ending. MSG_SAME_SOURCE_DESTINATION spells the words out in full, unlike
        /// DISKIMG_SAME_SRC_BKP.
        /// </summary>
        public const string MSG_SELECT_DISK_FOR_RESTORE = "MSG_SELECT_DISK_FOR_RESTORE";
        public const string MSG_ATTACH_DISK_FOR_RESTORE = "MSG_ATTACH_DISK_FOR_RESTORE";
        public const string MSG_SAME_SOURCE_DESTINATION = "MSG_SAME_SOURCE_DESTINATION";
        public const string MSG_DISK_RUNNING_LIVE_OS = "MSG_DISK_RUNNING_LIVE_OS";
        public const string MSG_REMOVABLE_DISK_SELECTED = "MSG_REMOVABLE_DISK_SELECTED";
        public const string MSG_MBRGPT_SIZE_MISSING = "MSG_MBRGPT_SIZE_MISSING";
        /// <summary>
        /// The MSG_RESTORE_ failure keys end in INSUFFICIENT_SPACE, DISK_CLEAN_FAILED,
        /// BOOTFILES_COPY_FAILED and MBRGPT_RESTORE_FAILED. An EndsWith test on _FAILED matches the
        /// last three, and MSG_RESTORE_MBRGPT_RESTORE_FAILED has RESTORE_ twice.
        /// </summary>
        public const string MSG_RESTORE_INSUFFICIENT_SPACE = "MSG_RESTORE_INSUFFICIENT_SPACE";
        public const string MSG_RESTORE_DISK_CLEAN_FAILED = "MSG_RESTORE_DISK_CLEAN_FAILED";
        public const string MSG_RESTORE_BOOTFILES_COPY_FAILED = "MSG_RESTORE_BOOTFILES_COPY_FAILED";
        public const string MSG_RESTORE_MBRGPT_RESTORE_FAILED = "MSG_RESTORE_MBRGPT_RESTORE_FAILED";
        /// <summary>
        /// These four keys form a grid of LEGACY and UEFI by plain and _EXTERNAL.
        /// MSG_RESTORE_SUCCESS_LEGACY_MODE is an exact prefix of its _EXTERNAL form, and the same
        /// holds for the UEFI pair.
        /// </summary>
        public const string MSG_RESTORE_SUCCESS_LEGACY_MODE = "MSG_RESTORE_SUCCESS_LEGACY_MODE";
        public const string MSG_RESTORE_SUCCESS_UEFI_MODE = "MSG_RESTORE_SUCCESS_UEFI_MODE";
        public const string MSG_RESTORE_SUCCESS_LEGACY_MODE_EXTERNAL = "MSG_RESTORE_SUCCESS_LEGACY_MODE_EXTERNAL";
        public const string MSG_RESTORE_SUCCESS_UEFI_MODE_EXTERNAL = "MSG_RESTORE_SUCCESS_UEFI_MODE_EXTERNAL";
        /// <summary>
        /// MSG_RESTORE_OPERATION_CANCELLED and MSG_RESTORE_OPERATION_ABRUPTLY_TERMINATED share
        /// MSG_RESTORE_OPERATION_. Neither is equal to the DISKIMG_ terminate keys above.
        /// </summary>
        public const string MSG_RESTORE_OPERATION_CANCELLED = "MSG_RESTORE_OPERATION_CANCELLED";
        public const string MSG_RESTORE_OPERATION_ABRUPTLY_TERMINATED = "MSG_RESTORE_OPERATION_ABRUPTLY_TERMINATED";
        /// <summary>
        /// MSG_RESTORE_SELECT_OS_IMAGE_FOR_RESTORE and MSG_RESTORE_SELECT_HARDDISK_FOR_RESTORE
        /// share MSG_RESTORE_SELECT_ and _FOR_RESTORE and differ only in the middle. They are also
        /// separate from MSG_SELECT_DISK_FOR_RESTORE above.
        /// </summary>
        public const string MSG_RESTORE_SELECT_OS_IMAGE_FOR_RESTORE = "MSG_RESTORE_SELECT_OS_IMAGE_FOR_RESTORE";
        public const string MSG_RESTORE_SELECT_HARDDISK_FOR_RESTORE = "MSG_RESTORE_SELECT_HARDDISK_FOR_RESTORE";
    }
}
