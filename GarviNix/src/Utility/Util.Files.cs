using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace GarviNix.Utility
{
    /// <summary>
    /// File and folder helpers. Paths are built by the callers with '\'; NativePath turns them
    /// into this system's form before use.
    /// </summary>
    public partial class Util
    {
        private static string JoinPath(string folder, string fileName)
        {
            folder = folder ?? string.Empty;
            if (folder.Length > 0 && !folder.EndsWith("\\") && !folder.EndsWith("/") && !(fileName ?? string.Empty).StartsWith("\\") && !(fileName ?? string.Empty).StartsWith("/"))
            {
                folder += "\\";
            }
            return NativePath(folder + fileName);
        }

        /// <summary>
        /// Strips the "\\?\" long-path prefix, which only Windows understands.
        /// </summary>
        private static string LongPath(string path)
        {
            if (path != null && Path.DirectorySeparatorChar != '\\' && path.StartsWith(@"\\?\") && !path.StartsWith(@"\\?\GLOBALROOT", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(4);
            }
            return NativePath(path);
        }

        private static void EnsureFolder(string filePath)
        {
            string folder = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        /// <summary>
        /// Deletes a file, clearing a read-only flag first. True when the file is gone.
        /// </summary>
        public static bool DeleteFileEx(string filePath)
        {
            try
            {
                string path = LongPath(filePath);
                if (File.Exists(path))
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                }
                return !File.Exists(path);
            }
            catch
            {
                return false;
            }
        }

        public static bool ForceDeleteFile(string filePath)
        {
            return DeleteFileEx(filePath);
        }

        /// <summary>
        /// Deletes a folder (isFolder true) with everything in it, or a file.
        /// </summary>
        public static bool Delete(bool isFolder, string path)
        {
            return isFolder ? ForceDeleteDirectory(path) : DeleteFileEx(path);
        }

        /// <summary>
        /// Deletes a folder and its content, clearing read-only flags on the way.
        /// </summary>
        public static bool ForceDeleteDirectory(string folderPath)
        {
            try
            {
                string path = LongPath(folderPath).TrimEnd('\\', '/');
                if (!Directory.Exists(path))
                {
                    return true;
                }
                foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                }
                Directory.Delete(path, true);
                return !Directory.Exists(path);
            }
            catch
            {
                return false;
            }
        }

        public static bool DeleteBackupsetfolder(string folderPath)
        {
            return ForceDeleteDirectory(folderPath);
        }

        public static bool DeleteBackupFile(string filePath)
        {
            return DeleteFileEx(filePath);
        }

        /// <summary>
        /// Deletes each entry, whether file or folder.
        /// </summary>
        public static void DeleteFileFolderList(List<string> paths)
        {
            if (paths == null)
            {
                return;
            }
            foreach (string item in paths)
            {
                if (Directory.Exists(LongPath(item)))
                {
                    ForceDeleteDirectory(item);
                }
                else
                {
                    DeleteFileEx(item);
                }
            }
        }

        public static bool FileExists(string filePath)
        {
            return !string.IsNullOrEmpty(filePath) && File.Exists(LongPath(filePath));
        }

        public static bool FileExists_Long(string filePath)
        {
            return FileExists(filePath);
        }

        public static bool FolderExists(string folderPath)
        {
            return !string.IsNullOrEmpty(folderPath) && Directory.Exists(LongPath(folderPath));
        }

        public static bool DirectoryExists_Long(string folderPath)
        {
            return FolderExists(folderPath);
        }

        /// <summary>
        /// Creates every missing folder of the path up to its last separator: a folder path ends
        /// with one, and a file path gets the folders it needs.
        /// </summary>
        public static bool CreateDirStructure(string folderPath)
        {
            try
            {
                Directory.CreateDirectory(LongPath(folderPath.Substring(0, folderPath.LastIndexOfAny(new[] { '\\', '/' }) + 1)));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True when a file can be created in the folder (or, for a file path, when the file can
        /// be opened for writing).
        /// </summary>
        public static bool HasWritePermission(string path)
        {
            try
            {
                string local = LongPath(path);
                if (File.Exists(local))
                {
                    using (new FileStream(local, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                    {
                    }
                    return true;
                }
                if (!Directory.Exists(local))
                {
                    return false;
                }
                string probe = Path.Combine(local, Guid.NewGuid().ToString("N") + ".tmp");
                File.WriteAllText(probe, string.Empty);
                File.Delete(probe);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ChkforWriteAccess_Folder(string folderPath)
        {
            return HasWritePermission(folderPath);
        }

        /// <summary>
        /// The write check run off the caller's thread; bCreate makes a missing folder first.
        /// </summary>
        public Task<bool> ChkforWriteAccess_Folder(string folderPath, bool bCreate)
        {
            return Task.Run(() =>
            {
                if (bCreate && !FolderExists(folderPath))
                {
                    CreateDirStructure(folderPath.TrimEnd('\\', '/') + "\\");
                }
                return HasWritePermission(folderPath);
            });
        }

        public bool ChkforWriteAccess_FolderPath(string folderPath)
        {
            return HasWritePermission(folderPath);
        }

        /// <summary>
        /// Whether the program part ("tray", "ui", ...) can write its files in the data folder.
        /// </summary>
        public bool CheckUserWritePermission(string module)
        {
            string folder = APPDATA_PATH + IBCOMMON;
            CreateDirStructure(folder + "\\");
            return HasWritePermission(folder);
        }

        /// <summary>
        /// Waits at most timeoutMs for the folder check, so an unreachable network path cannot
        /// hold the caller.
        /// </summary>
        public async Task<bool> CheckDirectoryFoundAsync(string folderPath, int timeoutMs)
        {
            Task<bool> check = Task.Run(() => FolderExists(folderPath));
            Task finished = await Task.WhenAny(check, Task.Delay(timeoutMs));
            return finished == check && check.Result;
        }

        public Task<bool> IsLocationAccessible(string location)
        {
            return CheckDirectoryFoundAsync(location, 4000);
        }

        public bool IsFolder(string path)
        {
            return FolderExists(path);
        }

        /// <summary>
        /// True for a folder; for a file gives its size in fileSize.
        /// </summary>
        public bool IsDirectory(string path, bool followLinks, ref long fileSize)
        {
            string local = LongPath(path);
            if (Directory.Exists(local))
            {
                return true;
            }
            if (File.Exists(local))
            {
                fileSize = new FileInfo(local).Length;
            }
            return false;
        }

        public static DateTime GetLastWriteTimeWin32(string path)
        {
            return File.GetLastWriteTime(LongPath(path));
        }

        /// <summary>
        /// Size of a file, or of a folder with everything below it (bFolderSize); tempDirName
        /// gets its last-modified time, as the backup records it in the local database.
        /// </summary>
        public void GetFileFolderDetails(bool bFolderSize, string path, string filter, out long totalSize, out string tempDirName)
        {
            totalSize = 0;
            tempDirName = string.Empty;
            try
            {
                string local = LongPath(path);
                if (File.Exists(local))
                {
                    totalSize = new FileInfo(local).Length;
                    tempDirName = File.GetLastWriteTime(local).ToString("yyyy/MM/dd HH:mm:ss");
                }
                else if (Directory.Exists(local))
                {
                    tempDirName = Directory.GetLastWriteTime(local).ToString("yyyy/MM/dd HH:mm:ss");
                    if (bFolderSize)
                    {
                        totalSize = new DirectoryInfo(local).GetFiles(string.IsNullOrEmpty(filter) ? "*" : filter, SearchOption.AllDirectories).Sum(f => f.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Error in GetFileFolderDetails: " + ex.Message);
            }
        }

        /// <summary>
        /// 1 for a picture, 2 for a video, 0 for anything else (by extension); the backup keeps
        /// thumbnails for the first two.
        /// </summary>
        public static int CheckforImageFile(string filePath)
        {
            string ext = Path.GetExtension(filePath ?? string.Empty).ToLowerInvariant();
            switch (ext)
            {
                case ".jpg":
                case ".jpeg":
                case ".png":
                case ".gif":
                case ".bmp":
                case ".tif":
                case ".tiff":
                    return 1;
                case ".mp4":
                case ".avi":
                case ".mov":
                case ".wmv":
                case ".mkv":
                case ".mpg":
                case ".mpeg":
                case ".3gp":
                case ".flv":
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Drive to snapshot path from the snapshot program's list: one "path#drive" per line.
        /// </summary>
        public static Dictionary<string, string> GetDrivesWithSnapshot(string listFile)
        {
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string local = NativePath(listFile);
            if (!File.Exists(local))
            {
                return result;
            }
            foreach (string line in File.ReadLines(local))
            {
                string[] parts = line.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length >= 2)
                {
                    result[parts[1].Trim()] = parts[0].Trim();
                }
            }
            return result;
        }

        /// <summary>
        /// Turns a downloaded "*.templdb" database into the "*.ibt" file the merge reads,
        /// replacing an older one.
        /// </summary>
        public static bool RenameIBTFileForMerge(string folder, string fileName)
        {
            try
            {
                string source = JoinPath(folder, Path.GetFileName(fileName));
                string target = Path.ChangeExtension(source, ".ibt");
                if (!File.Exists(source))
                {
                    return false;
                }
                if (File.Exists(target))
                {
                    File.Delete(target);
                }
                File.Move(source, target);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Cuts the text at the first NUL (buffers filled by native calls); trim also trims
        /// spaces.
        /// </summary>
        public static string StripNull(string value, bool trim)
        {
            if (value == null)
            {
                return string.Empty;
            }
            int pos = value.IndexOf('\0');
            string result = pos >= 0 ? value.Substring(0, pos) : value;
            return trim ? result.Trim() : result;
        }

        public static string StripNull(string value)
        {
            return StripNull(value, true);
        }

        /// <summary>
        /// Writes (or with bAppend adds to) folder + file, creating the folder.
        /// </summary>
        public bool WriteFile(string folder, string fileName, string content, Encoding encoding, bool bAppend)
        {
            try
            {
                string path = JoinPath(folder, fileName);
                EnsureFolder(path);
                if (bAppend)
                {
                    File.AppendAllText(path, content ?? string.Empty, encoding);
                }
                else
                {
                    File.WriteAllText(path, content ?? string.Empty, encoding);
                }
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in WriteFile(" + fileName + "): " + ex.Message);
                return false;
            }
        }

        public bool WriteFile(string folder, string fileName, string content, Encoding encoding)
        {
            return WriteFile(folder, fileName, content, encoding, false);
        }

        public bool WriteFile_Append(string folder, string fileName, string content, Encoding encoding)
        {
            return WriteFile(folder, fileName, content, encoding, true);
        }

        /// <summary>
        /// bNewLine false adds the text as it is; true ends it with a line break.
        /// </summary>
        public bool WriteFile_Append(string folder, string fileName, string content, Encoding encoding, bool bNewLine)
        {
            return WriteFile(folder, fileName, bNewLine ? content + Environment.NewLine : content, encoding, true);
        }

        /// <summary>
        /// Writes text in UTF-8 (bOverwrite) or adds it to the end.
        /// </summary>
        public bool WriteintoUTF8file(string folder, string fileName, string content, bool bOverwrite)
        {
            return WriteFile(folder, fileName, content, new UTF8Encoding(false), !bOverwrite);
        }

        /// <summary>
        /// Adds text as a line (bNewLine) to folder + file; bCreate makes a missing folder. A file
        /// locked by another process is retried nRetry times, a second apart.
        /// </summary>
        public bool File_WriteAppend(string folder, string fileName, string content, bool bCreate, bool bNewLine, int nRetry, Encoding encoding, bool bOverwrite = false)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    string path = JoinPath(folder, fileName);
                    if (bCreate)
                    {
                        EnsureFolder(path);
                    }
                    string text = bNewLine ? content + Environment.NewLine : content;
                    if (bOverwrite)
                    {
                        File.WriteAllText(path, text, encoding);
                    }
                    else
                    {
                        File.AppendAllText(path, text, encoding);
                    }
                    return true;
                }
                catch (IOException) when (attempt < nRetry)
                {
                    System.Threading.Thread.Sleep(1000);
                }
                catch (Exception ex)
                {
                    Write_Trace("Error in File_WriteAppend(" + fileName + "): " + ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads the whole file into sValue; false (sValue unchanged) when it is missing.
        /// </summary>
        public bool Read_File(string folder, string fileName, Encoding encoding, ref string sValue)
        {
            try
            {
                string path = JoinPath(folder, fileName);
                if (!File.Exists(path))
                {
                    return false;
                }
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (StreamReader reader = new StreamReader(fs, encoding, true))
                {
                    sValue = reader.ReadToEnd();
                }
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in Read_File(" + fileName + "): " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads the whole file; the encoding comes from its byte order mark (UTF-8 without one).
        /// </summary>
        public bool Read_File(string folder, string fileName, ref string sValue)
        {
            return Read_File(folder, fileName, Encoding.UTF8, ref sValue);
        }

        public bool Read_File_ASCII(string folder, string fileName, ref string sValue)
        {
            return Read_File(folder, fileName, Encoding.ASCII, ref sValue);
        }

        /// <summary>
        /// The first line of the file.
        /// </summary>
        public bool Read_File_Line(string folder, string fileName, ref string sValue)
        {
            string text = null;
            if (!Read_File(folder, fileName, ref text))
            {
                return false;
            }
            sValue = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None)[0];
            return true;
        }

        /// <summary>
        /// Reads a UTF-8 file into sValue. nLines below 1 reads it all, otherwise the first
        /// nLines lines joined by line breaks.
        /// </summary>
        public bool ReadUTF8file(string folder, string fileName, ref string sValue, int nLines)
        {
            string text = null;
            if (!Read_File(folder, fileName, Encoding.UTF8, ref text))
            {
                return false;
            }
            if (nLines > 0)
            {
                text = string.Join(Environment.NewLine, text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None).Take(nLines));
            }
            sValue = text;
            return true;
        }

        public bool ReadUTF8file(string folder, string fileName, ref string sValue)
        {
            return ReadUTF8file(folder, fileName, ref sValue, 0);
        }

        /// <summary>
        /// Reads the file into sValue: nLines below 1 all of it, else the first nLines lines;
        /// bTrim trims the result.
        /// </summary>
        public bool File_ReadLineAll(string folder, string fileName, bool bTrim, Encoding encoding, int nLines, ref string sValue)
        {
            string text = null;
            if (!Read_File(folder, fileName, encoding, ref text))
            {
                return false;
            }
            if (nLines > 0)
            {
                text = string.Join(Environment.NewLine, text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None).Take(nLines));
            }
            sValue = bTrim ? text.Trim() : text;
            return true;
        }

        public static bool FileReadLineAll(string folder, string fileName, bool bTrim, Encoding encoding, int nLines, ref string sValue)
        {
            return new Util(string.Empty, string.Empty).File_ReadLineAll(folder, fileName, bTrim, encoding, nLines, ref sValue);
        }

        public bool ReadFileAllLines(string filePath, out string[] lines, StringSplitOptions options)
        {
            lines = new string[0];
            string text = null;
            if (!Read_File(string.Empty, filePath, ref text))
            {
                return false;
            }
            lines = text.Split(new string[] { "\r\n", "\n" }, options);
            return true;
        }

        /// <summary>
        /// Reads the line that starts at byte offset nPos and moves nPos past it. At the end of
        /// the file bEof is set and false returned; a missing file also returns false.
        /// </summary>
        public bool ReadUTF8FileLine(string filePath, ref long nPos, ref string sLine, ref bool bEof)
        {
            try
            {
                string path = NativePath(filePath);
                if (!File.Exists(path))
                {
                    return false;
                }
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    if (nPos >= fs.Length)
                    {
                        bEof = true;
                        return false;
                    }
                    fs.Seek(nPos, SeekOrigin.Begin);
                    List<byte> bytes = new List<byte>();
                    int b;
                    while ((b = fs.ReadByte()) != -1 && b != '\n')
                    {
                        bytes.Add((byte)b);
                    }
                    nPos = fs.Position;
                    sLine = Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r').TrimStart('\uFEFF');
                    bEof = nPos >= fs.Length;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Error in ReadUTF8FileLine: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads what the engine added to its output log (APPDATA_PATH + sIBTemp + "\" +
        /// sOutputLog) since the last call: complete lines go to sResult, a trailing partial line
        /// waits in sRemainPart, and nLPrevFileLength moves to the end of what was read.
        /// </summary>
        public void ReadFilefromeNPos(ref GlobalType.ENGINE objEngine, Util objUtil, out string sResult)
        {
            sResult = string.Empty;
            try
            {
                string path = NativePath(APPDATA_PATH + objEngine.sIBTemp + "\\" + objEngine.sOutputLog);
                if (!File.Exists(path))
                {
                    return;
                }
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    if (objEngine.nLPrevFileLength >= fs.Length)
                    {
                        // Nothing new and the engine has ended: its output is read to the end
                        // (a last line without a line break included).
                        if (!objEngine.iStatus && objEngine.thread_complete)
                        {
                            sResult = objEngine.sRemainPart ?? string.Empty;
                            objEngine.sRemainPart = string.Empty;
                            objEngine.bEof = true;
                        }
                        return;
                    }
                    fs.Seek(objEngine.nLPrevFileLength, SeekOrigin.Begin);
                    byte[] buffer = new byte[Math.Min(fs.Length - objEngine.nLPrevFileLength, 1024 * 1024)];
                    int read = fs.Read(buffer, 0, buffer.Length);
                    objEngine.nLPrevFileLength += read;
                    string text = (objEngine.sRemainPart ?? string.Empty) + Encoding.UTF8.GetString(buffer, 0, read);
                    int lastBreak = text.LastIndexOf('\n');
                    if (lastBreak < 0)
                    {
                        objEngine.sRemainPart = text;
                        return;
                    }
                    sResult = text.Substring(0, lastBreak + 1);
                    objEngine.sRemainPart = text.Substring(lastBreak + 1);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ReadFilefromeNPos: " + ex.Message);
            }
        }

        /// <summary>
        /// A file name prefix + extension that does not exist yet in folder: the name itself, or
        /// prefix_1, prefix_2 ... Returns false only if the folder cannot be read.
        /// </summary>
        public bool VerifyAndReassignFileName(string folder, string prefix, string extension, ref string fileName)
        {
            try
            {
                string candidate = prefix + extension;
                for (int i = 1; File.Exists(JoinPath(folder, candidate)); i++)
                {
                    candidate = prefix + "_" + i + extension;
                }
                fileName = candidate;
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in VerifyAndReassignFileName: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Copies the engine's file list, retrying a locked file; on failure the session log gets
        /// the reason.
        /// </summary>
        public bool CopyFile(string source, string destination, string opType, string sessionFile, string profileUser)
        {
            for (int attempt = 0; attempt < 3; attempt++)
            {
                try
                {
                    string target = NativePath(destination);
                    EnsureFolder(target);
                    File.Copy(NativePath(source), target, true);
                    return true;
                }
                catch (Exception ex)
                {
                    if (attempt == 2)
                    {
                        Write_Trace("Error in CopyFile: " + ex.Message);
                        if (!string.IsNullOrEmpty(sessionFile))
                        {
                            Write_Log("\\" + profileUser + "\\Session\\" + opType + "\\" + sessionFile, "Unable to copy the file list: " + ex.Message, LogType.ERROR_LOG);
                        }
                        return false;
                    }
                    System.Threading.Thread.Sleep(500);
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the stored encryption key file of an account.
        /// </summary>
        public bool DeleteEncFile(string userName)
        {
            string folder = APPDATA_PATH + IBCOMMON + "\\" + userName + "\\";
            return DeleteFileEx(folder + PvtKeyFileName(userName));
        }

        /// <summary>
        /// Backup set name to statistics file name (an XML beside the set's content file in the
        /// account folder) for every set that has one.
        /// </summary>
        public Dictionary<string, string> GetStatisticsFileNames(string userName)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            string folder = APPDATA_PATH + IBCOMMON + "\\" + userName.Trim() + "\\";
            foreach (string setName in GetBackupSetNames(userName))
            {
                string statFile = Path.ChangeExtension(GetBackupsetFilename(setName, userName, false), ".xml");
                if (File.Exists(NativePath(folder + statFile)))
                {
                    result[setName] = statFile;
                }
            }
            return result;
        }

        /// <summary>
        /// Files that never go into an error report: temporary, lock and dump files.
        /// </summary>
        public bool GeneralExcludedFileForSERZipping(string filePath)
        {
            string ext = Path.GetExtension(filePath ?? string.Empty).ToLowerInvariant();
            return ext == ".tmp" || ext == ".lock" || ext == ".dmp" || ext == ".zip" || ext == ".ibt" || ext == ".db" || ext == ".templdb";
        }

        /// <summary>
        /// Files holding credentials or keys, left out of an error report.
        /// </summary>
        public bool EncryptedFileToExcludeForSERZipping(string filePath)
        {
            string name = Path.GetFileName(filePath ?? string.Empty).ToLowerInvariant();
            return name.EndsWith(".enc") || name.EndsWith("encw") || name.Contains("credential") || name.EndsWith("_chk") || name == PvtKeyFileName(string.Empty).ToLowerInvariant();
        }
    }
}
