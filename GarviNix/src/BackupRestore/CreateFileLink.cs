using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using GarviNix.Deduplication.DBReplication;
using GarviNix.LDB;
using GarviNix.Utility;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// Dedup accounts keep one copy of each content: for every file the engines have sent, the
    /// account entry is linked to the stored copy with the same checksum. Backup queues
    /// (checksum, file) pairs here; a worker thread looks up the stored copies in the replicated
    /// server database (SqLiteDbManager.ClientDedupCheck) and runs the engine's createfilelink
    /// operation on a list with one line per link:
    /// file path, target path, version, repository number, target seek id, repository flag
    /// (tab separated).
    /// </summary>
    public class CreateFileLink
    {
        private const int LINK_BATCH_SIZE = 1000;

        private string APPDATA_PATH = string.Empty;
        private string EXEPATH = string.Empty;
        private EVSGlobals objGlobal;
        private EVSOperations objExecute;
        private Queue<KeyValuePair<string, ChecksumInfo>> pendingLinks = new Queue<KeyValuePair<string, ChecksumInfo>>();
        private Thread linkThread = null;
        private int linkFileIndex = 0;

        public GlobalType.ENGINE ObjEngine { get; set; }

        public bool IsLinkCreationThreadAlive
        {
            get { return linkThread != null && linkThread.IsAlive; }
        }

        public CreateFileLink(string sAppPath, string sExePath, EVSGlobals objGlobal, EVSOperations objExecute)
        {
            APPDATA_PATH = sAppPath;
            EXEPATH = sExePath;
            this.objGlobal = objGlobal;
            this.objExecute = objExecute;
        }

        public void AddChecksumInfoToCreateLink(KeyValuePair<string, ChecksumInfo> checksumInfo)
        {
            lock (pendingLinks)
            {
                pendingLinks.Enqueue(checksumInfo);
                if (!IsLinkCreationThreadAlive)
                {
                    linkThread = new Thread(RunLinkCreation);
                    linkThread.IsBackground = true;
                    linkThread.Start();
                }
            }
        }

        private void RunLinkCreation()
        {
            GlobalType.ENGINE objEngine = ObjEngine;
            Util objUtil = new Util(APPDATA_PATH, EXEPATH, objEngine.sProfileUser);
            while (!objGlobal.OPER_ABORT && !objGlobal.OPER_CANCEL)
            {
                List<KeyValuePair<string, ChecksumInfo>> batch = new List<KeyValuePair<string, ChecksumInfo>>();
                lock (pendingLinks)
                {
                    while (pendingLinks.Count > 0 && batch.Count < LINK_BATCH_SIZE)
                        batch.Add(pendingLinks.Dequeue());
                }
                if (batch.Count == 0)
                    return;
                try
                {
                    CreateLinks(objUtil, ObjEngine, batch);
                }
                catch (Exception ex)
                {
                    objUtil.Write_Trace("Error in CreateFileLink.RunLinkCreation - " + ex.ToString());
                }
            }
        }

        private void CreateLinks(Util objUtil, GlobalType.ENGINE objEngine, List<KeyValuePair<string, ChecksumInfo>> batch)
        {
            List<string> checksums = batch.Select(item => item.Key).Distinct().ToList();
            Dictionary<string, LinkFileInfo> targets = new Dictionary<string, LinkFileInfo>();
            foreach (LinkFileInfo link in new SqLiteDbManager(DbName.AccountDb).ClientDedupCheck(checksums))
            {
                if (!string.IsNullOrEmpty(link.Checksum) && !targets.ContainsKey(link.Checksum))
                    targets.Add(link.Checksum, link);
            }

            StringBuilder sbLinks = new StringBuilder();
            foreach (KeyValuePair<string, ChecksumInfo> item in batch)
            {
                LinkFileInfo target;
                if (targets.TryGetValue(item.Key, out target) && target.TargetFilePath != item.Value.FilePath)
                {
                    sbLinks.AppendLine(string.Join("\t", new string[] { item.Value.FilePath, target.TargetFilePath, target.Version,
                        target.RepoNumber, target.TargetFullPathSeekdID, target.IsRepoLink }));
                }
            }
            if (sbLinks.Length == 0)
                return;

            string sListFile = "linkfile" + (linkFileIndex++).ToString();
            objUtil.WriteintoUTF8file(APPDATA_PATH + objEngine.sIBTemp + "\\", sListFile, sbLinks.ToString(), true);

            GlobalType.OperationTypes opType = new GlobalType.OperationTypes();
            objExecute.InitializeOpStruct("createfilelink", ref opType);
            EVSAPIParameters APIParameters = new EVSAPIParameters();
            APIParameters.IntialiseEVSAPIParameters(objGlobal, opType, new GlobalType.SearchMethods(), new GlobalType.RenameDetail(), objEngine.sUsername,
                objEngine.sPassword, objEngine.sCLUCloseFile, sListFile, objEngine.sSourcePath, "linkoutput.txt", "linkerror.txt", objEngine.sBWFile,
                "linkargs", objEngine.sDestPath, objEngine.sIBTemp, string.Empty, string.Empty, objEngine.sPvtKey, 1, objEngine.EVS_PROXY, 0, true,
                objEngine.sSessionFile, string.Empty, "createfilelink", objEngine.bRsync, objEngine.sPortNum, objEngine.sCutoffTime, objEngine.bEncStorage,
                objEngine.sUtilityUploadType, objEngine.sSSLExeName, 0, objEngine.bIsLocalBackup, objEngine.sProfileUser, objEngine.org_loc_restore,
                objEngine.IsDedupServer, objEngine.IsDedupUser, objEngine.IsImpersonationRequired);
            if (!objExecute.EVS_API_EXECUTE(APIParameters, objEngine.sBksetName, objGlobal.DeviceId, string.Empty, null))
                objUtil.Write_Trace("[CreateFileLink] Link creation failed for " + sListFile + " : " + APIParameters.sErrors);
        }
    }
}
