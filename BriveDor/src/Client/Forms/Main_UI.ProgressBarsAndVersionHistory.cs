/*
 * Drives the backup and restore progress displays, the search-result paging labels, the version
 * history panel and the remote tree's restore context menu. Backup and restore each start with a
 * placeholder timer; the first real AttributeDetails update turns that timer off and starts the
 * elapsed stopwatch and timer. Search paging keeps three parallel lists: SearchPages holds
 * cumulative item counts whose last two entries feed the start and end labels, while GetRefID and
 * GetFrestype read the second-to-last ref id and type. Version history flows from a menu handler
 * through VersionMenuClick, which fills the list, labels it and disables the remote tree.
 * Menu_Restore_Opening sets defaults first and then overrides them per node kind, so the order of
 * its assignments decides the final menu state.
 */
#region Namespaces
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Backup;
using Client;
using Client.Forms;
using Client.TreeViews;
using Client.Utility;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Utility;
using GarviNix.Utility.TaskBarAnimator;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UserControls.Utility;
using Util = GarviNix.Utility.Util;
using Client.ClientEVSOperations;
using System.Web;
#endregion
namespace Client.Forms
{
	public partial class Main_UI : Form
	{

		#region ProgressBars

		#region Timer Events
		/// <summary>
		/// While bRestoreShowProgreesPanel is set, each tick steps the restore bar forward by one
		/// and wraps it, so the bar cycles as a busy animation until UpdateRestoreProgressBar turns
		/// this timer off. RESTORE_DUMMY_PROGRESS mirrors the bar value.
		/// </summary>
		private void timer_RestoreProgress_Tick(object sender, EventArgs e)
		{
			try
			{
				if (bRestoreShowProgreesPanel)
				{
					progressBarRest.Show();
					progressBarRest.ProgressText = "";
					// The wrap test runs before the increment, so the bar shows 1 to 100. For
					// example, at 99 the tick sets 100, and the next tick resets to 0 and then
					// sets 1.
					if (progressBarRest.Value >= 100)
					{
						progressBarRest.Value = 0;
						RESTORE_DUMMY_PROGRESS = 0;
					}
					RESTORE_DUMMY_PROGRESS = RESTORE_DUMMY_PROGRESS + 1;
					progressBarRest.Value = (int)RESTORE_DUMMY_PROGRESS;
					TaskBarHelper.ShowStatus("");
				}
				Thread.Sleep(2);
			}
			catch (Exception ex)
			{
				Write_Trace("timer_RestoreProgress_Tick: " + ex.ToString());
			}
		}
		#endregion
		#region other functions
		/// <summary>
		/// Only the first update after a backup starts finds timer_BkpProgress enabled. That call
		/// turns it off and restarts bkp_elapsed together with timer_BkpElapsed, so later calls
		/// only refresh labels.
		/// </summary>
		private void UpdateBackupProgressBar(Client.Utility.AttributeDetails outAttrib)
		{
			try
			{
				if (this.timer_BkpProgress.Enabled)
				{
					timer_BkpProgress.Enabled = false;
					bkp_elapsed.Reset();
					bkp_elapsed.Start();
					timer_BkpElapsed.Enabled = true;
				}
				SetResetBkpProgressctl(true);
				#region Total Progress
				if (outAttrib.fTotpercentage != "")
				{
					// Moves the percentage label directly under the message label, keeping its X
					// position.
					Point p1 = lbl_BkpPerctDispaly.Location;
					p1.Y = lbl_BkpMsgDisplay.Bottom;
					lbl_BkpPerctDispaly.Location = p1;
					lbl_BkpProgPerc.Visible = true;
					lbl_BkpPerctDispaly.Visible = true;
					if (outAttrib.fTotpercentage != "")
					{
						lbl_BkpProgPerc.Text = lbl_BkpPerctDispaly.Text = outAttrib.fTotpercentage + "%";
					}
				}
				if (outAttrib.fTotpercentage == "")
				{
					lbl_BkpProgPerc.Visible = false;
					lbl_BkpPerctDispaly.Visible = false;
				}
				// Values above 100 are shown as "100 %". The text is parsed with Convert.ToInt16,
				// so a fractional text such as "42.7" throws. The catch below then skips the time
				// labels and the file label for that update.
				if (outAttrib.fTotpercentage != "" && Convert.ToInt16(outAttrib.fTotpercentage) > 100)
				{
					lbl_BkpProgPerc.Text = lbl_BkpPerctDispaly.Text = "100 %";
				}
				lblBkpTimeElapsedVal.Text = outAttrib.fTotelapse;
				lblBkpTimeLeftVal.Text = outAttrib.fTotleft;
				#endregion
				#region File label Updation

				// If the cumulative size is larger than the total transfer size, fCumSize is
				// clamped to the total. For example, 1200 against 1000 stores "1000".
				Int64 CumSize = Int64.Parse(Util.ConvertToType("int64", outAttrib.fCumSize));
				Int64 trfrate = Int64.Parse(Util.ConvertToType("int64", outAttrib.fTottrfrate));
				if (CumSize > trfrate)
				{
					outAttrib.fCumSize = outAttrib.fTottrfrate;
				}
				// The file label shows the name followed by the formatted size in brackets.
				// FormatFileName then adds a full or incremental backup prefix based on fType.
				string filename = outAttrib.fName + "    [" + FormatSize(outAttrib.fSize) + "]";
				lbl_BkpFilePath.Text = FormatFileName(filename,outAttrib.fType);
				#endregion
			}
			catch (Exception ex)
			{
				Write_Trace("UpdateProgressBar: " + ex.ToString());
			}
        }

