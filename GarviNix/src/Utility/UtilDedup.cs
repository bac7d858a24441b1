#region Using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using GarviNix;

using GarviNix.TCP;
using System.Threading;
#endregion

namespace GarviNix.Utility
{
    /// <summary>
    /// This class have the utility methods specific to Dedupe feature. 
    /// it is singleton class "UtilDedup.Instance"
    /// </summary>
    public class UtilDedup
    {
        #region ENUM DECLARATION
        public enum DedupUserInfo
        {
            FullDedupUser = 0,
            NonDedupUser,
            PartialDedupUser,
            UnknownUser
        }

        private enum UserType
        {
            DedupUser = 0,
            NonDedupUser
        }
        #endregion

        #region GLOBAL VARIABLE
        /// <summary>
        /// KEY = USERNAME
        /// VALUE = TRUE, IF DEDUP SERVER
        /// </summary>
        private Dictionary<string, bool> usersInfo;
        private static object _lockObject = new object();
        private static UtilDedup instance;

        /// <summary>
        /// Set from outside; nothing in this class reads or writes it.
        /// </summary>
        public bool IsDedupServer { get; set; }

        /// <summary>Whether the signed-in account's storage is its cloud drive (set by the client).</summary>
        public bool IsCloudDrive { get; set; }
        
        /// <summary>
        /// AutoResetEvent releases one waiter per Set and then resets, so each wait consumes one
        /// signal.
        /// </summary>
        public readonly AutoResetEvent ChecksumTableCreatedSignal;

        /// <summary>
        /// Defaults to true until a profile explicitly says "0".
        /// </summary>
        private bool isEnumFromDB = true;
        public bool IsEnumFromDB
        {
            get { return isEnumFromDB; }
        }

        bool isDedupUser;
        public bool IsDedupUser
        {
            get { return isDedupUser; }
        }
        private string IBCOMMON;
        private string IBWINIDRIVEINI;
        private string IBWINSERVERINI;
        private string ELMERAIDRIVE;

        private Util objUtil;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Constructor
        /// </summary>
        private UtilDedup()
        {
            objUtil = new Util(Util.GetLocalPath(), Application.ExecutablePath);

            IBCOMMON = AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            IBWINSERVERINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");

            //Update Server Info to global variable
            UpdateUsersInfo();

            //Set when CHECKSUMTABLE & ENUMERATETABLE is created
            ChecksumTableCreatedSignal = new AutoResetEvent(false);
            // Subscribe only after UpdateUsersInfo has filled usersInfo, so a handler call never
            // sees the map unset.
            TCPIP.Instance.MessageReceived += Instance_MessageReceived;
        }
        #endregion

        #region SINGLETON
        /// <summary>
        /// Single instance of UtilDedup
        /// </summary>
        public static UtilDedup Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (_lockObject)
                    {
                        if (instance == null)
                        {
                            // The constructor runs while this thread holds _lockObject, and
                            // SetServerTypeForAllUsers takes the same lock again. Monitor locks
                            // are re-entrant on one thread, so this does not deadlock.
                            instance = new UtilDedup();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region EVENT METHOD
        void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                if (message.Type == MessageType.Command && message is LoginCommand)
                {
                    LoginCommand command = message as LoginCommand;
                    // Refresh only when the login switches to a different user, compared ignoring
                    // case. A null PreviousUser or Contents throws here, and the catch below logs
                    // it.
                    if (command.PreviousUser.ToLowerInvariant() != command.Contents.ToLowerInvariant())
                    {
                        UpdateUsersInfo();
                    }
                }
                else if (message.Type == MessageType.Command && message is UpdateUsersInfoCommand)
                {
                    UpdateUsersInfo();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a bad message does not escape the
                // message-received handler.
                objUtil.Write_Trace(ex.ToString());
            }
        }
        #endregion

        #region UTILITY METHODS
        /// <summary>
        /// This method updates Dedup/NonDedup user information in memory
        /// </summary>
        public void UpdateUsersInfo()
        {
            //Check whether each user is on a Dedup/NonDedup server
            SetServerTypeForAllUsers();

            //check whether it is Dedup/NonDedup user
            SetUserType();
        }

        /// <summary>
        /// This method gives which user is Dedup & which one is NonDedup
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public bool IsDedupServerUser(string username)
        {
            // Null or empty names return false and are not cached.
            if (string.IsNullOrEmpty(username))
            {
                return false;
            }

            // A cached answer avoids re-reading the profile file. Lookups ignore case because of
            // the map's comparer.
            lock (_lockObject)
            {
                if (usersInfo.ContainsKey(username))
                {
                    return usersInfo[username];
                }

                string value = string.Empty;
                objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + username + "\\",
                                IBWINSERVERINI,
                                ELMERAIDRIVE,
                                "IsDedupServer", ref value);

                // Any value other than "1", including empty or missing, is cached as non-dedup. Later
                // calls for this name return the cached result until the next UpdateUsersInfo rebuilds
                // the map.
                if (value == "1")
                {
                    //1-->DEDUP USER
                    usersInfo.Add(username, true);
                }
                else
                {
                    //0-->NONDEDUP USER
                    usersInfo.Add(username, false);
                }
                return usersInfo[username];
            }
        }

