/*
 * Defines command and response messages sent over TCP, each a TCPMessage subclass marked for
 * protobuf-net serialization. The contents or input string goes to the TCPMessage base together
 * with MessageType.Command. Each class adds its own fields under ProtoMember numbers. Every class
 * keeps a public parameterless constructor so the serializer can create an instance before filling
 * its members.
 */
using System;
using GarviNix.Deduplication.DBReplication;
using ProtoBuf;

namespace GarviNix.TCP
{
    /// <summary>
    /// ProtoMember numbers, not property names, identify fields on the wire, so a number must not
    /// be changed or reused once messages are exchanged or stored.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class RemoteManageLocalBackupDestinationChangedCommand : TCPMessage
    {
        public RemoteManageLocalBackupDestinationChangedCommand()
        {

        }

        /// <summary>
        /// Stores the user name in a private field exposed as member 1; the contents string stays
        /// in the base.
        /// </summary>
        public RemoteManageLocalBackupDestinationChangedCommand(string username, string contents) : base(contents, MessageType.Command)
        {
            this.username = username;
        }

        string username;

        [ProtoMember(1)]
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }
    }

    [Serializable]

    [ProtoContract]
    public class NewBucketCreated : TCPMessage
    {
        public NewBucketCreated()
        {

        }

        /// <summary>
        /// profileName is exposed through ProfileName1 as member 2, next to UserName as member 1.
        /// </summary>
        public NewBucketCreated(string userName, string profileName , string contents) : base(contents, MessageType.Command)
        {
            this.userName = userName;
            this.profileName = profileName;
        }

        string userName, profileName;

        [ProtoMember(1)]
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        [ProtoMember(2)]
        public string ProfileName1
        {
            get { return profileName; }
            set { profileName = value; }
        }
    }

    [Serializable]

    [ProtoContract]
    public class RemoteManageDeleteComputer : TCPMessage
    {
        public RemoteManageDeleteComputer()
        {

        }

        /// <summary>
        /// The profile goes both into this class's field and into the base ProfileName. This
        /// class's own ProfileName property hides the base one, and code holding a TCPMessage
        /// reference reads the base value.
        /// </summary>
        public RemoteManageDeleteComputer(string username, string profile, string contents) : base(contents, MessageType.Command)
        {
            this.username = username;
            this.profilename = profile;
            base.ProfileName = profile;
        }

        string username, profilename;

        [ProtoMember(1)]
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }

        [ProtoMember(2)]
        public string ProfileName
        {
            get { return profilename; }
            set { profilename = value; }
        }
    }

    [Serializable]

    [ProtoContract]
    public class DedupServerOperationCommand : TCPMessage
    {
        public DedupServerOperationCommand()
        {

        }

        /// <summary>
        /// input defaults to the empty string, so an operation can be sent with no payload.
        /// </summary>
        public DedupServerOperationCommand(ServerDbOperations dbOperation, string input = "") : base(input, MessageType.Command)
        {
            DbOperation = dbOperation;
        }

        [ProtoMember(1)]
        public ServerDbOperations DbOperation { get; set; }
    }

    [Serializable]

    [ProtoContract]
    public class VerifyMapConnectionCommand : TCPMessage
    {
        public VerifyMapConnectionCommand()
        {
        }

        /// <summary>
        /// AuthenticationRequired travels as an int rather than a bool; the constructor copies
        /// every value without checking any of them.
        /// </summary>
        public VerifyMapConnectionCommand(string driveLetter, string drivePath, string username, string password, int authenticationRequired, string input = "") : base(input, MessageType.Command)
        {
            DriveLetter = driveLetter;
            DrivePath = drivePath;
            Username = username;
            Password = password;
            AuthenticationRequired = authenticationRequired;
        }

        [ProtoMember(1)]
        public string DriveLetter { get; set; }

        [ProtoMember(2)]
        public string DrivePath { get; set; }

        [ProtoMember(3)]
        public string Username { get; set; }

        [ProtoMember(4)]
        public string Password { get; set; }

        [ProtoMember(5)]
        public int AuthenticationRequired { get; set; }
    }

    [Serializable]

    [ProtoContract]
    public class VerifyMapConnectionResponse : TCPMessage
    {
        public VerifyMapConnectionResponse()
        {
        }

        /// <summary>
        /// error, input and uncpath default to empty strings rather than null, and the response is
        /// still tagged MessageType.Command.
        /// </summary>
        public VerifyMapConnectionResponse(bool isSuccess, string error = "", string input = "", string uncpath = "") : base(input, MessageType.Command)
        {
            IsSuccess = isSuccess;
            Error = error;
            UNCPath = uncpath;
        }

        [ProtoMember(1)]
        public bool IsSuccess { get; set; }

        [ProtoMember(2)]
        public string Error { get; set; }

        [ProtoMember(3)]
        public string UNCPath { get; set; }
    }

    [Serializable]

    [ProtoContract]
    public class VerifyOpenNetworkCommand : TCPMessage
    {
        public VerifyOpenNetworkCommand()
        {
        }

        /// <summary>
        /// The base payload is always the empty string for this command.
        /// </summary>
        public VerifyOpenNetworkCommand(string driveLetter, string drivePath) : base("", MessageType.Command)
        {
            DriveLetter = driveLetter;
            DrivePath = drivePath;
        }

        [ProtoMember(1)]
        public string DriveLetter { get; set; }

        [ProtoMember(2)]
        public string DrivePath { get; set; }
    }

    [Serializable]

    [ProtoContract]
    public class VerifyOpenNetworkResponse : TCPMessage
    {
        public VerifyOpenNetworkResponse()
        {
        }

        /// <summary>
        /// The driveLetter argument is stored in the Drive property, so this response names the
        /// field differently from the request's DriveLetter.
        /// </summary>
        public VerifyOpenNetworkResponse(bool isOpen, string driveLetter, string drivePath) : base("", MessageType.Command)
        {
            IsOpen = isOpen;
            Drive = driveLetter;
            DrivePath = drivePath;
        }

        [ProtoMember(1)]
        public bool IsOpen { get; set; }

        [ProtoMember(2)]
        public string Drive { get; set; }

        [ProtoMember(3)]
        public string DrivePath { get; set; }
    }

    /// <summary>
    /// Adds no members beyond the base payload.
    /// </summary>
    [Serializable]

    [ProtoContract]
    public class ShutDownCommand : TCPMessage
    {
        public ShutDownCommand() : this("")
        {

        }

        /// <summary>
        /// This optional-argument constructor takes the payload; the parameterless one passes an empty string.
        /// </summary>
        public ShutDownCommand(string input = "") : base(input, MessageType.Command)
        {

        }
    }

    [Serializable]

    [ProtoContract]
    public class LSOStatusChangedCommand : TCPMessage
    {
        public LSOStatusChangedCommand()
        {

        }

        /// <summary>
        /// Unlike RemoteManageDeleteComputer, this constructor sets only its own profile field and
        /// leaves the base ProfileName untouched.
        /// </summary>
        public LSOStatusChangedCommand(string username, string profile, string contents) : base(contents, MessageType.Command)
        {
            this.username = username;
            this.profilename = profile;
        }

        string username, profilename;

        [ProtoMember(1)]
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }

        [ProtoMember(2)]
        public string ProfileName
        {
            get { return profilename; }
            set { profilename = value; }
        }
    }

    [Serializable]

    [ProtoContract]
    public class DeleteComputerForThinClient : TCPMessage
    {
        public DeleteComputerForThinClient()
        {

        }

        /// <summary>
        /// As with LSOStatusChangedCommand, only this class's own fields receive the user and
        /// profile.
        /// </summary>
        public DeleteComputerForThinClient(string username, string profile, string contents) : base(contents, MessageType.Command)
        {
            this.username = username;
            this.profilename = profile;
        }

        string username, profilename;

        [ProtoMember(1)]
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }

        [ProtoMember(2)]
        public string ProfileName
        {
            get { return profilename; }
            set { profilename = value; }
        }
    }
}
