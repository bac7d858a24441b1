/*
 * Defines serializable messages for the TCP layer. LogOutCommand is a TCPCommand built with
 * WM_LOGIN_CHANGE and the new user name, and it also carries whether clients should be updated and
 * who the previous user was. The two schedule messages and StopSyncOperationMessage are TCPMessage
 * commands whose base receives the contents string. Their own properties hold the user, backup
 * set, schedule content and profile. Of these, only the delete message also keeps an
 * immediate-backup flag.
 */
using GarviNix.MFTEnumeration;
using GarviNix.Utility;
using System;
using System.Linq;

namespace GarviNix.TCP
{
    /// <summary>
    /// Notify when the login user is changed.
    /// </summary>
    [Serializable]
    public class LogOutCommand : TCPCommand
    {
        private bool _updateclients = false;
        private string prevuser = string.Empty;
        /// <summary>
        /// username goes to the base command, while previoususer is kept separately. Senders must
        /// therefore pass the new user before the old one.
        /// </summary>
        public LogOutCommand(bool updateclients, string username,string previoususer) : base(TCP.Commands.WM_LOGIN_CHANGE, username)
		{
            this._updateclients = updateclients;
            this.prevuser = previoususer;
 		}

        /// <summary>
        /// Exposes the constructor's updateclients flag. The setter allows it to change after
        /// construction.
        /// </summary>
        public bool UpdateClients
        { 
        get
            {
                return this._updateclients;
            }
        
            set
            {
                this._updateclients = value;
            }
        }

        public string PreviousUser
        {
            get { return this.prevuser; }

            set { this.prevuser = value; }
        }
    }

    /// <summary>
    /// Notify Scheduler from windows.ibm to schedule a new backup for the Deleted Backup set From GUI
    /// </summary>
    [Serializable]
    public  class RemoteManageScheduleDeleteCommand: TCPMessage
    {
        private string username;
        private string bckupSetName;
        private string schcontent;
        private string profilename;
        private bool isImmediateBackupCompleted;

        /// <summary>
        /// content and contents are different arguments. content becomes SchContent, while contents
        /// is passed to the TCPMessage base constructor, so swapping them puts the schedule text in
        /// the wrong place. isImmediateBackup defaults to false.
        /// </summary>
        public RemoteManageScheduleDeleteCommand(string usernme, string bckupSetName, string content,string profile, string contents, bool isImmediateBackup = false): base(contents, MessageType.Command)
        {
            this.username = usernme;
            this.profilename = profile;
            this.bckupSetName = bckupSetName;
            this.SchContent = content;
            this.IsImmediateBackupCompleted = isImmediateBackup;
        }

        public string UserName
        {
            get
            {
                return this.username;
            }

            set
            {
                this.username = value;
            }
        }
        public string BackupSetName
        {
            get
            {
                return this.bckupSetName;
            }

            set
            {
                this.bckupSetName = value;
            }
        }

        /// <summary>
        /// Holds the constructor's content argument, not the contents string given to the base.
        /// </summary>
        public string SchContent
        {
            get
            {
                return this.schcontent;
            }

            set
            {
                this.schcontent = value;
            }
        }

        public string ProfileName
        {
            get
            {
                return this.profilename;
            }

            set
            {
                this.profilename = value;
            }
        }


        public bool IsImmediateBackupCompleted
        {
            get
            {
                return this.isImmediateBackupCompleted;
            }

            set
            {
                this.isImmediateBackupCompleted = value;
            }
        }
        
    }

    /// <summary>
    /// Notify windows.ibm of any scedule operation that requires recalculation.
    /// </summary>
    [Serializable]
    public class RemoteManageNextScheduleChangedCommand : TCPMessage
    {
        private string username;
        private string bckupSetName;
        private string schcontent;
        private string profilename;
        

        /// <summary>
        /// Uses the same parameter layout as the delete command: content goes to SchContent and
        /// contents goes to the base constructor.
        /// </summary>
        public RemoteManageNextScheduleChangedCommand(string usernme, string bckupSetName, string content,string profile, string contents, bool isImmediateBackup=false): base(contents, MessageType.Command)
        {
            this.username = usernme;
            this.profilename = profile;
            this.bckupSetName = bckupSetName;
            this.SchContent = content;
            
        }
        public string UserName
        {
            get
            {
                return this.username;
            }

            set
            {
                this.username = value;
            }
        }
        public string BackupSetName
        {
            get
            {
                return this.bckupSetName;
            }

            set
            {
                this.bckupSetName = value;
            }
        }

        public string SchContent
        {
            get
            {
                return this.schcontent;
            }

            set
            {
                this.schcontent = value;
            }
        }

        public string ProfileName
        {
            get
            {
                return this.profilename;
            }

            set
            {
                this.profilename = value;
            }
        }

    }

    [Serializable]
    public class StopSyncOperationMessage : TCPMessage
    {
        string username;

        /// <summary>
        /// contents goes to the base as a command. Only the user name is kept here.
        /// </summary>
        public StopSyncOperationMessage(string username, string contents) : base(contents, MessageType.Command)
        {
            this.username = username;
        }

        public string UserName { get => username; set => username = value; }
    }
}
