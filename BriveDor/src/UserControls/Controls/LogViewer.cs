using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using GarviNix.AppResource;
using GarviNix.Log;
using GarviNix.Utility;
using UserControls.Utility;

namespace UserControls
{
    /// <summary>
    /// The activity log list: one row per finished operation (operation, date and time, duration,
    /// status, files) from the summary records the programs write to
    /// IBCOMMON\&lt;profile&gt;\Session\LOGXML (Util.WriteToXMLFile), newest first. A row opens its
    /// session log (double-click or View Log) or is deleted with its log (Delete, then
    /// LogItemDeleted).
    /// </summary>
    public class LogViewer : UserControl
    {
        private readonly ListView lvwLogs;
        private readonly ContextMenuStrip mnuLog;
        private readonly ToolStripMenuItem mnuViewLog;
        private readonly ToolStripMenuItem mnuDelete;
        private int loadedDays = 7;

        /// <summary>
        /// Data folder (the one holding IBCOMMON) and program folder, as Util takes them.
        /// </summary>
        public string AppPath { get; set; }
        public string ExePath { get; set; }

        /// <summary>
        /// Account whose operations are listed; empty lists every account's.
        /// </summary>
        public string UserName { get; set; }

        public event EventHandler LogItemDeleted;

        public LogViewer()
        {
            lvwLogs = new ListView();
            mnuLog = new ContextMenuStrip();
            mnuViewLog = new ToolStripMenuItem();
            mnuDelete = new ToolStripMenuItem();
            SuspendLayout();

            mnuViewLog.Name = "mnuViewLog";
            mnuViewLog.Click += (s, e) => OpenSelectedLog();
            mnuDelete.Name = "mnuDelete";
            mnuDelete.Click += (s, e) => DeleteSelectedLog();
            mnuLog.Items.AddRange(new ToolStripItem[] { mnuViewLog, mnuDelete });
            mnuLog.Opening += (s, e) => e.Cancel = lvwLogs.SelectedItems.Count == 0;

            lvwLogs.Dock = DockStyle.Fill;
            lvwLogs.View = View.Details;
            lvwLogs.FullRowSelect = true;
            lvwLogs.MultiSelect = false;
            lvwLogs.HideSelection = false;
            lvwLogs.Name = "lvwLogs";
            lvwLogs.ContextMenuStrip = mnuLog;
            lvwLogs.Columns.Add("OPERATION", string.Empty, 150);
            lvwLogs.Columns.Add("DTTIME", string.Empty, 150);
            lvwLogs.Columns.Add("DURATION", string.Empty, 90);
            lvwLogs.Columns.Add("STATUS", string.Empty, 90);
            lvwLogs.Columns.Add("FILES", string.Empty, 90, HorizontalAlignment.Right, -1);
            lvwLogs.MouseDoubleClick += (s, e) => OpenSelectedLog();

            Controls.Add(lvwLogs);
            Name = "LogViewer";
            Size = new Size(600, 380);
            ResumeLayout(false);
            RerenderWindow();
        }

        /// <summary>
        /// Puts the column and menu texts in the chosen language.
        /// </summary>
        public void RerenderWindow()
        {
            foreach (ColumnHeader column in lvwLogs.Columns)
                column.Text = LocalizationUtility.GetLocalizedMessage(column.Name);
            mnuViewLog.Text = LocalizationUtility.GetLocalizedMessage("VIEWLOG");
            mnuDelete.Text = LocalizationUtility.GetLocalizedMessage("DELETE");
        }

        private string LogXmlFolder
        {
            get { return SessionFolder + "LOGXML" + Path.DirectorySeparatorChar; }
        }

