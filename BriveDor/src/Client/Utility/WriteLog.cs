using System;
using System.Collections.Generic;
using System.Linq;
using Client.ClientEVSOperations;
using GarviNix.Utility;

namespace Client.Utility
{
    /// <summary>
    /// The activity log of the file operations the window runs on the storage (move back from
    /// the trash, delete ...): the items the engine reported go to a session log under
    /// &lt;profile&gt;\Session\&lt;operation&gt;, with the computers' names in place of their ids, and the
    /// run's summary to the log viewer's record; and the rebuild of the local backup's index.
    /// </summary>
    public class WriteLog
    {
        public bool OperationWriteLog(Util objUtil, GlobalOperation globalOp, DateTime startTime, Dictionary<string, string> deviceIDList, Dictionary<string, string> serverRootIDList = null)
        {
            try
            {
                string output = string.Empty;
                if (!objUtil.ReadUTF8file(globalOp.sAppPath + "\\" + globalOp.sLocalTemp + "\\", globalOp.sOutputLog, ref output, 0) || string.IsNullOrEmpty(output))
                    return false;
                List<string> names = new List<string>();
                foreach (string line in output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string name = Util.GetAttributeValue("fname=\"", line);
                    if (string.IsNullOrEmpty(name))
                        continue;
                    foreach (KeyValuePair<string, string> device in deviceIDList.Concat(serverRootIDList ?? new Dictionary<string, string>()))
                    {
                        string id = device.Key.Length > 8 && device.Key.StartsWith("5c0b") ? device.Key.Substring(4, device.Key.Length - 8) : device.Key;
                        if (!string.IsNullOrEmpty(id) && name.TrimStart('/').StartsWith(id + "/"))
                            name = "/" + device.Value + name.TrimStart('/').Substring(id.Length);
                    }
                    names.Add(name);
                }
                string opName = string.IsNullOrEmpty(globalOp.OpName) ? globalOp.OpType : globalOp.OpName;
                string sessionFile = Util.CreateCDPTimeStampFile();
                string profile = Util.StripSpecialChars(Util.GetCurrentProfilename());
                objUtil.Write_Log("\\" + profile + "\\Session\\" + opName + "\\" + sessionFile, "[HEADER:" + opName + "]");
                foreach (string name in names)
                    objUtil.Write_Log("\\" + profile + "\\Session\\" + opName + "\\" + sessionFile, name);
                return objUtil.WriteToXMLFile(startTime, DateTime.Now, globalOp.sUsername, sessionFile, 0, names.Count, names.Count, 0, 0, opName);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("WriteLog.OperationWriteLog: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the index of the backup on the local drive (the engine's reindex) and
        /// reports whether it ran through.
        /// </summary>
        public bool DBRecreation()
        {
            GlobalOperation globalOp = new GlobalOperation();
            Util objUtil = new Util(globalOp.sLogPath, globalOp.sEXEPath);
            try
            {
                globalOp.OpType = "reindex";
                globalOp.nPortable = UserDetails.IDRIVEAPPLICATION;
                globalOp.bIsLocalBackup = true;
                globalOp.sPortablePath = objUtil.GetPortablePath(globalOp.sAppPath, BackupSetType.Regular) + globalOp.sUsername + "\\";
                globalOp.sSourcePath = "/";
                ExecuteThread.PrepareFiles(globalOp, objUtil, "Reindex");
                string sVerificationCheck = string.Empty;
                bool done = new ExecuteThread().ThreadInterface(globalOp, new GlobalType.SearchMethods(), new GlobalType.RenameDetail(), ref sVerificationCheck) && string.IsNullOrEmpty(sVerificationCheck);
                if (!done)
                    objUtil.Write_Trace("WriteLog.DBRecreation: " + sVerificationCheck);
                return done;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("WriteLog.DBRecreation: " + ex.Message);
                return false;
            }
        }
    }
}
