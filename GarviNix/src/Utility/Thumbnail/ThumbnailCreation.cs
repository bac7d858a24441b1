/*
 * Runs an external helper program to produce thumbnails for a source file into a destination path.
 * The program's file name comes from the resource entry "IBimg", and it is taken from the
 * application's startup folder. The call blocks the calling thread until that process exits. Any
 * exception is discarded, so the caller gets no failure signal.
 */
using System;
using System.Threading;
using GarviNix.AppResource;
using System.Diagnostics;
using System.Windows.Forms;
using GarviNix.Utility.UNC;


namespace GarviNix.Utility.Thumbnail
{
    class ThumbnailCreation
    {
        Util m_util;
        bool m_ThreadStop;
        EVSGlobals m_Global;
        private Thread MergeThread;
        private Thread ImageBackupThread;
        bool bForceStop=false;
        bool Oper_Cancel=false;
        string IBCOMMON = string.Empty;
        string PVT_KEY = string.Empty;
        string LONG_FILE_HEADER = "\\\\?\\";
        private string m_LDBPath = "";
        private string m_sUsername = "";
        bool bIsRsync=false;
        string sAppPath = "";
        string sExePath = "";
        string sTerminatefilename = "";
        public void CreateThumbnailImages(string sSourceFile, string sDestPath, string sAppID, string userName)
        {
            string sCmdLineArgs = "";
            string sResourceName="";
            try
            {
                sResourceName = ResourceDictionary.Resources.GetResource("IBimg");
                // The arguments are the quoted source and destination paths, the app ID and the
                // user's dedup-server flag as "True" or "False". For example, source C:\a.jpg,
                // destination D:\thumbs and ID 7 give "C:\a.jpg" "D:\thumbs" 7 False.
                sCmdLineArgs = "\"" + sSourceFile + "\" " + "\"" + sDestPath + "\" " + sAppID + " " + UtilDedup.Instance.IsDedupServerUser(userName).ToString();
                sExePath = Application.StartupPath;
                ProcessStartInfo psinfo = new ProcessStartInfo();
                Process procMerge = new Process();
                psinfo.FileName = sExePath + "\\" + sResourceName;
                psinfo.Arguments = sCmdLineArgs.ToString();
                psinfo.CreateNoWindow = true;
                psinfo.UseShellExecute = false;
                psinfo.WindowStyle = ProcessWindowStyle.Hidden;
                procMerge = Process.Start(psinfo);
                // Waits one second, then polls every 5 ms until the helper exits. There is no
                // timeout, so the thread stays here for as long as the helper runs.
                System.Threading.Thread.Sleep(1000);
                do
                {
                    System.Threading.Thread.Sleep(5);
                }
                while (!procMerge.HasExited);
            }
            catch (Exception)
            {
            }
        }
    }
}
