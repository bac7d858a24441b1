namespace BriveDor.Views.UserControls.Login
{
    using BriveDor.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    /// <summary>
    /// Interaction logic for SSOLoginControl.xaml
    /// </summary>
    public partial class SSOLoginControl : UserControl
    {
        /// <summary>
        /// The _current suggestion
        /// </summary>
        string _currentSuggestion = "";
        /// <summary>
        /// The _current text
        /// </summary>
        string _currentText = "";
        /// <summary>
        /// The _current input
        /// </summary>
        string _currentInput = "";
        /// <summary>
        /// Names from the view model that the typed prefix is matched against; replaced on every
        /// text change.
        /// </summary>
        private ObservableCollection<string> nameList;
        /// <summary>
        /// Start and length of the selected, auto-completed tail; for input "jo" and suggestion
        /// "john", start is 2 and length is 2.
        /// </summary>
        private int _selectionStart;
        private int _selectionLength;

        /// <summary>
        /// Initializes a new instance of the <see cref="SSOLoginControl"/> class.
        /// </summary>
        public SSOLoginControl()
        {
            this.InitializeComponent();
            // A preview handler sees every left click inside the control, even one a child
            // handles, so any click can close the suggestion list.
            this.loginControlUserControl.PreviewMouseLeftButtonUp += anywhere_click;
            // PreviewKeyDown is used so the arrow, Tab and Return keys are seen before the TextBox
            // consumes them.
            this.SSOUnameTxtBox.PreviewKeyDown += SSOUnameTxtBox_KeyDown;
            this.SSOUnameTxtBox.TextChanged += UserName_Changed;
        }

        /// <summary>
        /// Handles the PreviewKeyDown event of the CheckBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void CheckBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is toggled here and handled, so the key never reaches other handlers.
            if (e.Key == Key.Space)
            {
                CheckBox checkBox = sender as CheckBox;
                if (checkBox != null)
                {
                    checkBox.IsChecked = !checkBox.IsChecked;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Handles the KeyPress event of the SSOUnameTxtBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void SSOUnameTxtBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Down)
                {
                    this.lbSuggestion.Focus();
                    // Down moves focus to the first suggestion; the container is null when the
                    // list has no generated items, and then only the list gets focus.
                    ListBoxItem item = this.lbSuggestion.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                    if (item != null)
                    {
                        item.Focus();
                    }

                    e.Handled = true;
                }
                else if (e.Key == Key.Up)
                {
                    this.lbSuggestion.Focus();
                    // If the box shows an auto-completed suggestion, Up first restores what the
                    // user typed; only then does a second Up reach the last suggestion.
                    if (this._currentInput != this.SSOUnameTxtBox.Text)
                    {
                        this.SSOUnameTxtBox.Text = this._currentInput;
                        this.SSOUnameTxtBox.CaretIndex = this.SSOUnameTxtBox.Text.Length;
                        this.SSOUnameTxtBox.Focus();
                    }
                    else
                    {
                        ListBoxItem item = this.lbSuggestion.ItemContainerGenerator.ContainerFromIndex(this.lbSuggestion.Items.Count - 1) as ListBoxItem;
                        if (item != null)
                        {
                            item.Focus();
                        }
                    }

                    e.Handled = true;
                }
                else if (e.Key == Key.Right)
                {
                    // end of textbox input => commit current suggestion
                    if (this._currentInput != this.SSOUnameTxtBox.Text)
                    {
                        // Right arrow accepts the completed text as the new typed input, so the
                        // selected tail is no longer treated as a suggestion.
                        this._currentInput = this.SSOUnameTxtBox.Text;
                        this.SSOUnameTxtBox.CaretIndex = this.SSOUnameTxtBox.Text.Length;
                        this.SSOUnameTxtBox.Focus();
                    }
                }
                else if (e.Key == Key.Tab || e.Key == Key.Return)
                {
                    this.lbSuggestion.Visibility = Visibility.Collapsed;
                    this.lbSuggestion.SelectedItem = null;
                    this._currentInput = this.SSOUnameTxtBox.Text;
                    this.SSOUnameTxtBox.CaretIndex = this.SSOUnameTxtBox.Text.Length;
                }
                else if (e.Key == Key.Space)
                    e.Handled = true;
            }
            catch
            { }
        }

        /// <summary>
        /// Anywheres the click.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void anywhere_click(object sender, MouseButtonEventArgs e)
        {
            LoginControl logTo = sender as LoginControl;
            if (logTo != null)
            {
                // Clicks inside the other control's username box are left alone so its text and
                // caret are not reset.
                if (logTo.unameTxtBox.IsMouseCaptureWithin)
                    return;
                this._currentInput = this.SSOUnameTxtBox.Text;
                this.SSOUnameTxtBox.CaretIndex = this.SSOUnameTxtBox.Text.Length;
            }

            if (this.lbSuggestion.Visibility == Visibility.Visible)
            {                
                    this.SSOUnameTxtBox.Focus();
                    this.lbSuggestion.SelectedItem = null;
                    this.lbSuggestion.Visibility = Visibility.Collapsed;                
            }
        }

        /// <summary>
        /// Username textbox changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TextChangedEventArgs"/> instance containing the event data.</param>
        private void UserName_Changed(object sender, TextChangedEventArgs e)
        {
            // Empty text resets the typed input and hides the list, so the next character is
            // treated as new input.
            if (string.IsNullOrEmpty(this.SSOUnameTxtBox.Text))
            {
                this._currentInput = string.Empty;
                this.lbSuggestion.Visibility = Visibility.Collapsed;
                e.Handled = true;
                return;
            }

            var context = DataContext;
            if (context != null)
            {
                ShellViewModel shellViewModelContext = context as ShellViewModel;
                if (!shellViewModelContext.IsItLoading)
                {
                    string input = this.SSOUnameTxtBox.Text;
                    this.nameList = shellViewModelContext.AutoCompSource;                    
                    List<string> lstAutoComplete = new List<string>();
                    lstAutoComplete.Clear();                   

                    if (this.nameList != null)
                    {
                        foreach (var name in this.nameList)
                        {
                            // Matching ignores case; for input "Jo", the names "john" and "JOAN"
                            // both match.
                            if (name.ToLowerInvariant().StartsWith(input.ToLower()))
                            {
                                lstAutoComplete.Add(name);
                            }
                        }
                    }

                    lstAutoComplete.Sort(StringComparer.OrdinalIgnoreCase);
                    
                    // Auto-complete runs only when the input grew and is not the suggestion just
                    // inserted; this stops deleting characters from refilling the box and stops
                    // the inserted suggestion from triggering itself again.
                    if (input.Length > this._currentInput.Length && input != this._currentSuggestion)
                    {
                        // This second filter is case-sensitive, so a name that differs only in
                        // case is listed but not filled into the box.
                        this._currentSuggestion = lstAutoComplete.FirstOrDefault(x => x.StartsWith(input));
                        if (_currentSuggestion != null)
                        {
                            this._currentText = this._currentSuggestion;
                            this._selectionStart = input.Length;
                            this._selectionLength = this._currentSuggestion.Length - input.Length;
                            // Setting Text raises this handler again; the check on input !=
                            // _currentSuggestion above ends that round.
                            this.SSOUnameTxtBox.Text = this._currentText;
                            // The completed tail stays selected, so the next typed character
                            // replaces it.
                            this.SSOUnameTxtBox.Select(this._selectionStart, this._selectionLength);
                        }
                    }

                    this._currentInput = input;
                    // The list is shown only when at least one name matches.
                    this.lbSuggestion.ItemsSource = lstAutoComplete.Count > 0 ? lstAutoComplete : null;
                    this.lbSuggestion.Visibility = (lstAutoComplete.Count) > 0 ? Visibility.Visible : Visibility.Collapsed;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Used to select the text from the suggestion box and put that in the username textbox.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void lbSuggestion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UserNameSelectionFromListBox();
        }

        /// <summary>
        /// Handles the KeyDown event of the lbSuggestion control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void lbSuggestion_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.lbSuggestion.ItemsSource != null && sender == this.lbSuggestion)
            {
                if (e.Key == Key.Return || e.Key == Key.Tab || e.Key == Key.Escape)
                {
                    e.Handled = true;
                    // The handler is detached while the chosen name is written, so the write
                    // cannot start auto-complete or reopen the list.
                    this.SSOUnameTxtBox.TextChanged -= UserName_Changed;
                    this.SSOUnameTxtBox.Text = this.lbSuggestion.SelectedItem != null ? this.lbSuggestion.SelectedItem.ToString() : this.SSOUnameTxtBox.Text;
                    this._currentInput = this.SSOUnameTxtBox.Text;
                    this.SSOUnameTxtBox.CaretIndex = this.SSOUnameTxtBox.Text.Length;
                    this.SSOUnameTxtBox.TextChanged += UserName_Changed;
                    this.lbSuggestion.SelectedItem = null;
                    this.lbSuggestion.Visibility = Visibility.Collapsed;
                    if (e.Key == Key.Escape)
                    {
                        this.SSOUnameTxtBox.Focus();                        
                    }
                }
                else if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    // Arrow keys leave the list and restore the typed input with the caret at the
                    // end.
                    this.lbSuggestion.SelectedItem = null;
                    this.SSOUnameTxtBox.Text = _currentInput;                    
                    this.SSOUnameTxtBox.Focus();
                    this.SSOUnameTxtBox.CaretIndex = this.SSOUnameTxtBox.Text.Length;
                    e.Handled = true;
                }
                else if (e.Key == Key.Right)
                {
                    if (this.lbSuggestion.SelectedItem != null)
                    {
                        if (this._currentInput != this.SSOUnameTxtBox.Text)
                        {
                            this._currentInput = this.SSOUnameTxtBox.Text;
                            this.SSOUnameTxtBox.CaretIndex = this.SSOUnameTxtBox.Text.Length;
                            this.SSOUnameTxtBox.Focus();
                        }

                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the PreviewMouseLeftButtonDown event of the lbSuggestion control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void lbSuggestion_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UserNameSelectionFromListBox();
        }

        /// <summary>
        /// Users the name selection from list box.
        /// </summary>
        private void UserNameSelectionFromListBox()
        {
            if (this.lbSuggestion.ItemsSource != null)
            {
                // Detaching the handler stops the chosen name from being filtered again as if the
                // user had typed it.
                this.SSOUnameTxtBox.TextChanged -= UserName_Changed;
                if (this.lbSuggestion.SelectedIndex != -1)
                {
                    this.SSOUnameTxtBox.Text = this.lbSuggestion.SelectedItem.ToString();
                    // The list closes only while it holds mouse capture, so a mouse pick closes it
                    // and keyboard selection leaves it open.
                    if (this.lbSuggestion != null && this.lbSuggestion.IsMouseCaptured == true)
                    {
                        this.lbSuggestion.Visibility = Visibility.Collapsed;
                    }
                }

                this.SSOUnameTxtBox.TextChanged += UserName_Changed;
                this.SSOUnameTxtBox.Focus();
            }
        }

        /// <summary>
        /// Handles the Loaded event of the loginControlUserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void loginControlUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // An empty box gets focus; a box already filled on load keeps the list hidden.
            if (string.IsNullOrEmpty(this.SSOUnameTxtBox.Text))
            {
                this.SSOUnameTxtBox.Focus();
                return;
            }

            this.lbSuggestion.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Handles the KeyDown event of the lbSuggestionItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void lbSuggestionItem_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.Return)
            {
                this.lbSuggestion.Visibility = Visibility.Collapsed;
                this.lbSuggestion.SelectedItem = null;
                this._currentInput = this.SSOUnameTxtBox.Text;
                this.SSOUnameTxtBox.CaretIndex = this.SSOUnameTxtBox.Text.Length;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handles the PreviewMouseDown event of the SignInButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void SignInButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The list is hidden and the sign-in command is run on mouse down, in place of the
                // button's own click; any exception from the command is discarded.
                this.lbSuggestion.Visibility = Visibility.Collapsed;
                e.Handled = true;
                this.SignInButton.Command.Execute(null);
            }
            catch(System.Exception)
            {
            }
            
        }
    }
}
