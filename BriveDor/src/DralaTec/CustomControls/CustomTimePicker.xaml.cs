/*
 * Implements a 12-hour time picker with hour, minute and AM/PM parts, each selected by a toggle
 * button and shown in a text box. Arrow buttons and the Up/Down keys step whichever part is
 * checked, wrapping at the ends. Digit keys type into the hour or minute box through
 * UpdateHourText and UpdateMinText, and the lost-focus handlers pad typed values to two digits. On
 * load the boxes are filled from the current clock if any of them is blank. Mouse capture on the
 * control's subtree lets a click outside it reset the hour button's brush and release the capture.
 */
namespace DralaTec.CustomControls {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for CustomTimePicker.xaml
    /// </summary>
    public partial class CustomTimePicker : UserControl {

        public CustomTimePicker() {
            InitializeComponent();
        }

		/// <summary>
		/// Steps the checked part up by one. The text boxes are the only state, so each step parses
		/// the current text. Hours wrap from 12 to 01 and minutes from 59 to 00, while AM/PM simply
		/// toggles. Any parse failure is swallowed and leaves the text as it was.
		/// </summary>
		private void Up_Click(object sender, RoutedEventArgs e) {
            try {
                if (HrBtn.IsChecked == true) {
                    BrushConverter brushConverter = new BrushConverter();
                    HrBtn.Background = (Brush)brushConverter.ConvertFrom("#0071BC");
                    int Hour = int.Parse(HrTxt.Text);
                    // Resetting to 0 here lets the increment below produce 1, so 12 is followed by
                    // 01 rather than 13.
                    if (Hour == 12) {
                        Hour = Hour - Hour;
                    }
                    Hour++;
                    // Pads single digits with a leading zero, so 9 becomes "09".
                    HrTxt.Text = Hour.ToString().Length > 1 ? Hour.ToString() : "0" + Hour.ToString();
                } else if (MinBtn.IsChecked == true) {
                    BrushConverter brushConverter = new BrushConverter();
                    MinBtn.Background = (Brush)brushConverter.ConvertFrom("#0071BC");
                    int Min = int.Parse(MinTxt.Text);
                    if (Min == 59) {
                        // -1 plus the increment below gives 0, which wraps 59 to 00.
                        Min = -1;
                    }
                    Min++;
                    if (Min.ToString().Length == 1) {
                        MinTxt.Text = "0" + Min.ToString();
                    } else {
                        MinTxt.Text = Min.ToString();
                    }
                } else if (AmPmBtn.IsChecked == true) {
                    if (AmPmTxt.Text == "AM") {
                        AmPmTxt.Text = "PM";
                    } else {
                        AmPmTxt.Text = "AM";
                    }
                }
            }
            catch (Exception) {
            }
		}

		/// <summary>
		/// Mirrors Up_Click. Hours step down with 01 (or 00) wrapping to 12, minutes step down with
		/// 00 wrapping to 59, and AM/PM toggles the same way as going up.
		/// </summary>
		private void Down_Click(Object sender, RoutedEventArgs e) {
            try {
                if (HrBtn.IsChecked == true) {
                    BrushConverter brushConverter = new BrushConverter();
                    HrBtn.Background = (Brush)brushConverter.ConvertFrom("#0071BC");
                    int Hour = int.Parse(HrTxt.Text);
                    if (Hour == 1 || Hour == 0) {
                        // 13 minus the decrement below gives 12, and 0 is included so that an hour
                        // box holding 00 also lands on 12.
                        Hour = 13;
                    }
                    Hour--;
                    HrTxt.Text = Hour.ToString().Length > 1 ? Hour.ToString() : "0" + Hour.ToString();
                } else if (MinBtn.IsChecked == true) {
                    BrushConverter brushConverter = new BrushConverter();
                    HrBtn.Background = (Brush)brushConverter.ConvertFrom("#0071BC");
                    int Min = int.Parse(MinTxt.Text);
                    if (Min == 0) {
                        // 60 minus the decrement below gives 59, which wraps 00 to 59.
                        Min = 60;
                    }
                    Min--;
                    if (Min.ToString().Length == 1) {
                        MinTxt.Text = "0" + Min.ToString();
                    } else {
                        MinTxt.Text = Min.ToString();
                    }
                } else if (AmPmBtn.IsChecked == true) {
                    if (AmPmTxt.Text == "AM") {
                        AmPmTxt.Text = "PM";
                    } else {
                        AmPmTxt.Text = "AM";
                    }
                }
            }
            catch (Exception) {
            }
		}

