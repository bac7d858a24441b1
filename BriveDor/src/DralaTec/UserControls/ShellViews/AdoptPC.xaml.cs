using System.Windows;
using System.Windows.Controls;

namespace DralaTec.UserControls.ShellViews
{
    /// <summary>
    /// Interaction logic for AdoptPC.xaml
    /// </summary>
    public partial class AdoptPC : UserControl
    {
        /// <summary>
        /// Adopt-computer screen; the device list is declared in the XAML only.
        /// </summary>
        public AdoptPC()
        {
            InitializeComponent();
        }
    }
}
