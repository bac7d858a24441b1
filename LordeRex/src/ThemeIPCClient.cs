/*
 * Sends a theme name as UTF-8 bytes to the tray's named pipe. The constructor looks for a process
 * named id_tray, and only if one is found does it create the pipe and try to connect for up to 2
 * seconds. If that connect fails, Write retries for 1 second before sending. ThemeManager creates
 * one client per message and disposes it straight away.
 */
namespace LordeRex
{
    using System;
    using System.Diagnostics;
    using System.IO.Pipes;
    using System.Text;

    public sealed class ThemeIPCClient : IDisposable
    {
        private NamedPipeClientStream clientStream;
        private bool isServerRunning;
        public ThemeIPCClient()
        {
            var processes = Process.GetProcessesByName("id_tray");
            // Only the presence of a process with that name is checked, not whether it is
            // listening on the pipe.
            this.isServerRunning = processes.Length > 0;
            StartClient();
        }

        private void StartClient()
        {
            if (this.isServerRunning == false)
            {
                return;
            }

            try
            {
                this.clientStream = new NamedPipeClientStream(ThemeIPCOp.PipeName);
                this.clientStream?.Connect(2000);
            }
            catch (Exception)
            {
            }
        }

        private void StopClient()
        {
            this.clientStream?.Dispose();
            this.clientStream = null;
        }


        public void Write(string data)
        {
            // No stream means no server process was found, so the message is dropped.
            if (this.clientStream == null)
            {
                return;
            }

            try
            {
                if (this.clientStream.IsConnected == false)
                {
                    this.clientStream.Connect(1000);
                }
            }
            catch (Exception)
            {
                // A failed reconnect drops the message without raising an error.
                return;
            }

            var bytes = Encoding.UTF8.GetBytes(data);
            // The bytes carry no length prefix or terminator. The server reads to end of stream,
            // so disposing this client is what ends the message.
            this.clientStream.Write(bytes, 0, bytes.Length);
            this.clientStream.Flush();
        }

        public void Dispose()
        {
            if (this.clientStream != null)
            {
                StopClient();
            }
        }
    }
}
