/*
 * Reads a drive list and then, depending on a command-line operation, writes paths and ACLs into
 * SystemBackupACL database files that are zipped into IDMetadata.dat, which sits beside the
 * database path. NTFS volumes are read through NtfsReader, and the other volumes through a
 * recursive Win32 FindFirstFile/FindNextFile walk. Main parses four arguments, sets the static
 * statusPath and zipFilePath, and fills the static driveList and nonNTFSdriveList through
 * PopulateDriveList before it dispatches to one operation method. The dispatched methods depend on
 * those statics, so that setup must run first. Outcomes reach the caller as "SUCCESS" or "FAILURE"
 * written into the status file; errors are traced through the shared Util and rethrown up to Main.
 */
namespace NtfsReaderSample
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Filesystem.Ntfs;
    using System.Threading;
    using Microsoft.Win32;
    using System.Security.AccessControl;
    using GarviNix.BackupRestore;
    using GarviNix.Utility;

    class Program
    {
        /// <summary>
        /// Trace writer shared by every method. It is built in Main before PopulateDriveList, so
        /// each later method assumes it is already set.
        /// </summary>
        private static Util util = null;

        /// <summary>
        /// NTFS drives read from globalpath.txt. The key is the single drive letter from the line's
        /// second '#' field, and the value is the line's first field, the path that replaces "X:\"
        /// when source paths are built.
        /// </summary>
        static Dictionary<string, string> driveList = new Dictionary<string, string>();
        /// <summary>
        /// Same layout as driveList, for drives whose reported format is anything other than
        /// "NTFS". These drives are walked file by file instead of through NtfsReader.
        /// </summary>
        static Dictionary<string, string> nonNTFSdriveList = new Dictionary<string, string>();
        /// <summary>
        /// Receives "SUCCESS" or "FAILURE". Main picks its file name from the operation type, and
        /// it is the first write target in every catch block.
        /// </summary>
        static string statusPath = string.Empty;
        /// <summary>
        /// Archive the databases are unzipped from and zipped back into. Main sets it to
        /// IDMetadata.dat in the same folder as dbPath.
        /// </summary>
        static string zipFilePath = string.Empty;

        /// <summary>
        /// Expects args[0] = database path, args[1] = base folder holding globalpath.txt, args[2] =
        /// data folder for status and change-list files, and args[3] = operation name.
        /// </summary>
        static void Main(string[] args)
        {
            string dbPath = String.Empty;
            string globalPath = String.Empty;
            string embDataPath = String.Empty;
            string operationType = string.Empty;
            string dbBasePath = string.Empty;

            try
            {
                // The local path is normalised to end in a backslash before the Util is built from
                // it.
                string localPath = Util.GetLocalPath();
                if (!localPath.EndsWith("\\"))
                    localPath = localPath + "\\";

                // With fewer than four arguments it returns at once and writes no status file or
                // trace, because util does not exist yet.
                if (args.Length == 0 || args.Length < 4)
                {
                    return;
                }

                dbPath         = args[0];
                dbBasePath     = args[1];
                embDataPath    = args[2];
                operationType  = args[3];
                // PopulateDriveList reads this file, so it must lie directly under dbBasePath.
                globalPath     = dbBasePath + "\\globalpath.txt";

                // The status file name depends on the operation. For example, embDataPath "D:\emb"
                // with "UPDATE" gives "D:\emb\ntfsReaderSync.txt", and both ACL operations share
                // "ntfsReaderSyncComplete.txt".
                if (operationType.Equals("PROCESSBITMAPERROR"))
                {
                    statusPath = embDataPath + "\\ntfsReaderProcessError.txt";
                }
                else if (operationType.Equals("UPDATE") || operationType.Equals("UPDATENTFS"))
                {
                    statusPath = embDataPath + "\\ntfsReaderSync.txt";
                }
                else if (operationType.Equals("UPDATEACL") || operationType.Equals("UPDATEACLNTFS"))
                {
                    statusPath = embDataPath + "\\ntfsReaderSyncComplete.txt";
                }

                // For example, dbPath "C:\db\IDMetadata_db.dat" gives "C:\db", then "C:\db\", so
                // zipFilePath becomes "C:\db\IDMetadata.dat".
                string tempP = Path.GetDirectoryName(dbPath);
                if (!tempP.EndsWith("\\"))
                    tempP += "\\";

                zipFilePath = tempP + "IDMetadata.dat";

                string[] removeEmptyEntries = embDataPath.Split(new string[] { "IBCOMMON" }, StringSplitOptions.RemoveEmptyEntries);
                util = new Util(localPath, dbBasePath);
                util.Write_SystemBkpRestrTrace("NtfsReader: Launched", Util.Operation.SystemBkpRestr);
                // Both drive lists must be filled before any operation runs. A bad globalpath.txt
                // writes FAILURE there and rethrows into the catch below.
                PopulateDriveList(globalPath);

                // The bitmap check runs before the archive existence test below, so it works even
                // when IDMetadata.dat is absent.
                if (operationType.Equals("PROCESSBITMAPERROR"))
                {
                    ProcessDrivesForBitMapError();
                    File.WriteAllText(statusPath, "SUCCESS");
                    util.Write_SystemBkpRestrTrace("NtfsReader:ProcessDrivesForBitMapError: Exited", Util.Operation.SystemBkpRestr);
                    return;

                }

                // Every other operation reads or rewrites the archive. Without it, FAILURE is
                // written and Main returns before dispatching.
                if (!File.Exists(zipFilePath))
                {
                    File.WriteAllText(statusPath, "FAILURE");
                    util.Write_SystemBkpRestrTrace("NtfsReader: File does not exist:" + zipFilePath, Util.Operation.SystemBkpRestr);
                    Thread.Sleep(500);
                    return;
                }

                // One stopwatch serves whichever branch runs. Restart zeroes it, so each trace
                // shows only that operation's time.
                Stopwatch watch = new Stopwatch();

                if (operationType.Equals("UPDATE"))
                {
                    watch.Restart();
                    UpdateForIncrementalBackup(dbPath, embDataPath);
                    watch.Stop();
                    util.Write_SystemBkpRestrTrace("NtfsReader:UpdateForIncrementalBackup::Time taken to execute UpdateForIncrementalBackup: " + watch.Elapsed, Util.Operation.SystemBkpRestr);
                }
                else if (operationType.Equals("UPDATEACL"))
                {
                    watch.Restart();
                    UpdateOnlyACLintoDB(dbBasePath, dbPath, embDataPath);
                    watch.Stop();
                    util.Write_SystemBkpRestrTrace("NtfsReader:UpdateOnlyACLintoDB::Time taken to execute UpdateOnlyACLintoDB: " + watch.Elapsed, Util.Operation.SystemBkpRestr);
                }
                else if (operationType.Equals("UPDATENTFS"))
                {
                    watch.Restart();
                    UpdateNTFSDBIfBitMapError(dbPath, embDataPath);
                    watch.Stop();
                    util.Write_SystemBkpRestrTrace("NtfsReader:UpdateNTFSDBIfBitMapError::Time taken to execute UpdateNTFSDBIfBitMapError: " + watch.Elapsed, Util.Operation.SystemBkpRestr);
                }
                else if (operationType.Equals("UPDATEACLNTFS"))
                {
                    watch.Restart();
                    UpdateOnlyACLintoDB_UpdateNTFS(dbBasePath, dbPath, embDataPath);
                    watch.Stop();
                    util.Write_SystemBkpRestrTrace("NtfsReader:UpdateOnlyACLintoDB_UpdateNTFS::Time taken to execute UpdateOnlyACLintoDB_UpdateNTFS: " + watch.Elapsed, Util.Operation.SystemBkpRestr);
                }
                
                // Reached only when the chosen method returned normally. Each method writes
                // FAILURE and rethrows on error, so SUCCESS never overwrites a failure from the
                // same run.
                File.WriteAllText(statusPath, "SUCCESS");
                util.Write_SystemBkpRestrTrace("NtfsReader: Exited", Util.Operation.SystemBkpRestr);
                Thread.Sleep(500);
            }
            catch (Exception syscrash)
            {
                // The operation methods have usually written FAILURE already. It is written again
                // here so that errors raised directly in Main also leave a status.
                File.WriteAllText(statusPath, "FAILURE");
                util.Write_SystemBkpRestrTrace("NtfsReader:" + syscrash.Message.ToString(), Util.Operation.SystemBkpRestr);
            }
        }

        /// <summary>
        /// NTFS drives only get the archive extracted and their file-exist info read from dbPath.
        /// Non-NTFS drives get a full "_FAT" database rebuilt, zipped into the archive, and the
        /// loose file removed.
        /// </summary>
        public static void UpdateNTFSDBIfBitMapError(string dbPath, string embDataPath)
        {
            SystemBackupACL sysDB = null;
            util.Write_SystemBkpRestrTrace("NtfsReader : *** Entering UpdateNTFSDBIfBitMapError ***", Util.Operation.SystemBkpRestr);

            try
            {
                if (driveList.Count > 0)
                {
                    Stopwatch watch = new Stopwatch();
                    watch.Start();

                    // The extraction target is the archive's own folder, which is also dbPath's
                    // folder.
                    string tempP = Path.GetDirectoryName(zipFilePath);
                    if (!tempP.EndsWith("\\"))
                        tempP = tempP + "\\";

                    try
                    {
                        EntireMachineBackupProcessManager embManager = new EntireMachineBackupProcessManager();
                        embManager.DotNetUnZipFile(zipFilePath, tempP, false);
                    }
                    catch
                    {
                        // A failed extraction writes FAILURE and rethrows, so Main does not
                        // report SUCCESS.
                        File.WriteAllText(statusPath, "FAILURE");
                        util.Write_SystemBkpRestrTrace("NtfsReader:UpdateNTFSDBIfBitMapError::Unzip IDMetadata.dat DB Failed:" + zipFilePath, Util.Operation.SystemBkpRestr);
                        throw;
                    }
                    watch.Stop();
                    util.Write_SystemBkpRestrTrace("NtfsReader:UpdateNTFSDBIfBitMapError::Unzipping IDMetadata.dat DB Time Taken: " + watch.Elapsed, Util.Operation.SystemBkpRestr);
                    watch.Restart();

                    //Get lastID fileExist or not from Main DB 
                    sysDB = SystemBackupACL.GetInstance(dbPath, string.Empty);
                    // Reads from dbPath using the NTFS drive list, and the handle is released on
                    // the next line. The finally block disposes the same variable again.
                    bool fileExistStatus = sysDB.GetFileExistOrNotInfoFromDatabase(dbPath, driveList);
                    sysDB.DisposeItems();
                    watch.Stop();

                    util.Write_SystemBkpRestrTrace("NtfsReader:UpdateNTFSDBIfBitMapError::Reading Time File Exist Or Not Info From Database:" + watch.Elapsed, Util.Operation.SystemBkpRestr);

                }

                // The FAT database is a sibling file. For example, "C:\db\IDMetadata_db.dat" gives
                // "C:\db\IDMetadata_db.dat_FAT".
                if (nonNTFSdriveList.Count > 0)
                {
                    //Open the handle for IDMetadata_FAT
                    string fatPath = dbPath + "_FAT";
                    // This handle stays open across the loop, while EnumerateFATFiles obtains its
                    // own instance for the same path and writes into it.
                    sysDB = SystemBackupACL.GetInstance(fatPath, string.Empty);

                    foreach (var item in nonNTFSdriveList)
                    {
                        if (!string.IsNullOrEmpty(item.Value))
                        {
                            // Drives with an empty source path are skipped. The true flag is
                            // passed down through EnumerateFATFiles to EnumerateSubFolders.
                            EnumerateFATFiles(item.Key, item.Value, fatPath, embDataPath, true);
                        }
                    }

                    //Close the handle for IDMetadata_FAT
                    sysDB.DisposeItems();

                    // The FAT file has to exist after enumeration. Otherwise FAILURE is written
                    // and the thrown exception reaches the catch below, which writes FAILURE
                    // again.
                    if (File.Exists(fatPath))
                    {
                        //zip the FAT DB
                        EntireMachineBackupProcessManager embp = new EntireMachineBackupProcessManager();
                        util.Write_SystemBkpRestrTrace("NtfsReader:UpdateNTFSDBIfBitMapError:EMBdbZipPath::" + zipFilePath + " ::EMBdbPath::" + fatPath, Util.Operation.SystemBkpRestr);
                        embp.DotNetZipFile(zipFilePath, fatPath);
                    }
                    else
                    {
                        File.WriteAllText(statusPath, "FAILURE");
                        util.Write_SystemBkpRestrTrace("NtfsReader:UpdateNTFSDBIfBitMapError:FATDB does not exist:" + fatPath, Util.Operation.SystemBkpRestr);
                        throw new Exception("FATDB::File does not exist.");
                    }

                    //Delete the final FAT Db
                    if (File.Exists(fatPath) == true)
                    {
                        // The loose file is deleted only after it has been zipped. A failed delete
                        // is traced and does not fail the operation.
                        bool isDbDeleted = Util.DeleteFileEx(fatPath);

                        if (isDbDeleted == false)
                        {
                            util.Write_SystemBkpRestrTrace("NtfsReader:UpdateNTFSDBIfBitMapError:FATDB exist even after final delete:" + fatPath, Util.Operation.SystemBkpRestr);
                        }
                    }
                }
            }
            catch (Exception eX)
            {
                // Every failure in this method, including the rethrown unzip error, ends here.
                // FAILURE is written and the exception passes on to Main.
                File.WriteAllText(statusPath, "FAILURE");
                util.Write_SystemBkpRestrTrace("NtfsReader:UpdateNTFSDBIfBitMapError :" + eX.Message.ToString(), Util.Operation.SystemBkpRestr);
                throw;
            }
            finally
            {
                util.Write_SystemBkpRestrTrace("***NtfsReader: Exiting UpdateNTFSDBIfBitMapError***", Util.Operation.SystemBkpRestr);
                // After a normal run sysDB is already disposed, so DisposeItems is called a second
                // time on every successful path.
                if (sysDB != null)
                {
                    sysDB.DisposeItems();
                }

                // A missing archive is only traced here and does not change the result.
                if (File.Exists(zipFilePath) == false)
                {
                    util.Write_SystemBkpRestrTrace("NtfsReader:UpdateNTFSDBIfBitMapError:: NTFSReader-DB does not exist:" + zipFilePath, Util.Operation.SystemBkpRestr);
                }
            }
        }

        /// <summary>
        /// Each line is split on '#'. For example, "E:\snap#D" gives lParts[1] = "D" (length 1); if
        /// GetDriveFormat("D") returns "NTFS", then driveList["D"] = "E:\snap". Lines whose second
        /// field is empty or longer than one character are ignored.
        /// </summary>
        public static void PopulateDriveList(string snapshotGlobalPath)
        {
            util.Write_SystemBkpRestrTrace("NtfsReader : Entering PopulateDriveList", Util.Operation.SystemBkpRestr);
            try
            {
                string line;
                StreamReader sr = new StreamReader(snapshotGlobalPath);

                while ((line = sr.ReadLine()) != null)
                {
                    // A line without '#' yields a single part, so lParts[1] throws
                    // IndexOutOfRangeException. That lands in the catch, which writes FAILURE.
                    string[] lParts = line.Split('#');

                    if (!string.IsNullOrEmpty(lParts[1]) && lParts[1].Length == 1)
                    {
                        if (util.GetDriveFormat(lParts[1]).Equals("NTFS"))
                        {
                            // A repeated drive letter makes Dictionary.Add throw
                            // ArgumentException, so duplicates also end the run with FAILURE.
                            driveList.Add(lParts[1], lParts[0]);
                        }
                        else
                        {
                            nonNTFSdriveList.Add(lParts[1], lParts[0]);
                        }
                    }
                }

                sr.Close();
            }
            catch (Exception eX)
            {
                util.Write_SystemBkpRestrTrace("NtfsReader:PopulateDriveList :" + eX.Message.ToString(), Util.Operation.SystemBkpRestr);
                File.WriteAllText(statusPath, "FAILURE");
                throw;
            }

            util.Write_SystemBkpRestrTrace("NtfsReader : Exiting PopulateDriveList", Util.Operation.SystemBkpRestr);
        }

        /// <summary>
        /// Fills the database at dbPath directly, without the "_NTFS"/"_FAT" siblings or zipping.
        /// Errors are only traced; nothing is rethrown and no status is written.
        /// </summary>
        public static void InsertForFullBackup(string dbPath, string embDataPath)
        {
            try
            {
                SystemBackupACL sysDB;

                //Open the handle for IDMetadata DB
                sysDB = SystemBackupACL.GetInstance(dbPath, string.Empty);
                //*** Entire Machine Backup - Addition in MAIN DB ***
                sysDB.SetInitialFlagsForUpdate();

                foreach (var item in driveList)
                {
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        System.Diagnostics.Trace.Listeners.Add(new TextWriterTraceListener(System.Console.Out));
                        NtfsReader ntfsReader = new NtfsReader(item.Key, item.Value, RetrieveMode.Minimal, false);
                        // Here the database path goes straight to GetNodes rather than through
                        // sysDB.
                        ntfsReader.GetNodes(item.Value, dbPath, true); //true means it is non incremental backup
                    }
                }

                foreach (var item in nonNTFSdriveList)
                {
                    if (!string.IsNullOrEmpty(item.Value) && !string.IsNullOrEmpty(item.Value))
                    {
                        // isUpdate keeps its default false, and FAT entries go into the same
                        // dbPath as the NTFS nodes.
                        EnumerateFATFiles(item.Key, item.Value, dbPath, embDataPath);
                    }
                }

                //Dispose handle for IDMetadata_db.dat
                sysDB.CommitAll();
                sysDB.DisposeItems();

            }
            catch (Exception eX)
            {
                util.Write_SystemBkpRestrTrace("NtfsReader:InsertForFullBackup :" + eX.Message.ToString(), Util.Operation.SystemBkpRestr);
            }
        }

        /// <summary>
        /// Builds an NtfsReader with its last argument true for each NTFS drive and does nothing
        /// else with it. Any exception from construction is treated as missing bitmap data for the
        /// drive in progress.
        /// </summary>
        public static void ProcessDrivesForBitMapError()
        {
            util.Write_SystemBkpRestrTrace("NtfsReader : ***Entering ProcessDrivesForBitMapError***", Util.Operation.SystemBkpRestr);
            string driveName = string.Empty;
            try
            {
                foreach (var item in driveList)
                {
                    // driveName is updated before the reader is built, so the error text names the
                    // drive that failed.
                    driveName = item.Key;

                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        util.Write_SystemBkpRestrTrace("NtfsReader:ProcessDrivesForBitMapError: Enumerating MFT records for drive:" + item.Key, Util.Operation.SystemBkpRestr);
                        NtfsReader ntfsReader = new NtfsReader(item.Key, item.Value, RetrieveMode.Minimal, true);
                    }
                }
            }
            catch (Exception eX)
            {
                // The error file name is the status path plus "_error.txt", for example
                // "...\ntfsReaderProcessError.txt_error.txt".
                File.WriteAllText(statusPath + "_error.txt", "No bitmap data available for the drive:" + driveName + ". Please run the ‘chkdsk’ command on logical drives (NTFS) to perform an incremental scan.");
                File.WriteAllText(statusPath, "FAILURE");
                util.Write_SystemBkpRestrTrace("NtfsReader:ProcessDrivesForBitMapError *:" + eX.Message.ToString(), Util.Operation.SystemBkpRestr);
                throw;
            }

            util.Write_SystemBkpRestrTrace("NtfsReader : ***Exiting ProcessDrivesForBitMapError***", Util.Operation.SystemBkpRestr);
        }

        /// <summary>
        /// NTFS drives are enumerated incrementally into dbPath + "_NTFS", which is then zipped
        /// into the archive. The FAT sibling is rebuilt and zipped, and both loose files are
        /// deleted, but the "_NTFS" file is deleted only when there are non-NTFS drives.
        /// </summary>
        public static void UpdateForIncrementalBackup(string dbPath, string embDataPath)
        {
            util.Write_SystemBkpRestrTrace("NtfsReader : ***Entering UpdateForIncrementalBackup***", Util.Operation.SystemBkpRestr);
            SystemBackupACL sysDB = null;
            string driveName = string.Empty;

            try
            {
                //Open the handle for IDMetadata_NTFS
                string mainDBPath = dbPath + "_NTFS";
                // The handle opened here is held while each NtfsReader writes to the same "_NTFS"
                // path through GetNodes.
                sysDB = SystemBackupACL.GetInstance(mainDBPath, string.Empty);

                foreach (var item in driveList)
                {
                    // The last drive started is kept for the error text in the catch block.
                    driveName = item.Key;

                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        util.Write_SystemBkpRestrTrace("NtfsReader : Enumerating MFT records for drive:" + item.Key, Util.Operation.SystemBkpRestr);
                        NtfsReader ntfsReader = new NtfsReader(item.Key, item.Value, RetrieveMode.Minimal, false);
                        ntfsReader.GetNodes(item.Value, mainDBPath, false);//false means it is incremental backup
                    }
                }

                //Close the handle for IDMetadata_NTFS
                sysDB.DisposeItems();

                // A missing "_NTFS" file after enumeration is fatal and skips the whole FAT stage.
                if (File.Exists(mainDBPath))
                {
                    //zip the Final MainDB
                    EntireMachineBackupProcessManager embp = new EntireMachineBackupProcessManager();
                    util.Write_SystemBkpRestrTrace("UpdateForIncrementalBackup:EMBdbZipPath::" + zipFilePath + " ::EMBdbPath::" + mainDBPath, Util.Operation.SystemBkpRestr);
                    embp.DotNetZipFile(zipFilePath, mainDBPath);
                }
                else
                {
                    File.WriteAllText(statusPath, "FAILURE");
                    util.Write_SystemBkpRestrTrace("NtfsReader:UpdateForIncrementalBackup:NTFSDB does not exist:" + mainDBPath, Util.Operation.SystemBkpRestr);
                    // A missing NTFS database writes FAILURE and throws, so Main does not
                    // report SUCCESS.
                    throw new Exception("NTFSDB::File does not exist.");
                }


                if (nonNTFSdriveList.Count > 0)
                {
                    //Open the handle for IDMetadata_FAT
                    string fatPath = dbPath + "_FAT";
                    // sysDB is reassigned; the "_NTFS" instance was already disposed above.
                    sysDB = SystemBackupACL.GetInstance(fatPath, string.Empty);

                    foreach (var item in nonNTFSdriveList)
                    {
                        if (!string.IsNullOrEmpty(item.Value))
                        {
                            // Non-NTFS drives are always enumerated in full. The true flag only
                            // reaches EnumerateSubFolders.
                            EnumerateFATFiles(item.Key, item.Value, fatPath, embDataPath, true);
                        }
                    }

                    //Close the handle for IDMetadata_FAT
                    sysDB.DisposeItems();

                    if (File.Exists(fatPath))
                    {
                        //zip the FAT DB
                        EntireMachineBackupProcessManager embp = new EntireMachineBackupProcessManager();
                        util.Write_SystemBkpRestrTrace("UpdateForIncrementalBackup:EMBdbZipPath::" + zipFilePath + " ::EMBdbPath::" + fatPath, Util.Operation.SystemBkpRestr);
                        embp.DotNetZipFile(zipFilePath, fatPath);
                    }
                    else
                    {
                        File.WriteAllText(statusPath, "FAILURE");
                        util.Write_SystemBkpRestrTrace("NtfsReader:UpdateForIncrementalBackup:FATDB does not exist:" + fatPath, Util.Operation.SystemBkpRestr);
                        throw new Exception("FATDB::File does not exist.");
                    }

                    //Delete the final FAT Db
                    if (File.Exists(fatPath) == true)
                    {
                        // Deletion happens after zipping. A file that survives is traced but does
                        // not fail the run.
                        bool isDbDeleted = Util.DeleteFileEx(fatPath);

                        if (isDbDeleted == false)
                        {
                            util.Write_SystemBkpRestrTrace("NtfsReader:UpdateForIncrementalBackup:FATDB exist even after final delete:" + fatPath, Util.Operation.SystemBkpRestr);
                        }
                    }

                    // This sits inside the non-NTFS branch. With only NTFS drives, the "_NTFS"
                    // file is zipped but left on disk.
                    if (File.Exists(mainDBPath) == true)
                    {
                        bool isDbDeleted = Util.DeleteFileEx(mainDBPath);

                        if (isDbDeleted == false)
                        {
                            util.Write_SystemBkpRestrTrace("NtfsReader:UpdateForIncrementalBackup:NTFSDB exist even after final delete:" + mainDBPath, Util.Operation.SystemBkpRestr);
                        }
                    }
                }

            }
            catch (Exception eX)
            {
                // Every exception in this method, including zip or FAT errors, writes the same
                // bitmap message. It names the last NTFS drive reached, or nothing if the failure
                // came before the loop.
                File.WriteAllText(statusPath + "_error.txt", "No bitmap data available for the drive:" + driveName + ". Please run the ‘chkdsk’ command on logical drives (NTFS) to perform an incremental scan.");
                File.WriteAllText(statusPath, "FAILURE");
                util.Write_SystemBkpRestrTrace("NtfsReader:UpdateForIncrementalBackup :" + eX.Message.ToString(), Util.Operation.SystemBkpRestr);
                throw;
            }
            finally
            {
                util.Write_SystemBkpRestrTrace("***NtfsReader : Exiting UpdateForIncrementalBackup***", Util.Operation.SystemBkpRestr);
                if (sysDB != null)
                {
                    sysDB.DisposeItems();
                }

                if (File.Exists(zipFilePath) == false)
                {
                    util.Write_SystemBkpRestrTrace("UpdateForIncrementalBackup: NTFSReader-DB does not exist:" + zipFilePath, Util.Operation.SystemBkpRestr);
                }
            }
        }

        /// <summary>
        /// Extracts IDMetadata_db.dat from the archive, then adds directory or file ACLs for every
        /// path listed in the files under embDataPath plus each drive root. It commits, zips the
        /// database back into the archive, and deletes the loose copy.
        /// </summary>
        public static void UpdateOnlyACLintoDB(string ApplicationStartupPath, string dbPath, string embDataPath)
        {
            string tempP = Path.GetDirectoryName(dbPath);
            if (!tempP.EndsWith("\\"))
                tempP = tempP + "\\";

            util.Write_SystemBkpRestrTrace("NtfsReader : ***Entering UpdateOnlyACLintoDB***", Util.Operation.SystemBkpRestr);
            EntireMachineBackupProcessManager embManager = new EntireMachineBackupProcessManager();
            util.Write_SystemBkpRestrTrace("UpdateOnlyACLintoDB:EMBdbZipPath::" + zipFilePath, Util.Operation.SystemBkpRestr);

            if (File.Exists(dbPath))
            {
                util.Write_SystemBkpRestrTrace("Before unzipping - UpdateOnlyACLintoDB:EMBdbZipPath::" + dbPath, Util.Operation.SystemBkpRestr);
            }
            // Extracts the entry "IDMetadata_db.dat" into dbPath's folder. The existence check
            // below relies on dbPath naming that extracted file.
            embManager.UnzipMainDB("IDMetadata_db.dat", zipFilePath, tempP);

            try
            {
                // If the extracted file is present, it is deleted and extracted a second time. If
                // the delete throws, the error is only traced and the first copy stays in place.
                if (File.Exists(dbPath))
                {
                    System.Threading.Thread.Sleep(10);
                    File.Delete(dbPath);
                    util.Write_SystemBkpRestrTrace("NtfsReader:UpdateOnlyACLintoDB Successfully deleted the mainDB for Testing", Util.Operation.SystemBkpRestr);
                    embManager.UnzipMainDB("IDMetadata_db.dat", zipFilePath, tempP);
                }
            }
            catch (Exception eX)
            {
                util.Write_SystemBkpRestrTrace("NtfsReader:UpdateOnlyACLintoDB-Testing Exception in Deleting for Testing :" + eX.Message.ToString(), Util.Operation.SystemBkpRestr);
            }


            // Without an extracted database, ACLs cannot be added. FAILURE is written and an
            // exception is thrown.
            if (!File.Exists(dbPath))
            {
                File.WriteAllText(statusPath, "FAILURE");
                util.Write_SystemBkpRestrTrace("UpdateOnlyACLintoDB:UnzipMainDB::File does not exist" + dbPath, Util.Operation.SystemBkpRestr);
                throw new Exception("MainDB::File does not exist.");
            }

            SystemBackupACL sysDB = null;
            Stopwatch watch = new Stopwatch();

            try
            {
                watch.Start();
                // Unlike the "_NTFS" and "_FAT" handles, this instance is opened with embDataPath.
                sysDB = SystemBackupACL.GetInstance(dbPath, embDataPath);
                sysDB.BeginTransaction();

                foreach (var item in driveList)
                {
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        string drive = item.Key;

                        // The folder name is embDataPath plus the drive letter with no separator
                        // added. For example, "D:\emb\" + "C" gives "D:\emb\C", and every file in
                        // it is read line by line.
                        foreach (string file in Directory.EnumerateFiles(embDataPath + drive))
                        {
                            string line = string.Empty;
                            using (StreamReader reader = new StreamReader(file))
                            {
                                while ((line = reader.ReadLine()) != null)
                                {
                                    // The replacement is plain text in both directions. With key
                                    // "C" and value "E:\snap\", the line "C:\a\b.txt" gives source
                                    // "E:\snap\a\b.txt" and keeps "C:\a\b.txt" as the drive form.
                                    // A line already written with the value is converted the other
                                    // way.
                                    string embPathFilePath = line.Replace(item.Key + ":\\", item.Value);
                                    string embFilePath = line.Replace(item.Value, item.Key + ":\\");
                                    long fileSize = 0;

                                    // The directory test runs on the source form, and its answer
                                    // decides which ACL call records the pair.
                                    if (util.IsDirectory(embPathFilePath, false, ref fileSize))
                                    {
                                        sysDB.AddAcl_directory(embPathFilePath, embFilePath, 1);
                                    }
                                    else
                                    {
                                        sysDB.AddAcl_forfile(embPathFilePath, embFilePath, 1);
                                    }
                                }

                                reader.Close();
                            }
                        }
                    }
                    
                    // This sits outside the empty-value check, so every driveList entry gets a
                    // root ACL, mapping its value to "X:\".
                    string activeDrivePath = item.Key + ":\\";
                    sysDB.AddAcl_directory(item.Value, activeDrivePath, 1);
                    
                }

                // The database is committed and disposed before zipping, so the file is closed
                // when the archive is rewritten.
                sysDB.CommitAll();
                sysDB.DisposeItems();
                watch.Stop();

                util.Write_SystemBkpRestrTrace("UpdateOnlyACLintoDB:Time taken for adding acl while reading through usn files::" + watch.Elapsed, Util.Operation.SystemBkpRestr);
                if (File.Exists(dbPath))
                {
                    util.Write_SystemBkpRestrTrace("UpdateOnlyACLintoDB:Zipping maindb EMBdbZipPath::" + dbPath, Util.Operation.SystemBkpRestr);
                    // The updated database is written back into the same IDMetadata.dat it was
                    // extracted from.
                    embManager.DotNetZipFile(zipFilePath, dbPath);
                }

                try
                {
                    // The loose copy is removed only after zipping. A failed delete is traced, and
                    // the operation still counts as successful.
                    if (File.Exists(dbPath))
                    {
                        System.Threading.Thread.Sleep(10);
                        File.Delete(dbPath);
                        util.Write_SystemBkpRestrTrace("NtfsReader:UpdateOnlyACLintoDB Successfully deleted the mainDB in second delete call", Util.Operation.SystemBkpRestr);
                    }
                }
                catch (Exception eX)
                {
                    util.Write_SystemBkpRestrTrace("NtfsReader:UpdateOnlyACLintoDB Exception in Deleting :" + eX.Message.ToString(), Util.Operation.SystemBkpRestr);
                }
            }
            catch (Exception eX)
            {
                // Errors from the ACL pass or zipping write FAILURE here and propagate to Main.
                File.WriteAllText(statusPath, "FAILURE");
                util.Write_SystemBkpRestrTrace("NtfsReader:UpdateOnlyACLintoDB :" + eX.Message.ToString(), Util.Operation.SystemBkpRestr);
                throw;
            }
            finally
            {
                util.Write_SystemBkpRestrTrace("NtfsReader : ***Exiting UpdateOnlyACLintoDB***", Util.Operation.SystemBkpRestr);
                if (sysDB != null)
                {
                    // On the normal path the handle was already disposed above, so it is disposed
                    // twice.
                    sysDB.DisposeItems();
                }

                if (File.Exists(zipFilePath) == false)
                {
                    util.Write_SystemBkpRestrTrace("UpdateOnlyACLintoDB: NTFSReader-DB does not exist:" + zipFilePath, Util.Operation.SystemBkpRestr);
                }
            }
        }

        /// <summary>
        /// Same ACL pass as UpdateOnlyACLintoDB, but with no extraction step. It also collects
        /// every drive-form path and each drive root, inserts them into dbPath + "_NTFS", and zips
        /// and deletes both databases in turn.
        /// </summary>
        public static void UpdateOnlyACLintoDB_UpdateNTFS(string ApplicationStartupPath, string dbPath, string embDataPath)
        {
            string tempP = Path.GetDirectoryName(dbPath);
            if (!tempP.EndsWith("\\"))
                tempP = tempP + "\\";

            util.Write_SystemBkpRestrTrace("NtfsReader : ***Entering UpdateOnlyACLintoDB_UpdateNTFS***", Util.Operation.SystemBkpRestr);
            EntireMachineBackupProcessManager embManager = new EntireMachineBackupProcessManager();
            util.Write_SystemBkpRestrTrace("UpdateOnlyACLintoDB_UpdateNTFS:EMBdbZipPath::" + zipFilePath, Util.Operation.SystemBkpRestr);

            // Nothing is unzipped here, so the main database must already be on disk when this
            // operation starts.
            if (!File.Exists(dbPath))
            {
                File.WriteAllText(statusPath, "FAILURE");
                util.Write_SystemBkpRestrTrace("UpdateOnlyACLintoDB_UpdateNTFS:MainDB::File does not exist" + dbPath, Util.Operation.SystemBkpRestr);
                throw new Exception("MainDB::File does not exist.");
            }

            // Holds the "X:\..." form of each listed path, duplicates included. Each entry becomes
            // one insert into the "_NTFS" database later on.
            List<string> filteredFiles = new List<string>();
            SystemBackupACL sysDB = null;
            Stopwatch watch = new Stopwatch();

            try
            {
                watch.Start();
                sysDB = SystemBackupACL.GetInstance(dbPath, embDataPath);
                sysDB.BeginTransaction();

                foreach (var item in driveList)
                {
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        string drive = item.Key;

                        foreach (string file in Directory.EnumerateFiles(embDataPath + drive))
                        {
                            string line = string.Empty;
                            using (StreamReader reader = new StreamReader(file))
                            {
                                while ((line = reader.ReadLine()) != null)
                                {
                                    string embPathFilePath = line.Replace(item.Key + ":\\", item.Value);
                                    string embFilePath = line.Replace(item.Value, item.Key + ":\\");

                                    // The drive form, not the source form, is recorded for the
                                    // second pass.
                                    filteredFiles.Add(embFilePath);

                                    long fileSize = 0;

                                    if (util.IsDirectory(embPathFilePath, false, ref fileSize))
                                    {
                                        sysDB.AddAcl_directory(embPathFilePath, embFilePath, 1);
                                    }
                                    else
                                    {
                                        sysDB.AddAcl_forfile(embPathFilePath, embFilePath, 1);
                                    }
                                }

                                reader.Close();
                            }
                        }
                    }
                    
                    string activeDrivePath = item.Key + ":\\";
                    sysDB.AddAcl_directory(item.Value, activeDrivePath, 1);
                    
                    // Each drive root such as "C:\" is queued as well, even for entries with an
                    // empty value.
                    filteredFiles.Add(activeDrivePath);
                }

                sysDB.CommitAll();
                sysDB.DisposeItems();
                watch.Stop();

                util.Write_SystemBkpRestrTrace("UpdateOnlyACLintoDB_UpdateNTFS:Time taken for adding acl while reading through usn files::" + watch.Elapsed, Util.Operation.SystemBkpRestr);
                if (File.Exists(dbPath))
                {
                    util.Write_SystemBkpRestrTrace("UpdateOnlyACLintoDB_UpdateNTFS:Zipping maindb EMBdbZipPath::" + dbPath, Util.Operation.SystemBkpRestr);
                    // The main database goes into the archive before the "_NTFS" stage begins.
                    embManager.DotNetZipFile(zipFilePath, dbPath);
                }

                try
                {
                    if (File.Exists(dbPath))
                    {
                        System.Threading.Thread.Sleep(10);
                        File.Delete(dbPath);
                        util.Write_SystemBkpRestrTrace("NtfsReader:UpdateOnlyACLintoDB_UpdateNTFS Successfully deleted the mainDB in second delete call", Util.Operation.SystemBkpRestr);
                    }
                }
                catch (Exception eX)
                {
                    util.Write_SystemBkpRestrTrace("NtfsReader:UpdateOnlyACLintoDB_UpdateNTFS Exception in Deleting :" + eX.Message.ToString(), Util.Operation.SystemBkpRestr);
                }

                //Update the NTFSDB With the FilteredFiles
                watch.Restart();
                string ntfsPath = dbPath + "_NTFS";
                // The "_NTFS" file is checked only after the main database has been zipped and
                // deleted. A failure here leaves the archive already holding the new ACLs.
                if (!File.Exists(ntfsPath))
                {
                    File.WriteAllText(statusPath, "FAILURE");
                    util.Write_SystemBkpRestrTrace("UpdateOnlyACLintoDB_UpdateNTFS:NTFSDB::File does not exist" + ntfsPath, Util.Operation.SystemBkpRestr);
                    throw new Exception("NTFSDB::File does not exist.");
                }

                // sysDB is reassigned; the main-database instance was disposed above, and this new
                // one is what the finally block disposes.
                sysDB = SystemBackupACL.GetInstance(ntfsPath, string.Empty);
                sysDB.BeginTransaction();

                foreach (string filteredFile in filteredFiles)
                {
                    if (!string.IsNullOrEmpty(filteredFile))
                    {
                        // Empty strings are skipped, and every other queued path gets one record.
                        sysDB.InsertRecordForNTFSInc_BitMap(filteredFile);
                    }
                }

                sysDB.CommitAll();
                sysDB.DisposeItems();
                watch.Stop();
                util.Write_SystemBkpRestrTrace("NtfsReader:UpdateOnlyACLintoDB_UpdateNTFS::Adding Usn ChangedFile Directly To NTFS DB Took: " + watch.Elapsed, Util.Operation.SystemBkpRestr);

                if (File.Exists(ntfsPath))
                {
                    util.Write_SystemBkpRestrTrace("UpdateOnlyACLintoDB_UpdateNTFS:Zipping maindb EMBdbZipPath::" + ntfsPath, Util.Operation.SystemBkpRestr);
                    // The "_NTFS" database is written into the same archive as the main database.
                    embManager.DotNetZipFile(zipFilePath, ntfsPath);
                }

                try
                {
                    if (File.Exists(ntfsPath))
                    {
                        System.Threading.Thread.Sleep(10);
                        File.Delete(ntfsPath);
                        util.Write_SystemBkpRestrTrace("NtfsReader:UpdateOnlyACLintoDB_UpdateNTFS Successfully deleted the mainDB in second delete call", Util.Operation.SystemBkpRestr);
                    }
                }
                catch (Exception eX)
                {
                    util.Write_SystemBkpRestrTrace("NtfsReader:UpdateOnlyACLintoDB_UpdateNTFS Exception in Deleting :" + eX.Message.ToString(), Util.Operation.SystemBkpRestr);
                }

            }
            catch (Exception eX)
            {
                File.WriteAllText(statusPath, "FAILURE");
                util.Write_SystemBkpRestrTrace("NtfsReader:UpdateOnlyACLintoDB_UpdateNTFS :" + eX.Message.ToString(), Util.Operation.SystemBkpRestr);
                throw;
            }
            finally
            {
                util.Write_SystemBkpRestrTrace("NtfsReader : ***Exiting UpdateOnlyACLintoDB_UpdateNTFS***", Util.Operation.SystemBkpRestr);
                if (sysDB != null)
                {
                    sysDB.DisposeItems();
                }

                if (File.Exists(zipFilePath) == false)
                {
                    util.Write_SystemBkpRestrTrace("UpdateOnlyACLintoDB_UpdateNTFS: NTFSReader-DB does not exist:" + zipFilePath, Util.Operation.SystemBkpRestr);
                }
            }
        }

        /// <summary>
        /// Records the drive root and then every entry beneath it, all inside one transaction on
        /// the instance obtained for dbPath. For example, drive "F" becomes "F:\", and orgDrive
        /// gets two backslash characters appended before it becomes the source root.
        /// </summary>
        public static void EnumerateFATFiles(string drive, string orgDrive, string dbPath, string embDataPath, bool isUpdate = false)
        {
            util.Write_SystemBkpRestrTrace("NtfsReader : Entering EnumerateFATFiles", Util.Operation.SystemBkpRestr);
            try
            {
                // This method does not dispose the instance it obtains. Callers that open dbPath
                // themselves dispose their own handle after the drive loop.
                SystemBackupACL sysDB = SystemBackupACL.GetInstance(dbPath, embDataPath);

                Console.WriteLine("Current Time: " + DateTime.Now.ToString("h:mm:ss tt").ToString());
                // This constant is the third argument passed to AddAcl_directory for the drive
                // root. EnumerateSubFolders passes the literal 1 in the same position.
                const int fileModified = 1;
                drive = drive + ":\\";
                orgDrive = orgDrive + "\\\\";

                sysDB.BeginTransaction();

                // The root is recorded before the walk, so the drive itself has an entry even if
                // FindFirstFile fails on it.
                sysDB.AddAcl_directory(orgDrive, drive, fileModified);
                EnumerateSubFolders(drive, orgDrive, sysDB, isUpdate);

                // One commit covers the whole drive. An exception before it is traced, rethrown,
                // and skips the commit.
                sysDB.CommitAll();
            }
            catch (Exception eX)
            {
                util.Write_SystemBkpRestrTrace("NtfsReader:EnumerateFATFiles :" + eX.Message.ToString(), Util.Operation.SystemBkpRestr);
                throw;
            }

            util.Write_SystemBkpRestrTrace("NtfsReader : Exiting EnumerateFATFiles", Util.Operation.SystemBkpRestr);
        }

        /// <summary>
        /// Walks the tree depth-first with the Win32 find API. For each entry it records a pair:
        /// the source path built from OriPath, and the enumerated path built from path. Exceptions
        /// are traced and swallowed per call, so a failing subfolder stops only its own subtree and
        /// the parent keeps iterating.
        /// </summary>
        public static void EnumerateSubFolders(string path, string OriPath, SystemBackupACL sysACL, bool isUpdate)
        {
            WIN32_FIND_DATA pNextInfo = new WIN32_FIND_DATA();

            int totalFolders = 0; int totalFiles = 0; int totalTry = 0; string searchPath = null;

            // For example, "F:\" becomes "F:\*", and "F:\a" becomes "F:\a\*".
            if (path.EndsWith("\\"))
            {
                searchPath = path + "*";
            }
            else
            {
                searchPath = path + "\\" + "*";
            }

            try
            {
                IntPtr hFile = FindFirstFile(searchPath, ref pNextInfo);
                // -1 is INVALID_HANDLE_VALUE. When the search cannot start, for example because
                // access is denied, the folder is skipped with no entries and no trace.
                if (hFile == new IntPtr(-1))
                {
                    return;
                }

                string filePath = string.Empty;
                string orifilePath = string.Empty;

                try
                {
                    do
                    {
                        // 0x10 is FILE_ATTRIBUTE_DIRECTORY, so this test splits folders from
                        // everything else.
                        if ((pNextInfo.dwFileAttributes & 0x10) != 0)
                        {
                            totalFolders++;
                            // Strips the wildcard so searchPath becomes the folder prefix. For
                            // example, "F:\a\*" becomes "F:\a\"; repeating it on later entries
                            // changes nothing.
                            searchPath = searchPath.Replace("*", "");

                            // "." and ".." are skipped, so the walk never re-enters the current
                            // folder or climbs to its parent.
                            if (pNextInfo.cFileName != "." && pNextInfo.cFileName != "..")
                            {
                                filePath = searchPath + pNextInfo.cFileName;
                                // The source path always joins with a single backslash, whatever
                                // OriPath already ends with.
                                orifilePath = OriPath + "\\" + pNextInfo.cFileName;

                                sysACL.AddAcl_directory(orifilePath, filePath, 1);
                                totalTry++;

                                // Junctions get an ACL entry but are not descended into, which
                                // keeps reparse points from looping the walk or leaving the
                                // volume.
                                if (!SystemBackupACL.IsDirectoryjunction(filePath))
                                {
                                    EnumerateSubFolders(filePath, orifilePath, sysACL, isUpdate);
                                }
                            }
                        }
                        else
                        {
                            totalFiles++;
                            searchPath = searchPath.Replace("*", "");

                            filePath = searchPath + pNextInfo.cFileName;
                            orifilePath = OriPath + "\\" + pNextInfo.cFileName;
                            // Every non-directory entry is recorded as a file with the same
                            // source/enumerated pairing as folders.
                            sysACL.AddAcl_forfile(orifilePath, filePath, 1);
                            totalTry++;
                        }

                    } while (FindNextFile(hFile, ref pNextInfo));
                }
                finally
                {
                    // The find handle is closed in finally, so an exception from an ACL call or a
                    // deeper level still releases it.
                    FindClose(hFile);
                }
            }
            catch (Exception eX)
            {
                util.Write_SystemBkpRestrTrace("NtfsReader:EnumerateSubFolders :" + eX.Message.ToString(), Util.Operation.SystemBkpRestr);
            }

        }

        /// <summary>
        /// CharSet.Unicode binds the wide-character entry points, so names outside the ANSI code
        /// page come back intact in WIN32_FIND_DATA.
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr FindFirstFile(string lpFileName, ref WIN32_FIND_DATA lpFindFileData);

        /// <summary>
        /// Returns false both at the end of the listing and on error, and the do-while loop stops
        /// in either case.
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool FindNextFile(IntPtr hFindFile, ref WIN32_FIND_DATA lpFindFileData);

        /// <summary>
        /// Releases a handle returned by FindFirstFile; EnumerateSubFolders calls it exactly once
        /// per successful search.
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool FindClose(IntPtr hFindFile);
    }
}