        /// <summary>
        /// Mirrors UpdateBackupProgressBar for restore. The first call also zeroes the bar,
        /// clearing the animation left by timer_RestoreProgress_Tick before real percentages are
        /// drawn.
        /// </summary>
        private void UpdateRestoreProgressBar(Client.Utility.AttributeDetails outAttrib)
			{
				#region Progress
				try
				{
					if (this.timer_RestoreProgress.Enabled)
					{
						progressBarRest.Value = 0;
						timer_RestoreProgress.Enabled = false;
						rst_elapsed.Reset();
						rst_elapsed.Start();
						timer_RstElapsed.Enabled = true;
					}
					SetResetRestoreProgressctl(true);
					#region Totalprogress
					if (outAttrib.fTotpercentage != "")
					{
						// The percentage is parsed as a double and truncated, so "42.7" sets the
						// bar to 42.
						progressBarRest.Value = (int)Convert.ToDouble(outAttrib.fTotpercentage);
					}
					if (outAttrib.fTotpercentage == "")
					{
						lblProgPercRest.Visible = false;
						lbl_RestPercDispaly.Visible = false;
					}
					else
					{
						// Places the percentage label 2 pixels to the right of the message label
						// and aligns its top with it.
						Point p2 = lbl_RestPercDispaly.Location;
						p2.X = lbl_RestMsgDisplay.Right + 2;
						p2.Y = lbl_RestMsgDisplay.Top;
						lbl_RestPercDispaly.Location = p2;
						lblProgPercRest.Visible = true;
						lbl_RestPercDispaly.Visible = true;
						lblProgPercRest.Text = lbl_RestPercDispaly.Text = outAttrib.fTotpercentage + "%";

						//Added to update the position of restore elapsed/restore left 
						pic_ShowRestPrgs1.Location = new Point(pnl_MainUI_ProgRest.Right - pic_ShowRestPrgs1.Width - 2, lbl_RestPercDispaly.Top - 1);
					}
					// The percentage is compared as a double, so a fractional text such as "42.7"
					// is handled the same way as a whole number.
					if (outAttrib.fTotpercentage != "" && Convert.ToDouble(outAttrib.fTotpercentage) > 100)
					{
						lblProgPercRest.Text = lbl_RestPercDispaly.Text = "100 %";
					}

					// The elapsed text comes from restoreElapsed_Stopwatch, not from rst_elapsed.
					// Only the Hours, Minutes and Seconds parts are formatted, so days are
					// dropped: 90061000 ms (1 day, 1:01:01) displays as "01:01:01".
					TimeSpan timeSpan = TimeSpan.FromMilliseconds(restoreElapsed_Stopwatch.ElapsedMilliseconds);
					string ElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
					lblRestTimeLeftVal.Text = outAttrib.fTotleft;

					//Before Restore time elapsed can be other than zero coming from backend, To avoid that this logic is added to update the Restore time elapsed from front end
					uicontext.Send(x => lblRestTimeElapsedVal.Text = ElapsedTime, null);

					// Builds the bar text as the formatted cumulative size, the localized "out of"
					// text, the formatted total size and the raw transfer rate in parentheses.
					progressBarRest.ProgressText = FormatSize(outAttrib.fCumSize) + LocalizationUtility.GetLocalizedMessage("MSG_OUTOF") + FormatSize(outAttrib.fTottrfrate) + "       (" + outAttrib.fTrfrate + ")";
					lblRestFilePath.Text = outAttrib.fName + "    [" + FormatSize(outAttrib.fSize) + "]";
					#endregion
				}
				catch (Exception ex)
				{
					Write_Trace("UpdateProgressBar: " + ex.ToString());
				}
				#endregion
			}
		#endregion
		#endregion
		#region Common Methods
		/// <summary>
		/// Type "1" gets the full-backup prefix and "2" the incremental prefix. Any other value,
		/// including null, returns the name unchanged.
		/// </summary>
		private string FormatFileName(string filename,string type)
		{
			switch (type)
			{
				case "1":
					{
						return LocalizationUtility.GetLocalizedMessage("MSG_FULLBKP") + filename;
					}
				case "2":
					{

						return LocalizationUtility.GetLocalizedMessage("MSG_INCRMTLBKP") + filename;
					}
				default:
					return filename;
			}
		}
		/// <summary>
		/// Parses the byte count as Int64 and formats it with Util.FormatSize. Any exception, such
		/// as one from non-numeric text, makes it return "0" instead.
		/// </summary>
		public string FormatSize(string bytes)
		{
			try
			{
				GlobalOperation objGlobal = new GlobalOperation();
				return Util.FormatSize(long.Parse(Util.ConvertToType("int64", bytes))).ToString();
			}
			catch
			{
				return "0";
			}
		}
		/// <summary>
		/// When called off the UI thread, it re-invokes itself on the form's thread through Invoke,
		/// which blocks until done. On the UI thread it shows the operation message or stops
		/// processing.
		/// </summary>
		public void ShowProcessing(bool show, string Opname)
		{
			try
			{
				if (lbl_OpeartionMessage.InvokeRequired)
				{
					valueDelegate propDelegate = delegate { this.ShowProcessing(show, Opname); };
					this.Invoke(propDelegate);
				}
				else
				{
					if (show)
					{
						ShowOperationMsg(Opname);
					}
					else
					{
						StopProcessing();
					}
				}
			}
			catch (Exception ex)
			{
				Write_Trace("ShowProcessing: " + ex.ToString());
			}
		}
		#endregion


