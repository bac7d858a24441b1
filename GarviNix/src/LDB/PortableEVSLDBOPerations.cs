using System;
using GarviNix.AppResource;
using SqliteWrapper;
using static GarviNix.LDB.DedupUtility;

namespace GarviNix.LDB
{
    /// <summary>
    /// The databases of local (portable drive) backups, kept on the backup drive itself.
    /// </summary>
    public class PortableEVSLDBOPerations : ServerEVSLDBOperations
    {
        private readonly string _portableDrive;

        private PortableEVSLDBOPerations(string sLocalPath, string sFilePathName, string sProfileUser, string sPortableDrive)
            : base(sLocalPath, sFilePathName, sProfileUser)
        {
            _portableDrive = sPortableDrive ?? string.Empty;
            if (_portableDrive.Length > 0 && !_portableDrive.EndsWith("\\"))
                _portableDrive += "\\";
        }

        public static PortableEVSLDBOPerations GetPortableLDBObject(string sLocalPath, string sFilePathName, string sProfileUser, string sPortableDrive)
        {
            return new PortableEVSLDBOPerations(sLocalPath, sFilePathName, sProfileUser, sPortableDrive);
        }

        protected override string GetDatabaseFolder(string sRootPath, string sUserName)
        {
            return _portableDrive + ELMERAIDRIVE + "Local\\" + sUserName + "\\LDBNEW\\";
        }

        /// <summary>
        /// Whether any folder under folderPath ("/a/b/"), below the device folder diskID when
        /// given, is recorded on the drive.
        /// </summary>
        public override bool IsFolderePathExists(string folderPath, string diskID = "")
        {
            try
            {
                string user = string.Empty;
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI"), ELMERAIDRIVE, "UserName", ref user);
                if (!DB_InitializeDB(APPDATA_PATH, user, DBOpType.MAINDB))
                    return false;
                string folder = (string.IsNullOrEmpty(diskID) ? string.Empty : diskID.Trim('/') + "/") + folderPath.TrimStart('/');
                DBQuery query = (DBQuery)dbInterface.GetDBStatement("SELECT count(*) FROM ibfolder WHERE NAME LIKE ?", true);
                query.BindParameter(1, "'" + folder + "%", typeof(string));
                DBResult result = dbInterface.ExecuteQuery(query);
                query.Finalize();
                return GetScalarNumber(result) > 0;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ERROR in PortableEVSLDBOPerations.IsFolderePathExists. Reason:" + ex.Message);
                return false;
            }
            finally
            {
                DB_UnInitializeDB();
            }
        }
    }
}
