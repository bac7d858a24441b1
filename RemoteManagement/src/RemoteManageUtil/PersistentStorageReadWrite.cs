using System;
using GarviNix.Connect;
using GarviNix.Utility;
using Newtonsoft.Json;

namespace RemoteManagement.RemoteManageUtil
{
    /// <summary>
    /// Values the polling channels keep on the remote-management server under a key (a channel's
    /// user, machine, profile and name): read with "pread", written with "pwrite". Values go as
    /// text; anything else is written as its JSON.
    /// </summary>
    public class PersistentStorageReadWrite
    {
        private const string READ = "pread";
        private const string WRITE = "pwrite";

        private static readonly PersistentStorageReadWrite instance = new PersistentStorageReadWrite();

        public static PersistentStorageReadWrite Instance
        {
            get { return instance; }
        }

        private PersistentStorageReadWrite()
        {
        }

        /// <summary>
        /// The stored value, or "" when there is none or the server cannot be reached.
        /// </summary>
        public string Read(string serverIP, string portNo, string key, string token)
        {
            string reply = Call(serverIP, portNo, READ, "key=" + Util.EncryptContent(key), token);
            return Util.DecryptContent(Util.GetJsonAttribValue(WebManageConstants.CONTENT, reply));
        }

        public bool Write(string serverIP, string portNo, string key, object data, string token)
        {
            string value = data as string ?? (data == null ? string.Empty : JsonConvert.SerializeObject(data));
            string reply = Call(serverIP, portNo, WRITE, "key=" + Util.EncryptContent(key) + "&" + WebManageConstants.CONTENT + "=" + Util.EncryptContent(value), token);
            return Util.GetJsonAttribValue(WebManageConstants.TYPE, reply) == WebManageConstants.OK;
        }

        private string Call(string serverIP, string portNo, string command, string parameters, string token)
        {
            string reply = string.Empty;
            try
            {
                HttpConnect httpcall = new HttpConnect(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory);
                string page = RemoteUtil.RunOldAPI ? "/" + command + "?" : "/" + WebManageConstants.ENTRYPOINT + "?" + WebManageConstants.API_ID + "=" + RemoteUtil.GetAPICommand(command) + "&";
                httpcall.HttpWebManagePost(serverIP + ":" + portNo, page, parameters + "&" + WebManageConstants.ST + "=" + token, false, "POST", ref reply);
            }
            catch (Exception ex)
            {
                RemoteLog.Write_Trace("PersistentStorageReadWrite " + command + ": " + ex.Message);
            }
            return reply;
        }
    }
}
