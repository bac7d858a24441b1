/*
 * Holds the outcome of a login attempt as three settable values: whether it succeeded, a PvtKey
 * string that starts empty, and whether a retry is required.
 */
using GarviNix.AppResource;
using GarviNix.MFTEnumeration;
using GarviNix.Scheduler;
using GarviNix.TCP;
using GarviNix.Utility;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;

namespace GarviNix.Login
{
    public class LoginResult
    {
        public bool IsLoginSuccess { get; set; }
        public string PvtKey { get; set; } = string.Empty;
        public bool IsRetryRequired { get; set; }
    }
}
