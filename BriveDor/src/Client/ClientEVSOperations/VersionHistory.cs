using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Client.Utility;
using GarviNix.Utility;
using UserControls;

namespace Client.ClientEVSOperations
{
    /// <summary>
    /// A backed-up file's versions (the engine's --version-info) in the restore tab's version
    /// list: one row a version with its number, size and date, newest first; the panel is shown
    /// when the list is filled (the window's ShowVersionHistory).
    /// </summary>
    public class VersionHistory
    {
        private readonly ListViewControl m_ListView;
        private readonly Panel m_Panel;
        private readonly string m_VersionPath;
        private readonly EVSGlobals objGlobal;

        public VersionHistory(ref ListViewControl listView, Panel panel, string path, EVSGlobals objGlobalParam)
        {
            m_ListView = listView;
            m_Panel = panel;
            m_VersionPath = path;
            objGlobal = objGlobalParam ?? new EVSGlobals();
        }

        public void cont_VersisonHistory(bool bIsLocalBkp, string deviceID, bool isTrash)
        {
            GlobalOperation globalOp = new GlobalOperation();
            Util objUtil = new Util(globalOp.sLogPath, globalOp.sEXEPath);
            try
            {
                globalOp.OpType = "versions";
                globalOp.deviceID = deviceID;
                globalOp.sSourcePath = m_VersionPath;
                globalOp.bIsLocalBackup = bIsLocalBkp;
                if (UserDetails.IDRIVEAPPLICATION == 2 || UserDetails.IDRIVEAPPLICATION == 3 || bIsLocalBkp)
                {
                    globalOp.nPortable = UserDetails.IDRIVEAPPLICATION;
                    globalOp.sDestPath = objUtil.GetPortablePath(globalOp.sAppPath, BackupSetType.Regular) + globalOp.sUsername + "\\";
                }
                ExecuteThread.PrepareFiles(globalOp, objUtil, "Version");
                ExecuteThread execute = new ExecuteThread();
                string sVerificationCheck = string.Empty;
                string output = string.Empty;
                if (!execute.ThreadInterface(globalOp, new GlobalType.SearchMethods { Trash = isTrash }, new GlobalType.RenameDetail(), ref sVerificationCheck) || !string.IsNullOrEmpty(sVerificationCheck)
                    || !objUtil.ReadUTF8file(globalOp.sAppPath + "\\" + globalOp.sLocalTemp + "\\", execute.sOutData, ref output, 0))
                {
                    objUtil.Write_Trace("VersionHistory: " + sVerificationCheck);
                    return;
                }
                Parser parser = new Parser();
                List<ListViewItem> rows = new List<ListViewItem>();
                foreach (string line in output.Split('\r', '\n'))
                {
                    AttributeDetails version = new AttributeDetails();
                    string item = line.Trim();
                    if (!item.StartsWith("<item") || !parser.XMLParser(globalOp, item, ref version, m_VersionPath) || string.IsNullOrEmpty(version.fVersion))
                        continue;
                    long bytes;
                    ListViewItem row = new ListViewItem(version.fVersion);
                    row.SubItems.Add(long.TryParse(Util.ConvertToType("int64", version.fSize), out bytes) ? Util.FormatSize(bytes) : version.fSize);
                    row.SubItems.Add(version.fMod_Time);
                    rows.Add(row);
                }
                rows.Sort((a, b) => ToInt(b.Text).CompareTo(ToInt(a.Text)));
                m_ListView.m_ListViewControl.BeginUpdate();
                // The list's three columns (version, size, date), named by the window's ShowVersionHistory.
                while (m_ListView.m_ListViewControl.Columns.Count < 3)
                    m_ListView.m_ListViewControl.Columns.Add(new ColumnHeader { Width = 150 });
                m_ListView.m_ListViewControl.Items.Clear();
                m_ListView.m_ListViewControl.Items.AddRange(rows.ToArray());
                m_ListView.m_ListViewControl.EndUpdate();
                m_ListView.Visible = true;
                (m_Panel.FindForm() as Client.Forms.Main_UI)?.ShowVersionHistory();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("VersionHistory.cont_VersisonHistory: " + ex.Message);
            }
        }

        private static int ToInt(string text)
        {
            int value;
            return int.TryParse(text, out value) ? value : 0;
        }
    }
}
