/*
 * Exposes the main form's public state and events for other code to read, set or subscribe to:
 * login and update flags, a snapshot date range, restore-tab and language events, and the restore
 * tree type. Some accessors check InvokeRequired because the form's controls and fields may be
 * read from threads other than the UI thread.
 */
using System;
using System.Windows.Forms;

using GarviNix.Utility;

using static GarviNix.Utility.Util;

namespace Client.Forms
{
    #region MAIN FORM UI CLASS
    public partial class Main_UI : Form
    {

        #region VARIABLES


        #region EVENTS
        
        public bool IsAutoUpdateInstall { get; set; }
        public event EventHandler LanguageChanged;

        public DateTime SnapShotStartDate { get; set; }
        public DateTime SnapShotEndDate { get; set; }

        /// <summary>
        /// Static, so it reports bSchBackupIsRunning for every Main_UI instance; it has no setter
        /// here.
        /// </summary>
        public static bool IsSchBackupRunning { get { return bSchBackupIsRunning; } }

        #endregion

        #endregion

        public event EventHandler ShowRestoreTabLocal;
        public event EventHandler ShowRestoreTab;

        public string searchPath
        {
            get { return m_SreachPath;}
            set { m_SreachPath = value;}
        }

        public bool IsNoMirrorPath()
        {
            // Off the UI thread, Invoke runs this same method on the UI thread and blocks until it
            // returns; the boxed result is cast back to bool.
            if (this.InvokeRequired)
            {
                return (bool)this.Invoke(new delMirrorPath(IsNoMirrorPath));
            }
            else
            {
                return _NoMirrorPath;
            }
        }

        public string GetNoMirrorPath()
        {
            if (this.InvokeRequired)
            {
                return "";
            }
            else
            {
                return "";
            }

        }

        [System.ComponentModel.Category("Boolean")]
        [System.ComponentModel.DefaultValue("False")]
        [System.ComponentModel.Description("Snapshots toggle")]
        public bool IsSnapshotsEnabled { get; set; }

        public bool IsLocalTreeview
        {
            get
            {
                // Off the UI thread, the getter returns false without reading the combo box rather
                // than marshalling the call.
                if (cmbbox_RestoreTreeType.InvokeRequired)
                {
                    return false;
                }
                else
                {
                    // Only the LocalFiles index yields true; any other index, including -1 when
                    // nothing is selected, yields false.
                    if (cmbbox_RestoreTreeType.SelectedIndex == (int)Restore.Item_ROOT.LocalFiles)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            set
            {
                // Unlike the getter, the setter does not check InvokeRequired. Changing
                // SelectedIndex raises the combo box's SelectedIndexChanged event.
                if (value == false)
                {
                    cmbbox_RestoreTreeType.SelectedIndex = (int)Restore.Item_ROOT.MyComputer;
                }
                else
                {
                    cmbbox_RestoreTreeType.SelectedIndex = (int)Restore.Item_ROOT.LocalFiles;
                }
            }
        }
    
        public string PrevUser { get => _prevuser; set => _prevuser = value; }
        public int nPvtRetryCnt { get; set; }
        
        [System.ComponentModel.Category("Boolean")]
        [System.ComponentModel.DefaultValue("False")]
        public bool IsForcedLogin { get; set; }

        [System.ComponentModel.Category("Boolean")]
        [System.ComponentModel.DefaultValue("False")]
        public bool IsSubAccount { get; set; }

        public event EventHandler<Util.UpdateStatusEventArgs> UpdateSaveStatus;

    }//---class Main_UI
    #endregion

}//--namespace Client.Forms
