/*
 * Queues file writer requests and sends them from background threads over a named pipe on the
 * local machine. Callers use the single Instance, call Initialize once, then Send, PrioritySend or
 * Query. Each of these puts a PendingMessage on a queue and, unless no ack is wanted, blocks on
 * its Done event. The sender thread takes the message, connects or reconnects the pipe, writes it
 * with FileWriterMessage.WriteTo and reads a FileWriterAck when one is expected. It then stores
 * the outcome on the PendingMessage and sets Done. The normal and priority queues each have their
 * own thread and their own pipe connection, so normal traffic does not hold up priority sends.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using GarviNix.Utility;
using ProtoBuf;


namespace GarviNix.NamedPipes
{
    /// <summary>
    /// Background sender that holds a persistent connection to the file writer service pipe: NamedPipeClientStream (".", BriveDorFileWriter_, InOut),
    /// reads FileWriterMessage from the queue via BlockingCollection.Take, writes via BinaryWriter, then reads the FileWriterAck reply via BinaryReader.
    /// </summary>
    public sealed class FileWriterPipeClient
    {
        private static readonly object _instanceLock = new object();
        private static FileWriterPipeClient _instance;

        public static FileWriterPipeClient Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each creating one.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                            _instance = new FileWriterPipeClient();
                    }
                }
                return _instance;
            }
        }

        private string _pipeName;
        private readonly BlockingCollection<PendingMessage> _queue = new BlockingCollection<PendingMessage>();
        private readonly BlockingCollection<PendingMessage> _priorityQueue = new BlockingCollection<PendingMessage>();
        /// <summary>
        /// Volatile so that the unlocked checks in Send, PrioritySend and Query see the value set
        /// inside Initialize's lock.
        /// </summary>
        private volatile bool _initialized;

        private Thread _senderThread;
        private Thread _prioritySenderThread;
        private const int ReconnectIntervalMs = 2000;
        private const int ConnectTimeoutMs = 1500;
        private const int SendTimeoutMs = 10000;
        /// <summary>
        /// Cached result of Util.IsServiceStopped; Send and PrioritySend refresh it only when it is
        /// already true or when a wait times out.
        /// </summary>
        public bool ServiceStopped = false;

        private FileWriterPipeClient()
        {
        }

        /// <summary>
        /// Hands one message from a caller to a sender thread. The sender fills BoolResult and
        /// AckResult before setting Done, and the caller reads them only after Done is set.
        /// </summary>
        private sealed class PendingMessage
        {
            public FileWriterMessage Message { get; }
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim(false);
            public bool BoolResult { get; set; }
            public FileWriterAck AckResult { get; set; }
            public bool WaitForAck { get; }
            public bool IsQuery { get; }

            public PendingMessage(FileWriterMessage message, bool waitForAck = true, bool isQuery = false)
            {
                Message = message;
                WaitForAck = waitForAck;
                IsQuery = isQuery;
            }
        }

        /// <summary>
        /// Gives each sender thread's closure its own mutable pipe reference, which TryConnectPipe
        /// and the error path can replace.
        /// </summary>
        private sealed class PipeHolder
        {
            public NamedPipeClientStream Pipe;
        }

        public void Initialize(string profileName)
        {
            // Later calls return at once, so the pipe name and threads are set up once per
            // process.
            if (_initialized) return;
            lock (_queue)
            {
                if (_initialized) return;
                _pipeName = "BriveDorFileWriter_";
                _initialized = true;
                ServiceStopped = Util.IsServiceStopped();

            }
            // The threads start outside the lock; the recheck of _initialized inside the lock lets
            // only one caller reach this point.
            StartSenderThread(ref _senderThread, _queue, "FileWriterPipeSender");
            StartSenderThread(ref _prioritySenderThread, _priorityQueue, "FileWriterPipePrioritySender");
        }

        public bool Send(FileWriterMessage message, bool waitForAck = true)
        {
            if (message == null) return false;
            if (!_initialized) return false;

            var pending = new PendingMessage(message, waitForAck);
            // The message is queued before the service check below, so the sender thread still
            // takes and tries to send it even when this call returns false.
            _queue.Add(pending);
            // With no ack wanted, true only means the message was queued.
            if (!waitForAck) return true;

            if (ServiceStopped)
            {
                ServiceStopped = Util.IsServiceStopped();
                if (ServiceStopped)
                    return false;
            }
            // Waits up to 10000 ms. On timeout the service state is refreshed and false is
            // returned, although the sender may still finish the message later.
            if (!pending.Done.Wait(SendTimeoutMs))
            {
                ServiceStopped = Util.IsServiceStopped();
                return false;
            }
            return pending.BoolResult;
        }

        public bool PrioritySend(FileWriterMessage message)
        {
            if (message == null) return false;
            if (!_initialized) return false;

            var pending = new PendingMessage(message);
            // Same flow as Send with an ack always awaited, but through the priority queue, its
            // thread and its pipe.
            _priorityQueue.Add(pending);

            if (ServiceStopped)
            {
                ServiceStopped = Util.IsServiceStopped();
                if (ServiceStopped)
                    return false;
            }
            if (!pending.Done.Wait(SendTimeoutMs))
            {
                ServiceStopped = Util.IsServiceStopped();
                return false;
            }
            return pending.BoolResult;
        }

        /// <summary>
        /// Like Send(waitForAck=true) but returns the full FileWriterAck so the caller can read
        /// the service's reply in one round-trip.
        /// Returns null when the pipe is not available or the send fails.
        /// </summary>
        public FileWriterAck Query(FileWriterMessage message)
        {
            if (message == null) return null;
            if (!_initialized) return null;

            // Query makes no ServiceStopped check and always waits on Done for up to 10000 ms.
            var pending = new PendingMessage(message, waitForAck: true, isQuery: true);
            _queue.Add(pending);
            if (!pending.Done.Wait(SendTimeoutMs))
                return null;
            return pending.AckResult;
        }

        private void StartSenderThread(ref Thread field, BlockingCollection<PendingMessage> queue, string name)
        {
            var holder = new PipeHolder();
            // Background threads do not keep the process alive on exit.
            field = new Thread(() => RunSenderLoop(queue, holder)) { IsBackground = true, Name = name };
            field.Start();
        }

        private void RunSenderLoop(BlockingCollection<PendingMessage> queue, PipeHolder holder)
        {
            while (true)
            {
                PendingMessage pending;
                try
                {
                    // Take blocks until a message arrives. It throws InvalidOperationException
                    // only once the queue is marked complete and is empty, and that ends this
                    // thread.
                    pending = queue.Take();
                }
                catch (InvalidOperationException)
                {
                    break;
                }

                // Worked timing: each failed attempt adds 2000 ms and the loop stops at 10000, so
                // a message gets at most five connect attempts. With up to 1500 ms per attempt
                // plus the sleeps, that is about 17.5 s of real time.
                for (int waitedMs = 0; (holder.Pipe == null || !holder.Pipe.IsConnected) && waitedMs < SendTimeoutMs; )
                {
                    TryConnectPipe(holder);
                    if (holder.Pipe == null || !holder.Pipe.IsConnected)
                    {
                        Thread.Sleep(ReconnectIntervalMs);
                        waitedMs += ReconnectIntervalMs;
                    }
                }

                // Once the reconnect budget is spent, the message is reported false and is not
                // requeued.
                if (holder.Pipe == null || !holder.Pipe.IsConnected)
                {
                    pending.BoolResult = false;
                    pending.Done.Set();
                    continue;
                }

                try
                {
                    // Derived from WaitForAck so the flag on the wire agrees with whether this
                    // thread reads a FileWriterAck below.
                    pending.Message.SkipAck = !pending.WaitForAck;
                    // Both wrappers leave the pipe open so disposing them would not close the
                    // shared connection; UTF-8 sets how strings are encoded.
                    var writer = new BinaryWriter(holder.Pipe, Encoding.UTF8, leaveOpen: true);
                    var reader = new BinaryReader(holder.Pipe, Encoding.UTF8, leaveOpen: true);
                    pending.Message.WriteTo(writer);
                    writer.Flush();
                    // Pushes the written bytes out before the blocking read of the reply.
                    holder.Pipe.Flush();

                    if (!pending.WaitForAck)
                    {
                        pending.BoolResult = true;
                    }
                    else if (pending.IsQuery)
                    {
                        var ack = FileWriterAck.ReadFrom(reader);
                        pending.AckResult = ack;
                        pending.BoolResult = ack != null && ack.Success;
                    }
                    else
                    {
                        var ack = FileWriterAck.ReadFrom(reader);
                        pending.BoolResult = ack != null && ack.Success;
                    }
                }
                catch (Exception)
                {
                    // Any failure closes and clears the pipe so the next message goes through the
                    // reconnect loop; this message is reported false and not retried.
                    try { holder.Pipe?.Close(); } catch (Exception) { }
                    holder.Pipe = null;
                    pending.BoolResult = false;
                }
                finally
                {
                    // Set in finally so the waiting caller is released on every path through the
                    // try.
                    pending.Done.Set();
                }
            }
        }

        private void TryConnectPipe(PipeHolder holder)
        {
            NamedPipeClientStream pipe = null;
            try
            {
                // "." targets the local machine; InOut lets one pipe carry both the request and
                // the ack.
                pipe = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut);
                pipe.Connect(ConnectTimeoutMs);
                // The old pipe is closed only after the new one connects, so a failed attempt
                // leaves the holder unchanged.
                try { holder.Pipe?.Close(); } catch (Exception) { }
                holder.Pipe = pipe;
                // Clearing the local stops the catch block from closing the pipe the holder now
                // owns.
                pipe = null;
            }
            catch (Exception)
            {
                try { pipe?.Close(); } catch (Exception) { }
            }
        }
    }
}