        /// <summary>
        /// Fills all three boxes from the current local time only when at least one is blank, so
        /// values already set are kept. For example, 14:05 gives Hour 2, "PM", "02" and "05", while
        /// 00:30 gives Hour 0, which becomes 12 AM.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((string.IsNullOrWhiteSpace(HrTxt.Text) || string.IsNullOrWhiteSpace(MinTxt.Text) || string.IsNullOrWhiteSpace(AmPmTxt.Text)))
                {
                    int Hour = 0;
                    if (DateTime.Now.Hour >= 12)
                    {
                        Hour = DateTime.Now.Hour - 12;
                        AmPmTxt.Text = "PM";

                    }
                    else
                    {
                        Hour = DateTime.Now.Hour;
                        AmPmTxt.Text = "AM";
                    }
                    if (Hour == 0)
                    {
                        Hour = 12;
                    }
                    HrTxt.Text = Hour < 10 ? "0" + Hour : Hour.ToString();
                    MinTxt.Text = DateTime.Now.Minute < 10 ? "0" + DateTime.Now.Minute : DateTime.Now.Minute.ToString();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Captures the mouse to this control and its children and registers the outside-click
        /// handler, so a press anywhere else is routed to HandleClickOutsideOfControl.
        /// </summary>
        private void MouseEvent_handle(object sender, RoutedEventArgs e)
        {
            Mouse.Capture(this, CaptureMode.SubTree);
            AddHandler();
        }

        private void AddHandler()
        {
            // The final true registers the handler even for events already marked handled.
            AddHandler(System.Windows.Input.Mouse.PreviewMouseDownOutsideCapturedElementEvent, new MouseButtonEventHandler(HandleClickOutsideOfControl), true);
        }

        /// <summary>
        /// Runs on a mouse press outside the captured control. It puts the hour button on a
        /// different brush from the one the arrows apply, then releases capture so later clicks
        /// reach other elements.
        /// </summary>
        private void HandleClickOutsideOfControl(object sender, MouseEventArgs e)
        {
            BrushConverter brushConverter = new BrushConverter();
            HrBtn.Background = (Brush)brushConverter.ConvertFrom("#6693B1");
            this.ReleaseMouseCapture();
        }

        #region Validtion for onkeyDown

        private void Grid1_IsMouseCaptureWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A false new value means capture has left the control's subtree, so this does the
            // same reset as HandleClickOutsideOfControl.
            if (!((bool)e.NewValue))
            {
                BrushConverter brushConverter = new BrushConverter();
                HrBtn.Background = (Brush)brushConverter.ConvertFrom("#6693B1");
                this.ReleaseMouseCapture();
            }

        }


        /// <summary>
        /// Up and Down reuse the click handlers with a null sender, which they never read, and
        /// return so the key is not also taken as input. Other keys go to whichever part is
        /// checked: digits go to the hour or minute box, and for AM/PM only key codes 80 or 112 and
        /// 65 or 97 change the text.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                Up_Click(null, e);
                return;
            }
            else if (e.Key == Key.Down)
            {
                Down_Click(null, e);
                return;
            }

