using System;
using System.IO;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using RemoteManagement.RemoteManageUtil;

namespace BrimeRel.RemoteManage
{
    /// <summary>
    /// The console's restore requests (cmd): restore or lrestore (local backup) of the items
    /// named (files, one a line) to a destination, restorestop, the restore destination
    /// (restoreset/setpath store it, getpath reads it) and create_folder at a path.
    /// </summary>
    class RestoreProcess
    {
        private const string RESTOREPATH = "RemoteRestorePath";

        private readonly string APPPATH;
        private readonly string EXEPATH;
        private readonly Util objUtil;

        public RestoreProcess(string apppath, string exepath)
        {
            APPPATH = apppath;
            EXEPATH = exepath;
            objUtil = new Util(apppath, exepath);
        }

        public string ProcessRestoreRequest(WebsockRequest request, bool isWebsock)
        {
            string cmd = Util.GetAttributeValue("cmd=\"", request.request);
            string path = Util.GetAttributeValue("path=\"", request.request);
            string commonFolder = APPPATH + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\" + request.username + "\\";
            string serverIni = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            string section = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            bool done = false;
            switch (cmd)
            {
                case "restore":
                case "lrestore":
                    done = StartRestore(request, cmd == "lrestore");
                    break;
                case "restorestop":
                    ServerOperationsManager.Instance.StopBackup(request.username, request.profilename, "restore");
                    done = true;
                    break;
                case "restoreset":
                case "setpath":
                    done = objUtil.WriteUserProfile(commonFolder, serverIni, section, RESTOREPATH, path);
                    break;
                case "getpath":
                    {
                        string stored = string.Empty;
                        objUtil.ReadUserProfile(commonFolder, serverIni, section, RESTOREPATH, ref stored);
                        return isWebsock ? stored : "<item path=\"" + stored + "\"/>";
                    }
                case "create_folder":
                    try
                    {
                        Directory.CreateDirectory(Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar));
                        done = !string.IsNullOrEmpty(path);
                    }
                    catch (Exception ex)
                    {
                        RemoteLog.Write_Trace("create_folder " + path + ": " + ex.Message);
                    }
                    break;
            }
            return isWebsock ? (done ? "success" : "failure") : "<item cmd=\"" + (done ? "ok" : "failed") + "\"/>";
        }

        /// <summary>
        /// The restore goes to the service as the programs send it, with the account's details.
        /// </summary>
        private bool StartRestore(WebsockRequest request, bool isLocal)
        {
            string files = Util.GetAttributeValue("files=\"", request.request);
            if (string.IsNullOrEmpty(files))
            {
                return false;
            }
            string destination = Util.GetAttributeValue("destination=\"", request.request);
            Util util = new Util(APPPATH, EXEPATH, request.profilename);
            GlobalType.Scheduledval record = new GlobalType.Scheduledval();
            record.username = request.username;
            record.destination = destination;
            GlobalType.StructParams param = new GlobalType.StructParams();
            util.ReadUserDetails("remote", string.Empty, record, false, "restore", 3, true, isLocal, string.Empty, ref param);
            param.OpName = "restore";
            // The items go to the service as the restore screens give them: a list file, one a line.
            string folder = APPPATH + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\" + request.username + "\\";
            util.WriteFile(folder, "RemoteRestoreSet.txt", files, System.Text.Encoding.Unicode);
            param.sBksetFile = folder + "RemoteRestoreSet.txt";
            param.sDestination = destination;
            param.org_loc_restore = string.IsNullOrEmpty(destination);
            param.sBksetName = Util.GetAttributeValue("bkpset=\"", request.request);
            param.nAppID = Convert.ToInt32(ResourceDictionary.Resources.GetResource("Id"));
            new System.Threading.Thread(() => TCPIP.Instance.ProcessApplicationCommands(request.profilename, new ApplicationCommand("remote", ApplicationCommands.Restore, new CommandBuilder(param).ToString(), 0, request.profilename) { ProfileName = request.profilename })) { IsBackground = true, Name = "RemoteRestore" }.Start();
            return true;
        }
    }
}
