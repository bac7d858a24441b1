using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DralaTec.UserControls.ShellViews
{
    /// <summary>
    /// The adoption window: it shows the current adoption screen of its view model
    /// (AdoptPCWindowViewModel.CurrentVM) through the screens' templates.
    /// </summary>
    public class AdoptPCWindow : Window
    {
        public AdoptPCWindow()
        {
            Title = "Adopt";
            Width = 640;
            Height = 480;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ContentControl current = new ContentControl();
            current.SetBinding(ContentControl.ContentProperty, new Binding("CurrentVM"));
            Content = current;
        }
    }
}
