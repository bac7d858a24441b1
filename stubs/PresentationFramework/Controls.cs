// Stand-in for WPF's elements, windows, controls, bindings and templates (PresentationFramework),
// not Microsoft's code: only the members the product calls. There is no screen: elements keep
// their values, children and logical parent; a window is "shown" in the application's window list
// until it closes; bindings and templates are kept, not evaluated. A dialog has no user: ShowDialog
// hands it to DialogShown, whose handlers may work its controls (a button's click runs through
// RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent))); a dialog still open then closes
// unanswered.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum ResizeMode { NoResize, CanMinimize, CanResize, CanResizeWithGrip }
    public enum WindowStartupLocation { Manual, CenterScreen, CenterOwner }
    public enum WindowState { Normal, Minimized, Maximized }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    [Flags]
    public enum MessageBoxOptions { None = 0 }

    /// <summary>
    /// No user reads it: the message is answered OK at once.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return MessageBoxResult.OK;
        }
    }

    public static class SystemColors
    {
        public static SolidColorBrush WindowBrush { get; } = new SolidColorBrush("#FFFFFFFF");
    }

    public class FrameworkPropertyMetadata : PropertyMetadata
    {
        public FrameworkPropertyMetadata(object defaultValue) : base(defaultValue)
        {
        }
    }

    public sealed class PropertyPath
    {
        public PropertyPath(string path, params object[] pathParameters)
        {
            this.Path = path;
        }

        public string Path { get; set; }
    }

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public T OldValue { get; }
        public T NewValue { get; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty MarginProperty = DependencyProperty.Register("Margin", typeof(Thickness), typeof(FrameworkElement));
        public static readonly RoutedEvent LoadedEvent = new RoutedEvent("Loaded", typeof(FrameworkElement));

        private readonly Dictionary<DependencyProperty, BindingBase> bindings = new Dictionary<DependencyProperty, BindingBase>();
        private object dataContext;
        private bool hasDataContext;

        public string Name { get; set; } = string.Empty;
        public object Tag { get; set; }
        public object ToolTip { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public double MinWidth { get; set; }
        public double MinHeight { get; set; }
        public double MaxWidth { get; set; } = double.PositiveInfinity;
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
        public Style Style { get; set; }

        public Thickness Margin
        {
            get { return (Thickness)this.GetValue(MarginProperty); }
            set { this.SetValue(MarginProperty, value); }
        }

        /// <summary>
        /// The logical parent: the panel or content control holding the element.
        /// </summary>
        public DependencyObject Parent { get; internal set; }

        /// <summary>
        /// Its own, else its parent's.
        /// </summary>
        public object DataContext
        {
            get { return this.hasDataContext ? this.dataContext : (this.Parent as FrameworkElement)?.DataContext; }
            set
            {
                this.dataContext = value;
                this.hasDataContext = true;
            }
        }

        public event RoutedEventHandler Loaded
        {
            add { this.AddHandler(LoadedEvent, value); }
            remove { this.RemoveHandler(LoadedEvent, value); }
        }

        public BindingExpressionBase SetBinding(DependencyProperty dp, BindingBase binding)
        {
            this.bindings[dp] = binding;
            return new BindingExpressionBase(binding);
        }

        /// <summary>
        /// The value a binding of dp names: the property at its path on the binding's source, else
        /// on the data context (null when unbound).
        /// </summary>
        internal object BoundValue(DependencyProperty dp)
        {
            BindingBase binding;
            Binding named = this.bindings.TryGetValue(dp, out binding) ? binding as Binding : null;
            object source = named?.Source ?? this.DataContext;
            if (named?.Path == null || source == null)
            {
                return null;
            }
            return source.GetType().GetProperty(named.Path.Path)?.GetValue(source);
        }

        public bool ApplyTemplate()
        {
            return false;
        }

        internal static void Adopt(FrameworkElement parent, object child)
        {
            FrameworkElement element = child as FrameworkElement;
            if (element != null)
            {
                element.Parent = parent;
            }
        }
    }

    public class SetterBase
    {
    }

    public class Setter : SetterBase
    {
        public Setter(DependencyProperty property, object value)
        {
            this.Property = property;
            this.Value = value;
        }

        public DependencyProperty Property { get; set; }
        public object Value { get; set; }
    }

    public sealed class SetterBaseCollection : Collection<SetterBase>
    {
    }

    public class Style
    {
        public Style(Type targetType)
        {
            this.TargetType = targetType;
        }

        public Type TargetType { get; set; }
        public SetterBaseCollection Setters { get; } = new SetterBaseCollection();
    }

    public class FrameworkElementFactory
    {
        private readonly List<FrameworkElementFactory> children = new List<FrameworkElementFactory>();
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public FrameworkElementFactory(Type type)
        {
            this.Type = type;
        }

        public Type Type { get; set; }

        public void AppendChild(FrameworkElementFactory child)
        {
            this.children.Add(child);
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            this.values[dp] = value;
        }

        public void SetBinding(DependencyProperty dp, BindingBase binding)
        {
            this.values[dp] = binding;
        }
    }

    public abstract class FrameworkTemplate
    {
        public FrameworkElementFactory VisualTree { get; set; }

        /// <summary>
        /// Templates are not applied here: no element of one is found.
        /// </summary>
        public object FindName(string name, FrameworkElement templatedParent)
        {
            return null;
        }
    }

    public class DataTemplate : FrameworkTemplate
    {
        public DataTemplate()
        {
        }

        public DataTemplate(object dataType)
        {
            this.DataType = dataType;
        }

        public object DataType { get; set; }
    }

    public class HierarchicalDataTemplate : DataTemplate
    {
        public HierarchicalDataTemplate(object dataType) : base(dataType)
        {
        }

        public BindingBase ItemsSource { get; set; }
    }

    public sealed class WindowCollection : IEnumerable
    {
        private readonly List<Window> windows = new List<Window>();

        public int Count => this.windows.Count;

        internal void Add(Window window)
        {
            lock (this.windows)
                this.windows.Add(window);
        }

        internal void Remove(Window window)
        {
            lock (this.windows)
                this.windows.Remove(window);
        }

        public IEnumerator GetEnumerator()
        {
            lock (this.windows)
                return this.windows.ToArray().GetEnumerator();
        }
    }

    public class Window : ContentControl
    {
        private bool shown;
        private bool closed;
        private bool? dialogResult;
        private bool isDialog;

        /// <summary>
        /// Stand-in only: a dialog being shown (the sender), for a caller that plays its user.
        /// </summary>
        public static event EventHandler DialogShown;

        public string Title { get; set; }
        public Window Owner { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
        public bool Topmost { get; set; }
        public bool ShowInTaskbar { get; set; } = true;
        public ResizeMode ResizeMode { get; set; } = ResizeMode.CanResize;
        public SizeToContent SizeToContent { get; set; }
        public WindowState WindowState { get; set; }
        public WindowStartupLocation WindowStartupLocation { get; set; }

        public event CancelEventHandler Closing;
        public event EventHandler Closed;

        protected override bool IsShown => this.shown;

        /// <summary>
        /// The window shown last is taken as the active one.
        /// </summary>
        public bool IsActive => this.shown;

        /// <summary>
        /// Set while it is a dialog, it closes the window.
        /// </summary>
        public bool? DialogResult
        {
            get { return this.dialogResult; }
            set
            {
                this.dialogResult = value;
                if (this.isDialog && this.shown)
                {
                    this.Close();
                }
            }
        }

        public static Window GetWindow(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }
            for (DependencyObject current = dependencyObject; current != null; current = (current as FrameworkElement)?.Parent)
            {
                if (current is Window window)
                {
                    return window;
                }
            }
            return null;
        }

        public void Show()
        {
            if (this.closed)
            {
                throw new InvalidOperationException("The window was closed.");
            }
            this.shown = true;
            this.SetIsVisible(this.Visibility == Visibility.Visible);
            Application application = Application.Current;
            if (application != null)
            {
                application.windows.Add(this);
                if (application.MainWindow == null)
                {
                    application.MainWindow = this;
                }
            }
        }

        /// <summary>
        /// Hidden, not closed: it may be shown again.
        /// </summary>
        public void Hide()
        {
            this.shown = false;
            this.SetIsVisible(false);
        }

        public bool? ShowDialog()
        {
            this.isDialog = true;
            this.Show();
            DialogShown?.Invoke(this, EventArgs.Empty);
            if (!this.closed)
            {
                this.dialogResult = false;
                this.Close();
            }
            return this.dialogResult;
        }

        public void Close()
        {
            if (this.closed)
            {
                return;
            }
            CancelEventArgs closing = new CancelEventArgs();
            this.Closing?.Invoke(this, closing);
            if (closing.Cancel)
            {
                return;
            }
            this.closed = true;
            this.shown = false;
            this.SetIsVisible(false);
            Application.Current?.windows.Remove(this);
            this.OnClosed(EventArgs.Empty);
        }

        protected virtual void OnClosed(EventArgs e)
        {
            this.Closed?.Invoke(this, e);
        }
    }
}

