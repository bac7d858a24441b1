/*
 * Coordinates backup and restore runs with the local database work that file enumeration feeds. A
 * single process-wide instance tracks each running Backup in a dictionary keyed by user, profile
 * and operation type. StartBackupRestore registers its Backup there, runs it, removes it, and
 * calls itself again when RestartBackup flagged the object during the run. The constructor
 * attaches handlers to FileEnumHandler, CDPEnumerator and OperationStatus events, so found files,
 * statistics and status changes turn into database requests or TCP messages. Most other methods
 * build a DB request object, hand it to ManageDBWrapper's queue, and trace any exception instead
 * of throwing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using GarviNix.AppResource;
using GarviNix.BackupRestore;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.LDB;
using GarviNix.MFTEnumeration;
using GarviNix.Checksum;
using GarviNix.Utility.CDP;
using GarviNix.Logging;
using GarviNix.BackupPendingNotification;
using GarviNix.Deduplication.Indexing;

namespace GarviNix.TCP
{
    /// <summary>
    /// Reached only through Instance, because the constructor is private, so the event
    /// subscriptions it makes happen once per process.
    /// </summary>
    public class ServerOperationsManager
    {
        /// <summary>
        /// Stays null until the first read of Instance, which builds the object under SyncLock.
        /// </summary>
        private static ServerOperationsManager instance = null;
        /// <summary>
        /// Guards only the creation of the instance; the dictionaries below are not locked by it.
        /// </summary>
        private static readonly object SyncLock = new object();
        /// <summary>
        /// Holds the Command elements from the most recent GetBackupData call; GetXmlValue reads
        /// from it, so any parse must assign it before the fields are read.
        /// </summary>
        XmlNodeList parentNode;
        Utility.Util _objUtil;
        /// <summary>
        /// Static and public; StartBackupRestore clears it in every finally block and sets it only
        /// just before it reruns a flagged backup.
        /// </summary>
        public static bool IsBackupRestarted = false;
        /// <summary>
        /// Filled from the resource dictionary in the constructor; StartBackupRestore combines them
        /// to reach the ini file whose abort reason and error message it clears before a restart.
        /// </summary>
        string IBCOMMON = string.Empty, IBWINIDRIVEINI = string.Empty, IBWINSERVERINI = string.Empty, ELMERAIDRIVE = string.Empty;

        /// <summary>
        /// Dictionary containing running backup objects, with
        /// Tuple of (username, profilename, operation) as its key
        ///</summary>
        Dictionary<Tuple<string, string, string>, GarviNix.BackupRestore.Backup> backupObjects;
        /// <summary>
        /// Keyed by backup set name; IsDeleteRunning treats a name with no entry as not running.
        /// </summary>
        Dictionary<string, bool> deleteRunningInfo;

        private ServerOperationsManager()
        {
            // Every database and trace helper in this class goes through this Util, which is built
            // from the local path and the application start-up folder.
            _objUtil = new Utility.Util(Utility.Util.GetLocalPath(), Application.StartupPath);
            //Subscribe the file enumeration events
            SubscribeBackupSetEnumEvents();

            // Created after the event subscriptions; none of the subscribed handlers read these
            // two dictionaries.
            deleteRunningInfo = new Dictionary<string, bool>();
            //Dictionary for keeping track of running backup objects by username/profilename/operation combination
            backupObjects = new Dictionary<Tuple<string, string, string>, BackupRestore.Backup>();
            // Looked up once here so that the restart path in StartBackupRestore does not query
            // the resource dictionary on each run.
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
        }

        /// <summary>
        /// Add to backup objects dictionary
        ///</summary>
        public void AddBackupObject(string userName, string profileName, string backupsetName, string optype, Backup objBackup)
        {
            try
            {
                // Tuple equality compares the three strings exactly, with case, so callers that
                // want a match must pass the operation type in the same case that was stored.
                Tuple<string, string, string> objectKey = new Tuple<string, string, string>(userName, profileName, optype);

                // An existing entry for the same user, profile and operation is replaced, so the
                // Add below cannot fail on a duplicate key.
                if (backupObjects.ContainsKey(objectKey))
                    backupObjects.Remove(objectKey);

                // Any operation type that begins with "backup", in any case, also clears the
                // pending-backup notification for the named set; restores leave it in place.
                if (optype.StartsWith("backup", StringComparison.InvariantCultureIgnoreCase))
                {
                    PendingNotificationManagement._Instance.RemoveNotification(backupsetName, true);
                }

                backupObjects.Add(objectKey, objBackup);
            }
            catch (Exception ex)
            {
                // Failures are only traced, so a caller cannot tell whether the object was
                // registered.
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Remove from backup objects dictionary
        ///</summary>
        public void RemoveBackupObject(string userName, string profileName, string optype, string backupSetName)
        {
            try
            {
                // The backup set name does not form part of the key, so removal depends only on
                // user, profile and operation type.
                Tuple<string, string, string> objectKey = new Tuple<string, string, string>(userName, profileName, optype);

                if (backupObjects.ContainsKey(objectKey))
                    backupObjects.Remove(objectKey);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Return true if backup is running for the user/profile
        ///</summary>
        public bool IsBackupRunning(string userName, string profileName, string optype)
        {
            // Bug 31482 - modified optype string to pass 'backup' always as other operations can be run during backup
            Tuple<string, string, string> objectKey = new Tuple<string, string, string>(userName, profileName, "backup");
            // Because the key always uses "backup", any optype passed in gives the same answer;
            // StartBackupRestore relies on this to refuse a second CDP run while a backup is
            // registered.
            return backupObjects.ContainsKey(objectKey);
        }

        public static ServerOperationsManager Instance
        {
            get
            {
                try
                {
                    // Double-checked locking: the unlocked test skips the lock once the instance
                    // exists, and the second test inside the lock stops two threads that both saw
                    // null from each building one.
                    if (instance == null)
                        lock (SyncLock)
                        {
                            if (instance == null)
                                instance = new ServerOperationsManager();
                        }
                    return instance;
                }
                catch
                {
                    // If the constructor throws, this returns whatever is stored, which is null on
                    // a first failed attempt.
                    return instance;
                }
            }
        }

        public void StopBackup(string username, string profileName, string opType)
        {
            Backup objBackup;
            // The operation type is lower-cased to match the keys that StartBackupRestore stores;
            // a key that is not found is ignored without error.
            if (backupObjects.TryGetValue(new Tuple<string, string, string>(username, profileName, opType.ToLowerInvariant()), out objBackup))
                objBackup.StopBackup();
        }

        /// <summary>
        /// Stops every backup and restore that this manager tracks.
        /// </summary>
        public void StopBackups()
        {
            // Iterates over a list copy, so changes to the dictionary while backups are stopping
            // do not invalidate the loop, and the try inside lets one failing stop leave the
            // others running their stops.
            foreach (Backup objBackup in backupObjects.Values.ToList())
            {
                try
                {
                    objBackup.StopBackup();
                }
                catch (Exception ex)
                {
                    _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
                }
            }
        }

        public bool IsBackupRestoreRunning()
        {
            // True while any entry exists, whether it is a backup or a restore.
            return backupObjects.Count > 0;
        }

        public void RestartBackup(string username, string profileName, string opType)
        {
            try
            {
                // Lower-casing matches the key form used by StartBackupRestore, for example
                // "Backup" becomes "backup".
                opType = opType.ToLowerInvariant();
                Tuple<string, string, string> objectKey = new Tuple<string, string, string>(username, profileName, opType);
                if (backupObjects.ContainsKey(objectKey))
                {
                    Backup objBackup = backupObjects[objectKey];
                    // Only sets a flag; nothing restarts here. StartBackupRestore reads the flag
                    // in its finally block after DoBackup returns and then reruns the whole
                    // operation.
                    objBackup.RestartBackup = true;
                }
            }
            catch(Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Module to backup or restore data
        /// </summary>
        /// <param name="structParam">parameter to be used for backup/restore</param>
        /// <param name="sEVSErrors">On error from EVS command</param>
        /// <param name="clientid">id of the aua client that has sent the backup/restore request</param>
        /// <param name="procid">id of the process with work request has to be done</param>
        /// <returns>true if backup/restore process is done else false</returns>
        public bool StartBackupRestore(GarviNix.Utility.GlobalType.StructParams structParam, ref string sEVSErrors, string clientid, int procid, out string sessionfile)
        {
            // Stays false unless DoBackup completes and reports success, so an exception or an
            // early CDP return both yield false.
            bool status_bkp = false;
            GarviNix.BackupRestore.Backup obj;
            // A new Backup is created for each call, including each recursive restart, so the
            // restart flag always refers to the run that just ended.
            obj = new BackupRestore.Backup();
            // Lower-cased once and used for every dictionary key in this method, matching
            // StopBackup and RestartBackup.
            string opType = structParam.sOpType.ToLowerInvariant();
            sessionfile = string.Empty;
            // Tracks whether this call owns the dictionary entry; the finally block removes the
            // entry only when this call added it.
            bool isBackupAlreadyRunning = false;
            bool isCDPBackupAlreadyRunning = false;
            try
            {
                bool isDefaultBackupSet = true;
                // Names starting with "Default BackupSet_" are taken as default sets without a
                // lookup; any other name is resolved through GetBackupsetType.
                if(!structParam.sBksetName.StartsWith("Default BackupSet_"))
                {
                    var backupsettype = _objUtil.GetBackupsetType(structParam.sBksetName, structParam.sUsername);
                    isDefaultBackupSet = backupsettype == Utility.BackupSetType.Default;
                }

                if (isDefaultBackupSet)
                {
                    // Only default sets get this recomputed; for other sets the value parsed from
                    // the request XML is kept.
                    structParam.IsImpersonationRequired = IsImpersonationRequired(structParam.sUsername, structParam.sBksetName);
                    Tuple<string, string, string> objectKey = new Tuple<string, string, string>(structParam.sUsername, structParam.sProfileUser, opType);

                    // An entry already present for the same user, profile and operation means this
                    // call neither adds nor later removes one.
                    if (backupObjects.ContainsKey(objectKey))
                    {
                        isBackupAlreadyRunning = true;
                    }

                    // A fresh ADD enumeration with an empty change list is queued only when the
                    // server is not dedup, no run is registered, rsync is off, the user's
                    // enumeration type check passes, and OpName does not begin with "cdp".
                    if (!structParam.IsDedupServer && !isBackupAlreadyRunning && 
                        !structParam.bRsync && UtilDedup.Instance.GetEnumerationType(structParam.sUsername) &&
                        structParam.OpName.IndexOf("cdp", StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        EnqueEnumRequest(structParam.sBksetName, structParam.sUsername, structParam.sProfileUser, 
                                false, BackupSetChangeType.ADD, new List<string>());
                    }
                }

                // Copied before the CDP check so the caller receives the session file even when
                // the method returns early.
                sessionfile = structParam.sSessionFile;
                obj.RestartBackup = false;

                // 2811 - don't process next scheduled CDP backup if already one is running
                if (structParam.OpName.IndexOf("cdp", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    if (Instance.IsBackupRunning(structParam.sUsername, structParam.sProfileUser, structParam.sOpType))
                    {
                        isCDPBackupAlreadyRunning = true;
                        return status_bkp;
                    }
                }

                // Registration happens before DoBackup so that StopBackup, RestartBackup and
                // IsBackupRunning can find this run while it is in progress.
                if (!isBackupAlreadyRunning)
                    AddBackupObject(structParam.sUsername, structParam.sProfileUser, structParam.sBksetName, opType, obj);

                obj.TotBackedupSize = 0L;
                obj.ClientID = clientid;

                //bug 8870: removing the 2GB limit on local backup
                if (structParam.bIsLocalBackup && structParam.sOpType.Equals("backup", StringComparison.InvariantCultureIgnoreCase))
                {
                    _objUtil.CreateLocalDBDeviceInfo(structParam.sUsername, false);
                }

                // Blocks until the backup or restore ends; a RestartBackup call arriving meanwhile
                // sets obj.RestartBackup, which the finally block checks.
                status_bkp = obj.DoBackup(structParam, ref sEVSErrors, 0L);
            }
            catch (Exception ex)
            {
                // The exception is traced and not rethrown, so the method still returns the
                // current status, false unless DoBackup had already succeeded.
                _objUtil.Write_Trace(string.Format("Error in StartBackupRestore() : {0}", ex));
            }
            finally
            {
                // Removing before a restart lets the recursive call below register its own new
                // Backup under the same key.
                if (!isBackupAlreadyRunning && !isCDPBackupAlreadyRunning)
                    RemoveBackupObject(structParam.sUsername, structParam.sProfileUser, opType, structParam.sBksetName);

                // Cleared on every pass, so after a nested restart returns, the flag holds the
                // value that the nested call left.
                IsBackupRestarted = false;
                //bug 21174 - Scheduled backup is not getting triggered automatically after Manual Backup is cancelled if using proxy.
                if (obj.RestartBackup)
                {
                    IsBackupRestarted = true;
                    sEVSErrors = string.Empty;
                    _objUtil.WriteintoUTF8file(structParam.sAppDataPath, structParam.sCLUCloseFile, "0", true);
                    // OpName "backup", in any case, clears ABORT_REASON_backup; any other OpName
                    // clears ABORT_REASON_sch.
                    _objUtil.WriteUserProfile(structParam.sAppDataPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, structParam.OpName.ToLowerInvariant() == "backup" ? "ABORT_REASON_backup" : "ABORT_REASON_sch", string.Empty);
                    _objUtil.WriteUserProfile(structParam.sAppDataPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ErrMsg", string.Empty);
                    Utility.Util.CreateTimeStampFile(ref structParam.sSessionFile);
                    // The recursive run replaces both the status and the session file that the
                    // caller receives, and its own finally block performs its cleanup and, if
                    // flagged again, another restart.
                    status_bkp = StartBackupRestore(structParam, ref sEVSErrors, clientid, procid, out sessionfile);
                }

                _objUtil.Write_Trace("Backup completed now deleting mounted drives : ");

                //Delete net used mappings and log File deletion
                if (structParam.IsNetUseSuccessfull)
                {
                    string errCode = string.Empty;
                    if (_objUtil.CheckNetUse_Delete(structParam.UncMappedDrive, ref errCode, structParam.UncMappedDrive))
                    {
                        _objUtil.Write_Trace("CheckNetUse_Delete Successfully Executed");
                    }
                    else
                    {
                        _objUtil.Write_Trace("Error from CheckNetUse_Delete : " + errCode);
                    }
                }

                string cdpBackuppath = structParam.sAppDataPath + "IBCOMMON\\" + structParam.sUsername + "\\LDBNEW\\" + structParam.sProfileUser + "\\" + structParam.sUsername + "_CDPTemp.ibds";

                // Because && binds tighter than ||, this reads as: operation type starts with
                // "backup" and (the set is a default set, or the user is a dedup server user and
                // OpName starts with "cdp").
                if (structParam.sOpType.StartsWith("backup", StringComparison.InvariantCultureIgnoreCase) &&
                    ((_objUtil.GetBackupsetType(structParam.sBksetName, structParam.sUsername) == Utility.BackupSetType.Default) || UtilDedup.Instance.IsDedupServerUser(structParam.sUsername)
                    && structParam.OpName.IndexOf("cdp", StringComparison.InvariantCultureIgnoreCase) == 0))
                {
                    // The merge is queued only when the CDP temp file exists, the user is a dedup
                    // server user, no restart happened, the set is not being enumerated, and this
                    // call was not a refused CDP run.
                    if (File.Exists(cdpBackuppath) && UtilDedup.Instance.IsDedupServerUser(structParam.sUsername) && !IsBackupRestarted  &&!FileEnumHandler.Instance.IsEnumInProgress(structParam.sBksetName) && !isCDPBackupAlreadyRunning)
                    {
                        string bkpsetName = structParam.sBksetName;
                        if (structParam.OpName.IndexOf("cdp", StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            // A CDP run merges into the profile's default set, for example
                            // "Default BackupSet_p1", rather than into the name it was started
                            // with.
                            bkpsetName = "Default BackupSet_" + structParam.sProfileUser;
                        }
                        Instance.CDPTempMergeRequest(structParam.sUsername, structParam.sProfileUser, bkpsetName);
                    }
                }
            }

            return status_bkp;
        }


        /// <summary>
        /// Method to check wether impersonation required or not, for the 
        /// currently running backupset
        /// </summary>
        /// <param name="userName">BriveDor username</param>
        /// <param name="backupsetName">Name of the currently running backupset</param>
        /// <returns>Impersonation required status</returns>
        private bool IsImpersonationRequired(string userName, string backupsetName)
        {
            // Stays false for every other set type and when the type lookup throws.
            bool bIsImpersonationRequired = false;
            try
            {
                var bkpsetType = _objUtil.GetBackupsetType(backupsetName, userName);

                // Mapped online drives and local backups both need impersonation; every other set
                // type does not.
                if (bkpsetType == BackupSetType.MappedDriveOnline)
                {
                    bIsImpersonationRequired = true;
                }
                else if (bkpsetType == BackupSetType.LocalBackup)
                {
                    bIsImpersonationRequired = true;
                }
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace("Error in ServerOperationsManager.IsImpersonationRequired()" + ex);
            }
            return bIsImpersonationRequired;
        }

        /// <summary>
        /// Method to request merging of cdp temp file to main DB
        /// </summary>
        /// <param name="userName">BriveDor username</param>
        /// <param name="profileName">Profile name of the user</param>
        /// <param name="backupSetName">Name of the backupset</param>
        public void CDPTempMergeRequest(string userName, string profileName, string backupSetName)
        {
            try
            {
                // The backup set name is resolved to its ID through BackupSetManager, and the
                // merge runs later on the ManageDBWrapper queue rather than on this thread.
                DBCDPMerge backupCDPTempMerge = new DBCDPMerge(userName, profileName, DedupUtility.DBOpType.CDP_TEMP_MERGE,
                    BackupSetManager.Instance.GetBkpsetID(backupSetName), false, backupSetName);
                backupCDPTempMerge.NotificationType = DedupUtility.ChangeNotificationType.CDP;
                ManageDBWrapper.Instance.EnqueueRequest(backupCDPTempMerge);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }


        /// <summary>
        /// Subscribe to file enumerator events
        /// </summary>
        private void SubscribeBackupSetEnumEvents()
        {
            try
            {
                // FileFound and CDPEnumerator's EFTFileFound share one handler, so ordinary and
                // CDP file hits both go through the same insert path.
                FileEnumHandler.Instance.FileFound += this.Instance_FileFound;
                CDPEnumerator.Instance.EFTFileFound += this.Instance_FileFound;
                FileEnumHandler.Instance.FileStatisticsReported += new FileEnumHandler.FileStatisticsDelegate(Instance_FileStatisticsReported);
                FileEnumHandler.Instance.BackupSetEnumerationStatusChanged += new FileEnumHandler.BackupSetEnumStatusChanged(Instance_BackupSetEnumerationStatusChanged);
                FileEnumHandler.Instance.DatabaseDeleteRequested += new FileEnumHandler.DatabaseDeleteRequestHandler(Instance_DatabaseDeleteRequested);
                FileEnumHandler.Instance.DatabaseRenameRequested += new FileEnumHandler.DatabaseRenameRequestHandler(Instance_DatabaseRenameRequested);
                // Status changes are pushed to the client through
                // Instance_OperationStatusPropertyChanged.
                OperationStatus.Instance.PropertyChanged += Instance_OperationStatusPropertyChanged;
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Event handler for operation status change event.
        /// Send the update to status to client
        /// </summary>
        private void Instance_OperationStatusPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // Reads the set name from the OperationStatus singleton rather than from the event
                // arguments, so it reports on whichever set that singleton currently names.
                string backupSetName = MFTEnumeration.OperationStatus.Instance.BackupSetName;
                EnumOperationType status = MFTEnumeration.OperationStatus.Instance.GetStatus(backupSetName);
                // A None status while checksum creation is still unfinished is stored and reported
                // as ChkcsumCreation instead, so the client sees the checksum work as ongoing.
                if (status == EnumOperationType.None && !ChecksumManager.Instance.IsChecksumCreationFinished(backupSetName))
                {
                    status= EnumOperationType.ChkcsumCreation;
                    OperationStatus.Instance.SetStatus(backupSetName,EnumOperationType.ChkcsumCreation);
                    _objUtil.Write_Trace("Checksum calculation going in :"+status.ToString());
                }
                // The message carries an empty string as its third argument.
                TCPIP.Instance.SendMessage(new BackupSetEnumOperationStatusMessage(backupSetName,
                    status, string.Empty));
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Method to check whether checksum creation is finished for the given backup set.
        /// </summary>
        /// <param name="backupsetName">Name of the backup set</param>
        public bool IsChecksumCreationFinished(string backupsetName)
        {
            return ChecksumManager.Instance.IsChecksumCreationFinished(backupsetName);
        }

        /// <summary>
        /// Event handler to process database rename request.
        /// </summary>
        /// <param name="sender">The sender class</param>
        /// <param name="args">Rename information</param>
        public void Instance_DatabaseRenameRequested(object sender, RenameDatabaseRequestArgs args)
        {
            try
            {
                // The factory chooses the database implementation from user, profile, set and the
                // CDP flag; the rename then runs on this event's thread.
                IDatabaseOperations dbOperation = DatabaseOperationsFactory.GetInstance(args.RenameInfoObject.UserName,
                args.RenameInfoObject.ProfileName, args.RenameInfoObject.BackupsetName, args.IsCDP);
                dbOperation.Rename(args);              
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Unsubscribe from file enumerator events
        /// </summary>
        private void UnsubscribeBackupSetEnumEvents()
        {
            // Removes the handlers that the constructor attached through FileEnumHandler;
            // delegates are equal when target and method match, so the new delegate instances here
            // detach the earlier ones.
            FileEnumHandler.Instance.FileFound -= Instance_FileFound;
            FileEnumHandler.Instance.FileStatisticsReported -= new FileEnumHandler.FileStatisticsDelegate(Instance_FileStatisticsReported);
            FileEnumHandler.Instance.BackupSetEnumerationStatusChanged -= new FileEnumHandler.BackupSetEnumStatusChanged(Instance_BackupSetEnumerationStatusChanged);
            //Bug 27244 - [26/10/2013Duplicate records displayed in Backup Summary screen after rename backup set and local backup
            FileEnumHandler.Instance.DatabaseDeleteRequested -= new FileEnumHandler.DatabaseDeleteRequestHandler(Instance_DatabaseDeleteRequested);
            FileEnumHandler.Instance.DatabaseRenameRequested -= new FileEnumHandler.DatabaseRenameRequestHandler(Instance_DatabaseRenameRequested);
        }



        /// <summary>
        /// Add the file enumeration request to file enumeration backgrournd process
        /// </summary>
        /// <param name="backupSetName">Name of the backup set</param>
        /// <param name="userName">BriveDor username</param>
        /// <param name="profileName">Profile name of the user</param>
        /// <param name="isMappedDriveEnumeration">Flag to indicate whether its mapped drive/cloud or regular backup set</param>
        /// <param name="bkpSetChangeType">Indicates what type of change in backupset has happened, such as files added, removed etc.</param>
        /// <param name="listItemsChanged">List of item paths that are changed in the backup selection.</param>
        /// <param name="isCDPRequest">Specifies whether this is a request from CDP or not</param>
        /// <param name="enumRequestSource">Specifies the source of the enumeration or where it has originated</param>
        public void EnqueEnumRequest(string backupSetName, string userName, string profileName,
            bool isMappedDriveEnumeration, BackupSetChangeType bkpSetChangeType, List<string> listItemsChanged, bool isCDPRequest = false, EnumRequestSource enumRequestSource = EnumRequestSource.Others)
        {
            try
            {
                // A request is queued when the user has a device ID, or when the user is not a
                // dedup server user; dedup server users without a device ID only get a trace line.
                if (!string.IsNullOrEmpty(_objUtil.GetDeviceInfo(userName).DeviceID) || !UtilDedup.Instance.IsDedupServerUser(userName))
                {
                    FileEnumRequest fsRequest = new FileEnumRequest(backupSetName, userName, profileName,
                    isMappedDriveEnumeration, bkpSetChangeType, listItemsChanged, isCDPRequest, enumRequestSource);
                    FileEnumHandler.Instance.EnqueueRequest(fsRequest);
                }
                else
                    _objUtil.Write_Trace("[Enumeration]: Enumeration cannot happen as Device ID is not available.");
            }
            catch (Exception ex)
            {
                // The trace combines the message with the stack trace, and no exception reaches
                // the caller.
                _objUtil.Write_Trace("Exception :" + ex.ToString() + "Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Event handler for file enumeration statistics.
        /// </summary>
        private void Instance_FileStatisticsReported(BackupStatisticsEventArgs args)
        {
            try
            {
                // MainProcess statistics go out through TCPIP, BackgroundProcess statistics
                // through TCPClientWrapper; any other source is not sent.
                if (args.Source == StatisticsSource.MainProcess)
                {
                    TCPIP.Instance.SendMessage(new BackupEnumerationStats(args.TotalFileCount, args.TotalFileSize, args.IsMFTScanningProgressData, args.MFTFileFolderName, args.BackupSetName){ ProfileName = args.ProfileName });
                }
                else if (args.Source == StatisticsSource.BackgroundProcess)
                {
                    TCPClientWrapper.Instance.SendMessage(new BackupEnumerationStats(args.TotalFileCount, args.TotalFileSize,
                        args.IsMFTScanningProgressData, args.MFTFileFolderName, args.BackupSetName) { ProfileName = args.ProfileName });
                }
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Event handler to get file enumeration status.
        /// </summary>
        /// <param name="sender">The sender class</param>
        /// <param name="e">Event arguments</param>
        private void Instance_BackupSetEnumerationStatusChanged(object sender, BackupSetEnumStatusChangedArgs e)
        {
            try
            {
                // Starting an enumeration stores Scanning; when it has not started, enumStatus is
                // None on both paths of the inner check, so the stored status is None.
                EnumOperationType enumStatus = EnumOperationType.None;
                if (e.IsStarted)
                {
                    enumStatus = EnumOperationType.Scanning;
                }
                else
                {
                    if (OperationStatus.Instance.GetStatus(e.BackupSetName) != EnumOperationType.ChangingBackupset)
                    {
                        enumStatus = EnumOperationType.None;
                    }
                }

                OperationStatus.Instance.SetStatus(e.BackupSetName, enumStatus);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Inserts the data base records in the LDB
        /// </summary>
        /// <param name="args">The event args</param>
        public void UpdateDB_RequestHandler(FileFoundEventArgs args)
        {
            try
            {
                // The database object is resolved on the event's thread; only the Update call runs
                // on the new thread.
                IDatabaseOperations dbOperation =
                    DatabaseOperationsFactory.GetInstance(args.UserName, args.ProfileName,
                    args.BackupSetName, args.IsCDPRequest);

                // One new thread per request; an exception thrown inside Update occurs on that
                // thread and is not caught by the catch below.
                Thread t = new Thread(() => {
                    dbOperation.Update(args);
                });
                t.Start();
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Processes the CDP folder with file lock enumeration
        /// </summary>
        /// <param name="args">The FileFoundEventArgs</param>
        public void EnumerateCDPFolder(FileFoundEventArgs args)
        {
            try
            {
                IDatabaseOperations dbOperation =
                    DatabaseOperationsFactory.GetInstance(args.UserName, args.ProfileName,
                    args.BackupSetName, args.IsCDPRequest);

                // Enumerate runs on its own thread, so this method returns at once and the catch
                // covers only the factory lookup and the thread start.
                Thread enumerateThread = new Thread(() =>
                {
                    dbOperation.Enumerate(args);
                });
                enumerateThread.Start();
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Insert checksums into DB.
        /// </summary>
        /// <param name="args">The checksum event arguments.</param>
        public void InsertChecksums(ChecksumEvenetArgs args)
        {
            try
            {
                // The thread only builds and enqueues the insert request, so this method returns
                // without waiting for it.
                Thread checksumThread = new Thread(() =>
                {
                    InsertChecksumsIntoDB(args);
                });
                checksumThread.Start();
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Update checksum data for a file in DB.
        /// </summary>
        /// <param name="args">Checksum event args</param>
        private void InsertChecksumsIntoDB(ChecksumEvenetArgs args)
        {
            try
            {
                DedupUtility.DBOpType dbOpType = DedupUtility.DBOpType.INSERT_CHECKSUMS;
                bool isLocalBackup = false;
                // GetBackupsetType returns a nullable type here; a null or non-local type leaves
                // isLocalBackup false.
                Utility.BackupSetType? type = _objUtil.GetBackupsetType(args.BackupSetName, args.UserName);
                if (type.HasValue && type.Value == Utility.BackupSetType.LocalBackup)
                    isLocalBackup = true;

                DBInsert dbInsert = null;

                // The checksum rows from the event are passed through unchanged, and the fourth
                // argument is an empty string.
                dbInsert = new DBInsert(args.UserName, args.ProfileName, dbOpType,
                        string.Empty, isLocalBackup, args.BackupSetName, args.Rows);

                ManageDBWrapper.Instance.EnqueueRequest(dbInsert);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Inserts the data base records in the LDB
        /// </summary>
        /// <param name="args">The event args</param>
        public void Instance_FileFound(FileFoundEventArgs args)
        {
            try
            {
                IDatabaseOperations dbOperation =
                    DatabaseOperationsFactory.GetInstance(args.UserName, args.ProfileName,
                    args.BackupSetName, args.IsCDPRequest);

                // Each found-file event starts its own insert thread, and both FileFound and
                // EFTFileFound arrive here, so several inserts may run at once.
                Thread t = new Thread(() => {
                    dbOperation.Insert(args);
                });
                t.Start();
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Insert into permission denied folder DB table
        /// </summary>
        /// <param name="dirPath">Path of the directory</param>
        /// <param name="username">BriveDor username</param> 
        /// <param name="profileName">ProifleName</param> 
        /// <param name="backupSetName">Name of the backup set</param>
        /// <param name="MPCName">Name of the profile's MPC</param>
        public void Folder_PermissionDenied(string dirPath, string username,string profileName, string backupSetName,string MPCName)
        {
            try
            {

                // The request is always marked as not a local backup and carries the folder path
                // and MPC name for the permission-denied table.
                DBFolderInsert dbfolderOpacc = new DBFolderInsert(username, profileName, DedupUtility.DBOpType.PERMISSION_DENIED_FOLDER, string.Empty, false, backupSetName, dirPath, MPCName);
                ManageDBWrapper.Instance.EnqueueRequest(dbfolderOpacc);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace("Exception in Folder_PermissionDenied:" + ex.ToString());
            }
        }

        /// <summary>
        /// Updates all error and exclude codes
        /// </summary>
        /// <param name="userName">Name of the user</param>
        /// <param name="profileName">Profile of the user</param>
        /// <param name="bkpSetName">Backupset name</param>
        public void ResetAllErrorCodes(string userName, string profileName, string bkpSetName, String mpcName)
        {
            try
            {
                // Passes "0" as the fourth constructor argument, alongside the reset operation
                // type and the MPC name.
                DBResetAllErrCodes resetAllErrorCodes = new DBResetAllErrCodes(userName, profileName, DedupUtility.DBOpType.RESET_ALL_ERRCODES, "0", false, bkpSetName, mpcName);
                ManageDBWrapper.Instance.EnqueueRequest(resetAllErrorCodes);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace("Exception in ResetAllErrorCodes:" + ex.ToString());
            }
        }

        /// <summary>
        /// Event handler for Backupset delete.
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="args">The arguments specifying the deletion.</param>
        public void Instance_DatabaseDeleteRequested(object sender, DeleteDatabaseRequestArgs args)
        {
            try
            {
                IDatabaseOperations dbOperation =
                    DatabaseOperationsFactory.GetInstance(args.DeletionInfo.UserName, args.DeletionInfo.ProfileName,
                    args.DeletionInfo.BackupSetName, args.IsCDPRequest);

                
                // Deletion runs on a new thread, so the event source does not wait for it, and
                // exceptions from Delete do not reach this catch.
                Thread thread = new Thread(() =>
                {
                    dbOperation.Delete(args);
                });
               
                thread.Start();
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Method to drop the backset related db tables for a backupset.
        /// </summary>
        /// <param name="userName">BriveDor username</param>
        /// <param name="profileName">Profile name of the user</param>
        public void IBFileCleanup(string userName, string profileName)
        {
            try
            {
                // Uses the factory overload with no arguments and runs the cleanup on the calling
                // thread.
                DatabaseOperationsFactory.GetInstance().IBFileCleanup(userName, profileName);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Performs archive cleanup for the daily/weekly/monthly of given cutoff
        /// </summary>
        /// <param name="data">The delete data.</param>
        public void ClearArchiveCleanupDB(DeletionData data)
        {
            try
            {                
                // Calls MainDatabaseOperations directly instead of queueing through
                // ManageDBWrapper like most other methods here.
                MainDatabaseOperations.Instance.DeleteArchiveCleanupDB(data);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Deletes entries from checksum tables.
        /// </summary>
        /// <param name="deleteData">The delete data</param>
        public void DeleteChecksumTable(DeletionData deleteData)
        {
            try
            {
                // This local Util hides the field inside the try block only; the catch below uses
                // the field, because the local is not in scope there.
                Utility.Util _objUtil = new Utility.Util(Utility.Util.GetLocalPath(), Application.StartupPath);
                Utility.BackupSetType? type = _objUtil.GetBackupsetType(deleteData.BackupSetName, deleteData.UserName);
                bool isLocalBackup = false;
                if (type.HasValue && type.Value == Utility.BackupSetType.LocalBackup)
                    isLocalBackup = true;

                // The checksum-table deletion goes to the queue with the local-backup flag taken
                // from the set's type.
                DBDelete deleteChecksumTables = new DBDelete(deleteData.UserName, deleteData.ProfileName,
                   DedupUtility.DBOpType.DELETE_CHECKSUM_TABLE, string.Empty, isLocalBackup, deleteData.BackupSetName);
                ManageDBWrapper.Instance.EnqueueRequest(deleteChecksumTables);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Create checksum fbn tables for the backupset.
        /// </summary>
        /// <param name="backupSetName">Name of the backupset.</param>
        public void CreateChecksumTable(string backupsetname, string username, string profilename)
        {
            try
            {
                // Same shadowing as in DeleteChecksumTable: the local Util is used for the type
                // lookup and the field for tracing errors.
                Utility.Util _objUtil = new Utility.Util(Utility.Util.GetLocalPath(), Application.StartupPath);
                Utility.BackupSetType? type = _objUtil.GetBackupsetType(backupsetname, username);
                bool isLocalBackup = false;
                if (type.HasValue && type.Value == Utility.BackupSetType.LocalBackup)
                    isLocalBackup = true;

                // A generic UPDATE request with an empty path list; the CREATE_CHECKSUM_TABLE
                // update type tells it which work to do.
                DBUpdate createChecksumTable = new DBUpdate(username, profilename,
                DedupUtility.DBOpType.UPDATE, string.Empty, isLocalBackup, backupsetname, new List<string>() { }, DedupUtility.UpdateType.CREATE_CHECKSUM_TABLE);
                ManageDBWrapper.Instance.EnqueueRequest(createChecksumTable);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Method to get latest statistics of a backup set from db.
        /// </summary>
        /// <param name="backupsetName">Name of the backupset</param>
        /// <param name="userName">BriveDor username</param>
        /// <param name="profileName">Profile name of the user</param>
        public void GetLatestStatsFromDB(DBRequestStatsData data, bool isCDP = false)
        {
            try
            {
                // Statistics are refreshed only when neither an enumeration nor a DB merge is
                // running for the set; otherwise nothing is read or sent.
                if (!FileEnumHandler.Instance.IsEnumInProgress(data.BackupsetName) && !FileEnumHandler.Instance.IsDBMergeInProgress(data.BackupsetName))
                {
                    DBSelect db = new DBSelect();
                    BackupSetEnumData stats;
                    db.GetBackupSetSummary(data.ProfileName, data.UserName, data.BackupsetName, out stats);
                    FileEnumHandler.Instance.UpdateEnumDataDictionary(data.BackupsetName, stats.TotalFileCount, stats.TotalFileSize);
                    // The summary read from the DB replaces the cached counts in FileEnumHandler
                    // and in EnumerationStatistics, marked complete; for a non-CDP call the same
                    // figures are also pushed through Instance_FileStatisticsReported, where the
                    // unset Source decides which channel, if either, sends them.
                    EnumerationStatistics.Instance.UpdateTotalStatistics(data.UserName, data.BackupsetName, new Statistics()
                    {
                        Count = stats.TotalFileCount.ToString(),
                        Size = stats.TotalFileSize.ToString(),
                        IsEnumCompleted = true
                    });

                    //Given to sending current stats to ui after enum complete but prune is in progress notification.
                    if(!isCDP)
                        Instance_FileStatisticsReported(new BackupStatisticsEventArgs()
                        {
                            BackupSetName = data.BackupsetName,
                            ProfileName = data.ProfileName,
                            TotalFileCount = stats.TotalFileCount,
                            TotalFileSize = stats.TotalFileSize
                        });
                }
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Method to know whether the delete operation is running or not.
        /// </summary>
        /// <param name="backupsetname">Name of the backupset</param>
        /// <returns>true/false value</returns>
        public bool IsDeleteRunning(string backupsetname)
        {
            bool isDeleteRunning = false;
            try
            {
                // A set with no entry reports false, as does any exception.
                if (deleteRunningInfo.ContainsKey(backupsetname))
                    isDeleteRunning = deleteRunningInfo[backupsetname];
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
            return isDeleteRunning;
        }

        /// <summary>
        /// Request to update the backup status
        /// </summary>
        /// <param name="backupsetname">Name of the backup set</param>
        /// <param name="username">BriveDor user name</param>
        /// <param name="profilename">Profile name of the user</param>
        /// <param name="lstFilePaths">list of file paths</param>
        /// <param name="backupStatus">Flag to indicate whether the backup status is to be 1 or 0</param>
        public void UpdateBackupStatus(string backupsetname, string username, string profilename, List<string> lstFilePaths, string backupStatus)
        {
            try
            {
                // The list of file paths and the status string are sent as one
                // UPDATE_BACKUP_STATUS request, and the method returns without waiting for it.
                DedupUtility.DBOpType dbOpType = DedupUtility.DBOpType.UPDATE;
                Utility.BackupSetType? type = _objUtil.GetBackupsetType(backupsetname, username);
                bool isLocalBackup = false;
                if (type.HasValue && type.Value == Utility.BackupSetType.LocalBackup)
                    isLocalBackup = true;

                DBUpdate dbUpdate = new DBUpdate(username, profilename,
                dbOpType, string.Empty, isLocalBackup, backupsetname, lstFilePaths, DedupUtility.UpdateType.UPDATE_BACKUP_STATUS);
                dbUpdate.BkpStatus = backupStatus;
                ManageDBWrapper.Instance.EnqueueRequest(dbUpdate);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Like the path-list overload, but the files come from a dump file path and the request
        /// uses the dump-file update type, with true and an empty string as the two extra
        /// constructor arguments.
        /// </summary>
        public void UpdateBackupStatusByDumpFile(string backupsetname, string username, string profilename,string dumpfilePath, string backupStatus)
        {
            try
            {
                DedupUtility.DBOpType dbOpType = DedupUtility.DBOpType.UPDATE;
                Utility.BackupSetType? type = _objUtil.GetBackupsetType(backupsetname, username);
                bool isLocalBackup = false;
                if (type.HasValue && type.Value == Utility.BackupSetType.LocalBackup)
                    isLocalBackup = true;

                DBUpdate dbUpdate = new DBUpdate(username, profilename,
                dbOpType, string.Empty, isLocalBackup, backupsetname, dumpfilePath, DedupUtility.UpdateType.UPDATE_BACKUP_STATUS_BY_DUMPFILE,true,"");
                dbUpdate.BkpStatus = backupStatus;
                ManageDBWrapper.Instance.EnqueueRequest(dbUpdate);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace("Error in UpdateBackupStatusByDumpFile() : "+ex);
            }
        }

        /// <summary>
        /// Identifies files by full-path seek IDs instead of paths, through a separate update type;
        /// it does not wait for the request.
        /// </summary>
        public void UpdateBackupStatusBasedonFullPathSeekId(string backupsetname, string username, string profilename, List<string> fullPathSeekIds, string backupStatus)
        {
            try
            {
                DedupUtility.DBOpType dbOpType = DedupUtility.DBOpType.UPDATE;
                Utility.BackupSetType? type = _objUtil.GetBackupsetType(backupsetname, username);
                bool isLocalBackup = false;
                if (type.HasValue && type.Value == Utility.BackupSetType.LocalBackup)
                    isLocalBackup = true;

                DBUpdate dbUpdate = new DBUpdate(username, profilename,
                dbOpType, string.Empty, isLocalBackup, backupsetname, fullPathSeekIds, DedupUtility.UpdateType.UPDATE_BACKUP_STATUS_BASED_ON_FULLPATHSEEKID);
                dbUpdate.BkpStatus = backupStatus;
                ManageDBWrapper.Instance.EnqueueRequest(dbUpdate);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }


        /// <summary>
        /// Request to update the backup status
        /// </summary>
        /// <param name="backupsetname">Name of the backup set</param>
        /// <param name="username">BriveDor user name</param>
        /// <param name="profilename">Profile name of the user</param>
        /// <param name="lstFilePaths">list of file paths</param>
        /// <param name="backupStatus">Flag to indicate whether the backup status is to be 1 or 0</param>
        public void UpdateBackupStatus(string backupsetname, string username, string profilename, List<IndexHelper.IndexFileData> lstFilePaths, string backupStatus, bool isResetAll = false)
        {
            try
            {
                // Unlike the other status updates, this overload blocks until the queued request
                // signals completion.
                DedupUtility.DBOpType dbOpType = DedupUtility.DBOpType.UPDATE;
                DBUpdate dbUpdate = null;
                Utility.BackupSetType? type = _objUtil.GetBackupsetType(backupsetname, username);
                bool isLocalBackup = false;
                if (type.HasValue && type.Value == Utility.BackupSetType.LocalBackup)
                    isLocalBackup = true;

                // To reduce the redundant db calls, directly set backup status as 0
                // for all rows in the current backupset.
                if (isResetAll)
                {                   
                    // With isResetAll the request uses UPDATE_BACKUP_STATUS_ALL, which the
                    // existing comment describes as setting every row in the set at once; the list
                    // is still passed in.
                    dbUpdate = new DBUpdate(username, profilename,
                    dbOpType, string.Empty, isLocalBackup, backupsetname, lstFilePaths, DedupUtility.UpdateType.UPDATE_BACKUP_STATUS_ALL);
                }
                else
                {
                    dbUpdate = new DBUpdate(username, profilename,
                    dbOpType, string.Empty, isLocalBackup, backupsetname, lstFilePaths, DedupUtility.UpdateType.UPDATE_BACKUP_STATUS);
                }
                dbUpdate.BkpStatus = backupStatus;
                // A new AutoResetEvent starts unset, and WaitOne below has no timeout, so the
                // caller waits until the request's handler calls Set on it.
                dbUpdate.UpdateOperationSignal = new AutoResetEvent(false);
                ManageDBWrapper.Instance.EnqueueRequest(dbUpdate);
                dbUpdate.UpdateOperationSignal.WaitOne();
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Request for updating exclude items for ALL backupsets
        /// </summary>
        public void UpdateAllExcludedItems()
        {
            try
            {
                DedupUtility.DBOpType dbOpType = DedupUtility.DBOpType.EXCLUDE;
                //Create update job with profile of the user
                var currentProfileUsers = _objUtil.GetLoggedInProfileUsers();
                // The list is shared across all profile users, so each inner pass enqueues an
                // exclude request for every name collected so far, tagged with the current item's
                // Value and Key; with two profile users that is 2 requests, then 4.
                List<string> bkpsetsList = new List<string>();
                foreach (var item in currentProfileUsers)
                {
                    // The names are built from the profile key, for example key "p1" gives
                    // "Default BackupSet_p1" and "LocalBackupSet_p1".
                    string defaultBkpsetName = "Default BackupSet_" + item.Key;
                    string localBkpsetName = "LocalBackupSet_" + item.Key;

                    if (!bkpsetsList.Contains(defaultBkpsetName) || !bkpsetsList.Contains(localBkpsetName))
                    {
                        bkpsetsList.Add(defaultBkpsetName);
                        bkpsetsList.Add(localBkpsetName);
                        foreach (var bkpset in bkpsetsList)
                        {
                            DBExclude dbExclude = new DBExclude(item.Value, item.Key,
                            dbOpType, false, bkpset);

                            ManageDBWrapper.Instance.EnqueueRequest(dbExclude);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Method to update the db with an excluded item
        /// </summary>
        /// <param name="itemPath">Path of the excluded file</param>
        public void UpdateSingleExcludedItem(string itemPath, bool isExcluded, string backupsetName)
        {
            try
            {
                DedupUtility.DBOpType dbOpType = DedupUtility.DBOpType.EXCLUDE;
                //Create update job with profile of the user
                var currentProfileUsers = _objUtil.GetLoggedInProfileUsers();
                List<string> bkpsetsList = new List<string>();
                foreach (var item in currentProfileUsers)
                {
                    // One exclude request per logged-in profile user, each for the same backup
                    // set, path and exclude flag.
                    DBExclude dbExclude = new DBExclude(item.Value, item.Key,
                    dbOpType, false, backupsetName, itemPath, isExcluded);

                    ManageDBWrapper.Instance.EnqueueRequest(dbExclude);
                }
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Queues a checksum update read from a dump file; deletedumpfile and mpcName pass straight
        /// into the request, and the call does not wait.
        /// </summary>
        public void UpdateChecksum(string backupsetname,string username, string profilename,string dumpfilepath, string checksumId, bool deletedumpfile,string mpcName)
        {
            try
            {
                DedupUtility.DBOpType dbOpType = DedupUtility.DBOpType.UPDATE;
                var backupsettype = _objUtil.GetBackupsetType(backupsetname, username);
                bool isLocalBackup = false;
                if (backupsettype.HasValue && backupsettype.Value == BackupSetType.LocalBackup)
                    isLocalBackup = true;

                // The checksum ID is attached after construction because this constructor has no
                // parameter for it.
                DBUpdate dbUpdate = new DBUpdate(username, profilename, dbOpType, string.Empty, isLocalBackup, backupsetname, dumpfilepath, DedupUtility.UpdateType.UPDATE_CHECKSUM, deletedumpfile,mpcName);
                dbUpdate.ChecksumId = checksumId;

                ManageDBWrapper.Instance.EnqueueRequest(dbUpdate);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Builds the request with the two-argument DBUpdate constructor, which takes only profile
        /// and MPC name, with no user or set.
        /// </summary>
        public void UpdateMPCName(string profileName,string mpcName)
        {
            try
            {
                DBUpdate dbUpdate = new DBUpdate(profileName, mpcName);
                ManageDBWrapper.Instance.EnqueueRequest(dbUpdate);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }
        public void UpdateChecksumForGreaterThan4GBFiles(string backupsetname, string username, string profilename, string checksumId)
        {
            try
            {
                DedupUtility.DBOpType dbOpType = DedupUtility.DBOpType.UPDATE;
                Utility.BackupSetType? type = _objUtil.GetBackupsetType(backupsetname, username);
                bool isLocalBackup = false;
                if (type.HasValue && type.Value == Utility.BackupSetType.LocalBackup)
                    isLocalBackup = true;

                // The empty list and this update type let the request work from the checksum ID
                // instead of from file paths.
                DBUpdate dbUpdate = new DBUpdate(username, profilename,
                dbOpType, string.Empty, isLocalBackup, backupsetname, new List<string>() { }, DedupUtility.UpdateType.UPDATE_CHECKSUM_FOR_FILES_GREATERTHAN_4GB);
                dbUpdate.ChecksumId = checksumId;

                ManageDBWrapper.Instance.EnqueueRequest(dbUpdate);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Method to start Disk image backup
        /// </summary>
        /// <param name="parms">Input parameters for backup</param>
        /// <param name="username">BriveDor username</param>
        /// <param name="profilename">Profile name of the user</param>
        /// <returns>True/false depending on the success of the backup</returns>
        public bool StartDiskImageBackup(string parms, string username, string profilename)
        {
            bool status = false;
            try
            {
                // A new DiskImageBackup is made per call and is not added to backupObjects, so
                // StopBackups, StopBackup and IsBackupRestoreRunning do not see it.
                DiskImageBackup objDiskImageBackup = new DiskImageBackup();

                // Runs on the calling thread; an exception leaves the result false.
                status = objDiskImageBackup.DoBackupRestore(parms, username, profilename);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
            return status;
        }

        /// <summary>
        /// Parses backup information sent from calling applications and returns them
        /// </summary>
        /// <param name="inputstring">backup information</param>
        /// <returns>parsed backup information</returns>
        public GarviNix.Utility.GlobalType.StructParams GetBackupData(string inputstring)
        {
            GarviNix.Utility.GlobalType.StructParams root = new GarviNix.Utility.GlobalType.StructParams();

            try
            {
                XmlDocument xmlBackupDoc = new XmlDocument();
                // A malformed string throws here, before parentNode is replaced, and the caller
                // gets a default StructParams.
                xmlBackupDoc.LoadXml(inputstring);

                // Must be stored before InitialiseBckupStruct runs, because every field is read
                // through GetXmlValue from this node list.
                parentNode = xmlBackupDoc.GetElementsByTagName("Command");
                root = InitialiseBckupStruct(inputstring);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }

            return root;
        }

        /// <summary>
        /// Module that initializes the structure with backup data parameters
        /// </summary>
        /// <returns>backup structure intialized with symbol or user specific details</returns>
        private GarviNix.Utility.GlobalType.StructParams InitialiseBckupStruct(string input)
        {
            GarviNix.Utility.GlobalType.StructParams bscript = new GarviNix.Utility.GlobalType.StructParams();
            

            try
            {
                // The fields are read in this fixed order, and any exception stops the assignments
                // at that point, so the caller gets a struct filled up to the failing field and
                // default values after it.
                bscript.sUsername = this.GetXmlValue("UserName");
                bscript.sPassword = this.GetXmlValue("Password");
                bscript.sPvtKey = this.GetXmlValue("PvtKey");
                bscript.sSourcePath = this.GetXmlValue("SourcePath");
                bscript.sDestination = this.GetXmlValue("Destination");
                // Convert.ToInt32 and Convert.ToBoolean throw FormatException on the empty string
                // that GetXmlValue returns for a missing tag, which ends the initialisation here.
                bscript.nRetryCnt = Convert.ToInt32(this.GetXmlValue("RetryCount"));
                bscript.sCLUTempPath = this.GetXmlValue("CLUTempPath");
                bscript.sOpType = this.GetXmlValue("Optype");
                bscript.OpName = this.GetXmlValue("OpName");
                bscript.bProxy = Convert.ToBoolean(this.GetXmlValue("bProxy"));
                bscript.sCLUCloseFile = this.GetXmlValue("CLUCloseFile");
                bscript.sAppDataPath = this.GetXmlValue("AppDataPath");
                bscript.sExePath = this.GetXmlValue("ExePath");
                bscript.sVSSTemp = this.GetXmlValue("VSSTemp");
                bscript.sBWFile = this.GetXmlValue("BWFile");
                bscript.nAppID = Convert.ToInt32(this.GetXmlValue("AppID"));
                bscript.sPortablePath = this.GetXmlValue("PortablePath");
                bscript.sSessionFile = this.GetXmlValue("SessionFile");
                bscript.bRsync = Convert.ToBoolean(this.GetXmlValue("RSync"));
                bscript.sPortNum = this.GetXmlValue("PortNum");
                bscript.sBksetFile = this.GetXmlValue("BksetFile");
                bscript.sCuttoffTime = this.GetXmlValue("CuttoffTime");
                bscript.sRestoreVersion = this.GetXmlValue("RestoreVersion");
                // bool.Parse accepts only "True" or "False" in any case, with surrounding white
                // space allowed; an empty or other value throws and stops the remaining
                // assignments.
                bscript.bIsLocalBackup = bool.Parse(this.GetXmlValue("IsLocalBackup"));
                bscript.IsMappedDriveBackup = bool.Parse(this.GetXmlValue("IsMappedDriveBackup"));
                bscript.sProfileUser = this.GetXmlValue("ProfileUser");
                bscript.bNoMirrorTrf = Convert.ToBoolean(this.GetXmlValue("NoMirrorTrf"));
                bscript.org_loc_restore = Convert.ToBoolean(this.GetXmlValue("IsOrgLocRestore"));
                bscript.sBksetName = this.GetXmlValue("BkpSetName");
                bscript.bRsyncEncStorage = bool.Parse(this.GetXmlValue("RSyncEncStorage"));
                bscript.deviceId = this.GetXmlValue("deviceId");
                bscript.isTrashRestore = bool.Parse(this.GetXmlValue("isTrashRestore"));
                bscript.IsSnapshotRestore = bool.Parse(this.GetXmlValue("IsSnapshotRestore"));
                //Dedup
                bscript.IsDedupServer = bool.Parse(this.GetXmlValue("IsDedupServer"));
                bscript.IsDedupUser = bool.Parse(this.GetXmlValue("IsDedupUser"));
                bscript.DeviceName = this.GetXmlValue("DeviceName");
                bscript.StartDate = this.GetXmlValue("SnapshotStartDate");
                bscript.EndDate = this.GetXmlValue("SnapshotEndDate");

                bscript.IsImpersonationRequired = bool.Parse(this.GetXmlValue("IsImpersonationRequired"));
                bscript.bMultiEngine = bool.Parse(this.GetXmlValue("IsMultiEngine"));
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }

            return bscript;
        }

        /// <summary>
        /// method that iterates thru the xml and return the element based on the value
        /// </summary>
        /// <param name="value">value to the xml tag</param>
        /// <returns>value</returns>
        private string GetXmlValue(string value)
        {
            try
            {
                // An empty or unset node list yields an empty string for every field.
                if (this.parentNode != null && this.parentNode.Count > 0)
                {
                    foreach (XmlNode node in this.parentNode)
                    {                        
                        // Returns from inside the loop, so only the first Command element is ever
                        // read; a child tag that is missing makes SelectSingleNode return null,
                        // and the null access is caught below.
                        return node.SelectSingleNode(value).InnerText;                        
                    }
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
                // Missing tags and XPath errors both come back as an empty string after a trace
                // entry.
                return string.Empty;
            }
        }

        public GarviNix.LDB.DBReadResponse Search(GarviNix.LDB.DBSearch searchdetails)
        {
            return null;
        }

        public void DeleteDBEntries(GarviNix.LDB.DBDelete deletedetails)
        {
            try
            {
                // The incoming request is copied into a new DBDelete before queuing, so the
                // caller's object is not the one that gets queued.
                ManageDBWrapper.Instance.EnqueueRequest(new DBDelete(deletedetails));
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace("ServerOperationsManager.DeleteDBEntries: " + ex.Message);
            }
        }

        public void DeleteDBEntriesForArchiveCleanup(StringBuilder deleteText , DBDelete deletedetails)
        {
            try
            {
                List<string> itemsToDelete = new List<string>();

                // deleteText holds a file path, one item per line; when the file is missing, the
                // request is still queued with an empty list.
                if (File.Exists(deleteText.ToString()))
                {
                    IEnumerable<string> lines = File.ReadLines(deleteText.ToString());
                                        
                    foreach (string line in lines)
                    {
                        itemsToDelete.Add(line);
                    }
                }

                // Sets the list on the caller's own request object, which is then queued as it is.
                deletedetails.ListOfItemsToDelete = itemsToDelete;
                ManageDBWrapper.Instance.EnqueueRequest(deletedetails);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        public void RenameDBEntries(GarviNix.LDB.DBRename renamedetails)
        {
            // No try block here, so an exception from the copy or the queue reaches the caller.
            ManageDBWrapper.Instance.EnqueueRequest(new GarviNix.LDB.DBRename(renamedetails));
        }

        public void SetInteractiveBackupButtonState(string backupsetname, string profilename)
        {
            try
            {
                // Where never returns null, so the check below always passes; an unknown profile
                // just yields an empty sequence.
                var profileDetails = CDPBkpsetUtil.Instance.dictProfileUserAccountBkupSet.Where(x => x.Key == profilename).Select(pair => pair.Value);
                if (profileDetails != null)
                {
                    // Each profile value is a collection, and this test compares only its first
                    // element's name, for example a collection starting with "Set A" matches "Set
                    // A" but not a later "Set B"; an empty collection gives false.
                    var bkpsetInfoDetails = profileDetails.Where(bsi => bsi.Select(x => x.BackupSetName == backupsetname).FirstOrDefault()).FirstOrDefault();
                    if (bkpsetInfoDetails != null)
                    {
                        // Only the first element of the matched collection is changed, and only
                        // from enabled to disabled.
                        if (bkpsetInfoDetails.First().isBackupButtonEnabled)
                            bkpsetInfoDetails.First().isBackupButtonEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }
        }

        public Dictionary<string, BackupSetEnumData> GetBackupSetDetails(string profilename, string username)
        {
            Dictionary<string, BackupSetEnumData> bkpsetEnumDict = null;
            try
            {
                // Get Bkpset details from the LDB db table instead of enumerating every time.
                DBSelect dbSelect = new DBSelect();
                // Reads the summaries of all backup sets from the database in one call, without
                // starting an enumeration.
                bkpsetEnumDict = dbSelect.GetAllBackupSetsSummary(profilename, username);
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(_objUtil.FormatExceptionData(ex));
            }

            // Returns null when the read throws, so callers must handle a null dictionary.
            return bkpsetEnumDict;
        }
    }
}
