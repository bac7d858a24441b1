// Stand-in for the named-pipe client library CSNamedPipeClient (outside code, not in the repo):
// it sends one message to a named pipe server such as GarviNix.NamedPipes.NamedPipe, in UTF-16
// as that server reads it.
using System;
using System.IO.Pipes;
using System.Text;

namespace CSNamedPipeClient
{
    public class NativeNamedPipeClient
    {
        private const int CONNECT_TIMEOUT_MS = 5000;
        private readonly string pipeName;

        /// <summary>pipeName with or without the "\\.\pipe\" prefix.</summary>
        public NativeNamedPipeClient(string pipeName)
        {
            const string prefix = @"\\.\pipe\";
            this.pipeName = pipeName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? pipeName.Substring(prefix.Length) : pipeName;
        }

        /// <summary>False when no server takes the message.</summary>
        public bool SendMessage(string message)
        {
            try
            {
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
                {
                    pipe.Connect(CONNECT_TIMEOUT_MS);
                    byte[] data = Encoding.Unicode.GetBytes(message);
                    pipe.Write(data, 0, data.Length);
                    pipe.Flush();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
