/*
 * Adds type-to-filter search to a ComboBox whose template has a "SearchBox" TextBox and,
 * optionally, a "SearchPlaceholder" TextBlock and a "SearchBoxClear" Button. Combo_DropDownOpened
 * must run each time the drop-down opens. It links the parts through their Tag properties, wires
 * the handlers, clears the text and resets the filter on the combo's default collection view. Each
 * keystroke restarts one shared 150 ms timer, and when it fires ApplyFilter filters that view by
 * case-insensitive substring. Enter selects the first visible match. The combo's Tag records
 * whether the last query matched anything.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Data;
using System.Linq;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.ViewModels.Utility
{
    public static class ComboBoxSearchHelper
    {
        #region Fields

        /// <summary>
        /// One timer is shared by every combo that uses this helper, so only one search can be
        /// pending at a time.
        /// </summary>
        private static readonly DispatcherTimer _timer;
        /// <summary>
        /// This is the box that was typed in last. If a second box receives text before the timer
        /// fires, only that second box gets filtered.
        /// </summary>
        private static TextBox _currentSearchBox;

        #endregion

        #region Static Constructor

        static ComboBoxSearchHelper()
        {
            // The tick stops the timer, so each burst of typing gives one filter pass. For
            // example, typing "abc" with less than 150 ms between keys filters once, 150 ms after
            // the "c".
            _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(150) };
            _timer.Tick += (s, e) =>
            {
                _timer.Stop();
                if (_currentSearchBox != null)
                {
                    ApplyFilter(_currentSearchBox);
                }
            };
        }

        #endregion

        #region Public API

        public static void Combo_DropDownOpened(ComboBox cb)
        {
            if (cb == null)
                return;

            // Forces the template to be built so that FindName can locate the named parts even on
            // the first opening.
            cb.ApplyTemplate();

            // Without a SearchBox part the method returns early, so nothing is wired and cb.Tag is
            // left unchanged.
            var search = cb.Template.FindName("SearchBox", cb) as TextBox;
            if (search == null)
                return;

            // Keep reference for events
            search.Tag = cb;

            var placeholder = cb.Template.FindName("SearchPlaceholder", cb) as TextBlock;
            if (placeholder != null)
            {
                // "comboBox" and the default case show the same prompt. Only "LanguagesCombo" gets
                // the language-search prompt.
                switch (cb.Name)
                {
                    case "comboBox":
                        placeholder.Text = LocalizationUtility.GetLocalizationString("SEARCH_PLACEHOLDER_TEXT");
                        break;
                    case "LanguagesCombo":
                        placeholder.Text = LocalizationUtility.GetLocalizationString("LBL_SEARCH_LANGUAGE");
                        break;
                    default:
                        placeholder.Text = LocalizationUtility.GetLocalizationString("SEARCH_PLACEHOLDER_TEXT");
                        break;
                }
                placeholder.Visibility = Visibility.Visible;
                // Removing before adding keeps exactly one subscription, however often the
                // drop-down is opened.
                search.TextChanged -= SearchPlaceholder_TextChanged;
                search.TextChanged += SearchPlaceholder_TextChanged;
            }

            // Subscribe events
            search.TextChanged -= Search_TextChanged;
            search.TextChanged += Search_TextChanged;

            search.PreviewKeyDown -= Search_PreviewKeyDown;
            search.PreviewKeyDown += Search_PreviewKeyDown;

            // If the box still held text from before, this assignment raises TextChanged, which
            // hides the clear button and schedules an unfiltered pass.
            search.Text = "";

            var clearButton = cb.Template.FindName("SearchBoxClear", cb) as Button;
            if (clearButton != null)
            {
                clearButton.Tag = search;
                clearButton.Click -= ClearButton_Click;
                clearButton.Click += ClearButton_Click;
                // The button starts hidden. Search_TextChanged shows it once the text is
                // non-blank.
                clearButton.Visibility = Visibility.Collapsed;
            }

            // Reset filter each time
            var view = CollectionViewSource.GetDefaultView(cb.ItemsSource);
            if (view != null)
            {
                // GetDefaultView returns the view shared by all controls bound to the same
                // collection, so clearing the filter here affects all of them.
                view.Filter = null;
                view.Refresh();
            }

            // Focus search box after binding completes
            search.Dispatcher.BeginInvoke(new Action(() =>
            {
                search.Focus();
                Keyboard.Focus(search);

                // Move caret to end
                search.CaretIndex = search.Text?.Length ?? 0;

            }), DispatcherPriority.Input);
            // Before any query exists, the Tag reads as "matches exist", which is the same value
            // ApplyFilter stores for an empty query.
            cb.Tag = true;
        }


        /// <summary>
        /// Looks up the placeholder through the combo on each change and shows it only while the
        /// text is empty or whitespace.
        /// </summary>
        private static void SearchPlaceholder_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null) return;

            var cb = tb.Tag as ComboBox;
            if (cb == null) return;
            var placeholder = cb.Template.FindName("SearchPlaceholder", cb) as TextBlock;
            if (placeholder == null) return;
            placeholder.Visibility =
                string.IsNullOrWhiteSpace(tb.Text) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Every key other than Enter passes through untouched. When nothing matches, Enter is also
        /// left unhandled.
        /// </summary>
        private static void Search_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            var tb = sender as TextBox;
            var cb = tb?.Tag as ComboBox;
            if (cb == null)
                return;

            var view = CollectionViewSource.GetDefaultView(cb.ItemsSource);
            if (view == null)
                return;

            string query = tb.Text?.Trim() ?? string.Empty;
            // This iterates the filtered view in its current order. The predicate re-checks the
            // text, so a selected item that is shown only because it is selected is skipped. For
            // example, with items Alpha, Beta, Alphabet and the query "ph", Alpha is chosen.
            var firstMatched = view.Cast<object>().FirstOrDefault(item =>
                string.IsNullOrWhiteSpace(query) ||
                GetItemText(item).IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0);
            if (firstMatched == null)
                return;

            cb.SelectedItem = firstMatched;
            cb.IsDropDownOpen = false;

            e.Handled = true;
        }

        #endregion

        #region Events

        /// <summary>
        /// Fires on every change, including programmatic ones. The filtering itself is deferred to
        /// the timer.
        /// </summary>
        private static void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;

            var cb = tb.Tag as ComboBox;

            // Update close button visibility
            var clearButton =
                cb?.Template.FindName("SearchBoxClear", cb) as Button;

            if (clearButton != null)
            {
                clearButton.Visibility =
                    string.IsNullOrWhiteSpace(tb.Text)
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }

            _currentSearchBox = tb;

            // Stopping and then starting resets the countdown, so the 150 ms is measured from the
            // last keystroke.
            _timer.Stop();
            _timer.Start();
        }

        /// <summary>
        /// Process the actual search filtering
        /// </summary>
        /// <param name="tb">TextBox to process</param>
        private static void ApplyFilter(TextBox tb)
        {
            //  Validate TextBox and Get Parent ComboBox ---------------------------- 
            var cb = tb.Tag as ComboBox;
            // This guard is needed because the box's Tag is set only by Combo_DropDownOpened.
            if (cb == null)
                return;

            //  Prepare Search Query ------------------------------------------------- 
            string query = tb.Text.Trim();

            //  Get Collection View -------------------------------------------------- 
            var viewApply = CollectionViewSource.GetDefaultView(cb.ItemsSource);

            if (viewApply == null)
                return;
            // Captured before the filter is replaced, so the predicate below keeps the current
            // selection in the view even when its text doesn't match.
            var selectedItem = cb.SelectedItem;

            // Check if there is ANY match at all
            bool anyMatch = string.IsNullOrWhiteSpace(query) ||
                            viewApply.SourceCollection.Cast<object>()
                                  .Any(item => GetItemText(item).IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0);

            if (string.IsNullOrWhiteSpace(query))
            {
                //  Reset to Default Filter ------------------------------------------ 
                viewApply.Filter = null;
            }
            else
            {
                // The == here compares object references, so only the exact selected instance is
                // kept.
                viewApply.Filter = item =>
                {
                    // 1. Always show selected item
                    if (selectedItem != null && item == selectedItem)
                        return true;

                    // 2. Default search
                    return GetItemText(item).IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0;
                };
            }

            viewApply.Refresh();

            // Save match state for filler UX
            cb.Tag = anyMatch;

            // Hide selected item's container
            if (selectedItem != null)
            {
                // The selected item always passes the filter, so its container is collapsed when
                // its text doesn't match. If no container has been generated yet, nothing changes.
                if ((cb.ItemContainerGenerator.ContainerFromItem(selectedItem) is ComboBoxItem selectedContainer))
                {
                    bool matches = string.IsNullOrWhiteSpace(query) ||
                                   (GetItemText(selectedItem).IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0);
                    selectedContainer.Visibility = matches ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }


        /// <summary>
        /// Clear raises TextChanged, which hides this button and schedules an unfiltered pass.
        /// Focus returns to the box so typing can continue.
        /// </summary>
        private static void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
                return;

            var search = button.Tag as TextBox;
            if (search == null)
                return;

            search.Clear();
            search.Focus();

            e.Handled = true;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Strings are matched as they are. For ComboBoxItemDeviceID the NickName is used, with
        /// null treated as empty. Every other item falls back to ToString.
        /// </summary>
        private static string GetItemText(object item)
        {
            if (item == null)
                return string.Empty;

            if (item is string s)
                return s;

            if (item is ComboBoxItemDeviceID device)
                return device.NickName ?? string.Empty;

            return item.ToString();
        }

        #endregion
    }

}
