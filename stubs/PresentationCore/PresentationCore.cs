// Stand-in for WPF's PresentationCore under Mono (not Microsoft's code): the element base with its
// visibility, enabled state and routed events (handlers added for an event run when it is raised
// on the element), the input, brush and layout values the product uses. There is no screen: no
// element is ever focused, captured or under the mouse.
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed
    }

    public enum SizeToContent
    {
        Manual,
        Width,
        Height,
        WidthAndHeight
    }

    public enum TextWrapping
    {
        WrapWithOverflow,
        NoWrap,
        Wrap
    }

    public interface IInputElement
    {
    }

    public enum RoutingStrategy
    {
        Tunnel,
        Bubble,
        Direct
    }

    public sealed class RoutedEvent
    {
        public RoutedEvent(string name, Type ownerType)
        {
            this.Name = name;
            this.OwnerType = ownerType;
        }

        public string Name { get; }
        public Type OwnerType { get; }
    }

    public static class EventManager
    {
        public static RoutedEvent RegisterRoutedEvent(string name, RoutingStrategy routingStrategy, Type handlerType, Type ownerType)
        {
            return new RoutedEvent(name, ownerType);
        }
    }

    public class RoutedEventArgs : EventArgs
    {
        public RoutedEventArgs()
        {
        }

        public RoutedEventArgs(RoutedEvent routedEvent)
        {
            this.RoutedEvent = routedEvent;
        }

        public RoutedEvent RoutedEvent { get; set; }
        public object Source { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement : DependencyObject, IInputElement
    {
        public static readonly RoutedEvent LostFocusEvent = new RoutedEvent("LostFocus", typeof(UIElement));

        private readonly Dictionary<RoutedEvent, List<Delegate>> handlers = new Dictionary<RoutedEvent, List<Delegate>>();
        private Visibility visibility;
        private bool isVisible;

        public bool IsEnabled { get; set; } = true;

        public Visibility Visibility
        {
            get { return this.visibility; }
            set
            {
                this.visibility = value;
                this.SetIsVisible(value == Visibility.Visible && this.IsShown);
            }
        }

        /// <summary>
        /// An element shows when it is visible and shown itself (a window that was shown); the
        /// stand-in has no visual tree to take this from.
        /// </summary>
        protected virtual bool IsShown => true;

        public bool IsVisible => this.isVisible;

        protected void SetIsVisible(bool value)
        {
            if (this.isVisible != value)
            {
                this.isVisible = value;
                this.IsVisibleChanged?.Invoke(this, new DependencyPropertyChangedEventArgs(null, !value, value));
            }
        }

        public bool IsMouseCaptured => false;
        public bool IsMouseCaptureWithin => false;

        public event DependencyPropertyChangedEventHandler IsVisibleChanged;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event KeyEventHandler PreviewKeyDown;
        public event MouseButtonEventHandler PreviewMouseDown;
        public event MouseButtonEventHandler PreviewMouseLeftButtonUp;
        public event MouseButtonEventHandler PreviewMouseRightButtonDown;

        public event RoutedEventHandler LostFocus
        {
            add { this.AddHandler(LostFocusEvent, value); }
            remove { this.RemoveHandler(LostFocusEvent, value); }
        }

        public void AddHandler(RoutedEvent routedEvent, Delegate handler)
        {
            this.AddHandler(routedEvent, handler, false);
        }

        public void AddHandler(RoutedEvent routedEvent, Delegate handler, bool handledEventsToo)
        {
            List<Delegate> list;
            if (!this.handlers.TryGetValue(routedEvent, out list))
            {
                this.handlers[routedEvent] = list = new List<Delegate>();
            }
            list.Add(handler);
        }

        public void RemoveHandler(RoutedEvent routedEvent, Delegate handler)
        {
            List<Delegate> list;
            if (this.handlers.TryGetValue(routedEvent, out list))
            {
                list.Remove(handler);
            }
        }

        /// <summary>
        /// Runs the handlers added for the event on this element, then the element's own reaction.
        /// </summary>
        public void RaiseEvent(RoutedEventArgs e)
        {
            if (e.Source == null)
            {
                e.Source = this;
            }
            List<Delegate> list;
            if (this.handlers.TryGetValue(e.RoutedEvent, out list))
            {
                foreach (Delegate handler in list.ToArray())
                {
                    handler.DynamicInvoke(this, e);
                }
            }
            this.OnEventRaised(e);
        }

        protected virtual void OnEventRaised(RoutedEventArgs e)
        {
        }

        public bool Focus()
        {
            return false;
        }

        public void ReleaseMouseCapture()
        {
        }
    }
}

namespace System.Windows.Input
{
    public enum CaptureMode
    {
        None,
        Element,
        SubTree
    }

    [Flags]
    public enum KeyStates
    {
        None = 0,
        Down = 1,
        Toggled = 2
    }

    public sealed class Cursor
    {
    }

    public class InputEventArgs : RoutedEventArgs
    {
    }

    public class KeyEventArgs : InputEventArgs
    {
        public Key Key { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class MouseEventArgs : InputEventArgs
    {
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class StagingAreaInputItem
    {
        public InputEventArgs Input { get; set; }
    }

    public class NotifyInputEventArgs : EventArgs
    {
        public StagingAreaInputItem StagingItem { get; set; }
    }

    public class PreProcessInputEventArgs : NotifyInputEventArgs
    {
    }

    public delegate void PreProcessInputEventHandler(object sender, PreProcessInputEventArgs e);

    /// <summary>
    /// No input arrives here: nothing is ever pre-processed.
    /// </summary>
    public sealed class InputManager
    {
        public static InputManager Current { get; } = new InputManager();

        public event PreProcessInputEventHandler PreProcessInput;
    }

    public static class Keyboard
    {
        public static IInputElement Focus(IInputElement element)
        {
            return element;
        }

        public static KeyStates GetKeyStates(Key key)
        {
            return KeyStates.None;
        }

        public static bool IsKeyDown(Key key)
        {
            return false;
        }
    }

    public static class Mouse
    {
        public static readonly RoutedEvent PreviewMouseDownOutsideCapturedElementEvent = new RoutedEvent("PreviewMouseDownOutsideCapturedElement", typeof(Mouse));

        public static Cursor OverrideCursor { get; set; }

        public static bool Capture(IInputElement element, CaptureMode captureMode)
        {
            return false;
        }
    }

    public class RoutedCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter, IInputElement target)
        {
            return false;
        }

        public void Execute(object parameter, IInputElement target)
        {
        }

        bool ICommand.CanExecute(object parameter)
        {
            return this.CanExecute(parameter, null);
        }

        void ICommand.Execute(object parameter)
        {
            this.Execute(parameter, null);
        }
    }

    public class RoutedUICommand : RoutedCommand
    {
    }
}

namespace System.Windows.Media
{
    public abstract class Brush : DependencyObject
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush(string name)
        {
            this.Name = name;
        }

        public string Name { get; }

        public override string ToString()
        {
            return this.Name;
        }
    }

    public static class Brushes
    {
        public static SolidColorBrush Firebrick { get; } = new SolidColorBrush("#FFB22222");
        public static SolidColorBrush Gray { get; } = new SolidColorBrush("#FF808080");
    }

    public class BrushConverter
    {
        public object ConvertFromString(string value)
        {
            return new SolidColorBrush(value);
        }
    }

    public static class VisualTreeHelper
    {
        /// <summary>
        /// The element's parent (the stand-in's elements know their logical parent only).
        /// </summary>
        public static DependencyObject GetParent(DependencyObject reference)
        {
            return reference?.GetType().GetProperty("Parent")?.GetValue(reference, null) as DependencyObject;
        }
    }
}
