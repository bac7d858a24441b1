using System;
using System.Collections.Concurrent;
using GarviNix.TCP;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// The local IPC between the programs and the service: BinaryFormatter over a loopback
    /// TCPServer, the client finding the server's port through the settings the server writes.
    /// </summary>
    public class TcpMessageTests
    {
        [Fact]
        public void MessageSentByTheClientArrivesAtTheServerAsTheSameClass()
        {
            TCPServer server = new TCPServer(0);
            BlockingCollection<TCPMessage> received = new BlockingCollection<TCPMessage>();
            server.MessageReceived += (sender, message) => received.Add(message);
            server.Start();
            TCPClient client = null;
            try
            {
                client = TCPClientWrapper.Instance;
                RemoteManageStopCommand sent = new RemoteManageStopCommand("alice", "profile1", "stop backup");

                TCPMessage arrived = null;
                DateTime deadline = DateTime.Now.AddSeconds(30);
                while (arrived == null && DateTime.Now < deadline)
                {
                    client.SendMessage(sent);
                    received.TryTake(out arrived, 500);
                }

                RemoteManageStopCommand stop = Assert.IsType<RemoteManageStopCommand>(arrived);
                Assert.Equal("alice", stop.UserName);
                Assert.Equal("profile1", stop.ProfileName);
                Assert.Equal("stop backup", stop.Contents);
                Assert.Equal(MessageType.Command, stop.Type);
            }
            finally
            {
                if (client != null)
                    client.StopListening();
                server.Stop();
            }
        }

        [Fact]
        public void ProtobufMessagesAndResultsCrossTheBinaryWire()
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                formatter.Serialize(stream, new LSOStatusChangedCommand("bob", "profile2", "1"));
                formatter.Serialize(stream, new BackupRestoreResult(true, "", "session.txt", "Backup", false, false, "bob"));
                stream.Position = 0;

                LSOStatusChangedCommand lso = Assert.IsType<LSOStatusChangedCommand>(formatter.Deserialize(stream));
                Assert.Equal("bob", lso.UserName);
                Assert.Equal("1", lso.Contents);
                BackupRestoreResult result = Assert.IsType<BackupRestoreResult>(formatter.Deserialize(stream));
                Assert.Equal(MessageType.BACKUPRESTORERESULT, result.Type);
                Assert.Equal(MessageType.Result, result.Type);
            }
        }

        [Fact]
        public void ThrottleCommandCrossesTheProtobufWire()
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(TCPMessageSerializer.Serialize(new ThrottleCPUUsageCommand(30))))
            {
                ThrottleCPUUsageCommand throttle = Assert.IsType<ThrottleCPUUsageCommand>(TCPMessageSerializer.ReceiveAsync(stream).Result);
                Assert.Equal(30, throttle.ThrottlePercentage);
            }
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(TCPMessageSerializer.Serialize(new UpdateNickName("alice", "OFFICE-PC", ""))))
            {
                UpdateNickName nickName = Assert.IsType<UpdateNickName>(TCPMessageSerializer.ReceiveAsync(stream).Result);
                Assert.Equal("alice", nickName.UserName);
                Assert.Equal("OFFICE-PC", nickName.NickName);
            }
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(TCPMessageSerializer.Serialize(new UpdateUsersInfoCommand())))
                Assert.Equal(Commands.UpdateUsersInfoCommand, Assert.IsType<UpdateUsersInfoCommand>(TCPMessageSerializer.ReceiveAsync(stream).Result).Command);
        }
    }
}
