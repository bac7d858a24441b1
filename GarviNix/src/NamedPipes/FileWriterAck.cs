using System;
using System.IO;

namespace GarviNix.NamedPipes
{
    /// <summary>
    /// What the service writes to the file writer pipe after each message. The field order in
    /// WriteTo must match ReadFrom.
    /// </summary>
    [Serializable]
    public class FileWriterAck
    {
        public bool Success { get; set; }
        public string Data { get; set; }
        public string Error { get; set; }

        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(Success);
            WriteString(writer, Data);
            WriteString(writer, Error);
        }

        public static FileWriterAck ReadFrom(BinaryReader reader)
        {
            var ack = new FileWriterAck();
            ack.Success = reader.ReadBoolean();
            ack.Data = ReadString(reader);
            ack.Error = ReadString(reader);
            return ack;
        }

        private static void WriteString(BinaryWriter writer, string value)
        {
            writer.Write(value != null);
            if (value != null)
            {
                writer.Write(value);
            }
        }

        private static string ReadString(BinaryReader reader)
        {
            if (!reader.ReadBoolean())
            {
                return null;
            }
            return reader.ReadString();
        }
    }

    /// <summary>
    /// What FileWriterPipeServer does with a message; sent as its int value.
    /// </summary>
    public enum FileWriterCommand
    {
        WriteIni,
        WriteUserProfile,
        WriteFile,
        AppendFile,
        WriteUTF8File,
        WriteAllBytes,
        DeleteFile,
        FileWriteAppend,
        DeleteDirectory,
        CreateDirectory,
        Copy,
        CopyOverwrite,
        MoveFile,
        Set2FAValue,
        Get2FAValue,
        CheckWritePermissions,
        GrantPermission
    }
}
