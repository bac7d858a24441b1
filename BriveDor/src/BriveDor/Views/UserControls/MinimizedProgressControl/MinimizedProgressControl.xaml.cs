/*
 * WPF user control code-behind that loads its XAML-defined layout when constructed.
 */
using System.Windows.Controls;

namespace BriveDor.Views.UserControls.MinimizedProgressControl
{
    /// <summary>
    /// Interaction logic for MinimizedProgressControl.xaml
    /// </summary>
    public partial class MinimizedProgressControl : UserControl
    {
        public MinimizedProgressControl()
        {
            // Named elements declared in the XAML are not available until this call returns.
            InitializeComponent();
        }
    }
}
