/*
 * Starts the tray application and reads its progress messages. Main sets up WinForms, resources,
 * an unhandled-exception handler and the profile's pipe client. It then takes a named mutex per
 * profile so that a second copy in the same profile exits, checks the single-profile rule and runs
 * a Preferences form, passing it the first argument and the mutex. Parser fills an
 * AttributeDetails from one self-closing tag string by plain text search for name="value" pairs,
 * without an XML library. WindowWrapper lets a bare window handle serve where WinForms asks for an
 * IWin32Window.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Sync;
using GarviNix.TCP;
using GarviNix.Utility;
using UserControls;
using BackupTray.Properties;
using System.Web;
using System.Net.Sockets;
using UserControls.Utility;



namespace BackupTray
{
    public partial class Preferences : System.Windows.Forms.Form
    {
        /// <summary>
        /// Static, so every Preferences instance shares it; it starts as true.
        /// </summary>
        private static bool m_MainUILoadComplete = true;
        /// <summary>
        /// Static text shared by every Preferences instance; it starts empty, not null.
        /// </summary>
        public static string strData = "";

        #region Remote Requirements

        /// <summary>
        /// Sequential layout keeps the fields in declared order, matching the Win32 COPYDATASTRUCT
        /// sent with WM_COPYDATA: dwData is a value chosen by the sender, and cbData is the byte
        /// count of the block at lpData.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        public delegate void DataReceiveHandler(GarviNix.TCP.ProgressResponse response);
        #endregion

        private delegate void RemoteLoadDelegate(GarviNix.TCP.TCPCommand command);
        private delegate int Win32WndProc(int hWnd, int msg, IntPtr Wparam, IntPtr lparam);
        private delegate void delegateAddcmbItems();
    }

    /// <summary>
    /// Holds the raw attribute text of one message. Every field starts as an empty string, so an
    /// unset attribute reads as "" and never as null. XMLParser writes only some fields, and the
    /// rest keep whatever value they already had.
    /// </summary>
    public class AttributeDetails
    {
        public AttributeDetails()
        {
        }
        public string fName = string.Empty; ///File name. Attribute - fname
        public string fSize = string.Empty; ///File Size. Attribute -size
        public string frestype = string.Empty; //Restore Type
        public string fMod_Time = string.Empty; ///File Modified Time
        public string fVersion = string.Empty; ///File Version in drive.Attribute -file_ver
        public string fRefId = string.Empty; ///Reference Id
        public string fType = string.Empty; //Task Type. Attibute- type
        public string fCumSize = string.Empty;//Cummulative File Size
        public string fTottrfrate = string.Empty;//Total Transfor file Rate 
        public string fTrfrate = string.Empty;//Transfer file rate
        public string fTotpercentage = string.Empty;//Total Percentage
        public string fTotelapse = string.Empty;//Total Elapsedp Time
        public string fTotleft = string.Empty;//Total Time Left
        public string fBkupstart = string.Empty;//Backup Start
        public string fDesc = string.Empty;//Description
        public string fCount = string.Empty;//Count
        public string fTotalQuota = string.Empty;// Total Quota
        public string fUsedQuota = string.Empty;// Used Quota
        public string fQuatoError = string.Empty;// Quota Error
        public string fUserName = string.Empty;// UserName
    }

    public class Parser
    {
        /// <summary>
        /// Returns true only for non-empty input that starts with "&lt;" and ends with "/&gt;". A
        /// non-empty desc attribute reads only username, and otherwise the progress attributes are
        /// read. Fields are overwritten, with "" when an attribute is absent. Null input passes the
        /// != "" test, then StartsWith throws, which is caught, so the result is false. For
        /// example, &lt;p desc="x" username="u"/&gt; sets fDesc to "x" and fUserName to "u" and
        /// returns true.
        /// </summary>
        public Boolean XMLParser(string strData, ref AttributeDetails fAttributes)
        {
            try
            {
                if (strData != "")
                {
                    if ((strData.StartsWith("<") && strData.EndsWith("/>")))
                    {
                        // desc is read first because its value picks which group of attributes is
                        // read.
                        fAttributes.fDesc = GetAttributeValue("desc=\"", strData);
                        if (fAttributes.fDesc == "")
                        {
                            fAttributes.fName = GetAttributeValue("fname=\"", strData);
                            fAttributes.fSize = GetAttributeValue("size=\"", strData);
                            fAttributes.fVersion = GetAttributeValue("file_ver=\"", strData);
                            fAttributes.fCumSize = GetAttributeValue("cumsize=\"", strData);
                            fAttributes.fTotelapse = GetAttributeValue("telapse=\"", strData);
                            fAttributes.fTotleft = GetAttributeValue("tleft=\"", strData);
                            fAttributes.fTotpercentage = GetAttributeValue("totpers=\"", strData);
                            fAttributes.fTottrfrate = GetAttributeValue("totrfsize=\"", strData);
                            fAttributes.fTrfrate = GetAttributeValue("trfrate=\"", strData);
                            fAttributes.fBkupstart = GetAttributeValue("bckstart=\"", strData);
                            fAttributes.fType = GetAttributeValue("type=\"", strData);
                            fAttributes.fUserName = GetAttributeValue("username=\"", strData);
                        }
                        else
                        {
                            fAttributes.fUserName = GetAttributeValue("username=\"", strData);
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Looks for the first occurrence of the name text, which includes the opening quote, and
        /// takes the value up to the next quote. For "size=\"" in &lt;f size="120"/&gt;, the name
        /// is found at index 3, the value starts at 3+6=9, the closing quote is at 12, and
        /// Substring(9, 3) gives "120".
        /// </summary>
        public string GetAttributeValue(string strAttribName, string sTemp_str)
        {
            int iStartVerIndex = 0;
            int iEndVerIndex = 0;
            try
            {
                iStartVerIndex = sTemp_str.IndexOf(strAttribName);
                if (iStartVerIndex >= 0)
                {
                    iStartVerIndex += strAttribName.Length;
                    iEndVerIndex = sTemp_str.IndexOf("\"", iStartVerIndex);
                    // A result of -1 means there is no closing quote, and a difference of zero
                    // means an empty value. Both give "".
                    if (iEndVerIndex > 0 && iEndVerIndex - iStartVerIndex > 0)
                    {
                        // Only file names are decoded. "&amp;" is replaced after the other quote
                        // and apostrophe forms, so "&amp;quot;" turns into "&quot;" rather than a
                        // quote.
                        if (strAttribName == "fname=\"")
                        {
                            // The value stops at the first raw quote, so a quote can appear in a
                            // file name only in its encoded form.
                            return sTemp_str.Substring(iStartVerIndex, iEndVerIndex - iStartVerIndex).Replace("\"/>", "").Replace("&apos;", "'").Replace("&quot;", "\"").Replace("&amp;", "&").Replace("&gt;", ">").Replace("&lt;", "<");
                        }
                        else
                        {
                            return sTemp_str.Substring(iStartVerIndex, iEndVerIndex - iStartVerIndex);
                        }
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                // A null string or a null name throws inside IndexOf, and this returns an empty
                // value.
                return "";
            }
        }
    }

    /// <summary>
    /// Only stores the handle, with no check that it is valid. The wrapper neither owns nor closes
    /// the window.
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        /// <summary>
        /// Constructor. Pass in the handle to an unmanaged window.
        /// </summary>
        /// <param name="handle">The Win32 HWND which this object should wrap.</param>
        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }
        /// <summary>
        /// Returns the hWnd passed into the constructor
        /// </summary>

        public IntPtr Handle
        {
            get { return _hwnd; }
        }
        private IntPtr _hwnd;
    }

    static class Program
    {
        /// <summary>
        /// Set in Main and handed to Preferences. The using block in Main disposes it once
        /// Application.Run returns.
        /// </summary>
        public static Mutex mutex;

        // For App Lock
        static string appGuid = @"80E7DE1D-E8EE-4491-8457-41E27EFB9CFD";

        /// <summary>
        /// Used both to load resources and as part of the mutex name, after the GUID and before the
        /// profile name.
        /// </summary>
        public static int appId = 1;
        /// <summary>
        /// Replaced at startup by the system font name. A blank result makes Main exit before any
        /// window is shown.
        /// </summary>
        public static string strFontName = "Arial";
        public static bool bLoadResource = false;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // Both calls must come before any window is created, and
                // SetCompatibleTextRenderingDefault throws if one already exists.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                //Load resource fie
                GarviNix.AppResource.ResourceDictionary.Resources.LoadResources(appId);
                //Add event handler for unhandled exceptions
                AppDomain currdomain = AppDomain.CurrentDomain;
                // Main catches everything thrown on its own path, so this handler reports only
                // exceptions that escape elsewhere, for example on other threads.
                currdomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);


                strFontName = GarviNix.Utility.Util.GetSysFont();
                GarviNix.Utility.Util.SetCurrentProfileUser(GarviNix.Utility.Util.GetCurrentProfilename());
                // The profile user and the pipe client are set up before the font check, so they
                // are set up even when Main then exits.
                GarviNix.NamedPipes.FileWriterPipeClient.Instance.Initialize(GarviNix.Utility.Util.GetCurrentProfilename());
                
                // Exits silently, with no message, when no system font name comes back.
                if (strFontName.Trim() == "")
                {
                    return;
                }

                string argument = "";
                if (args.Length > 0)
                {
                    // Only the trimmed first argument is a mode. "mininstall" (any case) skips the
                    // profile check, and "min" (exact case) hides the single-profile message.
                    argument = args[0].Trim();

                }
                //Established handles  for  tray for multiple instance..
                try
                {
                    // The Global\ prefix makes the name visible across sessions on Windows, and
                    // the profile name at the end gives each profile its own lock.
                    using (mutex = new Mutex(false, @"Global\" + appGuid + appId + GarviNix.Utility.Util.GetCurrentProfilename()))
                    {
                        // WaitOne(0) tests without waiting: if another copy in this profile owns
                        // the mutex, this copy exits at once. Disposing the mutex on leaving the
                        // using block releases it only if this copy got it. Mono keeps a named
                        // mutex to its own process: there the other copy is found by its process.
                        if (!mutex.WaitOne(0, false) || (Environment.OSVersion.Platform != PlatformID.Win32NT
                            && GarviNix.Utility.Util.IsExeRunning(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("StrTrayExeName"), GarviNix.Utility.Util.GetCurrentProfilename())))
                        {
                            return;
                        }
                        System.GC.Collect();
                        #region "Restrict Single Profile"

                        try
                        {
                            string strCurrLoggedOnUser = string.Empty;
                            if (argument.ToLowerInvariant() != "mininstall")
                            {
                                // The check returns false when this copy must not run. Any
                                // exception it throws is swallowed and startup continues.
                                bool isTrue = GarviNix.Utility.Util.CheckProfileAndStartTrayExe(ref strCurrLoggedOnUser);
                                if (isTrue == false)
                                {
                                    // The message appears only when another logged-on user name
                                    // came back and the copy was not started with "min". Either
                                    // way this copy exits.
                                    if (!string.IsNullOrEmpty(strCurrLoggedOnUser) && argument != "min")
                                    {
                                        // The localized text is filled with the product resource
                                        // three times and the other user's name once.
                                        MessageBoxForm.Show(GarviNix.Utility.Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_SINGLE_PROFILE"),
                                            GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"),
                                            strCurrLoggedOnUser,
                                            GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"),
                                            GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE")));
                                    }
                                    return;
                                }
                            }
                        }
                        catch
                        {
                        }
                        #endregion

                        Preferences objPref = new Preferences(argument, mutex);
                        // The third argument true makes the comparison ignore case, so "Remote"
                        // and "REMOTE" also set LaunchedFromRemote.
                        if (args.Length > 1 && string.Compare(args[1].Trim(), "remote", true) == 0)
                        {
                            objPref.LaunchedFromRemote = true;
                        }
                        else
                        {
                            objPref.LaunchedFromRemote = false;
                        }
                        // Blocks until the form closes. Only then does the using block end, so the
                        // mutex is held for the whole time the form runs.
                        Application.Run(objPref);
                    }
                }
                catch (Exception)
                {
                }
            }
            catch
            {
            }
        }

        #region Function to check and display message
        /// <summary>
        /// Runs two checks in order. If the tray process belongs to another profile, it shows
        /// MSG_ANOTHER_USER_INSTANCE with that user name and stops. Otherwise, if the tray process
        /// is running, it shows MSG_ANOTHER_INSTANCE. If the owner lookup throws, the name stays
        /// empty and only the second check applies.
        /// </summary>
        public static void CheckAndDisplayMessage()
        {
            string strUserName = string.Empty;
            string strTrayExe = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("StrTrayExeName");
            try
            {
                strUserName = GarviNix.Utility.Util.GetProcessOwner(strTrayExe);
            }
            catch
            {
            }

            if (!string.IsNullOrEmpty(strUserName.Trim()) && !GarviNix.Utility.Util.GetCurrentProfilename().Equals(strUserName))
            {
                MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_ANOTHER_USER_INSTANCE"), strUserName), MessageBoxFormButtons.OK);
                return;
            }

            if (GarviNix.Utility.Util.IsExeRunning(strTrayExe, false))
            {
                // "Backup and Restore" application is already running. You may find it in the System Tray or with other running applications in the Task Manager.
                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ANOTHER_INSTANCE"), UserControls.MessageBoxFormButtons.OK);
            }
        }
        #endregion

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ToString includes the exception type, its message and its stack trace.
            MessageBox.Show(e.ExceptionObject.ToString());
        }
    }
}
