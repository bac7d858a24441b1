using System.Windows;
using System.Windows.Controls;

namespace DralaTec.UserControls.ShellViews
{
    /// <summary>
    /// Interaction logic for AdoptPCHome.xaml
    /// </summary>
    public partial class AdoptPCHome : UserControl
    {
        /// <summary>
        /// Opening screen for adopting a computer; all content comes from XAML.
        /// </summary>
        public AdoptPCHome()
        {
            InitializeComponent();
        }
    }
}
