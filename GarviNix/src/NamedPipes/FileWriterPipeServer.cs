/*
 * Runs a named-pipe service that carries out file, directory, INI and 2FA-value commands for
 * connected clients, and checks the resolved target paths of many of those commands against the
 * folder it was built with. AcceptLoop, which the base class starts on its own thread, makes one
 * pipe instance per client and hands each connected stream to a BackgroundWorker that runs
 * HandleClient. HandleClient verifies the client's executable. It then reads messages in a loop,
 * passes each to DispatchMessage and writes back an acknowledgement that carries success, error
 * text or returned data.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using GarviNix.Utility;

namespace GarviNix.NamedPipes
{
    public sealed class FileWriterPipeServer : NamedPipeServerBase
    {
        /// <summary>
        /// The base class uses this to name the accept thread and to prefix every trace line.
        /// </summary>
        protected override string ServerName
        {
            get { return "FileWriterPipeServer"; }
        }

        private readonly string _allowedBasePath;

        // Tracks the number of handler threads currently servicing a connected
        // client. Used only for diagnostics.
        private static int _activeClientCount;

        /// <summary>
        /// This is passed as the maximum instance count, so at most 12 instances of this pipe name
        /// can exist at once, including handed-off ones that are still open. Building one more
        /// throws, and AcceptLoop catches that, waits and retries.
        /// </summary>
        private const int MaxServerInstances = 12;

        /// <summary>
        /// The base class receives localPath with exactly one trailing backslash, so "C:\Data" and
        /// "C:\Data\\" both become "C:\Data\".
        /// </summary>
        public FileWriterPipeServer(string localPath, string exePath)
            : base("BriveDorFileWriter_",
                   localPath.TrimEnd('\\') + "\\", exePath)
        {
            // The local path is resolved, stripped of trailing separators and given exactly one
            // back, so "C:\Data\" stays "C:\Data\". The trailing separator stops a sibling such as
            // "C:\DataOld\x" from passing the prefix tests.
            _allowedBasePath = System.IO.Path.GetFullPath(_localPath).TrimEnd('\\', System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Each pass builds one instance, waits for a client and hands the connection off, so a new
        /// instance is offered only after the previous one is taken. _running is read only between
        /// passes, so after Stop the loop still waits for one more client before it exits.
        /// </summary>
        protected override void AcceptLoop()
        {
            while (_running)
            {
                NamedPipeServerStream stream = null;
                try
                {
                    // Create a new named pipe instance for the next client.
                    stream = new NamedPipeServerStream(
                        _pipeName,
                        PipeDirection.InOut,
                        MaxServerInstances,
                        PipeTransmissionMode.Byte,
                        PipeOptions.Asynchronous,
                        4096,
                        4096,
                        _pipeSecurity);

                    // Blocks until a client connects.
                    stream.WaitForConnection();

                    // The new instance has been handed off.
                    NamedPipeServerStream capturedStream = stream;
                    stream = null; // null the local reference so the catch block does not close it.

                    // The lambda closes over capturedStream, which is a fresh variable on each
                    // pass. It does not use stream, which is already null and is reused by the
                    // next pass. From here on HandleClient owns the stream and closes it.
                    BackgroundWorker clientWorker = new BackgroundWorker();
                    clientWorker.DoWork += (s, args) => HandleClient(capturedStream);
                    clientWorker.RunWorkerAsync();
                }
                catch (Exception ex)
                {
                    WriteTrace("AcceptLoop error (active instances: " + _activeClientCount + "): " + ex.Message);
                    // Only reached if NamedPipeServerStream construction or WaitForConnection threw.
                    if (stream != null)
                    {
                        try { stream.Close(); }
                        catch (Exception) { }
                    }
                    // The pause keeps a constructor that keeps failing, for example while all 12
                    // instances are in use, from turning this loop into a busy spin.
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// Serves one client for the whole connection: verification first, then a request and
        /// acknowledge loop. The loop ends when the client disconnects, a message cannot be read or
        /// an acknowledgement cannot be written. Every exit, a rejected client included, passes
        /// through the finally block, which balances the increment and closes the stream.
        /// </summary>
        private void HandleClient(NamedPipeServerStream stream)
        {
            // Build a per-connection Util instance.
            Util util = new Util(_localPath, _exePath);

            int activeNow = Interlocked.Increment(ref _activeClientCount);
            WriteTrace("client connected. Active instances: " + activeNow + "/" + MaxServerInstances);

            try
            {
                // A rejected client gets no acknowledgement at all.
                if (!VerifyClientProcess(stream, util)) return;

                // leaveOpen is true, so these wrappers never close the stream; only the finally
                // block does.
                BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true);
                BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true);

                while (stream.IsConnected)
                {
                    FileWriterMessage msg = null;
                    try
                    {
                        msg = FileWriterMessage.ReadFrom(reader);
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    // A null message or any read exception ends the session quietly, with no
                    // acknowledgement.
                    if (msg == null)
                        return;

                    // Success starts true and is cleared only if dispatch throws. The exception
                    // message becomes Error, so a refused path reaches the client as that
                    // exception's text.
                    FileWriterAck ack = new FileWriterAck { Success = true };

                    try
                    {
                        ack.Data = DispatchMessage(util, msg);
                    }
                    catch (Exception ex)
                    {
                        ack.Success = false;
                        ack.Error = ex.Message;
                    }

                    // With SkipAck set, the client gets no reply, even when the command failed.
                    if (!msg.SkipAck)
                    {
                        try
                        {
                            ack.WriteTo(writer);
                            writer.Flush();
                            stream.Flush();
                        }
                        catch (Exception)
                        {
                            return;
                        }
                    }
                }
            }
            finally
            {
                // Diagnostic: active client count
                int activeRemaining = Interlocked.Decrement(ref _activeClientCount);
                WriteTrace("client disconnected. Active instances: " + activeRemaining + "/" + MaxServerInstances);

                try { stream.Close(); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Carries out one command and returns data only for Get2FAValue; every other command,
        /// including one not listed, returns null. Failures are thrown rather than returned, so
        /// HandleClient can turn them into an error acknowledgement.
        /// </summary>
        private string DispatchMessage(Util util, FileWriterMessage msg)
        {
            switch (msg.Command)
            {

                case FileWriterCommand.WriteIni:
                    // With the base C:\Data\, a FolderPath of C:\Data\ini and a FileName of
                    // ..\..\x.ini resolve to C:\x.ini, which is refused.
                    if (IsPathSafe(msg.FolderPath, msg.FileName))
                        util.WriteIntoIni(msg.FolderPath, msg.FileName, msg.Section, msg.Key, msg.Value);
                    else
                        throw new UnauthorizedAccessException("Path is outside the allowed directory.");
                    break;

                case FileWriterCommand.WriteUserProfile:
                    if (IsPathSafe(msg.FolderPath, msg.FileName))
                        util.WriteUserProfile(msg.FolderPath, msg.FileName, msg.Section, msg.Key, msg.Value);
                    else
                        throw new UnauthorizedAccessException("Path is outside the allowed directory.");
                    break;

                case FileWriterCommand.WriteFile:
                    util.WriteFile(msg.FilePath, msg.FileNamePart, msg.Data, ResolveEncoding(msg.EncodingName), false);
                    break;

                case FileWriterCommand.AppendFile:
                    util.WriteFile_Append(msg.FilePath, msg.FileNamePart, msg.Data, ResolveEncoding(msg.EncodingName), false);
                    break;
                case FileWriterCommand.WriteUTF8File:
                    util.WriteintoUTF8file(msg.FilePath, msg.FileNamePart, msg.Data, msg.Overwrite);
                    break;
                case FileWriterCommand.WriteAllBytes:
                    if (!IsPathSafe(msg.FilePath, msg.FileNamePart))
                        throw new UnauthorizedAccessException("Path is outside the allowed directory.");
                    // A null RawData writes nothing, and the command still acknowledges success.
                    if(msg.RawData != null)
                        File.WriteAllBytes(Path.GetFullPath(msg.FilePath.TrimEnd('\\') + "\\" + msg.FileNamePart), msg.RawData);
                    break;

                case FileWriterCommand.DeleteFile:
                    // A null FileNamePart leaves a path that ends in a backslash and names a
                    // folder. File.Exists is false for a folder, so nothing is deleted.
                    string deleteFilePath = Path.GetFullPath(msg.FilePath.TrimEnd('\\') + "\\" + (msg.FileNamePart ?? string.Empty));
                    if (!IsFullPathSafe(deleteFilePath))
                        throw new UnauthorizedAccessException("Path is outside the allowed directory.");
                    if (File.Exists(deleteFilePath))
                        File.Delete(deleteFilePath);
                    break;

                case FileWriterCommand.FileWriteAppend:
                    util.File_WriteAppend(msg.FolderPath, msg.FilePath, msg.Data, msg.AppendOnly, msg.WriteLine, msg.SuccError, ResolveEncoding(msg.EncodingName), false);                    
                    break;

                case FileWriterCommand.DeleteDirectory:
                    // With Recursive false, Directory.Delete throws on a folder that still has
                    // entries, and the client gets a failed ack.
                    string deleteDirPath = Path.GetFullPath(msg.FilePath.TrimEnd('\\') + "\\" + msg.FileNamePart);
                    if (!IsFullPathSafe(deleteDirPath))
                        throw new UnauthorizedAccessException("Path is outside the allowed directory.");
                    if (Directory.Exists(deleteDirPath))
                        Directory.Delete(deleteDirPath, msg.Recursive);
                    break;

                case FileWriterCommand.CreateDirectory:
                    if (!Directory.Exists(msg.FolderPath))
                        Directory.CreateDirectory(msg.FolderPath);
                    break;

                case FileWriterCommand.Copy:
                    // Without the overwrite flag, File.Copy throws if the destination exists.
                    if (!IsFullPathSafe(msg.SourceFileName) || !IsFullPathSafe(msg.DestFileName))
                        throw new UnauthorizedAccessException("Path is outside the allowed directory.");
                    File.Copy(msg.SourceFileName, msg.DestFileName);
                    break;

                case FileWriterCommand.CopyOverwrite:
                    if (!IsFullPathSafe(msg.SourceFileName) || !IsFullPathSafe(msg.DestFileName))
                        throw new UnauthorizedAccessException("Path is outside the allowed directory.");
                    File.Copy(msg.SourceFileName, msg.DestFileName, true);
                    break;

                case FileWriterCommand.Set2FAValue:
                    util.Set2FAValue(msg.Key, msg.Value);
                    break;

                case FileWriterCommand.Get2FAValue:
                    return util.Get2FAValue(msg.Key);

                case FileWriterCommand.CheckWritePermissions:
                // Both commands go to one method that logs and swallows its own errors, so their
                // acks always report success.
                case FileWriterCommand.GrantPermission:
                    GrantWriteAccessToAuthenticatedUsers(msg);
                    break;

                case FileWriterCommand.MoveFile:
                    if (!IsFullPathSafe(msg.SourceFileName) || !IsFullPathSafe(msg.DestFileName))
                        throw new UnauthorizedAccessException("Path is outside the allowed directory.");
                    File.Move(msg.SourceFileName, msg.DestFileName);
                    break;

            }
            return null;
        }

        // Sanity-check that the combined target doesn't escape the directory
        // the service was constructed with.
        private bool IsPathSafe(string folderPath, string fileName)
        {
            // An empty folder or file name is refused outright. Any exception from resolving the
            // path is traced and also counts as a refusal.
            try
            {
                if (string.IsNullOrEmpty(folderPath) || string.IsNullOrEmpty(fileName))
                    return false;

                string resolved = Path.GetFullPath(folderPath.TrimEnd('\\') + "\\" + fileName);
                return resolved.StartsWith(_allowedBasePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                WriteTrace("exception in IsPathSafe for folder: "+ folderPath + " file: " + fileName + " - " + ex.Message);
                return false;
            }
        }

        // Like IsPathSafe for a whole path; the program folder is allowed too, as the clients
        // copy their helper programs within it.
        private bool IsFullPathSafe(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                    return false;
                string resolved = Path.GetFullPath(path);
                // The program folder is resolved and given one trailing separator on every call,
                // and an empty _exePath turns this branch off. With _exePath C:\App,
                // C:\App\tool.exe passes and C:\Apps\tool.exe does not.
                return resolved.StartsWith(_allowedBasePath, StringComparison.OrdinalIgnoreCase)
                    || (!string.IsNullOrEmpty(_exePath) && resolved.StartsWith(Path.GetFullPath(_exePath).TrimEnd('\\', Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// FilePath takes precedence over FolderPath. When both are empty, only a trace line is
        /// written.
        /// </summary>
        public void GrantWriteAccessToAuthenticatedUsers(FileWriterMessage msg)
        {
            try
            {
                if (!string.IsNullOrEmpty(msg.FilePath))
                {
                    WriteTrace("FileWriterCommand.CheckWritePermissions: check for file " + msg.FilePath);
                    BriveDorExtras.BriveDorConst.CheckWriteAccessForFile(msg.FilePath);
                }
                else if (!string.IsNullOrEmpty(msg.FolderPath))
                {
                    WriteTrace("FileWriterCommand.CheckWritePermissions: check for folder " + msg.FolderPath);
                    BriveDorExtras.BriveDorConst.CheckWriteAccessForFolder(msg.FolderPath);
                }
                else
                {
                    WriteTrace("FileWriterCommand.CheckWritePermissions: Incorrect parameter passed");
                }
            }
            catch (Exception ex)
            {
                WriteTrace("Error in GrantWriteAccessToAuthenticatedUsers: " + ex.Message);
            }
        }
        /// <summary>
        /// Falls back to UTF-8 when the name is empty or is not known to Encoding.GetEncoding; only
        /// the unknown-name case is traced.
        /// </summary>
        private Encoding ResolveEncoding(string encodingName)
        {
            if (!string.IsNullOrEmpty(encodingName))
            {
                try
                {
                    return Encoding.GetEncoding(encodingName);
                }
                catch (Exception ex)
                {
                    WriteTrace("exception in returning encoding - " + encodingName + " - " + ex.Message);
                }
            }
            
            return Encoding.UTF8;
        }
    }
}
