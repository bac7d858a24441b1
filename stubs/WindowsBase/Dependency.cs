// Stand-in for WPF's dependency properties and the other WindowsBase types the product calls
// (not Microsoft's code): a dependency object keeps the values set on it, and gives a property's
// default (from its metadata) for one never set.
using System.Collections;
using System.Collections.Generic;

namespace System.Windows
{
    public class DependencyObject : Threading.DispatcherObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return this.values.TryGetValue(dp, out value) ? value : dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object old = this.GetValue(dp);
            this.values[dp] = value;
            if (!Equals(old, value))
            {
                this.OnPropertyChanged(new DependencyPropertyChangedEventArgs(dp, old, value));
            }
        }

        protected virtual void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }
    }

    public sealed class DependencyProperty
    {
        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
        {
            this.Name = name;
            this.PropertyType = propertyType;
            this.OwnerType = ownerType;
            this.DefaultValue = metadata != null && metadata.DefaultValue != null ? metadata.DefaultValue
                : (propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null);
        }

        public string Name { get; }
        public Type PropertyType { get; }
        public Type OwnerType { get; }
        internal object DefaultValue { get; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, typeMetadata);
        }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
        {
            return new DependencyProperty(name, propertyType, ownerType, null);
        }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata()
        {
        }

        public PropertyMetadata(object defaultValue)
        {
            this.DefaultValue = defaultValue;
        }

        public object DefaultValue { get; set; }
    }

    public struct DependencyPropertyChangedEventArgs
    {
        public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            this.Property = property;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public DependencyProperty Property { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);
}

namespace System.Windows.Input
{
    /// <summary>
    /// The keys (the product compares them by value, compiled in).
    /// </summary>
    public enum Key
    {
        None = 0
    }

    public static class KeyInterop
    {
        public static int VirtualKeyFromKey(Key key)
        {
            return (int)key;
        }
    }
}

namespace System.Windows.Markup
{
    public abstract class InternalTypeHelper
    {
    }
}

namespace System.ComponentModel
{
    public interface ICollectionView : IEnumerable
    {
        IEnumerable SourceCollection { get; }
        Predicate<object> Filter { get; set; }
        void Refresh();
    }
}
