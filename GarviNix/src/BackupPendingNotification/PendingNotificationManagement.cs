using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;

namespace GarviNix.BackupPendingNotification
{
    /// <summary>
    /// Backup sets whose content changed and whose backup starts automatically after the user's
    /// wait (AUTO_BKP_ENABLED = "1" and AUTO_BKP_INTERVAL minutes in the user's server profile).
    /// The clients show the countdown (StartAutoBkpTimerMessage / StopAutoBkpTimerMessage); a
    /// pending set is dropped when its backup starts or its wait has passed.
    /// </summary>
    public class PendingNotificationManagement
    {
        public static readonly PendingNotificationManagement _Instance = new PendingNotificationManagement();

        private const int DEFAULT_INTERVAL_MINUTES = 15;
        private readonly Dictionary<string, DateTime> pending = new Dictionary<string, DateTime>(StringComparer.InvariantCultureIgnoreCase);

        private PendingNotificationManagement() { }

        public void AddNotification(string backupsetName, string userName, string profileName)
        {
            if (string.IsNullOrEmpty(backupsetName) || string.IsNullOrEmpty(userName))
                return;

            Util objUtil = new Util(Util.GetLocalPath(), Application.StartupPath);
            string userFolder = Util.GetLocalPath() + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\" + userName + "\\";
            string serverIni = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            string section = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            string enabled = string.Empty, interval = string.Empty;
            objUtil.ReadUserProfile(userFolder, serverIni, section, "AUTO_BKP_ENABLED", ref enabled);
            if (enabled != "1")
                return;
            objUtil.ReadUserProfile(userFolder, serverIni, section, "AUTO_BKP_INTERVAL", ref interval);
            int minutes;
            if (!int.TryParse(interval, out minutes) || minutes <= 0)
                minutes = DEFAULT_INTERVAL_MINUTES;

            TimeSpan waitingTime;
            lock (pending)
            {
                DateTime startTime;
                if (pending.TryGetValue(backupsetName, out startTime) && startTime > DateTime.Now)
                    return;
                waitingTime = TimeSpan.FromMinutes(minutes);
                pending[backupsetName] = DateTime.Now + waitingTime;
            }
            TCPIP.Instance.SendMessage(new StartAutoBkpTimerMessage(backupsetName, waitingTime, string.Empty, profileName));
        }

        public void RemoveNotification(string backupsetName, bool notifyClients)
        {
            bool removed;
            lock (pending)
            {
                removed = backupsetName != null && pending.Remove(backupsetName);
            }
            if (removed && notifyClients)
                TCPIP.Instance.SendMessage(new StopAutoBkpTimerMessage(backupsetName, string.Empty));
        }

        /// <summary>
        /// True, with the time left, while the set's automatic backup is still ahead.
        /// </summary>
        public bool GetAutoBackupStartTime(string backupsetName, out TimeSpan remaining)
        {
            remaining = TimeSpan.Zero;
            lock (pending)
            {
                DateTime startTime;
                if (backupsetName == null || !pending.TryGetValue(backupsetName, out startTime))
                    return false;
                if (startTime <= DateTime.Now)
                {
                    pending.Remove(backupsetName);
                    return false;
                }
                remaining = startTime - DateTime.Now;
                return true;
            }
        }
    }
}
