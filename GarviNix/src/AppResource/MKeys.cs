/*
 * Holds the program's fixed texts as public const strings in one class. These include dialog and
 * status messages, tooltips, drop-down and button captions, log and report section headings, and a
 * few machine-facing values such as registry hive names, XML names, settings keys and a date
 * format. The class has no methods and no state. Callers read a field by name and then do one of
 * three things with it: show it as is, fill its numbered placeholders through string.Format, or
 * join it with other fields. That last use is why many texts begin or end with a space, newline,
 * colon or open quote. Several fields hold identical text under different names; each one is
 * independent, so rewording one leaves the others unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviNix.AppResource
{
    /// <summary>
    /// Holds only public const strings, so every value is compiled into each referencing assembly;
    /// changing a text here needs those assemblies rebuilt to see it.
    /// </summary>
    public partial class MKeys
    {
        /// <summary>
        /// One-word menu captions with no placeholder, so they go into a menu item without
        /// string.Format. Code that works out the menu's state by comparing its current caption
        /// with one of these fields depends on the two texts staying different.
        /// </summary>
        public const string MENU_SYNC_STATUS_PAUSE = "Pause";
        public const string MENU_SYNC_STATUS_RESTORE = "Restore";

        /// <summary>
        /// Same text as MSG_SELECT_FOLFIL_BKP. The two are separate constants, so rewording one
        /// leaves the other as it was, and the two labels can drift apart.
        /// </summary>
        public const string LBLSELECTFILESFORBKP            =   "Select files / folders for backup";
        public const string LBLIDRIVEWIN                    =   "Updates";
        /// <summary>
        /// Holds the same question as MSG_WHERE_RESTORE, and MSG_WHERE_BACKUP is the backup-side
        /// partner. None of the three shares its value with another field, so a wording change has
        /// to be made in each copy.
        /// </summary>
        public const string LBLWHERETORST                   =   "Where to Restore?";
        /// <summary>
        /// The four LV_FILTER_* phrases begin in lower case with "the", which fits placing them
        /// after a lead-in rather than showing them alone. MSG_PAST_WEEK further down holds the
        /// same text as LV_FILTER_ONE_WEEK.
        /// </summary>
        public const string LV_FILTER_ONE_WEEK				= 	"the past 1 week";
        public const string LV_FILTER_TWO_WEEKS				= 	"the past 2 weeks";
        public const string LV_FILTER_ONE_MONTH				= 	"the past 1 month";
        public const string LV_FILTER_BEGINNINF_OF_TIME		= 	"the beginning of time";
        public const string MAINUI_BCKUPSET_HEADER_VERSION	= 	"Version";
        /// <summary>
        /// The three SEARCH* texts have no placeholder and differ only in the place they name:
        /// account, trash or device. A caller therefore picks one per search scope instead of
        /// formatting a shared template.
        /// </summary>
        public const string SEARCHACCOUNT					= 	"Search your account";
        public const string SEARCHTRASH						= 	"Search trash";
        public const string SEARCHPORTABLE						= 	"Search your Device";
        /// <summary>
        /// Fixed location hint with the path written in. It has a space before the closing bracket,
        /// while LOCATION + ACCOUNTLOCATION builds the similar "[Location: /My Account]" without
        /// one, so the two forms do not give the same text.
        /// </summary>
        public const string SEARCHIDRIVELOCATION			= 	"[Search Location: /My Account ]";
        /// <summary>
        /// The three result headings each end in a space, so a search term or count can be appended
        /// directly; for example, ACCOUNTSEARCH + "(12)" gives "Account search results (12)".
        /// </summary>
        public const string ACCOUNTSEARCH					= 	"Account search results ";
        public const string DEVICESEARCH					= 	"Device search results ";
        public const string TRASHSEARCH						= 	"Trash search results ";
        /// <summary>
        /// Starts with "/" and ends with "]", closing the bracket that LOCATION opens. LOCATION +
        /// ACCOUNTLOCATION gives "[Location: /My Account]", and LOCATION + DEVICELOCATION gives
        /// "[Location: /My Device]".
        /// </summary>
        public const string ACCOUNTLOCATION					= 	"/My Account]";
        public const string DEVICELOCATION					= 	"/My Device]";
        /// <summary>
        /// Holds an open bracket but no closing one, so it is well formed only once a suffix such
        /// as ACCOUNTLOCATION or DEVICELOCATION is appended. SEARCHLOCATION holds the identical
        /// text under a second name.
        /// </summary>
        public const string LOCATION						= 	"[Location: ";
        public const string SEARCHLOCATION					= 	"[Location: ";
        /// <summary>
        /// Unlike the texts around them, these two values contain no spaces or punctuation, so they
        /// read as identifiers or path segments rather than messages. Wherever one is joined into a
        /// path, its exact spelling is what gets matched.
        /// </summary>
        public const string IDPORTABLEPATH					= 	"BriveDorLocal";
        public const string IBPORTABLEPATH					= 	"ElmeRaLocal";
        /// <summary>
        /// A blocking message with no question: it tells the user the action cannot go ahead. The
        /// MSG_STOP* texts that follow instead ask whether to stop the running work, so they suit a
        /// yes/no dialog.
        /// </summary>
        public const string MSG_REINDEXINGUNDERWAY			= 	"Unable to proceed as database reindexing is underway.";
        public const string MSG_STOPREINDEXING				= 	"This action will stop the reindexing operation which is currently in progress. Would you like to proceed?";
        /// <summary>
        /// Covers backup and restore together, so it does not say which one is running. A caller
        /// that needs to name the operation has to use a different text, such as
        /// MSG_BKP_IN_PRGRS_STOP_START.
        /// </summary>
        public const string MSG_STOPBACKUPRESTORE			= 	"This action will stop the backup / restore operation which is currently in progress. Would you like to proceed?";
        /// <summary>
        /// MSG_STOPDELETE, MSG_STOPPUTBACK and MSG_STOPSEARCH share one pattern and take no
        /// arguments, so each is shown as written. A placeholder added to one of them would appear
        /// literally unless its callers start passing it through string.Format.
        /// </summary>
        public const string MSG_STOPDELETE					= 	"Delete operation is underway. Would you like to stop the operation and proceed?";
        public const string MSG_STOPPUTBACK					= 	"Putback operation is underway. Would you like to stop the operation and proceed?";
        public const string MSG_STOPSEARCH					= 	"Search operation is underway. Would you like to stop the operation and proceed?";
        /// <summary>
        /// Composite format string: {0} is the path the user tried to select; it goes through
        /// string.Format, so a literal brace in this text would need doubling.
        /// </summary>
        public const string MSG_CANTSELECTNODE				= 	"You cannot select '{0}' as your backup set. Reason: The selected path is same as that of backup path.";
        /// <summary>
        /// Speaks of a second restore instance, while MSG_RSTUNDERWAY speaks of the restore
        /// operation in general. Both refuse the action rather than ask the user anything.
        /// </summary>
        public const string MSG_RESTOREINSTANCE				= 	"Unable to proceed as another instance of the restore operation is underway.";
        /// <summary>
        /// Yes/no question with no placeholder. MSG_NOFILESSELECTEDFORBKP asks the same thing but
        /// first states that nothing is selected, so it fits the case where the selection is empty.
        /// </summary>
        public const string MSG_SELECTAUTOBKP				= 	"Would you like application to automatically select files / folders for backup?";
        /// <summary>
        /// States a rule rather than asking: sharing is allowed only for a default key account.
        /// This text is the refusal for the private key case.
        /// </summary>
        public const string MSG_PRIVATEKEY					= 	"Your account has been configured with a private encryption key. File / folder sharing is allowed only for a default key account.";
        /// <summary>
        /// The quoted folder name matches MSG_ENC_FLD_SELECT and the path segment in MSG_ENC_DATA.
        /// Changing it in one of these texts leaves the others showing the old name.
        /// </summary>
        public const string MSG_ENCON_SHARE					=	"File / folder sharing is not allowed for 'Encrypted_Data' folder.";
        /// <summary>
        /// Ends with a newline so a caller can append further lines after the count; {0} is the
        /// number of items being removed.
        /// </summary>
        public const string MSG_DELETEBKPSET				= 	"Are you sure you want to remove the {0} item(s) from the backup set?\n";
        /// <summary>
        /// A progress notice, not a question. It has no placeholder and ends with "Please wait.",
        /// so it fits a wait dialog shown while the update runs.
        /// </summary>
        public const string MSG_UPDBCKPSET					= 	"Backupset update in progress. Please wait.";
        /// <summary>
        /// The whole-set form of MSG_DELETEBKPSET: the same sentence without the {0} count. It
        /// keeps the trailing newline, so the same appended text can follow either prompt.
        /// </summary>
        public const string MSG_FULL_BKPSETDEL				= 	"Are you sure you want to remove all the items from the backup set?\n";
        /// <summary>
        /// Same shape as the backup set prompt: {0} is the item count and the trailing newline
        /// leaves room for appended text.
        /// </summary>
        public const string MSG_DELETERSTSET				= 	"Are you sure you want to remove the {0} item(s) from the restore set?\n";
        /// <summary>
        /// The whole-set form of MSG_DELETERSTSET, matching MSG_FULL_BKPSETDEL: no count
        /// placeholder and the same trailing newline.
        /// </summary>
        public const string MSG_FULL_RESSETDEL				= 	"Are you sure you want to remove all the items from the restore set?\n";
        /// <summary>
        /// MSG_BKPUNDERWAY and MSG_RSTUNDERWAY block an action while the other operation runs.
        /// MSG_LOCALBKPUNDERWAY further down is the local backup counterpart and ends with the same
        /// "Try later.".
        /// </summary>
        public const string MSG_BKPUNDERWAY					= 	"Unable to proceed as the backup operation is underway. Try later.";
        public const string MSG_RSTUNDERWAY					= 	"Unable to proceed as the restore operation is underway. Try later.";
        /// <summary>
        /// The longer, blocking form of the empty-set notice. MSG_BKPSET_EMPTY and
        /// MSG_CUR_BKPSET_EMPTY carry the short text "Backup set is empty." instead.
        /// </summary>
        public const string MSG_BKPSETEMPTY					= 	"Unable to proceed as your backup set is empty.";
        /// <summary>
        /// Refuses Archive Cleanup when the backup set holds no drive or folder entries. MSG_AC_ENC
        /// is the other refusal for that feature, for the storage encryption case.
        /// </summary>
        public const string MSG_ARCHIVE_FOLDER_NOT_EXIST    = 	"Unable to proceed with Archive Cleanup as the backup set does not contain drives / folders.";
        /// <summary>
        /// {0} is placed inside quotes and followed by the word "drive". Formatting with "E:" gives
        /// "You cannot select 'E:' drive as your Express backup location...". Passing a label that
        /// already ends in "drive" would repeat the word.
        /// </summary>
        public const string MSG_CANTSELECTPDRIVELOCATION	= 	"You cannot select '{0}' drive as your Express backup location. Reason: The selected drive is part of your backup set.";
        /// <summary>
        /// Formatted before MSG_SELECTEDFORLOCALBKP_FAT32 is appended.
        /// string.Format(MSG_SELECTEDFORLOCALBKP, "E:") gives "You have selected 'E:' drive for
        /// local backup. Would you like to proceed?", and the note follows after a blank line.
        /// </summary>
        public const string MSG_SELECTEDFORLOCALBKP			= 	"You have selected '{0}' drive for local backup. Would you like to proceed?";
        /// <summary>
        /// Starts with two newlines because it is appended to MSG_SELECTEDFORLOCALBKP rather than
        /// shown alone, giving a blank line before the note.
        /// </summary>
        public const string MSG_SELECTEDFORLOCALBKP_FAT32	=	"\n\nNote: This is a FAT32 format drive, so it can backup files only up to 4 GB in size";
        /// <summary>
        /// Yes/no warning with no placeholder. It does not name the device, unlike
        /// MSG_SELECTEDFORLOCALBKP_WARNING, which quotes the drive.
        /// </summary>
        public const string MSG_WIFI_BKP_WARNING			= 	"Backing up through Wi-Fi may take longer than through a wired connection. Would you like to proceed?";
        /// <summary>
        /// {0} is the drive that was picked; the text is a yes/no question, so it suits a confirm
        /// dialog.
        /// </summary>
        public const string MSG_SELECTEDFORLOCALBKP_WARNING	= 	"WARNING: The selected drive ('{0}') for the local backup does not appear to be an attached (portable) drive. Would you like to proceed?";
        /// <summary>
        /// The text holds two spaces between '{0}' and "folder", and both show as written. With
        /// C:\Restore as the argument, the prompt reads "...restored to 'C:\Restore'  folder. Would
        /// you like to proceed?".
        /// </summary>
        public const string MSG_SELECTEDFORRESTORE			= 	"Selected files / folders will be restored to '{0}'  folder. Would you like to proceed?";
        /// <summary>
        /// A plain prompt with no drive name, for when no drive has been picked yet. The texts
        /// around it all need a drive in {0}.
        /// </summary>
        public const string MSG_SELECTLOCALBKPDRIVE			= 	"Please select a drive for local backup.";
        /// <summary>
        /// Takes two arguments: {0} is the current drive and {1} the new one; swapping them would
        /// reverse what the dialog claims.
        /// </summary>
        public const string MSG_CHANGELOCALBKPLOCATION		= 	"Do you want to change the local backup location from '{0}' drive to '{1}' drive?\n\nNote: Express data and storage usage display may not be appropriate if you change your local backup location.";
        /// <summary>
        /// Has the same "You cannot select '{0}'. Reason:" shape as MSG_CANTSELECTNODE, so both
        /// take the path as their only argument.
        /// </summary>
        public const string MSG_PERMISSONDENIED				= 	"You cannot select '{0}'. Reason: Write permission is denied.";
        /// <summary>
        /// After the blank line, the note begins with a space, so it shows indented by one
        /// character. It names the operations that cannot run during re-indexing, which is the
        /// situation MSG_REINDEXINGUNDERWAY reports.
        /// </summary>
        public const string MSG_ARRANGEANDVERIFYPDATA		= 	"This operation will rearrange and verify the integrity of data on your device. This may take several minutes. Would you like to proceed?\n\n Note: During re-indexing you cannot perform Backup, Restore, Delete and Search operations.";
        /// <summary>
        /// Carries the same two ideas as MSG_USED_ALLOWED_SPACE followed by
        /// MSG_FUTHER_BACKUP_UPGRADE. Those two pieces are worded slightly differently, so joining
        /// them does not reproduce this text exactly.
        /// </summary>
        public const string MSG_UPGRADEACCOUNT				= 	"You have utilized the allocated storage space. For further backups, upgrade your account.";
        public const string MSG_NOFILESSELECTEDFORBKP		= 	"There are no files / folders selected for backup. Would you like application to automatically select the files / folders for backup?";
        public const string MSG_CONTINUEBKP					= 	"Would you like to continue the backup operation?";
        /// <summary>
        /// The same word as MSG_FILES_SCANNING, except that one ends in two spaces. Code that
        /// compares a status text with a constant has to use the same field that produced the text.
        /// </summary>
        public const string MSG_SCANNINGFILES 				= 	"Scanning...";
        /// <summary>
        /// With one argument, string.Format(MSG_APPCONFIGUREDTOBACKUP, "Docs") gives "Application
        /// is configured to backup to 'Docs' folder in your account.".
        /// </summary>
        public const string MSG_APPCONFIGUREDTOBACKUP		= 	"Application is configured to backup to '{0}' folder in your account.";
        /// <summary>
        /// Ends in a space with no placeholder because the destination is concatenated after it;
        /// MSG_APPCONFIGUREDTOBACKUP is the formatted form of the same sentence.
        /// </summary>
        public const string MSG_APPCONFIGURED				= 	"Application is configured to backup to ";
        /// <summary>
        /// A single quoted placeholder. A path containing braces is fine as the argument, because
        /// string.Format parses only the format string's own braces, never the argument values.
        /// </summary>
        public const string MSG_BACKUPPATH					= 	"Backup path '{0}'";
        /// <summary>
        /// Same text as MSG_VIEW_TRAY and MSG_VIEW_LORSAREL. Three separate constants hold it, so
        /// each caller keeps whichever field it names.
        /// </summary>
        public const string MSG_SCHSTATUS					= 	"View Tray for details";
        /// <summary>
        /// Hive names written exactly as Windows spells them, not user-facing wording; changing the
        /// text would change which hive is looked up.
        /// </summary>
        public const string HKEYCURRENTUSER					= 	 "HKEY_CURRENT_USER";
        public const string HKEYLOCALMACHINE				= 	"HKEY_LOCAL_MACHINE";
        /// <summary>
        /// Registry path template with escaped backslashes; {0} is the application id and the
        /// "_is1" suffix is fixed after it, so {0} needs to hold just the id.
        /// </summary>
        public const string REGISTRYPATH					= 	 "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{0}_is1";
        /// <summary>
        /// Name of a registry value, matched exactly; it is not display text and must not be
        /// translated or reworded.
        /// </summary>
        public const string INNOSETUPPATH					= 	 "Inno Setup: App Path";
        /// <summary>
        /// Ends in ": ", so a size string is appended directly; for example, MSG_PORTSTORAGESPACE +
        /// "12 GB" reads "Space used on your device: 12 GB".
        /// </summary>
        public const string MSG_PORTSTORAGESPACE            =    "Space used on your device: ";
        /// <summary>
        /// In the source, a doubled backslash stands for one backslash and \" for one double quote.
        /// The list the user sees is therefore the nine characters Windows does not allow in file
        /// names. MSG_NO_SPL_CHARS lists the same nine in a different order, without the line
        /// break.
        /// </summary>
        public const string MSG_FOLDERNAMECHAR              =    "Folder name cannot contain any of the following characters:\n\\ / : * ? \" < > |";
        /// <summary>
        /// {0} is the folder name. The newline follows a space, so the first shown line ends in a
        /// trailing space and "Reason:" starts the second line.
        /// </summary>
        public const string MSG_FOLDERCANTCREATE            =    "Cannot create the folder '{0}'. \nReason: Folder name already exists.";
        /// <summary>
        /// Built from adjacent literals joined with +, which the compiler folds into a single
        /// constant. The limits it states (25% for Cleanup Now, 10-30 days, 5-25%) need to match
        /// the checks and the other cleanup texts.
        /// </summary>
        public const string MSG_KNOWMORE                    =    "We prevent the cleanup process when the number of files considered for cleanup is more than a certain percentage of the total number of files in your backup set. " +
                                                                "This is done to avoid inadvertent data loss in case of an unexpected event on your computer. For 'Cleanup Now', this percentage is set to 25% by default.\n\nFor 'Periodic Cleanup', " +
                                                                "we give you more control by allowing you to set the frequency as well as the percentage of files to be considered. The frequency can be set to anything between 10 and 30 days and " +
                                                                "percentage to anything between 5 and 25%. \n\nFor example: If frequency is set to 20, your cleanup will be performed after every 20 days. If percentage is set to 10% and if the number of " +
                                                                "files for cleanup are more than 10% of the total number of files in your backup set, then the cleanup will not occur.";
        /// <summary>
        /// The line breaks are written into the text itself, so the tooltip or dialog wraps at
        /// these points whatever its width.
        /// </summary>
        public const string MSG_CLEANUPNOW                  =    "For the 'Cleanup Now' operation, the data to be deleted from your account\n should be within 25 percentage of your total backup set data. This is to avoid\n inadvertent data loss in case of an unexpected event on your computer.";
        /// <summary>
        /// Its ranges (10 to 30 days, 5 to 25 percent) are the same as in MSG_KNOWMORE and
        /// MSG_SELECTAUTOSYNC. The newlines fall mid-sentence and each following line starts with a
        /// space, which decides where the tooltip breaks.
        /// </summary>
        public const string MSG_PERIODICCLEANUP             =    "Periodic cleanup runs along with the scheduled backup and helps \nyou to perform a time (ranges between 10 and 30 days) and\n percentage (ranges between 5 and 25) based cleanup.";
        /// <summary>
        /// States the percentage rule as text only. Worked case: with 1000 files in the set and the
        /// percentage at 10, cleaning 150 files is 15 percent, so the cleanup does not proceed;
        /// cleaning 80 files is 8 percent, so it goes ahead.
        /// </summary>
        public const string MSG_CLEANUPPERCENTAGE           =    "If the number of files to be cleaned exceeds this percentage of the total \nnumber of files in your backup set, the cleanup will not proceed.";

        /// <summary>
        /// Two arguments: {0} is the account name, shown in quotes, and {1} is the reason. For
        /// example, ("acct1", MSG_SCH_LOGIN_FAILED_USERNAME_PASSWORD_MISMATCH) gives "Failed to
        /// login to 'acct1' account. Reason: Username or password mismatch".
        /// </summary>
        public const string MSG_SCH_LOGIN_FAILED			= 	"Failed to login to '{0}' account. Reason: {1}";
		/// <summary>
		/// Unlike MSG_SCH_LOGIN_FAILED it says "Possible reasons", so {1} is expected to hold a
		/// list such as MSG_SCH_LOGIN_FAILED_GENERIC_MSG.
		/// </summary>
		public const string MSG_SCH_LOGIN_FAILED_common  	= 	"Failed to login to '{0}' account. Possible reasons: {1}";
        /// <summary>
        /// A short title with no placeholder. It names the event, while the longer
        /// MSG_SCHBKP_NOT_TAKEN_FOR_PAST texts explain it.
        /// </summary>
        public const string MSG_SCH_MISSED_BACKUP		 	= 	"Missed Backup";
        /// <summary>
        /// Same text as MSG_EVS_LOGIN_ERR_USER_PSD_MISMATCH. It has no final period, so it reads as
        /// a clause when put into {1} of MSG_SCH_LOGIN_FAILED.
        /// </summary>
        public const string MSG_SCH_LOGIN_FAILED_USERNAME_PASSWORD_MISMATCH = "Username or password mismatch";
        /// <summary>
        /// Starts lower case with no subject because it is appended after an account name or
        /// prefix, not shown alone.
        /// </summary>
        public const string MSG_SCH_LOGIN_FAILED_ACC_CANCELED   			= "account has been cancelled.";
        /// <summary>
        /// {0} sits before "support". Joined with a space after MSG_SCH_LOGIN_FAILED_ACC_CANCELED,
        /// for example "account has been cancelled. " + string.Format(MSG_SCH_REACTIVATE_ACC,
        /// "App"), it gives the wording that MSG_LOG_ACT_CANCELLED_CONTACT holds in a single format
        /// string.
        /// </summary>
        public const string MSG_SCH_REACTIVATE_ACC                          = "Contact {0} support to re-activate your account.";
        /// <summary>
        /// The leading space lets it be appended straight after a reason sentence.
        /// </summary>
        public const string MSG_SCH_UNBLOCK_ACC                             = " Contact your Administrator.";
        /// <summary>
        /// Lower case like MSG_SCH_LOGIN_FAILED_ACC_CANCELED, so it follows an account name or
        /// prefix. MSG_SCH_LOGIN_FAILED_ACC_BLOCKED below starts with a capital and reads as a
        /// sentence on its own.
        /// </summary>
        public const string MSG_SCH_LOGIN_FAILED_ACC_MAINTENANCE			= "account is under maintenance.";
        public const string MSG_SCH_LOGIN_FAILED_ACC_EXPIRED				= "account has expired.";
        /// <summary>
        /// A capitalised full sentence, unlike the lower-case ACC_* fragments above it.
        /// MSG_SCH_UNBLOCK_ACC, with its leading space, can be appended straight after it.
        /// </summary>
        public const string MSG_SCH_LOGIN_FAILED_ACC_BLOCKED				= "Account has been blocked.";
        /// <summary>
        /// The numbered items sit on one line, with no newlines, so it reads as a single run when
        /// put into {1} of MSG_SCH_LOGIN_FAILED_common.
        /// </summary>
        public const string MSG_SCH_LOGIN_FAILED_GENERIC_MSG				= "1. Ensure that you do not have an intermittent Internet connection. " +
																			  "2. Check if you have granted the necessary privileges on local firewall settings for it to run correctly.";
		/// <summary>
		/// Takes one argument, the account name. The text reports that jobs were removed, so it is
		/// a notice, not a question.
		/// </summary>
		public const string MSG_SCH_DELETE									= "The Scheduled data have been deleted from the scheduled job list due to login failure to '{0}' account.";
		/// <summary>
		/// {0} is the cut-off time and {1} names the job that will resume; both are needed, or
		/// string.Format throws FormatException.
		/// </summary>
		public const string MSG_SCH_CUT_OFF_TIME							= "Scheduled job has been stopped due to cut-off time ('{0}') set in scheduler options. {1} will resume at the next scheduled time.";
        
        /// <summary>
        /// MSG_BKPS_EMPTY_NAME and MSG_BKPS_ENTER_NAME both deal with an empty backup set name: the
        /// first states the rule, the second is a prompt.
        /// </summary>
        public const string MSG_BKPS_EMPTY_NAME                             = "Backup set name should not be empty";
        public const string MSG_BKPS_ENTER_NAME                             = "Enter backup set name.";
        /// <summary>
        /// Short validation texts for naming a set: invalid characters, a duplicate name, and
        /// reserved default names. None of them repeats the offending value, so no formatting is
        /// needed.
        /// </summary>
        public const string MSG_BKPS_INAVLID_NAME                           = "Invalid character(s).";
        public const string MSG_BKPS_DUPLICATE_NAME                         = "Name already exists.";
        public const string MSG_BKPS_DEFAULT_SETS                           = "Please use non-default names.";
        /// <summary>
        /// MSG_BKPSET_EMPTY and MSG_CUR_BKPSET_EMPTY hold identical text. They are separate fields,
        /// so each can be reworded without touching the other.
        /// </summary>
        public const string MSG_BKPSET_EMPTY                                = "Backup set is empty.";
        public const string MSG_CUR_BKPSET_EMPTY                            = "Backup set is empty.";
        /// <summary>
        /// Up to the question mark this equals MSG_BKPSET_DELETE_WITHOUT_NOTE; this form adds a
        /// blank line and a note about the scheduled job. Both take the set name as {0}, so either
        /// can be formatted with the same argument.
        /// </summary>
        public const string MSG_BKPSET_DELETE                               = "Do you want to delete '{0}' ?\n\nNote: On deleting the backup set, the scheduled job for this backup set will also be deleted.";
        public const string MSG_BKPSET_DELETE_WITHOUT_NOTE                  = "Do you want to delete '{0}' ?";
        public const string MSG_BKPSET_DEFAULT_DELETE                       = "You cannot delete '{0}' .";
        /// <summary>
        /// The refusal for picking the encrypted folder itself. MSG_ENC_FODLER_RENAME covers giving
        /// another folder that same name.
        /// </summary>
        public const string MSG_ENC_FLD_SELECT                              = "'Encrypted_Data' folder cannot be selected.";
        public const string MSG_AC_ENC                                      = "Archive Cleanup is not supported with 'Encryption on storage' option enabled.";
        /// <summary>
        /// The reserved name is not shown in the text, so the user learns only that Advanced Backup
        /// has taken the chosen name.
        /// </summary>
        public const string MSG_BKPS_RESVRD_NAME                            = "This name is reserved for Advanced Backup, try another name.";
        public const string MSG_SNAPSHOTS_FAILED                            = "Failed to enable Snapshots. Try again.";
        /// <summary>
        /// This text reports that a job was removed. MSG_DISABLE_SCH_JOB instead states why a
        /// scheduled run could not continue and names the operation through {0}.
        /// </summary>
        public const string MSG_DISABLE_SCH_JOB_IMMEDIATE                   = "The Scheduled job has been deleted as you have disabled the scheduled job(s).";
        /// <summary>
        /// {0} is the operation word; "backup" gives "Unable to continue the scheduled backup.
        /// Reason: You have disabled the scheduled job(s).". MSG_LOG_UNABLE_TO_CONTINUE_SCH_BKP
        /// holds the same format string.
        /// </summary>
        public const string MSG_DISABLE_SCH_JOB                             = "Unable to continue the scheduled {0}. Reason: You have disabled the scheduled job(s).";
        /// <summary>
        /// Points the user at a tray option whose quoted name equals MSG_ENBLE_JOBS. Rewording that
        /// caption leaves this instruction naming the old one.
        /// </summary>
        public const string MSG_ENABLE_SCH_JOB                              = "To enable the scheduled jobs, use the option 'Enable all the scheduled jobs' from the Tray icon";
        public const string MSG_NO_SPL_CHARS                                = "Name cannot contain following characters: < > / \\ \" ? * : |";
        /// <summary>
        /// A pair of opposite actions for one item; which one applies depends on whether the item
        /// is currently excluded.
        /// </summary>
        public const string MSG_REMOVE_FROM_EXCLUDE                         = "Remove this item from exclude";
        public const string MSG_EXCLUDE_FROM_BACKUP                         = "Exclude this item from backup";
        public const string MSG_BACKUP_UNDERWAY                             = "Backup is underway...";
        public const string MSG_VIEW_TRAY                                   = "View Tray for details";
        public const string MSG_VIEW_LORSAREL                            = "View Tray for details";
        /// <summary>
        /// Hard newlines split the sentence into four short lines, each ending in a space before
        /// the break, so the text breaks at the same points whatever the width of the control.
        /// </summary>
        public const string MSG_CANT_EDIT_BKP_LOC                           = "You cannot edit the backup \nlocation as the backup \noperation is in progress. \nTry later.";
        /// <summary>
        /// Progress captions for turning snapshots on and off. MSG_SNAPSHOTS_FAILED above is the
        /// matching failure text.
        /// </summary>
        public const string MSG_SNAPSHOT_ENABLE                             = "Snapshots Enabling";
        public const string MSG_SNAPSHOT_DISABLE                            = "Snapshots Disabling";
        public const string MSG_ENC_FODLER_RENAME                           = "Provide a different name as this is the default name for the encrypted backup folder.";
        /// <summary>
        /// Ends with an open quote, so the caller appends the item name and a closing quote;
        /// MSG_PREV_VER + "a.txt" + "'" gives "Previous versions for 'a.txt'". MSG_SEARCH_DONE and
        /// MSG_SEARCH_RET are built the same way.
        /// </summary>
        public const string MSG_PREV_VER                                    = "Previous versions for '";
        public const string MSG_GEN_VER_LIST                                = "Generating Version List";
        /// <summary>
        /// A heading and two column names for the backup set contents. The restore and trash
        /// headings below follow the same "Contents of ... set" form.
        /// </summary>
        public const string MSG_CONT_BKPSET                                 = "Contents of Backup set";
        public const string MSG_CONT_BKPSET_SIZE                            = "Size";
        public const string MSG_CONT_BKPSET_DATEMODIFIED                    = "Date Modified";
        public const string MSG_CONT_RESTSET                                = "Contents of Restore set";
        public const string MSG_CONT_TRASHSET                               = "Contents of Trash set";
        /// <summary>
        /// Holds two trailing spaces. A button or label sized to this text keeps that padding.
        /// </summary>
        public const string MSG_DEL_SEL_ITEM                                = "Remove selected item(s)  ";
        public const string MSG_DEL_ALL_ITEM                                = "Remove all items";
        /// <summary>
        /// Single lower-case words that are joined into larger texts. None carries its own spacing,
        /// so the caller adds spaces between the parts.
        /// </summary>
        public const string MSG_SELECTED                                    = "selected";
        public const string MSG_SCH                                         = "schedule";
        public const string MSG_LSTNG                                       = "Listing";
        public const string MSG_SEARCH                                      = "Search";
        public const string MSG_TRASH                                 		= "Trash";
        public const string MSG_SNAPSHOT                                    = "Snapshots";
        public const string MSG_LOGIN_URACCT                                = "Login to your account";
        /// <summary>
        /// Yes/no question. MSG_LOGINNOTSUCCESSFUL asks the same thing after first stating that the
        /// login failed.
        /// </summary>
        public const string MSG_LIKE_QUIT_APP                               = "Would you like to quit the application?";

        /// <summary>
        /// The text before the colon is a marker, not display text; whatever reads this string has
        /// to split at the first colon, so the marker and colon must stay unchanged.
        /// </summary>
        public const string MSG_YESNO_CHKBOX                                = "YesNoCheckBox:Do not show this message again.";
        /// <summary>
        /// Same text as LBLSELECTFILESFORBKP. MSG_SELECT_FOLFIL_RESTORE is its restore counterpart.
        /// </summary>
        public const string MSG_SELECT_FOLFIL_BKP                           = "Select files / folders for backup";
        public const string MSG_NO_EVENT                                    = "No Event";
        /// <summary>
        /// Holds two spaces between the words, as do MSG_SCHBKP and MSG_SCHRESTORE; the spacing
        /// shows exactly as written.
        /// </summary>
        public const string MSG_ACTIVTY_LOG                                 = "Activity  log";
        public const string MSG_SCHBKP                                      = "Schedule  backup";
        public const string MSG_SCHRESTORE                                  = "Schedule  restore";
        public const string MSG_SELECT_FOLFIL_RESTORE                       = "Select files / folders for restore"; 
        public const string MSG_RETRVNG_DATA                                = "Retrieving data";
        public const string MSG_REINDEX_DB                                  = "Re-Indexing Database";
        public const string MSG_ADV_BKP_RESTORE                             = "Advanced backup / restore";
        /// <summary>
        /// Ends in ":" with no space, while MSG_TIME_ELAPS holds "Time Elapsed: " with one.
        /// Appending "00:05" to this field without adding a space gives "Time Elapsed:00:05".
        /// </summary>
        public const string MSG_TIME_ELAPSED                                = "Time Elapsed:";
        /// <summary>
        /// Ends in ": ", so a time value follows directly; MSG_EST_TIMELEFT + "00:10" gives
        /// "Estimated Time Left: 00:10".
        /// </summary>
        public const string MSG_EST_TIMELEFT                                = "Estimated Time Left: ";
        /// <summary>
        /// Padded with a space on each side so two numbers can be joined around it; "3" + MSG_OUTOF
        /// + "10" gives "3 of 10". MSG_OUT_OF does the same with " out of ".
        /// </summary>
        public const string MSG_OUTOF                                       = " of ";
        /// <summary>
        /// Two arguments in reading order, both already formatted; ("2 GB", "5 GB") gives "2 GB of
        /// 5 GB used".
        /// </summary>
        public const string MSG_OF_USED                                     = "{0} of {1} used";
        public const string MSG_QUOTA                                       = "Quota";
        public const string MSG_INI_RESTORE                                 = "Initiating Restore";
        public const string MSG_BROWSE                                      = "browse";
        public const string MSG_FILE                                        = "file";
        public const string MSG_FOLDER                                      = "folder";
        public const string MSG_REST_UNDERWAY                               = "Restore is underway";
        /// <summary>
        /// This and the backup form below each end in a space, so further text can be appended
        /// without adding a separator.
        /// </summary>
        public const string MSG_CHANGES_SCHJOB_RESTORE_UNDERWAY             = "Note: Changes to the scheduled job will not be saved as the scheduled restore is underway. ";
        public const string MSG_CHANGES_SCHJOB_BKP_UNDERWAY                 = "Note: Changes to the scheduled job will not be saved as the scheduled backup is underway. ";
        /// <summary>
        /// Both status lines hold a space on each side of the colon. Code that reads the state back
        /// by comparing the whole text depends on that exact spacing.
        /// </summary>
        public const string MSG_STAT_PAUSED                                 = "Backup Status : Paused";
        public const string MSG_STAT_DISABLED                               = "Backup Status : Disabled";
        public const string MSG_SHARING                                     = "Sharing";
        public const string MSG_CAL_QUOTA                                   = "Calculating Quota...";
        public const string MSG_DIS_CONN                                    = "DisConnect";
        public const string MSG_ADD_BKPSET                                  = "Add Backupset";
        public const string MSG_REM_BKPSET                                  = "Remove Backupset";
        /// <summary>
        /// A plain statement with no question. MSG_LIKE_SEL_RESTORE_FUTURE_DATE is the separate
        /// yes/no prompt for scheduling.
        /// </summary>
        public const string MSG_NO_FILES_SEL_RESTORE                        = "There are no files / folders selected for restore.";
        public const string MSG_LIKE_SEL_RESTORE_FUTURE_DATE                = "Would you like to schedule the restore for future date and time?";
        public const string MSG_RETR_PROP                                   = "Retrieving Properties";
        /// <summary>
        /// {0} is the number alone, since the text adds " DPI" after it; 120 gives "...display
        /// setting is '120 DPI'...". The 96 DPI it recommends is the Windows default at 100 percent
        /// scaling.
        /// </summary>
        public const string MSG_DPI_SETTINGS                                = "Your current system display setting is '{0} DPI'. Application is best visible with standard display settings such as '96 DPI'.";
        /// <summary>
        /// Four arguments: {0} a lead-in line, {1} hours, {2} minutes, {3} the verb such as upload
        /// or download. Example: ("Speed: 2 MB/s", 0, 8, "upload") reads "It will take 0 hour(s) 8
        /// minute(s) to upload 1GB of data."
        /// </summary>
        public const string MSG_BW_SPEED                                    = "{0} \nIt will take {1} hour(s) {2} minute(s) to {3} 1GB of data.";
        /// <summary>
        /// Same text as MSG_LOG_FILES_EXCLUDED. MSG_EXCLUDE_LOG_LINK drops the final sentence, so
        /// MSG_EXCLUDE_LINK can follow it in place of the pointer to the Settings tab.
        /// </summary>
        public const string MSG_EXCLUDE_LOG                                 = "Some of the files / folders you have chosen may have been excluded from backup. This means that the backup of these particular files / folders will not take place. View the list of excluded files / folders from the Settings tab.\n";
        public const string MSG_MAPPEDDRIVE_DISCONNECTED                    = "Files / folders may not be considered for backup if the selected drives are disconnected";
        public const string MSG_EXCLUDE_LOG_LINK                            = "Some of the files / folders you have chosen may have been excluded from backup. This means that the backup of these particular files / folders will not take place.\n";
        public const string MSG_EXCLUDE_LINK                                = "Click here to view excluded files / folders.";
        /// <summary>
        /// Ends in ": " so the cut-off time follows. MSG_LOG_OP_ABORT_DUE_TO_SCH_CUTOFF holds the
        /// same words but ends in ":" with no space.
        /// </summary>
        public const string MSG_CUTOFFTIME_LOG                              = "Operation aborted due to scheduled backup cut-off time : ";
        public const string MSG_CUTOFFTIME_LINK                             = "Click here to edit the cut-off time.";
        /// <summary>
        /// The newline is followed by a space, so the second line shows indented by one character.
        /// </summary>
        public const string MSG_CALC_QUOTA_UNDERWAY                         = "Quota calculation is underway. This may take some time based on your account size.\n The quota field will automatically update when it is complete.";
        /// <summary>
        /// Four separate placeholders; {0}, {2} and {3} are likely the same product name but are
        /// passed separately, so the caller has to supply all four.
        /// </summary>
        public const string MSG_SINGLE_PROFILE                              = "{0} has been configured to run only under the profile '{1}'. To access {2} across multiple profiles, clear the 'Allow {3} only for current profile' check box from the 'Settings' tab.";
        /// <summary>
        /// Close in meaning to MSG_TOO_MANY_SIGNIN_ATTEMPTS further down, which names sign-in
        /// attempts specifically. Neither takes an argument.
        /// </summary>
        public const string MSG_TOO_MANY_ATTEMPTS                           = "Too many attempts. Please try later.";
        /// <summary>
        /// Help text with hard line breaks, as are MSG_ID_SEL_SYNC_HELP and MSG_SYNC_QUOTA_HELP.
        /// Their line widths are set by where the \n falls, not by the control.
        /// </summary>
        public const string MSG_ID_SYNC_HELP                                = "Files added to this folder are synced\nto your account and to the computers\non which Sync is active.";
        public const string MSG_ID_SEL_SYNC_HELP                            = "Selective Sync allows you to select only the folders\nyou want to sync to your computer. It gives you the\ncontrol to ensure that you have only the files you need\non a particular computer.";
        /// <summary>
        /// Contains an en dash rather than an ASCII hyphen, so the source file has to be saved in
        /// an encoding that keeps that character.
        /// </summary>
        public const string MSG_SYNC_QUOTA_HELP                             = "BriveDor offers you sync storage space – equivalent to\nyour BriveDor plan, to assist you with the extra space\nneeded for keeping your significant files in sync!";
        /// <summary>
        /// Short tooltips for the sync controls, one per action; none takes an argument.
        /// </summary>
        public const string MSG_ID_SYNC_BROWSE                              = "Change the Sync folder";
        public const string MSG_ID_SYNC_LOCATE                              = "View the contents of your Sync folder";
        public const string MSG_ID_SYNC_ACTIVATE                            = "Link this computer and keep files in sync.";
        public const string MSG_ID_SYNC_DISABLE                             = "Terminate file synchronization.";
        public const string MSG_ID_SYNC_ENABLE                              = "Sync files with linked devices";
        public const string MSG_ID_SYNC_PAUSE                               = "Resume to Sync files with linked devices.";
        public const string MSG_ID_SYNC_RESUME                              = "Halt the Sync operations.";
        /// <summary>
        /// Yes/no confirmation given before the folder is moved. It speaks of name and location
        /// together, so the same text serves either change.
        /// </summary>
        public const string MSG_ID_SYNC_MODIFY                              = "If you modify the name or the location of your Sync folder, its content will be moved from the current folder to the modified one. Do you wish to proceed?";
        /// <summary>
        /// {0} completes the sentence with a past participle. "enabled" gives "The Sync feature has
        /// been successfully enabled", and no final period is added.
        /// </summary>
        public const string MSG_ID_SYNC_ENABLEMSG                           = "The Sync feature has been successfully {0}";

        /// <summary>
        /// The DIS, EN and ACT title pairs all share the same TITLE1 text and differ only in
        /// TITLE2, so three identical headline constants sit side by side.
        /// </summary>
        public const string MSG_ID_SYNC_DIS_TITLE1                          = "Along with regular online backup, sync files to linked computers too!";
        public const string MSG_ID_SYNC_DIS_TITLE2                          = "Content of your Sync folder is currently in synchronization with all the linked computers. Any modifications within that folder will automatically be replicated across all linked computers, and vice versa.";
        public const string MSG_ID_SYNC_EN_TITLE1                           = "Along with regular online backup, sync files to linked computers too!";
        public const string MSG_ID_SYNC_EN_TITLE2                           = "Enable Sync to ensure that your files are synced across all the linked computers.";
        public const string MSG_ID_SYNC_ACT_TITLE1                          = "Along with regular online backup, sync files to linked computers too!";
        /// <summary>
        /// Uses typographic single quotes around the button name, unlike the straight quotes in
        /// most texts here, so the file's encoding has to keep them.
        /// </summary>
        public const string MSG_ID_SYNC_ACT_TITLE2                          = "Activate the Sync feature by clicking ‘Open My Sync folder’ and select a folder in your computer to store files that you wish to sync across linked computers automatically.";
        /// <summary>
        /// {0} is the operation word, for example "backup" or "restore" as in MSG_OPTIT_BKP and
        /// MSG_OPTIT_REST. The help texts down to MSG_NOTIFYONDESK_HELP take that single value.
        /// </summary>
        public const string MSG_BKPSTARTTIME_HELP                           = "Set the time at which your scheduled {0} should start.";
        public const string MSG_DAILYSCH_HELP                               = "To run your {0} jobs daily, select this option.";
        public const string MSG_SELDAY_HELP                                 = "Select the days of the week on which you wish to run your {0} jobs.";
        /// <summary>
        /// {0} appears twice and both are filled from the one argument, so only a single value is
        /// needed.
        /// </summary>
        public const string MSG_CUTOFFTIME_HELP                             = "Set the time at which your scheduled {0} should stop. \nThis is helpful if you want to hard stop the {0} progress at a specific time.";
        public const string MSG_NOTIFYONDESK_HELP                           = "Select this option to receive {0} notifications on your desktop.";
        /// <summary>
        /// Four texts for an application already running elsewhere: the two with {0} name the
        /// system profile, and the two without it do not. The *_UNCHECK forms tell the user to
        /// close the running copy instead of asking, so they suit a box with only an OK button.
        /// </summary>
        public const string MSG_ANOTHER_USER_INSTANCE                       = "Unable to launch the application as it is already running under system profile {0}. Would you like to stop and start the application in the current profile?";
        public const string MSG_ANOTHER_INSTANCE                            = "Unable to launch the application as it is already running under another profile. Would you like to stop and start the application in the current profile?";
        public const string MSG_ANOTHER_USER_INSTANCE_UNCHECK               = "Unable to launch the application as it is already running under the system profile {0}. Close the running instance and try again";
        public const string MSG_ANOTHER_INSTANCE_UNCHECK                    = "Unable to launch the application as it is already running under the another profile. Close the running instance and try again";
        /// <summary>
        /// {0} is used twice for the profile name; a single argument fills both.
        /// </summary>
        public const string MSG_NOT_CURRENT_PROFILE                         = "Scheduled backup is running under the system profile, '{0}'. To view the backup progress in details, log in to '{0}'.";
        /// <summary>
        /// The form of MSG_NOT_CURRENT_PROFILE without a profile name; it takes no argument.
        /// </summary>
        public const string MSG_NOT_CURRENT_PROFILE_ANOTHER                 = "Scheduled backup is running under the another profile. To view the backup progress in details, log in to that profile.";
        /// <summary>
        /// {0} appears twice and one argument fills both; "App" gives "App backup engine has been
        /// stopped. Restart the App backup engine to continue the operation.".
        /// </summary>
        public const string MSG_SERVICE_NOT_RUNNING                         = "{0} backup engine has been stopped. Restart the {0} backup engine to continue the operation.";
        public const string MSG_SERVICE_STOPPED                             =   "{0} backup engine on this computer has stopped. Until you restart it, all your backups / restores will fail.";
        /// <summary>
        /// {0} comes before "Drive" and {1} after it; ("Local", "E:") gives "Local Drive E: is not
        /// connected.". MSG_DEVICE_NOT_CONNECTED uses the same order, with "Wi-Fi Device" between
        /// the two.
        /// </summary>
        public const string MSG_DRIVE_NOT_CONNECTED                         = "{0} Drive {1} is not connected.";
        public const string MSG_DEVICE_NOT_CONNECTED                        = "{0} Wi-Fi Device {1} is not connected.";
        /// <summary>
        /// These short upper-case tokens look like identifiers for the client part, not display
        /// text; changing one can break whatever matches on it.
        /// </summary>
        public const string MSG_CLIENT_MAINUI                               = "MAINUI";
        public const string MSG_CLIENT_TRAY                                 = "TRAY";
        public const string MSG_CLIENT_BGLAUNCHER                           = "BGLAUNCHER";
        public const string MSG_CLIENT_CONTEXTMENU                          = "CONTEXTMENU";
        public const string MSG_INT_BKP_IN_PROGRESS                         = "Interactive backup is in progress in another profile.";
        /// <summary>
        /// Asks whether to stop a scheduled job so an interactive backup can start.
        /// MSG_WIFI_SCH_IN_PROG further down asks the same question for the Wi-Fi job.
        /// </summary>
        public const string MSG_SCH_BKP_IN_PROGRESS                         = "Scheduled job is in progress. Would you like to stop it and start an Interactive backup?";
        /// <summary>
        /// {0} is the running operation and {1} the one requested; the "(Y/N)" tail is part of the
        /// fixed text.
        /// </summary>
        public const string MSG_BKP_IN_PRGRS_STOP_START                     = "{0} is in progress. Would you like to stop it and start {1}? (Y/N)";
        /// <summary>
        /// Takes the same two arguments as MSG_BKP_IN_PRGRS_STOP_START, {0} the running operation
        /// and {1} the requested one. It asks whether to schedule the new operation and has no
        /// "(Y/N)" tail.
        /// </summary>
        public const string MSG_BKP_IN_PRGRS_SCH                            = "{0} is in progress. Would you like to schedule {1}?";
        /// <summary>
        /// {0} is placed directly before "account", so it takes a name, not a full phrase. The text
        /// warns but does not ask a question.
        /// </summary>
        public const string MSG_USER_DETAILS_REMOVE_WARNING                 = "Warning: Please note that except for the {0} account you are currently logged in with, your scheduled backup jobs from other accounts will no longer happen in this computer.";
        public const string MSG_SETTINGS_CHANGED                            = "Would you like to save the changes made?";
        public const string MSG_PVTKEYVERIFICATIONFAILED                    = "Unable to continue the operation as the private encryption key verification has failed.";
        /// <summary>
        /// Begins with a space so it can follow a prefix directly, as can the NON_DEDUP form below.
        /// The two differ in the cause they give for the key failure.
        /// </summary>
        public const string EVS_ERR_DEVICE_DEL_REPLCAE_PVTKEYFAIL           = " The private encryption key verification has failed, as this computer was deleted or replaced in your account. Sign in again to continue.";
        public const string EVS_ERR_DEVICE_DEL_REPLCAE_PVTKEYFAIL_NON_DEDUP = " The private encryption key verification has failed, as the encryption key of your account was changed. Sign in again with the new key to continue.";
        /// <summary>
        /// Confirmation texts for removing selected items, removing all items, and deleting
        /// permanently. None has a placeholder, so no item count is shown.
        /// </summary>
        public const string MSG_DELETESELECTED                              = "Would you like to remove the selected item(s)?";
        public const string MSG_FORCEBACKUPRESTART                          = "Backupset content is changed during ongoing backup operation. Do you like to restart with backup with existing change?";
        public const string MSG_DELETE_ALLITEMS                             = "Would you like to remove all item(s)?";
        public const string MSG_DELETESELECTEDPERMANENTLY                   = "Would you like to delete the selected item(s) permanently?";
        /// <summary>
        /// {0} is a formatted size and {1} a file count; the newline splits them onto two lines.
        /// </summary>
        public const string MSG_FOLDERSIZANDCOUNT                   = "Folder Size: {0}\nFile Count: {1}";
        /// <summary>
        /// The size-only form of MSG_FOLDERSIZANDCOUNT, taking a single argument.
        /// </summary>
        public const string MSG_FOLDERSIZE                   = "Folder Size: {0}";
        /// <summary>
        /// States a fixed 30 days. If the automatic deletion period changes, this text does not
        /// follow it.
        /// </summary>
        public const string MSG_EXECUTE_EMPTY_TRASH                         = "Your trash items will be automatically deleted within 30 days.\nWould you like to empty the trash items completely?";
        public const string MSG_REINDEXINGCOMPLETE                          = "Reindexing Express data completed.";
        /// <summary>
        /// Placeholders are out of order on purpose: {2} is the percentage in the first sentence,
        /// while {0} total files and {1} files listed for deletion come later. Callers must pass
        /// (total, listed, percent) in that order.
        /// </summary>
        public const string MSG_CLEANINGNOWABORTED                          = "'Cleanup Now' operation has been aborted because the number of files considered for cleanup is more than {2} percentage of the total number of files in your backup set.\n\nTotal files in your backup set  : {0}\nTotal files listed for deletion : {1}";
        public const string MSG_NOITEMSTODELETE                             = "There are no items to delete.";
        public const string MSG_ENTERENCRYPTIONKEY                          = "Enter the Encryption key.";
        /// <summary>
        /// Two minimum-length texts (4 and 6) exist side by side; which one is shown depends on the
        /// check the caller does, so each must match its own limit.
        /// </summary>
        public const string MSG_ENCRYPTIONKEYCONTAIN4ORMORE                 = "The Encryption key must contain 4 or more characters.";
        /// <summary>
        /// MSG_LOG_PRIVATE_ENC_KEY_MIN_LEN also states a minimum of 4 characters, so it goes with
        /// the 4-character text rather than with this one.
        /// </summary>
        public const string MSG_ENCRYPTIONKEYCONTAIN6ORMORE                 = "The Encryption key must contain 6 or more characters.";
        public const string MSG_ENCRYPTIONKEYCONTAINSPACE                   = "Spaces are not allowed for private encryption key.";
        /// <summary>
        /// The 255 limit is repeated in MSG_PWDCANTEXCEED255 and MSG_PVTKEYCANTEXCEED255; changing
        /// a limit means changing all of these texts together.
        /// </summary>
        public const string MSG_ENCRYPTIONKEYCONTAINUPTO255                 = "The Encryption key can contain up to 255 characters.";
        public const string MSG_LOGINNOTSUCCESSFUL                          = "Login is not successful. Would you like to quit the application?";
        public const string MSG_PWDCANTEXCEED255                            = "Password cannot exceed more than 255 characters.";
        public const string MSG_PVTKEYCANTEXCEED255                         = "Private encryption key cannot exceed more than 255 characters.";
        public const string MSG_UNABLESETPVTKEY                             = "Unable to set the encryption key for the account. Try again.";
        /// <summary>
        /// Shown when the key and its confirmation differ. The two field labels it names are the
        /// texts of MSG_ENCKEY and MSG_CNFM_ENCKEY.
        /// </summary>
        public const string MSG_ENCRYPTKEYSAME                              = "Encryption key and Confirm encryption key must be the same.";
        public const string MSG_SNAPSHOT_SELECTION                          = "You cannot select snapshot folders as backup destination.";
        public const string MSG_NO_SCH_JOBS                                 = "There are no scheduled jobs.";
        public const string MSG_RESTORECOMPLETED                            = "Restore operation has been completed successfully. Click the 'View' button to view the restored item(s)";
        /// <summary>
        /// The two sync switch prompts differ only in "transfer files to" versus "view files from";
        /// both are yes/no questions.
        /// </summary>
        public const string MSG_SYNCSWITCH_CONFIRM_BKP                      = "You have chosen to configure the application to transfer files to your Sync storage. Would you like to proceed?";
        public const string MSG_SYNCSWITCH_CONFIRM_RST                      = "You have chosen to configure the application to view files from your Sync storage. Would you like to proceed?";
        /// <summary>
        /// Same text as MSG_BW_INPRGS further down. The two fields are separate, so either can
        /// change alone.
        /// </summary>
        public const string MSG_BWTEST_PROG                                 = "BW in Progress";
        /// <summary>
        /// Both speed labels end in ": ", so the measured speed is appended directly, as in
        /// MSG_BWTEST_UPLOAD + "2 MB/s".
        /// </summary>
        public const string MSG_BWTEST_UPLOAD                               = "Your current upload speed: ";
        public const string MSG_BWTEST_DNLOAD                               = "Your current download speed: ";
        public const string MSG_CALC_QUOTA                                  = "Click to calculate used quota";
        /// <summary>
        /// Holds two spaces between "of" and "many", and both show as written.
        /// </summary>
        public const string MSG_OF_MANY                                     = "of  many";
        public const string MSG_MOVING                                      = "Moving";
        public const string MSG_RENAMING                                    = "Renaming";
        public const string MSG_RENAME_SUCC                                 = "Renamed successfully.";
        /// <summary>
        /// MSG_RENAME_SUCC_FROM and MSG_TO carry no surrounding spaces. To build "Renamed
        /// successfully from a.txt to b.txt", the caller inserts a space between each part.
        /// </summary>
        public const string MSG_RENAME_SUCC_FROM                            = "Renamed successfully from";
        public const string MSG_TO                                          = "to";
        public const string MSG_RENAME_CANC                                 = "Operation cancelled while Renaming";
        public const string MSG_RENAME_ERR                                  = "Error while Renaming";
        public const string MSG_RESTORE_LOCATE                              = "Click the 'Locate' button to view the restored item(s)";
        public const string MSG_TRASH_LIST_GEN                              = "Generating trash list";
        public const string MSG_SNAPSHOT_LIST_GEN                           = "Generating snapshot list";
        public const string MSG_SEARCHING                                   = "Searching";
        /// <summary>
        /// Like MSG_PREV_VER, these texts end with an open quote; the caller appends the search
        /// term and the closing text.
        /// </summary>
        public const string MSG_SEARCH_DONE                                 = "Search done for '";
        public const string MSG_SEARCH_RET                                  = "Search operation returned with '";
        public const string MSG_CALCULATING                                 = "Calculating...";
        /// <summary>
        /// In Windows buttons and menus, "&amp;" marks the next letter as the keyboard access key
        /// and is not shown. This caption therefore reads "Add to Backup set" with the A
        /// underlined; a literal ampersand would need "&amp;&amp;".
        /// </summary>
        public const string MSG_ADD_BKSET                                   = "&Add to Backup set";
        public const string MSG_CHANGE_BKSET                                = "&Change Backup set";
        public const string MSG_PREP_FILE_LIST                              = "Preparing file list...";
        /// <summary>
        /// Each of these count labels takes one value after the colon; 42 gives "Files in sync :
        /// 42". All four texts have a space before the colon.
        /// </summary>
        public const string MSG_SYNC_FILES_INFO                             = "Files in sync : {0}";
        public const string MSG_REMAINING_FILES_INFO                        = "Remaining Files : {0}";
        public const string MSG_TOTAL_FILES_INFO                            = "Total files : {0}";
        public const string MSG_BACKEDUP_FILES_INFO                         = "Files backedup : {0}";
        /// <summary>
        /// Same text as MSG_SYNC_RETRYING, held in a separate field.
        /// </summary>
        public const string MSG_RETRYING                                    = "Retrying...";
        public const string MSG_MORE                                        = "More...";
        /// <summary>
        /// Suffix with no number, so a caller prefixes the ordinal; "th" fits 4th or 10th but reads
        /// wrongly after 1, 2 or 3.
        /// </summary>
        public const string MSG_MOST_RECENT                                 = "th Most Recent";
        public const string MSG_BKP_LOCAL_DEV                               = "Backup files / folders to your local device";
        /// <summary>
        /// Ends in ": " so the estimated size follows directly.
        /// </summary>
        public const string MSG_EST_BKPSET_SIZE                             = "Size of the files / folders selected for backup: ";
        /// <summary>
        /// {0} is the version label, shown in quotes; the blank line before the question sets it
        /// apart.
        /// </summary>
        public const string MSG_VER_RST                                     = "You have chosen to restore '{0}' version.\n\nWould you like to continue?";
        /// <summary>
        /// Ends in ": " so the running count can be appended after it. MSG_FILES_SCANNING is the
        /// status word with two trailing spaces.
        /// </summary>
        public const string MSG_FILES_SCAN	                                = "Files Scanned: " ;
        public const string MSG_FILES_SCANNING	                            = "Scanning...  " ;
        /// <summary>
        /// As in MSG_ADD_BKSET, "&amp;" marks the access-key letter, so these read "Cleanup Now"
        /// and "Stop" on their buttons.
        /// </summary>
        public const string MSG_BTN_CLEANUP                                 = "&Cleanup Now";
        public const string MSG_BTN_STOP                                    = "&Stop";
        /// <summary>
        /// Hard line breaks give three lines: the failure, the missing font as the reason, and
        /// where to get help. It takes no argument.
        /// </summary>
        public const string MSG_FONT_MISSING                                = "Unable to load the application. \nReason: Arial font is missing in your Operating System. \nContact BriveDor Tech support for assistance.";
        /// <summary>
        /// Three labels ending in ": ", each followed by a count of files already present at a
        /// destination: the restore location, the account or the device.
        /// </summary>
        public const string MSG_FILES_PRESENT_LOC                           = "Files already present in the restore location: ";
        public const string MSG_RESTORE_STATUS                              = "Restore Status";
        public const string MSG_BACKUP_STATUS                               = "Backup Status";
        public const string MSG_LOCAL_BKP_STATUS                            = "Local Backup Status";
        public const string MSG_FILES_PRESENT_ACC                           = "Files already present in your account: ";
        public const string MSG_FILES_PRESENT_DEVC                          = "Files already present in your device: ";
        /// <summary>
        /// The account state messages here are full sentences starting with "Your". The lower-case
        /// MSG_SCH_LOGIN_FAILED_ACC_* fragments say the same things in a form that is joined after
        /// a name.
        /// </summary>
        public const string MSG_ACCOUNT_CANC                                = "Your account has been cancelled.";
        public const string MSG_ACCOUNT_EXP                                 = "Your account has been expired.";
        public const string MSG_IB_BKP_PROG                                 = "ElmeRa - Backup progress";
        public const string MSG_BKP_PAUSE                                   = "Backup: Paused";
        /// <summary>
        /// Ends in "Reason: " so the cause is appended. MSG_SCHBKP_ERR is the form with {0} for the
        /// operation word.
        /// </summary>
        public const string MSG_UNABLE_TO_CONTINUE_SCH                      = "Unable to continue the scheduled Backup. Reason: ";
        /// <summary>
        /// The four MSG_SCHBKP_ERR_ACC_* texts name backup in fixed words, and
        /// MSG_SCHBKPRST_ERR_ACC_* below hold the same sentences with {0} in its place. The two
        /// sets are kept in step only by editing both.
        /// </summary>
        public const string MSG_SCHBKP_ERR_ACC_CANC                         = "The scheduled backup has failed. Reason: Your account has been cancelled.";
        public const string MSG_SCHBKP_ERR_ACC_MNTC                         = "The scheduled backup has failed. Reason: Your account is under maintenance.";
        public const string MSG_SCHBKP_ERR_ACC_BLOCKED                      = "The scheduled backup has failed. Reason: Your account has been blocked. Contact your Administrator.";
        public const string MSG_SCHBKP_ERR_ACC_EXP                          = "The scheduled backup has failed. Reason: Your account has been expired.";
        /// <summary>
        /// Ends with an open single quote because the destination path and a closing quote are
        /// appended by the caller.
        /// </summary>
        public const string MSG_SCHBKP_ERR_PERM                             = "The scheduled backup has failed. Reason: Write permission is denied to local destination '";
        /// <summary>
        /// {0} is the operation word and the text ends in "Reason: ", so it is formatted first and
        /// the reason appended after. string.Format(MSG_SCHBKP_ERR, "restore") + "Drive missing"
        /// reads "The scheduled restore has failed. Reason: Drive missing".
        /// </summary>
        public const string MSG_SCHBKP_ERR                                  = "The scheduled {0} has failed. Reason: ";
        /// <summary>
        /// Backup and restore forms of the same failure with the same closing advice; neither takes
        /// an argument.
        /// </summary>
        public const string MSG_BKP_ERR_NO_FILES                            = "Failed to continue the backup operation. Reason: There are no files to backup. Verify logs for more details.";
        public const string MSG_RST_ERR_NO_FILES                            = "Failed to continue the restore operation. Reason: There are no files to restore. Verify logs for more details.";
        /// <summary>
        /// {0} is the operation word; "restore" gives "The scheduled restore has failed. Reason:
        /// Your account has been cancelled.".
        /// </summary>
        public const string MSG_SCHBKPRST_ERR_ACC_CANC                      = "The scheduled {0} has failed. Reason: Your account has been cancelled.";
        public const string MSG_SCHBKPRST_ERR_ACC_MNTC                      = "The scheduled {0} has failed. Reason: Your account is under maintenance.";
        public const string MSG_SCHBKPRST_ERR_ACC_EXP                       = "The scheduled {0} has failed. Reason: Your account has been expired.";
        public const string MSG_SCHBKPRST_ERR_ACC_BLOCKED                   = "The scheduled {0} has failed. Reason: Your account has been blocked. Contact your Administrator.";

        /// <summary>
        /// Starts with "4." because it is one numbered item in a list built elsewhere; the number
        /// stays fixed whatever else is added.
        /// </summary>
        public const string MSG_PREF_RSYNC                                  = "4. Files encrypted using {0} for Windows can be decrypted only with this application.";
        public const string MSG_DELETE_ARCHIVE                              = "Are you sure you want to delete?";
        public const string MSG_LOCALBKP_CANTACESS                          = "Cannot access local backup destination path";
        public const string MSG_RUN                                         = "Run";
        public const string MSG_STOPANDEXIT                                 = "Stop and Exit";
        public const string MSG_SCHBKPRST_ERR_UNAUTHORIZED_ACC              = "Unexpected error.";
        
        /// <summary>
        /// Single words used as operation names and titles. MSG_BKP and MSG_RESTORE hold the same
        /// words as MSG_LOG_OPTYPE_1 and MSG_LOG_OPTYPE_3 but are separate fields.
        /// </summary>
        public const string MSG_RESTORE                                     = "Restore";
        public const string MSG_BKP                                         = "Backup";
        public const string MSG_LOCALBKP                                    = "Local Backup";
		public const string MSG_SCHC										= "Schedule";
        public const string MSG_WHERE_RESTORE                               = "Where to Restore?";
        public const string MSG_SELECT                                      = "Select";
        public const string MSG_WHERE_BACKUP                                = "Where to Backup?";
        public const string MSG_MY_LOCAL                                    = "My Local";
        public const string MSG_MY_ACCOUNT                                  = "My Account";
        public const string MSG_ROOT_CANT_SEL                               = "Root cannot be selected.";
        public const string MSG_WRITE_PER_DEN                               = "Write permission is denied for this location.";
        public const string MSG_SEL_RESTORE_LOC                             = "Select the restore location";
        public const string MSG_SEL_BKP_LOC                                 = "Select the backup location.";
        public const string MSG_PATH                                        = "Path: ";
        /// <summary>
        /// Has slashes on both sides, so it can be matched or joined as a whole path segment. The
        /// folder name between them is the one quoted in MSG_ENCON_SHARE and MSG_ENC_FLD_SELECT.
        /// </summary>
        public const string MSG_ENC_DATA                                    = "/Encrypted_Data/";
        /// <summary>
        /// Contains no spaces, unlike MSG_DISKIMG_BACKUP and similar captions, so it reads as a
        /// name or key rather than display text.
        /// </summary>
        public const string MSG_DISK_IMAGE									= "DiskImage";

		/// <summary>
		/// Two literals joined with +; {0} is the product name. The double spaces around NOT are
		/// inside the text and show exactly as written.
		/// </summary>
		public const string MSG_WARN_DOESNT_STORE_PVT_KEY					= "WARNING: {0} does not store your private encryption key on its servers. " +
                                                                              "It is recommended that you archive it safely. Without your private encryption key, you will  NOT  be able to retrieve your data.";
        /// <summary>
        /// {0} is the product name at the start of the sentence. MSG_ID_SETS_ENC_KEY holds the same
        /// sentence with a name written in.
        /// </summary>
        public const string MSG_SET_PVT_KEY									= "{0} will set an encryption key to encrypt all your data";
		/// <summary>
		/// Two arguments: {0} is the product name and {1} the site to visit.
		/// MSG_ENTER_UNAME_EMAIL_COBRAND takes only {0} and says "click signup" in place of the
		/// site.
		/// </summary>
		public const string MSG_ENTER_UNAME_EMAIL							= "Enter your {0} username/email address. If you do not have an account, visit {1} to subscribe.";
        public const string MSG_ENTER_UNAME_EMAIL_COBRAND                   = "Enter your {0} username/email address. If you do not have an account, click signup.";
		public const string MSG_ENTER_PWD									= "Enter your password";
		public const string MSG_UNKNOWN_ERROR								= "An Unknown error occured";
		/// <summary>
		/// Short lower-case phrases such as this one and MSG_INVALID_CHARS read as fragments to be
		/// matched or joined, not as full sentences. MSG_EMAIL_CONTAIN_INVALID_CHARS is the
		/// sentence form.
		/// </summary>
		public const string MSG_MANY_ROWS									= "too many rows";
		/// <summary>
		/// Ends in ":" with no space, so any text joined after it needs its own leading space.
		/// </summary>
		public const string MSG_ERROR										= "Error:";
		public const string MSG_VALID_EMAIL									= "Enter a valid email address.";
		public const string MSG_INVALID_CHARS								= "invalid characters in email";
		public const string MSG_EMAIL_CONTAIN_INVALID_CHARS					= "Email address contains invalid characters.";
		public const string MSG_NO_CONNECTION								= "Unable to connect. Try again.";
		/// <summary>
		/// Holds two spaces between "an" and "account", and both show as written.
		/// </summary>
		public const string MSG_UNABLE_CON_ENSURE_ASS_EMAIL					= "Unable to connect to server. Ensure that you have an  account associated with this email address.";
		public const string MSG_MULTIPLE_ACCT_ASS_EMAIL						= "There are multiple accounts associated with this email address. Enter the specific username associated with this email address to login.";
		/// <summary>
		/// Each MSG_UNABLE_CON_* text with a reason takes the account name as {0}, shown in quotes.
		/// MSG_UNABLE_CON is the open form ending in "Reason: ", used for other causes.
		/// </summary>
		public const string MSG_UNABLE_CON_ACCT_CANCEL						= "Unable to connect to the server. Reason: Account '{0}' has been cancelled. Contact support to re-activate your account.";
		public const string MSG_UNABLE_CON_ACCT_EXPIRE						= "Unable to connect to the server. Reason: Account '{0}' has expired.";
		public const string MSG_UNABLE_CON_ACCT_UNDER_MAINT					= "Unable to connect to the server. Reason: Account '{0}' is under maintenance. Try later.";
        public const string MSG_UNABLE_CON_SUB_ACCT_BLOCKED                 = "Unable to connect to the server. Reason: Account '{0}' is blocked. Contact your Administrator.";        
		public const string MSG_UNABLE_CON									= "Unable to connect to server. Reason: ";
		/// <summary>
		/// The date is fixed text here, not formatted from a value, so it is not localized.
		/// </summary>
		public const string MSG_ACCT_CREATED_PRIOR_DOWNLOAD					= "This account has been created prior to 11-23-2011. Click here to download the compatible version of the application.";
		/// <summary>
		/// Three variants of the same account-age notice: one offers a download, one points to
		/// support, and one is the bare sentence. Each has the date written in, so all three have
		/// to change together.
		/// </summary>
		public const string MSG_ACCT_CREATED_PRIOR_DOWNLOAD_IDMAC			= "This account has been created prior to 11-23-2011. Contact support for details.";
		public const string MSG_ACCT_CREATED_PRIOR							= "This account has been created prior to 11-23-2011.";
		/// <summary>
		/// Two paragraphs separated by a blank line. MSG_UNABLE_TO_CONNECT_WIFI begins with the
		/// same first sentence.
		/// </summary>
		public const string MSG_UNABLE_TO_CONNECT							= "Unable to connect to server as the username / email address or password is incorrect.\n\nLogin may also fail if the application has not been granted the necessary firewall privileges. If you are behind a proxy server, click here to set the relevant proxy server setting parameters.";
        /// <summary>
        /// The address and numbered steps are fixed; the \n pairs make blank lines between steps.
        /// </summary>
        public const string MSG_UNABLE_TO_CONNECT_WIFI                      = "Unable to connect to server as the username / email address or password is incorrect.\n\nYou're connected to the BriveDor Wi-Fi drive; ensure it is configured for Internet access. To configure, \n\n1. Launch http://10.10.10.254, and click 'Log In' on the page that appears (no password required by default).\n\n2. Go to Settings > Network > Internet.\n\n3. Under SSID, select the wireless network that provides Internet connectivity, enter Password and click 'Save'.";
        /// <summary>
        /// Two wordings of the same plan limit; neither takes an argument.
        /// </summary>
        public const string MSG_ACCT_MOBILE_ONLY                            = "Your current plan allows data backup only from mobiles. Upgrade your account to backup unlimited computers and devices.";
        public const string MSG_ACCT_MOBILE_ONLY_NOTIFIC                    = "Your current plan allows mobile backups only. Upgrade your plan for online backup from unlimited computers and devices.";
		public const string MSG_APPN_SUPPORT_ONLY_AFTER						= "This application support only accounts created after 08-10-2011.";
		public const string MSG_ENCKEY										= "Encryption Key";
		public const string MSG_CNFM_ENCKEY									= "Confirm Encryption Key";
        /// <summary>
        /// A lower-case fragment with no period, so it can be joined after a prefix.
        /// PVT_KEY_VERIFICATION_FAILED further down states the same thing capitalised.
        /// </summary>
        public const string MSG_ENCKEY_VER_FAIL                             = "encryption key verification has failed";
		public const string MSG_LOGIN										= "Login";
		/// <summary>
		/// A lower-case trailing fragment with no leading space, so the caller supplies the space
		/// between a name and this text.
		/// </summary>
		public const string MSG_NOT_FOUND									= "not found";
		/// <summary>
		/// These look like keys or tokens, not sentences; they are likely compared exactly, so
		/// their spelling is kept as is.
		/// </summary>
		public const string MSG_PVTKEY										= "PrivateKey";
        public const string MSG_FORCE_PVTKEY                                = "ForcePrivateKey";
		public const string MSG_WWW_IB_COM									= "www.elmera.com";
        public const string MSG_WWW_ID_COM                                  = "www.brivedor.com";
		public const string MSG_CLICK										= "Click here";
		public const string MSG_ID_INDEX_LINK								= "http://www.brivedor.com/index.html";
		public const string MSG_IB_INDEX_LINK								= "http://www.elmera.com/index.html";
		public const string MSG_ID_SETUP_LINK								= "http://www.brivedor.com/downloads/BriveDorSetup.exe";
        public const string MSG_BW_INPRGS                                   = "BW in Progress";
        public const string MSG_SIGN_NEW_ACCT								= "Create new account";
        public const string MSG_FG_PWD                                      = "Forgot password?";
        public const string MSG_ONLINE_HLP                                  = "Online Help";
        public const string MSG_SEND_ERR_RPT                                = "Send Error Report";
        public const string MSG_ACC_SETTINGS                                = "Account Settings";
        public const string MSG_BAND_TEST                                   = "Bandwidth Test";
        public const string MSG_DOWNLOAD                                    = "Download";
        public const string MSG_UPLOAD                                      = "Upload";
		/// <summary>
		/// A copy of MSG_WARN_DOESNT_STORE_PVT_KEY with the name written in, so editing the
		/// templated form does not change it. MSG_ID_SETS_ENC_KEY and MSG_ID_ENTER_EMAIL are
		/// likewise written-out forms of MSG_SET_PVT_KEY and MSG_ENTER_UNAME_EMAIL.
		/// </summary>
		public const string MSG_ID_WARNIG									= "WARNING: BriveDor does not store your private encryption key on its servers. It is recommended that you archive it safely. Without your private encryption key, you will  NOT  be able to retrieve your data.";
		public const string MSG_ID_SETS_ENC_KEY								= "BriveDor will set an encryption key to encrypt all your data";
		public const string MSG_ID_ENTER_EMAIL								= "Enter your BriveDor username/email address. If you do not have an account, visit www.brivedor.com to subscribe.";
		/// <summary>
		/// {0} is the product name before "account". The text is a yes/no question about a switch
		/// that deletes the selection and jobs.
		/// </summary>
		public const string MSG_USER_SWITCH_WARNING							= "Switching to another {0} account on this computer, will permanently delete your Backup set selection and the scheduled backup jobs. Are you sure you want to switch your account?";
		public const string MSG_VERIF_FAILED								= "Verification failed.";
		/// <summary>
		/// Two paragraphs separated by a blank line and ending in a question, so it fits a yes/no
		/// dialog.
		/// </summary>
		public const string MSG_BKPNOW_STATUS      							= "Backup of selected file(s) / folder(s) will commence shortly. You can view the backup status on BriveDor Tray.\n\nWould you like to continue with the backup?";
        /// <summary>
        /// Three reasons a backup-now request cannot start: a job is already running, there is no
        /// backup set, or the user is not logged in. None takes an argument.
        /// </summary>
        public const string MSG_BKPNOW_CANT_START							= "Unable to continue the requested operation as the backup job is already in progress. Try later.";
        public const string MSG_BKPNOW_NO_BKPSET                            = "Currently no backup set is available.";
        public const string MSG_BKPNOW_CANT_START_LOGIN                     = "Unable to proceed; log in to the application and try again.";
        /// <summary>
        /// Two refusals when choosing a new sync folder: the target is the current sync folder, or
        /// it lies inside it.
        /// </summary>
        public const string MSG_SYNC_CUR_FOLDER								= "Target folder is the current Sync folder.";
        public const string MSG_SYNC_INSIDE_FOLDER                          = "This folder is inside your current Sync folder.";
        /// <summary>
        /// The LARGEDPI form drops the hard newlines of MSG_ARCHIVE_PER_DELETES so the text can
        /// wrap itself at a larger DPI; its word joins "freeup" and "inthe" come from that. The two
        /// texts need to stay matched in content.
        /// </summary>
        public const string MSG_ARCHIVE_PER_DELETES_LARGEDPI                = "WARNING: Archive Cleanup permanently deletes data which no longer exists on your computer to freeup space in your account. "
                                                                            +   "Specifically, Archive Cleanup makes a one to one match of the local data inthe backup set selected for Archive Cleanup.";
        /// <summary>
        /// Newline form of the warning. Each \n follows a space, so every line but the last ends in
        /// a trailing space.
        /// </summary>
        public const string MSG_ARCHIVE_PER_DELETES                         = "WARNING: Archive Cleanup permanently deletes data which no longer exists on your computer to free \n"
                                                                            +   "up space in your account. Specifically, Archive Cleanup makes a one to one match of the local data in \n"
                                                                            +   "the backup set selected for Archive Cleanup.";

        /// <summary>
        /// The PORT pair repeats the two account texts above with "your Express device" in place of
        /// "your account". The same split into a LARGEDPI form and a newline form applies.
        /// </summary>
        public const string MSG_PORT_ARCHIVE_PER_DELETES_LARGEDPI           = "WARNING: Archive Cleanup permanently deletes data which no longer exists on your computer to freeup space in your Express device. "
                                                                            +   "Specifically, Archive Cleanup makes a one to one match of the local data inthe backup set selected for Archive Cleanup.";
        public const string MSG_PORT_ARCHIVE_PER_DELETES                    = "WARNING: Archive Cleanup permanently deletes data which no longer exists on your computer to free \n"
                                                                            +   "up space in your Express device. Specifically, Archive Cleanup makes a one to one match of the local data in \n"
                                                                            +   "the backup set selected for Archive Cleanup.";
        /// <summary>
        /// Same first sentence as MSG_ID_SYNC_DISABLE_MSG; only the closing question differs
        /// ("unlink this computer" versus "proceed").
        /// </summary>
        public const string MSG_DISABLE_SYNC                                = "If you stop Sync, your files will no longer be in sync with the linked computers. Are you sure, you want to unlink this computer?";
        /// <summary>
        /// Explains the effect of unchecking folders in the selective sync tree.
        /// MSG_SYNC_CHECKED_TREE is the short confirmation for the checked case.
        /// </summary>
        public const string MSG_SYNC_UNCHECKED_TREE                         = "Unchecked folder(s) will be removed from this computer's Sync folder. They will still be available on the web and other linked devices.";
        public const string MSG_SYNC_CHECKED_TREE                           = "Sync on this computer will be updated with your changes.";
        public const string MSG_SYNC_RESTAPI_FAIL                           = "Unable to retrieve the contents. Try again.";
        /// <summary>
        /// The folder name is written into the text. If the folder's real name changes, this
        /// question keeps showing the old one.
        /// </summary>
        public const string MSG_SYNC_FOLDER_EXIST                           = "There's already a folder here called BriveDor-Sync. Do you want to sync all the files in that folder to your account?";
        /// <summary>
        /// {0} is the product name and {1} the profile; unlike MSG_SINGLE_PROFILE this is a check
        /// box caption.
        /// </summary>
        public const string CHKMULTIPROFILE									= "Allow {0} only for current profile {1}";



        /// <summary>
        /// {0} is a size limit already formatted with its unit, for example "500 MB", put into the
        /// sentence as is.
        /// </summary>
        public const string MSG_ENABLECDPOPTION                             = "On enabling this option, files and folders selected for backup (default backup set) will be backed up in real time on detecting changes.\n\nNote: To limit resources used for CDP (Continuous Data Protection), file sizes limited to {0} or lower are picked up for backup.\n\nWould you like to enable CDP?";
        /// <summary>
        /// The counterpart of MSG_ENABLECDPOPTION, with no size placeholder and no question.
        /// </summary>
        public const string MSG_DISABLECDPOPTION                            = "On disabling this option, your files and folders will not be backed up in real time.";
        public const string MSG_LOGINTOIDRIVE                               = "Login to the {0} to enable this feature.";
        public const string MSG_AUTHENTICATIONFAILED                        = "Authentication failed. Login to {0} with your updated credentials.";
        public const string MSG_ACCOUNTCANCELED                             = "Operation aborted as your account has been cancelled / expired.";
        public const string MSG_REMOTEMANAGE                                = "Remote Manage helps you manage your backup set (default backup set), schedule backups and view backup logs via a web browser. Do you want to disable this feature?";
        /// <summary>
        /// MSG_LATESTVERSION and MSG_UPGRADETOLATEST each take the product name as {0}; the first
        /// is a statement and the second a yes/no question.
        /// </summary>
        public const string MSG_LATESTVERSION                               = "The latest version of {0} is already installed on your computer";
        public const string MSG_UPGRADETOLATEST                             = "Do you want to upgrade to the latest version of {0}?";
        public const string MSG_WARNINGINTRNLSUPPORT                        = "WARNING: This application has been configured for internal support use.\n\nWould you like to enable this feature?";
        /// <summary>
        /// {0} is the operation word, as in "backup". MSG_DELETEALLLOGS uses the same slot before
        /// "logs".
        /// </summary>
        public const string MSG_STOPSCHEDULEDBKP                            = "Are you sure you wish to stop the scheduled {0} operation?";
        public const string MSG_DELETEALLLOGS                               = "Are you sure you wish to delete all the {0} logs?";
        public const string MSG_REMOTEMANAGE_LOGIN                          = "Please login in using main application to disable Remote Management.";
        /// <summary>
        /// Check box caption with {0} for the operation word; "backup" gives "Start the missed
        /// scheduled backup when the computer is turned on".
        /// </summary>
        public const string MSG_SCH_MISSED_JOB_CAPTION                      = "Start the missed scheduled {0} when the computer is turned on";
        /// <summary>
        /// Three texts for edits made while a scheduled job runs: changing parameters, deleting the
        /// job, or starting an immediate run. Of the three, MSG_SCH_IN_PROG_IMEDIATE alone takes
        /// {0}.
        /// </summary>
        public const string MSG_SCH_IN_PROG_EDIT                            = "Scheduled job is in progress. Modifying the Scheduler parameters will interrupt the job and it will restart only at the modified time.\n\nWould you like to proceed?";
        public const string MSG_SCH_IN_PROG_NO_SCH_JOB                      = "Scheduled job is in progress. Would you like to stop it and delete the job?";
        public const string MSG_SCH_IN_PROG_IMEDIATE                        = "Scheduled job is in progress. Would you like to stop it and start an immediate {0}?";
        /// <summary>
        /// Validation prompts for the proxy fields, one per empty field; none takes an argument.
        /// </summary>
        public const string MSG_ENTERPROXY                                  = "Enter the proxy name.";
        public const string MSG_ENTERPROXYPORT                              = "Enter the proxy port.";
        public const string MSG_ENTERUSERNAMEFORPROXY                       = "Enter the username for the proxy authentication.";
        public const string MSG_ENTERPWDFORPROXY                            = "Enter the proxy authentication password.";
        public const string MSG_PROXYSETTINGSDISABLED                       = "Internet proxy settings are currently disabled.";

        /// <summary>
        /// Built from concatenated literals; the day range 10-30 and percentage range 5-25 need to
        /// stay in line with MSG_KNOWMORE and TT_OPTIONAUTOSYNC.
        /// </summary>
        public const string MSG_SELECTAUTOSYNC                              =  "Select this option to automatically sync folders between your PC and  account with a minimum lag " +
                                                                               "of 10 days and a maximum of 30 days (applicable only for scheduled backups). Thus, if data is deleted from your desktop that has already been "+
																		       "backed up previously, the corresponding data in your account would be deleted after the number of days set by you. This helps keep your account " +
																		       "size at optimal levels. You can set the percentage of files* (minimum of 5% and a maximum of 25%) to be considered for Automatic Cleanup with " +
																		       "reference to the total backed up data in your account.\n\n" +
																		       "Note: Automatic Cleanup may result in automatic deletion of data from your  account, use/set this option carefully.\n\n" +
																		       "* The percentage mention refers to files considered for deletion in your account as a percentage of total number of files. The purpose of this "+
																		       "percentage based control is to avoid large deletion of files in your account due to some unforeseen event on your PC.\n";


        public const string MSG_DISABLEDALLSCHJOBS                          = "You have disabled all your scheduled job(s)";
        public const string MSG_USED_ALLOWED_SPACE                          = "You have utilized the allocated storage space.";
        public const string MSG_FUTHER_BACKUP_UPGRADE                       = "For further bakups, upgrade your account";
        /// <summary>
        /// Ends with "up to " and a trailing space, so a date or amount is appended to finish the
        /// sentence.
        /// </summary>
        public const string MSG_DATA_PROTECTED_UPTO                         = "Your PC data is only protected up to ";
        public const string MSG_MORE_SPACE                                  = "For more storage space";
        /// <summary>
        /// Close in wording to MSG_YOU_HAV_NOT_SCHD_ANY_JOBS, which adds the error report advice;
        /// the two are separate fields.
        /// </summary>
        public const string MSG_NOT_SCH_ANY_JOBS                            = "You have not scheduled any backup jobs. To protect your data automatically, we recommend you to schedule your important files / folder for backup.";
        /// <summary>
        /// Same text as LV_FILTER_ONE_WEEK, held in a separate field.
        /// </summary>
        public const string MSG_PAST_WEEK                                   = "the past 1 week";
        public const string MSG_ENTER_EMAIL                                 = "Enter your email address";
        /// <summary>
        /// Ends with a period and a space, so anything appended after it is already separated.
        /// </summary>
        public const string MSG_ENTER_FEED_BACK                             = "Enter your feedback / query. ";

        /// <summary>
        /// Section headings for a combined log or report: each starts with two newlines so it
        /// stands apart from the text before it. The ones with {0} take the product name.
        /// </summary>
        public const string MSG_BRIMEREL_LOG								= "\n\n----------BriveDorServiceLog----------------";
        /// <summary>
        /// {0} is joined straight into the heading: "App" gives two newlines and then
        /// "----------AppServiceLog-------------". The text has to go through string.Format; shown
        /// raw, the braces appear literally.
        /// </summary>
        public const string MSG_IBSERVICE_LOG								= "\n\n----------{0}ServiceLog-------------";
        public const string MSG_ID_LOG										= "\n\n----------BriveDorLogFile----------------";
        public const string MSG_IB_LOG										= "\n\n----------{0}LogFile----------------";
        public const string MSG_SERVR_TRACE									= "\n\n----------ServiceTraceFile--------------";
        public const string MSG_ID_TRACE									= "\n\n----------BriveDorTraceFile--------------";
        /// <summary>
        /// The sync headings put " - " between "Sync" and the part name, and none takes an
        /// argument.
        /// </summary>
        public const string MSG_ID_SYNC_LOG                                 = "\n\n----------Sync - Log--------------";
        public const string MSG_ID_SYNC_AUTOSYNC_LOG                        = "\n\n----------Sync - AutoSync Log--------------";
        public const string MSG_ID_SYNC_TRACE                               = "\n\n----------Sync - Tray Trace--------------";
        public const string MSG_ID_SYNC_WINEVT_LOG                          = "\n\n----------Sync - WinEvtSeqLog--------------";
        public const string MSG_ID_SYNC_WINEVTSEQ_LOG                       = "\n\n----------Sync - EventsSequenceLog--------------";
        public const string MSG_ID_SYNC_HTTPCON_LOG                         = "\n\n----------Sync - HttpConnection_Log--------------";
        public const string MSG_CLUSTERMAIL_TRACE                           = "\n\n----------Cluster Mail Trace--------------";
        public const string MSG_ID_SYNC_DISABLE_MSG                         = "If you stop Sync, your files will no longer be in sync with the linked computers. Are you sure, you wish to proceed?";
        /// <summary>
        /// The numbered trace headings take the product name as {0}, like MSG_IB_LOG, so each has
        /// to be formatted before use.
        /// </summary>
        public const string MSG_IB_TRACE1									= "\n\n----------{0}TraceFile1--------------";
        public const string MSG_IB_TRACE2									= "\n\n----------{0}TraceFile2--------------";
        public const string MSG_IB_REMOTE_TRACE								= "\n\n----------RemoteTraceFile--------------";
        public const string MSG_SCH_DATA_FILE								= "\n\n----------ScheduleDataFile--------------";
        public const string MSG_OPEN_FL_BKP_TRACE							= "\n\n----------Open file Backup Trace--------------";
        public const string MSG_LISTNG_TRACE								= "\n\n----------Listing Trace--------------";
        public const string MSG_SERVICE_TRACE								= "\n\n----------Service Trace--------------";
        public const string MSG_EXCH_VSS_TRACE								= "\n\n----------ExchangeVSSTrace--------------";
        public const string MSG_SQLBKP_TRACE								= "\n\n----------SQLBackupTraceFile--------------";
        public const string MSG_SQL_TRACE									= "\n\n----------SQLTraceFile--------------";
        public const string MSG_SQLBKP_ERR_FILE								= "\n\n----------SQLBackupErrorFile--------------";
		public const string MSG_ORACLEBKP_TRACE								= "\n\n----------OracleBackupLog--------------";
		public const string MSG_SYSTEM_STATEBKP_TRACE						= "\n\n----------SystemStateBackupTrace--------------";
        /// <summary>
        /// This has the same heading text as MSG_SYSTEM_STATEBKP_TRACE, so in a combined report the
        /// two sections cannot be told apart by heading.
        /// </summary>
        public const string MSG_SHAREBKP_TRACE								= "\n\n----------SystemStateBackupTrace--------------";
        public const string MSG_DISKIMAGE_TRACE								= "\n\n----------DiskImageTrace--------------";
        public const string MSG_DISK_TRACE									= "\n\n----------DiskTrace--------------";
        public const string MSG_DISK_REST_CMDS_TRACE						= "\n\n----------DiskRestoreCommandsTrace--------------";
        public const string MSG_OFFICE365_TRACE								= "\n\n----------Office365Trace--------------";

		public const string MSG_ORACLE_TRACE								= "\n\n----------OracleTrace--------------";
		public const string MSG_VSSEXCH_TRACE								= "\n\n----------VSS_ExchangeTrace--------------";
		public const string MSG_VSSEXCHERR_TRACE							= "\n\n----------VSS_ExchangeErrorTrace--------------";
		public const string MSG_VMWBKP_TRACE								= "\n\n----------VMwareBackupTrace--------------";
        /// <summary>
        /// The *65 headings add a version number, so those traces stay apart from the plain
        /// headings of the same kind in a combined report.
        /// </summary>
        public const string MSG_VMWBKP_TRACE65                              = "\n\n----------VMware6.5BackupTrace--------------";
		public const string MSG_VMWRST_TRACE								= "\n\n----------VMwareRestoreTrace--------------";
        public const string MSG_VMWRST_TRACE65                              = "\n\n----------VMware6.5RestoreTrace--------------";

		/// <summary>
		/// HyperV is split into trace 1 and trace 2, each with its own heading, so the two files
		/// stay apart in a combined report.
		/// </summary>
		public const string MSG_HYPERV_TRACE1								= "\n\n----------HyperVTrace1--------------";
		public const string MSG_HYPERV_TRACE2								= "\n\n----------HyperVTrace2--------------";

		/// <summary>
		/// Starts with one newline, while MSG_LANG_NON_UNICODE starts with two, so only the latter
		/// gets a blank line above it. Each ends in ":" and the details follow.
		/// </summary>
		public const string MSG_STANDARDS_FORMAT							= "\nStandards and format details:";
		public const string MSG_LANG_NON_UNICODE							= "\n\nLanguage for non-Unicode programs:";

		/// <summary>
		/// Begins with a space, as do MSG_SEND_ERR_REP_SUB and MSG_TICKET, so each is joined after
		/// some other text.
		/// </summary>
		public const string MSG_USER_FEEDBACK								= " user feedback";
		public const string MSG_SEND_ERR_REP_SUB							= " Windows error report";
		/// <summary>
		/// Holds a space before the colon and none after it, so an appended value sits right
		/// against the colon.
		/// </summary>
		public const string MSG_TICKET										= " Ticket :" ;
		public const string MSG_SEND_FEDBK_RPT								= "Sending the feedback report ..." ;
		public const string MSG_ERR_REPORT_SENT								= "Your error report has been sent.";
		public const string MSG_ERR_REPORT_FAILED							= "Unable to send the error report. Try again.";
		/// <summary>
		/// Labels in "Name: " form for locale details. Each ends in a space so the value can be
		/// appended; MSG_COUNTRY + "US" gives "Country: US".
		/// </summary>
		public const string MSG_LOCID										= "Locale ID: ";
		public const string MSG_COUNTRY										= "Country: ";
		public const string MSG_LANG										= "Language: ";
		public const string MSG_DECI										= "Decimal: ";
		public const string MSG_THOUSAND									= "Thousands: ";
		public const string MSG_TIME_FORMAT									= "Time Format: ";
		public const string MSG_SHORT_DATE									= "Short Date: ";
		/// <summary>
		/// Lower-case tokens that look like machine role names, matched or written as is rather
		/// than shown as sentences.
		/// </summary>
		public const string MSG_WORKSTATION									= "workstation";
		public const string MSG_SBSDOMAIN									= "sbsdomaincontroller";
		public const string MSG_DOMAIN										= "domaincontroller";
		public const string MSG_SBSSERVER									= "sbsserver";
		public const string MSG_SERVER										= "server";
		/// <summary>
		/// Operating system names used for display or matching; a caller matching a reported name
		/// depends on the exact wording.
		/// </summary>
		public const string MSG_WINXP										= "Microsoft Windows XP";
		public const string MSG_WIN2003										= "Microsoft Windows 2003";
		public const string MSG_WINVISTA									= "Microsoft Windows Vista";
		/// <summary>
		/// Desktop names begin with "Microsoft Windows" and server names with "Windows Server". A
		/// prefix or Contains test for "Windows Server 2008" also matches "Windows Server 2008 R2",
		/// so with such tests the longer name has to be checked first.
		/// </summary>
		public const string MSG_WIN2008_SERVER								= "Windows Server 2008";
		public const string MSG_WIN2008										= "Microsoft Windows 2008";
		public const string MSG_WIN7										= "Microsoft Windows 7";
		public const string MSG_WIN2011SBS_SERVER							= "Windows Server 2011 SBS";
		public const string MSG_WIN2008_R2SERVER							= "Windows Server 2008 R2";
		public const string MSG_WIN8										= "Microsoft Windows 8";
        public const string MSG_WIN10                                       = "Microsoft Windows 10";
		public const string MSG_WIN2012										= "Windows Server 2012";
		/// <summary>
		/// MSG_ID_USRNAME has a name written in, while MSG_IB_USRNAME takes it as {0}.
		/// </summary>
		public const string MSG_ID_USRNAME									= "BriveDor Username";
		public const string MSG_IB_USRNAME									= "{0} Username";
		/// <summary>
		/// Ends in a newline so the next field line, such as MSG_CPHONE, starts on its own line;
		/// {0} is the address.
		/// </summary>
		public const string MSG_EMAIL										= "E-mail address: {0}\n";
		/// <summary>
		/// Uses {1} rather than {0}; it is meant to be formatted with the same argument list as
		/// MSG_EMAIL, where {0} is the email and {1} the phone. Formatted alone with one argument
		/// it throws FormatException.
		/// </summary>
		public const string MSG_CPHONE										= "Contact phone number: {1}\n";
		/// <summary>
		/// Ends with two newlines, so the user's text starts after a blank line.
		/// </summary>
		public const string MSG_TECH_ISSUES									= "Technical issues/comments/suggestions:\n\n";
		/// <summary>
		/// Report labels ending in ": " with the value appended. MSG_BROW_VER, MSG_OS and
		/// MSG_NET_VERSION end in two spaces, which show as written.
		/// </summary>
		public const string MSG_TOT_QUOTA									= "Total Quota: ";
		public const string MSG_USED_SPACE									= "Used space: ";
		public const string MSG_PRXY_SERVER									= "Proxy server: ";
		public const string MSG_BROW_VER									= "Browser: Internet Explorer version  ";
		public const string MSG_OS											= "Operating system:  ";
		public const string MSG_NET_VERSION									= ".Net version Installed:  ";
		/// <summary>
		/// Opens with "&lt;&lt;&lt; " and ends with a space, so the sender is appended after it;
		/// MSG_VER, " - version: ", can follow.
		/// </summary>
		public const string MSG_FEED_FORM									= "<<< Feedback from " ;
		public const string MSG_VER											= " - version: ";
		public const string MSG_MPC_NAME									= "Computer Name: ";
		public const string MSG_PROFILE_NAME								= "Profile Name: ";
		/// <summary>
		/// Each count label ends in ": " with the number appended. The MSG_LOG_FILES_* labels
		/// further down hold the same words without the trailing space, so the two groups do not
		/// produce identical lines.
		/// </summary>
		public const string MSG_FILES_CONS_RESTORE							= "Files considered for restore: ";
		public const string MSG_FILES_FAIL_RESTORE							= "Files failed to restore: ";
		public const string MSG_FILES_NOW_RESTORE							= "Files restored now: "; 
		public const string MSG_FILES_CONS_BACKUP							= "Files considered for backup: ";
		public const string MSG_FILES_FAIL_BACKUP							= "Files failed to backup: ";
		public const string MSG_FILES_NOW_BACKUP							= "Files backed up now: ";
		/// <summary>
		/// Has a leading space so it follows a number; "12" + MSG_FLS gives "12 files".
		/// </summary>
		public const string MSG_FLS											= " files";
		/// <summary>
		/// Bracketed tags with a trailing space, so a title follows directly; MSG_INCRMTLBKP +
		/// "Backup" gives "[Incremental] Backup".
		/// </summary>
		public const string MSG_FULLBKP										= "[Full Backup] ";
		public const string MSG_INCRMTLBKP									= "[Incremental] ";
		public const string MSG_TIME_ELAPS									= "Time Elapsed: ";
		public const string MSG_TIME_EST									= "Estimated Time: ";
		/// <summary>
		/// Lower-case operation words that suit {0} slots in the middle of a sentence. MSG_RESTORE
		/// and MSG_BKP are the capitalised titles.
		/// </summary>
		public const string MSG_OPTIT_REST									= "restore";
		public const string MSG_OPTIT_BKP									= "backup";
		/// <summary>
		/// The trailing " - " lets a window title or caption follow directly.
		/// </summary>
		public const string MSG_ELMERA										= "ElmeRa - ";
		public const string MSG_BRIVEDOR										= "BriveDor - ";
		/// <summary>
		/// Has a leading space so it follows an operation name; "Backup" + MSG_PGRS gives "Backup
		/// progress".
		/// </summary>
		public const string MSG_PGRS										= " progress";
		public const string MSG_MIRRPATH                                    = "Mirror Path";
		public const string MSG_RELPATH										= "Relative Path";
		public const string MSG_CLICK_DETAILS								= "Click here for details";
		public const string MSG_RESTORE_SET									= "Restore ItemSet";
		/// <summary>
		/// A lower-case token, not a sentence; it is likely matched exactly.
		/// </summary>
		public const string MSG_AVOIDBKP_FOR_SPRT							= "avoidbackupforsupport";
		/// <summary>
		/// A lower-case form of MSG_CLICK ("Click here") for use in the middle of a sentence.
		/// </summary>
		public const string MSG_CLICK_HERE									= "click here";
		/// <summary>
		/// Has a leading space so the product name comes first; "App" + MSG_TRAY_HELPS gives "App
		/// tray helps you to launch...".
		/// </summary>
		public const string MSG_TRAY_HELPS									= " tray helps you to launch the desktop client, update settings, access the website, seek help, and much more.";
		public const string MSG_SEL_OPENFLBKP								= "Select open file backup location";
        public const string MSG_NEW_ITEM                                    = "New Item";
		public const string MSG_SCHJOB_PRGS									= "The scheduled job is in progress.";
		public const string MSG_QUOTA_EXCEEDED								= "Quota exceeded - You have utilized the allocated storage space.";
		/// <summary>
		/// Fragments for tray captions. MSG_START + "App" + MSG_TRAY gives "Start App Tray", and
		/// MSG_QUIT works the same way.
		/// </summary>
		public const string MSG_START										= "Start ";
		public const string MSG_QUIT										= "Quit ";
		public const string MSG_TRAY										= " Tray";
		/// <summary>
		/// Ends in "of " so the product name follows; TT_CHECKLATEST has the same shape.
		/// </summary>
		public const string MSG_UPGRADE_LATEST								= "Upgrade to latest version of ";
		/// <summary>
		/// MSG_STAT and MSG_COMPL are sentence parts with a leading space. "Backup" + MSG_COMPL
		/// gives "Backup completed. " followed by a blank line.
		/// </summary>
		public const string MSG_STAT										= " status: ";
		public const string MSG_COMPL										= " completed. \n\n";
		/// <summary>
		/// Singular and plural share one text using "(s)", so the caller does not have to choose;
		/// compare the separate CMB_AUTOUPDATE_FREQ_DAY/DAYS forms.
		/// </summary>
		public const string MSG_DAYS										= "{0} day(s)";
		/// <summary>
		/// Each takes one argument, the count. Nested with MSG_FILES_BKPD_AGO,
		/// string.Format(MSG_FILES_BKPD_AGO, string.Format(MSG_DAYS, 3)) gives "Files backed up 3
		/// day(s) ago".
		/// </summary>
		public const string MSG_HR											= "{0} hour(s)";
		public const string MSG_MN											= "{0} minute(s)";
		public const string MSG_S											= "{0} second(s)";
		public const string MSG_FILES_BKPD_AGO 								= "Files backed up {0} ago";
		/// <summary>
		/// {0} is a point in time placed after "since"; the text has no final period.
		/// </summary>
		public const string MSG_THERE_NOBKP_ATMPT							= "There is no backup attempt since {0}";
		/// <summary>
		/// Sentence opening with no count; the caller adds the number of days and then one of the
		/// MSG_SCHBKP_NOT_TAKEN_FOR_PAST_* endings that begin with " day(s)".
		/// </summary>
		public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST					= "The scheduled backup has not taken place for the past ";
        /// <summary>
        /// An opening without the word "scheduled". It takes the same count and the same endings as
        /// MSG_SCHBKP_NOT_TAKEN_FOR_PAST.
        /// </summary>
        public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST_NO_SCH_JOB        = "The backup has not taken place for the past ";
		/// <summary>
		/// One of the endings that go after the count. MSG_SCHBKP_NOT_TAKEN_FOR_PAST + "7" +
		/// MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_FOR_ASSIST gives "The scheduled backup has not taken
		/// place for the past 7 day(s).", then a blank line and the assistance line.
		/// </summary>
		public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS					= " day(s).\n\nThe most common reason for a scheduled backup not to take place is that the computer is shut down at the time of schedule.\n\nFor assistance, send the error report";
		public const string MSG_YOU_HAV_NOT_SCHD_ANY_JOBS					= "You have not scheduled any backups. To protect your data automatically, we recommend you to schedule your important files / folders backup.\n\nFor assistance, send the error report";
		/// <summary>
		/// {0} is the operation title. MSG_APPCLOSEWARNING asks whether to close the window while
		/// the job continues, and takes the same argument.
		/// </summary>
		public const string MSG_BCKUPRESTRUNNING							= "{0} operation is running in background.";
		public const string MSG_APPCLOSEWARNING								= "{0} operation is in progress. Would you like to close the application and continue the job in background?";
		/// <summary>
		/// Gives the reason after a "Description:" label. MSG_SCHBKP_NOT_TAKEN_FOR_PAST_ACC_BLOCKED
		/// gives its reason on the same line after "Reason :".
		/// </summary>
		public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_NO_ITEMS		= " day(s). \n\nDescription: There are no files to backup. Verify logs for more details.\n\nFor assistance, send the error report";
		public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST_ACC_BLOCKED		= " day(s). Reason : Account has been blocked. Contact your Administrator.";

        public const string MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_FOR_ASSIST	= " day(s).\n\nFor assistance, send the error report";
        /// <summary>
        /// Has a trailing space so the operation word follows; MSG_SCHED + "Backup" gives
        /// "Scheduled Backup".
        /// </summary>
        public const string MSG_SCHED										= "Scheduled ";
		/// <summary>
		/// Ends in a trailing space so the operation name can follow, and MSG_PRG closes the
		/// sentence.
		/// </summary>
		public const string MSG_CLICK_TRAY									= "Click the Tray to view the scheduled ";
		/// <summary>
		/// Closes the sentence that MSG_CLICK_TRAY opens; MSG_CLICK_TRAY + "backup" + MSG_PRG gives
		/// "Click the Tray to view the scheduled backup progress.".
		/// </summary>
		public const string MSG_PRG											= " progress.";
		/// <summary>
		/// MSG_YOUR_NXT_SCHED + "backup" + MSG_START_ON + a time builds "Your next scheduled backup
		/// will start on ..."; no closing punctuation is added after the time.
		/// </summary>
		public const string MSG_YOUR_NXT_SCHED								= "Your next scheduled ";
		public const string MSG_START_ON									= " will start on ";
        /// <summary>
        /// MSG_NEXT + "backup" + MSG_OP_START_IMDTLY gives the same text as
        /// string.Format(MSG_NXT_OP_START_IMDTLY, "backup"): "Next backup operation will start
        /// immediately".
        /// </summary>
        public const string MSG_NEXT                                        = "Next ";
        public const string MSG_OP_START_IMDTLY                             = " operation will start immediately";
        public const string MSG_NXT_OP_START_IMDTLY                         = "Next {0} operation will start immediately";
		public const string MSG_YOUR_NXT_SCH_EVENT_NO_SCHJOBS				= "Your next scheduled event: There are no scheduled jobs.";
		/// <summary>
		/// Short Enable and Disable captions, each with an "all the scheduled jobs" form.
		/// MSG_ENABLE_SCH_JOB quotes the long enable form, so rewording that form leaves the
		/// instruction pointing at the old caption.
		/// </summary>
		public const string MSG_ENBLE										= "Enable";
		public const string MSG_ENBLE_JOBS									= "Enable all the scheduled jobs";
		public const string MSG_DISABLE										= "Disable";
		public const string MSG_DISABLE_JOBS								= "Disable all the scheduled jobs";
		public const string MSG_PCNAME										= "PC Name";
		/// <summary>
		/// MSG_NXT_SCHD_JOB_START_ON has no trailing space and no placeholder, so the caller adds a
		/// space before the time.
		/// </summary>
		public const string MSG_NXT_SCHD_JOB_START_IMDTLY                   = "Next scheduled job will start immediately";
		public const string MSG_NXT_SCHD_JOB_START_ON						= "Your next scheduled job will start on";
		public const string MSG_BKP_PRGS									= "Backup - Progress";
		public const string MSG_STATUS										= "status";
		public const string MSG_MIN											= "Minimize";

		/// <summary>
		/// Each MSG_UNABLE_PERFORM_* text writes "Reason :" with a space before the colon, so a
		/// search for "Reason:" in them does not find it.
		/// </summary>
		public const string MSG_UNABLE_PERFORM_BKPOP_REASON_NO_ITEMS		= "Unable to perform the backup operation. Reason : There are no items found in the Backup set. Check the contents of the Backup set.";
		public const string MSG_UNABLE_PERFORM_BKPOP_REASON_PVTENC_FAIL		= "Unable to perform the backup operation. Reason : private encryption key verification has failed.";
		public const string MSG_UNABLE_PERFORM_RESTOP_REASON_PVTENC_FAIL	= "Unable to perform the restore operation. Reason : private encryption key verification has failed.";
		public const string MSG_UNABLE_PERFORM_BKPOP_REASON_OP_CANCEL		= "Unable to perform the backup operation. Reason : Operation has been cancelled.";
        public const string MSG_UNABLE_PERFORM_BKPOP_REASON_OP_FORCERESTART = "Unable to perform the backup operation, since the backup set contents have been modified during ongoing backup operation.Please start the backup again or the backup will start at the next scheduled time.";
        /// <summary>
        /// The escaped quotes show Now in double quotes, and the \n puts "Backup will be
        /// restarted." on its own line. The exclude-list text below ends the same way.
        /// </summary>
        public const string MSG_UNABLE_PERFORM_BKPOP_REASON_BACKUPSETVERIFYNOWCLICKED = "Unable to perform the backup operation. Reason : User clicked on Verify Backupset \"Now\" button. \nBackup will be restarted.";
        public const string MSG_UNABLE_PERFORM_BKPOP_REASON_EXCLUDELISTCHANGED = "Unable to perform the backup operation. Reason : Exclude list is changed during ongoing backup operation.\nBackup will be restarted.";
        public const string MSG_UNABLE_PERFORM_BKPOP_REASON_OP_DEVICEID_NOT_FOUND = "Unable to perform the backup operation. Reason : failed to get the device information";
        public const string MSG_UNABLE_PERFORM_RESTOP_REASON_NO_DEST		= "Unable to continue the restore operation. Reason : Restore location is not accessible.";
		public const string MSG_UNABLE_PERFORM_RESTOP_REASON_OP_CANCEL		= "Unable to perform the restore operation. Reason : Operation has been cancelled.";
		public const string MSG_UNABLE_PERFORM_BKPOP_REASON_UIDPWD_MISMATCH	= "Unable to perform the backup operation. Reason : username or password mismatch.";
		public const string MSG_UNABLE_PERFORM_RESTOP_REASON_UIDPWD_MISMATCH= "Unable to perform the restore operation. Reason : username or password mismatch.";
		public const string MSG_BKPOP_ABORTED_DUE_TO_EXCEEDED_QUOTA			= "Backup operation has been aborted as you have exceeded the allocated quota (storage) limit. For further backups you have to upgrade your account.";
		/// <summary>
		/// Bracketed markers that look like tags, not display text; they may be matched exactly.
		/// </summary>
		public const string MSG_NON_LISTENER								= "[NONLISTENER]";
		public const string MSG_REGISTER_CLIENT								= "[LISTENER]";
		/// <summary>
		/// {0} is the location that holds the temporary folder, shown in quotes.
		/// </summary>
		public const string MSG_OPENFILE_TEMPPATH							= "You can not select the temporary folder in '{0}', select an appropriate location.";
		/// <summary>
		/// Has a leading space so the service name comes first, as in "App" +
		/// MSG_TRAY_SERVICE_NOT_RUNNING.
		/// </summary>
		public const string MSG_TRAY_SERVICE_NOT_RUNNING                    = " service is stopped and should be restarted for proper functioning of the application.";
        public const string MSG_SERVICE_NOT_WORKING                         = "Tray Disconnected ";
		public const string MSG_ERROR_REPORT								= "error report";
		/// <summary>
		/// Email fragments: single words and phrases the caller joins into one notification.
		/// Spacing and punctuation vary from piece to piece, so each join has to account for the
		/// ends of both parts.
		/// </summary>
		public const string MSG_EMAIL_BACKEDUP								= "Backed up";
		public const string MSG_EMAIL_RESTORED								= "Restored";
		public const string MSG_EMAIL_DEAR									= "Dear ";
		public const string MSG_EMAIL_USER									= "User";
		public const string MSG_EMAIL_REF									= "Ref";
		public const string MSG_EMAIL_SET									= "set";
		public const string MSG_EMAIL_SCHTIME								= "scheduled time";
		/// <summary>
		/// {0} is the operation word, and the trailing space lets a count follow;
		/// string.Format(MSG_EMAIL_FILECONSIDERFOR, "backup") + "12" gives "Files considered for
		/// backup 12".
		/// </summary>
		public const string MSG_EMAIL_FILECONSIDERFOR						= "Files considered for {0} ";
		public const string MSG_EMAIL_FILES									= "file(s)";
		/// <summary>
		/// Has no trailing space, unlike MSG_EMAIL_FILECONSIDERFOR, so the word that follows needs
		/// its own leading space.
		/// </summary>
		public const string MSG_EMAIL_FILESFAILTO							= "Files failed to";
		public const string MSG_EMAIL_SOMEWRONG								= "Something has gone wrong with your last backup from the computer";
		public const string MSG_EMAIL_FURTHERINVEST							= "For further investigation, we request you to log in to your desktop application and send the error report using \"Send Error Report\" feature.";
		public const string MSG_EMAIL_REASON								= "Reason: ";
		/// <summary>
		/// Most texts from here down to MSG_EMAIL_UPGRADEFORBKP end with a trailing space, so
		/// several can be joined into one paragraph without added separators.
		/// </summary>
		public const string MSG_EMAIL_COULDNOTCOMPL							= "Could not be completed. ";
		public const string MSG_EMAIL_NOCONTINUEOP							= "Unable to continue the backup operation. ";
		public const string MSG_EMAIL_NOCONTINUELOCSCHBKP					= "Unable to continue the scheduled Local Backup. ";
		public const string MSG_EMAIL_WRITEPERMDENY							= "Write permission is denied to local destination ";
		public const string MSG_EMAIL_NOCONTINUESCHBKP						= "Unable to continue the scheduled Backup. ";
		public const string MSG_EMAIL_ONEMOREFILESNOTRF						= "One or more files could not be transferred. ";
		public const string MSG_EMAIL_EXCEEDQUOTA							= "You have exceeded the allocated quota limit. ";
		public const string MSG_EMAIL_UPGRADEFORBKP							= "For further backups you have to upgrade your account. ";
        /// <summary>
        /// {0} is placed before "account", so it takes a name.
        /// </summary>
        public const string MSG_EMAIL_INSUFFACCESSRIGHT                     = "Due to insufficient access rights, some file(s) / folder(s) included in your backup set could not be backed up to your {0} account.";
		public const string MSG_EMAIL_REGARDS								= "Regards,";
		public const string MSG_EMAIL_VERSION								= "Version: ";
		public const string MSG_EMAIL_RELEASEDATE							= "Release date: ";
		public const string MSG_EMAIL_SUCCESSFUL							= "Successful ";
		public const string MSG_EMAIL_NOTE									= "Note: ";
		public const string MSG_EMAIL_CANCELLED								= "Cancelled";
		public const string MSG_EMAIL_FAILED								= "Failed";
		/// <summary>
		/// {0} is the operation word, and the text ends in a space so more words can follow.
		/// </summary>
		public const string MSG_EMAIL_SCHEMAILNOTIFY						= "Scheduled {0} email notification ";

		#region TOOLTIPS
		/// <summary>
		/// Two column headers for the two kinds of exclude entries: full paths and partial names.
		/// </summary>
		public const string PREF_EXCLUDE_LSTVIEW_HEADER1					=	"Files / folders with full path names";
		public const string PREF_EXCLUDE_LSTVIEW_HEADER2					=	"Files / folders with partial names";
		public const string PC_IN_USE										=	"PC in use";
		public const string CHKBANDWIDTH									=	"Auto-Pause";
		public const string THROTTLEVALUE									=	"Throttle Value";
		public const string CMB_FREQ_ITEM_REALTIME							=	"Real-time";
		/// <summary>
		/// {0} is the number of minutes in a frequency drop-down item; "Real-time" is the item with
		/// no interval.
		/// </summary>
		public const string CMB_FREQ_ITEM_MINS								=	"{0} Minutes";
		public const string NXT_TRANSFER									=	"Next Transfer";
		public const string STATUS											=	"Status";
		public const string USRNAME											=	"UserName";
		public const string BKPRESTORESET									=	"Backup / Restore set";
		public const string BKPSET											=	"Backup set name";
		/// <summary>
		/// Start-time captions: a check box text for starting at once and a label ending in ":" for
		/// the chosen time, one pair for restore and one for backup.
		/// </summary>
		public const string MSG_START_REST_IMDLY							=	"Start the restore immediately";
		public const string MSG_REST_STARTTIME								=	"Restore start time:";
		public const string MSG_START_BKP_IMDLY								=	"Start the backup immediately";
		public const string MSG_BKP_STARTTIME								=	"Backup start time:";
		public const string MSG_DLYSCH										=	"Daily Schedule";
		/// <summary>
		/// Has a leading space so it follows a count; "3" + MSG_WEEKDAYS gives "3 Week-Day(s)".
		/// </summary>
		public const string MSG_WEEKDAYS									=	" Week-Day(s)";
		/// <summary>
		/// Opens a quote that MSG_CUT_OFF_SCHBKPOP closes. MSG_UHAV_SET + "23:00" +
		/// MSG_CUT_OFF_SCHBKPOP gives "You have set '23:00' as the cut-off time for the scheduled
		/// backup operation...", followed by the question.
		/// </summary>
		public const string MSG_UHAV_SET									=	"You have set '";
		public const string MSG_CUT_OFF_SCHBKPOP							=	"' as the cut-off time for the scheduled backup operation. This may terminate the scheduled job before it is complete.\n\nDo you want to proceed?";
		/// <summary>
		/// Shows semicolon-separated addresses, which suggests the field takes several addresses
		/// split on ';'.
		/// </summary>
		public const string MSG_EXAMPLE_EMAIL								=	"Example: test@myworld.com;test@sample.com";

		#endregion

		#region COMBO ITEMS
		/// <summary>
		/// Frequency choices for a schedule drop-down. The order of const fields has no effect at
		/// run time, so the list's order comes from the code that fills it.
		/// </summary>
		public const string IMDTE						=	"Immediate";
		public const string MONTHLY						=	"Monthly";
		public const string HOURLY						=	"Hourly";
		public const string ONCE						=	"Once";
		public const string DAILY						=	"Daily";
		public const string WEEKLY						=	"Weekly";
		public const string WEEKDAYS					=	"Weekdays (Mon - Fri)";
		/// <summary>
		/// Contains "&amp;". Windows buttons and labels that handle access keys take a single
		/// "&amp;" as a marker and do not show it, while a combo box item shows it as is.
		/// </summary>
		public const string WEEKEND						=	"WeekEnd (Sun & Sat)";
		/// <summary>
		/// Day names declared Sunday first, the same order as the .NET DayOfWeek values 0 to 6. A
		/// list built in this order and indexed by (int)DayOfWeek returns the matching name;
		/// Wednesday is 3.
		/// </summary>
		public const string SUN							=	"Sunday";
		public const string MON							=	"Monday";
		public const string TUE							=	"Tuesday";
		public const string WED							=	"Wednesday";
		public const string THU							=	"Thursday";
		public const string FRI							=	"Friday";
		public const string SAT							=	"Saturday";
		#endregion

		#region BUTTONS

		public const string MSG_INPRGS												=   "In Progress...";
		/// <summary>
		/// Has no underscore, so it does not start with DEFAULT_BKPSET_PREFIX ("Default
		/// BackupSet_"); a StartsWith check on the prefix does not match this caption.
		/// </summary>
		public const string MSG_DEFLT_BKPSET										=	"Default BackupSet";
		public const string MSG_STOPNG												=	"Stopping";
		public const string MSG_SCHMNGR												=	"Schedule Manager";
		#endregion

		#region FILE MENU

		public const string MSG_INVALID_FL											=	"Invalid File";
		public const string MSG_SEL_ONE_FL											=	"Select atleast one file.";
		public const string MSG_MYCOMP												=	"My Computer";
		/// <summary>
		/// The drive letters A to Z in order, one letter per index; a caller can take a drive
		/// letter by its position.
		/// </summary>
		public const string MSG_DRIVE_LETTERS										=	"ABCDEFGHIJKLMNOPQRSTUVWXYZ";

		#endregion


		#region  BKPSTSLOGS

		/// <summary>
		/// Log table column headers; DELETE and ARCHIVE are single words that also name operations.
		/// </summary>
		public const string OPERATION												=	"Operation";
		public const string DTTIME													=	"Date Time";
		public const string DURATION												=	"Duration";
		public const string FILES													=	"Files";
		public const string DELETE													=	"Delete";
		public const string ARCHIVE													=	"Archive";
		public const string MSG_VIEW_ENTIRE_LOG										= 	"View Entire Log";

		#endregion


		#region ARCHIVE CLEANUP

		public const string MSG_NO_ITEMS											=	"No items found";
		public const string MSG_SELFOL_ARCHIVE										=	"Select folder to archive.";
		/// <summary>
		/// A lower-case token with no spaces, unlike the button words around it, so it reads as a
		/// key or identifier rather than display text.
		/// </summary>
		public const string SCHBKP													=	"schbackup";
		/// <summary>
		/// Dialog button captions with no "&amp;", so no access-key letter is marked.
		/// </summary>
		public const string CANCEL													=	"Cancel";
		public const string NO														= "No";
		public const string YES														= "Yes"; 

		#endregion

		#region PROGRESS BAR

		public const string VIEWLOG													=	"View Log";
		public const string LOCATE													=	"Locate";
		public const string REST_OPSUMMARY											=	"Restore operation summary";
		public const string BKP_OPSUMMARY											=	"Backup operation summary";

		#endregion

		#region MSGBOX BUTTONS

		/// <summary>
		/// Spelled "Ok" as written; code comparing a button's text with this field has to match
		/// that exact case.
		/// </summary>
		public const string OK														=	"Ok";
		public const string CONTINUE												=	"Continue";
		public const string UPGRADE													=	"Upgrade";
		public const string AUTHENTICATE											=	"Authenticate";
		public const string VIEW													=	"View";

		#endregion

	#region Tool tip

		//tooltip for backup fail %
		public const string TT_FAIL_PERC				=	"On enabling this option, {0} will notify \nyour backup as 'Failure' if the number of \nfiles failed for backup is more than {1} % of \nthe total files backed up.";
		/// <summary>
		/// {0} is the product name and {1} the percentage limit; the hard newlines set the tooltip
		/// width.
		/// </summary>
		public const string TT_FAIL_PERC_MISSING		=	"On enabling this option, {0} will notify \nyour backup as 'Failure' if the number of \nfiles missing for backup is more than {1} % of \nthe total files backed up.";
		//tooltip for backupset verification
		public const string TT_VERIFY_BKPSET			=	"Tooltip message for: Verify backup set every....";
		//tooltip for permission failure message
		public const string TT_BKPLOCATION				=	"Tooltip message for: Backup location....";
		//Avoid backup failure for files / folders with insufficient access rights /permission
		public const string TT_IGNOREPROTECTERROR		=	"The file / folder level access rights / permission errors will be\nignored if this option is selected. That is, by enabling this\noption {0} will not consider your backup as 'Failure' if there\nare insufficient access rights / permission on any file / folder\nthat are part of your backup.";
		
		//tooltip for multiengine support
		public const string TT_MULTIENGINE				=	"On enabling this option, application will try to upload \nmultiple file chunks simultaneously to improve the data \ntransfer speed. To get optimum transfer speed, ensure \navailability of high internet bandwidth during backup.";
		
		/****** Tool tip for Settings Page Radio Buttons. Starts here... *****/
		public const string TT_STARTAUTOBKP             =   "Start the backup within {0} minutes of the changes made to the backup set (files)";
		/// <summary>
		/// Three variants of related text; the WITHRSYNC/WITHOUTRSYNC pair differs only in which
		/// features the note lists, so changes to the description apply to both.
		/// </summary>
		public const string TT_MIRRORPATH				=	"Mirror path maintain the entire folder structure\nof the file as it exists on your computer,after\nthe respective file(s) has been backed up to\nyour account.";
		public const string TT_RELATIVEPATH_WITHOUTRSYNC =	"Relative Path will not replicate the folder hierarchy\nof the file as it exists on your local computer\nbut instead would just transfer the file to a\ncorresponding selected folder on your account.\n\nNote : Continuous data protection and Archive\nCleanup features are not supported with 'Relative Path'.";
		public const string TT_RELATIVEPATH_WITHRSYNC	=	"Relative Path will not replicate the folder hierarchy\nof the file as it exists on your local computer\nbut instead would just transfer the file to a\ncorresponding selected folder on your account.\n\nNote : Archive Cleanup is not supported with 'Relative Path'.";

		/****** Tool tip for Settings Page Radio Buttons. Ends here... *****/

		//sync tooltips
		public const string TT_SYNC_QUOTA_USED		    =   "Quota used";
		/// <summary>
		/// Sync toolbar tooltips, one short phrase each; TT_SYNC_HALT holds the same text as
		/// MSG_ID_SYNC_RESUME.
		/// </summary>
		public const string TT_SYNC_VIEW_SYNC_FOLDER    =   "View your Sync folder";
		public const string TT_SYNC_HALT                =   "Halt the Sync operations.";
		public const string TT_SYNC_VIEW_MODIFIED       =   "View files that have been recently modified";
		/// <summary>
		/// Same text as SYNC_IN_PROGRESS further down, held in a separate field.
		/// </summary>
		public const string TT_SYNC_IN_PROGRESS         =   "Sync in Progress";
		public const string TT_SYNC_UNLINK_COMPUTER     =   "Stop sync to terminate file synchronization";
		public const string TT_SYNC_LINK_COMPUTER       =   "Start sync to initiate file synchronization";
		public const string TT_SYNC_SELECTIVE_SYNC      =   "Sync Selective Sync";
		public const string TT_EDIT_FOLDER_NAME         =   "Edit the folder name.";
		//tooltip for backup system state
		public const string TT_SYSTEM_STATE				=	"System state";
		//tooltip for schedule backup progress
		public const string TT_SCHEDULE_BKP_UNDERWAY	=	"Scheduled backup is underway...";
        
        // tooltip for Autopause option
        public const string TT_AUTOPAUSECHECKBANDWIDTH  =  "Auto Pause option makes intelligent guesses on \n"
                                                                + "bandwidth throttle during backup operation to enable \n"
                                                                + "optimum desktop experience during user activity.";
        
        // Tooltip for bandwidth throttle
		public const string TT_BWTHROTTLE				=	"Adjust your Internet bandwidth usage for the {0} \n"
                                                                + "application to allow other applications to function smoothly.";
		/// <summary>
		/// A hard newline after "computer" makes the tooltip two lines;
		/// TT_ENABLEPROXYAUTHENTICATION follows the same style.
		/// </summary>
		public const string TT_ENABLEMANUALSETTINGS		=	"Enable the settings for your local computer \nbehind the CERN proxy servers.";
		public const string TT_AUTOIESETTINGS			=	"Get your current Internet \nExplorer settings.";
		public const string TT_CPU_THROTTLE				=	"Set the CPU utilization limit for backups.";
		public const string TT_ENABLEPROXYAUTHENTICATION=	"Enable authentication for your local \ncomputer behind the proxy servers.";
		/// <summary>
		/// Built from concatenated literals that the compiler folds into one constant. Each piece
		/// but the last ends in \n, so the tooltip breaks at fixed points.
		/// </summary>
		public const string TT_OPTIONAUTOSYNC			=	"Select this option to automatically sync folders between your PC and BriveDor account\n"
															+"with a minimum lag of 10 days and a maximum of 30 days (applicable only for scheduled\n"
															+"backups). Thus, if data is deleted from your desktop that has already been backed\n"
															+"up previously, the corresponding data in your account would be deleted after the\n"
															+"number of days set by you. This helps keep your account size at optimal levels. You can\n"
															+"set the percentage of files* (minimum of 5% and a maximum of 25%) to be considered\n"
															+"for automatic cleanup with reference to the total backed up data in your account.\n" 
															+"Note: Automatic cleanup may result in automatic deletion of data from your BriveDor account,\n"
															+"use/set this option carefully.\n\n* The percentage mention refers to files considered for deletion in your account as a\n" 
															+"percentage of total number of files. The purpose of this percentage based control is to\n"
															+"avoid large deletion of files in your account due to some unforeseen event on your PC.";
		/// <summary>
		/// The sample username and password are part of the guidance shown to users.
		/// </summary>
		public const string TT_UNCAUTHENTICATION		=	"Please refer to the following guidelines to setup the universal naming convention(UNC) to \nmapped drives:\n\n"
															+" If you do not have any network access password for the particular directory/volume you\n"
															+" are connecting to, please provide your system current login session username/password \n" 
															+" in the 'username' and 'password' fields provided.\n\n" 
															+" eg: Your login username: andy\n\n"
															+" If you have logged into the mapped drive using a different user name then you may provide \n"
															+" that particular username and password in the fields provided.\n\n"
															+" For example, if you would like to connect to Brad's machine using a different username and  \n"
															+ " password to access a specific mapped drive then you will need to enter that particular 'username' \n"
															+ " and 'password' to connect to that specific mapped drive.\n\n"
															+ " username: team      password: team123";
		/// <summary>
		/// Three lines split by hard newlines, each ending in a space before the break.
		/// </summary>
		public const string TT_CDP						=	"The Continuous Data Protection (CDP) feature automatically \nrecognizes the changes made to the backup set (files / folders). \nThe backup will start within the specified time.";
		// tooltip for vss component for open file backup
		public const string TT_VSSFOROPENFILES			=   "Backup open files like Outlook files (.pst), QuickBooks,Quicken, ACT, \nMS-Money, MS-Word, MS-Excel, MS-Access, MS FoxPro and so on.";
  		//tooltip temp path
		public const string TT_VSSTEMPPATH				=   "Select a temporary location on your local computer \nfor the Open file backup. Ensure that the selected \nlocation has sufficient free space to store the \nopen files during backup.";
		/// <summary>
		/// Uses {1} with no {0}, so the caller passes at least two arguments and the second is the
		/// destination name; with one argument string.Format throws FormatException.
		/// </summary>
		public const string TT_MPCNAME					=	"By default application creates unique folder with the name of \nyour computer to backup data to your {1}. You can \nchange the name of the folder using the text box \nprovided in this option.";
		/// <summary>
		/// Uses {1} with no {0}, the same as TT_MPCNAME, so it also needs at least two arguments;
		/// its lines break at different points.
		/// </summary>
		public const string TT_MPCNAME_PORTABLE			=	"By default application creates unique folder with the name of your \ncomputer to backup data to your {1}. You can change the \nname of the folder using the text box provided in this option.";
		// tooltip for 7 days notification
		public const string TT_7DAYSALERT				=	"Set the number of days after which you want to notified\non your desktop in case your scheduled backups fail.";		
		// tooltip for auto shut down
		public const string TT_AUTOSHUTDOWN				=	"Automatic shut down of your computer after the scheduled backup.";
		//tooltip for map drive help
		public const string TT_MAPDRIVEHELP				=	"This option helps you to backup mapped drives that are part\n of your backup set during system Log Off mode.";
		//tooltip for proxy
		public const string TT_PROXY					=	"This option helps you to set application to work if your computer connects through a proxy.";
		//tooltip for bandwidth throttling
		public const string TT_BANDWIDTH				=	"Regulate the amount of bandwidth usage during backup operation.";
        //tooltip for exclude help
        public const string TT_EXCLUDEHELP              =   "Files / folders that are present in the excluded list will not be considered\n for backup if these items are part of your backup set.";
		//tooltip for versionhelp
		public const string TT_VERSIONHELP				=	"This is an optional feature and it will allow you to retain 10 previous \nversions of all files backed up to your Express device.";
		//tooltip for select destination folder during restore
		public const string TT_RESTOREHELP				=	"This option enables you to select the destination \nlocation during files / folders restore.";
		//tooltip for sleep mode help
		public const string TT_SLEEPMODEHELP_IB			=	"Wake up the computer from Hibernate / Sleep \nmode during Backup / Restore.";
		/// <summary>
		/// Names only Backup, while TT_SLEEPMODEHELP_IB names Backup / Restore; otherwise the two
		/// match.
		/// </summary>
		public const string TT_SLEEPMODEHELP_ID			=	"Wake up the computer from Hibernate / Sleep \nmode during Backup.";

        //tooltip for Stop button in safetyschedule / IBBackup
        public const string TT_STOPSCH				    =	"Stop the scheduled job";
        //tooltip for switching user
        public const string TT_SWITCHPROFILE			=	"If there are multiple profiles on your system, \n"
                                                            + "enable other system profiles to access {0} \n"
                                                            + "by ending your session.";
        public const string TT_REMEMBER                 =   "Remember Me and Reconnect on Login";
		//tooltip for multi user support
		public const string TT_MULTIPROFILE_ID			=	"This option enables you to restrict BriveDor to run only under\nthe system profile on which the application has been installed.";
        /// <summary>
        /// Hard breaks keep it to three short lines.
        /// </summary>
        public const string TT_AUTO_UPDATE              =   "Select this option to get notified \nwhenever a newer version of \nthe desktop application is available.";
		/// <summary>
		/// The same sentence as TT_MULTIPROFILE_ID with a different name written in.
		/// </summary>
		public const string TT_MULTIPROFILE_IB			=	"This option enables you to restrict ElmeRa to run only under\nthe system profile on which the application has been installed.";
        /// <summary>
        /// Concatenated pieces, each ending in \n except the last, folded into one constant at
        /// compile time.
        /// </summary>
        public const string TT_WIFI_TEMP_PATH           =   "Select a location on your computer that can temporarily store \n"
                                                            + "files and folders during Wi-Fi backup. Ensure the location you \n"
                                                            + "select has sufficient disk space.";
		//tooltip for search button
		public const string TT_REST_MNU_SEARCH			=	"Enter search criteria";
        //tooltip for rename button in restore view
        public const string TT_REST_MNU_RENAME          =   "Enter new name";
		//tooltip for file version
		public const string TT_COL_VERSION				=	"File Version";

		// CBT
        public const string TT_CBT_MESSAGE              =   "The CBT feature tracks disk sectors that have been modified\non the virtual disk and supports fast incremental backup.\n\nRead more for details on disabling CBT manually";
