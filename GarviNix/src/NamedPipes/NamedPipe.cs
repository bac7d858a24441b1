/*
 * Runs a Windows named-pipe server that accepts many clients, raises an event for each block of
 * text they send, and broadcasts text back to all of them. Start launches a listener thread. The
 * listener creates one pipe instance at a time, waits for a client on it, records the client in a
 * shared list and hands it to its own BackgroundWorker. Each worker wraps the handle in a
 * FileStream, decodes each read as UTF-16 and raises DataReceived on its own thread until the pipe
 * ends, then drops the client. SendMessage and the workers share the client list under one lock,
 * and PipeName has to be set before Start.
 */
using System;
using System.Threading;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Win32.SafeHandles;

namespace GarviNix.NamedPipes
{
    public class NamedPipe
    {
        /// <summary>
        /// Access bits for the open mode. Combined with FILE_FLAG_OVERLAPPED they form the
        /// dwOpenMode passed to CreateNamedPipe, so the handle can later back an asynchronous
        /// FileStream.
        /// </summary>
        public const UInt32 DUPLEX = (0x00000003);
        public const UInt32 FILE_FLAG_OVERLAPPED = 0x40000000;
        public const uint GENERIC_WRITE = 0x40000000;

        /// <summary>
        /// Size of both pipe buffers and of each read, so one DataReceived call carries at most
        /// 1024 bytes, which is 512 UTF-16 characters.
        /// </summary>
        public const int BUFFER_SIZE = 1024;

        /// <summary>
        /// Per-connection record. The listener sets handle, but stream is set only once the
        /// client's worker starts, so stream can be null in between.
        /// </summary>
        public class Client
        {
            public SafeFileHandle handle;
            public FileStream stream;
        }

        private string pipeName;
        private Thread listenThread;
        private bool running;
        
        /// <summary>
        /// Connected clients. This list object is also the lock shared by the listener, the workers
        /// and SendMessage.
        /// </summary>
        private List<Client> clients;

        // Delegate for passing received message back to caller
        public delegate void DataReceivedHandler(string message);

        public event DataReceivedHandler DataReceived;

        /// <summary>
        /// Replaced for every new client, so it refers only to the most recently started worker,
        /// while earlier workers keep running on their own.
        /// </summary>
        private BackgroundWorker bgDataReceive;

        public string PipeName
        {
            get { return pipeName; }
            set { pipeName = value; }
        }