namespace System.Windows.Media.Animation
{
    public sealed class BeginStoryboard
    {
    }
}

namespace System.Windows.Data
{
    public enum BindingMode { TwoWay, OneWay, OneTime, OneWayToSource, Default }
    public enum UpdateSourceTrigger { Default, PropertyChanged, LostFocus, Explicit }

    public abstract class BindingBase
    {
    }

    public class Binding : BindingBase
    {
        public Binding()
        {
        }

        public Binding(string path)
        {
            this.Path = new PropertyPath(path);
        }

        public PropertyPath Path { get; set; }
        public object Source { get; set; }
        public BindingMode Mode { get; set; } = BindingMode.Default;
        public UpdateSourceTrigger UpdateSourceTrigger { get; set; }
    }

    public class BindingExpressionBase
    {
        internal BindingExpressionBase(BindingBase binding)
        {
            this.ParentBindingBase = binding;
        }

        public BindingBase ParentBindingBase { get; }
    }

    /// <summary>
    /// A view of a collection: its items that pass the filter, with a current item.
    /// </summary>
    public class CollectionView : ICollectionView
    {
        private int current;

        public CollectionView(IEnumerable collection)
        {
            this.SourceCollection = collection;
        }

        public IEnumerable SourceCollection { get; }
        public Predicate<object> Filter { get; set; }

