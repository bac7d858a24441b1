/*
 * Carries one request to the file writer service and converts it to and from a fixed binary layout
 * on a stream. WriteTo and ReadFrom walk the same fields in the same order, so they must always
 * change together. The layout has no field tags or version number, so any added, removed or
 * reordered field misaligns every field after it. Each string and the byte array is preceded by a
 * presence flag, so null survives the round trip.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using ProtoBuf;

namespace GarviNix.NamedPipes
{
    /// <summary>
    /// The fields are written by hand in WriteTo and ReadFrom, not through ProtoBuf attributes;
    /// [Serializable] plays no part in either method.
    /// </summary>
    [Serializable]
    public class FileWriterMessage
    {
		public FileWriterCommand Command { get; set; }
		public string FolderPath { get; set; }
		public string FileName { get; set; }
		public string Section { get; set; }
		public string Key { get; set; }
		public string Value { get; set; }
		public string FilePath { get; set; }
		public string FileNamePart { get; set; }
		public string Data { get; set; }
		public string EncodingName { get; set; }
		public bool Overwrite { get; set; }
		public byte[] RawData { get; set; }
		public bool AppendOnly { get; set; }
		public bool WriteLine { get; set; }
		public int SuccError { get; set; }
		public bool Recursive { get; set; }
		public string SourceFileName { get; set; }
		public string DestFileName { get; set; }
		public bool SkipAck { get; set; }

        /// <summary>
        /// Worked size: a message with only Command set, every string and RawData null and every
        /// flag false takes 25 bytes. That is 4 for Command, 12 one-byte presence flags, 5 one-byte
        /// bools and 4 for SuccError.
        /// </summary>
        public void WriteTo(BinaryWriter writer)
        {
            // The enum travels as its int value, so renumbering FileWriterCommand members changes
            // what the receiver decodes.
            writer.Write((int)Command);
            WriteString(writer, FolderPath);
            WriteString(writer, FileName);
            WriteString(writer, Section);
            WriteString(writer, Key);
            WriteString(writer, Value);
            WriteString(writer, FilePath);
            WriteString(writer, FileNamePart);
            WriteString(writer, Data);
            WriteString(writer, EncodingName);
            writer.Write(Overwrite);
            // An empty array still writes true and a zero length, so it reads back as an empty
            // array rather than null.
            if (RawData != null)
            {
                writer.Write(true);
                writer.Write(RawData.Length);
                writer.Write(RawData);
            }
            else
            {
                writer.Write(false);
            }
            writer.Write(AppendOnly);
            writer.Write(WriteLine);
            writer.Write(SuccError);
            writer.Write(Recursive);
            WriteString(writer, SourceFileName);
            WriteString(writer, DestFileName);
            writer.Write(SkipAck);
        }

        public static FileWriterMessage ReadFrom(BinaryReader reader)
        {
            var message = new FileWriterMessage();
            message.Command = (FileWriterCommand)reader.ReadInt32();
            message.FolderPath = ReadString(reader);
            message.FileName = ReadString(reader);
            message.Section = ReadString(reader);
            message.Key = ReadString(reader);
            message.Value = ReadString(reader);
            message.FilePath = ReadString(reader);
            message.FileNamePart = ReadString(reader);
            message.Data = ReadString(reader);
            message.EncodingName = ReadString(reader);
            message.Overwrite = reader.ReadBoolean();
            if (reader.ReadBoolean())
            {
                var length = reader.ReadInt32();
                // The length read here decides how many bytes are consumed before the next field.
                message.RawData = reader.ReadBytes(length);
            }
            message.AppendOnly = reader.ReadBoolean();
            message.WriteLine = reader.ReadBoolean();
            message.SuccError = reader.ReadInt32();
            message.Recursive = reader.ReadBoolean();
            message.SourceFileName = ReadString(reader);
            message.DestFileName = ReadString(reader);
            message.SkipAck = reader.ReadBoolean();
            return message;
        }

        private static void WriteString(BinaryWriter writer, string value)
        {
            writer.Write(value != null);
            if (value != null)
            {
                // BinaryWriter prefixes the string with its encoded byte length as a
                // variable-length integer, using the writer's encoding.
                writer.Write(value);
            }
        }

        private static string ReadString(BinaryReader reader)
        {
            // A false flag means the writer had null, which keeps null distinct from the empty
            // string.
            if (!reader.ReadBoolean())
            {
                return null;
            }
            return reader.ReadString();
        }
    }
}