        /// <summary>
        /// True when the user's profile marks the account as on a dedup server.
        /// </summary>
        public bool IsDedupChecked(string username)
        {
            return IsDedupServerUser(username);
        }

        /// <summary>
        /// This method give, the profile of particular user is Dedup or nonDedup
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public bool IsDedupServerEnabledUser(string username)
        {
            return false;
        }

        /// <summary>
        /// This method check whether the users are Dedup user or Non DedupUser & sets to Memory
        /// </summary>
        private void SetServerTypeForAllUsers()
        {
            try
            {
                lock (_lockObject)
                {
                    // The map is rebuilt from scratch on every refresh and compares names ignoring
                    // case. Two profile users whose names differ only by case make Add throw; the
                    // catch below then logs it and keeps only the entries added so far.
                    usersInfo = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
                    Dictionary<string, string> profileUsers = objUtil.GetLoggedInProfileUsers();
                    string value = string.Empty;
                    foreach (KeyValuePair<string, string> user in profileUsers)
                    {
                        objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + user.Value + "\\",
                                                    IBWINSERVERINI,
                                                    ELMERAIDRIVE,
                                                    "IsDedupServer",
                                                    ref value);

                        if (value == "1")
                        {
                            //1-->DEDUP USER
                            usersInfo.Add(user.Value, true);
                        }
                        else
                        {
                            //0-->NONDEDUP USER
                            usersInfo.Add(user.Value, false);
                        }
                        // Reset before the next user so that each read starts from an empty value.
                        // Only an explicit "1" marks a user as dedup.
                        value = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in SetServerTypeForAllUsers() : " + ex);
            }
        }

        /// <summary>
        /// Method to read the value of "IsEnumerateFromDB" flag from UserProfile 
        /// which map to the login user
        /// </summary>
        /// <param name="sUserName"></param>
        public bool GetEnumerationType(string sUserName)
        {
            // A separate Util instance is used here rather than objUtil.
            Util objUtil1 = new Util(Util.GetLocalPath(), Application.ExecutablePath);
            string sTemp = string.Empty;
            objUtil1.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE,
                            "IsEnumerateFromDB", ref sTemp);
            // Only "0" or "1" change the flag. An empty or other value keeps whatever an earlier
            // call set, so the result can depend on the previous user read.
            if (!string.IsNullOrEmpty(sTemp))
            {
                if (sTemp == "0")
                {
                    isEnumFromDB = false;
                }
                else if (sTemp == "1")
                {
                    isEnumFromDB = true;
                }
            }
            return isEnumFromDB;
        }

        /// <summary>
        /// Method responsible for setting UserType to Dedup/NonDedup 
        /// on basis of flag present in the user profile files
        /// </summary>
        private void SetUserType()
        {
            Util objUtil1 = new Util(Util.GetLocalPath(), Application.ExecutablePath);

            string username = string.Empty;
            // The current user name comes from the common settings file; its per-user folder path
            // is built from it below.
            objUtil1.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\",
                                    IBWINIDRIVEINI,
                                    ELMERAIDRIVE, "UserName", ref username);

            string profileExistsIBWIN = string.Empty;
            objUtil1.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + username + "\\",
                                    IBWINSERVERINI,
                                    ELMERAIDRIVE,
                                    "IsDedupUser", ref profileExistsIBWIN);

            //If the flag does not exist, write it to the user profile
            if (string.IsNullOrEmpty(profileExistsIBWIN))
            {
                profileExistsIBWIN = "1";
                objUtil1.WriteUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + username + "\\",
                                    IBWINSERVERINI,
                                    ELMERAIDRIVE,
                                    "IsDedupUser", "1");
            }

            // isDedupUser changes only for "0" or "1"; any other value leaves the previous state.
            if (profileExistsIBWIN == "0")
            {
                isDedupUser = false;
            }
            else if (profileExistsIBWIN == "1")
            {
                isDedupUser = true;
            }
        }
        #endregion
    }
}
