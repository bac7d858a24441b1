using System;
using System.Windows.Forms;
using Client.Forms;
using Client.Utility;
using GarviNix.Utility;
using UserControls;
using UserControls.Utility;

namespace Client.ClientEVSOperations
{
    /// <summary>
    /// A backed-up folder's total size and file count (the engine's --get-size), for the window:
    /// with showMsgbox the result is shown ("/" as the device's quota).
    /// </summary>
    public class EVSGetFolderSize
    {
        private string m_sPath;
        private readonly EVSGlobals objGlobal;
        private readonly bool m_IsLocalBackup;

        public EVSGetFolderSize(string path, EVSGlobals objGlobalParam, bool isLocalBackup)
        {
            m_sPath = path ?? string.Empty;
            objGlobal = objGlobalParam ?? new EVSGlobals();
            m_IsLocalBackup = isLocalBackup;
        }

        /// <summary>The size in the product's form ("12.5 MB"); empty when it could not be had.</summary>
        public string cont_GetFolderSize(bool showMsgbox)
        {
            GlobalOperation globalOp = new GlobalOperation();
            Util objUtil = new Util(globalOp.sLogPath, globalOp.sEXEPath);
            string folderSize = string.Empty;
            try
            {
                m_sPath = m_sPath.Replace("\\", "/");
                if (!m_sPath.StartsWith("/"))
                    m_sPath = "/" + m_sPath;
                if (!m_sPath.EndsWith("/"))
                    m_sPath += "/";
                globalOp.OpType = "getsize";
                globalOp.sSourcePath = m_sPath;
                // The computer chosen in the restore tab, whose tree and search list the folder.
                Main_UI window = (Main_UI)Application.OpenForms["Main_UI"];
                globalOp.deviceID = window != null && window.TreeView_Remote != null ? window.TreeView_Remote.m_treeViewAdv.DeviceID : objGlobal.DeviceId;
                globalOp.bIsLocalBackup = m_IsLocalBackup;
                if (UserDetails.IDRIVEAPPLICATION == (int)UserDetails.application.Portable || UserDetails.IDRIVEAPPLICATION == (int)UserDetails.application.OldPortable || m_IsLocalBackup)
                {
                    globalOp.nPortable = UserDetails.IDRIVEAPPLICATION;
                    globalOp.sPortablePath = objUtil.GetPortablePath(globalOp.sAppPath, BackupSetType.FILE) + globalOp.sUsername + @"\";
                }
                ExecuteThread.PrepareFiles(globalOp, objUtil, "GetFolderSize");
                ExecuteThread execute = new ExecuteThread();
                string sVerificationCheck = string.Empty;
                string output = string.Empty;
                if (!execute.ThreadInterface(globalOp, new GlobalType.SearchMethods(), new GlobalType.RenameDetail(), ref sVerificationCheck) || !string.IsNullOrEmpty(sVerificationCheck)
                    || !objUtil.ReadUTF8file(globalOp.sAppPath + "\\" + globalOp.sLocalTemp + "\\", execute.sOutData, ref output, 0))
                {
                    objUtil.Write_Trace("EVSGetFolderSize: " + sVerificationCheck);
                    return folderSize;
                }
                string size = string.Empty, count = string.Empty;
                Parser parser = new Parser();
                foreach (string line in output.Split('\r', '\n'))
                {
                    int start = line.IndexOf('<');
                    string item = start > 0 ? line.Substring(start) : line;
                    AttributeDetails attribute = new AttributeDetails();
                    if (item.StartsWith("<") && item.EndsWith("/>") && parser.XMLParser(globalOp, item, ref attribute, ""))
                    {
                        if (attribute.fSize != "")
                            size = attribute.fSize;
                        if (attribute.fCount != "")
                            count = attribute.fCount;
                    }
                }
                // The engine gives the size as "<n> bytes".
                folderSize = Util.FormatSize(long.Parse(Util.ConvertToType("int64", size.Trim().Split(' ')[0])));
                if (showMsgbox)
                {
                    string key = m_sPath == "/" ? "MSG_DEVICE_QUOTA" : "MSG_FOLDERSIZANDCOUNT";
                    MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage(key), folderSize, count), string.Empty, MessageBoxFormButtons.OK);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("EVSGetFolderSize.cont_GetFolderSize: " + ex.Message);
            }
            return folderSize;
        }
    }
}
