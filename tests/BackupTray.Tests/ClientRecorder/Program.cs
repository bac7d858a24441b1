using System;
using System.IO;

namespace ClientRecorder
{
    /// <summary>Appends its arguments (one start a line) to client-starts.txt beside it.</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "client-starts.txt"), string.Join(" ", args) + Environment.NewLine);
        }
    }
}