//tooltip for minimise
		public const string TT_MINTOTRAY 				= 	"Minimise to tray";
		//tooltip for checking latest version
		public const string TT_CHECKLATEST 				= 	"Check for latest version of ";
		/********    EVS-Specific tooltip messages Start here *********/
		//tooltip for resume
		public const string TT_RESUMESCHBACKUP 				= 	"Resume the scheduled backup";
		//tooltip for pause
		public const string TT_PAUSESCHBACKUP 				= 	 "Pause the scheduled backup";
		//tooltip for progress
		public const string TT_HIDEPROGRESS 				= 	"Hide/Close the Progress";
        //tooltip for stop scheduled backups 
        public const string TT_STOPSCHBACKUP                =    "Stop the scheduled {0}";
       //tooltip for selecting options 
		public const string TT_SELECTOPTIONS 				= 	"Select the options";
		//tooltip for closing screen
		public const string TT_CLOSESCREEN 					= 	"Close the screen";
		//tooltip for close
		public const string TT_CLOSE 						= 	"Close";
		//tooltip for trash
		public const string TT_TRASH 						= 	"Trash";
		//tooltip for share
		public const string TT_SHARE 						= 	"Share files / folders";
		//tooltip for delete
		public const string TT_DELETE 						= 	"Delete files / folders";
		//tooltip for retrieve
		public const string TT_RETRIEVE 					= 	"Click here to retrieve the latest contents";
		//Restore Deleted Files	
		public const string TT_RESTOREDELFILES 				= 	"Restore deleted files";
		//Delete Trash Files Permanently	
		public const string TT_DELETETRASHPERMENTLY 		= 	"Delete the Trash files permanently";
		//Move Trash Files Back to Original Location
		public const string TT_MOVETRASHBACK 				= 	"Move the Trash files back to original location";
		//Share Files
		public const string TT_SHAREFILES 					= 	"Share files";
		//Delete Files
		public const string TT_DELETEFILES 					= 	"Delete files";
		//Restore Files
		public const string TT_RESTOREFILES 				= 	"Restore files";
		//Archive Cleanup
		public const string TT_ARCHIVECLEAN 				= 	"Archive Cleanup";
		//Archive Cleanup
		public const string TT_ARCHIVECLEAN_SEL 			= 	"Archive Cleanup For Selected Item(s)";
		//Browse
		public const string TT_BROWSE 						= 	"Browse";
		//Stop Restore Operation
		public const string TT_STOPRESTORE 					= 	"Stop the restore operation";
		//Stop Backup Operation
		public const string TT_STOPBACKUP 					= 	"Stop the backup operation";
		//Resume Backup Operation
		public const string TT_RESUMEBACKUP 				= 	"Resume the backup operation";
		//Pause Backup Operation
		public const string TT_PAUSEBACKUP 					= 	"Pause the backup operation";
		//show Progress
		public const string TT_SHOWPROGRESS 				= 	"Show Progress";
		//Upgrade to higher storage plan
		public const string TT_UPGRADEHIGHSTORAGE			= 	"Upgrade to a higher storage plan";
		//Minimize Restore Window in progress
		public const string TT_RESTOREWINDOW 				= 	"Restore Window";
		//Maximize
		public const string TT_MAXIMIZE						= 	"Maximize";
		//Minimize
		public const string TT_MINIMIZE						= 	"Minimize";
		//schedule backup is in progress for the account
		public const string TT_SCHEDULEBACKUPPROGRESS		= 	"Schedule backup is in progress for the account \"{0}\"";
		//schedule restore is in progress for the account
		public const string TT_SCHEDULERESTOREPROGRESS		= 	"Schedule restore is in progress for the account \"{0}\"";
		//Total storage space used
		public const string TT_TOTSTORAGESPACEUSED			= 	"Total storage space used";
		//Back
		public const string TT_BACK							= 	"Back";
		//BriveDor throttle the bandwidth during backup.
		public const string TT_REGULATEBANDWIDTH			=	"Regulates the amount of bandwidth usage during backup operation.";
		//autopause option has been selected. this means backups may be very slow during user activity.
		public const string TT_AUTOPAUSE					=	"You have selected Auto-Pause. This means backups \nmay be very slow during user activity.";
		//change the folder name.
		public const string TT_CHANGEFOLDERNAME				=	"Change the folder name.";
		//start the cleanup process immediately.
		public const string TT_STARTSCLEANUP				=	"Starts the clean up process immediately.";
		//stop the cleanup process immediately.
		public const string TT_STOPSCLEANUP					=	"Stops the clean up process immediately.";
		//periodic cleanup runs along with your scheduled backup.
		public const string TT_PERIODICCLEANUP				=	"Periodic cleanup runs along with your scheduled backup.";
		/****** Tooltip for TrayUI page  ********/
		//Sync Online Tour
		public const string TT_SYNC									= 	"Sync Online Tour";
		//Access, Restore, Share filesvia Web
		public const string TT_ACCESS_FILES_FROM_WEB							= 	"Access, Restore, Share files / folders, etc via Web";
		//Upgrade to the latest version of BriveDor
		public const string TT_CHECK_FOR_LATEST_VER					= 	"Upgrade to latest version of BriveDor";
		//Customize application settings
		public const string TT_PREFERENCES					= 	"Customize application settings";
		//Manage backup set, Schedule backup, etc via Web
		public const string TT_REMOTE_MANAGE								= 	"Manage backup set, Schedule backup, etc via Web";

		#endregion

	#region ADVANCED BACKUPS
		//Some of the advacnce backup components are missing. Reinstall the application.
		public const string MSG_ADV_COMPONENTS								= 	"Some of the advacnce backup components are missing, reinstall the application.";
		//Successfully Completed the MS Exchange Server restore operation
		public const string MSG_EXCH_RESTORECOMPLETE						= 	"Successfully completed the MS Exchange Server restore operation.";
		//Restore operation has failed
		public const string MSG_EXCH_RESTOREFAILED							= 	"Restore operation has failed. Make sure that you follow the instructions provided before performing the MS Exchange Server restore operation.";
		//Exchange server not installed
		public const string MSG_EXCH_NOTINSTALLED							= 	"Unable to continue with the Exchange Server backup / restore operation. Ensure that Exchange Server is installed on your computer.";
		//Select Exchange storage group/databases
		public const string MSG_EXCH_SELECTTEMPLOC							= 	"Select a location for Exchange Server backup.";
		//Select the Public Folder Store / Mailbox Stores(s) for backup.
		public const string MSG_EXCH_SELECTPUBFOLDER_BKP					= 	"Select the Public Folder Store / Mailbox Stores(s) for backup.";
		/// <summary>
		/// Placed between the Exchange strings but worded generally; MSG_SQL_ERR_BKSET carries a
		/// near-identical text.
		/// </summary>
		public const string MSG_BKPSET_ERROR								= 	"Error while writing backupset";
		//Select the Public Folder Store / Mailbox Stores(s) to restore to your Exchange server.
		public const string MSG_EXCH_SELECTPUBFOLDER_RESTORE				= 	"Select the Public Folder Store / Mailbox Stores(s) to restore to your Exchange server.";
		//invalid folder for backup
		public const string MSG_INVALIDFOLDER_BKP							= 	"Invalid folder for backup";
		//temp location for backup
		public const string MSG_EXCH_SELECTTEMPLOC_BKP						= 	"Select a location for Exchange Server backup operation.";
		//temp location for restore
		public const string MSG_EXCH_SELECTTEMPLOC_RESTORE					= 	"Select a folder to be used as a temporary location for the Exchange Server restore operation.";
		//location for restore
		public const string MSG_EXCH_SELECT_LOCAL_RST_LOCN					= 	"Select location for the Exchange Server restore operation.";
		//Select the Exchange Backup folder
		public const string MSG_EXCH_SELECTEXCHBKPFLDR_RESTORE				= 	"Select the Exchange Backup folder '{0}'.";
		//Select location for Backup
		public const string MSG_BRICK_SELECTTEMPLOC_BKP						= 	"Select a location for the Exchange Brick-Level Mailbox backup operation";
		//Select the PST file to be restored to your Exchange mailbox to proceed
		public const string MSG_BRICK_SELECTPSTFILE							= 	"Select the PST file to be restored to your Exchange Mailbox";
		//invalid folder for restore
		public const string MSG_BRICK_INAVLIDFILE							= 	"You can only select the PST file.";
		//Brick Level Restore Completed
		public const string MSG_BRICK_RESTORECOMPLETE						= 	"Exchange Server brick level restore has completed.";
		//Select atleast one PST for restore
		public const string MSG_BRICK_SELECTPSTFILE_RESTORE					= 	"Select the PST file for restore";
		//select atleast one OST(Outlook offline file) for restore
		public const string MSG_OFFICE365_SELOFLFILE_RESTORE				= 	"Select the OFL file for restore";
		//PST and Mailbox name must be same
		public const string MSG_BRICK_PSTMAILBOXSAME						= 	"PST file and the Mailbox name must be same.";
		//Exchange information store not running
		public const string MSG_BRICK_EIS_NOTRUNNING						= 	"Exchange Information Store service is not running. Restart the required service.";
		//install exchange mapi
		public const string MSG_BRICK_INSTALL_EXCHMPI						= 	"Install 'ExchangeMapiCDO' setup to perform the brick level backup / restore operation.";
		/// <summary>
		/// External download address kept as a constant for a clickable link.
		/// </summary>
		public const string MSG_BRICK_EXCHMPILINK							= 	"http://www.microsoft.com/en-in/download/details.aspx?id=1004";
		//not supported version of Exchange
		public const string MSG_BRICK_NOTSUPPORTED							= 	"Exchange brick level backup / restore is not supported for this version.";
		//select atleast one mailbox for restore
		public const string MSG_BRICK_SELMAILBOX							= 	"Select a mailbox for restore.";
		//enter Oracle server database username
		public const string MSG_ORC_LOGIN_USERNAME							= 	"Enter the Oracle server database Username with the 'sysdba' privileges.";
		/// <summary>
		/// Login prompts for the database, one per empty field. MSG_ORC_LOGIN_ERROR is the failure
		/// text, formatted with the database name.
		/// </summary>
		public const string MSG_ORC_LOGIN_PASSWORD							= 	"Enter the Oracle server database password.";
		public const string MSG_ORC_LOGIN_HOST								= 	"Enter the host string.";
		/// <summary>
		/// The space after the opening quote is inside the text, so the name shows as "' name'";
		/// the reason is appended after "Reason: ".
		/// </summary>
		public const string MSG_ORC_LOGIN_ERROR								= 	"Unable to connect to the Oracle database: ' {0}'.\nReason: ";
		public const string MSG_ORC_ARCHIVELOGERROR							= 	"Convert the database to the ARCHIVELOG mode to perform the backup / restore operation.";
		//Oracle server not installed in the system
		public const string MSG_ORC_NOTINSTALLED							= 	"Unable to continue with the operation. Ensure that Oracle server 9i / 10g / 11g / 12c(12.2) is installed on your computer.";
		//Select a folder for Oracle backup operation
		public const string MSG_ORC_SELECTFOLDER_BKP						= 	"Select a folder for the Oracle backup operation.";
		//Select location for Oracle server backup operation.
		public const string MSG_ORC_BKPFOLDEREMPTY							= 	"Select location for Oracle server backup operation.";
		//Select the Oracle backup set folder 'IDBackupOracleServerSet'
		public const string MSG_ORC_SELECTBKPFOLDERCAPTION					= 	"Select the Oracle backup set folder '{0}' to recover the database.";
		//Select the folder 'IDBackupOracleServerSet'
		public const string MSG_ORC_SELECTBKPFOLDER							= 	"Select the folder '{0}' to restore the database.";
		//oracle database recovery failed
		public const string MSG_ORC_RESTOREFAILED							= 	"Failed to perform the Oracle database restore operation. \r\nClick on the 'View Error Log' button to view the details.";
		//Oracle database recovered
		public const string MSG_ORC_RESTORECOMPLETED						= 	"The database recovery has been completed successfully. We strongly recommend you to perform a full backup of the database using {0} immediately after the recovery.";
		//select the System State backup folder to restore
		public const string MSG_SYSSTATE_SEL_IBSYS_ST_DIR					= 	"Select the '{0}' folder from your local computer, for the System State restore operation. Download it from your {1} account to the local computer in case it is not present.";
		//Vista or higher version OS
		public const string MSG_SYSSTATE_OS_RST								= 	"System state restore can be done on Vista or higher version OS.";
		//select temoporary location for systemstate backup
		public const string MSG_SYSSTATE_SELTEMPLOC							= 	"Select a location for System state data backup on your computer. Ensure sufficient free disk space here.";
		//restart your computer now to complete the restore process
		public const string MSG_SYSSTATE_RESTART_MSG						= 	"Do you want to restart your computer now to complete the restore process?";
		//Unable to complete the System state restore operation
		public const string MSG_SYSSTATE_UNABLE_RST							= 	"Unable to complete the System State restore operation.\nView the log details.";
		//Successfully completed the restore of System state data
		public const string MSG_SYSSTATE_RST_COMPLTD						= 	"Successfully completed the restore of System state data.";
		/// <summary>
		/// The heading line for a failed system state restore. The two texts after it start with
		/// "Reason:" and have no leading newline, so the caller joins them with its own separator,
		/// as in MSG_SYSSTATE_RST_ERR + "\n" + MSG_SYSSTATE_RST_ERR_DISK.
		/// </summary>
		public const string MSG_SYSSTATE_RST_ERR							= 	"Unable to complete the System State restore operation.";
		/// <summary>
		/// SE_BACKUP_NAME is quoted exactly as the Windows privilege constant is spelled.
		/// </summary>
		public const string MSG_SYSSTATE_RST_ERR_BKP_NAME					= 	"Reason: Failed to assign privilege 'SE_BACKUP_NAME' to the caller.";
		public const string MSG_SYSSTATE_RST_ERR_DISK						= 	"Reason: Insufficient space on the disk.";
		//Empty servername
		public const string MSG_SQL_SRV_EMPTY								= 	"SQL Server name should not be empty.";
		//Empty username
		public const string MSG_SQL_USR_EMPTY								= 	"Username should not be empty.";
		//Empty password
		public const string MSG_SQL_PSWD_EMPTY								= 	"Password should not be empty.";
		//Empty databasename
		public const string MSG_SQL_DB_EMPTY								= 	"Database name should not be empty.";
		//Select dmp file to restore
		public const string MSG_SQL_SEL_DMP									= 	"Select the database backup file ('.dmp') to be restored to your MS SQL Server";
		//Select datafile location
		public const string MSG_SQL_SEL_DIR									= 	"Select folder - Data file location";
		//Select logfile location
		public const string MSG_SQL_SEL_FILE								= 	"Select folder - Log file location";
		//Select temporary location for sqlbackup
		public const string MSG_SQL_SEL_SQL									= 	"Select a location for SQL Server backup operation.";
		/// <summary>
		/// Follows the same "Select a location for ... backup operation." pattern as
		/// MSG_SQL_SEL_SQL above; it takes no argument.
		/// </summary>
		public const string MSG_SEL_OFFICE365								= 	"Select a location for Office 365 backup operation.";
		//Select a SQL database for backup
		public const string MSG_SQL_SEL_DB									= 	"Select the database(s) for SQL Server backup operation.";
		//Select an office 365 database for backup
		public const string MSG_OFFICE365_SEL_DB							= 	"Select the database(s) for Office 365 backup operation.";
		//Error while writing backup set
		public const string MSG_SQL_ERR_BKSET								= 	"Error while writing backup set.";
		//Error while writing backupset xml file
		public const string MSG_SQL_ERR_BKSETXML							= 	"Error while writing backup set.";
		//Restore completed
		public const string MSG_SQL_RST_COMPLTD								= 	"SQL database restore operation has completed.";
		//select dmp file for restore
		public const string MSG_SQL_SEL_DMP_RST								= 	"Select dmp file(s) to restore.";
		public const string MSG_SQL_ERR_RST_DB								= 	"Error while restoring SQL database.";
		//select local backup location
		public const string MSG_SEL_LOCAL_DIR								= 	"Select the local backup location";
		/// <summary>
		/// Asks about one selected entry without a count or name; the extension is quoted without
		/// its dot.
		/// </summary>
		public const string MSG_SQL_REM_DMP									= 	"Do you want to remove selected 'dmp' file from the list?";
		/// <summary>
		/// Same text as MSG_SQL_DB_EMPTY, held in a separate field.
		/// </summary>
		public const string MSG_SQL_DB_NO_EMPTY								= 	"Database name should not be empty.";
		public const string MSG_SQL_SEL_DIR_LOC								= 	"Select folder - Local backup location";
		/// <summary>
		/// The source doubles each backslash, so the user sees NT AUTHORITY\SYSTEM and
		/// BUILTIN\Administrators, which are built-in Windows account names.
		/// </summary>
		public const string MSG_SQL_ADM_PRVG								= 	"Unable to retrieve the database details. Ensure that you have given 'sysadmin' role to the NT AUTHORITY\\SYSTEM or the BUILTIN\\Administrators group in your SQL Server.";
		//No office 365 database found
		public const string MSG_OFFICE365_NO_DBS							= 	"Unable to retrieve the database details.";
		/// <summary>
		/// {0} is the list of databases, placed after the fixed explanation; the caller builds the
		/// list with its own separator.
		/// </summary>
		public const string MSG_SIMPLE_REC_DB								= 	"Following databases are in Simple recovery model.\nTo Support Incremental backup, Please change the\nrecovery model of database to Bulk-logged or Full.\n\n{0}";

		//sql advance backup
		public const string SQL_TT_DIFF										=	"A \"Differential\" backup is a backup of any extent that \nhas changed since the last \"Full\" backup was created.";
		public const string SQL_TT_INC										=	"Incremental (Log) backups transactions \nthat have changed since the last backup.";
		/// <summary>
		/// The *_TT_ONLINE and *_TT_LOCAL pairs differ by "and upload to cloud". The newline falls
		/// in a different place in each, so each sets its own tooltip width.
		/// </summary>
		public const string SQL_TT_ONLINE									=	"Backup database(s) to local \ndestination and upload to cloud.";
		public const string SQL_TT_LOCAL									=	"Backup database(s) to local destination.";
        public const string VMWARE_TT_ONLINE                                =   "Backup VMware virtual machine(s) data to \nlocal destination and upload to cloud.";
        public const string VMWARE_TT_LOCAL                                 =   "Backup VMware virtual machine(s) \ndata to local destination.";
        public const string HYPERV_TT_ONLINE                                =   "Backup HyperV data to local \ndestination and upload to cloud.";
        public const string HYPERV_TT_LOCAL                                 =   "Backup HyperV data \nto local destination.";

		//sharepoint - selects databse to backup
		public const string MSG_SHP_INSTLD									= 	"Unable to continue with the SharePoint server backup / restore operation. Ensure that SharePoint server is installed on your computer.";
		/// <summary>
		/// {0} is the product name before "account"; MSG_SHP_RST_TITLE takes a folder name in
		/// quotes instead.
		/// </summary>
		public const string MSG_SHP_BKP_TITLE								= 	"Select the website(s) that you want to backup to your {0} account";
		public const string MSG_SHP_RST_TITLE								= 	"Select the website(s) / items that you want to restore from the '{0}' folder";
		//sharepoint - select temporary location for sharepoint
		public const string MSG_SHP_TMP_LOC_BKP								= 	"Select a location for SharePoint server backup operation";
		/// <summary>
		/// This text and MSG_SHP_SEL_BKP_DIR4RST both take the backup folder name as {0}, in
		/// quotes; the second adds "for restore." and ends with a period.
		/// </summary>
		public const string MSG_SHP_SEL_BKP_DIR								= 	"Select SharePoint server backup folder '{0}'";
		public const string MSG_SHP_SEL_BKP_DIR4RST							= 	"Select the SharePoint Server backup folder '{0}' for restore.";
		public const string MSG_SHP_SEL_WEBSITE								= 	"Select the websites for restore operation.";
		public const string MSG_SHP_SEL_TMP_LOC								= 	"Select location for the SharePoint Server backup operation.";
		public const string MSG_SHP_SEL_WEBSITE_RST							= 	"Select the websites for backup operation.";
		public const string MSG_SHP_VIEW_LOG								= 	"SharePoint restore operation has completed. View log for details.";
		
		//restore
		public const string MSG_TAB_RESTORE_PROGRESS						= 	"You cannot change the application mode while {0} restore is in progress.";

		//SQL HElP
		public const string MSG_HELP_BROWSE_LOCAL							= 	"\nStep 1. Download '{0}' folder \nthat contains your {1} backup data \nfrom your {2} account to your local computer.\n\nStep 2. Select the '{0}' folder from\nyour local computer for the restore operation.";
		/// <summary>
		/// Title for the steps in MSG_HELP_BROWSE_LOCAL. Giving it the same folder name used as
		/// that text's {0} keeps heading and steps in agreement.
		/// </summary>
		public const string MSG_HELP_TOOLTIP_TITLE							= 	"Steps to select '{0}' folder:";
		public const string MSG_BKPSET_SAVE_SUCCESS							= 	"Backupset content saved successfully.";

		//hyperv
		public const string MSG_HYP_SEL_VM_BKP								= 	"Select the virtual machines for backup operation.";
		/// <summary>
		/// Same text as MSG_HYP_SEL_VM_REST below, held in a separate field.
		/// </summary>
		public const string MSG_HYP_SEL_VM_RST								= 	"Select the virtual machines for restore operation.";
		public const string MSG_HYP_SEL_DIR									= 	"Select the Hyper-V backup folder '{0}' for restore.";
		public const string MSG_HYP_TMP_LOC_BKP								= 	"Select a location for Hyper-V backup operation";
		public const string MSG_HYP_SEL_VM_REST								= 	"Select the virtual machines for restore operation.";
		
		/// <summary>
		/// Short descriptions for the online and local choices. The two LBL_ADV_* values after them
		/// are lower-case phrases for use inside a sentence or label.
		/// </summary>
		public const string MSG_ADV_ONLINE_BKP								= 	"Backup data to your online account.";
		public const string MSG_EXCH_CLUSTER_HELP							= 	"All the databases that are available in your Exchange Cluster \nwill be displayed if you are connecting to a Exchange Server Cluster.";
		public const string MSG_ADV_LOCAL_BKP								= 	"Backup data to your local device.";
		public const string LBL_ADV_ONLINE_BKP_PATH							= 	"backup temporary path";
		public const string LBL_ADV_LOCAL_BKP_PATH							= 	"local backup path";

		// VMWARE
		public const string MSG_DISK_IMG_REFRESH							= 	"BriveDor will create a single disk image file of the \nentire drive in the selected local destination\n(fixed / external / mapped or NAS drive).\n\nThen, the same disk image file will get backed up \nto the cloud. Therefore, ensure that the selected \nlocal destination drive is equal to or greater \nthan the source drive size.";


		//help messages specific to server backup
		//Exchange server 2007/2010
		public const string EXCHANGE_MESG_VER_2007							= 	"1. Start the Exchange Management Console from Start > Programs > Microsoft Exchange Server 2007 > 'Exchange Management Console'.";
		/// <summary>
		/// The step 1 variants differ only in the version number in the menu path.
		/// </summary>
		public const string EXCHANGE_MESG_VER_2010							= 	"1. Start the Exchange Management Console from Start > Programs > Microsoft Exchange Server 2010 > 'Exchange Management Console'.";
		/// <summary>
		/// Each step is a separate constant with its number written in, so inserting a step means
		/// renumbering the texts by hand. EXCHANGE_DISPL_MESG5 also refers to steps 3 and 4 by
		/// number.
		/// </summary>
		public const string EXCHANGE_DISPL_MESG1							= 	"1. Open Exchange Control Panel and select the 'databases' in Exchange Admin Center.";
		public const string EXCHANGE_DISPL_MESG2							= 	"2. Right-click the 'Public Folder'/ 'Mailbox' database that needs to be restored and choose the 'Dismount Database' option.";
		public const string EXCHANGE_DISPL_MESG3							= 	"3. Right-click the 'Public Folder'/ 'Mailbox' database and choose the 'Properties' option.";
		/// <summary>
		/// Uses \r\n for its line break, unlike the \n\r in the panel texts further down.
		/// </summary>
		public const string EXCHANGE_DISPL_MESG4							= 	"4. Select the 'General' tab from 'Properties' and then enable the option 'This database can be overwritten by a restore'.\r\n" 
																				+ "Next, click 'Apply' followed by the 'OK' button to confirm the operation.";
		public const string EXCHANGE_DISPL_MESG4_MNTC						= 	"4. Select the 'Maintenance' tab from 'Properties' and then enable the option 'This database can be overwritten by a restore'.\r\n" 
																				+ "Next, click 'Apply' followed by the 'OK' button to confirm the operation.";
		public const string EXCHANGE_DISPL_MESG5							= 	"Note: Perform steps 3 and 4 listed above for all databases that need to be restored.";
		public const string EXCHANGE_DISPL_MESG6							= 	"Once the above mentioned steps have been performed, it is recommended that you close the 'Exchange Management Console' before initiating the restore operation.";
		/// <summary>
		/// MESG7 to MESG9 are numbered 2 to 4 as well, so they form a sequence separate from MESG2
		/// to MESG4 rather than continuing it.
		/// </summary>
		public const string EXCHANGE_DISPL_MESG7							= 	"2. Select the 'Mailbox' database from 'servers' that needs to be restored and choose the 'Dismount database' from the 'More' option.";
		public const string EXCHANGE_DISPL_MESG8							= 	"3. Double-click the Mailbox database and choose the 'maintenance' tab from 'Properties' window.";
		public const string EXCHANGE_DISPL_MESG9							= 	"4. Select the 'This database can be overwritten by a restore' option and click the 'save' button.";
		public const string EXCHANGE_DISPL_MESG10							= 	"Once the above mentioned steps have been performed, close the 'Exchange Control Panel' before initiating the restore operation.";

		/// <summary>
		/// EXCHANGE_SERVER ends in a space and MS_EXCHANGE_SERVER in ": ", so each is a prefix for
		/// something appended.
		/// </summary>
		public const string EXCH_SRV_NOT_INSTALLED							= 	"Exchange Server is not installed";
		public const string EXCHANGE_SERVER									= 	"Exchange Server ";
		public const string MS_EXCHANGE_SERVER								= 	"MS Exchange Server: ";

		//Exchange brick level
		public const string EXCHBRICK_BKP_LOC								= 	"Brick-Level Mailbox local backup location";
		public const string EXCHBRICK_SEL_MAILBOX_BKP						= 	"Select the mailbox(es) for the Exchange Brick Level Mailbox backup";
		public const string EXCHBRICK_SEL_MAILBOX_RST						= 	"Select the mailbox for the Exchange Brick Level Mailbox restore";

		//hyper v help text messages
		public const string HYPERV_NOT_INSTALLLED							= 	"Hyper-V server is not installed on your computer.";
		public const string HYPERV_SEL_BKP_DIR								= 	"Select the Hyper-V backup folder '{0}'";

		/// <summary>
		/// Built from concatenated literals; the "*" line is a note under the question shown in the
		/// same dialog.
		/// </summary>
		public const string HYPERV_MSG_VM									= 	"If a virtual machine with the same name already exists, then that machine will be un-registered and deleted. Do you want to continue?\n\n"
																				+ "* Power-off the virtual machine before continuing the restore\n" +
	 																				"   operation.";
		
		public const string HYPERV_RESTORE									= 	"Hyper-V Restore";
		public const string HYPERV_RST_FINISH								= 	"Restore completed, please connect Virtial Hard Disks from below location(s) using Hyper-V manager";

		//oracle help text messages
		public const string ORACLE_MSG_1									= 	"If the Oracle server database service is running on a remote computer, then map the folder/drive from the remote server and place the '{0}' backup folder at the original backup location.";
		/// <summary>
		/// Both help texts quote the backup folder name as {0}; ORACLE_SEL_BKP_DIR takes the same
		/// value.
		/// </summary>
		public const string ORACLE_MSG_2									= 	"To perform the Oracle restore operation, place the '{0}' backup folder to the original backup location.";
		public const string ORACLE_SEL_BKP_DIR								= 	"Select the Oracle Backup folder '{0}'";

		//sqlrefresh
		public const string SQL_REFRESH										= 	"Refresh SQL Server instances";
		public const string BKPSET_SIZE_MORE								= 	"The backup set size is more than available free space in drive.";

		//System State
		public const string SYS_STATE_BKP_DIR								= 	"Select the System State backup folder '{0}'";
        /// <summary>
        /// {0} is the backup set name, shown in quotes; the text ends with a period, and the
        /// component list comes after it.
        /// </summary>
        public const string SYS_STATE_MSG                                   =   "Following components will be restored, provided they are available in the '{0}' backup set.";

		//open error log
		public const string OPEN_ERR_LOG									= 	"Unable to open the error log file.";

		//backupsql
		public const string SQL_PNL_MSG1									= 	"Backup / restore without interrupting database services.";
		/// <summary>
		/// "\n\r" is the reverse of the usual Windows "\r\n"; the panel texts keep this order, so a
		/// new line added to them should follow it to look the same.
		/// </summary>
		public const string SQL_PNL_MSG2									= 	"Supports full and transaction log style backup using \n\rSQL Server API technology.";

		/// <summary>
		/// Follows the two-line pattern of the SQL panel above, with \n\r breaks.
		/// </summary>
		public const string EXCH_PNL_MSG1									= 	"Backup / restore the Mailbox / Public Folder Stores \n\r(Storage Groups / Databases).";
		public const string EXCH_PNL_MSG2									= 	"Supports Exchange Server disaster recovery.";

		public const string SHPT_PNL_MSG1									= 	"Backup entire sites or a specific site.";
		public const string SHPT_PNL_MSG2									= 	"Restore site collections, individual sites, documents, \n\rlists, contacts etc.";

		public const string BRICK_PNL_MSG1									= 	"Backup / restore individual Mailboxes without \n\rinterrupting the running MS Exchange Server services.";
		public const string BRICK_PNL_MSG2									= 	"Perform granular recovery.";

		public const string ORACLE_PNL_MSG1									= 	"Backup Oracle Server databases without \n\rinterrupting Oracle Server services.";
		public const string ORACLE_PNL_MSG2									= 	"Supports complete and incomplete recovery.";

		/// <summary>
		/// Three lines with two \n\r breaks; this panel has a single text rather than a numbered
		/// pair.
		/// </summary>
		public const string SYS_PNL_MSG										= 	"Backup critical System State components like \n\rboot file, COM+ CLASS registration database, \n\rregistry, active directory, system volume etc.";
		
		public const string HYPERV_PNL_MSG1									= 	"Backup / restore Hyper-V environments of any size.";
		public const string HYPERV_PNL_MSG2									= 	"Recover entire Hyper-V virtual machines (VMs) or \n\rindividual files and application items.";
		
		public const string VMWARE_PNL_MSG1									= 	"Backup / restore ESXi virtual machine of any size.";
		public const string VMWARE_PNL_MSG2									= 	"Recover VMware virtual machines(VMs).";
        /// <summary>
        /// Same text as MSG_VMW_SEL_VM_LIST and MSG_HYP_SEL_VM_BKP, each in a separate field.
        /// </summary>
        public const string MSG_VM_SEL_VM_LIST                              =   "Select the virtual machines for backup operation.";
        public const string MAPDRIVE_PNL_MSG1								= 	"Backup network drive data.";

		public const string LBL_VMWARE_ONLINE_BKP_PATH                      =   "VMware backup temporary path";
		public const string LBL_VMWARE_LOCAL_BKP_PATH                       =   "VMware local backup path";
        public const string LBL_VMWARE_SEL_VDDK_ZIP_FILE                    =   "Select VDDK zip file";
        public const string MSG_VMW_SEL_TMP_PATH                            =   "Select a location for VMware Server backup operation.";
		public const string MSG_VMW_SEL_VM_LIST                             =   "Select the virtual machines for backup operation.";
		/// <summary>
		/// {0} is the folder name, shown in quotes.
		/// </summary>
		public const string VMWARE_SEL_BKP_DIR                              =   "Browse and Select the VMware backup folder '{0}' for restore operation";

		// disk image
		public const string DISKIMG_PNL_MSG1								=   "Create backup of an entire drive, such that it can be easily\nrecovered for moving to new system or after hardware crash.";
		/// <summary>
		/// The disk image panel texts use plain \n, not the \n\r of the other panels.
		/// </summary>
		public const string DISKIMG_PNL_MSG2								=   "Disk Image represents the content just the way it appears on\noriginal drive, including both data and structure information.";
		public const string DISKIMG_SEL_BKP_DIR								=	"Select the Disk Image (.img) file from BriveDorDiskImage folder.";
		public const string DISKIMG_TMPLOC_BKP								=   "Select the location for creating Disk Image";
		public const string DISKIMG_SEL_DRV_BKP								= 	"Select the drive for Disk Image backup.";
		/// <summary>
		/// {0} is the bare drive letter, since the text adds ":" and the brackets; "D" gives
		/// "(D:)". DISKIMG_SAME_SRC_RST and DISKIMG_RST_LESS_SIZE use the same form.
		/// </summary>
		public const string DISKIMG_SAME_SRC_BKP							=	"Disk Image backup location should be different from the drive ({0}:) selected for backup.";
		public const string DISKIMG_SAME_SRC_RST							=	"Disk Image restore location should be different from the drive ({0}:) selected for restore.";
		public const string DISKIMG_DRIVE_LIST_LBL_SRC						=	"Select the drive you wish to create Disk Image";
		public const string DISKIMG_DRIVE_LIST_LBL_DST						=	"Select a location for restoring Disk Image";
		public const string DISKIMG_LBL_BKP_TITLE							=	"Disk Image Backup";
		public const string DISKIMG_LBL_RST_TITLE							=	"Disk Image Restore";
		public const string DISKIMG_CON_EXT_DRV								=	"Connect an external drive and click Refresh";
		/// <summary>
		/// Four placeholders: {0} free space, {1} target drive, {2} space needed, {3} source drive.
		/// Example: ("20 GB", "E:", "40 GB", "C:").
		/// </summary>
		public const string DISKIMG_DISKSPACE								=	"Unable to create Disk Image. \n\n" +
																				"Reason: Available disk space ({0}) on selected drive ({1}) is lesser than the space required ({2}) for creating Disk Image of ({3}) drive.";
        /// <summary>
        /// The UNC form adds a bracketed network hint; otherwise the argument order is the same as
        /// DISKIMG_DISKSPACE.
        /// </summary>
        public const string DISKIMG_DISKSPACE_UNC                           =   "Unable to create Disk Image. \n\n" +
                                                                                "Reason: Available disk space ({0}) on selected drive ({1}) [ensure network is connected] is lesser than the space required ({2}) for creating Disk Image of ({3}) drive.";

        //VMWare
        public const string DISKIMG_DISKSPACE_HDD                           =   "Unable to create Disk Image. Reason: Available disk space ({0}) on selected drive ({1}) is lesser than the space required ({2}) for creating Disk Image of ({3}) disk(s)."; 
        /// <summary>
        /// Same argument order as DISKIMG_DISKSPACE, but {3} is followed by "disk(s)" rather than
        /// "drive". Both HDD forms are a single line with no hard newline.
        /// </summary>
        public const string DISKIMG_DISKSPACE_HDD_UNC                       =   "Unable to create Disk Image. Reason: Available disk space ({0}) on selected drive ({1}) [ensure network is connected] is lesser than the space required ({2}) for creating Disk Image of ({3}) disk(s).";

        public const string DISKIMG_BKP_CANCEL_CNF							= 	"Are you sure, you want to cancel Disk Image backup?";
		public const string DISKIMG_BKP_CANCEL								= 	"The diskimage backup operation has been cancelled.";
		public const string DISKIMG_RST_CANCEL								=	"The diskimage restore operation has been cancelled.";
		/// <summary>
		/// Two arguments; ("backup", "App") gives "Unable to proceed backup: Reason App backup
		/// engine is stopped".
		/// </summary>
		public const string DISKIMG_SERVICE_STOP							=	"Unable to proceed {0}: Reason {1} backup engine is stopped";
		public const string DISKIMG_BKP_SUCCESS								= 	"Disk Image backup is complete.";
        /// <summary>
        /// {0} is the bare drive letter, since the text supplies the ":" itself; passing "E:" would
        /// show "E::".
        /// </summary>
        public const string DISKIMG_BKP_DEST_FAT32                          =   "Disk image destination drive ({0}:) is of FAT32 format, so it can backup only up to 4 GB data. Change the drive format and try again.";
        /// <summary>
        /// Same drive-letter form as DISKIMG_BKP_DEST_FAT32; "E" gives "(E:)".
        /// </summary>
        public const string VMWARE_BKP_DEST_FAT32                           =   "VMware backup destination drive ({0}:) is of FAT32 format, so it can backup only up to 4 GB data. Change the drive format and try again.";
		public const string DISKIMG_BKP_TERMINATE							=	"Disk Image Backup has been abruptly terminated.";
		public const string DISKIMG_RST_TERMINATE							=	"Disk Image Restore has been abruptly terminated.";
		public const string DISKIMG_RST_SUCCESS								= 	"Disk Image restore is complete.";
		public const string DISKIMG_RST_SEL_IMG								= 	"Select the Disk Image (.img) file you wish to restore.";
		public const string DISKIMG_SEL_DST_DRIVE							= 	"Select a location for restoring Disk Image.";
		public const string DISKIMG_OS_DRIVE_SEL							=	"Disk Image cannot be restored to a drive on which the Operating System is running. Select a different restore location.";
		public const string DISKIMG_RST_LESS_SIZE							=	"Unable to restore Disk Image due to insufficient disk space on selected drive ({0}:).";
		/// <summary>
		/// {0} is the bare letter, and the text ends with a space after the question mark.
		/// </summary>
		public const string DISKIMG_RST_CNF									= 	"Restoring Disk Image will overwrite the existing content of the selected drive ({0}:). Do you wish to continue? ";
		
		public const string DISKIMG_NO_DRIVE_ID								=	"Error while fetching Drive GUID.";
		/// <summary>
		/// {0} has no ":" after it, unlike the drive texts above, so the caller passes the drive as
		/// it is to appear, such as "E:".
		/// </summary>
		public const string DISKIMG_SEL_DRIVE_NOT_READY						=	"Selected drive {0} is not ready.";
		public const string DISKIMG_DRIVE_NOT_READY							=	"Drive is not ready.";

		public const string DISKIMG_SRC_DEST_DRIVE_FS_NOT_SAME				=	"Unable to continue the operation. File system type of source and destination drives must be same.";
		/// <summary>
		/// The escaped quotes show the drive in double quotes. {0} is the bare letter, so "E" shows
		/// as E: inside the quotes.
		/// </summary>
		public const string DISKIMG_SRC_DEST_DRIVE_FAT_NTFS1				=	"File system type of destination location is not supported. You may try again by changing the destination location from \"{0}:\" drive to any other drive of your choice.";
		public const string DISKIMG_SRC_DEST_PERM_ERROR						=	"Unable to continue the operation. Ensure that you have write access permission for the destination location";
		public const string DISKIMG_FILE_NOTFOUND							=	"Disk Image (.img) file not found.";
		public const string DISKIMG_OTHER_PROFILE                           =	"Disk Image Backup / Restore is underway for one of your system profiles. Are you sure, you want to stop the ongoing operation?";

        /// <summary>
        /// {0} is the image file name, shown in quotes; the text is a yes/no question.
        /// </summary>
        public const string DISKIMG_INVALID_IMG_FILE                        =   "Selected Image file '{0}' seems to be an invalid file with incomplete Image data. Do you want to continue with the restore operation?";

		//help panel for advanced backup
		public const string SQLSERVER_BKP_RST								=	"SQL Server backup / restore";
		/// <summary>
		/// Headings for the help panel, one per advanced backup type; none takes an argument.
		/// </summary>
		public const string EXCHANGE_BKP_RST								=	"Exchange Server backup / restore";
		public const string ORACLE_SERVER_BKP_RST							=	"Oracle Server backup / restore";
		public const string EXCH_BRICK_BKP_RST								=	"Exchange Brick Level backup / restore";
		public const string SYS_STATE_BKP_RST								=	"System state backup / restore";
		public const string SHAREPOINT_BKP_RST								=	"SharePoint backup / restore";
		public const string VMWARE_BKP_RST                                  =	"VMware backup / restore";
		/// <summary>
		/// Ends in ": " so the error detail follows.
		/// </summary>
		public const string MSG_DISK_IMG_RESTORE_ERR						=	"Error while restoring disk image: ";

		//Right click - View  on file/folder
        public const string MSG_EVS_PROPERTY1                               = 	"Folder size: {0}File Count: {1}Date Modified: '{2}'";
        /// <summary>
        /// Neither property text has a space or newline between its parts, so any break comes from
        /// the arguments. For example, string.Format(MSG_EVS_PROPERTY2, "12 KB\n", "x") puts "Date
        /// Modified" on its own line.
        /// </summary>
        public const string MSG_EVS_PROPERTY2                               = 	"File size: {0}Date Modified: '{1}'";

		//Msg: backup/restore is in progress
		public const string MSG_ONLINE_BKP_PROGRESS_ERR						=	"Online backup is in progress. Try later.";
		public const string MSG_ONLINE_RST_PROGRESS_ERR						=	"Online restore is in progress. Try later.";
		public const string MSG_DSK_IMG_PROGRESS_ERR						=	"Disk Image backup / restore is in progress. Try later.";
        
        //Service Stop message
        public const string MSG_SERVICE_STOP_ERR                            =   "Warning:  {0} service has been stopped. The application will not function properly, until the service is restarted.";
        public const string MSG_INSTALLED_VER                               =   "The latest version of  {0} has been installed on your computer.";

		//Delete record
		public const string MSG_DELETE_RECORD_CONFIRM						=   "Would you like to delete the selected record?";
		public const string DISKIMAGE_HEADER = "Create / Restore Disk Image";

		#region Splunk
		/// <summary>
		/// Wi-Fi device connection texts. MSG_WIFI_INVALID_CREDENTIALS and
		/// MSG_WIFI_NETWORK_AUTH_FAILED are two separate credential messages.
		/// </summary>
		public const string MSG_WIFI_NOT_A_STORAGE							=	"Not a storage device, or unreachable path.";
		public const string MSG_WIFI_INVALID_CREDENTIALS					=	"Invalid username or password.";
		public const string MSG_WIFI_AUTH_PROG								=	"Wi-Fi device authentication is underway...";
		public const string MSG_WIFI_MAP_PROG								=	"Map/Mounting Wi-Fi device...";
		public const string MSG_WIFI_EMPTY_USERNAME							=	"Username cannot be empty.";
		public const string MSG_WIFI_CANNOT_ACCESS							=	"Not able to access Wi-Fi storage device.";
		public const string MSG_WIFI_CONNECT_ERROR							=	"Error while connecting to device. Reconnect your Wi-Fi device and try again.";
		public const string MSG_WIFI_CANNOT_ACCESS_SHARE					=	"Not able to access shared folder.";
		public const string MSG_WIFI_TEMP_PATH								=	"Select Wifi backup temp location";
		public const string MSG_WIFI_SCH_IN_PROG							=	"Wi-Fi Scheduled job is in progress. Would you like to stop it and start an Interactive backup?";

		/// <summary>
		/// Four forms of "You cannot ... {0}. Reason:", one for each combination of select or
		/// backup with Wi-Fi device or drive. Each takes the target name as {0}, without quotes.
		/// </summary>
		public const string MSG_SELECT_WIFI_NOT_CONNECTED					=	"You cannot select {0}. Reason: Wi-Fi device is not connected.";
		public const string MSG_SELECT_DRIVE_NOT_CONNECTED					=	"You cannot select {0}. Reason: Drive is not connected.";
		public const string MSG_BACKUP_WIFI_NOT_CONNECTED					=	"You cannot backup to {0}. Reason: Wi-Fi device is not connected.";
		public const string MSG_BACKUP_DRIVE_NOT_CONNECTED					=	"You cannot backup to {0}. Reason: Drive is not connected.";
		
		public const string MSG_WIFI_NETWORK_AUTH_FAILED					=	"Authentication failed.";
		#endregion

		//Auto update frequency
		public const string CMB_AUTOUPDATE_FREQ_DAY							=	"{0} day";
		/// <summary>
		/// Kept apart from CMB_AUTOUPDATE_FREQ_DAY so a count of 1 reads "1 day" and larger counts
		/// read "N days"; the caller picks by count.
		/// </summary>
		public const string CMB_AUTOUPDATE_FREQ_DAYS						=	"{0} days";
		/// <summary>
		/// An entry with no count, listed with the day forms above, so no formatting is needed.
		/// </summary>
		public const string CMB_AUTOUPDATE_FREQ_NEVER						=	"Never";

		//Auto update
		public const string LBLMESSAGE_UPD									= 	"A newer version of the {0} application is available. It's time for you to update it!";
		public const string MSG_UPDATE_DOWNLOAD_FAILED						= 	"Failed to download.";

        //Sync refreshing messages
        public const string SYNC_LV_COL_NAME                                =   "Name";
        /// <summary>
        /// Same text as TT_SYNC_IN_PROGRESS, held in a separate field.
        /// </summary>
        public const string SYNC_IN_PROGRESS                                =   "Sync in Progress";
        public const string PAUSED                                          =   "Paused";

        //Advanced Backup Components Missing
        public const string MSG_ADV_COMP_MISSING                                =   "Component '{0}' is missing.";
        
        //Server backup-in progress message
        public const string MSG_ADV_SYS_STATE_BKPPROG							=   "System state local backup is in progress...";
        /// <summary>
        /// Progress captions, one per server backup type, each ending in "...".
        /// </summary>
        public const string MSG_ADV_SQL_BKPPROG                                 =   "SQL Server local backup is in progress...";
        public const string MSG_ADV_HYPERV_BKPPROG                              =   "Hyper-V local backup is in progress...";
        public const string MSG_ADV_ORACLE_BKPPROG								=   "Oracle local backup is in progress...";
		public const string MSG_ADV_EXCHANGE_BKPPROG                            =   "Exchange Server local backup is in progress...";
        public const string MSG_ADV_VMWARE_BKPPROG                              =   "VMware Server local backup is in progress...";
        public const string MSG_ADV_OFFICE365_BKPPROG                           =   "Office 365 local backup is in progress...";
        public const string MSG_ADV_EXCH_BRICK_BKPPROG                          =   "Exchange Brick Level local backup is in progress...";
		public const string MSG_ADV_SHAREPOINT_BKPPROG							=   "SharePoint local backup is in progress...";
        public const string SERVER_BKP_ENC_MSG                                  =   "Would you like to encrypt the local backup data?";

        public const string MNU_VIEWPROGRESS_1 = "Show Progress";
        public const string MSG_NEXT_SCH_EVENT = "Next Scheduled Event";
        public const string MSG_DELETING = "Deleting...";
        /// <summary>
        /// Two arguments in order, used then total; ("1 GB", "5 GB") gives "Used space for Sync: 1
        /// GB out of 5 GB".
        /// </summary>
        public const string MSG_SYNC_USED_SPACE = "Used space for Sync: {0} out of {1}";
        public const string LBLMESSAGE_SER = "Message";
        /// <summary>
        /// The escaped quotes show the folder path in double quotes.
        /// </summary>
        public const string MSG_WRITE_ACCESS_PER_ERROR = "Write access permission to the folder \"{0}\" is denied.";

        //Adopt PC

        public const string MSG_CONTACT = "Contact";
        /// <summary>
        /// Fragments with no spacing or punctuation of their own, so the caller supplies both when
        /// joining them.
        /// </summary>
        public const string MSG_RE_ACTIVATE = "re-activate";

        public const string MSG_SYNC_FOLDER_CONFIG = "Your Sync folder is configured to: {0}";
        public const string MSG_CALC_FOLDER_SIZE = "Calculating Folder Size";
        public const string MSG_DELETING_FROM_TRASH = "Deleting From Trash...";
        public const string MSG_TOO_MANY_SIGNIN_ATTEMPTS = "Too many sign in attempts. Please try later.";

        public const string TPSUMMARY_LV = "Summary";

        #region Messages from re-index
        public const string MSG_FOLDER_MISSING = "Folder missing";
        public const string MSG_FILE_MISSING = "File missing";
        #endregion

        #region Messages for failed login responses
        /// <summary>
        /// These login failure texts vary in capitalisation and grammar. Wherever one is compared
        /// with a returned message, its exact spelling and case decide whether it matches.
        /// </summary>
        public const string MSG_EVS_LOGIN_ERR_USER_NOT_FOUND = "Username or password not found";
        public const string MSG_EVS_LOGIN_ERR_USER_NOT_EXIST = "username doesn't exist";
        public const string MSG_EVS_LOGIN_ERR_PSWD_NOT_MATCH = "password do not match";
        public const string MSG_EVS_LOGIN_ERR_PSWDS_NOT_MATCH = "passwords do not match";
        public const string MSG_EVS_LOGIN_ERR_INVALID_USR = "invalid username";
        public const string MSG_EVS_LOGIN_ERR_INVALID_PWD = "invalid value passed for password";
        public const string MSG_EVS_LOGIN_ERR_USER_PSD_MISMATCH = "Username or password mismatch";
        public const string MSG_EVS_LOGIN_ERR_USER_PSD_SHORT = "password too short";
        public const string MSG_EVS_LOGIN_ERR_USER_RESET_PWD = "ElmeRa users to reset their password";
        #endregion

        #region Msgs to cancel operations on EVS
        /// <summary>
        /// Two yes/no prompts that differ only in the operation continued after the local backup is
        /// cancelled: online or diskimage.
        /// </summary>
        public const string MSG_BKP_LOCAL_BKP_CANCEL											= 	"Local backup is in progress. Would you like to cancel the local backup and continue online backup?";
        public const string MSG_BKP_LOCAL_BKP_CANCEL_FOR_DISK = "Local backup is in progress. Would you like to cancel the local backup and continue diskimage backup?";
        public const string MSG_LOCALBKPUNDERWAY												= 	"Unable to proceed as the local backup operation is underway. Try later.";
        public const string DISKIMG_ONLINE_BKP_CANCEL           								= 	"Disk Image backup is in progress. Would you like to cancel the Disk Image backup and continue online backup?";
        public const string DISKIMG_LOCAL_BKP_CANCEL											= 	"Disk Image backup is in progress. Would you like to cancel the Disk Image backup and continue local backup?";
		/// <summary>
		/// Status captions ending in "...".
		/// </summary>
		public const string DISKIMG_BKPUNDERWAY													= 	"DiskImage Backup is underway...";
		public const string DISKIMG_RESTUNDERWAY												= 	"DiskImage Restore is underway...";
        public const string LOCAL_BKP_UNDERWAY                                                  =   "Local Backup is underway...";

        //Sync status
        public const string MSG_SYNC_INITIALIZING = "Initializing...";
        /// <summary>
        /// Two arguments; (12, "3.4 MB") gives "Syncing Up 12 files (3.4 MB)". MSG_SYNC_SYNCDOWN
        /// takes the same pair.
        /// </summary>
        public const string MSG_SYNC_SYNCUP = "Syncing Up {0} files ({1})";
        public const string MSG_SYNC_PROCESSING = "Processing...";
        public const string MSG_SYNC_SYNCUP_INITIALIZING = "Sync up initializing...";
        public const string MSG_SYNC_RETRYING = "Retrying...";
        public const string MSG_SYNC_SYNCDOWN_FAIL = "File(s) failed to sync down because of permission issues";
        /// <summary>
        /// {0} is the file name, shown in escaped double quotes, and {1} is the folder label.
        /// </summary>
        public const string MSG_SYNC_FILE_ADDED = "\"{0}\" has been added your to {1} folder (Click to view)";
        /// <summary>
        /// Count forms with no singular variant; MSG_SYNC_FILE_ADDED is the one-file text that
        /// names the file.
        /// </summary>
        public const string MSG_SYNC_FILES_ADDED = "{0} Files have been added to your Sync folder.";
        public const string MSG_SYNC_FILE_UPDATE_TO_LATEST = "\"{0}\" has been updated to its latest version (Click to view)";
        public const string MSG_SYNC_SYNCDOWN = "Syncing Down {0} files ({1})";
        public const string MSG_SYNC_FILES_ARE_UPTODATE = "All files up to date";
        public const string MSG_SYNC_FILE_REMOVED = "\"{0}\" has been removed from your Sync folder";
        public const string MSG_SYNC_FILES_REMOVED = "{0} files have been removed from your Sync folder";
        /// <summary>
        /// Two arguments, the old name and then the new one, each shown in double quotes;
        /// MSG_SYNC_FILE_MOVED takes the old and new path the same way.
        /// </summary>
        public const string MSG_SYNC_FILE_RENAMED = "\"{0}\" has been renamed to \"{1}\"";
        public const string MSG_SYNC_FILES_UPDATED = "{0} items have been updated in your Sync folder";
        public const string MSG_SYNC_FILE_MOVED = "\"{0}\" has been moved to \"{1}\"";
        public const string MSG_SYNC_DELETING_FILES = "Deleting file(s)...";
        public const string MSG_SYNC_RENAMING_FILES = "Renaming file(s)...";
        public const string MSG_SYNC_CREATING_FOLDER= "Creating Folder...";
        public const string MSG_SYNC_MOVING_FILES = "Moving file(s)...";
        public const string MSG_SYNC_APPLYING_SEL_SYNC = "Applying Selective Sync changes...";
        public const string MSG_SYNC_QUOTA_EXCEEDED = "Your quota has exceeded. Upgrade account.";
        public const string MSG_SYNC_PWD_CHANGED = "Your password has been changed. Re-login to the application to resume backup and sync operations";
        public const string MSG_SYNC_LOW_DISK_SPACE = "Low disk space. Clear some data on drive to continue sync";
        public const string MSG_SYNC_ACCT_UNDER_MAINTENANCE = "Your Account is under maintenance. Please try after some time.";
        public const string MSG_SYNC_ACCOUNT_CANCELLED = "This BriveDor account has been cancelled";
        public const string MSG_SYNC_CANNOT_LOCATE_FOLDER = "BriveDor cannot locate the Sync folder. Enable Sync again to resume file sync operations.";
        public const string MSG_SYNC_PC_NOT_LINKED = "This computer is no longer linked to Sync.";
        /// <summary>
        /// Plural forms; the matching singular forms below are picked by the caller when the value
        /// is 1.
        /// </summary>
        public const string MSG_SYNC_DAYS_LEFT = "{0} days left";
        public const string MSG_SYNC_HOURS_LEFT = "{0} hours left";
        public const string MSG_SYNC_MINS_LEFT = "{0} mins left";
        public const string MSG_SYNC_SECS_LEFT = "{0} secs left";
        /// <summary>
        /// Singular forms: a value of 1 gives "1 day left" here, while 3 with MSG_SYNC_DAYS_LEFT
        /// gives "3 days left".
        /// </summary>
        public const string MSG_SYNC_DAY_LEFT = "{0} day left";
        public const string MSG_SYNC_HOUR_LEFT = "{0} hour left";
        public const string MSG_SYNC_MIN_LEFT = "{0} min left";
        public const string MSG_SYNC_SEC_LEFT = "{0} sec left";

        public const string MSG_LOG_SIZE = "Size";
        /// <summary>
        /// These MSG_LOG_* labels end in ":" with no trailing space, except MSG_LOG_START_TIME, so
        /// a value appended to the others needs its own leading space.
        /// </summary>
        public const string MSG_LOG_TOT_RETRY_ATTEMPTS = "Total retry attempts :";
        public const string MSG_LOG_START_TIME = "Start Time: ";
        public const string MSG_LOG_END_TIME = "End Time:";
        public const string MSG_LOG_FILES_CONSIDERED_FOR_BKP = "Files considered for backup:";
        public const string MSG_LOG_FILES_ALREADY_PRESENT_IN_ACCT = "Files already present in your account:";
        public const string MSG_LOG_FILES_ALREADY_PRESENT_IN_DEVICE = "Files already present in your device:";
        public const string MSG_LOG_FILES_BKDUP_NOW = "Files backed up now:";
        public const string MSG_LOG_FILES_FAILED_TO_BKP = "Files failed to backup:";
        public const string MSG_LOG_FILES_CONSIDERED_FOR_REST = "Files considered for restore:";
        public const string MSG_LOG_FILES_ALREADY_PRESENT_IN_REST_LOC = "Files already present in the restore location:";
        public const string MSG_LOG_FILES_REST_NOW = "Files restored now:";
        public const string MSG_LOG_FILES_FAILED_TO_REST = "Files failed to restore:";
        /// <summary>
        /// {0} is the operation word; both sentences are fixed, so the text is complete after
        /// formatting.
        /// </summary>
        public const string MSG_LOG_OP_ABORT_DUE_TO_SCHTIME = "Unable to continue the {0} operation. Reason : Operation aborted due to scheduled backup start time.";
        public const string MSG_LOG_SERVICE_STOPPED = "backup engine has been stopped";
        public const string MSG_LOG_FILES_EXCLUDED = "Some of the files / folders you have chosen may have been excluded from backup. This means that the backup of these particular files / folders will not take place. View the list of excluded files / folders from the Settings tab.\n";
        /// <summary>
        /// The escaped quotes show the error name in double quotes.
        /// </summary>
        public const string MSG_LOG_FAILED_VER_UPDATE_RETAINED_ERR = "Note: Backup of one or more files has failed due to \"failed verification -- update retained\" error. This indicates that copies of these files are not present in your account.";
        public const string MSG_LOG_OP_ABORT_DUE_TO_SCH_CUTOFF = "Operation aborted due to scheduled backup cut-off time :";
        public const string MSG_LOG_FAILED_TO_CONTINUE = "Failed to continue the operation.";
        /// <summary>
        /// {0} is the operation word. MSG_LOG_OP_CANCEL_BY_USER starts with "Reason :" and can
        /// follow it.
        /// </summary>
        public const string MSG_LOG_OP_UNABLE_TO_CONTINUE = "Unable to continue the {0} operation.";
        public const string MSG_LOG_OP_CANCEL_BY_USER = "Reason : Operation cancelled by the user.";
        public const string MSG_LOG_OP_CANCELLED_BY_USER = "Operation cancelled by the user.";
        public const string MSG_LOG_ACT_CANCELLED_CONTACT = "account has been cancelled.Contact {0} support to re-activate your account.";
        public const string MSG_LOG_ACT_UNDER_MAINT = "account is under maintenance.";
        public const string MSG_LOG_EACT_EXPIRED = "account has expired.";
        public const string MSG_LOG_UNABLE_TO_CONTINUE_SCH_BKP = "Unable to continue the scheduled {0}. Reason: You have disabled the scheduled job(s).";
        public const string MSG_LOG_NO_FILES_TO = "There are no files to";
        public const string MSG_LOG_QUOTA_EXCEEDED = "Reason : Quota exceeded.";
        /// <summary>
        /// Equals "Possible reasons: " + MSG_SCH_LOGIN_FAILED_GENERIC_MSG, held here as one
        /// literal.
        /// </summary>
        public const string MSG_LOG_BKP_FAILURE_REASONS = "Possible reasons: 1. Ensure that you do not have an intermittent Internet connection. 2. Check if you have granted the necessary privileges on local firewall settings for it to run correctly.";
        public const string MSG_LOG_ENC_VER_FAILED = "Reason : encryption verification failed";
        public const string MSG_LOG_PRIVATE_ENC_KEY_MIN_LEN = "private encryption key should have minimum 4 characters";
        public const string MSG_LOG_ACT_CANCELLED = "account has been cancelled";
        public const string MSG_LOG_USERNAME_PASSWORD_MISMATCH = "Reason : username or password mismatch";
        public const string MSG_LOG_OUTPUT_FILE_PARSING_ERR = "Output file parsing error.";
        public const string MSG_LOG_EFAILED_TO_CREATE_VOL = "Unable to perform the Open file Backup. Reason : Failed to create the volume.";
        public const string MSG_LOG_DEV_NOT_CONNECTED = "Device is not connected.";
        public const string MSG_LOG_UNABLE_TO_VERIFY_DEV_CON = "Unable to verify device connection.";
        public const string MSG_LOG_BKP_UNEXP_ERR = "Some files / folders could not be backed up due to an unexpected error.";
        public const string MSG_LOG_REST_UNEXP_ERR = "Some files / folders could not be restored due to an unexpected error.";
        public const string MSG_LOG_REST_PARTIAL_SUCC = "Note: Success* denotes 'mostly success' or 'majority of files are successfully restored";
        public const string MSG_LOG_BKP_PARTIAL_SUCC = "Note: Success* denotes 'mostly success' or 'majority of files are successfully backed up";
        public const string MSG_LOG_COMMAND_COMPATABILITY = "[Unable to proceed. Reason : Command compatibility issue with syntax error.]";
        /// <summary>
        /// Bracketed reason markers. This one and MSG_LOG_COMMAND_COMPATABILITY write "Reason :"
        /// with a space, so a search for "[Reason:" misses them while finding the others.
        /// </summary>
        public const string MSG_LOG_NO_FILE_DIR = "[Reason : No such file or directory]";
        public const string MSG_LOG_PATH_NOT_FOUND = "[Reason: Path not found]";
        public const string MSG_LOG_PER_DENIED = "[Reason: permission denied]";
        public const string MSG_LOG_FILE_PATH_TOO_LONG = "[Reason: File path too long]";
        public const string MSG_LOG_QUOTA_EXCEEDED_UPGRADE = "[Reason: Quota exceeded. For further backups, upgrade your account]";
        public const string MSG_LOG_FILE_READ_ERR = "[Reason: Read error, file possibly open for access]";
        public const string MSG_LOG_NO_FREE_SPACE_ON_DEV = "[Reason: Not enough free space on device]";
        public const string MSG_LOG_DEV_NOT_CONNECTED_REASON = "[Reason: Device is not connected]";
        public const string MSG_LOG_INVALID_SUP_FILES = "[Reason: Invalid supported files]";
        public const string MSG_LOG_SUP_FILES_MISSING = "[Reason: Supported files are missing]";
        public const string MSG_LOG_DEL_FAILED_INVALID_PATH = "[Reason: Deleteion failed due to invalid file path]";
        public const string MSG_LOG_RETR_DETAILS_FAILED = "[Reason: Failed to retrieve the details]";
        public const string MSG_LOG_FILE_PATH_ENC_FAILED = "[Reason: File path encryption has failed]";
        public const string MSG_LOG_DEC_FAILED = "[Reason: Decryption has failed]";
        public const string MSG_LOG_OPEN_DATA_FILE_ERR = "[Reason: Failed to open data file]";
        public const string MSG_LOG_FILE_WRITE_FAILED = "[Reason: File write failed]";
        /// <summary>
        /// The fallback marker, in the same bracketed form.
        /// </summary>
        public const string MSG_LOG_REASON_UNKNOWN = "[Reason: Unknown]";

        /// <summary>
        /// The number in each name is an operation type code; the gaps (2, 10, 11, and others) are
        /// codes with no label here, which presumably fall back to MSG_LOG_OPTYPE_OTHERS.
        /// </summary>
        public const string MSG_LOG_OPTYPE_1 = "Backup";
        public const string MSG_LOG_OPTYPE_3 = "Restore";
        public const string MSG_LOG_OPTYPE_4 = "Search";
        public const string MSG_LOG_OPTYPE_5 = "Delete";
        public const string MSG_LOG_OPTYPE_6 = "Rename";
        public const string MSG_LOG_OPTYPE_7 = "Continuous Data Protection";
        public const string MSG_LOG_OPTYPE_8 = "Archive Cleanup";
        public const string MSG_LOG_OPTYPE_9 = "Put Back";
        public const string MSG_LOG_OPTYPE_12 = "Sync-up";
        public const string MSG_LOG_OPTYPE_13 = "Sync-dn";
        public const string MSG_LOG_OPTYPE_16 = "Local Backup";
        public const string MSG_LOG_OPTYPE_18 = "Local Restore";
        public const string MSG_LOG_OPTYPE_20 = "Local Delete";
        public const string MSG_LOG_OPTYPE_26 = "DiskImage Backup";
        public const string MSG_LOG_OPTYPE_27 = "DiskImage Restore";
        public const string MSG_LOG_OPTYPE_28 = "VMware Restore";
        public const string MSG_LOG_OPTYPE_OTHERS = "Others";

        /// <summary>
        /// Status words for the log. The "Success*" in the MSG_LOG_*_PARTIAL_SUCC notes refers to a
        /// marked form of MSG_LOG_STATUS_SUCCESS.
        /// </summary>
        public const string MSG_LOG_STATUS_FAILURE = "Failure";
        public const string MSG_LOG_STATUS_SUCCESS = "Success";
        public const string MSG_LOG_STATUS_CANCELLED = "Cancelled";
        public const string MSG_LOG_STATUS_UNKNOWN = "Unknown";

        //Language change message box
        public const string MSG_RESTART_APP = "You are changing the application language to '{0}'. The {1} application will restart automatically to apply the changes. Do you want to proceed?";

        //Example
        public const string MSG_EXAMPLE = "Example";

        //View Logs
        public const string MSG_VIEW_LOGS = "View Logs";
        //of
        public const string MSG_OUT_OF = " out of ";
        public const string MSG_DISKIMG_RESTORE = "Restore Disk Image Data";
        public const string MSG_DISKIMG_BACKUP = "Backup Disk Image Data";
        //Exclude View
        public const string MSG_SELECT_EXCLUDE_FOLDERS = "Select folder to exclude from backup";
        public const string MSG_SELECT_EXCLUDE_FILES = "Select files to exclude from backup";
        /// <summary>
        /// Two counts; (5, 20) gives "Moved 5 files out of 20".
        /// </summary>
        public const string MSG_SYNC_COPY_PROGRESS = "Moved {0} files out of {1}";
        public const string MSG_ONLINE_ACCOUNT = "Online Account";
        
        //Local Device
        public const string MSG_LOCAL_DEVICE = "Local Device";
        public const string MSG_RST_WRITE_PER_DENIED = "Write permission is denied for the selected 'Restore location'. Change the location and try again.";
        public const string MSG_DSKIMAGE_BKP = "DiskImage Backup";

        //Notifications
        public const string MSG_DESCRIPTION = "Description:";
        /// <summary>
        /// The three steps in the middle equal MSG_SERVICE_RESTART_STEPS. This form adds the
        /// heading and the closing link line, and {0} appears once, as the service name.
        /// </summary>
        public const string MSG_SERVICE_STOP_HELP = "Steps to restart:\n\n1. Open the Service Control Manager (SCM) \n2. Locate '{0}' in SCM \n3. Right-click and choose 'Start'\n\nClick here to open the Service Control Manager (SCM)";
        public const string MSG_SERVICE_RESTART_STEPS = "1. Open the Service Control Manager (SCM) \n2. Locate '{0}' in SCM \n3. Right-click and choose 'Start'";
        public const string MSG_KNOW_MORE = "Know More";
        public const string MSG_REASON = "Reason";
        public const string MSG_POWER_INSUFFICIENT                                      =   "Insufficient power";
        
        public const string TT_MSG_LOCAL_BACKUPNOW = "Start local backup immediately";

        
        public const string MSG_SETTINGS                                =   "Backup Settings";
        public const string MSG_BKP_LOCATION                            =   "Backup location on your local drive";
        /// <summary>
        /// Same text as LBLBACKUPLOCATION; {0} is the product name before "account".
        /// </summary>
        public const string MSG_BKP_LOCATION_ONLINE                     =   "Backup location on your {0} account";
        public const string MAINUI_LOCALTV_COLUMN_SELECTEDFILESFORBKP   =   "Files selected for Backup";
        
        //Drive missing error message
        public const string MSG_DRIVE_MISSING = "Drive is missing";

        // Select only for dmp for restore
        public const string MSG_SELECT_DMP_ONLY = "Only '.dmp' files can be selected for SQL restore";

        //Backup Control
        public const string MSG_SPACEUSED_BKPCTRL   = "Total space used by local backup";
        public const string MSG_LOCAL_BKP_PROGRESS  = "Local backup progress";
        public const string MSG_ONLINE_BKP_PROGRESS = "Backup progress";

        //Web Management
        public const string MSG_MNUWEBMANAGEMENT_DISABLE        = "Disable Web Access";
        public const string MSG_MNUWEBMANAGEMENT_ENABLE         = "Enable Web Access";
        public const string MSG_INVALID_EMAIL_ADDRESS           = "Please enter valid email address";

        //settings and preferences
        public const string MNUWEBMANAGEMENT                    = "Remote Manage";
        public const string LBLBACKUPLOCATION                   = "Backup location on your {0} account";
        public const string MSG_CHANGES_SAVED                   = "Changes saved successfully";
        public const string MNUSETTINGS                         = "Settings";

        /// <summary>
        /// {0} is the product name, as in LBLBACKUPLOCATION.
        /// </summary>
        public const string RDBONLINEBACKUP                     = "Backup files to my {0} account";
        
        //Backup Share
        public const string LBLBKPSETNAME                       = "Backupset Name";
        
        /// <summary>
        /// A .NET custom date format: month-day-year with a 24-hour clock, for example 03-07-2024
        /// 14:05:09. Values written and parsed with it must use the same pattern, and culture still
        /// affects the ":" separator unless the invariant culture is used.
        /// </summary>
        public const string DB_DATE_FORMAT                      = "MM-dd-yyyy HH:mm:ss";
        /// <summary>
        /// Command-line argument block, one option per line: {0} file list path, {1} output, {2}
        /// error file, {3} server root. The option names must match what the receiving tool
        /// accepts.
        /// </summary>
        public const string DEDUP_CHECK_CHECKSUM_CMD            = "--create-chk\n--no-checksum\n--no-stat\n--files-from=\"{0}\"\n--o=\"{1}\"\n--e=\"{2}\"\n--server-root={3}";

        /// <summary>
        /// Prefixes followed by an identifier to form set names; MSG_BKPS_DEFAULT_SETS suggests
        /// names with these prefixes are kept for the default sets.
        /// </summary>
        public const string DEFAULT_BKPSET_PREFIX = "Default BackupSet_";
        /// <summary>
        /// Contains no space, unlike DEFAULT_BKPSET_PREFIX; LOCAL_BKPSET_PREFIX + "1" gives
        /// "LocalBackupSet_1".
        /// </summary>
        public const string LOCAL_BKPSET_PREFIX = "LocalBackupSet_";

        /// <summary>
        /// Status words with a trailing space, so an item name or count follows directly.
        /// </summary>
        public const string ENUM_STATUS_SCANNING            = "Scanning ";
        public const string ENUM_STATUS_DELETING            = "Deleting ";
        public const string ENUM_STATUS_SYNCHRNOIZING       = "Synchronizing files ";
        public const string ENUM_STATUS_CHANGING_BACKUPSET = "Cleaning up ";

        /// <summary>
        /// Names of the file, elements and attributes in the local database paths XML; reading and
        /// writing must use the same names.
        /// </summary>
        public const string LOCAL_DB_PATHS_FILENAME = "dbpaths.xml";
        /// <summary>
        /// XML element and attribute names are case-sensitive, so these lower-case values have to
        /// be used with the same case when reading and writing.
        /// </summary>
        public const string LOCAL_DB_PATH_INFO_ATTRIB = "dbpathinfo";
        public const string LOCAL_DB_PATH_INFO_SERVERROOT = "serverroot";
        public const string LOCAL_DB_PATH_INFO_DEVICEID = "deviceid";
        public const string LOCAL_DB_PATH_INFO_NICKNAME = "nickname";
        public const string LOCAL_DB_PATH_INFO_DBPATH = "dbpath";
        public const string LOCAL_DB_PATHS_ROOT = "dbpaths";

        public const string MSG_EVS_LOGIN_ERR_USER_PWD_RESET_NOTE = "Note: Your scheduled backup will work only if you login again with the new password.";

        /// <summary>
        /// Same text as the reason in MSG_UNABLE_PERFORM_BKPOP_REASON_OP_DEVICEID_NOT_FOUND. It is
        /// lower case with no period, so it fits after a "Reason" prefix.
        /// </summary>
        public const string EVS_ERR_DEVICEID_NOT_FOUND = "failed to get the device information";

        public const string PVT_KEY_VERIFICATION_FAILED = "Private key verification failed";

        public const string EVS_ERR_DEVICEID_INVALID = "invalid device id";

        /// <summary>
        /// Explains the two choices; MSG_INVALID_DEVICE_ADOPTION ends with the same instruction.
        /// </summary>
        public const string MSG_LOGIN_ADOPTION = "One or more computers backup has been configured with this user. You can either adopt an existing location or create a new location.";

        #region KeyWords for Bandwidth and autopause
        /// <summary>
        /// Keys for settings storage, not display text; renaming one makes values stored under the
        /// old key stop being found.
        /// </summary>
        public const string SETTINGS_AUTO_BKP_INTERVAL = "AUTO_BKP_INTERVAL";
        /// <summary>
        /// The companion key of SETTINGS_AUTO_BKP_INTERVAL; both are upper case with underscores,
        /// unlike the display texts.
        /// </summary>
        public const string SETTINGS_AUTO_BKP_ENABLED = "AUTO_BKP_ENABLED";
        //To know More link popup
        public const string MSG_EVS_LOGIN_ERR_USER_PWD_RESET = "Login is denied. As a security measure, we are requesting you to reset your account password and try again.";
        /// <summary>
        /// Hard newlines set the popup's line width, and the text holds two spaces after the dash
        /// in "operation -  which".
        /// </summary>
        public const string CDP_KNOWMORE_MSG = "The Continuous Data Protection feature backs up files and\nfolders in frequent intervals, on detecting changes in the files. It is\nnot a replacement for the schedule backup operation -  which\nbacks up all the files in your Backup set and takes place even if\nyou have enabled Continuous Data Protection.\n\nContinuous Data Protection will be skipped if immediate or\nscheduled backup is running and resume once the ongoing backup job is complete.";
        /// <summary>
        /// Ends in a space so a unit word follows the formatted number;
        /// string.Format(MSG_AUTO_BKP_START, 5) + MSG_AUTO_BKP_START_MINUTES gives "Your Backup
        /// will start within 5 minutes".
        /// </summary>
        public const string MSG_AUTO_BKP_START = "Your Backup will start within {0} ";
        public const string MSG_AUTO_BKP_START_MINUTES = "minutes";
        public const string MSG_AUTO_BKP_START_SECONDS = "seconds";
        #endregion
        // Adopt PC
        public const string ADOPTPC_HELP = "Help";

        public const string MSG_INVALID_DEVICE_ADOPTION = "This computer has been adopted from another location. To proceed adopt an existing location or create a new location.";

        //Disk Image For HDD
        public const string DISKIMAGE_PROGRESS_TEXT = "Disk Image local {0} backup for drive {1} is in progress ...";
        /// <summary>
        /// Three arguments: {0} goes between "local" and "backup", {1} is the source drive and {2}
        /// the destination. DISKIMAGE_PROGRESS_TEXT is the two-argument form without a destination.
        /// </summary>
        public const string DISKIMAGE_PROGRESS_TEXT_DEST = "Disk Image local {0} backup for drive {1} to {2} is in progress ...";
        /// <summary>
        /// The drive form and the free form of the restore progress text; the first adds "Drive"
        /// before {0}.
        /// </summary>
        public const string DISKIMAGE_RESTORE_PROGRESS_TEXT = "Disk Image Restore to Drive {0} is in progress ...";
        public const string DISKIMAGE_RESTORE_HDD_PROGRESS_TEXT = "Disk Image Restore to {0} is in progress ...";
        public const string DISKIMAGE_MBR_STATUS = "MBR/GPT Partition backup of drive failed. MBR/GPT Partition is required for restoring Operating System drive on dissimilar hardware[different computer].";
        /// <summary>
        /// Three restore failures in the same "Restore operation has failed. Reason:" shape; none
        /// takes an argument.
        /// </summary>
        public const string MSG_RESTORE_DISK_CLEAN_FAILED = "Restore operation has failed. Reason: Disk could not be formatted. Try to format the disk and attach to proceed.";
        public const string MSG_RESTORE_BOOTFILES_COPY_FAILED = "Restore operation has failed. Reason: Copying boot files to partition failed.";
        public const string MSG_RESTORE_MBRGPT_RESTORE_FAILED = "Restore operation has failed. Reason: Restoring MBR/GPT file to partition failed.";

        // MAPPED DRIVE network error code
        public const string MSG_MAPPED_DRIVE_AUTHENTICATION_FAILED = "The network connection could not be found. \n Please enter valid Username or Password.";
        /// <summary>
        /// Gives the reason on a second line. MSG_MAPPED_DRIVE_MULTIPLE_CONNECTIONS also breaks the
        /// line before its instruction.
        /// </summary>
        public const string MSG_MAPPED_DRIVE_ACCESS_DENIED = "The network connection could not be accessed. \nReason: Access Denied.";
        public const string MSG_MAPPED_DRIVE_LOGIN_FAILED = "A specified logon session does not exist. It may already have been terminated.";
        public const string MSG_MAPPED_DRIVE_MULTIPLE_CONNECTIONS = "Multiple connections to a server or shared resource by the same user are not allowed. \nDisconnect all previous connections to the server or shared resource and try again.";

        //Sytemstate and ACL Backup
        public const string MSG_SYSTEMBACKUP_TRACE = "\n\n----------Entire Machine Backup Trace--------------";
        /// <summary>
        /// Uses the same two-newline heading style as the other trace headings and differs from the
        /// previous heading only by the word ACL.
        /// </summary>
        public const string MSG_SYSTEMBACKUPACL_TRACE = "\n\n----------Entire Machine Backup ACL Trace--------------";
        #endregion
	#endregion

	}
}
