/*
 * Provides a lazily created shared instance. On construction it resolves the local data path and
 * the application startup folder, creates a Util for tracing and loads several resource strings.
 * Its one method, GetConfigFile, derives the path of the _config.xml file for a large-file master
 * file, either beside the master file or, in the VMware case, under tempPath. Failures are traced
 * through the Util object and give an empty string.
 */
using System;
using System.Linq;
using System.IO;
using GarviNix.Utility;

namespace GarviNix.Utility.LargeFileBackup
{
    internal class LargeFileBackupPostOperations
    {
        #region Private members
        Util _utilObj = null;
        private static object lockObject = new object();
        #endregion

        #region Public members
        private static LargeFileBackupPostOperations _instance;
        /// <summary>
        /// To get the singleton instance of Large File Backup Post Operations class
        /// </summary>
        public static LargeFileBackupPostOperations Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each building an
                // instance.
                if (_instance == null)
                {
                    lock (lockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new LargeFileBackupPostOperations();
                        }
                    }
                }
                return _instance;
            }
        }
        private string APPDATA_PATH = string.Empty;
        private string EXEPATH = string.Empty;
        private string IBCOMMON = "";
        private string IBWINSERVERINI = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;
        #endregion

        #region Constructor
        public LargeFileBackupPostOperations()
        {
            APPDATA_PATH = Util.GetLocalPath();
            EXEPATH = System.Windows.Forms.Application.StartupPath;
            _utilObj = new Util(APPDATA_PATH, EXEPATH);
            IBWINSERVERINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
        }
        #endregion
        /// <summary>
        /// To get the configuration data backup file path
        /// </summary>
        /// <returns>config data backup file path</returns>
        #region GetConfigFile
        public string GetConfigFile(string masterFilePath, bool isVmware = false, String tempPath = "")
        {

            try
            {

                string Configurationfilepath = string.Empty;
                if (!isVmware)
                {
                    // Example: "C:\data\big.vhd" gives "C:\data\big.vhd_config.xml".
                    Configurationfilepath = Path.GetDirectoryName(masterFilePath) + "\\" + Path.GetFileName(masterFilePath) + "_config.xml";
                }
                else
                {
                    // Paths containing HYPV_BKP_FOLDER, other than backup.ini, keep the config
                    // inside a folder named after the master path. For example, tempPath "T:\"
                    // with master "X\vm1" gives "T:\X\vm1\vm1_config.xml"; other paths only get
                    // the suffix. tempPath and masterFilePath are joined with no separator added.
                    if (masterFilePath.Contains(Constants.HYPV_BKP_FOLDER) && !masterFilePath.Contains("backup.ini")) //not for backup.ini
                    {
                        Configurationfilepath = tempPath + masterFilePath + "\\" + Path.GetFileName(masterFilePath) + "_config.xml";
                    }
                    else
                    {
                        Configurationfilepath = tempPath + masterFilePath + "_config.xml";
                    }

                }

                return Configurationfilepath;


            }
            catch (Exception ex)
            {
                // Any exception is traced and the method returns an empty string, so callers
                // should treat an empty result as failure.
                _utilObj.Write_Trace("Error in UploadConfigFile() Error : " + ex);
            }
            return string.Empty;


        }
        #endregion
      
    }
}
