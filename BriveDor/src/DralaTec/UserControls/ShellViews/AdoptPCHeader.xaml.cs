using System.Windows.Controls;

namespace DralaTec.UserControls.ShellViews
{
    /// <summary>
    /// Interaction logic for AdoptPCHeader.xaml
    /// </summary>
    public partial class AdoptPCHeader : UserControl
    {
        /// <summary>
        /// Header for the adopt-computer screens; it holds no logic of its own.
        /// </summary>
        public AdoptPCHeader()
        {
            InitializeComponent();
        }
    }
}
