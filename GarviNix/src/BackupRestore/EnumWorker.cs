/*
 * Walks a folder tree, or a single file, with the Win32 FindFirstFile/FindNextFile calls and turns
 * each file it accepts into one line of a backup file list. EnumerateFolder calls itself for each
 * subfolder, and every level shares the batching state held in instance fields: the even, odd and
 * ZIP StringBuilders, their counters and dump indexes, the open-file list, strPrevDrive and
 * THREAD_ENUM_STOP. A file that passes the exclusion, FAT32-size and open-file checks is appended
 * alternately to the even or odd list, and a file treated as open goes to strOpenFileList instead.
 * When FILE_DUMP_SET * 2 entries have collected, both lists are written out through
 * DumpFileEnumerationList and registered with InsertNoMirrorSrc. File counts, sizes, errors,
 * missing paths and permission-denied folders build up on the EVSGlobals object passed to every
 * call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using GarviNix.Utility;

namespace GarviNix.BackupRestore
{
    public partial class EnumWorker
    {
        /// <summary>
        /// Enumerates sEnumPath, which is a folder when bFile is false and a single file path when
        /// bFile is true. Results are appended to the shared instance lists rather than returned,
        /// so a batch can span many folders and recursion levels. sCurrentSrcPath is the source
        /// root that gets cut off the front of listed paths for NO_MIRROR_TRF or mapped transfers.
        /// A non-empty originalPathForSnapshotDrive replaces the enumerated path prefix in list
        /// entries, so files read from a snapshot are listed under their original location.
        /// isForcedOpenFile sends every file to the open-file list and turns off the long-path
        /// header.
        /// </summary>
        private  void EnumerateFolder(EVSGlobals objGlobal, string sEnumPath,
         string SearchCriteria, bool bFile, GlobalType.ENGINE objEngine,
         string sCurrentSrcPath, string sDestPath, string sMappedDrivePath,
         bool bMapped, String originalPathForSnapshotDrive = "", bool isForcedOpenFile = false)
        {

            // Starts as -1, so this handle reads as unopened until FindFirstFile succeeds. The
            // cleanup code compares it with INVALID_HANDLE_VALUE before calling FindClose.
            IntPtr hFind = new IntPtr(-1);
            string cFileName = "";
            // The Win32 search record is reused for each entry. FindFirstFile and FindNextFile
            // overwrite it through their out parameter, and the name, attributes and size fields
            // are read from it on each pass of the loop.
            GarviNix.Utility.UtilDeclare.WIN32_FIND_DATA fwin32;
            fwin32 = new GarviNix.Utility.UtilDeclare.WIN32_FIND_DATA();

            // Holds the last FindNextFile result. The do-while keeps running only while it is true
            // and THREAD_ENUM_STOP is false, so the loop ends when FindNextFile reports no more
            // entries.
            bool b = false;
            // Name of the current directory entry. It is only filled when enumerating a folder. In
            // single-file mode it stays empty, so sEnumPathTemp + s1 is the file path itself.
            string s1 = "";
            string sFindNextPath = "";
            string sEnumPathTemp = "";

            // A fresh Util is built on every call, including each recursive one. It carries the
            // profile user, so log and trace calls go to that user's session.
            GarviNix.Utility.Util objUtil = new Util(APPDATA_PATH, EXEPATH, objEngine.sProfileUser);

            // Set only when FindFirstFile throws. A non-empty value keeps the later not-found and
            // permission-denied handling silent, because the exception has already been logged.
            string FailedString = "";
            // Stays empty unless the destination-drive check below runs. An empty format never
            // equals "fat32", so the 4 GB limit is then not applied.
            string driveFormat = string.Empty;
            try
            {
                // Only when IDRIVEAPPLICATION is 2 or 3, or the backup is local: the batch size is
                // fixed at 1000, and the destination drive's format and connection type are
                // recorded for the FAT32 and WifiMap checks further down. Otherwise FILE_DUMP_SET
                // keeps whatever value it already had.
                if (objGlobal.IDRIVEAPPLICATION == 2 || objGlobal.IDRIVEAPPLICATION == 3 || objEngine.bIsLocalBackup)
                {
                    FILE_DUMP_SET = 1000;
                    // Passes only the first three characters of the destination, so a destination
                    // such as "E:\Backup\x" is checked as the root "E:\".
                    driveFormat = objUtil.GetDriveFormat
                           (objEngine.sDestPath.Substring(0, 3));

                    // Read after GetDriveFormat, so it should reflect the drive just queried.
                    // portableType is an instance field, so every recursion level sees the same
                    // value.
                    portableType = objUtil.PortableDriveType;
                }

                sEnumPathTemp = sEnumPath;

                if (!bFile)
                {

                    // A bare drive letter is turned into a root path, so "D" becomes "D:\".
                    if (sEnumPathTemp.Length == 1)
                    {
                        sEnumPathTemp = sEnumPathTemp + ":\\";
                    }
                    // A trailing separator is needed because child names are concatenated straight
                    // onto sEnumPathTemp, for example "D:\Data\" + "a.txt".
                    if (!sEnumPathTemp.EndsWith("\\"))
                    {
                        sEnumPathTemp = sEnumPathTemp + "\\";
                    }
                    // The search pattern is appended after the folder and ends with an explicit
                    // NUL. With a criteria of "*", the folder "D:\Data\" is searched as
                    // "D:\Data\*" followed by the NUL.
                    sFindNextPath = sEnumPathTemp + SearchCriteria + '\0';
                }
                else
                {
                    // In file mode the path is passed to FindFirstFile as it is, with no separator
                    // or pattern, so the search returns just that one entry.
                    sFindNextPath = sEnumPathTemp;
                }

                // Passes !bFile to mark a folder check. When the path is excluded, nothing below
                // runs: no handle is opened, no entry is listed and no count changes.
                if (!CheckforExclude(objGlobal, sEnumPathTemp, bFile == false, objEngine.OpName))
                {
                    try
                    {
                        // Folders that are both System and ReparsePoint are skipped by returning
                        // before any search handle exists, so no recursion follows such a link.
                        // Any exception from DirectoryInfo is swallowed and enumeration goes on as
                        // usual.
                        DirectoryInfo dirInfo = new DirectoryInfo(sEnumPathTemp);
                        if (dirInfo.Exists && dirInfo.Attributes.HasFlag(FileAttributes.System) && dirInfo.Attributes.HasFlag(FileAttributes.ReparsePoint))
                        {
                            return;
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        // A pattern longer than 240 characters gets LONG_FILE_HEADER prepended
                        // before the search. Forced open-file runs never get the header, whatever
                        // the length.
                        if (sFindNextPath.Length > 240 && !isForcedOpenFile)
                            hFind = GarviNix.Utility.UtilDeclare.FindFirstFile(LONG_FILE_HEADER + sFindNextPath, out fwin32);
                        else
                            hFind = GarviNix.Utility.UtilDeclare.FindFirstFile(sFindNextPath, out fwin32);
                    }
                    catch (System.Exception ef)
                    {
                        // Logging happens only when bNoLog is false. The exception text is still
                        // kept in FailedString, so the empty-handle branch below stays silent
                        // either way.
                        if (!objEngine.bNoLog)
                            objUtil.Write_Log("\\" + objEngine.sProfileUser + "\\Session\\" + objEngine.opType + "\\" + objEngine.sSessionFile, sEnumPathTemp + ". Reason: " + ef.ToString(), objUtil.LogType.ERROR_LOG);
                        FailedString = ef.ToString();
                    }

                    // Every entry is handled inside this do-while. Each pass ends with
                    // FindNextFile, the abort and cancel checks and optional short sleeps. A
                    // `continue` jumps straight to the loop condition, so the branches that use it
                    // call FindNextFile themselves first.
                    if (hFind != GarviNix.Utility.UtilDeclare.INVALID_HANDLE_VALUE)
                    {
                        do
                        {
                            // StripNull removes NUL padding from the fixed-size name buffer before
                            // comparing. The "." and ".." entries skip all handling and go
                            // straight to the FindNextFile at the end of the pass.
                            cFileName = GarviNix.Utility.Util.StripNull(fwin32.cFileName, false);
                            if (cFileName != "." && cFileName != "..")
                            {
                                fwin32.cFileName = GarviNix.Utility.Util.StripNull
                                    (fwin32.cFileName, false);
                                // An entry whose name is empty after stripping is skipped. Its own
                                // FindNextFile moves the search on, and `continue` then re-tests
                                // the loop condition with the new b.
                                if (fwin32.cFileName.CompareTo("") == 0)
                                {
                                    try
                                    {
                                        b = GarviNix.Utility.UtilDeclare.FindNextFile(
                                            hFind, out fwin32);
                                    }
                                    catch (System.Exception ef)
                                    {

                                        if (!objEngine.bNoLog)
                                            objUtil.Write_Log("\\" + objEngine.sProfileUser + "\\Session\\" + objEngine.opType + "\\" + objEngine.sSessionFile, sEnumPathTemp + ". Reason: " + ef.ToString(), objUtil.LogType.ERROR_LOG);
                                    }

                                    // The external cancel file is polled only here, and only when
                                    // nTempFileCount is a multiple of FILE_DUMP_SET, including 0.
                                    // A positive answer sets OPER_CANCEL on the shared globals,
                                    // which every recursion level reads.
                                    if ((nTempFileCount % FILE_DUMP_SET == 0))
                                    {
                                        bool sCLUCancelOption = false;

                                        if (!string.IsNullOrEmpty(objEngine.sCLUCloseFile))
                                        {
                                            objUtil.VerifyForCancel(null, objEngine.sCLUCloseFile, "3", ref sCLUCancelOption);
                                        }

                                        if (sCLUCancelOption)
                                        {
                                            objGlobal.OPER_CANCEL = true;
                                        }
                                    }

                                    // With no abort or cancel, `continue` resumes the loop on the
                                    // entry FindNextFile just fetched. Otherwise THREAD_ENUM_STOP
                                    // is raised so that parent levels also stop after their
                                    // current entry.
                                    if (!objGlobal.OPER_ABORT && !objGlobal.OPER_CANCEL)
                                        continue;
                                    else
                                    {
                                        THREAD_ENUM_STOP = true;
                                        break;
                                    }
                                }

                                if (!bFile)
                                {

                                    s1 = fwin32.cFileName;

                                }
                                // An entry whose GetFileAttributes result is exactly 0x16 is not
                                // enumerated or listed. It is only written to the trace as a
                                // virtual folder by the matching else branch.
                                if (GarviNix.Utility.UtilDeclare.GetFileAttributes(sEnumPathTemp + s1) != 0x16)
                                {
                                    // The directory test uses the attributes in the search record,
                                    // not the GetFileAttributes call above. Anything without the
                                    // Directory bit is handled as a file.
                                    if (sEnumPathTemp + s1 != "" && (fwin32.dwFileAttributes & FileAttributes.Directory) != 0)
                                    {

                                        // No new level starts once an abort or cancel is flagged,
                                        // so the recursion stops spreading as soon as the shared
                                        // flags change.
                                        if (!objGlobal.OPER_ABORT && !objGlobal.OPER_CANCEL)
                                        {
                                            // The child folder is enumerated with the same search
                                            // pattern and the same shared state. The
                                            // snapshot-origin path is extended with the child name
                                            // and a backslash only when it is non-empty, so an
                                            // empty origin stays empty all the way down.
                                            EnumerateFolder(objGlobal, sEnumPathTemp + s1, SearchCriteria, bFile,
                                                 objEngine, sCurrentSrcPath, sDestPath, sMappedDrivePath,
                                                 bMapped, (originalPathForSnapshotDrive == "" ? originalPathForSnapshotDrive : originalPathForSnapshotDrive + s1 + @"\"), isForcedOpenFile);
                                        }
                                    }
                                    else
                                    {
                                        bool doEnum = true;

                                        if (sEnumPathTemp + s1 != "" && doEnum)
                                        {
                                            // Each file gets its own exclusion check, using the
                                            // lower-cased operation name. An excluded file is
                                            // dropped without touching any counter.
                                            if (CheckforExclude(objGlobal, sEnumPathTemp + s1, false, objEngine.OpName.ToLowerInvariant()) != true)
                                            {
                                                string chkStr = sEnumPathTemp + s1;
                                                string chkDrive = "";
                                                // chkDrive is the first two characters of the
                                                // trimmed path, for example "C:" from
                                                // "C:\Data\a.txt". It is passed to the open-file
                                                // check alongside the full path.
                                                if (chkStr.Length >= 2)
                                                {
                                                    chkDrive = chkStr.Trim().Substring(0, 2);
                                                }
                                                // The long-path header is added only to the copy
                                                // used for the open-file check and its log message.
                                                // Listed entries are built from sEnumPathTemp + s1
                                                // without the header.
                                                if (chkStr.Length > 240)
                                                {
                                                    chkStr = LONG_FILE_HEADER + chkStr;
                                                }
                                                try
                                                {
                                                    // Check for file not supported by FAT32
                                                    if (objGlobal.IDRIVEAPPLICATION == 2 || objGlobal.IDRIVEAPPLICATION == 3 || objEngine.bIsLocalBackup)
                                                    {
                                                        if (driveFormat.ToLowerInvariant() == "fat32")
                                                        {
                                                            // Joins the two 32-bit halves of the file size into
                                                            // 64 bits. With nFileSizeHigh 1 and nFileSizeLow 0
                                                            // the size is 4294967296, so the file is logged as
                                                            // too large for FAT32, counted as both a total file
                                                            // and an error, and skipped after its own
                                                            // FindNextFile call.
                                                            if (((ulong)fwin32.nFileSizeHigh << 32) + fwin32.nFileSizeLow >= 4294967296)
                                                            {
                                                                objUtil.Write_Log("\\" + objEngine.sProfileUser + "\\Session\\" + objEngine.opType + "\\" + objEngine.sSessionFile, '[' + sEnumPathTemp + "][Description: The destination drive is of FAT32 format and it can store files only less than 4 GB in size]", objUtil.LogType.INFORMATION);
                                                                objGlobal.TotalFileCnt++;
                                                                objGlobal.TotalFileCnt_Err++;
                                                                b = GarviNix.Utility.UtilDeclare.FindNextFile(hFind, out fwin32);
                                                                continue;
                                                            }
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                                // CheckforOpenFile sets this through its ref
                                                // parameter. A true value means the file should be
                                                // reported as a permission failure instead of being
                                                // listed.
                                                bool isForcedRetryOpenFile = false;
                                                // A true result, or isForcedOpenFile being set,
                                                // sends the file to the open-file branch further
                                                // down. Only a false result in a normal run reaches
                                                // the ordinary listing code.
                                                if (!isForcedOpenFile && CheckforOpenFile(objGlobal, chkStr, chkDrive, bMapped, objEngine.sBksetName, ref isForcedRetryOpenFile) != true)
                                                {
                                                    // logging permission denied error when forced open files turned off
                                                    if (isForcedRetryOpenFile && !objEngine.bNoLog)
                                                    {
                                                        // This block runs only when logging is enabled. With
                                                        // bIgnorePermissionErr set, the message is logged as
                                                        // information and the file adds to neither
                                                        // TotalFileCnt nor TotalFileCnt_Err. When bNoLog is
                                                        // set, the whole block is passed over and the file
                                                        // continues to the listing code.
                                                        objGlobal.PERMISSION_DENIED = true;
                                                        objUtil.Write_Log("\\" + objEngine.sProfileUser + "\\Session\\" + objEngine.opType + "\\" + objEngine.sSessionFile, '[' + chkStr + "][There is no permission to backup the file]", (objGlobal.bIgnorePermissionErr == true) ? objUtil.LogType.INFORMATION : objUtil.LogType.ERROR_LOG);
                                                        if (objGlobal.bIgnorePermissionErr == false)
                                                        {
                                                            objGlobal.TotalFileCnt++;
                                                            objGlobal.TotalFileCnt_Err++;
                                                        }

                                                        try
                                                        {
                                                            // Fetches the next entry before `continue`, because
                                                            // `continue` bypasses the FindNextFile at the end of
                                                            // the pass. If this call throws, `continue` re-tests
                                                            // the loop with the b left from the previous fetch.
                                                            b = GarviNix.Utility.UtilDeclare.FindNextFile(hFind, out fwin32);
                                                            continue;
                                                        }
                                                        catch (System.Exception ef)
                                                        {
                                                            if (!objEngine.bNoLog)
                                                                objUtil.Write_Log("\\" + objEngine.sProfileUser + "\\Session\\" + objEngine.opType + "\\" + objEngine.sSessionFile, sEnumPathTemp + ". Reason: " + ef.ToString(), objUtil.LogType.ERROR_LOG);
                                                            continue;
                                                        }
                                                    }
                                                    // Counted before the parity test, so the first file
                                                    // after a reset (count 1) goes to the odd lists and
                                                    // the second (count 2) goes to the even lists.
                                                    nTempFileCount++;

                                                    if (sEnumPathTemp + s1 != "")
                                                    {
                                                        // For snapshot runs, the entry names the original
                                                        // location plus the file name, not the snapshot path
                                                        // that was actually enumerated, and it is converted
                                                        // to the Unix-style form used in the lists.
                                                        string finalstring = GarviNix.Utility.Util.ConvertToUnixPath
                                                            ((String.IsNullOrEmpty(originalPathForSnapshotDrive)) ? sEnumPathTemp + s1 : originalPathForSnapshotDrive + s1);

                                                        if (objGlobal.NO_MIRROR_TRF || bMapped)
                                                        {
                                                            if (sCurrentSrcPath.Trim() != "" && finalstring != "")
                                                            {
                                                                if (objGlobal.NO_MIRROR_TRF || bMapped)
                                                                {
                                                                    // Cuts the source root off the front but keeps its
                                                                    // last character. With finalstring
                                                                    // "/Data/docs/a.txt" and sCurrentSrcPath "/Data/",
                                                                    // index is 0 and the length is 6, so Substring(5)
                                                                    // leaves "/docs/a.txt" with its leading slash. If
                                                                    // the root is not found, the path is left whole.
                                                                    int index = finalstring.IndexOf(sCurrentSrcPath);
                                                                    if (index >= 0 && sCurrentSrcPath.Length > 0)
                                                                    {
                                                                        if (finalstring.Length >= (index + (sCurrentSrcPath.Length) - 1))
                                                                            finalstring = finalstring.Substring(index + (sCurrentSrcPath.Length) - 1);

                                                                    }
                                                                }
                                                            }
                                                        }

                                                        // The parity of nTempFileCount splits accepted files
                                                        // evenly between the even and odd builders. Each
                                                        // builder is later dumped to its own file.
                                                        if (nTempFileCount % 2 == 0)
                                                        {
                                                            // Local backups to a WifiMap drive, other than
                                                            // "[Local]" sets, are split by size. Files of
                                                            // 3,145,728 bytes (3 MiB) or more go to the normal
                                                            // list, and smaller files are gathered in the ZIP
                                                            // list with their own counter and dump cycle.
                                                            if (objEngine.bIsLocalBackup && portableType == DriveConnectionType.WifiMap && objEngine.sBksetName.EndsWith("[Local]") != true)
                                                            {
                                                                if (((ulong)fwin32.nFileSizeHigh << 32) + fwin32.nFileSizeLow >= 3145728)
                                                                {
                                                                    // When sUtilityUploadType is "6", GetACLUploadPath
                                                                    // is given the final path, user name and local flag,
                                                                    // and its return value is listed in place of the
                                                                    // plain path.
                                                                    if (!String.IsNullOrWhiteSpace(finalstring) && objEngine.sUtilityUploadType.Trim() == "6")
                                                                    {
                                                                        strFileListEven.Append(GetACLUploadPath(finalstring.ToString(), objEngine.sUsername, objEngine.bIsLocalBackup));
                                                                    }
                                                                    else
                                                                    {
                                                                        strFileListEven.Append(finalstring);
                                                                    }

                                                                    strFileListEven.Append(Environment.NewLine);
                                                                }
                                                                else
                                                                {
                                                                    strZIPFileListEven.Append(finalstring);
                                                                    strZIPFileListEven.Append(Environment.NewLine);
                                                                    ++nTempZIPFileCnt;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                try
                                                                {
                                                                    // Each special backup-set branch only appends a
                                                                    // prefix. The file path itself is appended after the
                                                                    // try block, on the same line and with no separator
                                                                    // in between, so prefix and path form one entry.
                                                                    if (objEngine.sBksetName == IBIDOFFICE365BKSET)
                                                                    {
                                                                        // Takes the name of the parent of the folder being
                                                                        // enumerated. For sEnumPathTemp "D:\x\Mail\Inbox\",
                                                                        // trimming gives "D:\x\Mail\Inbox", the part before
                                                                        // its last backslash is "D:\x\Mail", and the last
                                                                        // segment "Mail" becomes foldername.
                                                                        string foldername = sEnumPathTemp.TrimEnd('\\');
                                                                        foldername = sEnumPathTemp.Substring(0, foldername.LastIndexOf('\\'));
                                                                        foldername = foldername.Substring(foldername.LastIndexOf('\\') + 1);

                                                                        strFileListEven.Append("/" + IBIDOFFICE365BACKUP + "/" + foldername);
                                                                    }
                                                                    else if (objEngine.sBksetName == IBIDOFFICE365BKSET + "[Local]")
                                                                    {
                                                                        string foldername = sEnumPathTemp.TrimEnd('\\');
                                                                        foldername = sEnumPathTemp.Substring(0, foldername.LastIndexOf('\\'));
                                                                        foldername = foldername.Substring(foldername.LastIndexOf('\\') + 1);

                                                                        strFileListEven.Append("/" + IBIDOFFICE365BACKUP + "/" + foldername);
                                                                    }
                                                                    // A mirrored backup names each image by its whole path (the engine's root is "/").
                                                                    else if ((objGlobal.NO_MIRROR_TRF || bMapped) && (objEngine.sBksetName == Constants.DISKIMG_BKPSET || objEngine.sBksetName == Constants.DISKIMG_BKPSET + "[Local]"))
                                                                    {
                                                                        string foldername = sEnumPathTemp.TrimEnd('\\');
                                                                        foldername = sEnumPathTemp.Substring(0, foldername.LastIndexOf('\\'));
                                                                        foldername = foldername.Substring(foldername.LastIndexOf('\\') + 1);

                                                                        strFileListEven.Append("/" + IBIDDISKIMAGEDATA + "/" + foldername);
                                                                    }
                                                                    // A mirrored backup names each dump by its whole path (the engine's root is "/").
                                                                    else if ((objGlobal.NO_MIRROR_TRF || bMapped) && (objEngine.sBksetName.StartsWith(Constants.SQL_BKPSET) || (objEngine.sBksetName.StartsWith(Constants.SQL_BKPSET) && objEngine.sBksetName.EndsWith("[Local]"))))
                                                                    {
                                                                        string foldername = sEnumPathTemp.TrimEnd('\\');
                                                                        foldername = sEnumPathTemp.Substring(0, foldername.LastIndexOf('\\'));
                                                                        foldername = foldername.Substring(foldername.LastIndexOf('\\') + 1);
                                                                        strFileListEven.Append("/" + Constants.SQL_BKP_FOLDER + "/" + foldername);
                                                                    }
                                                                    // A mirrored backup names each dump by its whole path (the engine's root is "/").
                                                                    else if ((objGlobal.NO_MIRROR_TRF || bMapped) && (objEngine.sBksetName == Constants.EXCH_BKPSET || objEngine.sBksetName == Constants.EXCH_BKPSET + "[Local]"))
                                                                    {
                                                                        // The version is read from the shared profile file
                                                                        // on every matching file. A missing or non-numeric
                                                                        // value parses to 0, and then no prefix is added.
                                                                        string exchVer = string.Empty;
                                                                        int iexchVer = 0;
                                                                        objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON,
                                                                                @"\" + IBWINIDRIVEINI, ELMERAIDRIVE, "ExchVersion", ref exchVer);
                                                                        int.TryParse(exchVer, out iexchVer);
                                                                        if (iexchVer == 2010 || iexchVer == 2013)
                                                                        {
                                                                            string foldername = sEnumPathTemp.TrimEnd('\\');
                                                                            foldername = sEnumPathTemp.Substring(0, foldername.LastIndexOf('\\'));
                                                                            foldername = foldername.Substring(foldername.LastIndexOf('\\') + 1);

                                                                            strFileListEven.Append("/" + foldername);
                                                                        }
                                                                    }
                                                                    else if (objEngine.sBksetName.StartsWith(Constants.EXCH_BRICK_BKPSET) || objEngine.sBksetName.StartsWith(Constants.EXCH_BRICK_BKPSET + "[Local]"))
                                                                    {
                                                                        string exchVer = string.Empty;
                                                                        int iexchVer = 0;
                                                                        objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON,
                                                                                @"\" + IBWINIDRIVEINI, ELMERAIDRIVE, "ExchVersion", ref exchVer);
                                                                        int.TryParse(exchVer, out iexchVer);
                                                                        // The rewrite happens only for versions 2010 or 2013
                                                                        // when brickstats.txt exists in the common app-data
                                                                        // folder. Any other version, or a missing file,
                                                                        // leaves finalstring untouched.
                                                                        if ((iexchVer == 2010 || iexchVer == 2013) && File.Exists(APPDATA_PATH + IBCOMMON + "\\brickstats.txt"))
                                                                        {
                                                                            string chkExchVer = sEnumPathTemp.Substring(sEnumPathTemp.IndexOf(Constants.EXCH_BRICK_BKPSET_FOLDER));
                                                                            chkExchVer = chkExchVer.Substring(chkExchVer.IndexOf(@"\") + 1).TrimEnd('\\');
                                                                            chkExchVer = chkExchVer.Substring(0, chkExchVer.LastIndexOf(@"\")) + @"\";
                                                                            string tempStr = GarviNix.Utility.Util.ConvertToUnixPath(sEnumPathTemp + s1);
                                                                            // Replaces finalstring with the part of the
                                                                            // Unix-style full path that starts at
                                                                            // EXCH_BRICK_BKPSET_FOLDER. This drops any root
                                                                            // trimming done earlier. If the folder name is
                                                                            // absent, Substring(-1) throws, the empty catch
                                                                            // below takes it, and finalstring keeps its previous
                                                                            // value.
                                                                            finalstring = tempStr.Substring(tempStr.IndexOf(Constants.EXCH_BRICK_BKPSET_FOLDER));
                                                                        }
                                                                    }
                                                                    else if (objEngine.sBksetName.StartsWith(Constants.VMWARE_BKPSET) || (objEngine.sBksetName.StartsWith(Constants.VMWARE_BKPSET) && objEngine.sBksetName.EndsWith("[Local]")))
                                                                    {

                                                                        // vmwareDispname becomes the parent path of the
                                                                        // folder being enumerated, worked out the same way
                                                                        // as foldername in the branches above.
                                                                        string vmwareDispname = sEnumPathTemp.TrimEnd('\\');
                                                                        vmwareDispname = sEnumPathTemp.Substring(0, vmwareDispname.LastIndexOf('\\'));

                                                                        // When the parent is not VMWARE_BKP_FOLDER itself
                                                                        // but lies below it, the prefix is the parent path
                                                                        // from that folder onward, with its separators left
                                                                        // unchanged. When the parent is that folder, the
                                                                        // prefix is "/" plus the folder name.
                                                                        if (Path.GetFileName(vmwareDispname) != Constants.VMWARE_BKP_FOLDER)
                                                                        {

                                                                            if (vmwareDispname.Contains(Constants.VMWARE_BKP_FOLDER))
                                                                            {
                                                                                string vmDisPath = vmwareDispname.Substring(vmwareDispname.IndexOf(Constants.VMWARE_BKP_FOLDER));
                                                                                strFileListEven.Append("/" + vmDisPath);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            vmwareDispname = vmwareDispname.Substring(vmwareDispname.LastIndexOf('\\') + 1);
                                                                            strFileListEven.Append("/" + vmwareDispname);
                                                                        }
                                                                    }
                                                                    else if (objEngine.sBksetName.StartsWith(Constants.HYPERV_BKPSET) || (objEngine.sBksetName.StartsWith(Constants.HYPERV_BKPSET) && objEngine.sBksetName.EndsWith("[Local]")))
                                                                    {

                                                                        try
                                                                        {
                                                                            // The prefix starts at the last HYPV_BKP_FOLDER in
                                                                            // the enumerated path. The Windows form of
                                                                            // finalstring, minus its last segment, is then
                                                                            // removed from it. The prefix is written with
                                                                            // slashes on both ends only if the folder name is
                                                                            // still present afterwards, and any exception leaves
                                                                            // the entry without a prefix.
                                                                            string hypervDispname = finalstring.TrimEnd('\\');
                                                                            hypervDispname = sEnumPathTemp.Substring(sEnumPathTemp.LastIndexOf(Constants.HYPV_BKP_FOLDER));
                                                                            string baseDispnamePath = GarviNix.Utility.Util.ConvertToWinPath(finalstring);
                                                                            if (baseDispnamePath.LastIndexOf("\\") > 0)
                                                                            {
                                                                                baseDispnamePath = baseDispnamePath.Substring(0, baseDispnamePath.LastIndexOf("\\"));
                                                                            }
                                                                            hypervDispname = hypervDispname.Replace(baseDispnamePath, "");

                                                                            if (hypervDispname.Contains(Constants.HYPV_BKP_FOLDER))
                                                                            {
                                                                                strFileListEven.Append("/" + GarviNix.Utility.Util.ConvertToUnixPath(hypervDispname) + "/");
                                                                            }
                                                                        }
                                                                        catch (Exception ex)
                                                                        {
                                                                        }

                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }
                                                                // Every accepted file ends up here, with or without
                                                                // a special-set prefix. The ACL form is used when
                                                                // the upload type is "6" and the path is not blank,
                                                                // and each entry ends with Environment.NewLine.
                                                                if (!String.IsNullOrWhiteSpace(finalstring) && objEngine.sUtilityUploadType.Trim() == "6")
                                                                {
                                                                    strFileListEven.Append(GetACLUploadPath(finalstring.ToString(), objEngine.sUsername, objEngine.bIsLocalBackup));
                                                                }
                                                                else
                                                                {
                                                                    strFileListEven.Append(finalstring);
                                                                }

                                                                strFileListEven.Append(Environment.NewLine);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (objEngine.bIsLocalBackup && portableType == DriveConnectionType.WifiMap && objEngine.sBksetName.EndsWith("[Local]") != true)
                                                            {
                                                                // Odd-count files follow the same size split as the
                                                                // even branch. Files of 3 MiB or more go to
                                                                // strFileListOdd, and smaller ones go to
                                                                // strZIPFileListOdd with nTempZIPFileCnt advanced.
                                                                if (((ulong)fwin32.nFileSizeHigh << 32) + fwin32.nFileSizeLow >= 3145728)
                                                                {
                                                                    if (!String.IsNullOrWhiteSpace(finalstring) && objEngine.sUtilityUploadType.Trim() == "6")
                                                                    {
                                                                        strFileListOdd.Append(GetACLUploadPath(finalstring.ToString(), objEngine.sUsername, objEngine.bIsLocalBackup));
                                                                    }
                                                                    else
                                                                    {
                                                                        strFileListOdd.Append(finalstring);
                                                                    }

                                                                    strFileListOdd.Append(Environment.NewLine);
                                                                }
                                                                else
                                                                {
                                                                    strZIPFileListOdd.Append(finalstring);
                                                                    strZIPFileListOdd.Append(Environment.NewLine);
                                                                    ++nTempZIPFileCnt;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                try
                                                                {
                                                                    // This mirrors the even-side prefix branches step
                                                                    // for step and writes to strFileListOdd. Any change
                                                                    // to the even-side rules has to be made here too, or
                                                                    // the two halves of a batch will be listed
                                                                    // differently.
                                                                    if (objEngine.sBksetName == IBIDOFFICE365BKSET)
                                                                    {
                                                                        string foldername = sEnumPathTemp.TrimEnd('\\');
                                                                        foldername = sEnumPathTemp.Substring(0, foldername.LastIndexOf('\\'));
                                                                        foldername = foldername.Substring(foldername.LastIndexOf('\\') + 1);

                                                                        strFileListOdd.Append("/" + IBIDOFFICE365BACKUP + "/" + foldername);
                                                                    }
                                                                    else if (objEngine.sBksetName == IBIDOFFICE365BKSET + "[Local]")
                                                                    {
                                                                        string foldername = sEnumPathTemp.TrimEnd('\\');
                                                                        foldername = sEnumPathTemp.Substring(0, foldername.LastIndexOf('\\'));
                                                                        foldername = foldername.Substring(foldername.LastIndexOf('\\') + 1);

                                                                        strFileListOdd.Append("/" + IBIDOFFICE365BACKUP + "/" + foldername);
                                                                    }
                                                                    // A mirrored backup names each image by its whole path (the engine's root is "/").
                                                                    else if ((objGlobal.NO_MIRROR_TRF || bMapped) && (objEngine.sBksetName == Constants.DISKIMG_BKPSET || objEngine.sBksetName == Constants.DISKIMG_BKPSET + "[Local]"))
                                                                    {
                                                                        string foldername = sEnumPathTemp.TrimEnd('\\');
                                                                        foldername = sEnumPathTemp.Substring(0, foldername.LastIndexOf('\\'));
                                                                        foldername = foldername.Substring(foldername.LastIndexOf('\\') + 1);

                                                                        strFileListOdd.Append("/" + IBIDDISKIMAGEDATA + "/" + foldername);
                                                                    }
                                                                    // A mirrored backup names each dump by its whole path (the engine's root is "/").
                                                                    else if ((objGlobal.NO_MIRROR_TRF || bMapped) && (objEngine.sBksetName.StartsWith(Constants.SQL_BKPSET) || (objEngine.sBksetName.StartsWith(Constants.SQL_BKPSET) && objEngine.sBksetName.EndsWith("[Local]"))))
                                                                    {
                                                                        string foldername = sEnumPathTemp.TrimEnd('\\');
                                                                        foldername = sEnumPathTemp.Substring(0, foldername.LastIndexOf('\\'));
                                                                        foldername = foldername.Substring(foldername.LastIndexOf('\\') + 1);
                                                                        strFileListOdd.Append("/" + Constants.SQL_BKP_FOLDER + "/" + foldername);
                                                                    }
                                                                    // A mirrored backup names each dump by its whole path (the engine's root is "/").
                                                                    else if ((objGlobal.NO_MIRROR_TRF || bMapped) && (objEngine.sBksetName == Constants.EXCH_BKPSET || objEngine.sBksetName == Constants.EXCH_BKPSET + "[Local]"))
                                                                    {
                                                                        string exchVer = string.Empty;
                                                                        int iexchVer = 0;
                                                                        objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON,
                                                                                @"\" + IBWINIDRIVEINI, ELMERAIDRIVE, "ExchVersion", ref exchVer);
                                                                        int.TryParse(exchVer, out iexchVer);
                                                                        if (iexchVer == 2010 || iexchVer == 2013)
                                                                        {
                                                                            string foldername = sEnumPathTemp.TrimEnd('\\');
                                                                            foldername = sEnumPathTemp.Substring(0, foldername.LastIndexOf('\\'));
                                                                            foldername = foldername.Substring(foldername.LastIndexOf('\\') + 1);

                                                                            strFileListOdd.Append("/" + foldername);
                                                                        }
                                                                    }
                                                                    else if (objEngine.sBksetName.StartsWith(Constants.EXCH_BRICK_BKPSET) || objEngine.sBksetName.StartsWith(Constants.EXCH_BRICK_BKPSET + "[Local]"))
                                                                    {
                                                                        string exchVer = string.Empty;
                                                                        int iexchVer = 0;
                                                                        objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON,
                                                                                @"\" + IBWINIDRIVEINI, ELMERAIDRIVE, "ExchVersion", ref exchVer);
                                                                        int.TryParse(exchVer, out iexchVer);
                                                                        if ((iexchVer == 2010 || iexchVer == 2013) && File.Exists(APPDATA_PATH + IBCOMMON + "\\brickstats.txt"))
                                                                        {
                                                                            string chkExchVer = sEnumPathTemp.Substring(sEnumPathTemp.IndexOf(Constants.EXCH_BRICK_BKPSET_FOLDER));
                                                                            chkExchVer = chkExchVer.Substring(chkExchVer.IndexOf(@"\") + 1).TrimEnd('\\');
                                                                            chkExchVer = chkExchVer.Substring(0, chkExchVer.LastIndexOf(@"\")) + @"\";
                                                                            string tempStr = GarviNix.Utility.Util.ConvertToUnixPath(sEnumPathTemp + s1);
                                                                            finalstring = tempStr.Substring(tempStr.IndexOf(Constants.EXCH_BRICK_BKPSET_FOLDER));
                                                                        }
                                                                    }
                                                                    else if (objEngine.sBksetName.StartsWith(Constants.VMWARE_BKPSET) || (objEngine.sBksetName.StartsWith(Constants.VMWARE_BKPSET) && objEngine.sBksetName.EndsWith("[Local]")))
                                                                    {

                                                                        string vmwareDispname = sEnumPathTemp.TrimEnd('\\');
                                                                        vmwareDispname = sEnumPathTemp.Substring(0, vmwareDispname.LastIndexOf('\\'));

                                                                        if (Path.GetFileName(vmwareDispname) != Constants.VMWARE_BKP_FOLDER)
                                                                        {

                                                                            if (vmwareDispname.Contains(Constants.VMWARE_BKP_FOLDER))
                                                                            {
                                                                                string vmDisPath = vmwareDispname.Substring(vmwareDispname.IndexOf(Constants.VMWARE_BKP_FOLDER));
                                                                                strFileListOdd.Append("/" + vmDisPath);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            vmwareDispname = vmwareDispname.Substring(vmwareDispname.LastIndexOf('\\') + 1);
                                                                            strFileListOdd.Append("/" + vmwareDispname);
                                                                        }
                                                                    }
                                                                    else if (objEngine.sBksetName.StartsWith(Constants.HYPERV_BKPSET) || (objEngine.sBksetName.StartsWith(Constants.HYPERV_BKPSET) && objEngine.sBksetName.EndsWith("[Local]")))
                                                                    {


                                                                        try
                                                                        {
                                                                            string hypervDispname = finalstring.TrimEnd('\\');
                                                                            hypervDispname = sEnumPathTemp.Substring(sEnumPathTemp.LastIndexOf(Constants.HYPV_BKP_FOLDER));
                                                                            string baseDispnamePath = GarviNix.Utility.Util.ConvertToWinPath(finalstring);
                                                                            if (baseDispnamePath.LastIndexOf("\\") > 0)
                                                                            {
                                                                                baseDispnamePath = baseDispnamePath.Substring(0, baseDispnamePath.LastIndexOf("\\"));
                                                                            }
                                                                            hypervDispname = hypervDispname.Replace(baseDispnamePath, "");

                                                                            if (hypervDispname.Contains(Constants.HYPV_BKP_FOLDER))
                                                                            {
                                                                                strFileListOdd.Append("/" + GarviNix.Utility.Util.ConvertToUnixPath(hypervDispname) + "/");
                                                                            }

                                                                        }
                                                                        catch (Exception ex)
                                                                        {
                                                                        }

                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }

                                                                // The odd-side entry is finished the same way as the
                                                                // even one: ACL form for upload type "6", otherwise
                                                                // the plain path, then a line break.
                                                                if (!String.IsNullOrWhiteSpace(finalstring) && objEngine.sUtilityUploadType.Trim() == "6")
                                                                {
                                                                    strFileListOdd.Append(GetACLUploadPath(finalstring.ToString(), objEngine.sUsername, objEngine.bIsLocalBackup));
                                                                }
                                                                else
                                                                {
                                                                    strFileListOdd.Append(finalstring);
                                                                }

                                                                strFileListOdd.Append(Environment.NewLine);
                                                            }
                                                        }
                                                        try
                                                        {
                                                            // Shifting before the cast sum builds the full
                                                            // 64-bit size. For nFileSizeHigh 2 and nFileSizeLow
                                                            // 5 it adds 8589934597 bytes to TotalBkSetSize.
                                                            objGlobal.TotalBkSetSize += (((long)fwin32.nFileSizeHigh << 32) + fwin32.nFileSizeLow);
                                                        }
                                                        catch
                                                        {
                                                        }
                                                        // Counted only after the entry has been listed.
                                                        // Files skipped for size, permission or exclusion
                                                        // never reach this increment.
                                                        objGlobal.TotalFileCnt++;
                                                    }
                                                }
                                                else
                                                {
                                                    if (sEnumPathTemp + s1 != "")
                                                    {
                                                        // Open files have their own counter and global
                                                        // total. nTempFileCount is left alone, so open files
                                                        // never trigger the batch dump.
                                                        nTempOpnFileCnt++;
                                                        objGlobal.TotalFileCnt_Open++;

                                                        // Unlike the normal branch, this path stays in
                                                        // Windows form until it is written to the list.
                                                        string finalstring = ((String.IsNullOrEmpty(originalPathForSnapshotDrive)) ? sEnumPathTemp : originalPathForSnapshotDrive) + s1;

                                                        if (objGlobal.NO_MIRROR_TRF)
                                                        {
                                                            string ncmpStr;
                                                            // Converts the source root to Windows form so it can
                                                            // be found in the path. "/C/Data/" loses its leading
                                                            // slash, gains a colon after the first character and
                                                            // has its slashes reversed, giving "C:\Data\". An
                                                            // empty root becomes ":\".
                                                            ncmpStr = sCurrentSrcPath.TrimStart(new char[] { '/' });
                                                            if (ncmpStr.Length >= 1)
                                                            {
                                                                ncmpStr = ncmpStr.Substring(0, 1) + ":" + ncmpStr.Substring(1);
                                                                ncmpStr = ncmpStr.Replace("/", @"\");
                                                            }
                                                            else
                                                            {
                                                                ncmpStr = ncmpStr + ":/";
                                                                ncmpStr = ncmpStr.Replace("/", @"\");
                                                            }

                                                            if (ncmpStr.Trim() != "" && finalstring != "" && objGlobal.NO_MIRROR_TRF)
                                                            {
                                                                int index = finalstring.IndexOf(ncmpStr);
                                                                if (index >= 0 && sCurrentSrcPath.Length > 0)
                                                                {
                                                                    // Keeps the root's last character, as in the normal
                                                                    // branch. "C:\Data\docs\a.txt" with root "C:\Data\"
                                                                    // (length 8, index 0) becomes "\docs\a.txt".
                                                                    finalstring = finalstring.Substring(index + (ncmpStr.Length) - 1);
                                                                }
                                                            }
                                                        }

                                                        // strPrevDrive carries the drive of the previous
                                                        // open file across calls, and is compared using the
                                                        // first two characters of the path. The first open
                                                        // file, or one on the same drive, is added as a
                                                        // plain line, except that every 500th such file is
                                                        // marked with a leading "<" and resets
                                                        // nTempOpnFileCnt.
                                                        if (strPrevDrive == "" || strPrevDrive == (sEnumPathTemp + s1).Substring(0, 2))
                                                        {
                                                            if (nTempOpnFileCnt % 500 == 0)
                                                            {
                                                                strOpenFileList = strOpenFileList + "<" +
                                                                    GarviNix.Utility.Util.ConvertToUnixPath(finalstring) +
                                                                    "\n";
                                                                nTempOpnFileCnt = 0;
                                                            }
                                                            else
                                                            {
                                                                strOpenFileList = strOpenFileList +
                                                                  GarviNix.Utility.Util.ConvertToUnixPath(finalstring) +
                                                                  "\n";
                                                            }
                                                            try
                                                            {
                                                                objGlobal.TotalBkSetSize += (((long)fwin32.nFileSizeHigh << 32) + fwin32.nFileSizeLow);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            objGlobal.TotalFileCnt++;

                                                            strPrevDrive = (sEnumPathTemp + s1).Substring(0, 2);
                                                        }
                                                        else if (strPrevDrive != (sEnumPathTemp + s1).Substring(0, 2))
                                                        {
                                                            // A change of drive always starts a "<"-marked line.
                                                            // The new drive is then remembered for the next
                                                            // comparison.
                                                            strOpenFileList = strOpenFileList + "<" + GarviNix.Utility.Util.ConvertToUnixPath(finalstring) + "\n";
                                                            strPrevDrive = (sEnumPathTemp + s1).Substring(0, 2);
                                                            try
                                                            {
                                                                objGlobal.TotalBkSetSize += (((long)fwin32.nFileSizeHigh << 32) + fwin32.nFileSizeLow);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            objGlobal.TotalFileCnt++;
                                                        }
                                                    }
                                                }
                                                // A batch is complete when the count reaches exactly
                                                // FILE_DUMP_SET * 2, for example 2000 when
                                                // FILE_DUMP_SET is 1000. Even and odd lists are
                                                // dumped one after the other, and each dump that
                                                // succeeds advances nFileIdx by ref and is
                                                // registered under the prefixed name and that index.
                                                if (nTempFileCount == FILE_DUMP_SET * 2)
                                                {
                                                    string filePrefix = (bMapped ? "map" : "");
                                                    if (DumpFileEnumerationList(APPDATA_PATH + objEngine.sIBTemp +
                                                        "\\" + objEngine.sDumpPath + "\\",
                                                        filePrefix + "file", strFileListEven.ToString(), ref nFileIdx))
                                                    {
                                                        InsertNoMirrorSrc(objGlobal, sCurrentSrcPath,
                                                            sDestPath + sMappedDrivePath,
                                                            filePrefix + "file" + nFileIdx.ToString(),
                                                            bMapped);
                                                    }
                                                    if (DumpFileEnumerationList(APPDATA_PATH + objEngine.sIBTemp +
                                                    "\\" + objEngine.sDumpPath + "\\",
                                                    filePrefix + "file", strFileListOdd.ToString(), ref nFileIdx))
                                                    {
                                                        InsertNoMirrorSrc(objGlobal, sCurrentSrcPath,
                                                            sDestPath + sMappedDrivePath,
                                                            filePrefix + "file" + nFileIdx.ToString(),
                                                            bMapped);
                                                    }

                                                    // The latest dump index is published to the shared
                                                    // field, and the builders and counter are cleared so
                                                    // that the next batch starts empty from count 0.
                                                    THREAD_FILE_DUMP_CNT = nFileIdx;

                                                    if (strFileListEven != null && strFileListEven.Length > 0)
                                                    {
                                                        strFileListEven.Remove(0, strFileListEven.Length);
                                                    }
                                                    if (strFileListOdd != null && strFileListOdd.Length > 0)
                                                    {
                                                        strFileListOdd.Remove(0, strFileListOdd.Length);
                                                    }

                                                    nTempFileCount = 0;
                                                }

                                                // ZIP batches follow the same threshold and dump
                                                // order, with their own index nZIPFileIdx.
                                                // THREAD_FILE_DUMP_ZIP is raised once a ZIP batch
                                                // has been written.
                                                if (nTempZIPFileCnt == FILE_DUMP_SET * 2)
                                                {
                                                    string filePrefix = "zip";

                                                    if (DumpFileEnumerationList(APPDATA_PATH + objEngine.sIBTemp +
                                                        "\\" + objEngine.sDumpPath + "\\",
                                                        filePrefix + "file", strZIPFileListEven.ToString(), ref nZIPFileIdx))
                                                    {
                                                        InsertNoMirrorSrc(objGlobal, sCurrentSrcPath,
                                                            sDestPath + sMappedDrivePath,
                                                            filePrefix + "file" + nZIPFileIdx.ToString(),
                                                            bMapped);
                                                    }
                                                    if (DumpFileEnumerationList(APPDATA_PATH + objEngine.sIBTemp +
                                                    "\\" + objEngine.sDumpPath + "\\",
                                                    filePrefix + "file", strZIPFileListOdd.ToString(), ref nZIPFileIdx))
                                                    {
                                                        InsertNoMirrorSrc(objGlobal, sCurrentSrcPath,
                                                            sDestPath + sMappedDrivePath,
                                                            filePrefix + "file" + nZIPFileIdx.ToString(),
                                                            bMapped);
                                                    }

                                                    THREAD_FILE_DUMP_CNT_ZIP = nZIPFileIdx;

                                                    if (strZIPFileListEven != null && strZIPFileListEven.Length > 0)
                                                    {
                                                        strZIPFileListEven.Remove(0, strZIPFileListEven.Length);
                                                    }
                                                    if (strZIPFileListOdd != null && strZIPFileListOdd.Length > 0)
                                                    {
                                                        strZIPFileListOdd.Remove(0, strZIPFileListOdd.Length);
                                                    }

                                                    nTempZIPFileCnt = 0;

                                                    THREAD_FILE_DUMP_ZIP = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Entries that are not enumerated because of their attribute
                                    // value are only traced here. They add nothing to any count or
                                    // list.
                                    objUtil.Write_Trace("virtual folder :" + sEnumPathTemp + s1);
                                }
                            }

                            try
                            {
                                // The normal advance to the next entry. If it throws, the error is
                                // logged and b keeps the value from the earlier fetch.
                                b = GarviNix.Utility.UtilDeclare.FindNextFile(hFind, out fwin32);
                            }
                            catch (System.Exception ef)
                            {
                                if (!objEngine.bNoLog)
                                    objUtil.Write_Log("\\" + objEngine.sProfileUser + "\\Session\\" + objEngine.opType + "\\" + objEngine.sSessionFile, sEnumPathTemp + ". Reason: " + ef.ToString(), objUtil.LogType.ERROR_LOG);
                            }

                            // Checked after every entry, so an abort or cancel raised elsewhere
                            // ends this loop and, through the shared flag, the loops of every
                            // parent level.
                            if (objGlobal.OPER_ABORT || objGlobal.OPER_CANCEL)
                            {
                                THREAD_ENUM_STOP = true;
                            }

                            // Sleeps 1 ms whenever nTempFileCount is a multiple of 10 to give up
                            // the CPU. The count does not change for folders or open files, so a
                            // run of such entries can sleep on each pass.
                            if (nTempFileCount % 10 == 0)
                            {
                                System.Threading.Thread.Sleep(1);
                            }

                            if (objGlobal.IDRIVEAPPLICATION == 2 || objGlobal.IDRIVEAPPLICATION == 3 || objEngine.bIsLocalBackup)
                            {
                                // Adds a further 1 ms pause every 20 counted files, for
                                // IDRIVEAPPLICATION 2 or 3 and for local backups.
                                if (nTempFileCount % 20 == 0)
                                {
                                    Thread.Sleep(1);
                                }
                            }
                        }
                        while (b == true && THREAD_ENUM_STOP == false);


                        // The handle is reset after closing so that the final check at the end of
                        // the try block does not close it a second time.
                        if (hFind != GarviNix.Utility.UtilDeclare.INVALID_HANDLE_VALUE)
                        {
                            GarviNix.Utility.UtilDeclare.FindClose(hFind);
                            hFind = GarviNix.Utility.UtilDeclare.INVALID_HANDLE_VALUE;
                        }
                    } // get file exception
                    else
                    {
                        // Reached when FindFirstFile returned no handle without throwing. The path
                        // is sorted into not-found or permission-denied, but only when logging is
                        // enabled.
                        if (FailedString == "")
                        {
                            if (!objEngine.bNoLog)
                            {
                                // Permission Denied for Directory/File   
                                if (bFile)
                                {
                                    // A missing file goes to the not-found set. The Add is wrapped
                                    // in try/catch instead of being guarded by Contains, so a
                                    // repeated path is simply skipped.
                                    if (!File.Exists(sEnumPathTemp))
                                    {
                                        try
                                        {
                                            objGlobal.HSH_FILE_FOLDER_NOT_FOUND.Add(sEnumPathTemp);
                                        }
                                        catch { }
                                    }
                                    else
                                    {
                                        // The file exists but could not be opened, so the failure
                                        // is treated as a permission error. It is counted as an
                                        // error only when permission errors are not being ignored.
                                        objGlobal.PERMISSION_DENIED = true;
                                        objUtil.Write_Log("\\" + objEngine.sProfileUser + "\\Session\\" + objEngine.opType + "\\" + objEngine.sSessionFile, '[' + sEnumPathTemp + "][There is no permission to backup the file]", (objGlobal.bIgnorePermissionErr == true) ? objUtil.LogType.INFORMATION : objUtil.LogType.ERROR_LOG);
                                        if (objGlobal.bIgnorePermissionErr == false)
                                        {
                                            objGlobal.TotalFileCnt++;
                                            objGlobal.TotalFileCnt_Err++;
                                        }
                                    }
                                }
                                else
                                {
                                    if (!Directory.Exists(sEnumPathTemp))
                                    {
                                        if (!objGlobal.HSH_FILE_FOLDER_NOT_FOUND.Contains(sEnumPathTemp))
                                            objGlobal.HSH_FILE_FOLDER_NOT_FOUND.Add(sEnumPathTemp);
                                    }
                                    else
                                    {
                                        // A missing folder goes to the not-found set once. For an
                                        // existing folder, the backup-set type decides how the
                                        // failure is reported.
                                        BackupSetType? bType = objUtil.GetBackupsetType(objEngine.sBksetName, objEngine.sUsername);
                                        // The failure is logged as permission denied only when the
                                        // backup is remote or on a Network portable drive, the set
                                        // name does not start with "backupnowset", and the set
                                        // type is not Default. In every other case the folder is
                                        // quietly collected in PermissionDeniedFolders, once per
                                        // path.
                                        if ((objEngine.bIsLocalBackup == false || (objUtil.PortableDriveType == DriveConnectionType.Network)) && objEngine.sBksetName.ToLowerInvariant().StartsWith("backupnowset") == false && bType != BackupSetType.Default)
                                        {
                                            objGlobal.PERMISSION_DENIED = true;
                                            objUtil.Write_Log("\\" + objEngine.sProfileUser + "\\Session\\" + objEngine.opType + "\\" + objEngine.sSessionFile, '[' + sEnumPathTemp + "][There is no permission to backup the folder]", (objGlobal.bIgnorePermissionErr == true) ? objUtil.LogType.INFORMATION : objUtil.LogType.ERROR_LOG);
                                        }
                                        else
                                        {
                                            if (!objGlobal.PermissionDeniedFolders.Contains(sEnumPathTemp))
                                            {
                                                objGlobal.PermissionDeniedFolders.Add(sEnumPathTemp);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Closes any handle still open when the try block finishes. After the normal loop
                // the handle has already been reset, so this call is skipped.
                if (hFind != GarviNix.Utility.UtilDeclare.INVALID_HANDLE_VALUE)
                {
                    GarviNix.Utility.UtilDeclare.FindClose(hFind);
                }
            }
            catch (System.Exception ex)
            {
                // Any other exception ends the enumeration of this folder and is only traced. The
                // caller, including a parent level's loop, then carries on with its next entry.
                objUtil.Write_Trace("Error in function EnumerateFolder. Reason: " + ex.ToString());
            }

        } // EnumerateFolder
    }
}
