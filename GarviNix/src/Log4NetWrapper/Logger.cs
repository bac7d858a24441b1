/*
 * Provides one shared log4net logger for the application. On first access to Instance, the private
 * constructor reads two resource strings and runs SetConfiguration. That copies log4net.config
 * from the executable folder into the app-data IBCOMMON folder, rewrites its trace path, hands the
 * copy to log4net and then fetches the logger. WriteLog logs at Info level, and any setup or
 * logging failure is appended to a fallback text file instead of being thrown.
 */
using GarviNix.Utility;
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using log4net;
using log4net.Config;
using GarviNix.AppResource;
using System.Windows.Forms;
using System.Globalization;


namespace GarviNix.Log4NetWrapper
{
    public class Logger
    {
        private static readonly object _lockObject = new object();
        private Util objUtil = null;
        ILog Log { get; set; }

        private string IBCOMMON = string.Empty;
        private string TRACE = string.Empty;

        private static Logger _instance;
        /// <summary>
        /// TO GET THE INSTANCE 
        /// </summary>
        public static Logger Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        // The second null check inside the lock stops two threads that both saw
                        // null from each building a Logger.
                        if (_instance == null)
                            _instance = new Logger();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// DEFAULT CONSTRUCTOR
        /// </summary>
        private Logger()
        {   
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            TRACE = ResourceDictionary.Resources.GetResource("TraceFileName");
            objUtil = new Util(Util.GetLocalPath(), Application.StartupPath);
            // This must run last, because SetConfiguration reads IBCOMMON, TRACE and objUtil,
            // which are set just above.
            SetConfiguration();
        }

        /// <summary>
        /// TO SET LOCAL config
        /// </summary>
        private void SetConfiguration()
        {
            try
            {
                string log4netConfigFileFromExePath = Path.Combine(objUtil.EXEPATH, "log4net.config");
                string log4netConfigFilePath = Path.Combine(objUtil.APPDATA_PATH, IBCOMMON, "log4net.config");
                // File.Copy without an overwrite flag throws if the target exists, so any previous
                // copy is deleted first.
                if (File.Exists(log4netConfigFilePath))
                {
                    File.Delete(log4netConfigFilePath);
                }
                File.Copy(log4netConfigFileFromExePath, log4netConfigFilePath);
                // The trace path is rewritten before log4net reads the file, so the appender
                // starts with the app-data path.
                this.UpdateTraceFilePath(log4netConfigFilePath);
                XmlConfigurator.ConfigureAndWatch(new FileInfo(log4netConfigFilePath));
                Type type = typeof(Logger);
                // If any earlier step throws, Log stays null and every later WriteLog call ends up
                // in the fallback file.
                Log = LogManager.GetLogger(type);
            }
            catch(Exception e)
            {
                WriteLog4NetWrapperErrors("Error in SetConfiguration() " +  e);
            }
        }
        private void UpdateTraceFilePath(string log4netConfigPath)
        {
            try
            {
                XmlDocument xmlLogDoc = new XmlDocument();
                xmlLogDoc.XmlResolver = null;
                xmlLogDoc.Load(log4netConfigPath);
                // ChildNodes[1] is the second top-level node; if no log4net element is found under
                // it, the null dereference is caught below.
                XmlElement manifestNode = xmlLogDoc.ChildNodes[1].SelectSingleNode("log4net") as XmlElement;
                string tracefilePath = Path.Combine(objUtil.APPDATA_PATH, IBCOMMON, TRACE);
                // This sets the first attribute of the file element under the first child of
                // log4net, with backslashes doubled, so C:\Data becomes C:\\Data.
                manifestNode.ChildNodes[0].SelectSingleNode("file").Attributes[0].Value = tracefilePath.Replace("\\", "\\\\");
                xmlLogDoc.Save(log4netConfigPath); 
            }
            catch (Exception e)
            {
                WriteLog4NetWrapperErrors("Error in UpdateTraceFilePath() " +  e);
            }
        }

        private void WriteLog4NetWrapperErrors(string msg)
        {
            try
            {
                string path = Path.Combine(objUtil.APPDATA_PATH, IBCOMMON, "Log4Net.TraceFile.txt");
                string error = "[" + DateTime.Now.ToString("MM/dd/yyyy H:mm:ss",CultureInfo.InvariantCulture) + "] ERROR : " + msg;
                File.AppendAllText(path, error);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// TO WRITE THE LOG
        /// </summary>
        /// <param name="Msg"></param>
        public void WriteLog(string msg)
        {
            try
            {
                // This throws NullReferenceException when setup failed and Log was never assigned;
                // the catch diverts it to the fallback file.
                this.Log.Info(msg);
            }
            catch(Exception e)
            {
                WriteLog4NetWrapperErrors(e.ToString());
            }
        }
    }
}
