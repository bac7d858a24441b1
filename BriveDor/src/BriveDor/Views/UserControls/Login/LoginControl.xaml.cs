/*
 * Drives the login form's username and password boxes, pushing typed values into the
 * ShellViewModel that serves as DataContext and offering username completions from its
 * AutoCompSource. Each username edit filters and sorts matching names into the suggestion list.
 * While the user is typing forward, it also fills in the first case-sensitive match with the
 * untyped tail selected. _currentInput holds the text the user actually typed, so arrow keys, Tab,
 * Return, Escape and clicks can restore it or accept the completion. On the password side, a
 * CapsLock tooltip is shown or dropped, the box is cleared on a blocked-access event, and focus
 * moves between the two boxes as the control loads, is re-enabled or shows an error.
 */
using ID.DataManager;
using BriveDor.Utilities;
using BriveDor.ViewModels;
using BriveDor.ViewModels.ViewModelServices;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using IDUserControlLib.ViewModels.Utility;
namespace BriveDor.Views.UserControls.Login
{
    /// <summary>
    /// Interaction logic for LoginControl.xaml
    /// </summary>
    public partial class LoginControl : UserControl
    {
        /// <summary>
        /// Cache of the view model's AutoCompSource, refreshed on every username edit that is not
        /// made while loading.
        /// </summary>
        ObservableCollection<string> nameList;

        /// <summary>
        /// The username as typed, without any auto-filled tail; handlers compare it with the box
        /// text to tell whether a completion is showing, and put it back on Up or Down.
        /// </summary>
        private string _currentInput = "";
        /// <summary>
        /// Last name auto-filled into the box; when the nested TextChanged raised by the fill sees
        /// this same text, it does not try to complete again.
        /// </summary>
        private string _currentSuggestion = "";
        /// <summary>
        /// These three are only written during completion; the selection marks the filled-in tail,
        /// e.g. typed "al" completed to "alice" gives start 2 and length 3.
        /// </summary>
        private string _currentText = "";
        private int _selectionStart;
        private int _selectionLength;

        public LoginControl()
        {
            InitializeComponent();
            // Preview key handling lets Up, Down, Right, Tab, Return and Space be acted on before
            // the text box processes them.
            unameTxtBox.PreviewKeyDown += new KeyEventHandler(unameTxtBox_KeyDown);
            loginControlUserControl.PreviewMouseLeftButtonUp += anywhere_click;
            unameTxtBox.TextChanged += new TextChangedEventHandler(UserName_Changed);

            ViewModelService.Instance.DesktopAccessBlockedEvent += Instance_DesktopAccessBlockedEvent;
        }