        private List<object> Items => this.SourceCollection.Cast<object>().Where(item => this.Filter == null || this.Filter(item)).ToList();

        public int Count => this.Items.Count;

        public object CurrentItem => this.current >= 0 && this.current < this.Count ? this.Items[this.current] : null;

        public int IndexOf(object item)
        {
            return this.Items.IndexOf(item);
        }

        public bool MoveCurrentToNext()
        {
            this.current = Math.Min(this.current + 1, this.Count);
            return this.current < this.Count;
        }

        public bool MoveCurrentToPrevious()
        {
            this.current = Math.Max(this.current - 1, -1);
            return this.current >= 0;
        }

        public void Refresh()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return this.Items.GetEnumerator();
        }
    }

    public class CollectionViewSource
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, ICollectionView> views = new System.Runtime.CompilerServices.ConditionalWeakTable<object, ICollectionView>();

        public static ICollectionView GetDefaultView(object source)
        {
            IEnumerable collection = source as IEnumerable;
            return collection == null ? null : views.GetValue(source, s => new CollectionView((IEnumerable)s));
        }
    }
}

namespace System.Windows.Documents
{
    public abstract class Inline : DependencyObject
    {
    }

    public class Run : Inline
    {
        public Run(string text)
        {
            this.Text = text;
        }

        public string Text { get; set; }
    }

    public class Hyperlink : Inline
    {
        public Hyperlink(Inline childInline)
        {
            this.Inline = childInline;
        }

        public Inline Inline { get; }

        public event RoutedEventHandler Click;
    }

    public static class EditingCommands
    {
        public static RoutedUICommand MoveToLineEnd { get; } = new RoutedUICommand();
    }
}

namespace System.Windows.Controls.Primitives
{
    public enum PlacementMode { Absolute, Relative, Bottom, Center, Right, AbsolutePoint, RelativePoint, Mouse, MousePoint, Left, Top, Custom }

    public abstract class ButtonBase : ContentControl
    {
        public static readonly RoutedEvent ClickEvent = new RoutedEvent("Click", typeof(ButtonBase));

        public event RoutedEventHandler Click
        {
            add { this.AddHandler(ClickEvent, value); }
            remove { this.RemoveHandler(ClickEvent, value); }
        }

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ButtonBase));

        public ICommand Command
        {
            get { return (ICommand)this.GetValue(CommandProperty); }
            set { this.SetValue(CommandProperty, value); }
        }

        public object CommandParameter { get; set; }

        /// <summary>
        /// A click runs the command (set, or bound to the data context's) after the click handlers.
        /// </summary>
        protected override void OnEventRaised(RoutedEventArgs e)
        {
            ICommand command = this.Command ?? this.BoundValue(CommandProperty) as ICommand;
            if (e.RoutedEvent == ClickEvent && command != null && command.CanExecute(this.CommandParameter))
            {
                command.Execute(this.CommandParameter);
            }
        }
    }

    public class ToggleButton : ButtonBase
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ToggleButton), new PropertyMetadata(false));

        public bool? IsChecked
        {
            get { return (bool?)this.GetValue(IsCheckedProperty); }
            set { this.SetValue(IsCheckedProperty, value); }
        }

        protected override void OnEventRaised(RoutedEventArgs e)
        {
            if (e.RoutedEvent == ClickEvent)
            {
                this.IsChecked = this.IsChecked != true;
            }
            base.OnEventRaised(e);
        }
    }

    public abstract class RangeBase : Control
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 1;
        public double Value { get; set; }
    }

    public abstract class TextBoxBase : Control
    {
        public bool IsReadOnly { get; set; }

        public event TextChangedEventHandler TextChanged;

        protected void OnTextChanged()
        {
            this.TextChanged?.Invoke(this, new TextChangedEventArgs());
        }
    }

    public class Selector : ItemsControl
    {
        private object selectedItem;

        public event SelectionChangedEventHandler SelectionChanged;

        public object SelectedItem
        {
            get { return this.selectedItem; }
            set
            {
                if (!Equals(this.selectedItem, value))
                {
                    this.selectedItem = value;
                    this.SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
                }
            }
        }

        public int SelectedIndex
        {
            get { return this.selectedItem == null ? -1 : this.Items.IndexOf(this.selectedItem); }
            set { this.SelectedItem = value >= 0 && value < this.Items.Count ? this.Items[value] : null; }
        }
    }
}

