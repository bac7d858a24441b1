/*
 * Keeps one lazily created shared instance that holds backup set information for the logged-in
 * profile users and notifies subscribers through RefreshCDPItems after each rebuild.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace GarviNix.Utility.CDP
{
    public class CDPBkpsetUtil
    {
        private Util objUtil;
        private string APPDATA_PATH = string.Empty;
        private string EXE_PATH = string.Empty;
        /// <summary>
        /// Public, and filled in this class only by RefreshCDPDictionary; readers should lock on
        /// this same dictionary during a refresh.
        /// </summary>
        public Dictionary<string, List<BackupSetInformation>> dictProfileUserAccountBkupSet;
        public delegate void delegateRefreshCDPItems();
        public event delegateRefreshCDPItems RefreshCDPItems;
        private CDPBkpsetUtil()
        {
            this.APPDATA_PATH = Util.GetLocalPath();
            this.EXE_PATH = Application.StartupPath;
            objUtil = new Util(APPDATA_PATH, EXE_PATH);
            dictProfileUserAccountBkupSet = new Dictionary<string, System.Collections.Generic.List<BackupSetInformation>>();
        }
        private static CDPBkpsetUtil _instance = null;
        public static CDPBkpsetUtil Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CDPBkpsetUtil();
                }
                return _instance;
            }
        }
        public void RefreshCDPDictionary()
        {
            try
            {
                objUtil.Write_Trace("Refresh CDPDictionary");
                // Clearing, refilling and raising RefreshCDPItems all happen under the lock, so
                // handlers run while it is held and other code locking the dictionary waits for
                // the full rebuild.
                lock (dictProfileUserAccountBkupSet)
                {
                    dictProfileUserAccountBkupSet.Clear();
                    foreach (var kvp in objUtil.GetLoggedInProfileUsers())
                    {
                        // Each key/value pair of the logged-in map is passed on, and
                        // ReadBackupSetFileContent adds its entries to the dictionary passed by
                        // reference.
                        objUtil.ReadBackupSetFileContent(kvp.Key, kvp.Value, ref dictProfileUserAccountBkupSet);
                    }
                    if (null != RefreshCDPItems)
                    {
                        RefreshCDPItems();
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in RefreshCDPDictionary : " + ex);
            }
        }
    }
}
