/*
 * Loads the stored versions of one backed-up file into an observable collection owned by the
 * caller. The constructor keeps that collection, the file path and the globals.
 * cont_VersionHistory then fills a GlobalOperation for a "versions" request with per-run argument,
 * output, error and terminate file names. In the portable or local-backup case, it first resolves
 * the destination and may look up the source path through a local-database search run on a worker
 * thread. The request runs on a background task. On success the method raises
 * IsVersionLoadCompleted and rebuilds the collection from the XML lines of the output; otherwise
 * it raises IsVersionLoadCompletedWitherror.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using BriveDorModels.RestoreModel;
using Client.Utility;
using Client.ClientEVSOperations;
using GarviNix.AppResource;

namespace BriveDor.ViewModels.EVSOperations
{
    public class VersionHistory
    {
        /// <summary>
        /// Same instance the caller passed in, so Clear and Add here show up directly in the
        /// caller's bound list.
        /// </summary>
        private ObservableCollection<VersionClass> _versions;
        private string m_VersionPath;
        public delegate void IsVersionLoadComplete(string val);
        public event IsVersionLoadComplete IsVersionLoadCompleted;
        public delegate void IsVersionLoadCompleteWitherror();
        public event IsVersionLoadCompleteWitherror IsVersionLoadCompletedWitherror;

        GarviNix.Utility.EVSGlobals objGlobal;
	    GarviNix.Utility.Util objUtil;

        public VersionHistory(ref ObservableCollection<VersionClass> VersionCollection, string path, GarviNix.Utility.EVSGlobals objGlobalParam)
        {
			objGlobal = objGlobalParam;
            _versions = VersionCollection;
            m_VersionPath = path;
            Client.Utility.GlobalOperation m_GlobalOp = new Client.Utility.GlobalOperation();
            objUtil = new GarviNix.Utility.Util(m_GlobalOp.sLogPath, m_GlobalOp.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()));
        }

        /// <summary>
        /// bIsLocalBkp and the UserDetails.IDRIVEAPPLICATION value select the portable branch,
        /// deviceID is passed on to the request, and isTrash sets the search structure's Trash
        /// flag.
        /// </summary>
        public async void cont_VersionHistory(bool bIsLocalBkp, string deviceID, bool isTrash)
        {
            GarviNix.LDB.EVSLDBOPerations objLDBOPer = null;
            Thread thread = null;
            string buffer = string.Empty, portable_Drive = string.Empty;

            objUtil.Write_UITrace("VersionHistory.cont_VersisonHistory: ");

            string str = "";

            Client.Utility.GlobalOperation m_GlobalOp = new Client.Utility.GlobalOperation();
            GarviNix.Utility.GlobalType.SearchMethods strucSearch = new GarviNix.Utility.GlobalType.SearchMethods();
            GarviNix.Utility.GlobalType.RenameDetail strucRename = new GarviNix.Utility.GlobalType.RenameDetail();
            AttributeDetails m_XMLAttribs = new AttributeDetails();
            Parser m_xmlparser = new Parser();
            ExecuteThread m_threadExecute = new ExecuteThread();


            m_GlobalOp.OpType = "versions";

            string temp_path = "";
            // VerifyAndReassignFileName writes the chosen name into temp_path, which is reset
            // before each call so a previous name is not reused.
            objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "Version_args", ".txt", ref temp_path);
            m_GlobalOp.sArgsFile = temp_path;

            m_GlobalOp.deviceID = deviceID;
            temp_path = "";
            objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "OutputFile_Version", ".txt", ref temp_path);
            m_GlobalOp.sOutputLog = temp_path;
            temp_path = "";
            objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "ErrortFile_Version", ".txt", ref temp_path);
            m_GlobalOp.sErrorLog = temp_path;

            m_GlobalOp.sSourcePath = m_VersionPath;
            temp_path = "";
            objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "version_term_" + GarviNix.Utility.Util.CurrentUser(m_GlobalOp.sAppPath), ".txt", ref temp_path);
            m_GlobalOp.sTerminateFile = temp_path;
            m_GlobalOp.nTotRetryCount = 4;
            if (isTrash)
            {
                strucSearch.Trash = true;
            }
            // Example: "/D/docs/a.txt" becomes "\D\docs\a.txt". The second backslash is at index
            // 2, so portable_Drive is "D". A path such as "\D" with no later separator is trimmed
            // whole to "D".
            if (((Client.Utility.UserDetails.IDRIVEAPPLICATION == 2) || (Client.Utility.UserDetails.IDRIVEAPPLICATION == 3)) || bIsLocalBkp)
            {
                m_VersionPath = m_VersionPath.Replace('/', '\\');

                int nIndex = m_VersionPath.IndexOf('\\', 1);
                if (nIndex > 0)
                {
                    portable_Drive = m_VersionPath.Substring(0, nIndex).Trim('\\');
                }
                else
                {
                    portable_Drive = m_VersionPath.Trim('\\');
                }

                m_GlobalOp.sDestPath = objUtil.GetPortablePath(m_GlobalOp.sAppPath, GarviNix.Utility.BackupSetType.Regular) + m_GlobalOp.sUsername + "\\" + portable_Drive + "\\";                
                m_GlobalOp.nPortable = Client.Utility.UserDetails.IDRIVEAPPLICATION;

                objUtil.ReadUserProfile(m_GlobalOp.sAppPath + m_GlobalOp.sUsername + "\\", "", "", "ENCPATH", ref str);

                // The database search runs only when ENCPATH is empty or "1". With any other value
                // the source path stays as the version path.
                if (string.IsNullOrEmpty(str) || str.Equals("1"))
                {
                    int nIndex1 = -1;
                    objLDBOPer = GarviNix.LDB.PortableEVSLDBOPerations.GetPortableLDBObject(m_GlobalOp.sAppPath, m_GlobalOp.sEXEPath, GarviNix.Utility.Util.CurrentUser(m_GlobalOp.sAppPath), objUtil.GetPortableDrive(objUtil.APPDATA_PATH, false, GarviNix.Utility.BackupSetType.Regular));

                    // delete and nMaxLimit are set only for this search and reset to false and 0
                    // afterwards. strucSearch is reused for the versions request below.
                    strucSearch.delete = true;
                    strucSearch.nMaxLimit = 3;


                    // For "\D\docs\a.txt" the last separator is at index 7, so buffer is "a.txt"
                    // and str is "\D\docs\", which is then converted to Unix form.
                    nIndex1 = m_VersionPath.LastIndexOf("\\");
                    if (nIndex1 >= 0)
                    {
                        buffer = m_VersionPath.Substring(nIndex1 + 1);
                        str = m_VersionPath.Substring(0, nIndex1 + 1);
                        str = GarviNix.Utility.Util.ConvertToUnixPath(str);
                    }

                    // The file name is sent wrapped in single quotes inside double quotes.
                    thread = new Thread(() => objLDBOPer.DB_GetDatabaseOperations(m_GlobalOp.sAppPath, m_GlobalOp.sUsername, str, "search_term.txt", m_GlobalOp.sLocalTemp, m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\OutFile_Search.txt", "\"'" + buffer + "'\"", "search", m_GlobalOp.sPortablePath, strucSearch, ""));
                    thread.Start();

                    // Polls every 2 ms and pumps WinForms messages, so the UI keeps responding
                    // while the database search runs.
                    while (thread.IsAlive)
                    {
                        Thread.Sleep(2);
                        Application.DoEvents();
                    }
                    // buffer is reused here: it held the file name and now receives the search
                    // output, which is read and then deleted from the user's IDTEMP folder.
                    objUtil.Read_File(m_GlobalOp.sAppPath + GarviNix.Utility.Util.CurrentUser(m_GlobalOp.sAppPath) + "\\" + "IDTEMP\\", "OutFile_Search.txt", ref buffer);
                    GarviNix.Utility.SecureFile.Delete(m_GlobalOp.sAppPath + GarviNix.Utility.Util.CurrentUser(m_GlobalOp.sAppPath) + "\\" + "IDTEMP\\OutFile_Search.txt");

                    m_GlobalOp.sPortablePath = objUtil.GetPortablePath(m_GlobalOp.sAppPath, GarviNix.Utility.BackupSetType.Regular) + m_GlobalOp.sUsername + "\\";


                    if (!string.IsNullOrEmpty(buffer))
                    {
                        // The first character of the search result is dropped before it is
                        // appended to the user's portable path. An empty result keeps the earlier
                        // source path.
                        m_GlobalOp.sSourcePath = m_GlobalOp.sPortablePath + buffer.Substring(1);
                    }
                    buffer = string.Empty;

                    strucSearch.delete = false;
                    strucSearch.nMaxLimit = 0;
                }

                m_GlobalOp.bIsLocalBackup = bIsLocalBkp;
            }

            try
            {
                // The request runs on the thread pool, so the await returns to the caller's
                // context before the collection is touched.
                TaskResults response = await Task.Run(() => m_threadExecute.ThreadInterfaceAsync(m_GlobalOp, strucSearch, strucRename, false, null));

                if (response.isExecuted && string.IsNullOrEmpty(response.errors))
                {
                    // The success event fires before the output is read and the collection
                    // rebuilt, so handlers still see the previous entries.
                    IsVersionLoadCompleted(m_VersionPath);
                    string m_objBufferedReader = "";

                    objUtil.ReadUTF8file(m_GlobalOp.sAppPath + "\\" + m_GlobalOp.sLocalTemp + "\\", m_threadExecute.sOutData, ref m_objBufferedReader, 0);

                    // The collection is cleared even when the output is empty, leaving an empty
                    // list rather than stale versions.
                    ClearItemsFromListView();
                    if (m_objBufferedReader != "")
                        AddtoListView(m_objBufferedReader, m_xmlparser, m_XMLAttribs, m_GlobalOp);


                }
                else
                {
                    if (response.errors != "")
                        objUtil.Write_UITrace(response.errors);

                    IsVersionLoadCompletedWitherror();

                }

            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in VersionHistory.cont_VersisonHistory: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Returns true when the output split into at least two pieces. Output with no line break
        /// gives one piece and returns false without adding anything.
        /// </summary>
        private bool AddtoListView(string strData, Parser xmlparser, AttributeDetails m_XMLAttribs, Client.Utility.GlobalOperation m_GlobalOp)
        {
            string[] arrSponge = null;
            string arrItem = "";
            try
            {
                // Splitting on both characters turns each "\r\n" into an empty element, which the
                // empty check below skips.
                arrSponge = strData.Split(new char[] { '\n', '\r' });
                if (arrSponge.Length >= 2)
                {
                    for (long iCtrSponge = 0; iCtrSponge < arrSponge.Length; iCtrSponge++)
                    {
                        if (arrSponge[iCtrSponge] != "")
                        {
                            arrItem = arrSponge[iCtrSponge];
                            // Only self-closing XML elements are parsed. The same attribute object
                            // is refilled for each line before a new VersionClass is built from
                            // it.
                            if (arrItem.StartsWith("<") && arrItem.EndsWith("/>"))
                            {
                                xmlparser.XMLParser(m_GlobalOp, arrItem, ref m_XMLAttribs, "");
                                AddingItemsToListView(m_XMLAttribs);
                            }

                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in VersionHistory.AddtoListView: " + ex.Message.ToString());
                return false;
            }
        }

        public void ClearItemsFromListView()
        {
            try
            {
                _versions.Clear();
            }
            catch (Exception ex1)
            {
                objUtil.Write_UITrace("Error in VersionHistory.ClearItemsFromListView: " + ex1.Message.ToString());
            }
        }

        /// <summary>
        /// If the version conversion throws, the entry is logged and left out, and later entries
        /// are still added.
        /// </summary>
        public void AddingItemsToListView(AttributeDetails arrItem)
        {
            try
            {
                _versions.Add(new VersionClass { Version = Convert.ToInt32(arrItem.fVersion), Size = FormatSize(arrItem.fSize), dttime = arrItem.fMod_Time, Wlib = arrItem.wlib });
            }
            catch (Exception ex1)
            {
                objUtil.Write_UITrace("Error in VersionHistory.AddingItemsToListView: " + ex1.Message.ToString());
            }
        }

        /// <summary>
        /// The text is converted to int64 and formatted by Util.FormatSize. Any failure is logged
        /// and returns "0".
        /// </summary>
        private string FormatSize(string bytes)
        {
            try
            {
                Client.Utility.GlobalOperation m_GlobalOp = new Client.Utility.GlobalOperation();
                return GarviNix.Utility.Util.FormatSize(long.Parse(GarviNix.Utility.Util.ConvertToType("int64", bytes))).ToString();
            }
            catch (Exception ex1)
            {
                objUtil.Write_UITrace("Error in VersionHistory.FormatSize: " + ex1.Message.ToString());
                return "0";
            }
        }
    }
}
