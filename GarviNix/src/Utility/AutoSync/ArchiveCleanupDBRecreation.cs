using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility.RSyncLDB;

namespace GarviNix.Utility
{
    /// <summary>
    /// Builds a user's archive clean-up database again from the server's listing
    /// (UtilLDB.CreateListingByUser), one run per user at a time, and tells the clients when it
    /// is done (Commands.ArchiveCleanupDBRecreationCompleted).
    /// </summary>
    public class ArchiveCleanupDBRecreation
    {
        private static readonly ArchiveCleanupDBRecreation instance = new ArchiveCleanupDBRecreation();
        private readonly HashSet<string> running = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

        public static ArchiveCleanupDBRecreation Instance
        {
            get { return instance; }
        }

        private ArchiveCleanupDBRecreation() { }

        /// <summary>
        /// The listing can only be rebuilt for accounts of type "ibwin", the type
        /// CreateListingByUser works on.
        /// </summary>
        public ArchiveCleanupDBRecreationResponse GetStatus(string userName)
        {
            Util objUtil = new Util(Util.GetLocalPath(), Application.StartupPath);
            string accountType = string.Empty;
            objUtil.ReadUserProfile(Util.GetLocalPath() + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\" + userName + "\\",
                ResourceDictionary.Resources.GetResource("IBWINSERVERINI"), ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), "ACCTYPE", ref accountType);
            bool inProgress;
            lock (running)
            {
                inProgress = running.Contains(userName ?? string.Empty);
            }
            return new ArchiveCleanupDBRecreationResponse
            {
                UserName = userName,
                IsInProgress = inProgress,
                IsEnabled = !inProgress && accountType.Trim().ToLowerInvariant() == "ibwin"
            };
        }

        public void StartDBRecreation(string userName, string profileName, string backupSetName)
        {
            if (string.IsNullOrEmpty(userName))
                return;
            lock (running)
            {
                if (!running.Add(userName))
                    return;
            }

            new Thread(() =>
            {
                Util objUtil = new Util(Util.GetLocalPath(), Application.StartupPath);
                try
                {
                    new UtilLDB(Util.GetLocalPath(), Application.StartupPath).CreateListingByUser(objUtil, userName, "ArchiveCleanup");
                    TCPIP.Instance.SendMessage(new TCPCommand(Commands.ArchiveCleanupDBRecreationCompleted, backupSetName) { ProfileName = profileName });
                }
                catch (Exception ex)
                {
                    objUtil.Write_Trace("ArchiveCleanupDBRecreation for " + userName + ": " + ex.Message);
                }
                finally
                {
                    lock (running)
                    {
                        running.Remove(userName);
                    }
                }
            }) { IsBackground = true }.Start();
        }
    }
}
