using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.AccessControl;
using SqliteWrapper;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// The metadata database of an entire-machine backup (IDMetadata_db.dat and its _NTFS and _FAT
    /// companions): the access rules of every backed-up file and folder, stored under its live
    /// path ("C:\dir\file") and read from its snapshot path, and the list of paths the NTFS drives'
    /// file tables hold (the bitmap list). One instance a database file, shared by everyone who
    /// asks for the same path until DisposeItems.
    /// </summary>
    public class SystemBackupACL
    {
        private const string CREATE_ACL_TABLE = "CREATE TABLE IF NOT EXISTS ACL_INFO (PATH TEXT PRIMARY KEY, IS_DIR INTEGER, ACL TEXT, MODIFIED INTEGER)";
        private const string CREATE_BITMAP_TABLE = "CREATE TABLE IF NOT EXISTS NTFS_BITMAP (PATH TEXT PRIMARY KEY)";
        private const string INSERT_ACL = "INSERT OR REPLACE INTO ACL_INFO (PATH, IS_DIR, ACL, MODIFIED) VALUES (?, ?, ?, ?)";
        private const string INSERT_BITMAP = "INSERT OR IGNORE INTO NTFS_BITMAP (PATH) VALUES (?)";

        private static readonly Dictionary<string, SystemBackupACL> instances = new Dictionary<string, SystemBackupACL>(StringComparer.OrdinalIgnoreCase);

        private readonly string dbPath;
        private DBInterface dbInterface;
        private DBCommand cmdInsertAcl;
        private DBCommand cmdInsertBitmap;

        private SystemBackupACL(string dbPath)
        {
            this.dbPath = dbPath;
            dbInterface = new DBInterface();
            Check(dbInterface.OpenDataBase(dbPath));
            Check(dbInterface.ExecuteDML(CREATE_ACL_TABLE));
            Check(dbInterface.ExecuteDML(CREATE_BITMAP_TABLE));
        }

        /// <summary>
        /// The open database at dbPath, created with its tables when missing. embDataPath, the
        /// enumeration folder, is not needed by the database itself.
        /// </summary>
        public static SystemBackupACL GetInstance(string dbPath, string embDataPath)
        {
            lock (instances)
            {
                SystemBackupACL instance;
                if (!instances.TryGetValue(dbPath, out instance))
                {
                    instance = new SystemBackupACL(dbPath);
                    instances[dbPath] = instance;
                }
                return instance;
            }
        }

        public void BeginTransaction()
        {
            Check(dbInterface.ExecuteDML("BEGIN transaction;"));
        }

        public void CommitAll()
        {
            Check(dbInterface.ExecuteDML("COMMIT transaction;"));
        }

        /// <summary>
        /// Closes the database; an open transaction is dropped. Safe to call again.
        /// </summary>
        public void DisposeItems()
        {
            lock (instances)
            {
                SystemBackupACL instance;
                if (instances.TryGetValue(dbPath, out instance) && instance == this)
                {
                    instances.Remove(dbPath);
                }
            }
            if (dbInterface != null)
            {
                if (cmdInsertAcl != null)
                    cmdInsertAcl.Finalize();
                if (cmdInsertBitmap != null)
                    cmdInsertBitmap.Finalize();
                cmdInsertAcl = null;
                cmdInsertBitmap = null;
                dbInterface.CloseDatabase();
                dbInterface = null;
            }
        }

        /// <summary>
        /// Marks every stored item unmodified before an update adds the changed ones.
        /// </summary>
        public void SetInitialFlagsForUpdate()
        {
            Check(dbInterface.ExecuteDML("UPDATE ACL_INFO SET MODIFIED = 0"));
        }

        /// <summary>
        /// Stores the access rules of the folder at snapshotPath under its live path.
        /// </summary>
        public void AddAcl_directory(string snapshotPath, string livePath, int modified)
        {
            AddAcl(snapshotPath, livePath, modified, true);
        }

        public void AddAcl_forfile(string snapshotPath, string livePath, int modified)
        {
            AddAcl(snapshotPath, livePath, modified, false);
        }

        /// <summary>
        /// For a bitmap error: the NTFS drives' file tables can't be read, so the paths the main
        /// database (this one, at dbPath) holds for those drives become the bitmap list of
        /// dbPath_NTFS. True when the main database held any path of them.
        /// </summary>
        public bool GetFileExistOrNotInfoFromDatabase(string dbPath, Dictionary<string, string> driveList)
        {
            SystemBackupACL ntfsDB = GetInstance(dbPath + "_NTFS", string.Empty);
            bool found = false;
            try
            {
                ntfsDB.BeginTransaction();
                DBQuery query = (DBQuery)dbInterface.GetDBStatement("SELECT PATH FROM ACL_INFO WHERE PATH LIKE ?", true);
                foreach (string drive in driveList.Keys)
                {
                    query.BindParameter(1, drive + ":\\%", typeof(string));
                    DBResult result = Check(dbInterface.ExecuteQuery(query));
                    foreach (DataRow row in ((DataTable)result.Data).Rows)
                    {
                        ntfsDB.InsertRecordForNTFSInc_BitMap(row[0].ToString());
                        found = true;
                    }
                }
                query.Finalize();
                ntfsDB.CommitAll();
            }
            finally
            {
                ntfsDB.DisposeItems();
            }
            return found;
        }

        /// <summary>
        /// Adds a live path to the bitmap list.
        /// </summary>
        public void InsertRecordForNTFSInc_BitMap(string path)
        {
            if (cmdInsertBitmap == null)
                cmdInsertBitmap = (DBCommand)dbInterface.GetDBStatement(INSERT_BITMAP, false);
            cmdInsertBitmap.BindParameter(1, path, typeof(string));
            Check(dbInterface.ExecuteNonQuery(cmdInsertBitmap));
        }

        /// <summary>
        /// True for a junction or other reparse point, which the walk records but doesn't enter.
        /// </summary>
        public static bool IsDirectoryjunction(string path)
        {
            try
            {
                string local = Path.DirectorySeparatorChar == '\\' ? path : WindowsVolumes.Volumes.Resolve(path) ?? path;
                return (File.GetAttributes(local) & FileAttributes.ReparsePoint) != 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// An item that is gone from the snapshot, or whose rules can't be read, is left out.
        /// </summary>
        private void AddAcl(string snapshotPath, string livePath, int modified, bool isDirectory)
        {
            string sddl;
            try
            {
                sddl = ReadAcl(snapshotPath, isDirectory);
            }
            catch (Exception)
            {
                return;
            }
            if (cmdInsertAcl == null)
                cmdInsertAcl = (DBCommand)dbInterface.GetDBStatement(INSERT_ACL, false);
            cmdInsertAcl.BindParameter(1, livePath, typeof(string));
            cmdInsertAcl.BindParameter(2, isDirectory ? 1 : 0, typeof(int));
            cmdInsertAcl.BindParameter(3, sddl, typeof(string));
            cmdInsertAcl.BindParameter(4, modified, typeof(int));
            Check(dbInterface.ExecuteNonQuery(cmdInsertAcl));
        }

        private static string ReadAcl(string path, bool isDirectory)
        {
            if (Path.DirectorySeparatorChar != '\\')
                return WindowsVolumes.Volumes.GetSddl(path, isDirectory);
            if (isDirectory)
                return Directory.GetAccessControl(path).GetSecurityDescriptorSddlForm(AccessControlSections.Access);
            return File.GetAccessControl(path).GetSecurityDescriptorSddlForm(AccessControlSections.Access);
        }

        private static DBResult Check(DBResult result)
        {
            if (!result.IsSuccess)
                throw new Exception(result.Message);
            return result;
        }
    }
}
