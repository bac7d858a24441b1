/*
 * Code-behind for a header user control whose constructor only loads its XAML-defined content.
 */
namespace BriveDor.Views.UserControls.Login.AdoptPC
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AdoptPCHeader.xaml
    /// </summary>
    public partial class AdoptPCHeader : UserControl
    {
        public AdoptPCHeader()
        {
            this.InitializeComponent();
        }
    }
}
