using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;

namespace BriveDor.ViewModels
{
    /// <summary>
    /// Small conversions the view models share.
    /// </summary>
    public static class ViewModelExtensions
    {
        /// <summary>
        /// The enum value's Description attribute, else its name.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute != null ? attribute.Description : value.ToString();
        }

        /// <summary>
        /// The character a letter or digit key types ("A", "7"), else empty.
        /// </summary>
        public static string ToCharString(this Key key)
        {
            if (key >= Key.A && key <= Key.Z)
                return ((char)('A' + (key - Key.A))).ToString();
            if (key >= Key.D0 && key <= Key.D9)
                return ((char)('0' + (key - Key.D0))).ToString();
            if (key >= Key.NumPad0 && key <= Key.NumPad9)
                return ((char)('0' + (key - Key.NumPad0))).ToString();
            return string.Empty;
        }
    
        /// <summary>
        /// An empty collection in place of the list (the bound view drops its rows at once).
        /// </summary>
        public static ObservableCollection<T> ClearAllItems<T>(this ObservableCollection<T> items)
        {
            return new ObservableCollection<T>();
        }
    }
}
