using System;
using System.Collections.Generic;
using GarviNix.AdvanceBackup.SQLUserDefinedTypes;

namespace GarviNix.TCP
{
    /// <summary>
    /// Class for sending exchange lists.
    /// This will be used to get the exchange datastore list
    /// from client machine- To be used in Seed machine (Recovery)
    /// </summary>
    [Serializable]
    public class ExchangeList : AdvanceBackupCommand
    {
        /// <summary>
        /// Carries no data of its own; the receiver acts on the AdvanceCommands value passed to the
        /// base constructor.
        /// </summary>
        public ExchangeList()
            : base(AdvanceCommands.ExchangeList)
        {
        }
    }

    /// <summary>
    /// Class for sending shareponit command.
    /// This will be used to get the shareponit treeview
    /// from client machine- To be used in Seed machine (Recovery)
    /// </summary>
    [Serializable]
    public class SharePointList : AdvanceBackupCommand
    {
        /// <summary>
        /// Like the other list requests, the base command value alone tells the receiver which list
        /// to return.
        /// </summary>
        public SharePointList()
            : base(AdvanceCommands.SharePointList)
        {
        }
    }

    /*Command for hyper v*/
    [Serializable]
    public class HyperVList : AdvanceBackupCommand
    {
        /// <summary>
        /// Asks the client for its Hyper-V list; the answer comes back as an AdvanceBackupResponse.
        /// </summary>
        public HyperVList()
            : base(AdvanceCommands.HyperVList)
        {

        }
    }


    /// <summary>
    /// Restore request that carries only the executable path; the receiver decides what to run from
    /// it.
    /// </summary>
    [Serializable]
    public class HyperVRestoreCommand:AdvanceBackupCommand
    {
        private string fullpathtoexe;
        /// <summary>
        /// The path is stored as given, with no check for null or existence.
        /// </summary>
        public HyperVRestoreCommand(string fullexecpath)
            : base(AdvanceCommands.HyperVRestore)
        {
            fullpathtoexe = fullexecpath;
        }

        public string FullPathExe
        {
            get { return fullpathtoexe; }
            set { fullpathtoexe = value; }
        }
    }
    


    /// <summary>
    /// Class for requesting the SQL instance list
    /// from client machine
    /// </summary>
    [Serializable]
    public class SQLInstanceList : AdvanceBackupCommand
    {
        public SQLInstanceList()
            : base(AdvanceCommands.SQLInstanceList)
        {
        }
    }

    /// <summary>
    /// Class for requesting the VMware list
    /// from client machine
    /// </summary>
    [Serializable]
    public class VMWareList : AdvanceBackupCommand
    {
        public VMWareList()
            : base(AdvanceCommands.VMWareList)
        {
        }
    }

    

    /// <summary>
    /// Advance backup commadn for parsing the database dump file
    /// </summary>
    [Serializable]
    public class SQLParseDMP : AdvanceBackupCommand
    {
        private string username;
        private string password;
        private string server;
        private string _dmpPath, _originalUncPath;
        /// <summary>
        /// All five values are stored as given and travel with the serialized message. Any of them
        /// may be null.
        /// </summary>
        public SQLParseDMP(string usrnme, string pswd, string server, string dmppath, string originalUncPath)
            : base(AdvanceCommands.SQLParseDMP)
        {
            username = usrnme;
            password = pswd;
            this.server = server;
            this._dmpPath = dmppath;
            _originalUncPath = originalUncPath;
        }
        public string UserName
        {
            get
            {
                return username;
            }
            set
            {
                username = value;
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        public string Server
        {
            get
            {
                return server;
            }
            set
            {
                server = value;
            }
        }
        public string DMPPath
        {
            get
            {
                return _dmpPath;
            }
            set
            {
                _dmpPath = value;
            }
        }

        /// <summary>
        /// Kept next to DMPPath so the receiver can relate the dump file back to the share it came
        /// from.
        /// </summary>
        public string OriginalUncPath
        {
            get
            {
                return _originalUncPath;
            }
            set
            {
                _originalUncPath = value;
            }
        }
    }

    /// <summary>
    /// Advance backup command for sql restore
    /// </summary>
    [Serializable]
    public class SQLRestore : AdvanceBackupCommand
    {
        private string commandparams;
        private string dmpfile;
        private string originalUncPath;

        /// <summary>
        /// constructor
        /// </summary>
        public SQLRestore(string dmpfile, string cmdparams, string origUncPath)
            : base(AdvanceCommands.SQLRestore)
        {
            commandparams = cmdparams;
            this.dmpfile = dmpfile;
            this.originalUncPath = origUncPath;
        }

        /// <summary>
        /// The restore the SQL Server screen asks for: the login (cmdparams), the .dmp files it
        /// loaded with their restore names and places, and the ones checked for the restore.
        /// </summary>
        public SQLRestore(string cmdparams, List<DMPDetails> dmpDetails, List<string> dbCollection)
            : this(null, cmdparams, null)
        {
            DMPDetailsList = dmpDetails;
            DBCollection = dbCollection;
        }

        public List<DMPDetails> DMPDetailsList { get; set; }

        public List<string> DBCollection { get; set; }

        /// <summary>
        /// Passed on to the restore as they stand, with no parsing or validation here.
        /// </summary>
        public string CommandParams
        {
            get
            {
                return commandparams;
            }
            set
            {
                commandparams = value;
            }
        }

        public string DMPFile
        {
            get
            {
                return dmpfile;
            }
            set
            {
                dmpfile = value;
            }
        }

        public string OriginalUncPath
        {
            get
            {
                return originalUncPath;
            }
            set
            {
                originalUncPath = value;
            }
        }
    }

    /// <summary>
    /// Restore request for a cloud mailbox. The argument list and the credentials travel together
    /// in one message.
    /// </summary>
    [Serializable]
    public class Office365Restore : AdvanceBackupCommand
    {
        private System.Collections.Generic.List<string> lstrestoreargs;
        private string strusername;
        private string strpassword;
        /// <summary>
        /// constructor
        /// </summary>
        public Office365Restore(System.Collections.Generic.List<string> m_lstRestoreArgs, string m_strUserName, string m_strPassword)
            : base(AdvanceCommands.Office365Restore)
        {
            lstrestoreargs = m_lstRestoreArgs;
            strusername = m_strUserName;
            strpassword = m_strPassword;

        }

        public System.Collections.Generic.List<string> lstRestoreArgs
        {
            get
            {
                return lstrestoreargs;
            }
            set
            {
                lstrestoreargs = value;
            }
        }
        public string strUserName
        {
            get
            {
                return strusername;
            }
            set
            {
                strusername = value;
            }
        }
        public string strPassword
        {
            get
            {
                return strpassword;
            }
            set
            {
                strpassword = value;
            }
        }
    }
}
