/*
 * Keeps one checksum-creation worker per backup set name behind a process-wide singleton, and
 * starts, replaces, cancels and queries those workers. Every read and change of the worker map
 * happens under one shared static lock. A worker's finished event comes back into
 * StopChecksumCreation, which cancels that worker, clears its checksums and drops it from the map.
 * Background runs go through RunChecksumCreation, which waits on a manual-reset event until the
 * worker's background finished event sets it, so background runs go one set at a time. A periodic
 * loop repeats this for each logged-in profile whose user passes the dedup server check.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GarviNix.Utility;
using GarviNix.Checkum;

namespace GarviNix.Checksum
{
    public class ChecksumManager
    {
        #region Data Members

        /// <summary>
        /// Created lazily by Instance and stays null until first access.
        /// </summary>
        private static ChecksumManager instance = null;
        /// <summary>
        /// Guards only the singleton creation in Instance; the worker map is guarded by
        /// lock_objectSignal instead.
        /// </summary>
        private static object lock_object = new object();
        /// <summary>
        /// Thread.Sleep takes milliseconds, so this is the pause before each cycle of the all-users
        /// loop.
        /// </summary>
        private const int CHECKSUM_START_FREQ = 18000000; //5 hours        
        /// <summary>
        /// Starts unsignalled; it is reset before each background run and set by the background
        /// finished handler, which releases the WaitOne in RunChecksumCreation.
        /// </summary>
        private ManualResetEvent _backgroundChecksumWaitingSingal = null;
        /// <summary>
        /// Used for tracing, for writing the cancel marker file and for reading the logged-in
        /// profile list.
        /// </summary>
        private Util objUtil = null;

        /// <summary>
        /// Maintains a list of checksum threads
        /// </summary>
        private Dictionary<string, ChecksumInvoker> dictChecksumThreads = new Dictionary<string, ChecksumInvoker>();

        /// <summary>
        /// ChecksumRunningUserName
        /// </summary>
        private string checksumRunningUserName = string.Empty;

        #endregion

        /// <summary>
        /// Private constructor - Singleton pattern
        /// </summary>
        private ChecksumManager()
        {
            // Util is built from the local path and the application's startup folder.
            objUtil = new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath);
            _backgroundChecksumWaitingSingal = new ManualResetEvent(false);
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static ChecksumManager Instance
        {
            get
            {
                // Double-checked locking: the unlocked test skips the lock once the instance
                // exists, and the second test inside the lock stops two threads that both saw null
                // from each creating one.
                if (null == instance)
                {
                    lock (lock_object)
                    {
                        if (null == instance)
                        {
                            instance = new ChecksumManager();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// RemoveChecksumId
        /// </summary>
        /// <param name="bkpsetName"></param>
        /// <param name="checksumId"></param>
        public void RemoveChecksumId(string bkpsetName, string checksumId)
        {
            // Forwards to the tracked worker for the set; an unknown set name is ignored.
            lock (ChecksumManager.lock_objectSignal)
            {
                if (this.dictChecksumThreads.ContainsKey(bkpsetName))
                {
                    this.dictChecksumThreads[bkpsetName].RemoveChecksumId(checksumId);
                }
            }
        }

        /// <summary>
        /// IsChecksumFinished
        /// </summary>
        /// <param name="bkpsetName"></param>
        /// <returns></returns>
        public bool IsChecksumFinished(string bkpsetName)
        {
            // Gives the same answer as IsChecksumCreationFinished, so an untracked set counts as
            // finished.
            return this.IsChecksumCreationFinished(bkpsetName);
        }

        /// <summary>
        /// IsChecksumDBMergeInProgress
        /// </summary>
        /// <param name="bkpsetName"></param>
        /// <returns></returns>
        public bool IsChecksumDBMergeInProgress(string bkpsetName)
        {
            // IsChecksumCreationFinished takes this same monitor again on the same thread, which
            // C# locks allow.
            lock (ChecksumManager.lock_objectSignal)
            {
                // A merge counts as in progress while creation still runs, or afterwards while the
                // tracked worker still holds checksums; an untracked set yields false, since it
                // counts as finished and has no worker.
                if (!this.IsChecksumCreationFinished(bkpsetName))
                {
                    return true;
                }            
                else if (this.dictChecksumThreads.ContainsKey(bkpsetName) && dictChecksumThreads[bkpsetName].ChecksumsCount != 0)
                {
                    return true;
                }

                return false;
            }
        }
        
        /// <summary>
        /// ChecksumRunningUserName
        /// </summary>
        public string ChecksumRunningUserName
        {
            // Holds the user of the latest background run; StopChecksumCreation empties it.
            get { return checksumRunningUserName; }
        }

        /// <summary>
        /// Starts the checksum creation
        /// </summary>
        /// <param name="backupSetName"></param>
        /// <param name="profileName"></param>
        /// <param name="userName"></param>
        public void StartChecksumCreation(string backupSetName, string profileName, string userName, bool isBackgroundRequest = false)
        {
            try
            {
                BackupSetInfo bkpSetInfo = new BackupSetInfo
                {
                    BackupsetName = backupSetName,
                    ProfileName = profileName,
                    UserName = userName
                };

                // Both finished handlers are attached before the worker is registered or run, so
                // even a quick finish reaches this manager.
                ChecksumInvoker checksumInvokerObject = new ChecksumInvoker(bkpSetInfo, isBackgroundRequest);
                checksumInvokerObject.ChecksumCreationFinishedSignal += checksumInvokerObject_ChecksumCreationFinishedSignal;
                checksumInvokerObject.OnlyChecksumCreationFinishedSignal += checksumInvokerObject_OnlyChecksumCreationFinishedSignal;

                // An existing worker for the same set is told to stop, detached from the finished
                // handler and dropped from the map; only the newest worker is tracked and can be
                // stopped or queried.
                lock (ChecksumManager.lock_objectSignal)
                {
                    if (this.dictChecksumThreads.ContainsKey(backupSetName))
                    {
                        ChecksumInvoker oldInvoker = this.dictChecksumThreads[backupSetName];
                        oldInvoker.ChecksumCreationFinishedSignal -= checksumInvokerObject_ChecksumCreationFinishedSignal;
                        oldInvoker.StopChecksumCreation = true;
                        this.dictChecksumThreads.Remove(backupSetName);
                    }

                    this.dictChecksumThreads.Add(backupSetName, checksumInvokerObject);
                }

                if (isBackgroundRequest)
                {
                    // Only background runs record their user; a foreground start leaves the
                    // previous value in place.
                    this.checksumRunningUserName = userName;
                }

                // The worker is already in the map at this point, so lookups by set name made
                // during the run find it.
                checksumInvokerObject.RunChecksumCreation();

                // A foreground start sets the set's operation status to checksum creation, unless
                // a file enumeration for that set is in progress.
                if (!isBackgroundRequest && !GarviNix.MFTEnumeration.FileEnumHandler.Instance.IsEnumInProgress(backupSetName))
                {
                    GarviNix.MFTEnumeration.OperationStatus.Instance.SetStatus(backupSetName, EnumOperationType.ChkcsumCreation);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from starting the worker, is traced and swallowed, so
                // callers get no exception.
                this.objUtil.Write_Trace("Exception in StartChecksumManager : " + ex.ToString());
            }
        }

        /// <summary>
        /// Signals that a background checksum creation has finished.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checksumInvokerObject_OnlyChecksumCreationFinishedSignal(object sender, ChecksumInvokerEventArgs e)
        {
            // Releases the WaitOne in RunChecksumCreation so the all-users loop can move on to the
            // next profile.
            this._backgroundChecksumWaitingSingal.Set();
        }

        /// <summary>
        /// StartChecksumCreationForAllUsers
        /// </summary>
        private void StartChecksumCreationForAllUsers()
        {
            try
            {
                // The profile-to-user map is read once before the loop, so profiles that log in
                // later are not picked up.
                Dictionary<string, string> dictProfileUser = objUtil.GetLoggedInProfileUsers();

                // Loops until an exception escapes; the catch below traces it, and the loop ends
                // there.
                while (true)
                {
                    Thread.Sleep(CHECKSUM_START_FREQ);
                    objUtil.Write_Trace("Starting ChecksumCreation for all users. Checking for null checksums.");

                    foreach (KeyValuePair<string, string> kvpProfile in dictProfileUser)
                    {
                        GarviNix.MFTEnumeration.EnumReqeuestData requestData = new MFTEnumeration.EnumReqeuestData();
                        requestData.UserName = kvpProfile.Value;
                        requestData.ProfileName = kvpProfile.Key;
                        // Each profile gets its default set name; for example, profile key P1
                        // gives "Default BackupSet_P1".
                        requestData.BackupSetName = "Default BackupSet_" + kvpProfile.Key;

                        // Only dedup server users get a background run, one after another, because
                        // RunChecksumCreation blocks until each run finishes.
                        if (!GarviNix.Utility.UtilDedup.Instance.IsDedupServerUser(requestData.UserName))
                        {
                            continue;
                        }
                        else
                        {
                            RunChecksumCreation(requestData.BackupSetName, requestData.ProfileName, requestData.UserName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }
        

        /// <summary>
        /// RunChecksumCreation
        /// </summary>
        /// <param name="backupSetName"></param>
        /// <param name="profileName"></param>
        /// <param name="userName"></param>
        private void RunChecksumCreation(string backupSetName, string profileName, string userName)
        {
            // A set whose worker is still running is skipped for this cycle rather than restarted;
            // an untracked set counts as finished and is started.
            if (this.IsChecksumCreationFinished(backupSetName))
            {
                this._backgroundChecksumWaitingSingal.Reset();
                // Passing true marks the run as background, which records the running user and
                // skips the operation status update.
                this.StartChecksumCreation(backupSetName, profileName, userName, true);
                // Blocks this loop until the background finished signal sets the event, which
                // keeps background runs to one at a time. The manual-reset event is reset before
                // each run starts.
                this._backgroundChecksumWaitingSingal.WaitOne();
            }            
        }

        /// <summary>
        /// Checksum creation finished
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checksumInvokerObject_ChecksumCreationFinishedSignal(object sender, ChecksumInvokerEventArgs e)
        {
            lock (ChecksumManager.lock_objectSignal)
            {
                // A finish event for a set that is no longer tracked is dropped;
                // StopChecksumCreation re-enters this same lock.
                if (this.dictChecksumThreads.ContainsKey(e.BackupSetName))
                {
                    this.StopChecksumCreation(e.BackupSetName, e.ProfileName);
                }
            }
        }
        /// <summary>
        /// Shared by every method that reads or changes dictChecksumThreads, and static, so one
        /// monitor covers the whole process.
        /// </summary>
        private static object lock_objectSignal = new object();

        /// <summary>
        /// Sets the tracked worker's DB insertion started event for the set; an unknown set name
        /// does nothing.
        /// </summary>
        public void SetDBInsertionStartedSignal(string backupsetName)
        {
            lock (ChecksumManager.lock_objectSignal)
            {
                if(this.dictChecksumThreads.ContainsKey(backupsetName))
                {
                    this.dictChecksumThreads[backupsetName].DBInsertionStartedEvent.Set();
                }
            }
        }

        /// <summary>
        /// Undoes SetDBInsertionStartedSignal by returning the event to unsignalled; it has no
        /// effect for an untracked set.
        /// </summary>
        public void ResetChecksumInsertedSignal(string backupsetName)
        {
            lock (ChecksumManager.lock_objectSignal)
            {
                if (this.dictChecksumThreads.ContainsKey(backupsetName))
                {
                    this.dictChecksumThreads[backupsetName].DBInsertionStartedEvent.Reset();
                }
            }
        }

        /// <summary>
        /// Stops checksum creation
        /// </summary>
        /// <param name="backupsetName"></param>
        /// <param name="profileName"></param>
        public void StopChecksumCreation(string backupsetName, string profileName)
        {
            try
            {
                lock (ChecksumManager.lock_objectSignal)
                {
                    if (this.dictChecksumThreads.ContainsKey(backupsetName))
                    {
                        // Writes a cancel marker file, named from the worker's Sync_GUID, into the
                        // profile's Checksum folder under APPDATA_PATH before the stop flag is
                        // raised.
                        this.objUtil.WriteFile(this.objUtil.APPDATA_PATH + profileName + "\\Checksum\\",
                                               "Sync_" + dictChecksumThreads[backupsetName].Sync_GUID + "_Cancel.txt", "3",
                                               System.Text.Encoding.UTF8);
                        this.dictChecksumThreads[backupsetName].StopChecksumCreation = true;

                        if (this.dictChecksumThreads.ContainsKey(backupsetName))
                        {
                            // Clearing pending checksums and removing the entry makes later
                            // queries treat the set as finished, with no merge in progress.
                            this.dictChecksumThreads[backupsetName].ClearChecksums();
                            this.dictChecksumThreads.Remove(backupsetName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // If the cancel file write fails, the failure is traced and the entry stays in the
                // map.
                objUtil.Write_Trace(string.Format("Error in StopChecksumCreation() : {0}", ex.ToString()));
            }
            finally
            {
                // Runs even when the set was not tracked, so any stop clears the running user
                // name, whichever set it belonged to.
                this.checksumRunningUserName = string.Empty;
            }
        }

        /// <summary>
        /// IsChecksumCreationFinished
        /// </summary>
        /// <param name="backupsetname"></param>
        /// <returns></returns>
        public bool IsChecksumCreationFinished(string backupsetname)
        {
            try
            {
                lock (ChecksumManager.lock_objectSignal)
                {
                    if (this.dictChecksumThreads.ContainsKey(backupsetname))
                    {
                        // Reads the tracked worker's own finished flag.
                        return this.dictChecksumThreads[backupsetname].IsChecksumCreationFinished;
                    }
                    else
                    {
                        // With no tracked worker the set is reported as finished, which lets
                        // RunChecksumCreation start a new run for it.
                        return true;
                    }
                }
            }
            catch
            {
                // Any failure while checking is also reported as finished.
                return true;
            }
        }
    }
}