		/// <summary>
		/// SearchPages holds cumulative counts, so a new entry is the last entry plus end. For
		/// example, ["0","50"] with end "50" appends "100", and UpdateSearchPages then sets start
		/// "50" and end "100". An empty SearchPages throws at the index, and because everything
		/// shares one try, the ref id and type appends are skipped too.
		/// </summary>
		public void SetSearchPageValues(String start, String end, String refid, String frestype)
		{
			try
			{
				if (SearchPages != null)
				{
					if (SearchPages[SearchPages.Count - 1] != "")
					{
						Int64 pagecount = Convert.ToInt64(SearchPages[SearchPages.Count - 1]) + Convert.ToInt64(end);
						SearchPages.Add(pagecount.ToString());
					}
					UpdateSearchPages();
				}
				if (SearchRefIds != null)
				{
					SearchRefIds.Add(refid);
				}
				if (SearchFrestypes != null)
				{
					SearchFrestypes.Add(frestype);
				}
			}
			catch (Exception ex)
			{
				Write_Trace("SetSearchPageValues: " + ex.ToString());
			}
		}

		/// <summary>
		/// Returns the ref id recorded before the most recent one. Fewer than two entries throws,
		/// since nothing here catches it.
		/// </summary>
		public string GetRefID()
		{
			return SearchRefIds[SearchRefIds.Count - 2];
		}

		public string GetFrestype()
		{
			return SearchFrestypes[SearchFrestypes.Count - 2];
		}
		/// <summary>
		/// Needs at least two page entries. Assigning SearchStartCount and SearchEndCount runs
		/// their setters, which update the button states and the label layout.
		/// </summary>
		private void UpdateSearchPages()
		{
			try
			{
				if (SearchPages.Count >= 2)
				{
					SearchStartCount = SearchPages[SearchPages.Count - 2];
					SearchEndCount = SearchPages[SearchPages.Count - 1];

				}
			}
			catch (Exception ex)
			{
				Write_Trace("UpdateSearchPages: " + ex.ToString());
			}
		}
		/// <summary>
		/// The getter and setter are backed by the third paging label's text.
		/// </summary>
		public string SearchTotalCount
		{
			get
			{
				return lbl_SrchPgNo3.Text;
			}
			set
			{
				lbl_SrchPgNo3.Text = value;
				// After removing the localized "of" text, a total equal to the end count means the
				// last page is shown, so Next is disabled.
				if (SearchTotalCount.Replace(LocalizationUtility.GetLocalizedMessage("MSG_OF"), "").Trim() == SearchEndCount.Trim())
				{
					pictSearchNext.Enabled = false;
				}
				// Only an exact match of a space, the localized "of" text, three spaces and "0"
				// hides the paging panel and clears select-all. Other values re-lay out the
				// labels.
				if (value == " " + LocalizationUtility.GetLocalizedMessage("MSG_OF") + "   0")
				{
					pnl_SearchPage.Hide();
					listView_Search.ChkSelectAll = false;
				}
				else
				{
					ArrangeSearchPageNo();
				}
			}
		}
		public string SearchStartCount
		{
			get
			{
				return lbl_SrchPgNo1.Text;
			}
			set
			{
				lbl_SrchPgNo1.Text = value;
				// Start "1" marks the first page, so Prev is disabled and given its disabled
				// image. No branch here enables it again.
				if (value == "1")
				{
					pictSearchPrev.Image = global::Backup.Properties.Resources.search_prev_dis;
					pictSearchPrev.Enabled = false;

				}
				ArrangeSearchPageNo();
			}
		}
		public string SearchEndCount
		{
			get
			{
				return lbl_SrchPgNo2.Text;
			}
			set
			{
				lbl_SrchPgNo2.Text = value;
				if (SearchTotalCount.Replace(LocalizationUtility.GetLocalizedMessage("MSG_OF"), "").Trim() == SearchEndCount.Trim())
				{
					pictSearchNext.Enabled = false;
				}
				// A non-zero end count shows the paging panel only while the search list is
				// visible. An end count of "0" shows the no-items label in front of the other
				// controls.
				if (SearchEndCount != "0")
				{
					{
						if (listView_Search.Visible)
						{ 
							pnl_SearchPage.Visible = true;
							lblNoItems.Hide();
						}

					}
				}
				else
				{
					lblNoItems.Show();
					lblNoItems.BringToFront();
				}
				ArrangeSearchPageNo();
			}
		}
		public string SearchEndDisplayCount
		{
			get
			{
				return m_ItemCount;
			}
			set
			{
				m_ItemCount = value;
			}
		}
		/// <summary>
		/// Lays the labels out right to left from the Prev button: total, end, separator, then
		/// start, each 2 pixels apart. For example, with Prev at 500 and a total label 40 wide, the
		/// total label sits at 458.
		/// </summary>
		private void ArrangeSearchPageNo()
		{
			try
			{
				lbl_SrchPgNo3.Left = (pictSearchPrev.Left) - lbl_SrchPgNo3.Width - 2;
				lbl_SrchPgNo2.Left = (lbl_SrchPgNo3.Left) - lbl_SrchPgNo2.Width - 2;
				lbl_SepratorSrchPg.Left = (lbl_SrchPgNo2.Left) - lbl_SepratorSrchPg.Width - 2;
				lbl_SrchPgNo1.Left = lbl_SepratorSrchPg.Left - lbl_SrchPgNo1.Width - 2;
			}
			catch (Exception ex)
			{
				Write_Trace("ArrangeSearchPageNo: " + ex.ToString());
			}
		}
		public void UpdateSearchCount(String start, String end)
		{
		}

