/*
 * Code-behind for the Wi-Fi network login view; its constructor only builds the controls declared
 * in XAML.
 */
using System.Windows.Controls;

namespace DralaTec.UserControls.LoginViews
{
    /// <summary>
    /// Interaction logic for WiFiNetworkLoginControl.xaml
    /// </summary>
    public partial class WiFiNetworkLoginMainControl : UserControl
    {
        public WiFiNetworkLoginMainControl()
        {
            InitializeComponent();
        }
    }
}