        private string SessionFolder
        {
            get
            {
                string appPath = AppPath ?? string.Empty;
                return Native(appPath + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\" + Util.CurrentUser(appPath) + "\\Session\\");
            }
        }

        private static string Native(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Lists the operations of the last <paramref name="days"/> days.
        /// </summary>
        public void LoadLogs(int days)
        {
            loadedDays = days;
            lvwLogs.BeginUpdate();
            try
            {
                lvwLogs.Items.Clear();
                DateTime from = DateTime.Now.Date.AddDays(-days);
                foreach (KeyValuePair<string, XmlLogRecord> entry in ReadRecords().Where(r => r.Value.Datetime >= from).OrderByDescending(r => r.Value.Datetime))
                {
                    XmlLogRecord record = entry.Value;
                    ListViewItem item = new ListViewItem(OperationText(record.Optype));
                    item.SubItems.Add(record.Datetime.ToString("g", CultureInfo.CurrentCulture));
                    item.SubItems.Add(record.Duration);
                    item.SubItems.Add(StatusText(record.Status));
                    item.SubItems.Add(record.Files.ToString(CultureInfo.CurrentCulture));
                    item.Tag = entry;
                    lvwLogs.Items.Add(item);
                }
            }
            finally
            {
                lvwLogs.EndUpdate();
            }
        }

        /// <summary>
        /// The summary records of this account, by the file that holds each.
        /// </summary>
        private List<KeyValuePair<string, XmlLogRecord>> ReadRecords()
        {
            List<KeyValuePair<string, XmlLogRecord>> records = new List<KeyValuePair<string, XmlLogRecord>>();
            if (!Directory.Exists(LogXmlFolder))
                return records;
            foreach (string file in Directory.GetFiles(LogXmlFolder, "*.xml"))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(file);
                    XmlElement root = doc.DocumentElement;
                    if (root == null || root.Name != LogViewerConstants.XMLNodes.RECORD)
                        continue;
                    string user = Node(root, "username");
                    if (!string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(user) && !string.Equals(user, UserName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    DateTime time;
                    if (!DateTime.TryParseExact(Node(root, LogViewerConstants.XMLNodes.DATETIME), LogViewerConstants.LOGDATETIMEFORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                        continue;
                    int files;
                    int.TryParse(Node(root, LogViewerConstants.XMLNodes.FILES), out files);
                    records.Add(new KeyValuePair<string, XmlLogRecord>(file, new XmlLogRecord
                    {
                        Datetime = time,
                        Files = files,
                        Status = Node(root, LogViewerConstants.XMLNodes.STATUS),
                        Duration = Node(root, LogViewerConstants.XMLNodes.DURATION),
                        Optype = Node(root, LogViewerConstants.XMLNodes.OPERATION),
                        Logfile = Node(root, LogViewerConstants.XMLNodes.LOGFILEPATH)
                    }));
                }
                catch (XmlException)
                {
                }
                catch (IOException)
                {
                }
            }
            return records;
        }

        private static string Node(XmlElement root, string name)
        {
            XmlNode node = root[name];
            return node == null ? string.Empty : node.InnerText.Trim();
        }

        private static string OperationText(string opType)
        {
            if (string.IsNullOrEmpty(opType))
                return LocalizationUtility.GetLocalizedMessage("MSG_LOG_OPTYPE_OTHERS");
            return char.ToUpper(opType[0], CultureInfo.CurrentCulture) + opType.Substring(1);
        }

        /// <summary>
        /// 1 is success, 0 failure, 2 an operation the user cancelled (the codes the engine
        /// writes).
        /// </summary>
        private static string StatusText(string status)
        {
            switch (status)
            {
                case "1": return LocalizationUtility.GetLocalizedMessage("MSG_LOG_STATUS_SUCCESS");
                case "0": return LocalizationUtility.GetLocalizedMessage("MSG_LOG_STATUS_FAILURE");
                case "2": return LocalizationUtility.GetLocalizedMessage("MSG_LOG_STATUS_CANCELLED");
                default: return LocalizationUtility.GetLocalizedMessage("MSG_LOG_STATUS_UNKNOWN");
            }
        }

        private KeyValuePair<string, XmlLogRecord>? SelectedEntry
        {
            get
            {
                if (lvwLogs.SelectedItems.Count == 0)
                    return null;
                return (KeyValuePair<string, XmlLogRecord>)lvwLogs.SelectedItems[0].Tag;
            }
        }

        /// <summary>
        /// The session log of a record: Session\&lt;operation&gt;\&lt;log file&gt;, else the first
        /// file of that name under Session.
        /// </summary>
        private string LogFilePath(XmlLogRecord record)
        {
            if (string.IsNullOrEmpty(record.Logfile))
                return null;
            string name = Path.GetFileName(Native(record.Logfile));
            string path = SessionFolder + record.Optype + Path.DirectorySeparatorChar + name;
            if (File.Exists(path))
                return path;
            if (!Directory.Exists(SessionFolder))
                return null;
            return Directory.GetFiles(SessionFolder, name, SearchOption.AllDirectories).FirstOrDefault();
        }

        private void OpenSelectedLog()
        {
            KeyValuePair<string, XmlLogRecord>? entry = SelectedEntry;
            if (entry == null)
                return;
            string path = LogFilePath(entry.Value.Value);
            if (path == null)
            {
                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_LOG_RETR_DETAILS_FAILED"));
                return;
            }
            using (Form viewer = new Form())
            {
                TextBox text = new TextBox();
                text.Multiline = true;
                text.ReadOnly = true;
                text.ScrollBars = ScrollBars.Both;
                text.WordWrap = false;
                text.Dock = DockStyle.Fill;
                text.Font = Font;
                text.Text = File.ReadAllText(path);
                viewer.Controls.Add(text);
                viewer.Text = lvwLogs.SelectedItems[0].Text + " - " + lvwLogs.SelectedItems[0].SubItems[1].Text;
                viewer.Size = new Size(700, 500);
                viewer.StartPosition = FormStartPosition.CenterParent;
                viewer.ShowDialog(FindForm());
            }
        }

        private void DeleteSelectedLog()
        {
            KeyValuePair<string, XmlLogRecord>? entry = SelectedEntry;
            if (entry == null)
                return;
            if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_DELETE_RECORD_CONFIRM"), string.Empty, MessageBoxFormButtons.YesNo) != DialogResult.Yes)
                return;
            string log = LogFilePath(entry.Value.Value);
            try
            {
                File.Delete(entry.Value.Key);
                if (log != null)
                    File.Delete(log);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                new Util(AppPath, ExePath).Write_Trace("LogViewer: could not delete " + entry.Value.Key + ": " + ex.Message);
            }
            LoadLogs(loadedDays);
            if (LogItemDeleted != null)
                LogItemDeleted(this, EventArgs.Empty);
        }
    }
}