		#region VersionHistory
		/// <summary>
		/// Expands the second split panel, fills it with the version panel and places the close
		/// button 5 pixels from the top-right corner. The file name label spans the top at 20
		/// pixels high, and the list starts 25 pixels down. The splitter moves to three quarters of
		/// the height, so 800 gives 600.
		/// </summary>
		public void ShowVersionListView()
		{
			try
			{
				pnl_VersionHistory.Visible = true;
				splitContainer2.Panel2Collapsed = false;
				this.pnl_VersionHistory.Dock = DockStyle.Fill;
				this.listview_VersionHistory.Dock = System.Windows.Forms.DockStyle.None;
				this.listview_VersionHistory.Width = this.pnl_VersionHistory.Width;
				this.pnl_VersionHistory.BringToFront();
				this.pnl_VersionHistory.Focus();
				this.pict_CloseVerHistory.Top = 5;
				this.pict_CloseVerHistory.Left = pnl_VersionHistory.Width - pict_CloseVerHistory.Width - 5;
				lblVersionFileName.Show();
				pict_CloseVerHistory.Show();
				lblVersionFileName.Top = 0;
				lblVersionFileName.Left = 2;
				lblVersionFileName.Height = 20;
				lblVersionFileName.Width = this.pnl_VersionHistory.Width - 5;
				this.listview_VersionHistory.Top = lblVersionFileName.Top + lblVersionFileName.Height + 5;
				splitContainer2.SplitterDistance = (splitContainer2.Height * 3) / 4;
			}
			catch (Exception ex) 
			{ 
				Write_Trace("ShowVersionListView: " + ex.ToString()); 
			}
		}
		private void VersionMenuClick(string strRemoteFilePath, bool isTrash)
		{
			string sFunc = "";
			// This local objGlobal only supplies log paths for objUtil and the user name used
			// below. VersionHistory receives the form's own objGlobal field.
			GlobalOperation objGlobal = new GlobalOperation();
			Util objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);
			strRemoteFilePath = strRemoteFilePath.Trim();
			try
			{
				// The device id stays empty when either the remote tree or its inner tree control
				// is null.
				ClientEVSOperations.VersionHistory objVersionHistory = new ClientEVSOperations.VersionHistory(ref listview_VersionHistory, pnl_VersionHistory, strRemoteFilePath, this.objGlobal);
				string devID = string.Empty;
				if (TreeView_Remote != null && TreeView_Remote.m_treeViewAdv != null)
				{
					devID = TreeView_Remote.m_treeViewAdv.DeviceID;
				}
				objVersionHistory.cont_VersisonHistory(IsLocalTreeview, devID, isTrash);
				if (strRemoteFilePath.Trim() != "")
				{
					try
					{
						//Added for truncating the long file name in version history panel
						if (strRemoteFilePath.Length > 60)
						{
							// Paths over 60 characters are shortened around their last segment.
							// Name keeps its leading backslash. For example, a 70-character path
							// ending in "\report.pdf" (11 characters) keeps its first 35
							// characters, then "....", then the name, 50 in total.
							strRemoteFilePath = strRemoteFilePath.Replace('/', '\\');
							string Name = strRemoteFilePath.Substring(strRemoteFilePath.LastIndexOf('\\'));
							// A path with no backslash, or a Name of 47 to 49 characters, makes
							// Substring throw. The empty catch then leaves the path long, with its
							// separators already turned into backslashes.
							if (Name.Length < 50)
							{
								strRemoteFilePath = strRemoteFilePath.Substring(0, (46 - Name.Length)) + "...." + Name;
							}

						}


					}
					catch
					{
					}
					// These two application types show a forward-slash path. Other types prefix
					// the portable path and user name and use backslashes. Both append a closing
					// apostrophe.
					if (UserDetails.IDRIVEAPPLICATION == (int)UserDetails.BriveDorApplications.BriveDor || UserDetails.IDRIVEAPPLICATION == (int)UserDetails.BriveDorApplications.BriveDorOLB)
					{
						lblVersionFileName.Text = LocalizationUtility.GetLocalizedMessage("MSG_PREV_VER") + strRemoteFilePath.Replace("\\", "/") + "'";
					}
					else
					{
						lblVersionFileName.Text = LocalizationUtility.GetLocalizedMessage("MSG_PREV_VER") + GetPortablePath() + objGlobal.sUsername + "\\" + strRemoteFilePath.Replace('/', '\\') + "'";
					}
				}
				ShowProcessing(false, LocalizationUtility.GetLocalizedMessage("MSG_GEN_VER_LIST"));
				listview_VersionHistory.m_ListViewControl.Focus();
				// Selects the first version. An empty list throws here, so the outer catch runs
				// and the remote tree stays enabled.
				listview_VersionHistory.m_ListViewControl.FocusedItem = listview_VersionHistory.m_ListViewControl.Items[0];
				listview_VersionHistory.m_ListViewControl.Items[0].Selected = true;
				if (listview_VersionHistory.m_ListViewControl.Visible)
				{
					// The remote tree is disabled while the version list is visible.
					_treeView_Remote.Enabled = false;
				}
			}
			catch
			{
				objUtil.Write_Trace("Error in the function - VersionMenuClick: " + sFunc);
			}
		}