        public bool Running
        {
            get { return running; }
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern SafeFileHandle CreateNamedPipe(
        String pipeName,
        uint dwOpenMode,
        uint dwPipeMode,
        uint nMaxInstances,
        uint nOutBufferSize,
        uint nInBufferSize,
        uint nDefaultTimeOut,
        IntPtr lpSecurityAttributes);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern int ConnectNamedPipe(
           SafeFileHandle hNamedPipe,
           IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool FlushFileBuffers(IntPtr hHandle);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool DisconnectNamedPipe(IntPtr hHandle);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hHandle);

        public NamedPipe()
        {
            clients = new List<Client>();
        }

        /// <summary>
        /// Each call starts another listener thread, which keeps accepting clients until pipe
        /// creation or connection fails.
        /// </summary>
        public void Start()
        {
            listenThread = new Thread(new ThreadStart(ListenForClients));
            listenThread.Start();
            running = true;
        }

        private void ListenForClients()
        {
            while (true)
            {
                // Pipe mode 0 gives a byte-stream pipe with blocking waits, and 255 is the
                // unlimited-instances value. The name is passed unchanged, so it must be a full
                // pipe path.
                SafeFileHandle clientHandle =      CreateNamedPipe(pipeName, DUPLEX | FILE_FLAG_OVERLAPPED, 0, 255,BUFFER_SIZE,BUFFER_SIZE ,0, IntPtr.Zero);

                //could not create named pipe
                if (clientHandle.IsInvalid)
                return;

                // ConnectNamedPipe blocks this thread until a client connects, so only one
                // instance waits at a time and the next one is created after the previous client
                // attaches. A zero result stops the listener for good, unless the client already
                // connected before the call.
                if(ConnectNamedPipe(clientHandle, IntPtr.Zero)==0 && Marshal.GetLastWin32Error()!=535)
                {
                    clientHandle.Close();
                    return;
                }

                // The client is registered before its worker runs, so SendMessage may see it with
                // a null stream.
                Client c = new Client();
                c.handle = clientHandle;

                lock (clients)
                {
                    clients.Add(c);
                }
                bgDataReceive = new BackgroundWorker();
                bgDataReceive.DoWork += new DoWorkEventHandler(bgDataReceive_DoWork);
                bgDataReceive.ProgressChanged += new ProgressChangedEventHandler(bgDataReceive_ProgressChanged);
                bgDataReceive.WorkerReportsProgress = true;
                bgDataReceive.RunWorkerAsync(c);
            }
        }


        private void bgDataReceive_DoWork(object sender, DoWorkEventArgs e)
        {
            Client c = (Client)e.Argument;
            BackgroundWorker worker = (BackgroundWorker)sender;

            // The last argument opens the stream for asynchronous I/O, which matches the
            // overlapped handle.
            c.stream = new FileStream(c.handle, FileAccess.ReadWrite, BUFFER_SIZE, true);

            Byte[] readBuffer = new Byte[BUFFER_SIZE];
            UnicodeEncoding e1 = new UnicodeEncoding();

            while (true)
            {
                int bytesRead = 0;
                try
                {
                    // A read returns whatever has arrived, up to the buffer size, so a long
                    // message can come in pieces: 600 characters are 1200 bytes, delivered as 1024
                    // bytes and then 176, which raises two events.
                    bytesRead = c.stream.Read(readBuffer, 0, BUFFER_SIZE);
                }
                catch (Exception)
                {
                    break;
                }

                // Zero bytes means the client closed its end, while a broken pipe throws instead;
                // both cases end the loop.
                if (bytesRead == 0)
                    break;

                // Calls the handler directly rather than through ReportProgress, so no
                // synchronization context is involved. Trailing nulls are trimmed only after
                // decoding.
                bgDataReceive_ProgressChanged(worker, new ProgressChangedEventArgs(0, Encoding.Unicode.GetString(readBuffer, 0, bytesRead).TrimEnd('\0')));
                
            }

            readBuffer = null;
            
            // Removal and closing happen under the list lock, so SendMessage is not still writing
            // to the stream; both paths lock the same list.
            lock (clients)
            {
                clients.Remove(c);
                c.stream.Close();
                c.handle.Close();
                c.stream.Dispose();
            }

            c = null;
        }

        /// <summary>
        /// Same read loop as the worker method, but it takes the client as a plain object, trims
        /// nulls at both ends, and closes the stream before taking the lock to remove the client.
        /// </summary>
        private void Read(object clientObj)
        {
            Client c = (Client)clientObj;

            c.stream = new FileStream(c.handle, FileAccess.ReadWrite, BUFFER_SIZE, true);

            Byte[] readBuffer = new Byte[BUFFER_SIZE];
            UnicodeEncoding e = new UnicodeEncoding();

            while (true)
            {
                int bytesRead = 0;
                try
                {
                    bytesRead = c.stream.Read(readBuffer, 0, BUFFER_SIZE);
                }
                catch (Exception)
                {
                    break;
                }

                if (bytesRead == 0)
                    break;

                if(DataReceived!=null)
                    DataReceived(e.GetString(readBuffer, 0, bytesRead).Trim('\0'));
            }

            e = null;
            readBuffer = null;
            c.stream.Close();
            c.handle.Close();
            c.stream.Dispose();
            
            lock (clients)
            {
                clients.Remove(c);
            }

            c = null;
        }

        /// <summary>
        /// Called directly from the receive worker, so DataReceived runs on that worker's thread
        /// in the order the reads complete.
        /// </summary>
        private void bgDataReceive_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (DataReceived != null)
            {
                DataReceived(e.UserState.ToString());
            }
        }

        /// <summary>
        /// Encodes the text once as UTF-16 without a byte-order mark, so "hi" becomes 4 bytes, then
        /// writes and flushes it to each connected client in list order. A write that throws leaves
        /// the rest of the list unsent and passes the exception to the caller.
        /// </summary>
        public void SendMessage(string message)
        {
            lock (clients)
            {
                UnicodeEncoding enc = new UnicodeEncoding();
           
                byte[] bt = enc.GetBytes(message);

                // The lock keeps the receive workers from removing a client mid-broadcast. A
                // client added before its worker sets stream has a null stream and is skipped.
                foreach (Client c in clients)
                {
                    if (c.stream == null)
                        continue;
                    c.stream.Write(bt, 0, bt.Length);
                    c.stream.Flush();
                }
            }
        }
    }
}
