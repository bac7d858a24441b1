// Test caller (not the product's code): built as BriveDor.exe and copied beside the service's
// GarviNix.dll, so that it calls the file writer pipe as the client program does.
// BriveDor <FileWriterCommand> [Property=value ...] sends one FileWriterMessage through
// FileWriterPipeClient and exits with 0 when the service acknowledged it; the answer's data is
// printed.
using System;
using System.Reflection;
using GarviNix.NamedPipes;

namespace Caller
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            FileWriterMessage message = new FileWriterMessage { Command = (FileWriterCommand)Enum.Parse(typeof(FileWriterCommand), args[0]) };
            for (int i = 1; i < args.Length; i++)
            {
                int equals = args[i].IndexOf('=');
                PropertyInfo property = typeof(FileWriterMessage).GetProperty(args[i].Substring(0, equals));
                property.SetValue(message, Convert.ChangeType(args[i].Substring(equals + 1), property.PropertyType));
            }
            FileWriterPipeClient.Instance.Initialize(string.Empty);
            FileWriterAck ack = FileWriterPipeClient.Instance.Query(message);
            Console.WriteLine(ack == null ? "no answer" : ack.Data);
            return ack != null && ack.Success ? 0 : 1;
        }
    }
}
