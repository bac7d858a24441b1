/*
 * Code-behind for the Wi-Fi device login view; its constructor only builds the controls declared
 * in XAML.
 */
using System.Windows.Controls;

namespace DralaTec.UserControls.LoginViews
{
    /// <summary>
    /// Interaction logic for WiFiDeviceLoginControl.xaml
    /// </summary>
    public partial class WiFiDeviceLoginMainControl : UserControl
    {
        public WiFiDeviceLoginMainControl()
        {
            InitializeComponent();
        }
    }
}
