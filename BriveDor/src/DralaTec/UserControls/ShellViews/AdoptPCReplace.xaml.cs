/*
 * Code-behind for the AdoptPCReplace view; its constructor only builds the controls declared in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace DralaTec.UserControls.ShellViews
{
    /// <summary>
    /// Interaction logic for AdoptPCReplace.xaml
    /// </summary>
    public partial class AdoptPCReplace : UserControl
    {
        public AdoptPCReplace()
        {
            InitializeComponent();
        }
    }
}
