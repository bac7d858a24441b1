/*
 * Queries WMI for operating system and domain facts, either on a remote machine with supplied
 * credentials or on the local one. getOSInfo first tries to connect with Kerberos and then with
 * NTLM, and reads the first usable searcher into a short OS label. The other methods query the
 * local machine only. They swallow WMI errors and return a fixed fallback instead.
 */
using System;
using System.Management;
using System.Text.RegularExpressions;

namespace AgentDynamicSetup
{
    class OSInformation
    {
        public static string getOSInfo(string hostname, string domain, string user, string pass, string ipAddress)
        {
            ManagementObjectSearcher moSearcher = null;

            //First try by using the domain explicitly, then using NTLM domain
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    ConnectionOptions co = new ConnectionOptions();
                    // For localhost the options stay at their defaults, so the query runs as the
                    // current user and the supplied credentials are ignored.
                    if (!RemoteInstallHandler.IsLocalhost(ipAddress))
                    {
                        if (String.IsNullOrEmpty(domain))
                            co.Username = hostname + "\\" + user;
                        else
                        {
                            co.Username = user;
                            co.Authority = (i == 0) ? "kerberos:" + domain + "\\" + hostname : "NTLMdomain:" + domain;
                        }
                        co.Password = pass;
                        co.Timeout = new TimeSpan(0, 0, 20);
                        co.Impersonation = ImpersonationLevel.Impersonate;
                        co.Authentication = AuthenticationLevel.PacketPrivacy;
                        co.EnablePrivileges = true;
                    }

                    ManagementScope scope = new ManagementScope(new ManagementPath("\\\\" + ipAddress + "\\root\\cimv2:Win32_Process"), co);
                    scope.Connect();

                    moSearcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT * FROM  Win32_OperatingSystem"));
                }
                catch
                {
                    // A failed connect moves on to the next attempt. If both attempts fail,
                    // moSearcher stays null, and the failure surfaces as the generic exception
                    // below.
                    continue;
                }

                //If not successful, then it will throw an exception on moSearcher.Get
                break;
            }

            string retVal = "";
            try
            {
                foreach (var o in moSearcher.Get())
                {
                    var mo = (ManagementObject)o;
                    retVal = mo.GetPropertyValue("Caption").ToString();
                    if (retVal != null)
                    {
                        // Drops every character that is not a letter, digit or space, then removes
                        // the vendor words. For example, "Microsoft Windows 7 Professional"
                        // becomes "7 Professional".
                        retVal = Regex.Replace(retVal.ToString(), "[^A-Za-z0-9 ]", "").Replace("MicrosoftR", "").Replace("WindowsR", "").Replace("Microsoft", "").Replace("Windows", "").Trim();
                        object objServicePack = null;
                        try
                        {
                            objServicePack = mo.GetPropertyValue("ServicePackMajorVersion");
                            // A service pack of 0 adds nothing. A value of 1 turns "7
                            // Professional" into "7 Professional SP1".
                            if (objServicePack != null)
                                if (objServicePack.ToString() != "0")
                                    retVal += " SP" + objServicePack.ToString();
                        }
                        catch (Exception) { }
                        object objArch = null;
                        try
                        {
                            objArch = mo.GetPropertyValue("OSArchitecture");
                            if (objArch != null)
                            {
                                string arch = objArch.ToString();
                                // Any architecture string containing "64" gives " 64-bit", and
                                // anything else gives " 32-bit". The result is then something like
                                // "7 Professional SP1 64-bit".
                                retVal += (arch.Contains("64")) ? " 64-bit" : " 32-bit";
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
            catch (Exception)
            {
                // Every failure in the query or the loop, including the null searcher, reaches the
                // caller as this single message.
                throw new Exception("Failed to get system information from the remote computer");
            }
            return retVal;
        }

        public static bool IsDomainController()
        {
            string str = "";
            ManagementClass os = new ManagementClass("Win32_OperatingSystem");
            foreach (ManagementObject queryObj in os.GetInstances())
            {
                try
                {
                    str = queryObj["ProductType"].ToString();
                    // The first instance that reads without error decides the result, and only
                    // ProductType 2 counts as a domain controller.
                    if (str == "2")
                        return true; /* 2 = domain controller, 3 = server */
                    else
                        return false;
                }
                catch { }
            }
            return false;
        }

        public static bool IsPartOfDomain(out string domainName)
        {
            try
            {
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("root\\CIMV2", "select PartOfDomain,Domain FROM Win32_ComputerSystem");
                foreach (ManagementObject mo in moSearcher.Get())
                {
                    // Returns the domain of the first instance flagged PartOfDomain. Any WMI error
                    // falls through to null and false.
                    if (Convert.ToBoolean(mo["PartOfDomain"]))
                    {
                        domainName = mo["Domain"].ToString();
                        return true;
                    }
                }
            }
            catch { }
            domainName = null;
            return false;
        }

        public static string GetWorkgroupName()
        {
            try
            {
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT Workgroup FROM Win32_ComputerSystem");
                foreach (ManagementObject mo in moSearcher.Get())
                {
                    PropertyData domain = mo.Properties["Workgroup"];
                    // Only the first instance is read. If Workgroup has no value, ToString throws
                    // inside the try, and the fixed "WORKGROUP" name is returned instead.
                    return domain.Value.ToString();
                }
            }
            catch { }
            return "WORKGROUP";
        }
    }
}