namespace System.Windows.Controls
{
    public enum Orientation { Horizontal, Vertical }
    public enum Dock { Left, Top, Right, Bottom }
    public enum DataGridSelectionUnit { Cell, FullRow, CellOrRowHeader }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class Control : FrameworkElement
    {
        public ControlTemplate Template { get; set; }
        public Brush Background { get; set; }
    }

    public class ControlTemplate : FrameworkTemplate
    {
    }

    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentControl));

        public object Content
        {
            get { return this.GetValue(ContentProperty); }
            set
            {
                this.SetValue(ContentProperty, value);
                Adopt(this, value);
            }
        }
    }

    public class UserControl : ContentControl
    {
    }

    public class Button : ButtonBase
    {
        public bool IsDefault { get; set; }
        public bool IsCancel { get; set; }
    }

    public class CheckBox : ToggleButton
    {
    }

    public class RadioButton : ToggleButton
    {
    }

    public class ProgressBar : RangeBase
    {
        public bool IsIndeterminate { get; set; }
    }

    public class Slider : RangeBase
    {
    }

    public class ScrollViewer : ContentControl
    {
        public void ScrollToTop()
        {
        }
    }

    public class ToolTip : ContentControl
    {
        public bool IsOpen { get; set; }
        public PlacementMode Placement { get; set; }
        public UIElement PlacementTarget { get; set; }
    }

    public class Border : FrameworkElement
    {
        private UIElement child;

        public UIElement Child
        {
            get { return this.child; }
            set
            {
                this.child = value;
                Adopt(this, value);
            }
        }
    }

    public class Image : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(string.Empty));

        public TextBlock()
        {
        }

        public TextBlock(Inline inline)
        {
            this.Inlines.Add(inline);
        }

        public List<Inline> Inlines { get; } = new List<Inline>();

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        public Brush Foreground { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public class TextBox : TextBoxBase
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata(string.Empty));

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set
            {
                this.SetValue(TextProperty, value);
                this.OnTextChanged();
            }
        }

        public int CaretIndex { get; set; }

        public void Clear()
        {
            this.Text = string.Empty;
        }
    }

    public class PasswordBox : Control
    {
        private string password = string.Empty;

        public event RoutedEventHandler PasswordChanged;

        public string Password
        {
            get { return this.password; }
            set
            {
                this.password = value ?? string.Empty;
                this.PasswordChanged?.Invoke(this, new RoutedEventArgs());
            }
        }
    }

    public class UIElementCollection : IEnumerable
    {
        private readonly FrameworkElement owner;
        private readonly List<UIElement> items = new List<UIElement>();

        public UIElementCollection(UIElement visualParent, FrameworkElement logicalParent)
        {
            this.owner = logicalParent;
        }

        public int Count => this.items.Count;

        public UIElement this[int index] => this.items[index];

        public int Add(UIElement element)
        {
            this.items.Add(element);
            FrameworkElement child = element as FrameworkElement;
            if (child != null)
            {
                child.Parent = this.owner;
            }
            return this.items.Count - 1;
        }

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }
    }

    public abstract class Panel : FrameworkElement
    {
        protected Panel()
        {
            this.Children = new UIElementCollection(this, this);
        }

        public UIElementCollection Children { get; }
    }

    public class StackPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(StackPanel), new PropertyMetadata(Orientation.Vertical));

        public Orientation Orientation
        {
            get { return (Orientation)this.GetValue(OrientationProperty); }
            set { this.SetValue(OrientationProperty, value); }
        }
    }

    public class DockPanel : Panel
    {
        public static readonly DependencyProperty DockProperty = DependencyProperty.Register("Dock", typeof(Dock), typeof(DockPanel), new PropertyMetadata(Dock.Left));

        public static void SetDock(UIElement element, Dock dock)
        {
            element.SetValue(DockProperty, dock);
        }
    }

    public class Grid : Panel
    {
    }

    /// <summary>
    /// The control's items: those added, or those of ItemsSource when it is set. A collection
    /// view, as the framework's (code built against it counts them through CollectionView).
    /// </summary>
    public sealed class ItemCollection : CollectionView
    {
        private readonly ItemsControl owner;
        private readonly List<object> items;

        internal ItemCollection(ItemsControl owner)
            : this(owner, new List<object>())
        {
        }

        private ItemCollection(ItemsControl owner, List<object> items)
            : base(Source(owner, items))
        {
            this.owner = owner;
            this.items = items;
        }

        private static IEnumerable<object> Source(ItemsControl owner, List<object> items)
        {
            foreach (object item in owner.ItemsSource ?? items)
            {
                yield return item;
            }
        }

        private IList<object> Current => this.owner.ItemsSource == null ? this.items : this.owner.ItemsSource.Cast<object>().ToList();

        public object this[int index] => this.Current[index];

        public int Add(object item)
        {
            if (this.owner.ItemsSource != null)
            {
                throw new InvalidOperationException("Items are taken from ItemsSource.");
            }
            this.items.Add(item);
            return this.items.Count - 1;
        }

        public void Clear()
        {
            this.items.Clear();
        }
    }

    /// <summary>
    /// Items are not generated into containers here: none is found.
    /// </summary>
    public sealed class ItemContainerGenerator
    {
        public DependencyObject ContainerFromItem(object item)
        {
            return null;
        }
    }

    public class ItemsControl : Control
    {
        public ItemsControl()
        {
            this.Items = new ItemCollection(this);
        }

        public ItemCollection Items { get; }
        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public Style ItemContainerStyle { get; set; }
        public ItemContainerGenerator ItemContainerGenerator { get; } = new ItemContainerGenerator();
    }

    public class HeaderedItemsControl : ItemsControl
    {
        public object Header { get; set; }
    }

    public class MenuItem : HeaderedItemsControl
    {
        public static readonly RoutedEvent ClickEvent = new RoutedEvent("Click", typeof(MenuItem));

        public event RoutedEventHandler Click
        {
            add { this.AddHandler(ClickEvent, value); }
            remove { this.RemoveHandler(ClickEvent, value); }
        }
    }

    public class TreeViewItem : HeaderedItemsControl
    {
        public static readonly RoutedEvent ExpandedEvent = new RoutedEvent("Expanded", typeof(TreeViewItem));
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(TreeViewItem));
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(TreeViewItem));
    }

    public class TreeView : ItemsControl
    {
        private object selectedItem;

        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged;

        /// <summary>
        /// The item chosen (set by the element that selects it; the stand-in has no mouse).
        /// </summary>
        public object SelectedItem
        {
            get { return this.selectedItem; }
            internal set
            {
                object old = this.selectedItem;
                this.selectedItem = value;
                this.SelectedItemChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<object>(old, value));
            }
        }
    }

    public class ListBox : Selector
    {
        public void ScrollIntoView(object item)
        {
        }
    }

    public class ListView : ListBox
    {
    }

    public class ComboBox : Selector
    {
        public bool IsDropDownOpen { get; set; }
    }

    public class ComboBoxItem : ContentControl
    {
    }

    public abstract class DataGridColumn : DependencyObject
    {
        public object Header { get; set; }
    }

    public class DataGridTextColumn : DataGridColumn
    {
    }

    public struct DataGridCellInfo
    {
        public DataGridCellInfo(object item, DataGridColumn column)
        {
            this.Item = item;
            this.Column = column;
        }

        public object Item { get; }
        public DataGridColumn Column { get; }
    }

    public class DataGridCellEditEndingEventArgs : EventArgs
    {
    }

    public class DataGrid : Selector
    {
        public ObservableCollection<DataGridColumn> Columns { get; } = new ObservableCollection<DataGridColumn>();
        public DataGridSelectionUnit SelectionUnit { get; set; } = DataGridSelectionUnit.FullRow;
        public DataGridCellInfo CurrentCell { get; set; }

        public event EventHandler<DataGridCellEditEndingEventArgs> CellEditEnding;

        /// <summary>
        /// No user edits here: editing does not begin.
        /// </summary>
        public bool BeginEdit()
        {
            return false;
        }

        public void ScrollIntoView(object item)
        {
        }
    }
}
