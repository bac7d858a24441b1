/*
 * Turns one chunk of transfer-engine output into progress updates, session log text, database
 * records and thumbnail lists. BackupOutputParser splits the chunk into lines and cuts each line
 * down to one self-closing tag. It reads the tag's attributes and rebuilds the local file path,
 * then updates running totals and the percentage before sending or buffering a progress message.
 * Lines reporting 100% add a record to the shared dbrecords list, which is flushed to the database
 * every 1000 records, and image files are added to sImageFileList. Totals, counters and several
 * buffers are class fields, so they carry over between calls for the same backup.
 */
using System;

using System.IO;

using System.Linq;

using System.Text;

using GarviNix.Utility;

using GarviNix.LDB;

using GarviNix.TCP;

using GarviNix.Progress;

using System.Collections.Generic;

using GarviNix.MFTEnumeration;
using static GarviNix.LDB.DedupUtility;

namespace GarviNix.BackupRestore

{

    public partial class Backup

    {

        /// <summary>
        /// Returns false when the chunk is empty, or when any step throws; in the throwing case
        /// objGlobal.OPER_ABORT is set and the exception is traced. Otherwise it returns true.
        /// OtherEnginedCumSize is bytes already counted by other engines and is added into the
        /// running transferred total. bEnumComplete lets the percentage be computed even before
        /// objGlobal.IsNonDedupEnumCompleted is set. backupSetName is only checked for the "Default
        /// BackupSet_" prefix. Several objEngine fields are updated here and persist for later
        /// calls: dCumSize, dSyncCumSize, nTotRetryCount, no_mirror_src, OpName and the hash sets.
        /// </summary>
        private bool BackupOutputParser(string sXMLData, Util objUtil, ref GlobalType.ENGINE objEngine, Int64 OtherEnginedCumSize, ref Int64 hwnd, bool bEnumComplete, string backupSetName)

