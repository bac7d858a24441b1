using System.Windows.Controls;

namespace DralaTec.UserControls.LoginViews
{
    /// <summary>
    /// Interaction logic for SSOLoginControl.xaml
    /// </summary>
    public partial class SSOLoginMainControl : UserControl
    {
        /// <summary>
        /// Single sign-on screen; its error text block is declared in the XAML.
        /// </summary>
        public SSOLoginMainControl()
        {
            InitializeComponent();
        }
    }
}
