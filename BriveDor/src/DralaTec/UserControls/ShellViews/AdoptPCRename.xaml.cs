/*
 * Code-behind for the AdoptPCRename view; its constructor only builds the controls declared in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace DralaTec.UserControls.ShellViews
{
    /// <summary>
    /// Interaction logic for AdoptPCRename.xaml
    /// </summary>
    public partial class AdoptPCRename : UserControl
    {
        public AdoptPCRename()
        {
            InitializeComponent();
        }
    }
}
