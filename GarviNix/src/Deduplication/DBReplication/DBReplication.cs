/*
 * Works out where the current user's deduplication databases and temp files live, using values
 * read from a user profile through Util, and defines data carriers for database operations and
 * archived file entries. DedupBaseClass reads the user name, retrying with one-second waits, and
 * asks UtilDedup whether that user is a dedup server user. Only for such a user does it build the
 * DedupDb paths and create their directories. AccDbPath and RepoDbPath repeat that lookup while no
 * user name is set. FilesInfo maps the attributes of an XML "item" element and splits its
 * slash-separated path into a file name and a folder.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using GarviNix.AppResource;
using GarviNix.Utility;
namespace GarviNix.Deduplication.DBReplication
{
    public class DedupBaseClass
    {
        /// <summary>
        /// Counts retries after the first read, so with 5 the profile is read up to six times, with
        /// about five seconds of sleep in total.
        /// </summary>
        private const int MaxRetryForUserName = 5;
        private string _username = string.Empty;
        private string _ibCommon;
        private string _ibwinBrivedorIni;
        private string _elmeraBrivedor;
        private string _profile = string.Empty;

        public string UserName
        {
            get { return _username; }
            private set { _username = value; }
        }
        public string DbPathDir { get; private set; }
        public string DbTempFilesPathDir { get; private set; }
        public string AccDbPath
        {
            get
            {
                // The lookup is repeated on access. If the name is still empty, or the user is not
                // a dedup user, the field is returned as it was, which is null if it was never
                // set.
                if (string.IsNullOrEmpty(_username)) // in case if username is not set
                {
                    InitializeUserInfo();
                }
                return _accDbPath;
            }
            private set { _accDbPath = value; }
        }

        public string RepoDbPath
        {
            get
            {
                if (string.IsNullOrEmpty(_username)) // in case if username is not set
                {
                    InitializeUserInfo();
                }
                return _repoDbPath;
            }
            private set { _repoDbPath = value; }
        }
        public string Profile
        {
            get { return _profile; }
            private set { _profile = value; }
        }
        public string TempDirPath { get; private set; }

        /// <summary>
        /// Read from the profile on every access, with no caching, so a changed profile value takes
        /// effect on the next read.
        /// </summary>
        public string KeepTrace
        {
            get
            {
                string keepTrace = string.Empty;
                objUtil.ReadUserProfile(Util.GetLocalPath() + _ibCommon + @"\", _ibwinBrivedorIni, _elmeraBrivedor, "KeepTrace", ref keepTrace);
                return keepTrace;
            }
        }

        public bool IsDedup { get; private set; }

        protected Util objUtil;
        private string _accDbPath;
        private string _repoDbPath;

        public DedupBaseClass()
        {
            // objUtil and the three resource values must be set before InitializeUserInfo runs,
            // because every profile read is built from them.
            objUtil = new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath);
            _ibCommon = ResourceDictionary.Resources.GetResource("IBCOMMON");
            _ibwinBrivedorIni = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            _elmeraBrivedor = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            InitializeUserInfo();
        }

        public void InitializeUserInfo()
        {
            InitializeUserInfo(MaxRetryForUserName);
        }

        /// <summary>
        /// Each empty read sleeps one second and calls itself with retry - 1. When retry reaches 0
        /// it gives up and leaves UserName empty.
        /// </summary>
        private void InitializeUserInfo(int retry)
        {
            string username = string.Empty;
            
            objUtil.ReadUserProfile(Util.GetLocalPath() + _ibCommon + @"\", _ibwinBrivedorIni, _elmeraBrivedor, "UserName", ref username);
            UserName = username;
            if (string.IsNullOrEmpty(UserName))
            {
                if (retry > 0)
                {
                    Thread.Sleep(1000);
                    InitializeUserInfo(retry - 1);
                }
                // Returns here even after a recursive retry, so the outer call never goes on with
                // its own empty name.
                return;
            }
            // For a user who is not a dedup user, the method stops here, so DbPathDir, AccDbPath,
            // RepoDbPath and TempDirPath keep their earlier values (null on the first call).
            IsDedup = UtilDedup.Instance.IsDedupServerUser(username);
            if (!IsDedup)
            {
                return;
            }
            DbPathDir = Util.GetLocalPath() + _ibCommon + @"\" + UserName + @"\DedupDb";
            DbTempFilesPathDir = DbPathDir + @"\TempInputFiles";
            Directory.CreateDirectory(DbPathDir);
            Directory.CreateDirectory(DbTempFilesPathDir);
            AccDbPath = DbPathDir + @"\" + UserName + "_acc.ibds";
            RepoDbPath = DbPathDir + @"\" + UserName + "_repo.ibds";
            // Profile is filled by ref through its backing field, and the temp folder below is
            // built from it. An empty profile puts DedupServer directly under the local path.
            objUtil.ReadUserProfile(Util.GetLocalPath() + _ibCommon + @"\", _ibwinBrivedorIni, _elmeraBrivedor, "AppProfileUser", ref _profile);
            TempDirPath = Util.GetLocalPath() + Profile + @"\DedupServer\";
            Directory.CreateDirectory(TempDirPath);
        }

        /// <summary>
        /// With function name "Sync" and message "done", the written line is "[&lt;type name&gt;]
        /// [Sync] : done". Without a function name, the bracketed function part is left out.
        /// </summary>
        public void WriteTrace(string message, LogMessageType messageType, string functionName = "")
        {
            if (string.IsNullOrEmpty(functionName))
            {
                message = string.Format("[{0}] : {1}", messageType.ToString(), message);
            }
            else
            {
                message = string.Format("[{0}] [{1}] : {2}", messageType.ToString(), functionName, message);
            }
            objUtil.Write_Trace(message);
        }
    }

    /// <summary>
    /// Both fields start as null, so code that reads them must handle the case where they were
    /// never assigned.
    /// </summary>
    public class DBDetails
    {
        public List<string> syncCheckFiles = null;
        public string backupSetName = null;

    }

    /// <summary>
    /// DB Operation Call Details
    /// </summary>
    public class DbOperationDetail
    {
        /// <summary>
        /// Gets or sets the database operation done by server.
        /// </summary>
        /// <value>
        /// The database operation.
        /// </value>
        public ServerDbOperations DbOperation { get; set; }
        /// <summary>
        /// Gets or sets the ip json file.
        /// </summary>
        /// <value>
        /// The ip json file.
        /// </value>
        public string IpJsonFile { get; set; }

        /// <summary>
        /// Gets or sets the automatic reset.
        /// </summary>
        /// <value>
        /// The automatic reset.
        /// </value>
        public AutoResetEvent AutoReset { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbOperationDetail"/> class.
        /// </summary>
        /// <param name="dbOperation">The database operation.</param>
        /// <param name="ipJsonFile">The ip json file.</param>
        /// <param name="autoReset">The automatic reset.</param>
        public DbOperationDetail(ServerDbOperations dbOperation, string ipJsonFile, AutoResetEvent autoReset)
        {
            // The AutoResetEvent is stored by reference and is not created here, so whoever
            // signals or waits on it shares the same event object.
            DbOperation = dbOperation;
            IpJsonFile = ipJsonFile;
            AutoReset = autoReset;
        }
    }
    
    /// <summary>
    /// Archive Details
    /// </summary>
    [XmlRoot(ElementName = "item")]
    public class FilesInfo
    {
        /// <summary>
        /// Last Modified File Time
        /// </summary>
        [XmlAttribute("mod_time")]
        public string ModifiedTime { get; set; }

        /// <summary>
        /// File Path
        /// </summary>
        [XmlAttribute("fname")]
        public string FilePath { get; set; }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public string FileName
        {
            // A null or empty path is passed through unchanged, so FileName is null rather than
            // empty when FilePath is null.
            get
            {
                if (string.IsNullOrEmpty(FilePath))
                {
                    return FilePath;
                }
                return GetFileName(FilePath);
            }
        }

        /// <summary>
        /// Gets the folder path.
        /// </summary>
        /// <value>
        /// The folder path.
        /// </value>
        public string FolderPath
        {
            get
            {
                if (string.IsNullOrEmpty(FilePath))
                {
                    return FilePath;
                }
                return GetDirectoryName(FilePath);
            }
        }

        /// <summary>
        /// checksum
        /// </summary>
        [XmlAttribute("checksum")]
        public string Checksum { get; set; }

        /// <summary>
        /// version number
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// path seek id
        /// </summary>
        [XmlAttribute("fullpath_seekid")]
        public string PathSeekId { get; set; }

        /// <summary>
        /// Repository number
        /// </summary>
        [XmlAttribute("repo_number")]
        public string RepoNum { get; set; }

        /// <summary>
        /// Reference id
        /// </summary>
        [XmlAttribute("ref_id")]
        public string RefId { get; set; }

        /// <summary>
        /// Indicates whether a file is softlink or not
        /// </summary>
        [XmlAttribute("soft_link")]
        public string SoftLink { get; set; } = "0";

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        private string GetFileName(string filePath)
        {
            try
            {
                // When there is no '/', LastIndexOf returns -1, so the substring starts at 0 and
                // the whole path comes back. For example, "a/b/c.txt" gives "c.txt". Backslashes
                // are not treated as separators.
                return filePath.Substring(filePath.LastIndexOf('/') + 1);
               
            }
            catch(Exception)
            {
                // Any exception from Substring is turned into an empty name instead of being
                // thrown out of the property getter.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the name of the directory.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        private string GetDirectoryName(string filePath)
        {
            try
            {
                string filepath = string.Empty;
                // The trailing slash is kept. For example, "a/b/c.txt" gives "a/b/", which the
                // next step turns into "/a/b/". A path with no slash gives "", so the folder
                // becomes "/".
                filepath = filePath.Substring(0, filePath.LastIndexOf('/') + 1);
                // Folder paths always start with "/", so entries without a leading slash are shown
                // like rooted Linux paths.
                if (!filePath.StartsWith(@"/"))
                {
                    //bug 11091 - added "/" at the start of the folder Path
                    //for properly displaying linux based files
                    return "/" + filepath;
                }
                else
                {
                    return filepath;
                }
            }
            catch (Exception)
            {
                // As with GetFileName, a failure yields an empty folder path, so a getter never
                // throws.
                return string.Empty;
            }
        }
    }
}
