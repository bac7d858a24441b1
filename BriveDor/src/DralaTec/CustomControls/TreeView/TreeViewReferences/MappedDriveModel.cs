/*
 * Supplies children for a tree of network and removable drives and their contents, expanded one
 * level at a time. An empty path yields a single RootItem. Expanding that root yields one
 * DirectoryItem per drive. Expanding any other node lists its directory on a worker thread through
 * GetFilesFolders while UI messages keep pumping, then yields folders before files, each group
 * sorted by Name. Items that match the exclusion lists are flagged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using GarviNix.AppResource;
using GarviNix.Utility;
using BriveDor.ViewModels.Utility;
using TreeView.Controls.Tree;
using BriveDor.ViewModels.Settings;

namespace DralaTec.CustomControls.TreeView.TreeViewReferences
{
	public class MappedDriveModel : ITreeModel
	{
		private List<BaseItem> _itemsToRead;

		public const int MAX_PATH = 3072;

		public const int MAX_ALTERNATE = 14;

		private Util objUtil;

		private bool _cancelthreads;

		public string RootStr;

		internal List<string> ExcludedFolders { get; set; }

		internal List<string> ExcludedFiles { get; set; }

		internal List<string> PartialExcludedFolders { get; set; }

		internal List<string> PartialExcludedFiles { get; set; }

		private ExtendedList<string> excluded_paths = new ExtendedList<string>();

		private string IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");

		private Dictionary<string, DriveType> DrivesInfo = new Dictionary<string, DriveType>();

		public MappedDriveModel(string str, Dictionary<string, DriveType> drivesInfo)
		{
			RootStr = str;
			objUtil = new Util(Util.GetLocalPath(), Application.StartupPath);
			DrivesInfo = drivesInfo;
			ExcludedFolders = new List<string>();
			ExcludedFiles = new List<string>();
			PartialExcludedFolders = new List<string>();
			PartialExcludedFiles = new List<string>();
		}

		/// <summary>
		/// True when the path equals any entry in ExcludedFolders or ExcludedFiles, ignoring case;
		/// both lists are checked whatever the item kind.
		/// </summary>
		private bool CheckIfExcluded(string str)
		{
			if (!ExcludedFolders.Contains(str, StringComparer.InvariantCultureIgnoreCase))
			{
				return ExcludedFiles.Contains(str, StringComparer.InvariantCultureIgnoreCase);
			}
			return true;
		}

		/// <summary>
		/// The worker loop reads this on each entry; setting it true ends the current listing
		/// early, and the partial result is still yielded.
		/// </summary>
		public bool CancelThreads
		{
			get
			{
				return this._cancelthreads;
			}
			set
			{
				this._cancelthreads = value;
			}
		}

		[DllImport("kernel32", CharSet = CharSet.Unicode)]
		public static extern IntPtr FindFirstFile(string lpFileName, out WIN32_FIND_DATA lpFindFileData);

		/// <summary>
		/// Runs as an iterator, so nothing executes until the caller enumerates, and _itemsToRead
		/// is reset at the start of each enumeration.
		/// </summary>
		public System.Collections.IEnumerable GetChildren(TreePath treePath)
		{
			_itemsToRead = new List<BaseItem>();
			bool excluded = false;
			if (treePath.IsEmpty())
			{
				RootItem rootitem = new RootItem(RootStr)
				{
					IsRoot = true
				};
				yield return rootitem;
				yield break;
			}
			if (treePath.LastNode is RootItem)
			{
				BaseItem itemParent = treePath.LastNode as BaseItem;
				List<DirectoryItem> itemsRoot = new List<DirectoryItem>();
				// Network drives come from the live system list, while removable ones come only
				// from the dictionary given to the constructor; neither is ever marked excluded.
				List<string> ntwkdriveslst = DriveInfo.GetDrives().Where((DriveInfo drive) => drive.DriveType == DriveType.Network).Select((DriveInfo drive) => drive.Name).ToList();
				List<string> removabledriveslst = new List<string>();
				removabledriveslst = DrivesInfo.Where((KeyValuePair<string, DriveType> drive) => drive.Value == DriveType.Removable).Select((KeyValuePair<string, DriveType> drive) => drive.Key).ToList();
				for (int n = 0; n < ntwkdriveslst.Count; n++)
				{
					DirectoryItem ntwkitem = new DirectoryItem(ntwkdriveslst[n], itemParent, 4)
					{
						IsExcluded = excluded
					};
					itemsRoot.Add(ntwkitem);
					ntwkitem.ImageIndex = 4;
					yield return ntwkitem;
				}
				for (int f = 0; f < removabledriveslst.Count; f++)
				{
					DirectoryItem remitem = new DirectoryItem(removabledriveslst[f], itemParent, 4)
					{
						IsExcluded = excluded
					};
					itemsRoot.Add(remitem);
					remitem.ImageIndex = 4;
					yield return remitem;
				}
				yield break;
			}
			List<BaseItem> items = new List<BaseItem>();
			List<BaseItem> lstFiles = new List<BaseItem>();
			BaseItem parent = treePath.LastNode as BaseItem;
			if (parent == null)
			{
				yield break;
			}
			try
			{
				ArrayList param = new ArrayList();
				param.Add(items);
				param.Add(parent);
				param.Add(lstFiles);
				// The lists reach the worker in one ArrayList in a fixed order (folders, parent,
				// files), which GetFilesFolders unpacks by index.
				Thread typethread = new Thread(GetFilesFolders);
				typethread.Start(param);
				// Polls every 10 ms and calls Application.DoEvents so the UI keeps handling
				// messages while the directory is read; the lists are used here only after the
				// worker has ended.
				while (typethread.IsAlive)
				{
					Thread.Sleep(10);
					Application.DoEvents();
				}
			}
			catch (Exception)
			{
			}
			// Folders are sorted and placed ahead of files. For example, folders b and a with file
			// c yield a, b, c.
			items = items.OrderBy((BaseItem item) => item.Name).ToList();
			lstFiles = lstFiles.OrderBy((BaseItem lstItem) => lstItem.Name).ToList();
			items.AddRange(lstFiles);
			_itemsToRead.AddRange(items.ToList());
			Util objutil = new Util(Util.GetLocalPath(), Application.StartupPath);
			foreach (BaseItem item in items)
			{
				if (item is FolderItem)
				{
					// A folder is excluded by an exact listed path or by any
					// PartialExcludedFolders pattern matched through Util.IsItemMatchingWithRegEx.
					if (CheckIfExcluded(item.ItemPath) || Enumerable.Any(PartialExcludedFolders, delegate(string strpath)
					{
						return objutil.IsItemMatchingWithRegEx(strpath, item.ItemPath);
					}))
					{
						item.IsExcluded = true;
					}
				}
				else if (item is FileItem && (CheckIfExcluded(item.ItemPath) || Enumerable.Any(PartialExcludedFiles, delegate(string strpath)
				{
					return objutil.IsItemMatchingWithRegEx(strpath, item.ItemPath);
				})))
				{
					// Files use the same exact lists, but are matched against the
					// PartialExcludedFiles patterns.
					item.IsExcluded = true;
				}
				yield return item;
			}
			yield break;
		}

		private void GetFilesFolders(object parameter)
		{
			try
			{
				// Index 0 receives folders and index 2 receives files; index 1 is the parent whose
				// ItemPath is listed.
				ArrayList directoryArgs = parameter as ArrayList;
				List<BaseItem> items = directoryArgs[0] as List<BaseItem>;
				BaseItem parent = directoryArgs[1] as BaseItem;
				List<BaseItem> lstFiles = directoryArgs[2] as List<BaseItem>;
				foreach (var finfo in FastDirectoryEnumerator.EnumerateFiles(parent.ItemPath))
				{
					if (CancelThreads)
					{
						break;
					}
					// The attribute test uses equality, so only entries whose attributes are
					// exactly Hidden, System and Directory together are skipped.
					if (!finfo.Name.Equals(".") && !finfo.Name.Equals("..") && finfo.Attributes != (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Directory))
					{
						if ((finfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
						{
							items.Add(new FolderItem(finfo.Path, parent));
						}
						else
						{
							lstFiles.Add(new FileItem(finfo.Path, parent));
						}
					}
				}
			}
			catch (Exception exe)
			{
				// An error ends the listing and is written to the trace; items added before the
				// failure are kept.
				objUtil.Write_Trace(exe.ToString());
			}
		}

		/// <summary>
		/// Only files are leaves, so drives and folders always show as expandable.
		/// </summary>
		public bool IsLeaf(TreePath treePath)
		{
			return treePath.LastNode is FileItem;
		}

		public bool IsRoot(TreePath treePath)
		{
			return treePath.LastNode is RootItem;
		}

		public event EventHandler<TreeModelEventArgs> NodesChanged;

		public event EventHandler<TreeModelEventArgs> NodesInserted;

		public event EventHandler<TreeModelEventArgs> NodesRemoved;

		public event EventHandler<TreePathEventArgs> StructureChanged;

		/// <summary>
		/// Sequential Unicode layout of the Win32 find data record, for use with the FindFirstFile
		/// declaration above.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct WIN32_FIND_DATA
		{
			public FileAttributes dwFileAttributes;

			public System.Runtime.InteropServices.FILETIME ftCreationTime;

			public System.Runtime.InteropServices.FILETIME ftLastAccessTime;

			public System.Runtime.InteropServices.FILETIME ftLastWriteTime;

			public uint nFileSizeHigh;

			public uint nFileSizeLow;

			public uint dwReserved0;

			public uint dwReserved1;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
			public string cFileName;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_ALTERNATE)]
			public string cAlternate;
		}
	}
}
