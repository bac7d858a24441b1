using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GarviNix.NamedPipes;

namespace GarviNix.Utility
{
    /// <summary>
    /// File writes for data folders that the user's process may not be allowed to change. Each
    /// call works on the file directly; when that is refused and the file writer pipe is set up
    /// (FileWriterPipeClient.Initialize), the service does it instead. Other errors reach the
    /// caller as they are.
    /// </summary>
    public static class SecureFile
    {
        public static void WriteAllText(string path, string contents)
        {
            WriteAllText(path, contents, new UTF8Encoding(false));
        }

        public static void WriteAllText(string path, string contents, Encoding encoding)
        {
            Run(() => File.WriteAllText(path, contents, encoding),
                () => FileMessage(FileWriterCommand.WriteFile, path, contents, encoding));
        }

        public static void WriteAllLines(string path, IEnumerable<string> contents)
        {
            WriteAllText(path, string.Join(Environment.NewLine, contents) + Environment.NewLine);
        }

        public static void AppendAllText(string path, string contents)
        {
            AppendAllText(path, contents, new UTF8Encoding(false));
        }

        public static void AppendAllText(string path, string contents, Encoding encoding)
        {
            Run(() => File.AppendAllText(path, contents, encoding),
                () => FileMessage(FileWriterCommand.AppendFile, path, contents, encoding));
        }

        public static void CreateEmptyFile(string path)
        {
            WriteAllText(path, string.Empty);
        }

        /// <summary>
        /// Like File.Delete, a missing file is not an error.
        /// </summary>
        public static void Delete(string path)
        {
            Run(() => File.Delete(path),
                () => FileMessage(FileWriterCommand.DeleteFile, path, null, null));
        }

        public static void Move(string sourceFileName, string destFileName)
        {
            Run(() => File.Move(sourceFileName, destFileName),
                () => new FileWriterMessage { Command = FileWriterCommand.MoveFile, SourceFileName = sourceFileName, DestFileName = destFileName });
        }

        public static void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            Run(() => File.Copy(sourceFileName, destFileName, overwrite),
                () => new FileWriterMessage
                {
                    Command = overwrite ? FileWriterCommand.CopyOverwrite : FileWriterCommand.Copy,
                    SourceFileName = sourceFileName,
                    DestFileName = destFileName
                });
        }

        private static FileWriterMessage FileMessage(FileWriterCommand command, string path, string data, Encoding encoding)
        {
            return new FileWriterMessage
            {
                Command = command,
                FilePath = Path.GetDirectoryName(path),
                FileNamePart = Path.GetFileName(path),
                Data = data,
                EncodingName = encoding == null ? null : encoding.WebName
            };
        }

        private static void Run(Action direct, Func<FileWriterMessage> viaService)
        {
            try
            {
                direct();
            }
            catch (UnauthorizedAccessException)
            {
                if (!FileWriterPipeClient.Instance.Send(viaService()))
                    throw;
            }
        }
    }
}
