/*
 * A user control that exposes two string dependency properties, LineOne and LineTwo. Each defaults
 * to an empty string and can be set or bound from markup like any WPF property.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriveDor.Views.UserControls.Custom_Controls
{
    /// <summary>
    /// Interaction logic for BalloonToolTip.xaml
    /// </summary>
    public partial class BalloonToolTip : UserControl
    {
        public BalloonToolTip()
        {
            InitializeComponent();
        }

        #region LineOne

        public string LineOne
        {
            // The CLR wrapper only forwards to GetValue and SetValue. WPF bindings skip it, so
            // logic added here would not run on bound updates.
            get { return (string)GetValue(LineOneProperty); }
            set { SetValue(LineOneProperty, value); }
        }

        /// <summary>
        /// The default metadata makes an unset line read as an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty LineOneProperty =
            DependencyProperty.Register(nameof(LineOne), typeof(string), typeof(BalloonToolTip),
                new PropertyMetadata(string.Empty));

        #endregion

        #region LineTwo

        public string LineTwo
        {
            get { return (string)GetValue(LineTwoProperty); }
            set { SetValue(LineTwoProperty, value); }
        }

        public static readonly DependencyProperty LineTwoProperty =
            DependencyProperty.Register(nameof(LineTwo), typeof(string), typeof(BalloonToolTip),
                new PropertyMetadata(string.Empty));
        #endregion
    }
}
