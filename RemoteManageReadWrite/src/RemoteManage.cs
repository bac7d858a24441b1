using System;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;

namespace RemoteManageReadWrite
{
    /// <summary>
    /// The remote-management helper of a signed-in profile (WEBEXE), which the tray and the client
    /// start with the application id: it records this profile with its account for the service
    /// and asks the service to run the remote management of that account here.
    /// </summary>
    public static class RemoteManage
    {
        public static void Launch(string[] args)
        {
            int appId;
            if (args != null && args.Length > 0 && int.TryParse(args[0], out appId))
            {
                ResourceDictionary.Resources.LoadResources(appId);
            }
            string appPath = Util.GetLocalPath();
            Util util = new Util(appPath, AppDomain.CurrentDomain.BaseDirectory);
            string userName = string.Empty;
            util.ReadUserProfile(appPath + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\", ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI"), ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), "UserName", ref userName);
            if (string.IsNullOrEmpty(userName))
            {
                util.Write_Trace("RemoteManage: no account signed in");
                return;
            }
            util.WriteProfileNames();
            // As the client after a sign-in: "0", remote management on.
            TCPClientWrapper.Instance.SendMessage(new RemoteManageStatusCommand(userName, "0"));
        }
    }
}
