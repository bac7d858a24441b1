/*
 * Code-behind for the online trash restore view. It hands its RestoreGridViewModel to the tree
 * control. Its refresh handler flags a context-menu refresh on that view model.
 */
using TreeControls.Tree;
using BriveDor.ViewModels;
using BriveDor.ViewModels.Restore;
using System.Windows;
using System.Windows.Controls;

namespace DralaTec.UserControls.RestoreViews
{
    /// <summary>
    /// Interaction logic for RestoreOnlineTrashControl.xaml
    /// </summary>
    public partial class RestoreOnlineTrashControl : UserControl
    {
        private RestoreGridViewModel restoreGridVM;

        public RestoreOnlineTrashControl()
        {
            InitializeComponent();
            // This is a direct cast: a null DataContext gives a null model, and any other type
            // throws InvalidCastException.
            _tree.Model = (RestoreGridViewModel)DataContext;

        }

        private void RefreshItems(object sender, RoutedEventArgs e)
        {
            // The view model is looked up once and cached. Later calls reuse it even if
            // DataContext changes afterwards.
            if (restoreGridVM == null)
                restoreGridVM = DataContext as RestoreGridViewModel;
            if (restoreGridVM != null)
                restoreGridVM.IsContextMenuRefreshClicked = true;
        }
    }
}
