/*
 * Fetches backup database listings for a profile through an EVSLDBOPerations object: the local one
 * when PORTABLEPATH is empty, otherwise a portable one tied to a volume root derived from
 * PORTABLEPATH. LDB_GetData picks that object and makes sure the temp folder under APPDATA_PATH
 * exists. It then runs either an auth list request or a search or folder-size request, whose
 * directory and search key are split out of sSourcePath. Auth list results arrive through the
 * database object's event and are passed on unchanged to this class's AuthListOutputReceived
 * subscribers, so callers must subscribe before calling LDB_GetData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GarviNix.Utility;
using GarviNix.LDB;
using System.Windows.Forms;


namespace GarviNix.Portable
{
    class IDPortable
    {
        private string APPDATA_PATH = "";
        private string EXEPATH = "";
        private string PORTABLEPATH = "";
        private string m_Optype = "";

        public IDPortable(string sLocalPath, string sFilePathName, string sPortablePath)
        {
            APPDATA_PATH = sLocalPath;
            EXEPATH = sFilePathName;
            PORTABLEPATH = sPortablePath;
        }
        /// <summary>
        /// Returns true only when the database call returns 1. Any other code gives false, as does
        /// any exception or a request that is neither authlist, search nor getfoldersize, because
        /// iRetVal then stays 0.
        /// </summary>
        public bool LDB_GetData(GarviNix.Utility.EVSAPIParameters APIParameters)
        {
            EVSLDBOPerations objEVSLDBOPerations = null;
            int iRetVal = 0;
            try
            {
                if (objEVSLDBOPerations == null)
                {
                    if (PORTABLEPATH == String.Empty)
                    {
                        objEVSLDBOPerations = EVSLDBOPerations.GetLDBObject(APPDATA_PATH, EXEPATH, APIParameters.sProfileUser);
                    }
                    else
                    {
                        // By default the volume is the first two characters plus "\", for example
                        // "E:\". For a path starting with "\" (a UNC share), a trailing
                        // ELMERAIDRIVE + "Local\<user>\" is cut off to find the volume root
                        // instead.
                        string sVolume = PORTABLEPATH.Substring(0, 2) + "\\";
                        if (PORTABLEPATH.StartsWith("\\"))
                        {
                            Util objUtil = new Util(Util.GetLocalPath(),Application.StartupPath);
                            string strTemp = objUtil.ELMERAIDRIVE + "Local\\" + APIParameters.sUsername + "\\";
                            if (PORTABLEPATH.EndsWith(strTemp))
                                sVolume = PORTABLEPATH.Substring(0, PORTABLEPATH.Length - strTemp.Length);  
                        }

                        objEVSLDBOPerations = PortableEVSLDBOPerations.GetPortableLDBObject(APPDATA_PATH, EXEPATH, APIParameters.sProfileUser, sVolume);
                    }
                }
                // The output log handed to the database call lives in this folder, so the folder
                // is created first.
                if (!Directory.Exists(APPDATA_PATH + APIParameters.strIBTemp + "\\"))
                {
                    Directory.CreateDirectory(APPDATA_PATH + APIParameters.strIBTemp + "\\");
                }
                if (APIParameters.strucOptType.authlist)
                {
                    // The handler is attached before the call so that list output raised during
                    // DB_GetDatabaseOperations reaches objEVSLaunch_AuthListOutputReceived.
                    objEVSLDBOPerations.AuthListOutputReceived += new EVSLDBOPerations.AuthListOutputHandler(objEVSLaunch_AuthListOutputReceived);
                    iRetVal = objEVSLDBOPerations.DB_GetDatabaseOperations(APPDATA_PATH, APIParameters.sUsername, APIParameters.sDestination, APIParameters.terminateFile, APIParameters.strIBTemp, APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog, "", "list", APIParameters.sSourcePath, APIParameters.strucSearch, APIParameters.DeviceName);
                }
                else if (APIParameters.strucOptType.search || APIParameters.strucOptType.getfoldersize)
                {
                    string sDirPath = "";
                    string sSearchKey = "";

                    int iPos = -1;

                    // Splits sSourcePath into a directory and a search key. A backslash after the
                    // first character splits there, so "/docs\key" gives "/docs" and "key".
                    // Otherwise the split falls after the last slash, so "/docs/a*.txt" gives
                    // "/docs/" and "a*.txt". A path ending in "/" is all directory.
                    if (!APIParameters.sSourcePath.EndsWith("/"))
                    {
                        iPos = APIParameters.sSourcePath.IndexOf("\\");

                        if (iPos > 0)
                        {
                            sDirPath = APIParameters.sSourcePath.Substring(0, iPos);
                            sSearchKey = APIParameters.sSourcePath.Substring(iPos + 1);
                        }
                        else
                        {
                            // With no slash at all, LastIndexOf gives -1, so sDirPath becomes
                            // empty and the whole path becomes the key.
                            iPos = APIParameters.sSourcePath.LastIndexOf("/");

                            sDirPath = APIParameters.sSourcePath.Substring(0, iPos + 1);
                            sSearchKey = APIParameters.sSourcePath.Substring(iPos + 1);
                        }
                    }
                    else
                    {
                        sDirPath = APIParameters.sSourcePath;
                    }

                    // An empty key becomes "*" and a blank directory becomes the root, so "/docs/"
                    // searches "/docs/" with "*".
                    if (sSearchKey == "")
                    {
                        sSearchKey = "*";
                    }
                    if (sDirPath.Trim() == "")
                    {
                        sDirPath = "/";
                    }
                    // Rsync paths drop their first character, so "/docs/" becomes "docs/". This
                    // runs after the root default, so a bare "/" becomes empty.
                    if (APIParameters.bIsRsync)
                        sDirPath = sDirPath.Substring(1);
                    // Search and folder size pass the same arguments and differ only in the
                    // operation name.
                    if (APIParameters.strucOptType.search)
                    {
                        iRetVal = objEVSLDBOPerations.DB_GetDatabaseOperations(APPDATA_PATH, APIParameters.sUsername, sDirPath, APIParameters.terminateFile, APIParameters.strIBTemp, APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog, sSearchKey, "search", APIParameters.sSourcePath, APIParameters.strucSearch,APIParameters.objGlobal.DeviceName);
                    }
                    else
                    {
                        iRetVal = objEVSLDBOPerations.DB_GetDatabaseOperations(APPDATA_PATH, APIParameters.sUsername, sDirPath, APIParameters.terminateFile, APIParameters.strIBTemp, APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog, sSearchKey, "getsize", APIParameters.sSourcePath, APIParameters.strucSearch, APIParameters.objGlobal.DeviceName);
                    }
                }
                if (iRetVal == 1) return true;
                return false;
            }
            catch
            {
                return false;
            }
        }
        public event AuthListOutputHandler AuthListOutputReceived;
        /// <summary>  
        /// This function fires when EVSAPI recieved the auth list.  
        /// </summary>  
        /// <param name="authlist">  
        /// Autherised List will holds the drive and backup data.  
        /// </param>  
        void objEVSLaunch_AuthListOutputReceived(string authlist)
        {
            // With no subscribers the event is null, so the forward is skipped instead of
            // throwing.
            if (AuthListOutputReceived != null)
            {
                AuthListOutputReceived(authlist);
            }
        }
        public delegate void AuthListOutputHandler(string authlist);
    }
}