        private void Instance_DesktopAccessBlockedEvent()
        {
            // Queued on the control's dispatcher so the password box is changed on its own thread,
            // whichever thread raises the event.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Clear passwordbox since the login is unsuccessful
                passwordBox.Password = "";
            }));
        }

        // Hide the suggestion list when clicked anywhere outside
        private void anywhere_click(object sender, MouseButtonEventArgs e)
        {
            // The handler is attached to the whole control, so sender is this control; a click
            // while the username box holds mouse capture leaves everything as it is.
            if (sender is LoginControl loginControl)
            {
                if (loginControl.unameTxtBox.IsMouseCaptureWithin) // somewhere clicked within control where suggestion textbox present
                    return;
                else
                {
                    // Any other click accepts the whole box text, auto-filled tail included, as
                    // the typed input.
                    _currentInput = unameTxtBox.Text;
                    unameTxtBox.CaretIndex = unameTxtBox.Text.Length;
                }
            }

            if (lbSuggestion.Visibility == Visibility.Visible)
            {
                unameTxtBox.Focus();
                // Clearing the selection raises SelectionChanged, which with no selected index
                // only refocuses the username box.
                lbSuggestion.SelectedItem = null;
                lbSuggestion.Visibility = Visibility.Collapsed;
            }
        }

        private void lbSuggestion_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (lbSuggestion.ItemsSource != null)
            {
                if (lbSuggestion.SelectedIndex != -1)
                {
                    // Setting Text raises UserName_Changed, which may show the list again, so the
                    // collapse below must come after it.
                    unameTxtBox.Text = lbSuggestion.SelectedItem.ToString();
                    _currentInput = unameTxtBox.Text;
                    unameTxtBox.CaretIndex = unameTxtBox.Text.Length;
                }

                lbSuggestion.Visibility = Visibility.Collapsed;
                unameTxtBox.Focus();
            }
        }

        private void Password_Changed(object sender, RoutedEventArgs e)
        {
            // Without a DataContext the password is neither forwarded nor is the tooltip touched.
            object dataContext = DataContext;
            if (dataContext != null)
            {
                // to remove tool tip when password text changed
                if (passwordBox.ToolTip is ToolTip toolTip)
                {
                    if (!string.IsNullOrEmpty(passwordBox.Password)) // escape key pressing sets passwordbox to empty string so we dont want to allow the control to close tooltip 
                        toolTip.IsOpen = false;
                }
                passwordBox.ToolTip = null;
                if (EditingCommands.MoveToLineEnd.CanExecute(null, passwordBox))
                    // To fix the item dissapearing issue on tab key event
                    EditingCommands.MoveToLineEnd.Execute(null, passwordBox);

                (dataContext as ShellViewModel).PassWord = passwordBox.Password;
            }
        }

        /// <summary>
        /// Copies the view model's PassWord into the password box; that assignment raises
        /// PasswordChanged, so Password_Changed writes the same value back to the view model.
        /// </summary>
        private void AutoLogin_PasswordChanged(object sender, TextChangedEventArgs e)
        {
            object dataContext = DataContext;
            if (dataContext != null)
            {
                var shellVM = dataContext as ShellViewModel;
                passwordBox.Password = shellVM.PassWord;
                if (EditingCommands.MoveToLineEnd.CanExecute(null, passwordBox))
                    EditingCommands.MoveToLineEnd.Execute(null, passwordBox);
                // A known username with no password means the user still has to type one, so focus
                // goes to the password box.
                if (!string.IsNullOrEmpty(shellVM.UserName) && string.IsNullOrEmpty(shellVM.PassWord))
                {
                    // Deferred through the dispatcher, with the username checked again in case it
                    // was cleared before the queued action runs.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (!string.IsNullOrEmpty(shellVM.UserName))
                        {
                            passwordBox.Focus();
                        }
                    }));
                }
            }
        }

        private void UserName_Changed(object sender, TextChangedEventArgs e)
        {
            // An emptied box resets the typed input, so the next keystroke counts as typing
            // forward, and hides the list.
            if (string.IsNullOrEmpty(unameTxtBox.Text))
            {
                _currentInput = string.Empty;
                lbSuggestion.Visibility = Visibility.Collapsed;
                e.Handled = true;
                return;
            }

            object dataContext = DataContext;
            if (dataContext != null)
            {
                var vm = dataContext as ShellViewModel;
                // While the view model reports loading, edits neither filter nor complete, and
                // _currentInput keeps its old value.
                if (!vm.IsItLoading)
                {
                    var input = unameTxtBox.Text;
                    nameList = vm.AutoCompSource;
                    var results = new System.Collections.Generic.List<string>();
                    results.Clear();
                    if (nameList != null)
                    {
                        foreach (var name in nameList)
                        {
                            // Filtering ignores case, e.g. input "Al" matches both "alice" and
                            // "Alfred".
                            if (name.ToLowerInvariant().StartsWith(input.ToLower()))
                            {
                                results.Add(name);
                            }
                        }
                    }

                    // Sorted case-insensitively, e.g. "Alfred" before "alice", so list order does
                    // not depend on casing.
                    results.Sort(StringComparer.OrdinalIgnoreCase);

                    // Completion happens only when the text grew, so Backspace and Delete never
                    // refill a tail; the second test stops the nested TextChanged raised by the
                    // fill below from completing again.
                    if (input.Length > _currentInput.Length && input != _currentSuggestion)
                    {
                        // Unlike the filter, this test is case-sensitive: typing "al" against the
                        // sorted ["Alfred", "alice"] picks "alice" and selects "ice"; with no
                        // exact-case match nothing is filled.
                        _currentSuggestion = results.FirstOrDefault(x => x.StartsWith(input));
                        if (_currentSuggestion != null)
                        {
                            _currentText = _currentSuggestion;
                            _selectionStart = input.Length;
                            _selectionLength = _currentSuggestion.Length - input.Length;
                            // This assignment re-enters this handler; the nested call skips
                            // completion and sets _currentInput to the full name, which the outer
                            // call then overwrites with the typed prefix.
                            unameTxtBox.Text = _currentText;
                            unameTxtBox.Select(_selectionStart, _selectionLength);
                        }
                    }
                    _currentInput = input;
                    // Empty results clear the source as well as hiding the list; other handlers
                    // test ItemsSource for null before acting.
                    lbSuggestion.ItemsSource = (results.Count > 0) ? results : null;
                    lbSuggestion.Visibility = results.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
                    e.Handled = true;
                }
            }
        }
        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            object dataContext = DataContext;

            if (e.Key == Key.Capital)
            {
                // The tooltip follows Console.CapsLock as read during the CapsLock key event, and
                // an existing tooltip is kept rather than replaced.
                if (Console.CapsLock)
                {
                    if (passwordBox.ToolTip == null)
                    {
                        ToolTip toolTip = new ToolTip();
                        toolTip.Content = "Warning: CapsLock is on";
                        toolTip.PlacementTarget = sender as UIElement;
                        toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                        passwordBox.ToolTip = toolTip;
                        toolTip.IsOpen = true;
                    }
                }
                else
                {
                    if (passwordBox.ToolTip is ToolTip toolTip)
                    {
                        toolTip.IsOpen = false;
                    }
                    passwordBox.ToolTip = null;
                }
            }
            else if (e.Key == Key.System)
            {
                // Keys reported as Key.System are explicitly left unhandled so they keep routing.
                e.Handled = false;
            }
        }
        private void lbSuggestion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change, including a change to no item, copies any selected name into the
            // username box and refocuses it.
            UserNameSelectionFromListBox();
        }

        private void lbSuggestion_KeyDown(object sender, KeyEventArgs e)
        {
            // Only keys reaching the list itself are acted on, and only while suggestions are
            // loaded.
            if (lbSuggestion.ItemsSource != null && (sender == lbSuggestion))
            {
                // Up or Down arriving here drops the previewed name and puts back what the user
                // typed, returning focus to the box with the caret at the end.
                if (e.Key == Key.Up | e.Key == Key.Down)
                {
                    
                    lbSuggestion.SelectedItem = null;
                    unameTxtBox.Text = _currentInput;
                    unameTxtBox.Focus();
                    unameTxtBox.CaretIndex = unameTxtBox.Text.Length;
                    e.Handled = true;
                }
                else if (e.Key == Key.Right && lbSuggestion.SelectedItem != null)
                {
                    // Right on a selected item accepts the text now in the box as the typed input.
                    if (_currentInput != unameTxtBox.Text)
                    {
                        _currentInput = unameTxtBox.Text;
                        unameTxtBox.CaretIndex = unameTxtBox.Text.Length;
                        unameTxtBox.Focus();
                    }
                    e.Handled = true;
                }
            }
        }

        private void unameTxtBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Down starts keyboard navigation at the first suggestion; the container is null
                // when no item has been generated, so only the list gets focus.
                if (e.Key == Key.Down)
                {
                    lbSuggestion.Focus();
                    ListBoxItem container = lbSuggestion.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem; //focus the first item in suggestion list
                    container?.Focus();
                    e.Handled = true; 
                }
                else if (e.Key == Key.Up)
                {
                    lbSuggestion.Focus();
                    // Up first discards an auto-filled tail, e.g. box "alice" with typed "al" goes
                    // back to "al" and keeps focus in the box; only with nothing filled does it
                    // jump to the last suggestion.
                    if (_currentInput != unameTxtBox.Text)
                    {
                        unameTxtBox.Text = _currentInput;
                        unameTxtBox.CaretIndex = unameTxtBox.Text.Length;
                        unameTxtBox.Focus();
                    }
                    else
                    {
                        ListBoxItem container = lbSuggestion.ItemContainerGenerator.ContainerFromIndex(lbSuggestion.Items.Count - 1) as ListBoxItem; //focus the last item in suggestion list
                        container?.Focus();
                    }
                    e.Handled = true;
                }
                else if (e.Key == Key.Right)
                {
                    // Right accepts the completion as typed input and is left unhandled, so the
                    // text box still processes the key.
                    if (_currentInput != unameTxtBox.Text)
                    {
                        _currentInput = unameTxtBox.Text;
                        unameTxtBox.CaretIndex = unameTxtBox.Text.Length;
                        unameTxtBox.Focus();
                    }
                }
                else if (e.Key == Key.Tab || e.Key == Key.Return)
                {
                    // Clearing the selection can raise SelectionChanged, which refocuses the
                    // username box, so the Tab focus move must come after it.
                    lbSuggestion.Visibility = Visibility.Collapsed;
                    lbSuggestion.SelectedItem = null;
                    if (e.Key == Key.Tab) passwordBox.Focus();
                    _currentInput = unameTxtBox.Text;
                    unameTxtBox.CaretIndex = unameTxtBox.Text.Length;
                    // Tab is consumed after moving focus itself; Return is left unhandled so it
                    // keeps routing past the box.
                    e.Handled = !(e.Key == Key.Return);
                }
                else if (e.Key == Key.Space)
                {
                    // Space key-downs are consumed here and go no further.
                    e.Handled = true;
                }
            }
            catch { }
        }

        private void loginControlUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // An empty username takes focus and returns before the list is collapsed; otherwise a
            // missing password takes focus, and the list is hidden either way.
            if (string.IsNullOrEmpty(unameTxtBox.Text))
            {
                unameTxtBox.Focus();
                return;
            }
            else if (string.IsNullOrEmpty(passwordBox.Password))
            {
                passwordBox.Focus();
            }
            lbSuggestion.Visibility = Visibility.Collapsed;
        }

        private void errMsg_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            try
            {
                {
                    // Only the localized prompt for a missing password moves focus, compared after
                    // trimming; any exception during the check is ignored.
                    if (errMsg.IsVisible && errMsg.Text.Trim().Equals(LocalizationUtility.GetLocalizedMessage("MSG_ENTER_PWD")))
                    {
                        passwordBox.Focus();
                    } 
                }
            }
            catch (Exception)
            {             
            }
        }

        private void CheckBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                if (sender is CheckBox checkBox)
                {
                    // Toggled here and marked handled so the key does not also reach the
                    // CheckBox's own handling; a null IsChecked stays null.
                    checkBox.IsChecked = !(checkBox.IsChecked);
                    e.Handled = true;
                }
            }
        }

        private void lbSuggestion_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UserNameSelectionFromListBox();
        }

        private void UserNameSelectionFromListBox()
        {
            if (lbSuggestion.ItemsSource != null)
            {
                // The TextChanged handler is detached while the name is copied in, so previewing a
                // suggestion neither refilters the list nor auto-fills, and is reattached
                // afterwards.
                unameTxtBox.TextChanged -= UserName_Changed;
                if (lbSuggestion.SelectedIndex != -1)
                {
                    unameTxtBox.Text = lbSuggestion.SelectedItem.ToString();
                    // The list closes only when the list holds mouse capture, as during a click;
                    // keyboard selection leaves it open.
                    if (lbSuggestion != null && lbSuggestion.IsMouseCaptured)
                    {
                        lbSuggestion.Visibility = Visibility.Collapsed;
                    }
                }
                unameTxtBox.TextChanged += UserName_Changed;
                unameTxtBox.Focus();
            }
        }

        private void passwordBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (lbSuggestion.Visibility == Visibility.Visible)
            {
                lbSuggestion.Visibility = Visibility.Collapsed;
            }
            passwordBox.Focus();
        }

        private void passwordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // No CapsLock warning is shown once the view model reports a successful login.
            if ((DataContext as ShellViewModel).IsLoginSuccessful)
                return;

            // Same tooltip rule as the CapsLock key handler, but the state is read from the
            // keyboard device's toggle.
            if (Keyboard.IsKeyToggled(Key.Capital))
            {
                if (passwordBox.ToolTip == null)
                {
                    ToolTip toolTip = new ToolTip();
                    toolTip.Content = "Warning: CapsLock is on";
                    toolTip.PlacementTarget = sender as UIElement;
                    toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                    passwordBox.ToolTip = toolTip;
                    toolTip.IsOpen = true;
                }
            }
            else
            {
                if (passwordBox.ToolTip is ToolTip toolTip)
                {
                    toolTip.IsOpen = false;
                }
                passwordBox.ToolTip = null;
            }
        }

        private void passwordBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The warning never outlives focus; the next GotFocus rebuilds it if CapsLock is still
            // on.
            if (passwordBox.ToolTip is ToolTip toolTip)
            {
                toolTip.IsOpen = false;
            }
            passwordBox.ToolTip = null;
        }

        private void lbSuggestionItem_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Mirrors the username box's Tab and Return handling for keys on a suggestion
                // item, adding Escape, which just returns focus to the username box.
                if (e.Key == Key.Tab || e.Key == Key.Return || e.Key == Key.Escape)
                {
                    lbSuggestion.Visibility = Visibility.Collapsed;
                    lbSuggestion.SelectedItem = null;
                    // Focus moves come after clearing the selection, whose SelectionChanged
                    // refocuses the username box.
                    if (e.Key == Key.Escape) unameTxtBox.Focus();
                    if (e.Key == Key.Tab) passwordBox.Focus();
                    _currentInput = unameTxtBox.Text;
                    unameTxtBox.CaretIndex = unameTxtBox.Text.Length;
                    e.Handled = !(e.Key == Key.Return); // Supress propagation to the lbxitem form and unamebox for return
                }
            }
            catch { }
        }

        private void passwordBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // Invoke runs the action at once when already on the dispatcher's thread; both
                // logical and keyboard focus are set.
                this.Dispatcher.Invoke(() =>
                {
                    // Re-enabling sends focus to whichever box the user needs next: the username
                    // if it is empty, else the password.
                    if (string.IsNullOrEmpty(unameTxtBox.Text))
                    {
                        unameTxtBox.Focus();
                        Keyboard.Focus(unameTxtBox);
                    }
                    else
                    {
                        passwordBox.Focus();
                        Keyboard.Focus(passwordBox);
                    }
                });
            }
        }

        private void TextBlock_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The link can take focus only while the text block is visible.
            SSOHyperLink.Focusable = (sender as TextBlock)?.IsVisible == true;
        }

        private void SignInButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The list is hidden and the command runs on mouse down, in place of the button's
                // own click.
                lbSuggestion.Visibility = Visibility.Collapsed;
                // Marking the press handled keeps the button from processing it; any exception
                // from the command is swallowed.
                e.Handled = true;
                SignInButton.Command.Execute(null);
            }
            catch (Exception)
            {
            }
        }
    }
}
