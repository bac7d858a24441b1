/*
 * Keeps a backup grid's paths and the file-tree selection behind them in step, and stops or
 * restarts backup when the set changes. Paths picked in a TreeViewWindow, whose selectable kinds
 * depend on BackupControlType, are merged with the earlier selection by UpdateSelection, checked
 * for network credentials and written to SelectedTreeViewItems. AddOrRemoveItems then compares a
 * path list with oldList to add and remove BackupSetModel rows. CreateDefaultBackupset builds the
 * starting folder list, and VmService_BackupRestartEvent can stop a running online backup through
 * StopBackup before sending the default set's content over TCP.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Client.Utility;
using GarviNix.MFTEnumeration;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using BackupControlType = GarviNix.Utility.Util.BackupControlType;

namespace BriveDor.ViewModels.Backup
{
	public partial class BackupGridViewModel : BaseViewModel
	{
		/// <summary>
		/// Rebuilds Items from a path list; oldList must hold the paths the grid showed before,
		/// because rows are added and dropped by the difference between the two lists, and any
		/// exception is only logged, leaving Items as far as it got.
		/// </summary>
		private void AddOrRemoveItems(IList<string> items)
		{
			try
			{
				items = items.Distinct<string>().ToList<string>();
				// An empty grid is filled straight from the new paths, skipping the comparison;
				// when both lists are empty the else branch runs and changes nothing.
				if (this.Items.Count == 0 && items.Count != 0)
				{
					this.Items = new ObservableCollection<BackupSetModel>(this.FormatBackupSets(items));
					this.Items = new ObservableCollection<BackupSetModel>(this.Items.OrderBy((BackupSetModel x) => x.Type).ThenBy((BackupSetModel x) => x.FileName));
				}
				else
				{
					IList<string> newList = items.Select((string a) => a).ToList<string>();
					// removedList holds paths present now but not in oldList, which are the rows
					// to add; newlist holds paths that dropped out of oldList, which are the rows
					// to remove.
					IList<string> removedList = newList.Except(this.oldList).ToList<string>();
					IList<string> newlist = this.oldList.Except(newList).ToList<string>();
					if (removedList.Count > 0)
					{
						foreach (BackupSetModel backupListItem in new ObservableCollection<BackupSetModel>(this.FormatBackupSets(removedList)))
						{
							this.Items.Add(backupListItem);
						}
					}
					if (newlist.Count > 0)
					{
						// Walks backwards so RemoveAt does not shift rows that are still to be
						// checked.
						for (int i = this.Items.Count - 1; i >= 0; i--)
						{
							// A row matches either on its name without a trailing backslash, so
							// "C:\Data\" matches "C:\Data", or on its exact name when that name is
							// a rooted path.
							if (newlist.Contains(this.Items[i].FileName.TrimEnd(new char[] { '\\' })) || (newlist.Contains(this.Items[i].FileName) && Path.IsPathRooted(this.Items[i].FileName)))
							{
								this.Items.RemoveAt(i);
							}
						}
					}
					BackupGridViewModel.UpdateSelection(newList.ToList<string>(), removedList.ToList<string>());
					// Drops duplicate rows whose FileName differs only in case, keeping the first
					// one, then sorts by Type and FileName the same way as the first fill.
					List<BackupSetModel> distinctItems = this.Items.GroupBy((BackupSetModel o) => o.FileName, StringComparer.OrdinalIgnoreCase).Select((IGrouping<string, BackupSetModel> g) => g.First<BackupSetModel>()).ToList<BackupSetModel>();
					this.Items = new ObservableCollection<BackupSetModel>(distinctItems.OrderBy((BackupSetModel x) => x.Type).ThenBy((BackupSetModel x) => x.FileName));
				}
			}
			catch (Exception ex)
			{
				base.ObjUtil.Write_UITrace("Error in BackupGridViewModel.AddOrRemoveItems " + ex.Message);
			}
		}

		private void ModifyBackupSetExecute(object obj)
		{
			TreeViewWindow treeViewWindow = null;
			// The dialog offers files only for Backup with the mapped-drive grid visible, files
			// and network for Network, and everything otherwise; the current selection is passed
			// in so it shows as checked.
			if (this.BackupControlType == BackupControlType.Backup && BackupGridViewModel.IsMappedDriveGridVisible)
			{
				treeViewWindow = new TreeViewWindow(LocalizationUtility.GetLocalizedMessage("LBLSELECTFILESFORBKP"), "", true, true, true, null, FolderSelectionType.File, false, this.SelectedTreeViewItems.ToList<string>(), FileSelectionType.None, true, "");
			}
			else if (this.BackupControlType == BackupControlType.Network)
			{
				treeViewWindow = new TreeViewWindow(LocalizationUtility.GetLocalizedMessage("LBLSELECTFILESFORBKP"), "", true, true, true, null, FolderSelectionType.FileAndNetwork, false, this.SelectedTreeViewItems.ToList<string>(), FileSelectionType.None, true, "");
			}
			else
			{
				treeViewWindow = new TreeViewWindow(LocalizationUtility.GetLocalizedMessage("LBLSELECTFILESFORBKP"), "", true, true, true, null, FolderSelectionType.All, false, this.SelectedTreeViewItems.ToList<string>(), FileSelectionType.None, true, "");
			}
			this.ModifyBackupSetExecute(obj, treeViewWindow);
		}

		private List<string> CreateDefaultBackupset()
		{
			List<string> listoffiles = new List<string>();
			try
			{
				// Below 6 only Desktop and Documents are used; otherwise Music, Pictures and the
				// shell folder queried next are added as well.
				if (ViewModelUtility.GetVersion(2) < 6L)
				{
					listoffiles.Add(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
					listoffiles.Add(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
				}
				else
				{
					listoffiles.Add(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
					listoffiles.Add(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic));
					listoffiles.Add(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
					// 260 characters of buffer for the shell call; the result is kept only when it
					// is longer than one character.
					StringBuilder path = new StringBuilder(260);
					UtilDeclare.SHGetSpecialFolderPath(IntPtr.Zero, path, 14, false);
					if (path.ToString().Length > 1)
					{
						listoffiles.Add(path.ToString());
					}
					listoffiles.Add(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
					string currentOneDrivePath = Util.GetOneDrivePath();
					if (!string.IsNullOrEmpty(currentOneDrivePath))
					{
						// Folders under the OneDrive root are removed and the root is added in
						// their place, so "…\OneDrive\Desktop" gives way to "…\OneDrive".
						listoffiles.RemoveAll((string x) => x.StartsWith(currentOneDrivePath));
						listoffiles.Add(currentOneDrivePath);
					}
				}
				// Empty entries are removed, each path gets a trailing backslash
				// ("C:\Users\a\Music" becomes "C:\Users\a\Music\") and the list is sorted; after
				// an exception the list is returned as built up to that point.
				listoffiles.RemoveAll((string item) => string.IsNullOrEmpty(item));
				listoffiles = listoffiles.Select((string x) => x.EndsWith("\\") ? x : (x + "\\")).ToList<string>();
				listoffiles = listoffiles.OrderBy((string x) => x).ToList<string>();
			}
			catch (Exception ex)
			{
				base.ObjUtil.Write_UITrace("Error in BackupGridViewModel.CreateDefaultBackupset: " + ex.Message);
			}
			return listoffiles;
		}

		/// <summary>
		/// Returns false when a network share lacks credentials and the user does not verify it, or
		/// on any exception, and in both cases SelectedTreeViewItems is left unchanged.
		/// </summary>
		private bool AddNetworkItemstoBackupset(List<string> prevSelectedItems, List<string> newSelectedItems, TreeViewWindow treeViewWindow)
		{
			try
			{
				List<string> oldFilterselectediTems = prevSelectedItems.ToList<string>();
				List<string> newFilterselectediTems = newSelectedItems.ToList<string>();
				DirectoryNodeViewModel networkNode = (from a in treeViewWindow.TreeNodes[0].Children
				where a.Name == "Network"
				select a).FirstOrDefault<DirectoryNodeViewModel>();
				bool networkIsChecked = false;
				if (networkNode != null)
				{
					networkIsChecked = networkNode.IsChecked;
				}
				// The earlier selection is pruned only if there was one and the user either picked
				// something or checked the tree root or its "Network" node.
				if (oldFilterselectediTems.Count<string>() > 0 && (newSelectedItems.Count<string>() > 0 || (treeViewWindow.TreeNodes[0].IsChecked | networkIsChecked)))
				{
					List<string> networkListbk = DirectoryNodeViewModel.SelectedList;
					List<string> networkSelectedItems = new List<string>();
					networkSelectedItems.AddRange(oldFilterselectediTems);
					using (IEnumerator<string> enumerator = oldFilterselectediTems.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							string oldselectedTreeViewItem = enumerator.Current;
							string mapNetPath = oldselectedTreeViewItem;
							if (oldselectedTreeViewItem.StartsWith("\\"))
							{
								string[] splittedPath = oldselectedTreeViewItem.ToLower().Trim(new char[] { '\\' }).Split(new char[]
								{
									'\\'
								});
								// A UNC path is cut to its lowercased server and share:
								// "\\Srv\Share\dir" gives "\\srv\share\". A path with a single
								// segment throws here, which the outer catch turns into false.
								mapNetPath = "\\\\" + splittedPath[0] + "\\" + splittedPath[1] + "\\";
							}
							// An old item is dropped when its share was removed in the tree, when
							// it is missing from DirectoryNodeViewModel.SelectedList, or when its
							// root matches no first-level node.
							if (treeViewWindow.TreeNodes[0].RemovedNodes.Contains(mapNetPath.ToLower()) || !networkListbk.Contains(oldselectedTreeViewItem) || !BackupGridViewModel.PathExistsInTree(treeViewWindow.TreeNodes[0].Children, oldselectedTreeViewItem))
							{
								networkSelectedItems.Remove(oldselectedTreeViewItem);
							}
						}
					}
					newFilterselectediTems = BackupGridViewModel.UpdateSelection(networkSelectedItems, newFilterselectediTems);
				}
				// Each distinct share root, compared without case, is checked once for stored
				// credentials.
				foreach (string networkDrive in (from path in newFilterselectediTems
				where !string.IsNullOrEmpty(path) && path.StartsWith("\\")
				select path).Select((string path) => BackupGridViewModel.GetRootDirectory(path, 2)).Distinct(StringComparer.OrdinalIgnoreCase).ToList<string>())
				{
					if (networkDrive.StartsWith("\\"))
					{
						MapDriveUNCInfo userInfo = base.ObjUtil.ReadMapInformation("", networkDrive, false, true);
						if (userInfo == null)
						{
							// When nothing is stored for the full root, the lookup is retried with
							// the server name alone.
							userInfo = base.ObjUtil.ReadMapInformation("", networkDrive.Trim(new char[] { '\\' }).Split(new char[]
							{
								'\\'
							})[0], false, true);
						}
						// Missing credentials or an empty user name or password opens the modal
						// verify window; a failed verification ends the whole method with false.
						if (userInfo == null || string.IsNullOrEmpty(userInfo.UserName) || string.IsNullOrEmpty(userInfo.Password))
						{
							VerifyNetworkPathWindow window = new VerifyNetworkPathWindow(false, networkDrive)
							{
								Topmost = true
							};
							window.ShowDialog();
							if (!window.status)
							{
								base.ObjUtil.Write_UITrace(" Could not connect to the server: " + networkDrive);
								return false;
							}
						}
					}
				}
				// The selection is rewritten only when it changed: first the window's picks that
				// are not in the filtered list, then the filtered list itself.
				if (newSelectedItems.Except(prevSelectedItems).Count<string>() > 0 || newSelectedItems.Count<string>() != prevSelectedItems.Count<string>())
				{
					this.SelectedTreeViewItems.Clear();
					this.SelectedTreeViewItems.AddRange(treeViewWindow.SelectedItems.Except(newFilterselectediTems).ToList<string>());
					this.SelectedTreeViewItems.AddRange(newFilterselectediTems.Distinct<string>().ToList<string>());
				}
				return true;
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Compares roots only, ignoring case, so "C:\a\b" counts as present when any first-level
		/// node's path has the root "C:"; null or empty input gives false.
		/// </summary>
		private static bool PathExistsInTree(IEnumerable<DirectoryNodeViewModel> firstLevelNodes, string path)
		{
			if (firstLevelNodes != null && !string.IsNullOrEmpty(path))
			{
				string root = BackupGridViewModel.GetPathRoot(path);
				if (!string.IsNullOrEmpty(root))
				{
					return firstLevelNodes.Any((DirectoryNodeViewModel node) => node != null && string.Equals(BackupGridViewModel.GetPathRoot(node.FullPath), root, StringComparison.OrdinalIgnoreCase));
				}
			}
			return false;
		}

		private static string GetPathRoot(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return string.Empty;
			}
			// Gives the UNC root without its trailing backslash for paths starting with a
			// backslash, and the first segment ("C:" for "C:\Users\x\") for the rest.
			if (path.StartsWith("\\"))
			{
				return BackupGridViewModel.GetRootDirectory(path, 2).TrimEnd(new char[]
				{
					'\\'
				});
			}
			return path.TrimEnd(new char[]
			{
				'\\'
			}).Split(new char[]
			{
				'\\'
			})[0];
		}

		/// <summary>
		/// Merges a new selection into the old one so that the newer choice wins between parent and
		/// child: old {"C:\A\B\"} with new {"C:\A\"} gives {"C:\A\"}, and old {"C:\A\"} with new
		/// {"C:\A\B\"} gives {"C:\A\B\"}. On an exception it returns an empty list.
		/// </summary>
		private static List<string> UpdateSelection(List<string> olderSelection, List<string> newSelection)
		{
			List<string> list;
			try
			{
				HashSet<string> hashSet = new HashSet<string>(olderSelection);
				foreach (string newPath in newSelection)
				{
					if (!hashSet.Contains(newPath))
					{
						// Removes old entries that lie under the new path.
						if (hashSet.Any((string path) => BackupGridViewModel.IsChildOf(path, newPath)))
						{
							hashSet.RemoveWhere((string path) => BackupGridViewModel.IsChildOf(path, newPath));
						}
						// Removes old entries that contain the new path.
						if (hashSet.Any((string path) => BackupGridViewModel.IsChildOf(newPath, path)))
						{
							hashSet.RemoveWhere((string path) => BackupGridViewModel.IsChildOf(newPath, path));
						}
					}
				}
				hashSet.UnionWith(newSelection);
				// The set itself compares with case, so entries that differ only in case are
				// reduced here to the first one enumerated.
				list = hashSet.Distinct(StringComparer.OrdinalIgnoreCase).ToList<string>();
			}
			catch
			{
				list = new List<string>();
			}
			return list;
		}

		/// <summary>
		/// A plain case-sensitive prefix test; equal strings return false.
		/// </summary>
		private static bool IsChildOf(string path, string parent)
		{
			return path.StartsWith(parent) && path != parent;
		}

		/// <summary>
		/// Returns true when any selected path is a strict ancestor of the OneDrive folder; the
		/// folder itself is never compared, and an empty list or an exception gives false.
		/// </summary>
		private bool CheckOneDriveParentInBkpSet(DirectoryInfo oneDriveDirectory, List<string> selectedFiles)
		{
			bool result;
			try
			{
				foreach (string selectedFile in selectedFiles)
				{
					DirectoryInfo tmpDirectory = oneDriveDirectory;
					DirectoryInfo d = new DirectoryInfo(selectedFile);
					while (tmpDirectory.Parent != null)
					{
						// Both forms are compared because a drive root keeps its backslash: the
						// parent "C:\" matches a selected "C:\" only untrimmed, while "C:\Users\a"
						// matches "C:\Users\a\" only trimmed.
						if (tmpDirectory.Parent.FullName == d.FullName.TrimEnd(new char[]
						{
							'\\'
						}) || tmpDirectory.Parent.FullName == d.FullName)
						{
							return true;
						}
						tmpDirectory = tmpDirectory.Parent;
					}
				}
				result = false;
			}
			catch (Exception ex)
			{
				base.ObjUtil.Write_Trace("Error in BackupViewModel.CheckOneDriveParentInBkpSet" + (((ex != null) ? ex.ToString() : null) ?? ""));
				result = false;
			}
			return result;
		}

		private void VmService_BackupRestartEvent()
		{
			string serverValue = string.Empty;
			GlobalOperation globalOp = new GlobalOperation();
			if (this.IsDataBackingUp)
			{
				base.ObjUtil.ReadUserProfile(globalOp.sAppPath + "IBCOMMON\\" + globalOp.sUsername + "\\", ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "BACKUPTYPE", ref serverValue);
				// Only ONLINE_INT or ONLINE_SCH backup types ask the user; declining returns
				// before the new content is sent.
				if (serverValue == "ONLINE_INT" || serverValue == "ONLINE_SCH")
				{
					if (!BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_BKP_INPROGRESS"), PopupType.Question, WindowType.Backup, false))
					{
						return;
					}
					string cmdData = string.Format("<item username=\"{0}\" optype=\"{1}\"/>", globalOp.sUsername, "backup");
					TCPClientOperations.Instance.SendMessage(new ApplicationCommand("MAINUI", ApplicationCommands.LoginProgress, cmdData, Process.GetCurrentProcess().Id, "Default BackupSet_" + Environment.UserName));
					// Pauses the calling thread for one second between the progress message and
					// stopping the backup.
					Thread.Sleep(1000);
					this.StopBackup("98");
				}
			}
			// Runs whether or not a backup was stopped: reads the default set for the current
			// profile and sends it as an Add change.
			List<string> backupContent = new List<string>();
			string currentProfileName = Util.StripSpecialChars(Util.GetCurrentProfilename());
			string backsetname = "Default BackupSet_" + currentProfileName;
			base.ObjUtil.GetBackupSetContent(backsetname, globalOp.sUsername, ref backupContent);
			TCPClientOperations.Instance.SendMessage(new BackupSetContentChanged(globalOp.sUsername, backsetname, false, BackupSetChangeType.Add, backupContent, string.Empty, EnumRequestSource.UI)
			{
				ProfileName = currentProfileName
			});
		}

		/// <summary>
		/// Does nothing unless a backup is in progress; the abort value goes under the scheduled or
		/// manual key according to SchBackupIsRunning, and backup events are deregistered after the
		/// progress view stops.
		/// </summary>
		public void StopBackup(string abortValue)
		{
			GlobalOperation globalOp = new GlobalOperation();
			if (ViewModelService.Instance.IsBackupInProgress)
			{
				if (ViewModelService.Instance.SchBackupIsRunning)
				{
					base.ObjUtil.WriteUserProfile(globalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "ABORT_REASON_sch", abortValue);
				}
				else
				{
					base.ObjUtil.WriteUserProfile(globalOp.sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "ABORT_REASON_backup", abortValue);
				}
				base.ObjUtil.Write_UITrace("BackupSet changed.Terminating the Backup Process");
				BackupViewModelService.Instance.IsProgressMainGridVisible = false;
				ProgressViewModel.Instance.StopBackup();
				this.DeRegisterBackupEvents();
			}
		}
	}
}