            if (HrBtn.IsChecked == true)
            {
                if (((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)))
                {
                    // Windows virtual-key codes for numpad digits start at 96, and top-row digits
                    // start at 48, the character code of '0'. Subtracting 48 maps a numpad key
                    // onto the same digit character: NumPad7 is 103, and 103 minus 48 gives 55,
                    // which is '7'.
                    if (KeyInterop.VirtualKeyFromKey(e.Key) >= 96)
                    {
                        UpdateHourText(Convert.ToChar(KeyInterop.VirtualKeyFromKey(e.Key) - 48));
                    }
                    else
                    {
                        UpdateHourText(Convert.ToChar(KeyInterop.VirtualKeyFromKey(e.Key)));
                    }

                }
            }
            else if (MinBtn.IsChecked == true)
            {
                if (((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)))
                {
                    if (KeyInterop.VirtualKeyFromKey(e.Key) >= 96)
                    {
                        UpdateMinText(Convert.ToChar(KeyInterop.VirtualKeyFromKey(e.Key) - 48));
                    }
                    else
                    {
                        UpdateMinText(Convert.ToChar(KeyInterop.VirtualKeyFromKey(e.Key)));
                    }
                }
            }
            else if (AmPmBtn.IsChecked == true)
            {
                int KeyValue = KeyInterop.VirtualKeyFromKey(e.Key);

                if (KeyValue == 80 || KeyValue == 112)
                {
                    AmPmTxt.Text = "PM";
                }
                else if (KeyValue == 65 || KeyValue == 97)
                {
                    AmPmTxt.Text = "AM";
                }
            }
        }

        /// <summary>
        /// Builds a typed minute. If the box already holds two characters, the value restarts from
        /// the new digit; otherwise the digit is appended. Values from 0 to 59 are kept, with
        /// one-digit values shown after a leading space, and anything larger restarts from the key
        /// alone. For example, " 3" then 5 gives "35", "35" then 7 gives " 7", and " 6" then 5
        /// gives 65, which becomes " 5".
        /// </summary>
        private void UpdateMinText(char key)
        {
            string value = string.Empty;
            if (MinTxt.Text.Trim().Length >= 2)
            {
                value = key.ToString();
            }
            else
            {
                value = MinTxt.Text.Trim() + key.ToString();
            }
            int val = Convert.ToInt32(value);



            if (val >= 0 && val <= 59)
            {
                if (value.Length == 2)
                {
                    MinTxt.Text = value;
                }
                else
                {
                    MinTxt.Text = " " + value;
                }

            }
            else
            {
                MinTxt.Text = " " + key;
            }
        }

        /// <summary>
        /// Uses the same scheme for hours with a range of 1 to 12. "00" becomes "12", while a lone
        /// 0 falls to the else branch and shows as " 0" until HrBtn_LostFocus turns it into 12. For
        /// example, " 1" then 2 gives "12", and " 1" then 5 gives 15, which is out of range and
        /// becomes " 5".
        /// </summary>
        private void UpdateHourText(char key)
        {
            string value = string.Empty;
            if (HrTxt.Text.Trim().Length >= 2)
            {
                value = key.ToString();
            }
            else
            {
                value = HrTxt.Text.Trim() + key.ToString();
            }

            if (value == "00")
            {
                HrTxt.Text = "12";
            }
            else
            {
                int val = Convert.ToInt32(value);

                if (val > 0 && val <= 12)
                {
                    if (value.Length == 2)
                    {
                        HrTxt.Text = value;
                    }
                    else
                    {
                        HrTxt.Text = " " + value;
                    }

                }
                else
                {
                    HrTxt.Text = " " + key;
                }
            }
        }

        #endregion

        #region LrstFocus

        private void HrBtn_LostFocus(object sender, RoutedEventArgs e)
        {
            // Convert.ToInt32 accepts the leading space that UpdateHourText adds. Here 0 becomes
            // 12 and 1 to 9 gain a leading zero, so " 5" becomes "05", and the hour button is then
            // unchecked.
            int HrVal = Convert.ToInt32(HrTxt.Text);
            if (HrVal == 0)
            {
                HrTxt.Text = "12";
            }
            else if (HrVal > 0 && HrVal <= 9)
            {
                HrTxt.Text = "0" + HrVal;
            }

            HrBtn.IsChecked = false;
        }

        private void MinBtn_LostFocus(object sender, RoutedEventArgs e)
        {
            // Pads a typed minute from 0 to 9 to two digits, so " 7" becomes "07". Unlike the hour
            // handler, it leaves MinBtn checked.
            int MinVal = Convert.ToInt32(MinTxt.Text);
            if (MinVal >= 0 && MinVal <= 9)
            {
                MinTxt.Text = "0" + MinVal;
            }
        }

        #endregion

    }

}
