/*
 * A text box for entering several email addresses: typed text filters the AvailableList
 * suggestions shown in a popup, and committing the text or a highlighted suggestion adds entries
 * to SelectedList, which the control mirrors into CollectiveEmail as one semicolon-joined string.
 * Keyboard and mouse handlers drive HandleKeys, which opens, closes and moves the popup highlight,
 * and SetSelectedItem, which commits. Assigning CollectiveEmail works in reverse, clearing and
 * rebuilding SelectedList and switching between the search box and the limit notice.
 * SetSelectedItem commits nothing while m_availableListLoaded is false; assigning AvailableList
 * sets it and attaches SearchFilter to the list's default view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;
using BriveDor.ViewModels.Utility;
using System.Collections.ObjectModel;
using BriveDor.ViewModels.ViewModelServices;
using GarviNix.Utility;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;

namespace BriveDor.Views.UserControls.Custom_Controls
{
    public partial class MultiSelectTextBox : UserControl, INotifyPropertyChanged
    {
        #region Commands
        /// <summary>
        /// Routed command whose parameter is the entry to drop from SelectedList; its CanExecute
        /// handler always allows it.
        /// </summary>
        public static RoutedUICommand RemoveCommand = new RoutedUICommand("Remove", "RemoveCommand", typeof(MultiSelectTextBox));
        /// <summary>
        /// Routed command that sends keyboard focus to the search box; its CanExecute handler
        /// always allows it.
        /// </summary>
        public static RoutedUICommand FocusCommand = new RoutedUICommand("Focus", "FocusCommand", typeof(MultiSelectTextBox));
        #endregion

        #region Constructor
        /// <summary>
        /// Wires the popup placement callback and both command bindings, and subscribes to the
        /// shared service event that asks for focus on the search box. When nothing has supplied
        /// SelectedList, an empty ObservableCollection&lt;EmailData&gt; is created, which is the
        /// type the commit and remove paths cast it to.
        /// </summary>
        public MultiSelectTextBox()
        {
            InitializeComponent();
            ViewModelService.Instance.FocusSchedulerEmailEvent += Instance_FocusSchedulerEmailEvent;
            m_popup.CustomPopupPlacementCallback += PopupRepositioning;
            ViewModelService.Instance.FocusSchedulerEmailEvent += Instance_FocusSchedulerEmailEvent;
            this.CommandBindings.Add(new CommandBinding(RemoveCommand, RemoveCommand_Execute, RemoveCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(FocusCommand, FocusCommand_Execute, FocusCommand_CanExecute));
            if (SelectedList == null)
            {
                SelectedList = new ObservableCollection<EmailData>();
            }
        }

        /// <summary>
        /// Raised by the shared view-model service; moves keyboard focus to the search box so
        /// typing goes straight into the address input.
        /// </summary>
        private void Instance_FocusSchedulerEmailEvent()
        {
            m_searchTextBox.Focus();
        }
        #endregion

        #region MultiSelect support
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local before the null test so a subscriber removed between
        /// the test and the call cannot cause a null invocation.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            var eh = PropertyChanged;
            if (eh != null)
                eh(this, new PropertyChangedEventArgs(info));
        }

        public string Email { get; set; }

        private void FocusCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void FocusCommand_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            m_searchTextBox.Focus();
        }

        private void RemoveCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Parameters that are not IMultiSelctTextBoxData are ignored. After removal, Refresh
        /// re-runs SearchFilter so the address shows up again among suggestions. The rewrite of
        /// CollectiveEmail then runs CollectiveEmail_PropertyChanged, which rebuilds SelectedList
        /// and updates the limit notice.
        /// </summary>
        private void RemoveCommand_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            IMultiSelctTextBoxData info = e.Parameter as IMultiSelctTextBoxData;
            if (info != null)
            {
                SelectedList.Remove(info);
                Refresh();
                var item = SelectedList as ObservableCollection<EmailData>;
                CollectiveEmail = string.Join(";", item.Select(x => x.EmailText));
            }
        }

        #region Accessors
        /// <summary>
        /// Holds the suggestions; assigning a collection runs AvailableList_Changed.
        /// </summary>
        public static readonly DependencyProperty AvailableListProperty =
            DependencyProperty.Register("AvailableList", typeof(ObservableCollection<BriveDor.ViewModels.Utility.EmailData>), typeof(MultiSelectTextBox), new UIPropertyMetadata(AvailableList_Changed));

        /// <summary>
        /// Registered with a null default; the constructor fills it when nothing else has.
        /// </summary>
        public static readonly DependencyProperty SelectedListProperty =
            DependencyProperty.Register("SelectedList", typeof(System.Collections.IList), typeof(MultiSelectTextBox), new UIPropertyMetadata(null));

        /// <summary>
        /// Semicolon-joined form of SelectedList; two entries "a@x" and "b@x" give "a@x;b@x".
        /// Setting it from outside rebuilds SelectedList.
        /// </summary>
        public static readonly DependencyProperty CollectiveEmailProperty =
            DependencyProperty.Register("CollectiveEmail", typeof(string), typeof(MultiSelectTextBox), new PropertyMetadata(CollectiveEmail_PropertyChanged));

        /// <summary>
        /// When true, which is the default, text that matches no suggestion can still be committed
        /// as a new address.
        /// </summary>
        public static readonly DependencyProperty AllowNewItemsProperty =
            DependencyProperty.Register("AllowNewItems", typeof(bool), typeof(MultiSelectTextBox), new UIPropertyMetadata(true));

        /// <summary>
        /// Defaults to 5; null removes the limit, which the change callback treats as int.MaxValue.
        /// </summary>
        public static readonly DependencyProperty MaxSelectedItemsProperty =
            DependencyProperty.Register("MaxSelectedItems", typeof(int?), typeof(MultiSelectTextBox), new UIPropertyMetadata(5));

        public ObservableCollection<BriveDor.ViewModels.Utility.EmailData> AvailableList
        {
            get { return (ObservableCollection<BriveDor.ViewModels.Utility.EmailData>)GetValue(AvailableListProperty); }
            set { SetValue(AvailableListProperty, value); }
        }

        /// <summary>
        /// Points the default collection view of the new list at SearchFilter and marks the
        /// suggestions as loaded. WPF shares one default view among all users of the same
        /// collection, so the filter applies to them as well.
        /// </summary>
        private static void AvailableList_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            MultiSelectTextBox msc = sender as MultiSelectTextBox;
            if (msc != null)
            {
                ListCollectionView lcv = msc.GetListCollectionView();
                if (lcv != null)
                    lcv.Filter = msc.SearchFilter;
                msc.m_availableListLoaded = true;
            }
        }

        /// <summary>
        /// The remove, commit and double-click paths treat this list as an
        /// ObservableCollection&lt;EmailData&gt;.
        /// </summary>
        public System.Collections.IList SelectedList
        {
            get { return (System.Collections.IList)GetValue(SelectedListProperty); }
            set { SetValue(SelectedListProperty, value); }
        }

        public string CollectiveEmail
        {
            get { return (string)GetValue(CollectiveEmailProperty); }
            set { SetValue(CollectiveEmailProperty, value); }
        }
        /// <summary>
        /// Runs whenever CollectiveEmail changes, including when the control writes it after a
        /// commit or removal, so SelectedList is cleared and refilled with new EmailData instances
        /// built from the string.
        /// </summary>
        private static void CollectiveEmail_PropertyChanged(DependencyObject d,
                                  DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != e.OldValue)
            {
                // Convert.ToString turns a null value into an empty string, so clearing
                // CollectiveEmail yields one empty piece and an empty SelectedList. Pieces are not
                // trimmed here.
                List<string> emailids = Convert.ToString(e.NewValue).Split(new char[] { ';' }).ToList();
                MultiSelectTextBox multiTxtBox = d as MultiSelectTextBox;
                multiTxtBox.SelectedList.Clear();
                int maxEmails = multiTxtBox.MaxSelectedItems ?? int.MaxValue;
                // The piece count is capped before empty pieces are skipped: for "a@x;;b@x" with
                // MaxSelectedItems 2, emailCount is min(3, 2) = 2, the pieces examined are "a@x"
                // and "", and only one entry is added.
                int emailCount = Math.Min(emailids.Count, maxEmails);

                for (int i = 0; i < emailCount; i++)
                {
                    string emailId = emailids[i];
                    if (!string.IsNullOrEmpty(emailId))
                        multiTxtBox.SelectedList.Add(new EmailData(emailId));
                }
                if (multiTxtBox.MaxSelectedItems != null)
                {
                    // The limit test counts the chips that were added, not the raw split pieces.
                    if (multiTxtBox.SelectedList.Count >= multiTxtBox.MaxSelectedItems)
                    {
                        // At the limit the search box is hidden and the limit notice is shown;
                        // Hidden keeps the box's layout space.
                        multiTxtBox.m_searchTextBox.Visibility = Visibility.Hidden;
                        multiTxtBox.txtBlockLimit.Visibility = Visibility.Visible;
                        // Focusing the control and then clearing keyboard focus stops further
                        // typing into the hidden search box.
                        multiTxtBox.Focus();
                        Keyboard.Focus(null);
                    }
                    else
                    {
                        multiTxtBox.txtBlockLimit.Visibility = Visibility.Collapsed;
                        multiTxtBox.m_searchTextBox.Visibility = Visibility.Visible;
                        // Focus is taken back only when it already sat inside the control or its
                        // suggestion list, so a value set from elsewhere does not pull focus here.
                        if (multiTxtBox.HasFocus())
                        {
                            multiTxtBox.m_searchTextBox.Focus();
                            Keyboard.Focus(multiTxtBox.m_searchTextBox);
                        }
                        multiTxtBox.m_searchTextBox.CaretIndex = multiTxtBox.m_searchTextBox.Text.Length;   // Keep caret position at end of input box
                    }
                }
            }
        }

        public bool AllowNewItems
        {
            get { return (bool)GetValue(AllowNewItemsProperty); }
            set { SetValue(AllowNewItemsProperty, value); }
        }

        public int? MaxSelectedItems
        {
            get { return (int?)GetValue(MaxSelectedItemsProperty); }
            set { SetValue(MaxSelectedItemsProperty, value); }
        }

        /// <summary>
        /// Raises PropertyChanged for bindings; writing the public m_fetchingData field directly
        /// does not.
        /// </summary>
        public bool FetchingData
        {
            get { return m_fetchingData; }
            set
            {
                m_fetchingData = value;
                NotifyPropertyChanged("FetchingData");
            }
        }
        #endregion

        #region Custom Event
        public delegate object CreateObjectHandler(string DisplayName);
        public event CreateObjectHandler CreateObject;
        #endregion

        #region Private Methods
        CustomPopupPlacement[] PopupRepositioning(Size popupSize, Size targetSize, Point offset)
        {
            // When the pointer is not over this control and the control does not have focus at
            // placement time, the popup is closed.
            // Placing it 0.01 in and at the full height of root puts it just below the input area,
            // aligned to the left.
            var mousePosition = Mouse.GetPosition(this);
            var mouseHitItem = this.InputHitTest(mousePosition);
            if(mouseHitItem==null && !HasFocus())
            {
                m_popup.IsOpen = false;
            }
            Trace.WriteLine("PopupRepositioning - x: " + offset.X + " y: " + offset.Y + " height: " + this.root.ActualHeight + " - " + mouseHitItem?.ToString());

            // The point subtracts offset from the target position: with offset (5, 3) and a root
            // height of 24 it is (-4.99, 21).
            return new CustomPopupPlacement[]
            {
                new CustomPopupPlacement(new Point(0.01 - offset.X,this.root.ActualHeight - offset.Y), 
                                     PopupPrimaryAxis.Horizontal)
            };
        }

        /// <summary>
        /// Commits the typed text or the highlighted suggestion into SelectedList. It returns true
        /// only when something was committed, and key handlers use that value as e.Handled. Any
        /// exception ends in false. fromLostFocusHandler skips refocusing the search box so focus
        /// leaving the control is not pulled back.
        /// </summary>
        private bool SetSelectedItem(bool fromLostFocusHandler = false)
        {
            try
            {
                // Gives up when SelectedList already holds more than the limit; the per-address
                // check further down stops adding once the limit is reached.
                if (MaxSelectedItems != null && SelectedList.Count > MaxSelectedItems.Value)
                    return false;

                // While the suggestions are not loaded, as after F5, nothing is committed and the
                // popup is opened instead.
                if (!m_availableListLoaded)
                {
                    m_popup.IsOpen = true;
                    return false;
                }
                string emailText = string.Empty;

                bool handled = false;
                IMultiSelctTextBoxData dataContext = null;

                // With the popup open, only the highlighted suggestion counts and emailText stays
                // empty, so no new address can be created on this path.
                if (m_popup.IsOpen)
                {
                    //get selcted item in popup for assigment.
                    IMultiSelctTextBoxData temp = m_searchDataListBox.SelectedItem as IMultiSelctTextBoxData;
                    if (temp != null)
                        dataContext = temp;
                }
                else
                {

                    emailText = this.m_searchTextBox.Text;
                    foreach (IMultiSelctTextBoxData item in AvailableList)
                    {
                        if (item != null && item.EmailText.Equals(emailText, StringComparison.InvariantCultureIgnoreCase))
                        {
                            dataContext = item;
                            break;
                        }
                    }
                }

                // Text matching no suggestion becomes a new entry when AllowNewItems is true. Only
                // an address passing Util.ValidateMailid is also inserted into AvailableList as a
                // separate EmailData through EmailHelper.AddSorted. One that fails is still
                // committed unless trimming left it empty.
                if (dataContext == null && this.AllowNewItems && emailText != string.Empty)
                {
                    var item = new EmailData(emailText.Trim());
                    if (item != null)
                    {
                        dataContext = item;
                        if (Util.ValidateMailid(dataContext.EmailText))
                            EmailHelper.AddSorted(AvailableList, new EmailData(dataContext.EmailText));

                    }
                }
                if (dataContext != null && !string.IsNullOrEmpty(dataContext.EmailText))
                {
                    var EmailList = SelectedList as ObservableCollection<EmailData>;
                    // Splitting on ';' lets one commit add several addresses: "a@x; b@x" yields
                    // "a@x" and "b@x" after trimming, and empty pieces are dropped.
                    var emailIds = dataContext.EmailText.Split(new char[] { ';' }).Select(e => e.Trim()).Where(e => !string.IsNullOrEmpty(e)).ToList();
                    foreach (string emailId in emailIds)
                    {
                        if (MaxSelectedItems != null)
                        {
                            // With a limit of 5, four entries and three new pieces, only the first
                            // piece is added.
                            if (SelectedList.Count >= MaxSelectedItems)
                                break;
                        }
                        // Skips addresses already selected; this comparison is exact and
                        // case-sensitive, unlike the suggestion match above.
                        if (!EmailList.Where(data => data.EmailText == emailId).Any())
                        {
                            SelectedList.Add(new EmailData(emailId));
                        }
                    }
                    // Writing CollectiveEmail runs CollectiveEmail_PropertyChanged, which rebuilds
                    // SelectedList from this string and updates the limit notice; when nothing new
                    // was added the string is unchanged and the callback does not run.
                    var item = SelectedList as ObservableCollection<EmailData>;
                    CollectiveEmail = string.Join(";", item.Select(x => x.EmailText));
                    m_searchTextBox.Text = string.Empty;
                    if (!fromLostFocusHandler)
                        m_searchTextBox.Focus();
                    m_popup.IsOpen = false;
                    handled = true;
                    // Re-running SearchFilter drops the newly selected addresses from the
                    // suggestions.
                    this.Refresh();
                }
                return handled;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private bool SearchFilter(object obj)
        {
            try
            {
                IMultiSelctTextBoxData data = obj as IMultiSelctTextBoxData;
                if (data != null)
                {
                    if (SelectedList != null)
                    {
                        foreach (var temp in SelectedList)
                        {
                            IMultiSelctTextBoxData item = temp as IMultiSelctTextBoxData;
                            if (item != null && item.EmailText == data.EmailText)
                                return false;
                        }
                    }

                    if (m_searchTextBox.Text == string.Empty)
                    {
                        return true;
                    }
                    if (data.EmailText.IndexOf(m_searchTextBox.Text, 0, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when the default view of AvailableList is not a ListCollectionView, so
        /// callers check for null before using it.
        /// </summary>
        private ListCollectionView GetListCollectionView()
        {
            return CollectionViewSource.GetDefaultView(AvailableList) as ListCollectionView;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// True when the focused element is this control or the suggestion list box, or lies
        /// beneath either of them. When keyboard focus is inside the control or its popup the
        /// keyboard-focused element is examined; otherwise it uses the element recorded as focused
        /// in this control's focus scope. Any exception gives false.
        /// </summary>
        protected bool HasFocus()
        {
            try
            {
                DependencyObject focusedElement = (IsKeyboardFocusWithin || m_popup.IsKeyboardFocusWithin)
                                                ? Keyboard.FocusedElement as DependencyObject
                                                : FocusManager.GetFocusedElement(this) as DependencyObject;
                while (focusedElement != null)
                {
                    if (focusedElement == this || focusedElement == m_searchDataListBox)
                        return true;

                    // Popup content is not in the control's visual tree, so when the visual parent
                    // runs out the logical Parent is tried; this lets a walk starting inside the
                    // popup still reach the list box or this control.
                    DependencyObject parent = VisualTreeHelper.GetParent(focusedElement);
                    if (parent == null)
                    {
                        FrameworkElement element = focusedElement as FrameworkElement;
                        if (element != null)
                            parent = element.Parent;
                    }
                    focusedElement = parent;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles a double-click on an entry's TextBlock, passed as sender. Pending text is
        /// committed first. The entry whose DisplayText equals the block's text is then removed,
        /// and its address goes back into the search box with the caret at the end, ready to edit
        /// and commit again.
        /// </summary>
        protected void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 2)
                {
                    if (!String.IsNullOrEmpty(m_searchTextBox.Text))
                    {
                        // With the popup closed, the box text is pushed to its binding source
                        // before committing.
                        if (!m_popup.IsOpen)
                            m_searchTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        e.Handled = SetSelectedItem();
                    }
                    var currentEditItem = sender as TextBlock;
                    var templist = SelectedList;
                    // The lookup runs after the commit above, which may have rebuilt SelectedList
                    // with new instances, so entries are matched by text rather than by object.
                    var item = (templist as ObservableCollection<EmailData>).Where(x => x.DisplayText == currentEditItem.Text).FirstOrDefault();
                    if (item != null)
                    {
                        this.SelectedList.Remove(item);
                        this.Refresh();
                        var items = SelectedList as ObservableCollection<EmailData>;
                        this.CollectiveEmail = string.Join(";", items.Select(x => x.EmailText));
                        this.m_searchTextBox.Text = item.EmailText;
                        this.m_searchTextBox.CaretIndex = this.m_searchTextBox.Text.Length ;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Commits the list box's selected suggestion through SetSelectedItem, whose popup-open
        /// branch reads it.
        /// </summary>
        private void m_searchDataListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SetSelectedItem();
        }

        /// <summary>
        /// Tab, Return and Oem1 (the semicolon key on US layouts) commit the input, with e.Handled
        /// set only when something was committed; a Tab with nothing to commit still moves focus.
        /// Alt+S also commits but leaves the event unhandled so it keeps routing.
        /// </summary>
        private void m_searchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.Key)
                {
                    case Key.Tab:
                    case Key.Return:
                    case Key.Oem1:
                        {
                            UpdateEmail();
                            e.Handled = SetSelectedItem();
                            break;
                        }
                }
                if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                {
                    if (Keyboard.IsKeyDown(Key.S))
                    {
                        UpdateEmail();
                        SetSelectedItem();
                        e.Handled = false;
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Pushes the search box text to its binding source only while the popup is closed, since
        /// an open popup means the highlighted suggestion is what gets committed.
        /// </summary>
        private void UpdateEmail()
        {
            if (!m_popup.IsOpen)
                m_searchTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

        }
        /// <summary>
        /// Every key release re-runs SearchFilter so suggestions follow the typed text. Up, Down,
        /// Return and Tab stop here because earlier key handlers already acted on them. Other keys
        /// go to HandleKeys with previewDown false, so a Back released here never removes an entry.
        /// </summary>
        private void m_searchTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Refresh();
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                case Key.Return:
                case Key.Tab:
                    return;
            }
            e.Handled = HandleKeys(e.Key);
        }

        /// <summary>
        /// Up, Down and Back are handled in the tunnelling phase, before the TextBox reacts to
        /// them. F5 clears AvailableList and marks it unloaded. Clearing does not run
        /// AvailableList_Changed, so commits stay blocked until a collection is assigned again.
        /// </summary>
        private void m_searchTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                case Key.Back:
                    e.Handled = HandleKeys(e.Key, true);
                    break;
                case Key.F5:
                    m_availableListLoaded = false;
                    AvailableList?.Clear();
                    break;
            }
        }

        /// <summary>
        /// showPopup stays null for keys that do not settle the popup, and the text then decides:
        /// it opens only when text is present and the filtered view has items or is unavailable.
        /// selectedIndex is the highlight to move to and is dropped when the popup was closed, so
        /// opening starts at item 0. Returns whether the key was consumed.
        /// </summary>
        private bool HandleKeys(Key Key, bool previewDown = false)
        {
            bool handled = false;
            bool? showPopup = null;
            int? selectedIndex = null;

            switch (Key)
            {
                // Down opens a closed popup at item 0, or moves the highlight one down in an open
                // one: index 2 becomes 3.
                case Key.Down:
                    if (m_popup.IsOpen)
                        selectedIndex = this.m_searchDataListBox.SelectedIndex + 1;
                    showPopup = true;
                    handled = true;
                    break;

                // Up only acts on an open popup and never goes below 0: index 2 becomes 1, and
                // index 0 stays 0.
                case Key.Up:
                    if (m_popup.IsOpen)
                    {
                        selectedIndex = Math.Max(this.m_searchDataListBox.SelectedIndex - 1, 0);
                        showPopup = true;
                        handled = true;
                    }
                    break;
                // F4 toggles the popup.
                case Key.F4:
                    if (m_popup.IsOpen)
                        showPopup = false;
                    else
                        showPopup = true;
                    handled = true;
                    break;

                case Key.Escape:
                    if (m_popup.IsOpen)
                    {
                        showPopup = false;
                        handled = true;
                    }
                    break;
                // Back on an empty box closes the popup. In the preview phase it also removes the
                // last entry and rewrites CollectiveEmail, so with "a@x;b@x" one press leaves
                // "a@x".
                case Key.Back:
                    if (m_searchTextBox.Text == string.Empty)
                    {
                        if (previewDown && SelectedList.Count > 0)
                        {
                            this.SelectedList.RemoveAt(this.SelectedList.Count - 1);
                            var item = SelectedList as ObservableCollection<EmailData>;
                            this.CollectiveEmail = string.Join(";", item.Select(x=>x.EmailText));
                            this.Refresh();
                        }
                        showPopup = false;
                        handled = true;
                    }
                    break;
            }
            if (showPopup == null)
            {
                // The popup will be opened.  Check if there are any matches
                if (m_searchTextBox.Text == string.Empty)
                {
                    // Empty box, don't show results
                    showPopup = false;
                }
                else
                {
                    // have to make sure the list is populated before we know if we
                    // have any results
                    ListCollectionView view = GetListCollectionView();
                    if (view == null || view.Count > 0)
                        showPopup = true;
                    else
                        showPopup = false;
                }
            }

            if (showPopup != null)
            {
                // Pressing Up and Down shouldn't reset the current index
                if (!m_popup.IsOpen)
                    selectedIndex = null;

                m_popup.IsOpen = showPopup.Value;
                if (m_popup.IsOpen)
                {
                    if (selectedIndex != null)
                    {
                        // Note that if we don't set the index, we don't actually want it 
                        // to change.  If we set the index always, it'll unset the currently
                        // highlighted item in the drop down.  For example, if you had the 
                        // first record highlighted, started typing, then pressed up, the 
                        // highlight would be removed
                        m_searchDataListBox.SelectedIndex = selectedIndex.Value;
                        m_searchDataListBox.ScrollIntoView(m_searchDataListBox.SelectedItem);
                    }
                    else
                    {
                        m_searchDataListBox.SelectedIndex = 0;

                        // If the list box doesn't have an item at the index we set,
                        // then close the popup.  This is to match auto-complete behavior
                        if (m_searchDataListBox.SelectedItem == null)
                            m_popup.IsOpen = false;
                    }
                }
            }
            return handled;
        }

        /// <summary>
        /// Wheel up acts as Up and wheel down as Down, and a zero delta does nothing. The handled
        /// result is discarded, so the wheel event keeps routing.
        /// </summary>
        private void m_searchTextBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
                HandleKeys(Key.Up);
            else if (e.Delta < 0)
                HandleKeys(Key.Down);
        }

        /// <summary>
        /// Returns focus to the search box after a click in the suggestion list so keystrokes keep
        /// reaching the box's handlers.
        /// </summary>
        private void m_searchDataListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            m_searchTextBox.Focus();
        }

        /// <summary>
        /// When focus leaves, pending text is committed without refocusing the search box; any
        /// exception is ignored.
        /// </summary>
        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_popup.IsOpen)
                    m_searchTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

                SetSelectedItem(true);
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Re-runs SearchFilter over AvailableList's default view; nothing happens when no
        /// ListCollectionView is available.
        /// </summary>
        public void Refresh()
        {
            ListCollectionView view = GetListCollectionView();
            if (view != null)
                view.Refresh();
        }
        #endregion

        #endregion

        #region Privates
        public Boolean m_fetchingData = false;
        /// <summary>
        /// Set by AvailableList_Changed and cleared by F5; SetSelectedItem commits nothing while it
        /// is false.
        /// </summary>
        public Boolean m_availableListLoaded = false;
        #endregion

        #region Interface
        /// <summary>
        /// Contract for suggestion and selected entries; EmailText is the address compared by the
        /// filter, the matching in SetSelectedItem and the remove command.
        /// </summary>
        public interface IMultiSelctTextBoxData
        {
            string EmailText { get; set; }
            bool isValid { get; set; }
        }
        #endregion
    }
}