		/// <summary>
		/// Non-dedup servers pass the trash-search flag through. Dedup servers only open versions
		/// outside trash search, so a dedup trash search does nothing. With no selected search
		/// item, SelectedItems[0] throws and is traced.
		/// </summary>
		private void mnuSearchVersion_Click(object sender, System.EventArgs e)
		{
			String funcname = "";
			GlobalOperation objGlobal = new GlobalOperation();
			Util objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);
			try
			{
				ListViewItem selectednode = listView_Search.m_ListViewControl.SelectedItems[0];
				m_VersionFileName = listView_Search.m_ListViewControl.SelectedItems[0].Text;
				if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer == false)
				{
					if (IsTrashSearch)
					{
						VersionMenuClick(selectednode.Text, true);
					}
					else
					{
						VersionMenuClick(selectednode.Text, false);
					}
				}
				else if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer && IsTrashSearch == false)
				{
					VersionMenuClick(selectednode.Text, false);
				}
			}
			catch
			{
				objUtil.Write_Trace("Error in function - mnuSearchVersion_Click: " + funcname);
			}
		}
		private void mnu_Version_Click(object sender, System.EventArgs e)
		{
			String funcname = "";
			GlobalOperation objGlobal = new GlobalOperation();
			Util objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);
			string path = "";
			// The path and m_VersionFileName are set before the restore-running check, so they
			// change even when the handler returns early.
			path = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("MenuVersionFileNamePrefix") + TreeView_Remote.m_treeViewAdv.SelectedNode.ToString();
			m_VersionFileName = path;
			if (bRestoreIsRunning)
			{
				return;
			}
			try
			{
				// Non-dedup servers always request non-trash versions here, while dedup servers
				// pass IsTrashSearch. The search handler applies the opposite rules.
				if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer == false)
				{
					VersionMenuClick(path, false);
				}
				else if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer && IsTrashSearch)
				{
					VersionMenuClick(path, true);
				}
				else if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer && IsTrashSearch == false)
				{
					VersionMenuClick(path, false);
				}
			}
			catch
			{
				objUtil.Write_Trace("Error in function - mnu_Version_Click: " + funcname);
			}
		}
		public void ShowVersionHistory()
		{
			try
			{
				ShowVersionListView();
				listview_VersionHistory.m_ListViewControl.FullRowSelect = true;
				// Column titles are localized only when exactly three columns exist. Column width,
				// tag and checkbox settings apply regardless of the column count.
				if (listview_VersionHistory.m_ListViewControl.Columns.Count == 3)
				{
					listview_VersionHistory.m_ListViewControl.Columns[0].Text = LocalizationUtility.GetLocalizedMessage("MAINUI_LOCALTV_COLUMN_VERSION");
					listview_VersionHistory.m_ListViewControl.Columns[1].Text = LocalizationUtility.GetLocalizedMessage("MAINUI_LOCALTV_COLUMN_SIZE");
					listview_VersionHistory.m_ListViewControl.Columns[2].Text = LocalizationUtility.GetLocalizedMessage("MAINUI_LOCALTV_COLUMN_DATEMODIFIED");
				}
				listview_VersionHistory.m_ListViewControl.Columns[0].Width = 100;
				listview_VersionHistory.m_ListViewControl.Columns[0].Tag = "int";
				listview_VersionHistory.m_ListViewControl.CheckBoxes = false;
			}
			catch (Exception ex)
			{
				Write_Trace("ShowVersionHistory :  " + ex.Message);
			}
		}
		#endregion

		private void Menu_Restore_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// A disabled remote tree cancels the menu before any item is touched.
				if (!TreeView_Remote.m_treeViewAdv.Enabled)
				{
					e.Cancel = true;
					return;
				}
				BaseItem item = null;
				if (_treeView_Remote.SelectedNode != null)
				{
					item = (BaseItem)_treeView_Remote.SelectedNode.Tag;
				}
				// For non-rsync users on the "My Account" node, Recreate DB shows only when the
				// user profile's RecreateDB value reads "1".
				if (item != null && item.ItemPath == "My Account" && !UserDetails.GetUserDetailsObj().bIsRsyncUser)
				{
					GlobalOperation objGlobal = new GlobalOperation();
					string sMsg = string.Empty;
					objUtil.ReadUserProfile(objGlobal.sAppPath + IBCOMMON + "\\" + objGlobal.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RecreateDB", ref sMsg);
					mnu_RecreateDB.Visible = sMsg == "1";
					mnu_RecreateDB.Enabled = true;
				}
				else
					mnu_RecreateDB.Visible = false;
				bool isvisible = false;
				// These resource values must parse as booleans, or bool.Parse throws into the
				// catch. The local/remote branch below then sets both items again.
				shareToolStripMenuItem.Visible = bool.Parse(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ShareToolStripMenuItemVisible"));
				mnu_Reindex.Visible = bool.Parse(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("MenuReindexVisible"));
				if (IsLocalTreeview)
				{
					mnu_Reindex.Visible = true;
					shareToolStripMenuItem.Visible = false;
				}
				else
				{
					mnu_Reindex.Visible = false;
					if (!IsSnapshotSearch)
					{
						shareToolStripMenuItem.Visible = true;
					}
					else
					{
						shareToolStripMenuItem.Visible = false;
					}
				}
				// Version items are hidden for rsync users, the local tree, and snapshot or trash
				// searches. Restore-versions is also hidden on dedup servers.
				if (UserDetails.GetUserDetailsObj().bIsRsyncUser || IsLocalTreeview || IsSnapshotSearch || IsTrashSearch)
				{
					mnu_Version.Visible = false;
					mnu_RestoreVersions.Visible = false;
				}
				else
				{
					mnu_Version.Visible = true;
					mnu_RestoreVersions.Visible = (GarviNix.Utility.UtilDedup.Instance.IsDedupServer ? false : true);
				}
				// An expander node or no selection cancels the menu. This leaves node non-null for
				// the rest of the method.
				BaseItem node = null;
				if (_treeView_Remote.SelectedNode != null)
				{
					node = (BaseItem)_treeView_Remote.SelectedNode.Tag;
					if (node.GetType() == typeof(Client.TreeViews.ExpanderItem))
					{
						e.Cancel = true;
						return;
					}
				}
				else
				{
					e.Cancel = true;
					return;
				}
				// Files get rename rules, have folder-only actions disabled, and have
				// restore-versions and reindex hidden.
				if (node.IsFile)
				{
					if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer == false)
					{
						if (IsTrashSearch && UserDetails.IsOptimizedDB)
						{
							this.mnu_Rename.Visible = false;
							this.mnu_RenameTextbox.Visible = false;
						}
						else
						{
							this.mnu_Rename.Visible = true;
							this.mnu_RenameTextbox.Visible = true;
						}
					}
					else
					{
						this.mnu_Rename.Visible = false;
						this.mnu_RenameTextbox.Visible = false;
					}
					this.mnu_GetFolderSize.Enabled = false;
					mnu_RefreshFolder.Enabled = false;
					searchToolStripMenuItem.Enabled = false;
					mnu_RestoreVersions.Visible = false;
					mnu_Reindex.Visible = false;
					// The application type or the local tree hides rename outright. Otherwise the
					// trash-search rule for non-dedup servers is applied again. mnu_RenameTextbox
					// keeps the value set above.
					if (UserDetails.IDRIVEAPPLICATION == (int)UserDetails.BriveDorApplications.BriveDorDataVault || UserDetails.IDRIVEAPPLICATION == (int)UserDetails.BriveDorApplications.BriveDorBusiness || IsLocalTreeview == true)
					{
						this.mnu_Rename.Visible = false;
					}
					else if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer == false)
					{
						if (IsTrashSearch && UserDetails.IsOptimizedDB)
						{
							this.mnu_Rename.Visible = false;
						}
						else
						{
							this.mnu_Rename.Visible = true;
						}
					}
					// Paths containing "backup_nightly" disable rename and share. Other paths
					// disable only share, and only when they contain "encrypted_data".
					if (node.ItemPath.ToLower(System.Globalization.CultureInfo.InvariantCulture).IndexOf("backup_nightly", 0) == -1)
					{
						if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer == false)
						{
							this.mnu_Rename.Enabled = true;
						}
						if (node.ItemPath.ToLower(System.Globalization.CultureInfo.InvariantCulture).IndexOf("encrypted_data", 0) == -1)
						{
							shareToolStripMenuItem.Enabled = true;
						}
						else
						{
							shareToolStripMenuItem.Enabled = false;
						}
					}
					else
					{
						this.mnu_Rename.Enabled = false;
						shareToolStripMenuItem.Enabled = false;
					}
					// The version item is shown only when the node's version parses above 1
					// outside snapshot and trash searches. For example, "3" shows it, while "1" or
					// "" hides it. Above 1 during a snapshot search, it keeps the hidden state set
					// earlier.
					if (node != null && node.Version !="" && Convert.ToInt16(node.Version) > 1)
					{
						if (Convert.ToInt16(node.Version) > 1 && IsSnapshotSearch == false && IsTrashSearch == false)
						{
							this.mnu_Version.Visible = true;
							this.mnu_Version.Enabled = true;
						}
					}
					else
					{
						this.mnu_Version.Visible = false;
						this.mnu_Version.Enabled = false;
					}

					// Dedup or optimized-DB trash searches call ContextMenuItemsDisplay with
					// (false, true). Folders use (false, false) in the same case.
					if ((GarviNix.Utility.UtilDedup.Instance.IsDedupServer || UserDetails.IsOptimizedDB) && IsTrashSearch == true)
					{
						ContextMenuItemsDisplay(false, true);
					}
				}
				else
				{
					// Folders never offer versions. Refresh is disabled while bRefreshLock is set.
					this.mnu_Version.Visible = false;
					this.mnu_Version.Enabled = false;
					if (bRefreshLock)
						mnu_RefreshFolder.Enabled = false;
					else
						mnu_RefreshFolder.Enabled = true;
					searchToolStripMenuItem.Enabled = true;
					if (node.ItemPath != "My Account")
					{

						if (node.ItemPath != "My Device")
						{
							// The exact "encrypted_data" folder, or any path containing
							// "backup_nightly", disables rename and share.
							if (node.ItemPath.ToLower(System.Globalization.CultureInfo.InvariantCulture) != "encrypted_data" && node.ItemPath.ToLower(System.Globalization.CultureInfo.InvariantCulture).IndexOf("backup_nightly", 0) == -1)
							{
								this.mnu_Rename.Enabled = true;
								shareToolStripMenuItem.Enabled = true;
								if (node.ItemPath.ToLower(System.Globalization.CultureInfo.InvariantCulture).IndexOf("backup_nightly", 0) == -1)
								{
									mnu_CreateFolder.Enabled = true;
									searchToolStripMenuItem.Enabled = true;
								}
								else
								{
									mnu_CreateFolder.Enabled = false;
									shareToolStripMenuItem.Enabled = false;
									searchToolStripMenuItem.Enabled = true;
								}
							}
							else
							{
								this.mnu_Rename.Enabled = false;
								shareToolStripMenuItem.Enabled = false;
							}
							// Share is also disabled for any path that merely contains
							// "encrypted_data", such as its subfolders.
							if (shareToolStripMenuItem.Enabled)
							{ 
								if(node.ItemPath.ToLower(System.Globalization.CultureInfo.InvariantCulture).IndexOf("encrypted_data", 0) != -1)
								{
									shareToolStripMenuItem.Enabled = false;	
								}
							}
							string devicepath = string.Empty;
							try
							{
								if (m_FBModel.devices != null && m_FBModel.devices.Count > 0)
								{
									// The Where test ignores case, but the equality test below
									// does not. A device folder "/laptop/" for node "Laptop"
									// therefore matches yet leaves rename enabled. First throws
									// when no device matches, and the empty catch keeps the
									// earlier rename state.
									devicepath = m_FBModel.devices.Cast<Client.Utility.Device>().Where(dev => string.Compare(dev.RefFolder, "/" + node.ItemPath + "/", true) == 0).Select(dev => dev.RefFolder).ToList().First();
									if (!string.IsNullOrEmpty(devicepath))
									{
										if (devicepath == "/" + node.ItemPath + "/")
										{
											mnu_Rename.Enabled = false;
										}
										else
										{
											mnu_Rename.Enabled = true;
										}
									}
								}
							}
							catch (Exception)
							{
								
							}
							mnu_Reindex.Visible = false;
						}
						else
						{
							mnu_Rename.Enabled = false;
							mnu_Reindex.Visible = true;
							mnu_RestoreVersions.Visible = false;
							// Reindex is enabled only when every tracked operation has finished
							// and no backup or restore is running.
							if (m_OperComplete.IsDeleteComplete &&
								m_OperComplete.IsRenameComplete &&
								m_OperComplete.IsSearchComplete &&
								m_OperComplete.IsReindexingComplete &&
								m_OperComplete.IsGetFldSizeComplete &&
								m_OperComplete.IsAuthlistComplete &&
								!bBackupIsRunning && !bRestoreIsRunning)
								mnu_Reindex.Enabled = true;
							else
								mnu_Reindex.Enabled = false;
							// isvisible is set only for "My Device", which disables folder size.
							isvisible = true;
						}
						if (isvisible)
							this.mnu_GetFolderSize.Enabled = false;
						else
							this.mnu_GetFolderSize.Enabled = true;

						if (UserDetails.GetUserDetailsObj().bIsRsyncUser || IsLocalTreeview)
						{
							mnu_RestoreVersions.Visible = false;
						}
						else
						{
							mnu_RestoreVersions.Visible = (GarviNix.Utility.UtilDedup.Instance.IsDedupServer ? false : true);
						}
					}
					else
					{
						mnu_Rename.Enabled = false;
						mnu_GetFolderSize.Enabled = false;
						shareToolStripMenuItem.Enabled = false;
						mnu_RestoreVersions.Visible = false;
					}
					// The local tree hides rename. The remote tree applies the dedup and trash
					// rules again and enables restore-versions.
					if (IsLocalTreeview)
					{
						this.mnu_Rename.Visible = false;
					}
					else
					{
						if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer == false)
						{
							if (IsTrashSearch && UserDetails.IsOptimizedDB)
							{
								this.mnu_Rename.Visible = false;
								this.mnu_RenameTextbox.Visible = false;
							}
							else
							{
								this.mnu_Rename.Visible = true;
								this.mnu_RenameTextbox.Visible = true;
							}
						}
						else
						{
							this.mnu_Rename.Visible = false;
							this.mnu_RenameTextbox.Visible = false;
						}
						mnu_RestoreVersions.Enabled = true;
					}
					if (UserDetails.IDRIVEAPPLICATION == (int)UserDetails.BriveDorApplications.BriveDorBusiness)
					{
						this.mnu_Version.Visible = false;
					}

					// Dedup or optimized-DB trash and snapshot searches trim the menu. Snapshot
					// searches then show folder size again.
					if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer || UserDetails.IsOptimizedDB)
					{
						if (IsTrashSearch || IsSnapshotSearch)
						{
							ContextMenuItemsDisplay(false, false);
							if (IsSnapshotSearch)
							{
								mnu_GetFolderSize.Visible = true;
							}
						}
					}

						// The handler is detached first, so resetting the index and rebinding the
						// list do not raise versionsCombo_SelectedIndexChanged. The form's
						// BindingContext is assigned before DataSource.
						versionsCombo.SelectedIndexChanged -= versionsCombo_SelectedIndexChanged;
						if (versionsCombo.ComboBox.DataSource != null)
							versionsCombo.ComboBox.SelectedIndex = 0;
						this.versionsCombo.ComboBox.BindingContext = this.BindingContext;
						this.versionsCombo.ComboBox.DataSource = VerDetailInitList;
						this.versionsCombo.ComboBox.DisplayMember = "VersionString";
						this.versionsCombo.ComboBox.ValueMember = "VersionIndex";
				}
			}
			catch (Exception ex)
			{
				// Only the exception message is traced, not the stack trace.
				Write_Trace("Menu_Restore_Opening :  " + ex.Message);
			}
		}

		#region Search Page Button Methods
		/// <summary>
		/// The Prev and Next images switch to their pressed versions on mouse down and back to
		/// normal on mouse up.
		/// </summary>
		private void pictSearchPrev_MouseDown(object sender, MouseEventArgs e)
		{
			pictSearchPrev.Image = global::Backup.Properties.Resources.search_prev_clk;
		}
		private void pictSearchPrev_MouseUp(object sender, MouseEventArgs e)
		{
			pictSearchPrev.Image = global::Backup.Properties.Resources.search_prev_nor;
		}
		private void pictSearchNext_MouseDown(object sender, MouseEventArgs e)
		{
			pictSearchNext.Image = global::Backup.Properties.Resources.search_next_clk;
		}
		private void pictSearchNext_MouseUp(object sender, MouseEventArgs e)
		{
			pictSearchNext.Image = global::Backup.Properties.Resources.search_next_nor;
		}
		#endregion
	}
}
