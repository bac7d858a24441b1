/*
 * Code-behind for the login view: it offers username autocomplete through the lbSuggestion list
 * box and pushes the password into a ShellViewModel held as DataContext. Each username edit
 * refreshes the view model's name list and filters it by prefix into the suggestion list. Mouse
 * clicks, Enter and selection copy a suggestion back into the text box, with UserName_Changed
 * detached meanwhile so the copy does not refilter. A CapsLock tooltip on the password box is
 * created on key down and cleared on password edits, and a null ToolTip marks "no warning shown".
 */
using BriveDor.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace DralaTec.UserControls.LoginViews
{
    public partial class LoginControl : UserControl
    {
        /// <summary>
        /// Latest AutoCompSource reference fetched in UserName_Changed, which is the only place it
        /// is read.
        /// </summary>
        private ObservableCollection<string> nameList;

        public LoginControl()
        {
            InitializeComponent();

            unameTxtBox.TextChanged += new TextChangedEventHandler(UserName_Changed);
            unameTxtBox.PreviewKeyDown += new KeyEventHandler(unameTxtBox_KeyDown);
            // The preview (tunnelling) event lets the root see every left click inside the control
            // before child elements handle it.
            loginControlUserControl.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(anywhere_click);

        }

        private void anywhere_click(object sender, MouseButtonEventArgs e)
        {
            LoginControl parent = sender as LoginControl;
            // A click whose mouse capture is inside the username box belongs to that box, so the
            // suggestion list stays open.
            if (parent != null && parent.unameTxtBox.IsMouseCaptureWithin)
            {
                return;
            }
            if (lbSuggestion.Visibility == Visibility.Visible)
            {
                unameTxtBox.Focus();
                lbSuggestion.Visibility = Visibility.Hidden;
            }
        }

        private void lbSuggestion_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (lbSuggestion.ItemsSource != null)
            {
                // Detaching the handler stops the Text assignment below from refiltering and
                // reopening the list; delegates compare equal by target and method, so removing a
                // new instance works.
                unameTxtBox.TextChanged -= new TextChangedEventHandler(UserName_Changed);
                // SelectedIndex -1 means nothing is selected, so the typed text is kept.
                if (lbSuggestion.SelectedIndex != -1)
                {
                    unameTxtBox.Text = lbSuggestion.SelectedItem.ToString();
                }
                unameTxtBox.TextChanged += new TextChangedEventHandler(UserName_Changed);

                lbSuggestion.Visibility = Visibility.Hidden;
                unameTxtBox.Focus();
            }
        }

        private void Password_Changed(object sender, RoutedEventArgs e)
        {

            object senderObj = this.DataContext;
            if (senderObj != null)
            {

                // Once the password is non-empty, any open CapsLock tooltip is closed. ToolTip is
                // then reset to null so the next CapsLock key down builds a fresh one.
                if ((this.passwordBox.ToolTip as ToolTip) != null)
                {
                    if (!string.IsNullOrEmpty(passwordBox.Password))
                    {
                        (this.passwordBox.ToolTip as ToolTip).IsOpen = false;
                    }
                }
                passwordBox.ToolTip = null;
                // Keeps the caret at the end of the password after each change.
                if (EditingCommands.MoveToLineEnd.CanExecute(null, passwordBox))
                {
                    EditingCommands.MoveToLineEnd.Execute(null, passwordBox);
                }

                (senderObj as ShellViewModel).PassWord = passwordBox.Password;
            }
        }


        private void AutoLogin_PasswordChanged(object sender, TextChangedEventArgs e)
        {
            object senderObj = this.DataContext;
            if (senderObj != null)
            {
                ShellViewModel objViewModel = senderObj as ShellViewModel;
                // Copies the view model's stored password into the box, the reverse of
                // Password_Changed.
                passwordBox.Password = objViewModel.PassWord;
                if (EditingCommands.MoveToLineEnd.CanExecute(null, passwordBox))
                {
                    EditingCommands.MoveToLineEnd.Execute(null, passwordBox);
                }
            }
        }

        private void UserName_Changed(object sender, TextChangedEventArgs e)
        {
            object senderObj = this.DataContext;
            if (senderObj != null)
            {
                ShellViewModel objViewModel = senderObj as ShellViewModel;
                // No filtering runs while the view model reports it is loading.
                if (!objViewModel.IsItLoading)
                {
                    #region AutoFill
                    string strTemp = unameTxtBox.Text;
                    List<string> lstTemp = new List<string>();
                    lstTemp.Clear();
                    // Refreshes the name list before AutoCompSource is read.
                    objViewModel.Getusernames();
                    nameList = objViewModel.AutoCompSource;
                    //pop up including the entered txt
                    if (nameList != null)
                    {
                        foreach (string strTempList in nameList)
                        {
                            // A name is offered when the text is non-empty, differs from the name
                            // and is its prefix (case-sensitive). With names "anna", "andrew" and
                            // "bob", typing "an" offers "anna" and "andrew". Typing "anna" offers
                            // nothing, because the exact match is excluded.
                            if (!string.IsNullOrEmpty(unameTxtBox.Text) && strTempList != strTemp && strTempList.StartsWith(strTemp))
                            {
                                lstTemp.Add(strTempList);
                            }
                        }
                    }
                    // The list shows only when something matched. Otherwise it is hidden and its
                    // source cleared.
                    if (lstTemp.Count > 0)
                    {
                        lbSuggestion.ItemsSource = lstTemp;
                        lbSuggestion.Visibility = Visibility.Visible;
                    }
                    else if (unameTxtBox.Text.Equals(""))
                    {
                        lbSuggestion.Visibility = Visibility.Hidden;
                        lbSuggestion.ItemsSource = null;

                    }
                    else
                    {
                        lbSuggestion.Visibility = Visibility.Hidden;
                        lbSuggestion.ItemsSource = null;
                    }
                    #endregion
                }
            }
        }


        #region Capslock key operations

        //To inform that the capslock key is on
        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Tests the CapsLock toggle state, not whether the key is currently held.
            if ((Keyboard.GetKeyStates(Key.CapsLock) & KeyStates.Toggled) == KeyStates.Toggled)
            {
                // A non-null ToolTip means the warning already exists, so repeated key presses do
                // not stack tooltips.
                if (passwordBox.ToolTip == null)
                {
                    ToolTip objTooltip = new ToolTip();
                    objTooltip.Content = "Warning: CapsLock is on";
                    objTooltip.PlacementTarget = sender as UIElement;
                    objTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                    passwordBox.ToolTip = objTooltip;
                    objTooltip.IsOpen = true;
                }
            }
            else
            {
                // With CapsLock off, any warning is closed and removed.
                var tooltip = passwordBox.ToolTip as ToolTip;
                if (tooltip != null)
                {
                    tooltip.IsOpen = false;
                }
                passwordBox.ToolTip = null;
            }

        }
        #endregion

        #region Auto fill
        private void lbSuggestion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbSuggestion.ItemsSource != null)
            {
                lbSuggestion.KeyDown += new KeyEventHandler(lbSuggestion_KeyDown);
                unameTxtBox.TextChanged -= new TextChangedEventHandler(UserName_Changed);
                if (lbSuggestion.SelectedIndex != -1)
                {
                    unameTxtBox.Text = lbSuggestion.SelectedItem.ToString();
                    var parent = sender as ListBox;
                    // Mouse capture means the selection came from a click, which closes the list.
                    // Arrow-key selection leaves it open for further navigation.
                    if (parent != null && parent.IsMouseCaptured)
                    {
                        lbSuggestion.Visibility = Visibility.Hidden;
                        unameTxtBox.Focus();
                    }
                }
                unameTxtBox.TextChanged += new TextChangedEventHandler(UserName_Changed);
            }
        }

        private void lbSuggestion_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender == lbSuggestion )
            {
                if (e.Key == Key.Return)
                {
                    // Marking keys handled stops the ListBox's own handling of Enter and the arrow
                    // keys.
                    e.Handled = true;
                    if (lbSuggestion.SelectedItem != null)
                    {
                        unameTxtBox.Text = lbSuggestion.SelectedItem.ToString();
                    }
                    lbSuggestion.Visibility = Visibility.Hidden;
                }
                if (e.Key == Key.Down)
                {
                    e.Handled = true;
                    lbSuggestion.Items.MoveCurrentToNext();
                }
                if (e.Key == Key.Up)
                {
                    e.Handled = true;
                    lbSuggestion.Items.MoveCurrentToPrevious();
                }
            }
        }

        private void unameTxtBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                // Down in the username box moves focus into the list, so later arrow and Enter
                // keys reach lbSuggestion_KeyDown.
                lbSuggestion.Focus();
            }
        }
        #endregion

    }
}
