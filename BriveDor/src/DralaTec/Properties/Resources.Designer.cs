namespace DralaTec.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DralaTec.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ACCOUNTSEARCH {
            get {
                return ResourceManager.GetString("ACCOUNTSEARCH", resourceCulture);
            }
        }
        
        public static string ARCHIVE {
            get {
                return ResourceManager.GetString("ARCHIVE", resourceCulture);
            }
        }
        
        public static string BTN_DISCONNECT {
            get {
                return ResourceManager.GetString("BTN_DISCONNECT", resourceCulture);
            }
        }
        
        public static string BTN_EDIT {
            get {
                return ResourceManager.GetString("BTN_EDIT", resourceCulture);
            }
        }
        
        public static string BTN_ENTIRECOMP {
            get {
                return ResourceManager.GetString("BTN_ENTIRECOMP", resourceCulture);
            }
        }
        
        public static string BTN_FILEFOLDER {
            get {
                return ResourceManager.GetString("BTN_FILEFOLDER", resourceCulture);
            }
        }
        
        public static string BTN_MODIFYBACKUPSET {
            get {
                return ResourceManager.GetString("BTN_MODIFYBACKUPSET", resourceCulture);
            }
        }
        
        public static string BTN_START_IMMED_BACKUP {
            get {
                return ResourceManager.GetString("BTN_START_IMMED_BACKUP", resourceCulture);
            }
        }
        
        public static string BTN_VERIFYNOW {
            get {
                return ResourceManager.GetString("BTN_VERIFYNOW", resourceCulture);
            }
        }
        
        public static string BTNCANCELEXCH {
            get {
                return ResourceManager.GetString("BTNCANCELEXCH", resourceCulture);
            }
        }
        
        public static string BTNCANCELOTP {
            get {
                return ResourceManager.GetString("BTNCANCELOTP", resourceCulture);
            }
        }
        
        public static string BTNOK {
            get {
                return ResourceManager.GetString("BTNOK", resourceCulture);
            }
        }
        
        public static string BTNVMWAREBACKUP_ADVBKPFRM {
            get {
                return ResourceManager.GetString("BTNVMWAREBACKUP_ADVBKPFRM", resourceCulture);
            }
        }
        
        public static string BTNVMWARERESTORE_ADVBKPFRM {
            get {
                return ResourceManager.GetString("BTNVMWARERESTORE_ADVBKPFRM", resourceCulture);
            }
        }
        
        public static string CDPCHECKBOXTEXTLABEL {
            get {
                return ResourceManager.GetString("CDPCHECKBOXTEXTLABEL", resourceCulture);
            }
        }
        
        public static string CHANGE {
            get {
                return ResourceManager.GetString("CHANGE", resourceCulture);
            }
        }
        
        public static string CHECKBOX_REMEMBERME_LGN {
            get {
                return ResourceManager.GetString("CHECKBOX_REMEMBERME_LGN", resourceCulture);
            }
        }
        
        public static string CHK_FILECHUNKS {
            get {
                return ResourceManager.GetString("CHK_FILECHUNKS", resourceCulture);
            }
        }
        
        public static string CHK_IGNORE_PERM {
            get {
                return ResourceManager.GetString("CHK_IGNORE_PERM", resourceCulture);
            }
        }
        
        public static string CHK_NOTIFY_MISSING_FILES {
            get {
                return ResourceManager.GetString("CHK_NOTIFY_MISSING_FILES", resourceCulture);
            }
        }
        
        public static string CHK_NOTIFY_MISSING_FILES1 {
            get {
                return ResourceManager.GetString("CHK_NOTIFY_MISSING_FILES1", resourceCulture);
            }
        }
        
        public static string CHK_NOTIFYFAILURE1 {
            get {
                return ResourceManager.GetString("CHK_NOTIFYFAILURE1", resourceCulture);
            }
        }
        
        public static string CHK_NOTIFYFAILURE2 {
            get {
                return ResourceManager.GetString("CHK_NOTIFYFAILURE2", resourceCulture);
            }
        }
        
        public static string CHK_SOFTWAREUPDT {
            get {
                return ResourceManager.GetString("CHK_SOFTWAREUPDT", resourceCulture);
            }
        }
        
        public static string CHK7DAYSALERT {
            get {
                return ResourceManager.GetString("CHK7DAYSALERT", resourceCulture);
            }
        }
        
        public static string CHKBANDWIDTH {
            get {
                return ResourceManager.GetString("CHKBANDWIDTH", resourceCulture);
            }
        }
        
        public static string CHKBOX_FRIDAY_SCHCTRL {
            get {
                return ResourceManager.GetString("CHKBOX_FRIDAY_SCHCTRL", resourceCulture);
            }
        }
        
        public static string CHKBOX_MONDAY_SCHCTRL {
            get {
                return ResourceManager.GetString("CHKBOX_MONDAY_SCHCTRL", resourceCulture);
            }
        }
        
        public static string CHKBOX_SATURDAY_SCHCTRL {
            get {
                return ResourceManager.GetString("CHKBOX_SATURDAY_SCHCTRL", resourceCulture);
            }
        }
        
        public static string CHKBOX_SUNDAY_SCHCTRL {
            get {
                return ResourceManager.GetString("CHKBOX_SUNDAY_SCHCTRL", resourceCulture);
            }
        }
        
        public static string CHKBOX_THURSDAY_SCHCTRL {
            get {
                return ResourceManager.GetString("CHKBOX_THURSDAY_SCHCTRL", resourceCulture);
            }
        }
        
        public static string CHKBOX_TUESDAY_SCHCTRL {
            get {
                return ResourceManager.GetString("CHKBOX_TUESDAY_SCHCTRL", resourceCulture);
            }
        }
        
        public static string CHKBOX_WEDNESDAY_SCHCTRL {
            get {
                return ResourceManager.GetString("CHKBOX_WEDNESDAY_SCHCTRL", resourceCulture);
            }
        }
        
        public static string CHKCUTOFFTIME_SCHCTRL {
            get {
                return ResourceManager.GetString("CHKCUTOFFTIME_SCHCTRL", resourceCulture);
            }
        }
        
        public static string CHKDESKTOP_SCHCTRL {
            get {
                return ResourceManager.GetString("CHKDESKTOP_SCHCTRL", resourceCulture);
            }
        }
        
        public static string CHKEMAILNOTIFICATION_SCHCTRL {
            get {
                return ResourceManager.GetString("CHKEMAILNOTIFICATION_SCHCTRL", resourceCulture);
            }
        }
        
        public static string CHKIMMEDIATE_SCHCTRL {
            get {
                return ResourceManager.GetString("CHKIMMEDIATE_SCHCTRL", resourceCulture);
            }
        }
        
        public static string CHKMISSEDBACKUP_SCHCTRL {
            get {
                return ResourceManager.GetString("CHKMISSEDBACKUP_SCHCTRL", resourceCulture);
            }
        }
        
        public static string CHKRESTOREDEST {
            get {
                return ResourceManager.GetString("CHKRESTOREDEST", resourceCulture);
            }
        }
        
        public static string CHKSHUTDOWN {
            get {
                return ResourceManager.GetString("CHKSHUTDOWN", resourceCulture);
            }
        }
        
        public static string CHKSLEEPMODE {
            get {
                return ResourceManager.GetString("CHKSLEEPMODE", resourceCulture);
            }
        }
        
        public static string CHKVSSFOROPENFILES {
            get {
                return ResourceManager.GetString("CHKVSSFOROPENFILES", resourceCulture);
            }
        }
        
        public static string CLICKTOSEND {
            get {
                return ResourceManager.GetString("CLICKTOSEND", resourceCulture);
            }
        }
        
        public static string CMB_FREQ_ITEM_REALTIME {
            get {
                return ResourceManager.GetString("CMB_FREQ_ITEM_REALTIME", resourceCulture);
            }
        }
        
        public static string CODEEXPIRED {
            get {
                return ResourceManager.GetString("CODEEXPIRED", resourceCulture);
            }
        }
        
        public static string CODEEXPIREIN {
            get {
                return ResourceManager.GetString("CODEEXPIREIN", resourceCulture);
            }
        }
        
        public static string CODENOTRECEIVED {
            get {
                return ResourceManager.GetString("CODENOTRECEIVED", resourceCulture);
            }
        }
        
        public static string CONNECTING {
            get {
                return ResourceManager.GetString("CONNECTING", resourceCulture);
            }
        }
        
        public static string CONTINUE {
            get {
                return ResourceManager.GetString("CONTINUE", resourceCulture);
            }
        }
        
        public static string CSTBTNBANDWIDTHTHROTTLE {
            get {
                return ResourceManager.GetString("CSTBTNBANDWIDTHTHROTTLE", resourceCulture);
            }
        }
        
        public static string CSTBTNSAVECHANGES {
            get {
                return ResourceManager.GetString("CSTBTNSAVECHANGES", resourceCulture);
            }
        }
        
        public static string CSTBTNSCHEDULEBACKUP {
            get {
                return ResourceManager.GetString("CSTBTNSCHEDULEBACKUP", resourceCulture);
            }
        }
        
        public static string CSTBTNSENDERRREPORT {
            get {
                return ResourceManager.GetString("CSTBTNSENDERRREPORT", resourceCulture);
            }
        }
        
        public static string DATEMODIFIED {
            get {
                return ResourceManager.GetString("DATEMODIFIED", resourceCulture);
            }
        }
        
        public static string EMPTYTRASH {
            get {
                return ResourceManager.GetString("EMPTYTRASH", resourceCulture);
            }
        }
        
        public static string ENTERCODE {
            get {
                return ResourceManager.GetString("ENTERCODE", resourceCulture);
            }
        }
        
        public static string ENTEREMAIL {
            get {
                return ResourceManager.GetString("ENTEREMAIL", resourceCulture);
            }
        }
        
        public static string ENTERPASSWORD {
            get {
                return ResourceManager.GetString("ENTERPASSWORD", resourceCulture);
            }
        }
        
        public static string GETPREVIOUSVER {
            get {
                return ResourceManager.GetString("GETPREVIOUSVER", resourceCulture);
            }
        }
        
        public static string LBL_ACC {
            get {
                return ResourceManager.GetString("LBL_ACC", resourceCulture);
            }
        }
        
        public static string LBL_BACKUPHEADER1 {
            get {
                return ResourceManager.GetString("LBL_BACKUPHEADER1", resourceCulture);
            }
        }
        
        public static string LBL_BACKUPHEADER2 {
            get {
                return ResourceManager.GetString("LBL_BACKUPHEADER2", resourceCulture);
            }
        }
        
        public static string LBL_BACKUPSCHEDULE {
            get {
                return ResourceManager.GetString("LBL_BACKUPSCHEDULE", resourceCulture);
            }
        }
        
        public static string LBL_BACKUPSOURCE {
            get {
                return ResourceManager.GetString("LBL_BACKUPSOURCE", resourceCulture);
            }
        }
        
        public static string LBL_CPUTHROTTLE {
            get {
                return ResourceManager.GetString("LBL_CPUTHROTTLE", resourceCulture);
            }
        }
        
        public static string LBL_LASTBACKUPTIME {
            get {
                return ResourceManager.GetString("LBL_LASTBACKUPTIME", resourceCulture);
            }
        }
        
        public static string LBL_LOGFILTER_LV {
            get {
                return ResourceManager.GetString("LBL_LOGFILTER_LV", resourceCulture);
            }
        }
        
        public static string LBL_MAINUI_SEARCHACCOUNT {
            get {
                return ResourceManager.GetString("LBL_MAINUI_SEARCHACCOUNT", resourceCulture);
            }
        }
        
        public static string LBL_MODIFYHEADER {
            get {
                return ResourceManager.GetString("LBL_MODIFYHEADER", resourceCulture);
            }
        }
        
        public static string LBL_MODIFYHEADER1 {
            get {
                return ResourceManager.GetString("LBL_MODIFYHEADER1", resourceCulture);
            }
        }
        
        public static string LBL_MODIFYHEADER2 {
            get {
                return ResourceManager.GetString("LBL_MODIFYHEADER2", resourceCulture);
            }
        }
        
        public static string LBL_MODIFYHEADER3 {
            get {
                return ResourceManager.GetString("LBL_MODIFYHEADER3", resourceCulture);
            }
        }
        
        public static string LBL_QUOTA {
            get {
                return ResourceManager.GetString("LBL_QUOTA", resourceCulture);
            }
        }
        
        public static string LBL_SCHBCKON {
            get {
                return ResourceManager.GetString("LBL_SCHBCKON", resourceCulture);
            }
        }
        
        public static string LBL_TOTAL {
            get {
                return ResourceManager.GetString("LBL_TOTAL", resourceCulture);
            }
        }
        
        public static string LBL_VERIFY1 {
            get {
                return ResourceManager.GetString("LBL_VERIFY1", resourceCulture);
            }
        }
        
        public static string LBL_VERIFY2 {
            get {
                return ResourceManager.GetString("LBL_VERIFY2", resourceCulture);
            }
        }
        
        public static string LBL_VERIFY3 {
            get {
                return ResourceManager.GetString("LBL_VERIFY3", resourceCulture);
            }
        }
        
        public static string LBLALERTMSG {
            get {
                return ResourceManager.GetString("LBLALERTMSG", resourceCulture);
            }
        }
        
        public static string LBLBW1 {
            get {
                return ResourceManager.GetString("LBLBW1", resourceCulture);
            }
        }
        
        public static string LBLBW2 {
            get {
                return ResourceManager.GetString("LBLBW2", resourceCulture);
            }
        }
        
        public static string LBLCACHE {
            get {
                return ResourceManager.GetString("LBLCACHE", resourceCulture);
            }
        }
        
        public static string LBLCDPFREQ {
            get {
                return ResourceManager.GetString("LBLCDPFREQ", resourceCulture);
            }
        }
        
        public static string LBLCHOOSELANG {
            get {
                return ResourceManager.GetString("LBLCHOOSELANG", resourceCulture);
            }
        }
        
        public static string LBLCNFENCKEY {
            get {
                return ResourceManager.GetString("LBLCNFENCKEY", resourceCulture);
            }
        }
        
        public static string LBLDEFAULTKEYMSG_LGN {
            get {
                return ResourceManager.GetString("LBLDEFAULTKEYMSG_LGN", resourceCulture);
            }
        }
        
        public static string LBLENCKEYTITLE_LGN {
            get {
                return ResourceManager.GetString("LBLENCKEYTITLE_LGN", resourceCulture);
            }
        }
        
        public static string LBLEXCLINFO {
            get {
                return ResourceManager.GetString("LBLEXCLINFO", resourceCulture);
            }
        }
        
        public static string LBLEXCLTITLE {
            get {
                return ResourceManager.GetString("LBLEXCLTITLE", resourceCulture);
            }
        }
        
        public static string LBLFILEPATHNAME {
            get {
                return ResourceManager.GetString("LBLFILEPATHNAME", resourceCulture);
            }
        }
        
        public static string LBLFORGOTPASSWORD_LGN {
            get {
                return ResourceManager.GetString("LBLFORGOTPASSWORD_LGN", resourceCulture);
            }
        }
        
        public static string LBLGENERALSETTINGS {
            get {
                return ResourceManager.GetString("LBLGENERALSETTINGS", resourceCulture);
            }
        }
        
        public static string LBLMESSAGETITLE_LV {
            get {
                return ResourceManager.GetString("LBLMESSAGETITLE_LV", resourceCulture);
            }
        }
        
        public static string LBLMSG1_RESTTOORG {
            get {
                return ResourceManager.GetString("LBLMSG1_RESTTOORG", resourceCulture);
            }
        }
        
        public static string LBLMSG2_RESTTOORG {
            get {
                return ResourceManager.GetString("LBLMSG2_RESTTOORG", resourceCulture);
            }
        }
        
        public static string LBLMSG3_RESTTOORG {
            get {
                return ResourceManager.GetString("LBLMSG3_RESTTOORG", resourceCulture);
            }
        }
        
        public static string LBLMSG4_RESTTOORG {
            get {
                return ResourceManager.GetString("LBLMSG4_RESTTOORG", resourceCulture);
            }
        }
        
        public static string LBLMSG5_RESTTOORG {
            get {
                return ResourceManager.GetString("LBLMSG5_RESTTOORG", resourceCulture);
            }
        }
        
        public static string LBLMSG6_RESTTOORG {
            get {
                return ResourceManager.GetString("LBLMSG6_RESTTOORG", resourceCulture);
            }
        }
        
        public static string LBLPASSWORD {
            get {
                return ResourceManager.GetString("LBLPASSWORD", resourceCulture);
            }
        }
        
        public static string LBLPRIVATEKEYMSG_LGN {
            get {
                return ResourceManager.GetString("LBLPRIVATEKEYMSG_LGN", resourceCulture);
            }
        }
        
        public static string LBLUSERNAME {
            get {
                return ResourceManager.GetString("LBLUSERNAME", resourceCulture);
            }
        }
        
        public static string LNKLBL_REACTIVATE_DNFRM {
            get {
                return ResourceManager.GetString("LNKLBL_REACTIVATE_DNFRM", resourceCulture);
            }
        }
        
        public static string LOGINGIN {
            get {
                return ResourceManager.GetString("LOGINGIN", resourceCulture);
            }
        }
        
        public static string LOGINHEADER1 {
            get {
                return ResourceManager.GetString("LOGINHEADER1", resourceCulture);
            }
        }
        
        public static string LOGINHEADER2 {
            get {
                return ResourceManager.GetString("LOGINHEADER2", resourceCulture);
            }
        }
        
        public static string LOGINHEADER3 {
            get {
                return ResourceManager.GetString("LOGINHEADER3", resourceCulture);
            }
        }
        
        public static string LOGINTONONSSO {
            get {
                return ResourceManager.GetString("LOGINTONONSSO", resourceCulture);
            }
        }
        
        public static string LV_DTTIME {
            get {
                return ResourceManager.GetString("LV_DTTIME", resourceCulture);
            }
        }
        
        public static string LV_DURATION {
            get {
                return ResourceManager.GetString("LV_DURATION", resourceCulture);
            }
        }
        
        public static string LV_FILES {
            get {
                return ResourceManager.GetString("LV_FILES", resourceCulture);
            }
        }
        
        public static string LV_OPERATION {
            get {
                return ResourceManager.GetString("LV_OPERATION", resourceCulture);
            }
        }
        
        public static string LV_STATUS {
            get {
                return ResourceManager.GetString("LV_STATUS", resourceCulture);
            }
        }
        
        public static string MENU_SYNC_STATUS_PAUSE {
            get {
                return ResourceManager.GetString("MENU_SYNC_STATUS_PAUSE", resourceCulture);
            }
        }
        
        public static string MENU_SYNC_STATUS_RESTORE {
            get {
                return ResourceManager.GetString("MENU_SYNC_STATUS_RESTORE", resourceCulture);
            }
        }
        
        public static string MINUTES {
            get {
                return ResourceManager.GetString("MINUTES", resourceCulture);
            }
        }
        
        public static string MNU_GETFOLDERSIZE {
            get {
                return ResourceManager.GetString("MNU_GETFOLDERSIZE", resourceCulture);
            }
        }
        
        public static string MNU_RSTSETALLITEMSDELETE {
            get {
                return ResourceManager.GetString("MNU_RSTSETALLITEMSDELETE", resourceCulture);
            }
        }
        
        public static string MNU_RSTSETSELITEMSDELETE {
            get {
                return ResourceManager.GetString("MNU_RSTSETSELITEMSDELETE", resourceCulture);
            }
        }
        
        public static string MNUEXCLDELETEFULLPATH {
            get {
                return ResourceManager.GetString("MNUEXCLDELETEFULLPATH", resourceCulture);
            }
        }
        
        public static string MNUEXCLINSERPARTPATHFILE {
            get {
                return ResourceManager.GetString("MNUEXCLINSERPARTPATHFILE", resourceCulture);
            }
        }
        
        public static string MNUEXCLINSERTFULLPATHFILE {
            get {
                return ResourceManager.GetString("MNUEXCLINSERTFULLPATHFILE", resourceCulture);
            }
        }
        
        public static string MNUEXCLINSERTPARTPATHDIR {
            get {
                return ResourceManager.GetString("MNUEXCLINSERTPARTPATHDIR", resourceCulture);
            }
        }
        
        public static string MNUSETTINGS {
            get {
                return ResourceManager.GetString("MNUSETTINGS", resourceCulture);
            }
        }
        
        public static string MSG_BACKEDUP_FILES_INFO {
            get {
                return ResourceManager.GetString("MSG_BACKEDUP_FILES_INFO", resourceCulture);
            }
        }
        
        public static string MSG_BTN_STOP {
            get {
                return ResourceManager.GetString("MSG_BTN_STOP", resourceCulture);
            }
        }
        
        public static string MSG_CLICK_HERE {
            get {
                return ResourceManager.GetString("MSG_CLICK_HERE", resourceCulture);
            }
        }
        
        public static string MSG_ENTERENCRYPTIONKEY {
            get {
                return ResourceManager.GetString("MSG_ENTERENCRYPTIONKEY", resourceCulture);
            }
        }
        
        public static string MSG_EST_TIMELEFT {
            get {
                return ResourceManager.GetString("MSG_EST_TIMELEFT", resourceCulture);
            }
        }
        
        public static string MSG_GEN_VER_LIST {
            get {
                return ResourceManager.GetString("MSG_GEN_VER_LIST", resourceCulture);
            }
        }
        
        public static string MSG_ID_ENTER_EMAIL {
            get {
                return ResourceManager.GetString("MSG_ID_ENTER_EMAIL", resourceCulture);
            }
        }
        
        public static string MSG_ID_ENTER_EMAIL_1 {
            get {
                return ResourceManager.GetString("MSG_ID_ENTER_EMAIL_1", resourceCulture);
            }
        }
        
        public static string MSG_LOG_OPTYPE_9 {
            get {
                return ResourceManager.GetString("MSG_LOG_OPTYPE_9", resourceCulture);
            }
        }
        
        public static string MSG_MPC_NAME {
            get {
                return ResourceManager.GetString("MSG_MPC_NAME", resourceCulture);
            }
        }
        
        public static string MSG_NO_ITEMS {
            get {
                return ResourceManager.GetString("MSG_NO_ITEMS", resourceCulture);
            }
        }
        
        public static string MSG_PREV_VER {
            get {
                return ResourceManager.GetString("MSG_PREV_VER", resourceCulture);
            }
        }
        
        public static string MSG_REMAINING_FILES_INFO {
            get {
                return ResourceManager.GetString("MSG_REMAINING_FILES_INFO", resourceCulture);
            }
        }
        
        public static string MSG_SELECT_EXCLUDE_FILES {
            get {
                return ResourceManager.GetString("MSG_SELECT_EXCLUDE_FILES", resourceCulture);
            }
        }
        
        public static string MSG_TIME_ELAPS {
            get {
                return ResourceManager.GetString("MSG_TIME_ELAPS", resourceCulture);
            }
        }
        
        public static string MSG_TRASH {
            get {
                return ResourceManager.GetString("MSG_TRASH", resourceCulture);
            }
        }
        
        public static string MSG_UNABLE_TO_CONNECT {
            get {
                return ResourceManager.GetString("MSG_UNABLE_TO_CONNECT", resourceCulture);
            }
        }
        
        public static string MSG_UNABLE_TO_CONNECT_1 {
            get {
                return ResourceManager.GetString("MSG_UNABLE_TO_CONNECT_1", resourceCulture);
            }
        }
        
        public static string MSG_WEBSITE_URL {
            get {
                return ResourceManager.GetString("MSG_WEBSITE_URL", resourceCulture);
            }
        }
        
        public static string NAME {
            get {
                return ResourceManager.GetString("NAME", resourceCulture);
            }
        }
        
        public static string NEWTOIDRIVE {
            get {
                return ResourceManager.GetString("NEWTOIDRIVE", resourceCulture);
            }
        }
        
        public static string OPTHOURLY_SCHCTRL {
            get {
                return ResourceManager.GetString("OPTHOURLY_SCHCTRL", resourceCulture);
            }
        }
        
        public static string OTPERRORMSG {
            get {
                return ResourceManager.GetString("OTPERRORMSG", resourceCulture);
            }
        }
        
        public static string OTPVERIFYHEADER {
            get {
                return ResourceManager.GetString("OTPVERIFYHEADER", resourceCulture);
            }
        }
        
        public static string OTPVERIFYHEADER1 {
            get {
                return ResourceManager.GetString("OTPVERIFYHEADER1", resourceCulture);
            }
        }
        
        public static string PC_IN_USE {
            get {
                return ResourceManager.GetString("PC_IN_USE", resourceCulture);
            }
        }
        
        public static string PREF_EXCLUDE_LSTVIEW_HEADER1 {
            get {
                return ResourceManager.GetString("PREF_EXCLUDE_LSTVIEW_HEADER1", resourceCulture);
            }
        }
        
        public static string PREF_EXCLUDE_LSTVIEW_HEADER2 {
            get {
                return ResourceManager.GetString("PREF_EXCLUDE_LSTVIEW_HEADER2", resourceCulture);
            }
        }
        
        public static string PRIVATEKEYHEADER1 {
            get {
                return ResourceManager.GetString("PRIVATEKEYHEADER1", resourceCulture);
            }
        }
        
        public static string RBDEFAULTKEY_LGN {
            get {
                return ResourceManager.GetString("RBDEFAULTKEY_LGN", resourceCulture);
            }
        }
        
        public static string RBNNOTIFYALWAYS_SCHCTRL {
            get {
                return ResourceManager.GetString("RBNNOTIFYALWAYS_SCHCTRL", resourceCulture);
            }
        }
        
        public static string RBNNOTIFYFAILURE_SCHCTRL {
            get {
                return ResourceManager.GetString("RBNNOTIFYFAILURE_SCHCTRL", resourceCulture);
            }
        }
        
        public static string RBPRIVATEKEY_LGN {
            get {
                return ResourceManager.GetString("RBPRIVATEKEY_LGN", resourceCulture);
            }
        }
        
        public static string REFRESH {
            get {
                return ResourceManager.GetString("REFRESH", resourceCulture);
            }
        }
        
        public static string RESENDNOW {
            get {
                return ResourceManager.GetString("RESENDNOW", resourceCulture);
            }
        }
        
        public static string REST_LOC {
            get {
                return ResourceManager.GetString("REST_LOC", resourceCulture);
            }
        }
        
        public static string RESTOREHEADER {
            get {
                return ResourceManager.GetString("RESTOREHEADER", resourceCulture);
            }
        }
        
        public static string RESTORENOW {
            get {
                return ResourceManager.GetString("RESTORENOW", resourceCulture);
            }
        }
        
        public static string RESTORETREETITLE {
            get {
                return ResourceManager.GetString("RESTORETREETITLE", resourceCulture);
            }
        }
        
        public static string RESTORIGLOC {
            get {
                return ResourceManager.GetString("RESTORIGLOC", resourceCulture);
            }
        }
        
        public static string SELECTDEVICE {
            get {
                return ResourceManager.GetString("SELECTDEVICE", resourceCulture);
            }
        }
        
        public static string SENTVERIFY {
            get {
                return ResourceManager.GetString("SENTVERIFY", resourceCulture);
            }
        }
        
        public static string SHARE {
            get {
                return ResourceManager.GetString("SHARE", resourceCulture);
            }
        }
        
        public static string SIGHNIN {
            get {
                return ResourceManager.GetString("SIGHNIN", resourceCulture);
            }
        }
        
        public static string SIGNINGOOGLE {
            get {
                return ResourceManager.GetString("SIGNINGOOGLE", resourceCulture);
            }
        }
        
        public static string SignintoBriveDor {
            get {
                return ResourceManager.GetString("SignintoBriveDor", resourceCulture);
            }
        }
        
        public static string SIZE {
            get {
                return ResourceManager.GetString("SIZE", resourceCulture);
            }
        }
        
        public static string SNAPSHOTHEADER {
            get {
                return ResourceManager.GetString("SNAPSHOTHEADER", resourceCulture);
            }
        }
        
        public static string SNAPSHOTS {
            get {
                return ResourceManager.GetString("SNAPSHOTS", resourceCulture);
            }
        }
        
        public static string SNAPSHOTTITLE {
            get {
                return ResourceManager.GetString("SNAPSHOTTITLE", resourceCulture);
            }
        }
        
        public static string SPACE_USED {
            get {
                return ResourceManager.GetString("SPACE_USED", resourceCulture);
            }
        }
        
        public static string SUBMIT {
            get {
                return ResourceManager.GetString("SUBMIT", resourceCulture);
            }
        }
        
        public static string SYSTEMBROWSEDIALOG {
            get {
                return ResourceManager.GetString("SYSTEMBROWSEDIALOG", resourceCulture);
            }
        }
        
        public static string TOTALFILECOUNT {
            get {
                return ResourceManager.GetString("TOTALFILECOUNT", resourceCulture);
            }
        }
        
        public static string TPDETAILS_LV {
            get {
                return ResourceManager.GetString("TPDETAILS_LV", resourceCulture);
            }
        }
        
        public static string TPSUMMARY_LV {
            get {
                return ResourceManager.GetString("TPSUMMARY_LV", resourceCulture);
            }
        }
        
        public static string TRUSTCOMP {
            get {
                return ResourceManager.GetString("TRUSTCOMP", resourceCulture);
            }
        }
        
        public static string TT_7DAYSALERT {
            get {
                return ResourceManager.GetString("TT_7DAYSALERT", resourceCulture);
            }
        }
        
        public static string TT_AUTOPAUSECHECKBANDWIDTH {
            get {
                return ResourceManager.GetString("TT_AUTOPAUSECHECKBANDWIDTH", resourceCulture);
            }
        }
        
        public static string TT_BACK {
            get {
                return ResourceManager.GetString("TT_BACK", resourceCulture);
            }
        }
        
        public static string TT_BACKNOTIFICATION {
            get {
                return ResourceManager.GetString("TT_BACKNOTIFICATION", resourceCulture);
            }
        }
        
        public static string TT_CDP {
            get {
                return ResourceManager.GetString("TT_CDP", resourceCulture);
            }
        }
        
        public static string TT_CLOSE {
            get {
                return ResourceManager.GetString("TT_CLOSE", resourceCulture);
            }
        }
        
        public static string TT_CPU_THROTTLE {
            get {
                return ResourceManager.GetString("TT_CPU_THROTTLE", resourceCulture);
            }
        }
        
        public static string TT_DELETE {
            get {
                return ResourceManager.GetString("TT_DELETE", resourceCulture);
            }
        }
        
        public static string TT_DIFFERENTUSER {
            get {
                return ResourceManager.GetString("TT_DIFFERENTUSER", resourceCulture);
            }
        }
        
        public static string TT_EXCLUDEHELP {
            get {
                return ResourceManager.GetString("TT_EXCLUDEHELP", resourceCulture);
            }
        }
        
        public static string TT_FILECHUNKS {
            get {
                return ResourceManager.GetString("TT_FILECHUNKS", resourceCulture);
            }
        }
        
        public static string TT_IGNORE_PERM {
            get {
                return ResourceManager.GetString("TT_IGNORE_PERM", resourceCulture);
            }
        }
        
        public static string TT_NOTIFY_MISSING_FILES {
            get {
                return ResourceManager.GetString("TT_NOTIFY_MISSING_FILES", resourceCulture);
            }
        }
        
        public static string TT_NOTIFYFAILURE {
            get {
                return ResourceManager.GetString("TT_NOTIFYFAILURE", resourceCulture);
            }
        }
        
        public static string TT_NOTIFYFAILURE1 {
            get {
                return ResourceManager.GetString("TT_NOTIFYFAILURE1", resourceCulture);
            }
        }
        
        public static string TT_REFRESH {
            get {
                return ResourceManager.GetString("TT_REFRESH", resourceCulture);
            }
        }
        
        public static string TT_RESTOREHELP {
            get {
                return ResourceManager.GetString("TT_RESTOREHELP", resourceCulture);
            }
        }
        
        public static string TT_SCHCUTOFF {
            get {
                return ResourceManager.GetString("TT_SCHCUTOFF", resourceCulture);
            }
        }
        
        public static string TT_SCHDAYSHELP {
            get {
                return ResourceManager.GetString("TT_SCHDAYSHELP", resourceCulture);
            }
        }
        
        public static string TT_SHARE {
            get {
                return ResourceManager.GetString("TT_SHARE", resourceCulture);
            }
        }
        
        public static string TT_SLEEPMODEHELP_ID {
            get {
                return ResourceManager.GetString("TT_SLEEPMODEHELP_ID", resourceCulture);
            }
        }
        
        public static string TT_SOFTWAREUPDT {
            get {
                return ResourceManager.GetString("TT_SOFTWAREUPDT", resourceCulture);
            }
        }
        
        public static string TT_VSSFOROPENFILES {
            get {
                return ResourceManager.GetString("TT_VSSFOROPENFILES", resourceCulture);
            }
        }
        
        public static string TT_VSSTEMPPATH {
            get {
                return ResourceManager.GetString("TT_VSSTEMPPATH", resourceCulture);
            }
        }
        
        public static string UPGRADE {
            get {
                return ResourceManager.GetString("UPGRADE", resourceCulture);
            }
        }
        
        public static string VERIFY {
            get {
                return ResourceManager.GetString("VERIFY", resourceCulture);
            }
        }
        
        public static string VERSION {
            get {
                return ResourceManager.GetString("VERSION", resourceCulture);
            }
        }
        
        public static string VIEWTRASH {
            get {
                return ResourceManager.GetString("VIEWTRASH", resourceCulture);
            }
        }
    }
}
