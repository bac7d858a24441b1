/*
 * Declares four nested delegate signatures for callbacks on the restore grid view model: one takes
 * no arguments, one takes a tree node, and two each take a single boolean flag.
 */
using GarviNix;
using BriveDor.ViewModels;
using BriveDor.ViewModels.BaseViewModels;
using IDUserControlLib.ViewModels;
using GarviNix.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TreeControls.Tree;
using Client.Utility;
using static GarviNix.Utility.GlobalType;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.ViewModels.MessageBoxServices;
using GarviNix.TCP;

namespace BriveDor.ViewModels.Restore
{
	public partial class RestoreGridViewModel : BaseViewModel, ITreeModel
	{
		public delegate void GridViewResetHandler();
		/// <summary>
		/// This is the only signature that takes an object rather than a flag, so a handler
		/// receives the tree node itself.
		/// </summary>
		public delegate void GridViewColumnWidthHandler(TreeControls.Tree.TreeNode t);
		public delegate void IsRestoreTreeLoadComplete(bool IsRestoreCompleted);
		public delegate void IsRestoreTreeAnyItemIsChecked(bool anyItemChecked);
	}
}
