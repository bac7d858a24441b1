/*
 * Runs a named-pipe server on a background thread so the tray process can receive theme names from
 * other processes. Each connection is read to end of stream and the text is parsed as a Themes
 * name. ThemeManager.ChangeTheme is then invoked on the WPF dispatcher. After a client leaves, the
 * same pipe is disconnected and waits for the next client. The thread and pipe fields are static,
 * so every instance shares them.
 */
namespace LordeRex
{
    using System;
    using System.IO;
    using System.IO.Pipes;
    using System.Text;
    using System.Threading;
    using System.Windows;

    public sealed class ThemeIPCServer : IDisposable
    {
        private static Thread pipeThread;
        private static NamedPipeServerStream serverStream;
        private StreamReader serverStreamReader;
        private byte[] buffer;
        public ThemeIPCServer()
        {
            // A background thread, so the blocking WaitForConnection does not keep the process
            // alive at exit.
            pipeThread = new Thread(StartServer);
            pipeThread.IsBackground = true;
            pipeThread.Start();
        }

        public string MessageString
        {
            get
            {
                if (this.buffer == null || this.buffer.Length == 0)
                {
                    return string.Empty;
                }
                return Encoding.UTF8.GetString(this.buffer);
            }
        }

        private void StartServer()
        {
            int attemptCount = 3;
            // Retries up to three times, two seconds apart, and only while no pipe object has been
            // created.
            while (attemptCount > 0 && serverStream == null)
            {
                try
                {
                    // At most one server instance, in byte mode, with 255-byte in and out buffers.
                    serverStream = new NamedPipeServerStream(ThemeIPCOp.PipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.WriteThrough, 255, 255);
                    this.serverStreamReader = new StreamReader(serverStream);
                    serverStream.WaitForConnection();
                    this.ConnectionEstablished();
                }
                catch (Exception)
                {
                    Thread.Sleep(2000);
                    attemptCount--;
                }
            }
        }

        private void ConnectionEstablished()
        {
            if (serverStream.IsConnected)
            {
                do
                {
                    this.buffer = new byte[4096];
                    // ReadToEnd blocks until the client closes its end, so one connection carries
                    // one theme name. Text that is not a Themes name, such as "Blue", is ignored.
                    if (Enum.TryParse(this.serverStreamReader.ReadToEnd(), out Themes theme))
                    {
                        // ChangeTheme edits Application resources, so it runs synchronously on the
                        // UI thread through the dispatcher.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ThemeManager.Instance.ChangeTheme(theme);
                        });
                    }
                }
                while (serverStream.IsConnected && this.serverStreamReader.EndOfStream == false);
            }
            // The pipe is reset and reused for the next client rather than recreated.
            serverStream.Disconnect();
            serverStream.WaitForConnection();
            this.ConnectionEstablished();
        }

        private void StopServer()
        {
            if (serverStream.IsConnected)
            {
                serverStream.Disconnect();
            }
            serverStream.Close();
            serverStream.Dispose();
            serverStream = null;
        }

        public void Dispose()
        {
            if (serverStream != null)
            {
                StopServer();
            }
        }
    }
}
