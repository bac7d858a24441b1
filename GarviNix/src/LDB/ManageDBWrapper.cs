using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using GarviNix.Utility;
using static GarviNix.LDB.DedupUtility;

namespace GarviNix.LDB
{
    /// <summary>
    /// Runs the database requests of each profile one after another on that profile's own
    /// worker thread, so no two writers share a database file.
    /// </summary>
    public class ManageDBWrapper
    {
        private static readonly object _lock = new object();
        private static ManageDBWrapper _instance;
        private readonly Dictionary<string, DBManager> _managers = new Dictionary<string, DBManager>(StringComparer.OrdinalIgnoreCase);

        public static ManageDBWrapper Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                        _instance = new ManageDBWrapper();
                    return _instance;
                }
            }
        }

        private ManageDBWrapper()
        {
        }

        /// <summary>
        /// Starts the worker of the profile and makes sure the user's database exists.
        /// </summary>
        public void AddDBManager(string profileName, string userName)
        {
            GetManager(profileName, userName);
        }

        public void AddDBManager(string userName)
        {
            AddDBManager(Util.GetCurrentProfilename(), userName);
        }

        public void EnqueueRequest(DBDetails request)
        {
            GetManager(request.ProfileName, request.UserName).Enqueue(request);
        }

        private DBManager GetManager(string profileName, string userName)
        {
            lock (_managers)
            {
                DBManager manager;
                if (!_managers.TryGetValue(profileName ?? string.Empty, out manager))
                {
                    manager = new DBManager(profileName, userName);
                    _managers.Add(profileName ?? string.Empty, manager);
                }
                return manager;
            }
        }

        private class DBManager
        {
            private readonly BlockingCollection<DBDetails> _queue = new BlockingCollection<DBDetails>();
            private readonly string _profileName;
            private readonly Util _util;

            public DBManager(string profileName, string userName)
            {
                _profileName = profileName;
                _util = new Util(Util.GetLocalPath(), Application.StartupPath);
                EVSLDBOPerations db = EVSLDBOPerations.GetLDBObject(Util.GetLocalPath(), Application.StartupPath, profileName);
                if (!string.IsNullOrEmpty(userName) && db.DB_InitializeDB(Util.GetLocalPath(), userName, DBOpType.MAINDB))
                    db.DB_UnInitializeDB();
                Thread worker = new Thread(Run) { IsBackground = true, Name = "LDB " + profileName };
                worker.Start();
            }

            public void Enqueue(DBDetails request)
            {
                _queue.Add(request);
            }

            private void Run()
            {
                foreach (DBDetails request in _queue.GetConsumingEnumerable())
                {
                    try
                    {
                        EVSLDBOPerations db;
                        if (request.IsLocalDB)
                            db = PortableEVSLDBOPerations.GetPortableLDBObject(Util.GetLocalPath(), Application.StartupPath, _profileName,
                                _util.GetPortableDrive(Util.GetLocalPath(), false, BackupSetType.LocalBackup));
                        else
                            db = EVSLDBOPerations.GetLDBObject(Util.GetLocalPath(), Application.StartupPath, _profileName);
                        db.DB_ProcessRequest(request);
                    }
                    catch (Exception ex)
                    {
                        _util.Write_Trace("ERROR in ManageDBWrapper (" + request.DBOperationType + "). Reason:" + ex);
                    }
                }
            }
        }
    }
}
