/*
 * Code-behind for a user control that only loads its XAML-defined content and holds no logic of
 * its own.
 */
namespace DralaTec.UserControls.BackupViews.ArchiveCleanupViews {
    using System.Windows;
    using System.Windows.Controls;


    /// <summary>
    /// Interaction logic for DeleteListControl.xaml
    /// </summary>
    public partial class DeleteListControl : UserControl {
        public DeleteListControl() {
            InitializeComponent();
        }
    }

}
