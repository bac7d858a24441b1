using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GarviNix.AppResource;
using GarviNix.Log;
using GarviNix.Utility;
using Newtonsoft.Json.Linq;

namespace BrimeRel.RemoteManage
{
    /// <summary>
    /// The logs of a profile for the console: the summary records the operations leave in
    /// IBCOMMON\&lt;profile&gt;\Session\LOGXML (one XML record each) and their session logs in
    /// IBCOMMON\&lt;profile&gt;\Session\&lt;operation&gt;\. An entry carries the record's fields
    /// (optype, datetime, duration, status, files, logfile, bkpset ...) and mpc, the computer's
    /// name for the account.
    /// </summary>
    class LogviewProcess
    {
        private readonly Util objUtil;
        private readonly string sessionFolder;

        public LogviewProcess(string apppath, string exepath)
        {
            objUtil = new Util(apppath, exepath);
            sessionFolder = apppath + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\";
        }

        private static string Native(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The user's records of the last noofdays days (all with 0), newest first.
        /// </summary>
        private List<Dictionary<string, string>> Records(string username, string profilename, int noofdays)
        {
            List<Dictionary<string, string>> records = new List<Dictionary<string, string>>();
            string folder = Native(sessionFolder + profilename + "\\Session\\LOGXML\\");
            if (!Directory.Exists(folder))
            {
                return records;
            }
            string mpc = objUtil.GetCompName(username);
            foreach (string file in Directory.GetFiles(folder, "*.xml"))
            {
                try
                {
                    Dictionary<string, string> record = XElement.Load(file).Elements().ToDictionary(e => e.Name.LocalName.ToLowerInvariant(), e => e.Value);
                    string owner;
                    if (record.TryGetValue("username", out owner) && !string.IsNullOrEmpty(owner) && !string.Equals(owner, username, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    record["mpc"] = mpc;
                    records.Add(record);
                }
                catch (Exception)
                {
                }
            }
            DateTime since = noofdays > 0 ? DateTime.Now.AddDays(-noofdays) : DateTime.MinValue;
            return records.Select(r => new KeyValuePair<DateTime, Dictionary<string, string>>(When(r), r))
                .Where(r => r.Key >= since)
                .OrderByDescending(r => r.Key)
                .Select(r => r.Value)
                .ToList();
        }

        private static DateTime When(Dictionary<string, string> record)
        {
            string value;
            DateTime when;
            return record.TryGetValue("datetime", out value) && DateTime.TryParseExact(value, LogViewerConstants.LOGDATETIMEFORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out when) ? when : DateTime.MinValue;
        }

        /// <summary>
        /// The records as &lt;item .../&gt; lines.
        /// </summary>
        public string ReadLatestLogs(string username, string profilename, int noofdays)
        {
            return string.Join(Environment.NewLine, Records(username, profilename, noofdays).Select(r => new XElement("item", r.Select(f => new XAttribute(f.Key, f.Value))).ToString(SaveOptions.DisableFormatting)));
        }

        public JArray ReadLatestJsonLogs(string username, string profilename, int noofdays)
        {
            return JArray.FromObject(Records(username, profilename, noofdays));
        }

        /// <summary>
        /// The session log the request names (logfile, and optype for its folder); "" when it is
        /// not there.
        /// </summary>
        public string ReadLogfile(string request, string profilename)
        {
            string logfile = Path.GetFileName(Util.GetAttributeValue("logfile=\"", request));
            string optype = Util.GetAttributeValue("optype=\"", request);
            string folder = Native(sessionFolder + profilename + "\\Session\\");
            if (string.IsNullOrEmpty(logfile) || !Directory.Exists(folder))
            {
                return string.Empty;
            }
            string path = !string.IsNullOrEmpty(optype) && File.Exists(Path.Combine(folder, optype, logfile))
                ? Path.Combine(folder, optype, logfile)
                : Directory.GetFiles(folder, logfile, SearchOption.AllDirectories).FirstOrDefault();
            return path == null ? string.Empty : File.ReadAllText(path);
        }

        /// <summary>
        /// Deletes the record of the session log the request names (logfile) and that log.
        /// </summary>
        public string LogDelete(string profilename, string request)
        {
            string logfile = Path.GetFileName(Util.GetAttributeValue("logfile=\"", request));
            if (string.IsNullOrEmpty(logfile))
            {
                return "failure";
            }
            string folder = Native(sessionFolder + profilename + "\\Session\\");
            bool deleted = false;
            string record = Path.Combine(folder, "LOGXML", Path.GetFileNameWithoutExtension(logfile) + ".xml");
            if (File.Exists(record))
            {
                File.Delete(record);
                deleted = true;
            }
            if (Directory.Exists(folder))
            {
                foreach (string log in Directory.GetFiles(folder, logfile, SearchOption.AllDirectories))
                {
                    File.Delete(log);
                    deleted = true;
                }
            }
            return deleted ? "success" : "failure";
        }
    }
}