        {

            // Index into sFileLines. The empty entries left between a \r and a \n advance it too,
            // which matters for the every-100-lines log flush below.
            Int64 Findex = 0;

            // Raw lines of the chunk; only non-empty entries are parsed.
            string[] sFileLines = null;

            // Holds the current line, narrowed down to its single tag; every attribute is read
            // from it.
            StringBuilder sbFileData = null;

            // Collects [SUCCESS] lines for completed files between flushes to the session log.
            StringBuilder strbuLogData = null;

            // In the WiFi-map zip case, collects progress messages as XML text in place of sending
            // them; written to the session .txt file.
            StringBuilder strbuBackedupDat = null;

            // Local path of the current file as it is rebuilt. It ends up as the path used for
            // logging, hash-set keys, image checks, file details and the thumbnail list.
            StringBuilder sbTemp = null;

            // Destination-side path built only for records; it becomes FilePath for local backups.
            StringBuilder sbTempOp = null;

            // Holds sbTemp, prefixed for the local machine set with the part of sDestPath from the
            // machine backup folder onward; its Unix form is used for upload-type and no-mirror
            // destination paths.
            StringBuilder sbTempFileOnly = null;

            StringBuilder sbTimeElapsed = null;

            // Text of the file_ver attribute, parsed later as the record's FileVersion.
            StringBuilder sbPkt = null;

            StringBuilder sbEstiTime = null;

            // Numeric part of rate_trf; its zero test below decides whether the engine's rate text
            // is kept.
            Double dBytesTransferRate = 0;

            bool bDisplay = true;

            // Counts FILE IN SYNC lines within this call so that only every fifth one is
            // displayed; it restarts at zero on each call.
            int iTempDispCount = 0;

            // Log entry text for a completed file. It is left empty for FILE IN SYNC lines, so
            // those never produce a [SUCCESS] log line.
            StringBuilder sbAddToDB = null;

            // Receives the size output of GetFileFolderDetails; the record size comes from the
            // size attribute instead.
            Int64 TotalSize = 0;

            // Receives the second output of GetFileFolderDetails, which is stored as the record's
            // LastDateModified.
            string tempDirName = "";

            // Result of Util.CheckforImageFile for the current completed line. A value of 1 adds
            // the file to the thumbnail list, 2 only picks up the destination path, and any other
            // value does neither.
            int nReturn = 0;

            TimeSpan tsTimeDiff1, tsTimeDiff3;

            int nProgressCount = 0;

            // Attributes parsed from one line. This local is a different object from the
            // this.progressdata field, which holds the cumulative sizes used for totals below.
            GlobalType.Progress progressdata = new GlobalType.Progress();

            // Display path built for machine backup sets; the local machine set logs this path in
            // place of sbTemp.
            string sRevisedName = string.Empty;

            // Filled from enc_name and folder_id only in the application-mode 2 or 3 or
            // local-backup branch; otherwise they stay empty and are stored that way in records
            // and zip paths.
            string sencriptName = string.Empty;

            string sFolderID = string.Empty;

            string strHostName = string.Empty;

            try
            {

            // Batch size for flushing dbrecords. Both branches choose 1000, so every flush below
            // happens at nonzero multiples of 1000 records.
            if (objGlobal.IDRIVEAPPLICATION == 2 || objGlobal.IDRIVEAPPLICATION == 3 || objEngine.bIsLocalBackup)

                nProgressCount = 1000;

            else

                nProgressCount = 1000;

            
            // Computer name for this user. It is the fallback MPCName of records and part of
            // destination and WiFi zip paths, and it is recomputed before each thumbnail list
            // write.
            strHostName = objUtil.GetCompName(objEngine.sUsername);


            // An empty chunk returns false without setting OPER_ABORT, unlike the failure paths
            // below.
            if (string.IsNullOrEmpty(sXMLData))

                return false;

            try

            {

                // Splitting on both \r and \n turns a \r\n pair into a line plus an empty entry.
                // Empty entries are skipped in the loop but still advance Findex.
                sFileLines = sXMLData.Split(new char[] { '\r', '\n' });

            }

            catch (Exception ex)

            {

                // A split failure aborts the whole operation and traces the full raw chunk along
                // with the exception.
                objGlobal.OPER_ABORT = true;

                objUtil.Write_Trace("Error in Split(BackupOutputParser) - " + ex.ToString() + Environment.NewLine + "sXMLData = " + Environment.NewLine + sXMLData);

                return false;

            }

            // From here on only sFileLines is read.
            sXMLData = string.Empty;


            if (sFileLines.Length >= 0)

            {

                // These are initial capacities only; the builders grow as needed.
                strbuLogData = new StringBuilder(115 * MAX_PATH_LEN);

                strbuBackedupDat = new StringBuilder(115 * MAX_PATH_LEN);

                sbFileData = new StringBuilder(MAX_PATH_LEN * 2);

                sbTempOp = new StringBuilder(MAX_PATH_LEN);

                sbAddToDB = new StringBuilder(MAX_PATH_LEN);

                sbTemp = new StringBuilder(MAX_PATH_LEN);

                sbTempFileOnly = new StringBuilder(MAX_PATH_LEN);

                sbTimeElapsed = new StringBuilder(100);

                sbPkt = new StringBuilder(50);

                sbEstiTime = new StringBuilder(50);


                // The WiFi session file name defaults to the engine's session file when it is
                // still empty. Util.CreateTimeStampFile receives it by ref after each zip save.
                if (string.IsNullOrEmpty(sWiFiSessionFile))

                {

                    sWiFiSessionFile = objEngine.sSessionFile;

                }

                // Each line is handled on its own except for the shared counters and buffers. The
                // per-line builders are emptied first so that nothing leaks over from the previous
                // line.
                for (Findex = 0; Findex < sFileLines.Length; Findex++)

                {
                    // Recreated for each line. A line without a valid tag therefore reaches the
                    // 100% check with a fresh object's values, not an earlier line's per, op or
                    // size.
                    progressdata = new GlobalType.Progress();

                    if (!string.IsNullOrEmpty(sFileLines[Findex]))

                    {

                        if (sbTemp.Length > 0)

                            sbTemp.Remove(0, sbTemp.Length);


                        if (sbTempFileOnly.Length > 0)

                            sbTempFileOnly.Remove(0, sbTempFileOnly.Length);


                        if (sbTimeElapsed.Length > 0)

                            sbTimeElapsed.Remove(0, sbTimeElapsed.Length);


                        if (sbPkt.Length > 0)

                            sbPkt.Remove(0, sbPkt.Length);


                        if (sbEstiTime.Length > 0)

                            sbEstiTime.Remove(0, sbEstiTime.Length);


                        if (sbTempOp.Length > 0)

                            sbTempOp.Remove(0, sbTempOp.Length);


                        if (sbFileData.Length > 0)

                            sbFileData.Remove(0, sbFileData.Length);


                        // sbFileData is refilled with the raw line and then narrowed to the tag by
                        // the two cuts below.
                        sbFileData.Append(sFileLines[Findex]);


                        // Text before the first '<' is dropped. When '<' is already at index 0
                        // nothing is cut; when there is no '<' the line stays as is and fails the
                        // tag test below.
                        int intReadChar = sbFileData.ToString().IndexOf('<');


                        string strIndexRead = string.Empty;


                        if (intReadChar > 0)

                        {

                            strIndexRead = sbFileData.ToString().Substring(intReadChar);


                            if (sbFileData.Length > 0)

                                sbFileData.Remove(0, sbFileData.Length);


                            sbFileData.Append(strIndexRead);

                        }


                        // Text after the last "/>" is dropped, keeping the two closing characters.
                        // Example: xx <f fname="a" per="100%"/> yy becomes <f fname="a"
                        // per="100%"/> after both cuts.
                        intReadChar = sbFileData.ToString().LastIndexOf("/>");


                        if (intReadChar > 0)

                        {

                            strIndexRead = sbFileData.ToString().Substring(0, (intReadChar + 2));

                            if (sbFileData.Length > 0)

                                sbFileData.Remove(0, sbFileData.Length);


                            if (!string.IsNullOrEmpty(strIndexRead))

                                sbFileData.Append(strIndexRead);

                        }

                        // Only a line that still contains '<' and ends with "/>" is parsed.
                        // Anything else goes straight to the 100% check with a fresh, empty
                        // progress object.
                        if (sbFileData.ToString().Contains("<") && sbFileData.ToString().EndsWith("/>"))

                        {

                            sbPkt.Append(Util.GetAttributeValue("file_ver=\"", sbFileData.ToString()));


                            // When isopenfile, isnewcygwin and isnewopenfilebackup are all set and
                            // bRsync is off, fname is prefixed with part of sDestPath. Local
                            // backups always use the next-to-last character. Remote dedup server
                            // users get everything after the first character, and other remote
                            // users get the last two. Example with sDestPath "/E/": local gives
                            // "E", remote dedup gives "E/", remote non-dedup gives "E/". sDestPath
                            // must hold at least two characters, or Substring throws into the
                            // outer catch.
                            if (objEngine.isopenfile && objEngine.isnewcygwin && objEngine.isnewopenfilebackup && !objEngine.bRsync)

                            {


                                if (UtilDedup.Instance.IsDedupServerUser(objEngine.sUsername))

                                {

                                    if (objEngine.bIsLocalBackup)
                                    {
                                        progressdata.fname = (objEngine.sDestPath.Substring(objEngine.sDestPath.Length - 2, 1) + Util.GetAttributeValue("fname=\"", sbFileData.ToString()));
                                    }
                                    else
                                    {
                                        progressdata.fname = (objEngine.sDestPath.Substring(1) + Util.GetAttributeValue("fname=\"", sbFileData.ToString()));

                                    }

                                }

                                else

                                {

                                    if (objEngine.bIsLocalBackup)
                                    {
                                        progressdata.fname = (objEngine.sDestPath.Substring(objEngine.sDestPath.Length - 2, 1) + Util.GetAttributeValue("fname=\"", sbFileData.ToString()));
                                    }
                                    else
                                    {
                                        progressdata.fname = (objEngine.sDestPath.Substring(objEngine.sDestPath.Length - 2, 2) + Util.GetAttributeValue("fname=\"", sbFileData.ToString()));
                                    }
                                }

                            }

                            else

                            {

                                progressdata.fname = Util.GetAttributeValue("fname=\"", sbFileData.ToString());

                            }




                            // Size, percent and rate stay as attribute text; they are converted to
                            // numbers only where they are summed or formatted.
                            progressdata.size = Util.GetAttributeValue("size=\"", sbFileData.ToString());

                            progressdata.per = Util.GetAttributeValue("per=\"", sbFileData.ToString());

                            progressdata.rate_trf = Util.GetAttributeValue("rate_trf=\"", sbFileData.ToString());


                            dBytesTransferRate = Util.KeepOnlyNumbers(progressdata.rate_trf);

                            #region _BRIVEDOR_APPLICATION_


                            // In application mode 2 or 3, or for local backups, fname loses a
                            // leading "/cygdrive" and then one leading slash. For example,
                            // /cygdrive/c/dir/a.txt becomes c/dir/a.txt. The encrypted name and
                            // folder id are read only in this branch.
                            if (objGlobal.IDRIVEAPPLICATION == 2 || objGlobal.IDRIVEAPPLICATION == 3 || objEngine.bIsLocalBackup)

                            {

                                if (progressdata.fname.StartsWith("/cygdrive"))

                                    progressdata.fname = progressdata.fname.Substring("/cygdrive".Length);


                                if (progressdata.fname.StartsWith("/"))

                                    progressdata.fname = progressdata.fname.Substring(1);


                                sencriptName = Util.GetAttributeValue("enc_name=\"", sbFileData.ToString());

                                sFolderID = Util.GetAttributeValue("folder_id=\"", sbFileData.ToString());
                            }
    #endregion _BRIVEDOR_APPLICATION_
                            // A zero or non-numeric rate is replaced by a random rate text of 500
                            // to 999 kB/s, since Random.Next excludes its upper bound. If that
                            // call throws, "500kB/s" is used. A nonzero rate keeps the engine's
                            // own text.
                            if (dBytesTransferRate == 0)
                            {
                                try
                                {
                                    int rndtmp = rndSpeed.Next(500, 1000);
                                    progressdata.rate_trf = rndtmp.ToString() + "kB/s";
                                }
                                catch
                                {
                                    progressdata.rate_trf = "500kB/s";
                                }
                            }
                            else
                            {
                                dBytesTransferRate = dBytesTransferRate + (0.75 * dBytesTransferRate);
                            }
                            
                            // trf_type selects the operation. FULL, INCREMENTAL and FILE IN SYNC
                            // are mapped below to the codes "1", "2" and "4" that the rest of the
                            // method tests. Any other value is kept as received and takes none of
                            // the per-type record branches.
                            progressdata.op = Util.GetAttributeValue("trf_type=\"", sbFileData.ToString());

                            progressdata.tot_sz = Util.GetAttributeValue("tot_sz=\"", sbFileData.ToString());


                            // Missing totals become "0", so the later Int64 conversions of tot_sz
                            // and tottrf_sz start from numeric text.
                            if (progressdata.tot_sz == null || progressdata.tot_sz == "")

                                progressdata.tot_sz = "0";


                            progressdata.tottrf_sz = Util.GetAttributeValue("tottrf_sz=\"", sbFileData.ToString());


                            if (progressdata.tottrf_sz == null || progressdata.tottrf_sz == "")

                                progressdata.tottrf_sz = "0";
                            bDisplay = true;


                            // FULL and INCREMENTAL lines set IsNormalBackup and clear
                            // objEngine.nTotRetryCount.
                            if (progressdata.op == "FULL")
                            {
                                progressdata.op = "1";

                                IsNormalBackup = true;

                                objEngine.nTotRetryCount = 0;
                            }
                            
                            else if (progressdata.op == "INCREMENTAL")
                            {
                                progressdata.op = "2";

                                IsNormalBackup = true;

                                objEngine.nTotRetryCount = 0;
                            }

                            else if (progressdata.op == "FILE IN SYNC")

                            {
                                // Sync lines are hidden unless the counter reaches a multiple of
                                // 5, at which point display is re-enabled and the counter
                                // restarts. Example: in one call the first four sync lines are
                                // hidden and the fifth is shown.
                                bDisplay = false;

                                progressdata.op = "4";

                                IsNormalBackup = true;


                                iTempDispCount++;

                                if (iTempDispCount % 5 == 0)

                                {

                                    iTempDispCount = 0;

                                    bDisplay = true;

                                }

                            }

                            // With fewer than 100 files in total every line is displayed,
                            // overriding the sync throttling above.
                            if (objGlobal.TotalFileCnt < 100)

                            {

                                bDisplay = true;

                            }


                            // Separators are normalised by direction: for backups FILE_SYEP_FWD
                            // becomes FILE_SYEP_BWD, and for other operation types it is the
                            // reverse.
                            if (objEngine.opType.ToLowerInvariant() == ENG_OP_BACKUP)

                                sbTemp.Append(progressdata.fname.Replace(FILE_SYEP_FWD, FILE_SYEP_BWD));

                            else

                                sbTemp.Append(progressdata.fname.Replace(FILE_SYEP_BWD, FILE_SYEP_FWD));

                            // For the local machine backup set, sbTempFileOnly starts with the
                            // part of sDestPath from "/"+IBMACHINEBACKUP+"/" onward. If that text
                            // is absent, IndexOf gives -1 and Substring throws into the outer
                            // catch.
                            if (objEngine.sBksetName.ToLowerInvariant() == IBMACHINEBKSETLOCAL.ToLowerInvariant())
                            {
                                sbTempFileOnly.Append(objEngine.sDestPath.Substring(objEngine.sDestPath.IndexOf("/" + IBMACHINEBACKUP + "/")));
                            }

                            sbTempFileOnly.Append(sbTemp);

                            // Elapsed time is measured from objGlobal.SystemBackupStartTime for
                            // upload type "6" and from OPER_STARTTIME otherwise.
                            if (objEngine.sUtilityUploadType == "6")
                            {
                                DateTime timNow = DateTime.Now;
                                tsTimeDiff1 = timNow.Subtract(objGlobal.SystemBackupStartTime);
                            }
                            else
                            {
                                DateTime timNow = DateTime.Now;
                                tsTimeDiff1 = timNow.Subtract(OPER_STARTTIME);
                            }
                            int intHours = (int)(tsTimeDiff1.TotalHours);
                            string strHours = intHours.ToString();


                            // The hour field is zero-padded to at least two digits, and beyond
                            // that to its own length. For example, 5 hours gives 05:mm:ss, and 123
                            // hours builds the format D3 and gives 123:mm:ss. Whole days are
                            // counted in the hours.
                            if (strHours.Length < 2)

                                strHours = "2";

                            else

                                strHours = Convert.ToString(strHours.Length);
                            // A formatting failure leaves sbTimeElapsed empty and does not stop
                            // the line.
                            try
                            {

                                sbTimeElapsed.Append(string.Format("{0:D" + strHours.Trim() + "}:{1:D2}:{2:D2}", (int)(tsTimeDiff1.TotalHours), tsTimeDiff1.Minutes, tsTimeDiff1.Seconds));

                            }
                            catch { }


                            #region _NO_MIRROR_TRF_
                            // In no-mirror mode, Full, Incremental and Sync lines have their path
                            // rebuilt as a root taken from objEngine.no_mirror_src plus the
                            // relative sbTemp. When no_mirror_src or sbTemp is empty, sbTemp is
                            // left as parsed. Lines outside no-mirror mode take the drive-letter
                            // repair in the else branch instead.
                            if (objGlobal.NO_MIRROR_TRF && (progressdata.op.ToLowerInvariant() == "1" || progressdata.op.ToLowerInvariant() == "2" || progressdata.op.ToLowerInvariant() == "4"))

                            {
                                    if (!string.IsNullOrEmpty(objEngine.no_mirror_src) && sbTemp.Length > 0)

                                    {

                                        #region if (!(string.IsNullOrEmpty(objEngine.no_mirror_src)))


                                        string sTempRstSource = string.Empty;


                                        // The source root is made to end with FILE_SYEP_FWD. The
                                        // change is written to objEngine, so it persists for later
                                        // lines and calls.
                                        if (!objEngine.no_mirror_src.EndsWith(FILE_SYEP_FWD))

                                            objEngine.no_mirror_src += (FILE_SYEP_FWD);


                                        // For set names starting with Constants.SQL_BKPSET, the
                                        // root is cut before the last Constants.SQL_BKP_FOLDER.
                                        // The OFFICE365, VMWARE and HYPERV set prefixes below work
                                        // the same way with their own folder constants; OFFICE365
                                        // uses IndexOf and the others use LastIndexOf. Each
                                        // requires its folder text to be present in no_mirror_src,
                                        // or Substring throws into the outer catch.
                                        if (objEngine.sBksetName.StartsWith(Constants.SQL_BKPSET))

                                        {

                                            sTempRstSource = objEngine.no_mirror_src.Substring(0, objEngine.no_mirror_src.LastIndexOf(Constants.SQL_BKP_FOLDER)) + sbTemp.ToString();

                                        }

                                        else if (objEngine.sBksetName.StartsWith(Constants.OFFICE365_BKPSET))
                                        {
                                            sTempRstSource = objEngine.no_mirror_src.Substring(0, objEngine.no_mirror_src.IndexOf(Constants.OFFICE365_BKP_FOLDER)) + sbTemp.ToString();
                                        }

                                        else if (objEngine.sBksetName.StartsWith(Constants.EXCH_BKPSET))

                                        {
                                            // ExchVersion is read from the user profile for every
                                            // such line. Versions 2010 and 2013 cut the root
                                            // before Constants.EXCH_BACKUP_FOLDER, while 2000,
                                            // 2003 and 2007 append sbTemp to the whole root. Any
                                            // other or unparsable value leaves sTempRstSource
                                            // empty, so sbTemp ends up empty.
                                            string strExchVersion = String.Empty;
                                            int iExchVersion = 0;
                                            objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON, (FILE_SYEP_BWD + IBWINIDRIVEINI), ELMERAIDRIVE, "ExchVersion", ref strExchVersion);
                                            int.TryParse(strExchVersion, out iExchVersion);
                                            if (iExchVersion == 2010 || iExchVersion == 2013)
                                            {
                                                sTempRstSource = objEngine.no_mirror_src.Substring(0, objEngine.no_mirror_src.IndexOf(Constants.EXCH_BACKUP_FOLDER)) + sbTemp.ToString();
                                            }
                                            else if(iExchVersion == 2003 || iExchVersion == 2007 || iExchVersion == 2000)
                                            {
                                                sTempRstSource = objEngine.no_mirror_src + sbTemp.ToString();
                                            }
                                        }

                                        else if (objEngine.sBksetName.StartsWith(Constants.EXCH_BRICK_BKPSET))
                                        {
                                            // Same version test as above. For 2010 and 2013, the
                                            // cut before Constants.EXCH_BRICK_BKPSET_FOLDER is
                                            // used only when brickstats.txt exists in the common
                                            // app-data folder; without that file the whole root is
                                            // kept. sTempRstSource briefly holds that file's path.
                                            string strExchVersion = String.Empty;
                                            int iExchVersion = 0;
                                            objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON, (FILE_SYEP_BWD + IBWINIDRIVEINI), ELMERAIDRIVE, "ExchVersion", ref strExchVersion);
                                            int.TryParse(strExchVersion, out iExchVersion);
                                            if (iExchVersion == 2010 || iExchVersion == 2013)
                                            {
                                                sTempRstSource = Path.Combine(APPDATA_PATH + IBCOMMON, "brickstats.txt");
                                                if (File.Exists(sTempRstSource))
                                                {
                                                    sTempRstSource = objEngine.no_mirror_src.Substring(0, objEngine.no_mirror_src.IndexOf(Constants.EXCH_BRICK_BKPSET_FOLDER)) + sbTemp.ToString();

                                                }
                                                else
                                                {
                                                    sTempRstSource = objEngine.no_mirror_src + sbTemp.ToString();
                                                }
                                            }
                                            else if (iExchVersion == 2003 || iExchVersion == 2007 || iExchVersion == 2000)
                                            {
                                                sTempRstSource = objEngine.no_mirror_src + sbTemp.ToString();
                                            }
                                        }

                                        else if (objEngine.sBksetName.StartsWith(Constants.VMWARE_BKPSET))

                                        {
                                            sTempRstSource = objEngine.no_mirror_src.Substring(0, objEngine.no_mirror_src.LastIndexOf(Constants.VMWARE_BKP_FOLDER)) + sbTemp;

                                        }
                                        else if (objEngine.sBksetName.StartsWith(Constants.HYPERV_BKPSET))

                                        {
                                            sTempRstSource = objEngine.no_mirror_src.Substring(0, objEngine.no_mirror_src.LastIndexOf(Constants.HYPV_BKP_FOLDER)) + sbTemp;

                                        }

                                        else

                                        {
                                            // For all other sets, aclupload operations drop an
                                            // IBMachineBackup\ segment from sbTemp. A non-empty
                                            // sDikImageDest then replaces no_mirror_src as the
                                            // root.
                                            if (objEngine.OpName.ToLowerInvariant() == "aclupload")
                                            {
                                                sbTemp = sbTemp.Replace("IBMachineBackup\\", "");
                                            }
                                            if (!(String.IsNullOrEmpty(sDikImageDest)))
                                            {
                                                sTempRstSource = sDikImageDest + sbTemp;

                                            }
                                            else
                                            {
                                                sTempRstSource = objEngine.no_mirror_src + sbTemp;
                                            }

                                        }


                                        // sbTemp is replaced by the rebuilt path, and for backups
                                        // it is then converted with Util.ConvertToWinPath.
                                        if (sbTemp.Length > 0)

                                            sbTemp.Remove(0, sbTemp.Length);


                                        sbTemp.Append(sTempRstSource);


                                        if (objEngine.opType.ToLowerInvariant() == ENG_OP_BACKUP)

                                        {

                                            sTempRstSource = Util.ConvertToWinPath(sbTemp.ToString());


                                            if (sbTemp.Length > 0)

                                                sbTemp.Remove(0, sbTemp.Length);


                                            sbTemp.Append(sTempRstSource);

                                        }


                                        #endregion


                                    }

                            }
                            else
                            {

                                // Outside no-mirror mode, a backup path gets a colon inserted at
                                // index 1 when its second character is FILE_SYEP_BWD and it does
                                // not start with FILE_SYEP_UNC. A drive-letter path written as
                                // X<sep>dir thus becomes X:<sep>dir.
                                if ((objEngine.opType.ToLowerInvariant() == ENG_OP_BACKUP) && (sbTemp.Length >= 2) && (sbTemp.ToString().Substring(1, 1) == FILE_SYEP_BWD) && (sbTemp.ToString().Substring(0, 2) != FILE_SYEP_UNC))

                                {

                                    sbTemp = sbTemp.Insert(1, ":");

                                }

                            }
                            #endregion _NO_MIRROR_TRF_


                            // Sync bytes are added to dSyncCumSize only for a completed sync line
                            // whose path passes Util.CheckDupListHshSet on HSH_SYNC_UNIQUE. Other
                            // lines raise dCumSize to tottrf_sz but never lower it, so a smaller
                            // value from a late line is ignored.
                            if (progressdata.op == "4" && progressdata.per == "100%" && Util.CheckDupListHshSet(ref objEngine.HSH_SYNC_UNIQUE, sbTemp.ToString()))

                                objEngine.dSyncCumSize += Int64.Parse(Util.ConvertToType("Int64", progressdata.size));


                            else if (progressdata.op != "4" && objEngine.dCumSize < Int64.Parse(Util.ConvertToType("Int64", progressdata.tottrf_sz)))

                                objEngine.dCumSize = Int64.Parse(Util.ConvertToType("Int64", progressdata.tottrf_sz));


                            // TotalCumTrfSize is a high-water mark of earlier, this engine's,
                            // synced and other engines' bytes, and it only grows. Example:
                            // prvCumSize 100, dCumSize 400, dSyncCumSize 50 and
                            // OtherEnginedCumSize 0 give 550; a later sum of 500 leaves it at 550.
                            if ((prvCumSize + objEngine.dCumSize + objEngine.dSyncCumSize + OtherEnginedCumSize) > TotalCumTrfSize)
                            {

                                TotalCumTrfSize = prvCumSize + objEngine.dCumSize + objEngine.dSyncCumSize + OtherEnginedCumSize;

                            }

                            this.progressdata.TotalBackedUpFileSize = TotalCumTrfSize;

                            // RemainTrfSize is the set size minus transferred and synced bytes; it
                            // goes negative when those totals exceed TotalBkSetSize.
                            RemainTrfSize = objGlobal.TotalBkSetSize - (TotalCumTrfSize + this.progressdata.TotalSyncFileSize);

                            DateTime dtTemp0 = DateTime.Now;

                            // tsTimeDiff3 is the time since TOTAL_TRF_TIME with retry and pause
                            // time taken out. Each is subtracted only when the remaining span is
                            // at least that long, so these steps never make it negative. Its
                            // seconds are passed along with each progress message.
                            tsTimeDiff3 = dtTemp0.Subtract(TOTAL_TRF_TIME);


                            if (tsTimeDiff3 >= TOTAL_RETRY_TIME)

                                tsTimeDiff3 -= TOTAL_RETRY_TIME;


                            if (tsTimeDiff3 >= TOTAL_PAUSE_TIME)

                                tsTimeDiff3 -= TOTAL_PAUSE_TIME;


                            // The estimate comes from the tEstdTime field and is not computed
                            // here. Only its Hours, Minutes and Seconds components are shown, so
                            // whole days drop out: 90061 seconds shows as 01:01:01.
                            TimeSpan timespan = TimeSpan.FromSeconds(tEstdTime);

                            sbEstiTime.Append(string.Format("{0:D2}:{1:D2}:{2:D2}", timespan.Hours, timespan.Minutes, timespan.Seconds));


                            // For backups of default sets, GetTotalBackedUpSize from
                            // this.progressdata replaces TotalCumTrfSize, both in the percentage
                            // and in TotalSize.
                            bool isDefaultBkset = (objEngine.opType.ToLowerInvariant() == ENG_OP_BACKUP && backupSetName.StartsWith("Default BackupSet_")) ? true : false;

                            Int64 lTotalBackedupSize = this.progressdata.GetTotalBackedUpSize();

                            // The percentage is transferred bytes × 100 / set size. It is only
                            // ever raised, and only when the user is dedup or enumeration is
                            // complete. A zero set size skips the division. Example: 250 of 1000
                            // bytes gives 25, and a later 240 leaves it at 25.
                            if (objGlobal.TotalBkSetSize > 0)

                            {
                                double dblTotPercentage = ((isDefaultBkset) ? lTotalBackedupSize : TotalCumTrfSize) * 100d;


                                if (objEngine.IsDedupUser || objGlobal.IsNonDedupEnumCompleted || bEnumComplete)

                                    if ((nTotpercentage < (dblTotPercentage / objGlobal.TotalBkSetSize)))
                                    {
                                        nTotpercentage = (dblTotPercentage / objGlobal.TotalBkSetSize);
                                    }
                            }


                            // Clamped to the range 0 to 100 using the rounded value. The shown
                            // text is the floor, so 99.7 displays as 99.
                            if (Math.Round(nTotpercentage, 0) > 100)
                            {
                                nTotpercentage = 100;
                            }
                                


                            if (Math.Round(nTotpercentage, 0) < 0)
                            {
                                nTotpercentage = 0;   
                            }
                                

                            string strPercent = "";

                            // Before enumeration finishes for non-dedup users the percent text is
                            // empty, not a partial figure.
                            if (objEngine.IsDedupUser || objGlobal.IsNonDedupEnumCompleted || bEnumComplete)
                            {
                                strPercent = Convert.ToString(Math.Floor(nTotpercentage));
                            }

                            else

                                strPercent = "";


                            Progress.ProgressMessage.Data objProgressData = new Progress.ProgressMessage.Data();

                            // Machine backup sets, IBMachineBkset or the local variant, get a
                            // display path built from the destination path here. The following
                            // block fills their remaining message fields.
                            if (objEngine.sBksetName.ToLowerInvariant().Equals("IBMachineBkset".ToLowerInvariant()) || objEngine.sBksetName.ToLowerInvariant().Equals(IBMACHINEBKSETLOCAL.ToLowerInvariant()))
                            {
                                objProgressData.IsEntireMachineBackupIncremental = EntireMachineBackup.Instance.OperationType == EntireMachineBackupType.Incremental ? "1" : "0";
                                string sTempRstSource = string.Empty;
                                string strTemporary = sbTemp.ToString();
                                // For the local variant, the display root is the part of sDestPath
                                // after IBMACHINEBACKUP, a separator, the host name and one more
                                // character. If IBMACHINEBACKUP is not found, the root stays
                                // empty. For the other machine set, IBMACHINEBACKUP is simply
                                // removed from sDestPath.
                                if (objEngine.sBksetName.ToLowerInvariant().Equals(IBMACHINEBKSETLOCAL.ToLowerInvariant()))
                                {
                                    int nTmpIndex = objEngine.sDestPath.IndexOf(IBMACHINEBACKUP);
                                    if (nTmpIndex >= 0)
                                    {
                                        nTmpIndex = nTmpIndex + (IBMACHINEBACKUP + FILE_SYEP_FWD).Length;
                                        sTempRstSource = objEngine.sDestPath.Substring(nTmpIndex + objGlobal.HostName.Length + 1);
                                    }
                                }
                                else
                                {
                                    sTempRstSource = objEngine.sDestPath.Replace(IBMACHINEBACKUP, "");
                                }

                                // Leading separators and the computer or host name are stripped so
                                // the root becomes relative. The computer-name strip applies only
                                // when the server is not a dedup server.
                                if (!objEngine.IsDedupServer)
                                {
                                    sTempRstSource = sTempRstSource.TrimStart(FILE_SYEP_FWD.ToCharArray());
                                    sTempRstSource = sTempRstSource.TrimStart(FILE_SYEP_BWD.ToCharArray());
                                    if (sTempRstSource.StartsWith(objUtil.GetCompName(objEngine.sUsername)))
                                        sTempRstSource = sTempRstSource.TrimStart(objUtil.GetCompName(objEngine.sUsername).ToCharArray());
        
                                }
                                sTempRstSource = sTempRstSource.TrimStart(FILE_SYEP_FWD.ToCharArray());
                                sTempRstSource = sTempRstSource.TrimStart(FILE_SYEP_BWD.ToCharArray());
                                if (sTempRstSource.StartsWith(objGlobal.HostName))
                                    sTempRstSource = sTempRstSource.TrimStart(objGlobal.HostName.ToCharArray());
                                // The file path gets forward separators and a leading separator,
                                // and its no_mirror_src prefix is swapped for /root/. The result
                                // is converted with Util.ConvertToWinPath; an empty sbTemp makes
                                // Substring throw into the outer catch.
                                strTemporary = strTemporary.Replace(FILE_SYEP_BWD, FILE_SYEP_FWD);
                                if (strTemporary.Substring(0, 1) != FILE_SYEP_FWD)
                                    strTemporary = FILE_SYEP_FWD + strTemporary;
                                strTemporary = strTemporary.Replace(objEngine.no_mirror_src, FILE_SYEP_FWD + sTempRstSource + FILE_SYEP_FWD);
                                if (strTemporary.Substring(0) == FILE_SYEP_FWD && strTemporary.Substring(2) == FILE_SYEP_FWD)
                                    strTemporary = Util.ConvertToWinPath(strTemporary);
                                else
                                    strTemporary = Util.ConvertToWinPath(strTemporary);
                                string sFNameV10 = strTemporary;
                                try
                                {
                                    // The FileName shown to the user has the FILE_SYEP_UNC pair
                                    // replaced by a single FILE_SYEP_BWD. sRevisedName keeps the
                                    // converted path unchanged and is what the local machine set
                                    // logs.
                                    sFNameV10 = strTemporary.Replace(FILE_SYEP_UNC, FILE_SYEP_BWD);
                                }
                                catch (Exception)
                                {
                                }
                                objProgressData.FileName = sFNameV10;
                                sRevisedName = strTemporary;
                                // For the non-local machine set, sbTemp itself is replaced, so
                                // logging, hash keys and records below use the display path. The
                                // local set keeps its original sbTemp.
                                if (objEngine.sBksetName.ToLowerInvariant() != IBMACHINEBKSETLOCAL.ToLowerInvariant())
                                {
                                    sbTemp.Clear();
                                    sbTemp.Append(strTemporary);
                                }
                            }
                            else
                            {
                                objProgressData.FileName = sbTemp.ToString();
                                objProgressData.BackupType = progressdata.op;
                                objProgressData.FileSize = progressdata.size;

                                objProgressData.TotalSize = isDefaultBkset ? lTotalBackedupSize.ToString() : TotalCumTrfSize.ToString();

                                objProgressData.BackupSetSize = objGlobal.TotalBkSetSize.ToString();

                                objProgressData.TransferRate = progressdata.rate_trf;
                                objProgressData.PercentageCompleted = strPercent;
                                objProgressData.TimeElapsed = sbTimeElapsed.ToString();
                                objProgressData.EstimatedTimeLeft = sbEstiTime.ToString();
                                objProgressData.BackupStart = "0";
                                objProgressData.OpType = objEngine.opType;
                                objProgressData.UserName = objEngine.sUsername;
                                objProgressData.ProfileName = objEngine.sProfileUser;
                                objProgressData.CalledFrom = objEngine.sCalledFrom;
                                // When only required files are backed up, counts use
                                // TotalSyncCountDuringBackup and TotalFileConsideredForBackup in
                                // place of the global sync count and file total. Example: 1000
                                // considered, 300 succeeded and 200 synced give 500 backed up and
                                // 500 remaining.
                                if (!objGlobal.bBackupOnlyRequredFiles)
                                {
                                    objProgressData.BackedupFilesCount = ((objGlobal.TotalFileCnt_Succ + objGlobal.TotalFileCnt_Sync)).ToString();
                                    objProgressData.RemaingFilesCount = (objGlobal.TotalFileCnt - (objGlobal.TotalFileCnt_Succ + objGlobal.TotalFileCnt_Sync)).ToString();
                                }
                                else
                                {
                                    objProgressData.BackedupFilesCount = ((objGlobal.TotalFileCnt_Succ + TotalSyncCountDuringBackup)).ToString();
                                    objProgressData.RemaingFilesCount = (objGlobal.TotalFileConsideredForBackup - (objGlobal.TotalFileCnt_Succ) - TotalSyncCountDuringBackup).ToString();
                                }


                                // nTotTransferedSize adds the synced bytes held in
                                // this.progressdata to TotalCumTrfSize.
                                objProgressData.nTotTransferedSize = Int64.Parse(TotalCumTrfSize.ToString()) + this.progressdata.TotalSyncFileSize;

                                objProgressData.BackupSetName = objEngine.sBksetName;

                            }

                            // For machine sets the message is also mirrored into
                            // lastUpdatedProgressInfo. With upload type "6", the last stored
                            // message is reused with a fixed metadata file name, 2 remaining files
                            // and 99 percent, while sizes, rate and times are refreshed. TotalSize
                            // there is the backed-up size for remote backups and TotalCumTrfSize
                            // for local ones.
                            if (objEngine.sBksetName.ToLowerInvariant().Equals("IBMachineBkset".ToLowerInvariant()) || objEngine.sBksetName.ToLowerInvariant().Equals(IBMACHINEBKSETLOCAL.ToLowerInvariant()))
                            {
                                if (String.Compare(objEngine.sUtilityUploadType.Trim(), "6") == 0)
                                {
                                    objProgressData = lastUpdatedProgressInfo;
                                    objProgressData.BackupSetSize = objGlobal.TotalBkSetSize.ToString();
                                    objProgressData.FileName = "Uploading final Machine Backup metadata...";
                                    #region 14102015

                                    objProgressData.FileSize = lastUpdatedProgressInfo.FileSize = progressdata.size;

                                    if (!objEngine.bIsLocalBackup)
                                    {
                                        objProgressData.TotalSize = lastUpdatedProgressInfo.TotalSize = lTotalBackedupSize.ToString();
                                    }
                                    else
                                    {
                                        objProgressData.TotalSize = lastUpdatedProgressInfo.TotalSize = TotalCumTrfSize.ToString();
                                    }


                                    lastUpdatedProgressInfo.nTotTransferedSize = objProgressData.nTotTransferedSize = Int64.Parse(TotalCumTrfSize.ToString()) + this.progressdata.TotalSyncFileSize;

                                    objProgressData.TransferRate = lastUpdatedProgressInfo.TransferRate = progressdata.rate_trf;

                                    objProgressData.TimeElapsed = lastUpdatedProgressInfo.TimeElapsed = sbTimeElapsed.ToString();

                                    objProgressData.EstimatedTimeLeft = lastUpdatedProgressInfo.EstimatedTimeLeft = sbEstiTime.ToString();

                                    objProgressData.RemaingFilesCount = "2";

                                    objProgressData.PercentageCompleted = "99";
                                    #endregion 14102015

                                }
                                else
                                {

                                    // In the other upload types every field is set as in the
                                    // non-machine branch and copied into lastUpdatedProgressInfo.
                                    // The difference is that file counts always use
                                    // TotalFileCnt_Succ plus TotalFileCnt_Sync.
                                    objProgressData.BackupType = lastUpdatedProgressInfo.BackupType = progressdata.op;
                                    objProgressData.FileSize = lastUpdatedProgressInfo.FileSize = progressdata.size;
                                    objProgressData.TotalSize = lastUpdatedProgressInfo.TotalSize = isDefaultBkset ? lTotalBackedupSize.ToString() : TotalCumTrfSize.ToString();
                                    objProgressData.BackupSetSize = lastUpdatedProgressInfo.BackupSetSize = objGlobal.TotalBkSetSize.ToString();
                                    objProgressData.TransferRate = lastUpdatedProgressInfo.TransferRate = progressdata.rate_trf;
                                    objProgressData.PercentageCompleted = lastUpdatedProgressInfo.PercentageCompleted = strPercent;
                                    objProgressData.TimeElapsed = lastUpdatedProgressInfo.TimeElapsed = sbTimeElapsed.ToString();
                                    objProgressData.EstimatedTimeLeft = lastUpdatedProgressInfo.EstimatedTimeLeft = sbEstiTime.ToString();
                                    objProgressData.BackupStart = lastUpdatedProgressInfo.BackupStart = "0";
                                    objProgressData.OpType = lastUpdatedProgressInfo.OpType = objEngine.opType;
                                    objProgressData.UserName = lastUpdatedProgressInfo.UserName = objEngine.sUsername;
                                    objProgressData.ProfileName = lastUpdatedProgressInfo.ProfileName = objEngine.sProfileUser;
                                    objProgressData.CalledFrom = lastUpdatedProgressInfo.CalledFrom = objEngine.sCalledFrom;
                                    objProgressData.BackedupFilesCount = lastUpdatedProgressInfo.BackedupFilesCount = (objGlobal.TotalFileCnt_Succ + objGlobal.TotalFileCnt_Sync).ToString();
                                    objProgressData.RemaingFilesCount = lastUpdatedProgressInfo.RemaingFilesCount = (objGlobal.TotalFileCnt - (objGlobal.TotalFileCnt_Succ + objGlobal.TotalFileCnt_Sync)).ToString();
                                    lastUpdatedProgressInfo.nTotTransferedSize = objProgressData.nTotTransferedSize = Int64.Parse(TotalCumTrfSize.ToString()) + this.progressdata.TotalSyncFileSize;
                                    objProgressData.BackupSetName = lastUpdatedProgressInfo.BackupSetName = objEngine.sBksetName;

                                }
                            }
                            // A message goes out only when OpName is empty or one of backup,
                            // schbackup, restore and schrestore, and only while bDisplay is still
                            // true.
                            ProgressType iPrgType = Util.GetProgressType(ref objEngine);
                            bool bcondi = false;
                            if (!string.IsNullOrEmpty(objEngine.OpName))
                            {
                                if (objEngine.OpName.ToLowerInvariant() == "backup" || objEngine.OpName.ToLowerInvariant() == "schbackup" || objEngine.OpName.ToLowerInvariant() == "restore" || objEngine.OpName.ToLowerInvariant() == "schrestore")
                                {
                                    bcondi = true;
                                }
                            }
                            else
                                bcondi = true;


                            if (bcondi)
                            {
                                if (bDisplay == true)
                                {
                                    if (string.IsNullOrEmpty(objEngine.OpName))
                                    {
                                        // A null OpName becomes an empty string on the engine, so
                                        // the ToLowerInvariant calls below and on later lines do
                                        // not throw.
                                        objEngine.OpName = "";
                                    }

                                    // Both readiness flags are raised whenever a displayable line
                                    // is reached, even if no message is actually sent this time.
                                    IsLinkFilesProgressReady = true;

                                    objEngine.IsSyncFilesProgressReady = true;


                                    if (messageDispatcher != null)

                                    {

                                        string TempclientId = string.Empty;

                                        // OpType codes are schbackup 2, schrestore 3, backup 0,
                                        // restore 1, and anything else 4. Scheduled operations are
                                        // sent with an empty client id, interactive ones with
                                        // ClientID.
                                        OpType opTyp = (OpType)((objEngine.OpName.ToLowerInvariant() == "schbackup") ? 2 :
                                                                (objEngine.OpName.ToLowerInvariant() == "schrestore") ? 3 :
                                                                (objEngine.OpName.ToLowerInvariant() == "backup") ? 0 :
                                                                (objEngine.OpName.ToLowerInvariant() == "restore") ? 1 :
                                                                4);

                                        if (!(objEngine.OpName.ToLowerInvariant() == "schbackup" || objEngine.OpName.ToLowerInvariant() == "schrestore"))



                                            TempclientId = ClientID;

                                        else

                                            TempclientId = string.Empty;


                                        // Only every fifth displayable line is sent.
                                        // progressdisplaycount is a field, so the count carries
                                        // across calls. In the WiFi-map zip case nothing is sent;
                                        // each message is instead appended as XML to
                                        // strbuBackedupDat for the session .txt file.
                                        progressdisplaycount++;

                                        if (portableType != DriveConnectionType.WifiMap || (!objEngine.bWiFiZipFile))
                                        {
                                            if ((progressdisplaycount % 5) == 0)
                                            {
                                                progressdisplaycount = 0;
                                                ProgressMessage.SendProgressMessage(objProgressData, TempclientId, (int)iPrgType, opTyp, tsTimeDiff3.TotalSeconds);
                                            }

                                        }
                                        else
                                        {
                                            strbuBackedupDat.Append(Progress.ProgressMessage.BuildXMLOutput(objProgressData));
                                            strbuBackedupDat.Append(System.Environment.NewLine);
                                        }

                                    }
                                }
                            }
                        }


                        // Completed files, where per is exactly "100%", are counted, logged,
                        // batched as records and checked for thumbnails. Lines at any other
                        // percentage end here.
                        if (progressdata.per == "100%")

                        {

                            if (sbAddToDB.Length > 0)

                                sbAddToDB.Remove(0, sbAddToDB.Length);


                            // Image detection runs only for backups of non-sync lines, and never
                            // for rsync, local backups or either machine set. In all other cases
                            // nReturn is 0 and no thumbnail entry is made.
                            if ((objEngine.opType.ToLowerInvariant() == ENG_OP_BACKUP) && (progressdata.op.ToLowerInvariant() != "4") && (!(objEngine.bRsync)) && (!objEngine.bIsLocalBackup) && (objEngine.sBksetName.ToLowerInvariant() != "IBMachineBkset".ToLowerInvariant()) && (objEngine.sBksetName.ToLowerInvariant() != IBMACHINEBKSETLOCAL.ToLowerInvariant()))

                            {

                                nReturn = Util.CheckforImageFile(sbTemp.ToString());

                            }

                            else

                            {

                                nReturn = 0;

                            }

                            // The backup set type and the mpc attribute are read for every
                            // completed line; an empty mpc falls back to the computer name in
                            // records.
                            BackupSetType? currentBackupSetType = objUtil.GetBackupsetType(objEngine.sBksetName,objEngine.sUsername);

                            string strMPCName = Util.GetAttributeValue("mpc=\"", sbFileData.ToString());


                            // Full line: the path is passed to Util.CheckDupListHshSet on
                            // HSH_SYNC_UNIQUE with the result ignored. Everything else runs only
                            // when the same call on HSH_SUC_ERR returns true for the path.
                            if (progressdata.op.ToLowerInvariant() == "1")

                            {

                                Util.CheckDupListHshSet(ref objEngine.HSH_SYNC_UNIQUE, sbTemp.ToString());


                                if (Util.CheckDupListHshSet(ref objEngine.HSH_SUC_ERR, sbTemp.ToString()))

                                {

                                    // Backed-up bytes grow only for backup and schbackup
                                    // operations. The success count is not raised in the WiFi-map
                                    // zip case.
                                    if ((objEngine.OpName.ToLowerInvariant() == "backup") || (objEngine.OpName.ToLowerInvariant() == "schbackup"))

                                        TotBackedupSize += Int64.Parse(Util.ConvertToType("Int64", progressdata.size));


                                    if (!(objEngine.bWiFiZipFile && portableType == DriveConnectionType.WifiMap))

                                        objGlobal.TotalFileCnt_Succ += 1;

                                    // The log entry reads [Full <opType>][<path without
                                    // IBVER_EXTN>][Size: <formatted size>]. The local machine set
                                    // logs sRevisedName instead of sbTemp.
                                    sbAddToDB.Append("[Full " + objEngine.opType + "]");

                                    sbAddToDB.Append("[");


                                    if (objEngine.sBksetName.ToLowerInvariant() == IBMACHINEBKSETLOCAL.ToLowerInvariant())
                                    {
                                        sbAddToDB.Append(Util.RemoveSepcificString(sRevisedName.ToString(), IBVER_EXTN));
                                    }
                                    else
                                    {
                                        sbAddToDB.Append(Util.RemoveSepcificString(sbTemp.ToString(), IBVER_EXTN));

                                    }

                                    sbAddToDB.Append("]");


                                    sbAddToDB.Append("[Size: ");

                                    sbAddToDB.Append(Util.FormatSize(Int64.Parse(Util.ConvertToType("Int64", progressdata.size))));

                                    sbAddToDB.Append("]");

                                    // Records are produced only for backups that are not thumbnail
                                    // or logupload operations.
                                    if (objEngine.opType.ToLowerInvariant() == ENG_OP_BACKUP && objEngine.OpName.ToLowerInvariant() != "thumbnail" && objEngine.OpName.ToLowerInvariant() != "logupload")
                                    {


                                        // A checksum is queued for link creation only on a dedup
                                        // server for a dedup user, outside LocalBackup sets, and
                                        // when initial_checksum differs from the fixed literal in
                                        // the condition. The chk value goes in with the file's
                                        // Unix-style path minus its first character. Otherwise
                                        // progressdata.checksum stays unset and the record carries
                                        // it that way.
                                        if (objEngine.IsDedupServer && objEngine.IsDedupUser && (currentBackupSetType != BackupSetType.LocalBackup) && Util.GetAttributeValue("initial_checksum=\"", sbFileData.ToString()) != "000000000000000000000000000000NA")
                                        {

                                            progressdata.checksum = Util.GetAttributeValue("chk=\"", sbFileData.ToString());

                                            objFileLinkCreation.ObjEngine = objEngine;
                                            objFileLinkCreation.AddChecksumInfoToCreateLink(new KeyValuePair<string, ChecksumInfo>(progressdata.checksum, new ChecksumInfo { FilePath = Util.ConvertToUnixPath(Util.RemoveSepcificString(sbTemp.ToString(), IBVER_EXTN)).Substring(1) }));

                                        }
                                        // The batch is flushed before the current record is added,
                                        // whenever the list holds a nonzero multiple of
                                        // nProgressCount. Example: after 1000 records, the next
                                        // completed file flushes those 1000, clears the list and
                                        // is then added as record 1.
                                        if (dbrecords.Count % nProgressCount == 0 && dbrecords.Count != 0 && objEngine.opType.ToLowerInvariant() == ENG_OP_BACKUP)
                                        {

                                            // In the WiFi-map zip case the batch is saved into a
                                            // zip under the user's WiFiZip host folder and the
                                            // session file gets a new timestamp. Otherwise the
                                            // portable LDBNEW temporary database is renamed for
                                            // merging.
                                            if (objEngine.bWiFiZipFile && portableType == DriveConnectionType.WifiMap)
                                            {

                                                SaveZipFile(APPDATA_PATH + IBCOMMON + "\\" + objEngine.sUsername + "\\WiFiZip\\" + strHostName + "\\", APPDATA_PATH + objEngine.sIBTemp + "\\WiFiOutLog\\", objEngine, dbrecords);

                                                Util.CreateTimeStampFile(ref sWiFiSessionFile);

                                            }

                                            else

                                            {

                                                Util.RenameIBTFileForMerge(objGlobal.sPortablePath + "\\LDBNEW\\", sTempDBName_WiFi);

                                            }
                                            // The first record's MPCName stands for the whole
                                            // batch.
                                            string mpc =  dbrecords.Select(item => item.MPCName).FirstOrDefault();
                                            // Local backups enqueue a LOCALDB_INSERT request for
                                            // the batch; its last argument flags upload type "6".
                                            // Remote default sets, and cdp runs of dedup server
                                            // users, are written to a new GUID-named dump file,
                                            // inserted into the main database from it and given
                                            // status "0". cdp runs use the profile's default set
                                            // name. Any other batch is cleared without being
                                            // written here.
                                            if (objEngine.bIsLocalBackup)
                                            {

                                                DBInsert dbinsert = new DBInsert(objEngine.sUsername, objEngine.sProfileUser, DedupUtility.DBOpType.LOCALDB_INSERT, string.Empty, objEngine.bIsLocalBackup, objEngine.sBksetName, dbrecords,false,false,mpc, objEngine.sUtilityUploadType == "6");
                                                dbinsert.BkpStatus = "0";
                                                ManageDBWrapper.Instance.EnqueueRequest(dbinsert);

                                            }

                                            else

                                            {

                                                if ((currentBackupSetType == BackupSetType.Default) || (UtilDedup.Instance.IsDedupServerUser(objEngine.sUsername) && objEngine.OpName == "cdp"))
                                                {
                                                    string strTemp = ((objEngine.OpName == "cdp") ? "Default BackupSet_" + objEngine.sProfileUser : objEngine.sBksetName);
                                                    string dumpFilePath = Util.GetLocalPath() + string.Format(@"\IBCOMMON\{0}\{1}\Backup\{2}.txt", objEngine.sUsername, objEngine.sProfileUser, Guid.NewGuid());
                                                    CreateBackupDumpFile(dumpFilePath, dbrecords);
                                                    MainDatabaseOperations.Instance.Insert(new FileFoundEventArgs { BackupSetId = DedupUtility.GetBkpSetID(objEngine.sBksetName), BackupSetName = strTemp, DumpFilePath = dumpFilePath, ProfileName = objEngine.sProfileUser, UserName = objEngine.sUsername, IsCDPRequest = false, IsCleanupInsert = true, DeleteDumpFile = false, MPCName = mpc});
                                                    ServerOperationsManager.Instance.UpdateBackupStatusByDumpFile(strTemp, objEngine.sUsername, objEngine.sProfileUser, dumpFilePath, "0");
                                                }
                                            }

                                            dbrecords.Clear();


                                        }

                                        if ((objEngine.opType.ToLowerInvariant() == ENG_OP_BACKUP) && (objEngine.OpName.ToLowerInvariant() != "thumbnail") && (objEngine.OpName.ToLowerInvariant() != "logupload"))
                                        {

                                            // strDestPath is the Unix form of the local path with
                                            // doubled separators collapsed. strTempOpDestPath is
                                            // the Unix form of sbTempFileOnly.
                                            string strDestPath = Util.ConvertToUnixPath(sbTemp.ToString());
                                            strDestPath = strDestPath.Replace("//", "/");
                                            strDestPath = strDestPath.Replace("////", "/");

                                            string strTempOpDestPath = Util.ConvertToUnixPath(sbTempFileOnly.ToString());


                                            // sbTempOp is built in one of three ways. Mode 2 or 3,
                                            // or a local backup outside no-mirror mode: "/", then
                                            // PortableDiskID on a dedup server or the host name
                                            // otherwise, then strDestPath; host PC1 with /C/a.txt
                                            // gives /PC1/C/a.txt. Upload types "5" and "6": "/"
                                            // plus host plus strTempOpDestPath. Everything else:
                                            // sDestPath plus the relative path.
                                            if ((objGlobal.IDRIVEAPPLICATION == 2 || objGlobal.IDRIVEAPPLICATION == 3 || objEngine.bIsLocalBackup) && !objGlobal.NO_MIRROR_TRF)
                                            {

                                                        sbTempOp.Append(FILE_SYEP_FWD);

                                                        if (!objGlobal.NO_MIRROR_TRF)
                                                        {
                                                            if (objEngine.IsDedupServer)

                                                                sbTempOp.Append(objGlobal.PortableDiskID);

                                                            else

                                                                sbTempOp.Append(strHostName);
                                                        }

                                                        sbTempOp.Append(strDestPath);

                                            }
                                            else

                                            {

                                                if (objEngine.sUtilityUploadType == "5" || objEngine.sUtilityUploadType == "6")

                                                {

                                                    sbTempOp.Append(FILE_SYEP_FWD);

                                                    sbTempOp.Append(strHostName);

                                                    sbTempOp.Append(strTempOpDestPath);
                                                }

                                                else
                                                {

                                                    // A leading separator is dropped when sDestPath
                                                    // already ends with one, so joining them does not
                                                    // double it.
                                                    if ((strDestPath.StartsWith(FILE_SYEP_FWD)) && (objEngine.sDestPath.EndsWith(FILE_SYEP_FWD)))
                                                    {
                                                        strDestPath = strDestPath.TrimStart(FILE_SYEP_FWD.ToCharArray());
                                                    }
                                                    // In no-mirror mode sDestPath is prepended, except
                                                    // in application mode 2. When no_mirror_src is three
                                                    // characters long and ends sDestPath, mode 2 also
                                                    // puts no_mirror_src before strTempOpDestPath.
                                                    if (objGlobal.NO_MIRROR_TRF)
                                                    {
                                                        if (!(objGlobal.IDRIVEAPPLICATION == 2))
                                                            sbTempOp.Append(objEngine.sDestPath);
                                                        if (objEngine.no_mirror_src.Length == 3 && objEngine.sDestPath.EndsWith(objEngine.no_mirror_src))
                                                        {
                                                            if (objGlobal.IDRIVEAPPLICATION == 2)
                                                            { sbTempOp.Append(objEngine.no_mirror_src + strTempOpDestPath); }
                                                            else
                                                            { sbTempOp.Append(strTempOpDestPath); }
                                                        }
                                                        else
                                                        {
                                                            sbTempOp.Append(strTempOpDestPath);
                                                        }
                                                        
                                                    }
                                                    else
                                                    {
                                                        sbTempOp.Append(objEngine.sDestPath);
                                                        sbTempOp.Append(strDestPath);
                                                    }

                                                }

                                            }

                                            // Doubled separators are collapsed once the path is
                                            // built.
                                            if (sbTempOp != null && sbTempOp.Length > 0)
                                            {
                                                sbTempOp.Replace("//","/");
                                                sbTempOp.Replace("////","/");
                                            }
                                            // For the local machine set, a proc\sys\ segment is
                                            // rewritten to the \\?\GLOBALROOT\ prefix before
                                            // GetFileFolderDetails reads the file.
                                            if (objEngine.sBksetName.ToLowerInvariant() == IBMACHINEBKSETLOCAL.ToLowerInvariant())
                                            {
                                                sbTemp = sbTemp.Replace("proc\\sys\\", "\\\\?\\GLOBALROOT\\");
                                            }
                                            objUtil.GetFileFolderDetails(true, sbTemp.ToString(), "", out TotalSize, out tempDirName);


                                            // file_ver text is parsed as Int16; a value outside
                                            // that range throws into the outer catch.
                                            int iPkt = Int16.Parse(Util.ConvertToType("int16", sbPkt.ToString()));


                                            RecordDetails _objRec = new RecordDetails();

                                            // Local backups store sbTempOp as FilePath. Remote
                                            // full records store fname only for default sets or
                                            // cdp; otherwise FilePath keeps whatever RecordDetails
                                            // starts with.
                                            if (objEngine.bIsLocalBackup)

                                            {

                                                _objRec.FilePath = sbTempOp.ToString();

                                            }
                                            else
                                            {
                                                if ((currentBackupSetType == BackupSetType.Default) || (objEngine.OpName == "cdp"))
                                                {
                                                    _objRec.FilePath = progressdata.fname;
                                                }

                                            }

                                            _objRec.Size = Int64.Parse(Util.ConvertToType("Int64", progressdata.size));

                                            _objRec.FileVersion = iPkt;

                                            _objRec.LastDateModified = tempDirName;

                                            _objRec.FolderID = sFolderID;

                                            _objRec.MPCName = string.IsNullOrEmpty(strMPCName) ? strHostName : strMPCName;

                                            _objRec.EncFileName = sencriptName;

                                            _objRec.IsImageFile = (nReturn == 1) ? true : false;

                                            _objRec.Checksum = progressdata.checksum;

                                            // Local records are marked with SyncDate "NA".
                                            if (objEngine.bIsLocalBackup)

                                            {

                                                _objRec.SyncDate = "NA";

                                            }


                                            dbrecords.Add(_objRec);

                                            // For WiFi zip sessions the stored encrypted file is
                                            // added to the zip. On a dedup server it comes from
                                            // the user's BriveDorLocal disk folder, otherwise from
                                            // under sDestPath.
                                            if (objEngine.bWiFiZipFile)
                                            {
                                                if (objEngine.IsDedupServer)

                                                AddFiletoZip(APPDATA_PATH + IBCOMMON + "\\BriveDorLocal\\" + objEngine.sUsername + "\\" + objGlobal.PortableDiskID + "\\" + sFolderID + "\\" + sencriptName);

                                                else

                                                    AddFiletoZip(objEngine.sDestPath + sFolderID + "\\" + sencriptName);
                                            }

                                        }

                                    }

                                }


                            }

                            else if (progressdata.op.ToLowerInvariant() == "2")

                            {
                                // Incremental line: gating, counting and logging match the Full
                                // case. Differences: the batch flush test also excludes thumbnail
                                // and logupload, the zip save depends only on bWiFiZipFile, and
                                // there is no LDBNEW rename.
                                Util.CheckDupListHshSet(ref objEngine.HSH_SYNC_UNIQUE, sbTemp.ToString());

                                if (Util.CheckDupListHshSet(ref objEngine.HSH_SUC_ERR, sbTemp.ToString()))

                                {

                                    if ((objEngine.OpName.ToLowerInvariant() == "backup") || (objEngine.OpName.ToLowerInvariant() == "schbackup"))

                                        TotBackedupSize += Int64.Parse(Util.ConvertToType("Int64", progressdata.size));



                                    if (!(objEngine.bWiFiZipFile && portableType == DriveConnectionType.WifiMap))

                                        objGlobal.TotalFileCnt_Succ += 1;

                                    sbAddToDB.Append("[Incremental " + objEngine.opType + "]");

                                    sbAddToDB.Append("[");

                                    sbAddToDB.Append(Util.RemoveSepcificString(sbTemp.ToString(), IBVER_EXTN));

                                    sbAddToDB.Append("]");

                                    sbAddToDB.Append("[Size: ");

                                    sbAddToDB.Append(Util.FormatSize(Int64.Parse(Util.ConvertToType("Int64", progressdata.size))));

                                    sbAddToDB.Append("]");



                                    if (dbrecords.Count % nProgressCount == 0 && dbrecords.Count != 0 && objEngine.opType.ToLowerInvariant() == ENG_OP_BACKUP && objEngine.OpName.ToLowerInvariant() != "thumbnail" && objEngine.OpName.ToLowerInvariant() != "logupload")

                                    {
                                        if (objEngine.bWiFiZipFile)

                                        {

                                            SaveZipFile(APPDATA_PATH + IBCOMMON + "\\" + objEngine.sUsername + "\\WiFiZip\\" + strHostName + "\\", APPDATA_PATH + objEngine.sIBTemp + "\\WiFiOutLog\\", objEngine, dbrecords);

                                            Util.CreateTimeStampFile(ref sWiFiSessionFile);

                                        }
                                        string mpc =  dbrecords.Select(item => item.MPCName).FirstOrDefault();
                                        if (objEngine.bIsLocalBackup)
                                        {

                                            DBInsert dbinsert = new DBInsert(objEngine.sUsername, objEngine.sProfileUser, DedupUtility.DBOpType.LOCALDB_INSERT, string.Empty, objEngine.bIsLocalBackup, objEngine.sBksetName, dbrecords,false,false,mpc, objEngine.sUtilityUploadType == "6");
                                            dbinsert.BkpStatus = "0";
                                            ManageDBWrapper.Instance.EnqueueRequest(dbinsert);

                                        }

                                        else

                                        {

                                            if ((currentBackupSetType == BackupSetType.Default) || (UtilDedup.Instance.IsDedupServerUser(objEngine.sUsername) && objEngine.OpName == "cdp"))
                                            {
                                                string strTemp = ((objEngine.OpName == "cdp") ? "Default BackupSet_" + objEngine.sProfileUser : objEngine.sBksetName);
                                                string dumpFilePath = Util.GetLocalPath() + string.Format(@"\IBCOMMON\{0}\{1}\Backup\{2}.txt", objEngine.sUsername, objEngine.sProfileUser, Guid.NewGuid());
                                                CreateBackupDumpFile(dumpFilePath, dbrecords);
                                                MainDatabaseOperations.Instance.Insert(new FileFoundEventArgs { BackupSetId = DedupUtility.GetBkpSetID(objEngine.sBksetName), BackupSetName  = strTemp, DumpFilePath = dumpFilePath, ProfileName = objEngine.sProfileUser, UserName = objEngine.sUsername, IsCDPRequest = false, IsCleanupInsert = true, DeleteDumpFile = false, MPCName = mpc });
                                                ServerOperationsManager.Instance.UpdateBackupStatusByDumpFile(strTemp, objEngine.sUsername, objEngine.sProfileUser, dumpFilePath, "0");
                                            }
                                        }
                                        dbrecords.Clear();
                                    }

                                    if ((objEngine.opType.ToLowerInvariant() == ENG_OP_BACKUP) && (objEngine.OpName.ToLowerInvariant() != "thumbnail") && (objEngine.OpName.ToLowerInvariant() != "logupload"))
                                    {
                                        // Checksums are queued here without the LocalBackup
                                        // set-type test that Full lines use.
                                        if ((objEngine.IsDedupServer && objEngine.IsDedupUser) && Util.GetAttributeValue("initial_checksum=\"", sbFileData.ToString()) != "000000000000000000000000000000NA")
                                        {

                                            progressdata.checksum = Util.GetAttributeValue("chk=\"", sbFileData.ToString());

                                            objFileLinkCreation.ObjEngine = objEngine;
                                            objFileLinkCreation.AddChecksumInfoToCreateLink(new KeyValuePair<string, ChecksumInfo>(progressdata.checksum, new ChecksumInfo { FilePath = Util.ConvertToUnixPath(Util.RemoveSepcificString(sbTemp.ToString(), IBVER_EXTN)).Substring(1) }));

                                        }

                                        string strDestPath = Util.ConvertToUnixPath(sbTemp.ToString());
                                        strDestPath = strDestPath.Replace("//", "/");
                                        strDestPath = strDestPath.Replace("////", "/");

                                        string strTempOpDestPath = Util.ConvertToUnixPath(sbTempFileOnly.ToString());



                                        // sbTempOp is built the same three ways as for Full lines,
                                        // except that the host-path case is taken only for upload
                                        // type "5". In that case a dedup server gets a device
                                        // segment instead of the host name.
                                        if ((objGlobal.IDRIVEAPPLICATION == 2 || objGlobal.IDRIVEAPPLICATION == 3 || objEngine.bIsLocalBackup) && !objGlobal.NO_MIRROR_TRF)
                                        {
                                                sbTempOp.Append(FILE_SYEP_FWD);
                                                if (!objGlobal.NO_MIRROR_TRF)
                                                {
                                                    if (objEngine.IsDedupServer)

                                                        sbTempOp.Append(objGlobal.PortableDiskID);

                                                    else

                                                        sbTempOp.Append(strHostName);
                                                }

                                                    sbTempOp.Append(strDestPath);
                                        }

                                        else
                                        {

                                        if (objEngine.sUtilityUploadType == "5")

                                            {

                                                sbTempOp.Append(FILE_SYEP_FWD);

                                                if (objEngine.IsDedupServer)

                                                {
                                                    if (objEngine.sUtilityUploadType == "6" && objEngine.bIsLocalBackup)

                                                        sbTempOp.Append(objUtil.GetDeviceInfo(objEngine.sUsername).ServerRoot);
                                                    else
                                                        sbTempOp.Append(objGlobal.PortableDiskID);

                                                }
                                                else

                                                    sbTempOp.Append(strHostName);


                                                
                                                    sbTempOp.Append(strTempOpDestPath);
                                                }


                                            else

                                            {

                                                if ((strDestPath.StartsWith(FILE_SYEP_FWD)) && (objEngine.sDestPath.EndsWith(FILE_SYEP_FWD)))

                                                    strDestPath = strDestPath.TrimStart(FILE_SYEP_FWD.ToCharArray());

                                                if (objGlobal.NO_MIRROR_TRF)
                                                {
                                                    if (!(objGlobal.IDRIVEAPPLICATION == 2))
                                                        sbTempOp.Append(objEngine.sDestPath);
                                                    if (objEngine.no_mirror_src.Length == 3 && objEngine.sDestPath.EndsWith(objEngine.no_mirror_src))
                                                    {
                                                        
                                                            if (objGlobal.IDRIVEAPPLICATION == 2)
                                                            { sbTempOp.Append(objEngine.no_mirror_src + strTempOpDestPath); }
                                                            else
                                                            { sbTempOp.Append(strTempOpDestPath); }
                                                        
                                                    }
                                                    else
                                                    {
                                                        sbTempOp.Append(strTempOpDestPath);
                                                    }
                                                }
                                                else
                                                {
                                                    sbTempOp.Append(objEngine.sDestPath);
                                                    sbTempOp.Append(strDestPath);
                                                }
                                            }

                                        }


                                        // Here doubled separators are collapsed only when the
                                        // sTempLDBName field is non-empty.
                                        if (sTempLDBName != null && sTempLDBName.Length > 0)
                                        {
                                            sbTempOp.Replace("//", "/");
                                            sbTempOp.Replace("////", "/");
                                        }

                                        int iPkt = Int16.Parse(Util.ConvertToType("int16", sbPkt.ToString()));

                                        int nFlgImg = 0;

                                        // Incremental lines run their own image check into nFlgImg
                                        // for the record; nReturn, set earlier, still drives the
                                        // thumbnail list.
                                        if ((!(objEngine.bIsLocalBackup)) && (objEngine.sBksetName.ToLowerInvariant() != "IBMachineBkset".ToLowerInvariant()) && (objEngine.sBksetName.ToLowerInvariant() != IBMACHINEBKSETLOCAL.ToLowerInvariant()))
                                        {
                                            nFlgImg = Util.CheckforImageFile(sbTemp.ToString());
                                        }
                                        if ((objEngine.sBksetName.ToLowerInvariant() == IBMACHINEBKSETLOCAL.ToLowerInvariant()))
                                        {
                                            sbTemp = sbTemp.Replace("proc\\sys\\", "\\\\?\\GLOBALROOT\\");
                                        }
                                        objUtil.GetFileFolderDetails(true, sbTemp.ToString(), "", out TotalSize, out tempDirName);

                                        if (objEngine.bWiFiZipFile)

                                        {
                                            if (objEngine.IsDedupServer)

                                                AddFiletoZip(APPDATA_PATH + IBCOMMON + "\\BriveDorLocal\\" + objEngine.sUsername + "\\" + objGlobal.PortableDiskID + "\\" + sFolderID + "\\" + sencriptName);

                                            else

                                                AddFiletoZip(objEngine.sDestPath + sFolderID + "\\" + sencriptName);

                                        }

                                        RecordDetails _objRec = new RecordDetails();

                                        if (objEngine.bIsLocalBackup)

                                        {

                                            _objRec.FilePath = sbTempOp.ToString();

                                        }
                                        else
                                        {
                                            // Remote incremental records always store fname,
                                            // without the default-set condition used for Full
                                            // lines.
                                            _objRec.FilePath = progressdata.fname;
                                        }


                                        _objRec.Size = Int64.Parse(Util.ConvertToType("Int64", progressdata.size));

                                        _objRec.FileVersion = iPkt;

                                        _objRec.LastDateModified = tempDirName;

                                        _objRec.FolderID = sFolderID;

                                        _objRec.MPCName = string.IsNullOrEmpty(strMPCName) ? strHostName : strMPCName;

                                        _objRec.EncFileName = sencriptName;

                                        _objRec.IsImageFile = (nFlgImg == 1) ? true : false;

                                        _objRec.Checksum = progressdata.checksum;

                                        if (objEngine.bIsLocalBackup)

                                        {

                                            _objRec.SyncDate = "NA";

                                        }


                                        dbrecords.Add(_objRec);

                                    }

                                }


                            }

                            else if (progressdata.op.ToLowerInvariant() == "4")

                            {

                                // Sync line: it is counted in TotalFileCnt_Sync and
                                // TotalSyncCountDuringBackup. Nothing is added to sbAddToDB, so no
                                // [SUCCESS] log line is written for it.
                                Util.CheckDupListHshSet(ref objEngine.HSH_SYNC_UNIQUE, sbTemp.ToString());

                                if (Util.CheckDupListHshSet(ref objEngine.HSH_SUC_ERR, sbTemp.ToString()))

                                {

                                    objGlobal.TotalFileCnt_Sync++;

                                    TotalSyncCountDuringBackup++;

                                    if (dbrecords.Count % nProgressCount == 0 && dbrecords.Count != 0 && objEngine.opType.ToLowerInvariant() == ENG_OP_BACKUP && objEngine.OpName.ToLowerInvariant() != "thumbnail" && objEngine.OpName.ToLowerInvariant() != "logupload")

                                    {

                                        if (objEngine.bWiFiZipFile)

                                        {

                                            SaveZipFile(APPDATA_PATH + IBCOMMON + "\\" + objEngine.sUsername + "\\WiFiZip\\" + strHostName + "\\", APPDATA_PATH + objEngine.sIBTemp + "\\WiFiOutLog\\", objEngine, dbrecords);

                                            Util.CreateTimeStampFile(ref sWiFiSessionFile);

                                        }

                                        string mpc =dbrecords.Select(item => item.MPCName).FirstOrDefault();
                                        if (objEngine.bIsLocalBackup)
                                        {

                                            DBInsert dbinsert = new DBInsert(objEngine.sUsername, objEngine.sProfileUser, DedupUtility.DBOpType.LOCALDB_INSERT, string.Empty, objEngine.bIsLocalBackup, objEngine.sBksetName, dbrecords,false,false,mpc, objEngine.sUtilityUploadType == "6");
                                            dbinsert.BkpStatus = "0";
                                            ManageDBWrapper.Instance.EnqueueRequest(dbinsert);

                                        }

                                        else

                                        {

                                        if ((currentBackupSetType == BackupSetType.Default) || (UtilDedup.Instance.IsDedupServerUser(objEngine.sUsername) && objEngine.OpName == "cdp"))
                                        {
                                            string strTemp = ((objEngine.OpName == "cdp") ? "Default BackupSet_" + objEngine.sProfileUser : objEngine.sBksetName);
                                            string dumpFilePath = Util.GetLocalPath() + string.Format(@"\IBCOMMON\{0}\{1}\Backup\{2}.txt", objEngine.sUsername, objEngine.sProfileUser, Guid.NewGuid());
                                            CreateBackupDumpFile(dumpFilePath, dbrecords);
                                            MainDatabaseOperations.Instance.Insert(new FileFoundEventArgs { BackupSetId = DedupUtility.GetBkpSetID(objEngine.sBksetName), BackupSetName = strTemp, DumpFilePath = dumpFilePath, ProfileName = objEngine.sProfileUser, UserName = objEngine.sUsername, IsCDPRequest = false, IsCleanupInsert = true, DeleteDumpFile = false, MPCName = mpc });
                                            ServerOperationsManager.Instance.UpdateBackupStatusByDumpFile(strTemp, objEngine.sUsername, objEngine.sProfileUser, dumpFilePath, "0");
                                        }
                                        }

                                        dbrecords.Clear();


                                    }

                                    if ((objEngine.opType.ToLowerInvariant() == ENG_OP_BACKUP) && (objEngine.OpName.ToLowerInvariant() != "thumbnail") && (objEngine.OpName.ToLowerInvariant() != "logupload"))
                                    {
                                        // For a dedup server and dedup user, the checksum is
                                        // looked up in the main database by the Unix path. The LDB
                                        // object is initialised for every such line and
                                        // uninitialised in finally, and a lookup failure is only
                                        // traced. A checksum equal to the fixed literal is not
                                        // queued for linking.
                                        if ((objEngine.IsDedupServer && objEngine.IsDedupUser))
                                        {
                                            try
                                            {
                                                objLDBOPer = EVSLDBOPerations.GetLDBObject(APPDATA_PATH, EXEPATH, objEngine.sProfileUser);
                                                objLDBOPer.DB_InitializeDB(APPDATA_PATH, objEngine.sUsername, DBOpType.MAINDB, "");
                                                string strTempCheksumPAth = Util.ConvertToUnixPath(Util.RemoveSepcificString(sbTemp.ToString(), IBVER_EXTN)).Substring(1);
                                                progressdata.checksum = objLDBOPer.GetChecksumFromFilePath(strTempCheksumPAth);

                                                if (progressdata.checksum != "000000000000000000000000000000NA")
                                                {

                                                    objFileLinkCreation.ObjEngine = objEngine;
                                                    objFileLinkCreation.AddChecksumInfoToCreateLink(new KeyValuePair<string, ChecksumInfo>(progressdata.checksum, new ChecksumInfo { FilePath = strTempCheksumPAth }));
                                                }
                                                
                                            }
                                            catch (Exception ex)
                                            {
                                                objUtil.Write_Trace(string.Format("Error in BackupOutputParse:FILE_IN_SYNC module while getting checksum from database. Error :{0}", ex));
                                            }
                                            finally
                                            {
                                                if (objLDBOPer != null)
                                                {
                                                    objLDBOPer.DB_UnInitializeDB();
                                                }
                                            }
                                        }
                                        string strDestPath = Util.ConvertToUnixPath(sbTemp.ToString());
                                        strDestPath = strDestPath.Replace("//", "/");
                                        strDestPath = strDestPath.Replace("////", "/");
                                        string strTempOpDestPath = Util.ConvertToUnixPath(sbTempFileOnly.ToString());



                                        if ((objGlobal.IDRIVEAPPLICATION == 2 || objGlobal.IDRIVEAPPLICATION == 3 || objEngine.bIsLocalBackup) && !objGlobal.NO_MIRROR_TRF)
                                        {
                                                sbTempOp.Append(FILE_SYEP_FWD);
                                                if (!objGlobal.NO_MIRROR_TRF)
                                                {
                                                    if (objEngine.IsDedupServer)

                                                        sbTempOp.Append(objGlobal.PortableDiskID);

                                                    else

                                                        sbTempOp.Append(strHostName);
                                                }

                                                    sbTempOp.Append(strDestPath);
                                        }

                                        else
                                        {

                                        if (objEngine.sUtilityUploadType == "5")

                                            {

                                                sbTempOp.Append(FILE_SYEP_FWD);


                                                if (objEngine.IsDedupServer)

                                                {
                                                    if (objEngine.sUtilityUploadType == "6" && objEngine.bIsLocalBackup)

                                                        sbTempOp.Append(objUtil.GetDeviceInfo(objEngine.sUsername).ServerRoot);
                                                    else
                                                        sbTempOp.Append(objGlobal.PortableDiskID);

                                                }
                                                else

                                                    sbTempOp.Append(strHostName);


                                                sbTempOp.Append(strTempOpDestPath);
                                                

                                            }


                                            else

                                            {

                                                if ((strDestPath.StartsWith(FILE_SYEP_FWD)) && (objEngine.sDestPath.EndsWith(FILE_SYEP_FWD)))

                                                    strDestPath = strDestPath.TrimStart(FILE_SYEP_FWD.ToCharArray());

                                                if (objGlobal.NO_MIRROR_TRF)
                                                {
                                                    if (!(objGlobal.IDRIVEAPPLICATION == 2))
                                                        sbTempOp.Append(objEngine.sDestPath);
                                                    if (objEngine.no_mirror_src.Length == 3 && objEngine.sDestPath.EndsWith(objEngine.no_mirror_src))
                                                    {
                                                        
                                                            if (objGlobal.IDRIVEAPPLICATION == 2)
                                                            { sbTempOp.Append(objEngine.no_mirror_src + strTempOpDestPath); }
                                                            else
                                                            { sbTempOp.Append(strTempOpDestPath); }
                                                    }
                                                    else
                                                    {
                                                        sbTempOp.Append(strTempOpDestPath);
                                                    }
                                                }
                                                else
                                                {
                                                    sbTempOp.Append(objEngine.sDestPath);
                                                    sbTempOp.Append(strDestPath);
                                                }
                                            }

                                        }
                                        if (sbTempOp.Length > 0)
                                        {
                                            sbTempOp.Replace("//", "/");
                                            sbTempOp.Replace("////", "/");
                                        }
                                        if (objEngine.sBksetName.ToLowerInvariant() == IBMACHINEBKSETLOCAL.ToLowerInvariant())
                                        {
                                            sbTemp = sbTemp.Replace("proc\\sys\\", "\\\\?\\GLOBALROOT\\");
                                        }
                                        objUtil.GetFileFolderDetails(true, sbTemp.ToString(), "", out TotalSize, out tempDirName);

                                        int nFlgImg = 0;

                                        // The sync image check excludes IBMachineBkset but not the
                                        // local machine set.
                                        if ((!(objEngine.bIsLocalBackup)) && (objEngine.sBksetName.ToLowerInvariant() != "IBMachineBkset".ToLowerInvariant()))
                                        {
                                            nFlgImg = Util.CheckforImageFile(sbTemp.ToString());
                                        }

                                        if (objEngine.bWiFiZipFile)

                                        {
                                            if (objEngine.IsDedupServer)

                                                AddFiletoZip(APPDATA_PATH + IBCOMMON + "\\BriveDorLocal\\" + objEngine.sUsername + "\\" + objGlobal.PortableDiskID + "\\" + sFolderID + "\\" + sencriptName);

                                            else

                                                AddFiletoZip(objEngine.sDestPath + sFolderID + "\\" + sencriptName);


                                        }

                                        RecordDetails _objRec = new RecordDetails();

                                        if (objEngine.bIsLocalBackup)

                                        {

                                            _objRec.FilePath = sbTempOp.ToString();

                                        }
                                        else
                                        {
                                            _objRec.FilePath = progressdata.fname;
                                        }

                                        _objRec.Size = Int64.Parse(Util.ConvertToType("Int64", progressdata.size));

                                        _objRec.LastDateModified = tempDirName;

                                        _objRec.FolderID = sFolderID;

                                        _objRec.MPCName = string.IsNullOrEmpty(strMPCName) ? strHostName : strMPCName;

                                        _objRec.EncFileName = sencriptName;

                                        _objRec.IsImageFile = (nFlgImg == 1) ? true : false;

                                        _objRec.Checksum = progressdata.checksum;

                                        // Local sync records get FileVersion 1 and SyncDate "NA".
                                        // Remote sync records have no FileVersion set here.
                                        if (objEngine.bIsLocalBackup)

                                        {

                                            _objRec.FileVersion = 1;

                                            _objRec.SyncDate = "NA";

                                        }


                                        dbrecords.Add(_objRec);

                                    }

                                }


                            }


                            string strTime = "";

                            // Each log line reads [SUCCESS] [time] [<sbAddToDB>] followed by \r\n,
                            // with the time in MM/dd/yyyy H:mm:ss form.
                            strTime = "[" + DateTime.Now.ToString("MM/dd/yyyy H:mm:ss") + "] ";


                            if (sbAddToDB.Length > 0)
                            {
                                strbuLogData.Append("[SUCCESS] ");
                                strbuLogData.Append(strTime);
                                strbuLogData.Append("[");
                                strbuLogData.Append(sbAddToDB.ToString());
                                strbuLogData.Append("]");
                                strbuLogData.Append("\r\n");
                            }

                            string strImgFileIncr = "";


                            // Each image file adds its local path, then "<<", then a destination,
                            // then a newline to sImageFileList. Outside mode 2, 3 and local
                            // backups, the destination is sDestPath plus fname when neither dedup
                            // flag is set, and fname alone otherwise. In those modes it is
                            // sDestPath with the portable path replaced by "/", followed by
                            // sbTemp.
                            if (nReturn == 1)
                            {
                                if (objEngine.sDestPath != null && objEngine.sDestPath != "")
                                {

                                    strImgFileIncr = objEngine.sDestPath;
                                }
                                if (objGlobal.IDRIVEAPPLICATION != 2 && objGlobal.IDRIVEAPPLICATION != 3 && (!objEngine.bIsLocalBackup))
                                {
                                    sImageFileList.Append(sbTemp);
                                    sImageFileList.Append("<<");
                                    if (!objEngine.IsDedupServer && !objEngine.IsDedupUser)
                                        sImageFileList.Append(Util.ConvertToUnixPath((strImgFileIncr + progressdata.fname)));
                                    else
                                    {
                                        sImageFileList.Append(Util.ConvertToUnixPath(progressdata.fname));
                                    }
                                    sImageFileList.Append("\n");

                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(strImgFileIncr) && !string.IsNullOrEmpty(objGlobal.sPortablePath))
                                    {
                                        strImgFileIncr = strImgFileIncr.Replace(objGlobal.sPortablePath, "/");
                                    }
                                    sImageFileList.Append(sbTemp);
                                    sImageFileList.Append("<<");
                                    sImageFileList.Append(Util.ConvertToUnixPath(strImgFileIncr + sbTemp));
                                    sImageFileList.Append("\n");
                                }
                                // Counts list entries toward the 100-entry write threshold; the
                                // counter is a field, so it carries across calls.
                                nThumbnailDumpCount++;
                            }
                            else if (nReturn == 2)
                            {

                                // A result of 2 only copies sDestPath into strImgFileIncr; no list
                                // entry is made.
                                if (objEngine.sDestPath != null && objEngine.sDestPath != "")
                                {

                                    strImgFileIncr = objEngine.sDestPath;
                                }
                            }
                            // The session log is flushed when a completed line lands on a nonzero
                            // multiple of 100 in Findex. Normally it goes to the profile's
                            // Session/<opType> folder under sSessionFile, and is skipped when
                            // bNoLog is set. In the WiFi-map zip case the log and the buffered XML
                            // go to <session>.log and <session>.txt in the WiFiOutLog folder
                            // instead.
                            if (Findex % 100 == 0 && Findex != 0)
                            {
                                if (strbuLogData != null && strbuLogData.Length > 0 && !objEngine.bNoLog)
                                {
                                    if (portableType != DriveConnectionType.WifiMap || ((portableType == DriveConnectionType.WifiMap) && (!objEngine.bWiFiZipFile)))
                                    {

                                        objUtil.Write_Log_Bulk(APPDATA_PATH + IBCOMMON + "\\" + objEngine.sProfileUser + "\\Session\\" + objEngine.opType + "\\", objEngine.sSessionFile, strbuLogData.ToString().TrimEnd('\r', '\n'));

                                        strbuLogData.Remove(0, strbuLogData.Length);
                                    }

                                }

                                if (strbuBackedupDat != null && strbuBackedupDat.Length > 0)
                                {

                                    if (!objEngine.bNoLog && portableType == DriveConnectionType.WifiMap && objEngine.bWiFiZipFile)
                                    {

                                        string sESessionFileName = sWiFiSessionFile;

                                        objUtil.Write_Log_Bulk(APPDATA_PATH + objEngine.sIBTemp + "\\WiFiOutLog\\", sESessionFileName + ".txt", strbuBackedupDat.ToString());

                                        objUtil.Write_Log_Bulk(APPDATA_PATH + objEngine.sIBTemp + "\\WiFiOutLog\\", sESessionFileName + ".log", strbuLogData.ToString().TrimEnd('\r', '\n'));

                                        strbuLogData.Remove(0, strbuLogData.Length);

                                        strbuBackedupDat.Remove(0, strbuBackedupDat.Length);
                                    }

                                }

                            }



                            // The thumbnail list is written in Unicode to a new GUID-named .imglst
                            // file under the user's THUMBNAIL host folder. This happens once 100
                            // entries have built up or bDumpImgList is set, after which the
                            // counter and flag are reset.
                            if (sImageFileList != null && sImageFileList.Length > 0)
                            {

                                if (nThumbnailDumpCount >= 100 || bDumpImgList)
                                {
                                    string thumbfilepath = "";
                                    thumbfilepath = Guid.NewGuid() + ".imglst";

                                    strHostName = objUtil.GetCompName(objEngine.sUsername);
                                    objUtil.WriteFile_Append(Path.Combine(Path.Combine(Path.Combine(Path.Combine(APPDATA_PATH + IBCOMMON, objEngine.sUsername), "THUMBNAIL"), strHostName)) + @"\", thumbfilepath.ToString(), sImageFileList.ToString(), System.Text.Encoding.Unicode);
                                    sImageFileList.Remove(0, sImageFileList.Length);
                                    
                                    nThumbnailDumpCount = 0;
                                    bDumpImgList = false;

                                }
                            }
                        }



                    }

                }

                // After the loop the remaining buffers are flushed. For WiFi-map zip backups both
                // the XML and the log go to the WiFiOutLog session files. Otherwise pending log
                // text goes to the session log for backup or restore operations unless bNoLog is
                // set, and is dropped for other operation types.
                if (strbuBackedupDat != null && strbuBackedupDat.Length > 0 && portableType == DriveConnectionType.WifiMap && objEngine.bWiFiZipFile && objEngine.opType.ToLowerInvariant() == ENG_OP_BACKUP)
                {
                    string sESessionFileName = sWiFiSessionFile;

                    objUtil.Write_Log_Bulk(APPDATA_PATH + objEngine.sIBTemp + "\\WiFiOutLog\\", sESessionFileName + ".txt", strbuBackedupDat.ToString());

                    objUtil.Write_Log_Bulk(APPDATA_PATH + objEngine.sIBTemp + "\\WiFiOutLog\\", sESessionFileName + ".log", strbuLogData.ToString().TrimEnd('\r', '\n'));

                    strbuBackedupDat.Remove(0, strbuBackedupDat.Length);

                }
                else if (strbuLogData != null && strbuLogData.Length > 0)
                {
                    if ((objEngine.opType.ToLowerInvariant() == ENG_OP_BACKUP) || (objEngine.opType.ToLowerInvariant() == ENG_OP_RESTORE))
                    {
                        if (!objEngine.bNoLog)
                        {
                            objUtil.Write_Log_Bulk(APPDATA_PATH + IBCOMMON + "\\" + objEngine.sProfileUser + "\\Session\\" + objEngine.opType + "\\", objEngine.sSessionFile, strbuLogData.ToString().TrimEnd('\r', '\n'));
                        }

                    }
                    strbuLogData.Remove(0, strbuLogData.Length);

                }



                // Same thumbnail write as inside the loop. A list under 100 entries without
                // bDumpImgList stays in the field for a later call.
                if (sImageFileList != null && sImageFileList.Length > 0)
                {

                    if (nThumbnailDumpCount >= 100 || bDumpImgList)
                    {
                        string thumbfilepath = "";
                        thumbfilepath = Guid.NewGuid() + ".imglst";

                        strHostName = objUtil.GetCompName(objEngine.sUsername);
                        objUtil.WriteFile_Append(Path.Combine(Path.Combine(Path.Combine(Path.Combine(APPDATA_PATH + IBCOMMON, objEngine.sUsername), "THUMBNAIL"), strHostName)) + @"\", thumbfilepath.ToString(), sImageFileList.ToString(), System.Text.Encoding.Unicode);
                        sImageFileList.Remove(0, sImageFileList.Length);

                        nThumbnailDumpCount = 0;
                        bDumpImgList = false;

                    }
                }

            }

            // Any log text still buffered, such as after the WiFi branch above, is discarded
            // before returning true.
            if (strbuLogData != null && strbuLogData.Length > 0)
            {

                strbuLogData.Remove(0, strbuLogData.Length);

            }

            return true;

            }
            catch (Exception ex)
            {
                // Any failure in parsing, path building or record handling aborts the operation
                // and traces the exception. The buffered log and the thumbnail list are discarded,
                // so a partly filled sImageFileList is not written by a later call.
                objGlobal.OPER_ABORT = true;

                objUtil.Write_Trace("Error in BackupOutputParser - " + ex.ToString());

                if (strbuLogData != null && strbuLogData.Length > 0)
                {
                    strbuLogData.Remove(0, strbuLogData.Length);
                }

                if (sImageFileList != null && sImageFileList.Length > 0)
                {
                    sImageFileList.Remove(0, sImageFileList.Length);
                }

                return false;
            }
        }

    }

}
