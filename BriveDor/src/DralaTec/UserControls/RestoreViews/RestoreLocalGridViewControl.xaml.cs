/*
 * Code-behind for the local restore grid view. It only builds the control from its XAML and sets
 * no data context, so its bindings use whatever data context it inherits from its parent in the
 * WPF tree.
 */
using TreeControls.Tree;
using System.Windows;
using System.Windows.Controls;

namespace DralaTec.UserControls.RestoreViews
{
    /// <summary>
    /// Interaction logic for RestoreLocalGridViewControl.xaml
    /// </summary>
    public partial class RestoreLocalGridViewControl : UserControl
    {
        private TreeList list;
        private bool shouldTreeItemsRefresh = true;

        public RestoreLocalGridViewControl()
        {
            InitializeComponent();
        }

        private void RefreshItems(object sender, RoutedEventArgs e)
        {
        }
    }
}
