namespace RemoteManagement.RemoteManageUtil
{
    /// <summary>
    /// Names of the remote-management server's paths, request parameters and reply values. The new
    /// API reaches every command through one entry point (ENTRYPOINT?API_ID=command) and marks a
    /// reply that carries content with DATA; the old API has a path per command (OLDSUB ...) and
    /// marks it with OLDDATA. ConvertToOldAPI switches the values that differ.
    /// </summary>
    public static class WebManageConstants
    {
        // Websocket and REST paths
        public static string EVSNOTIFY_WS = "ws/";
        public static string EVSNOTIFY = "evsnotify/";
        public static string EVSNOTIFY_REST = "evsnotifyrest";
        public static string ENTRYPOINT = "evsapi";
        public static string API_ID = "api";

        /// <summary>
        /// The websocket's client cookie for a Windows computer.
        /// </summary>
        public static string GID_WIN = "win";

        /// <summary>
        /// Key under which the group-name request encrypts the account's credentials.
        /// </summary>
        public static string AES_KEY = "WEBMANAGE_AES_KEY_PLACEHOLDER_32";

        // Commands
        public static string SUB = "sub";
        public static string PUSH = "push";
        public static string CLEAR = "clear";
        public static string CDPUSH = "cdpush";
        public static string OLDSUB = "sub";
        public static string OLDPUSH = "push";
        public static string OLDCLEAR = "clear";
        public static string OLDCDPUSH = "cdpush";

        // Request parameters
        public static string CNAME = "cname";
        public static string SEQ = "seq";
        public static string CONTENT = "content";
        public static string CL = "cl";
        public static string CON = "con";
        public static string ST = "st";
        public static string CHANNEL = "channel";
        public static string PNAME = "pname";
        public static string HNAME = "hname";
        public static string MID = "mid";
        public static string NNAME = "nname";
        public static string ANAME = "aname";
        public static string TYPE = "type";
        public static string AT = "at";
        public static string AS = "as";
        public static string LBS = "lbs";
        public static string LA = "la";
        public static string VER = "ver";

        // Reply types
        public static string DATA = "msg";
        public static string OLDDATA = "data";
        public static string OK = "ok";
        public static string NOOP = "noop";
        public static string RESET = "reset";
        public static string CONTENT_IS_TOO_LONG = "content is too long";
        public static string USER_AUTHENTICATION_FAILED = "user authentication failed";

        public static void ConvertToOldAPI()
        {
            DATA = OLDDATA;
        }
    }
}
