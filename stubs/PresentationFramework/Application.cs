// Stand-in for WPF's application object and resources (PresentationFramework), not Microsoft's
// code: only the members the product calls, no windows. The application holds its resource
// dictionary; a dictionary looks a key up in itself, then in its merged dictionaries (the last
// merged first) and lets a derived dictionary see each value it gives out. XAML is read through
// System.Xaml. This host has no high-contrast scheme.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using System.Xaml;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    public class Application : DispatcherObject
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public event ExitEventHandler Exit;
    }

    public delegate void ExitEventHandler(object sender, ExitEventArgs e);

    public class ExitEventArgs : EventArgs
    {
    }

    public class ResourceDictionary : Hashtable
    {
        public Collection<ResourceDictionary> MergedDictionaries { get; } = new Collection<ResourceDictionary>();

        public override object this[object key]
        {
            get
            {
                if (this.ContainsKey(key))
                {
                    object value = base[key];
                    this.OnGettingValue(key, ref value, out bool canCache);
                    return value;
                }
                for (int i = this.MergedDictionaries.Count - 1; i >= 0; i--)
                {
                    object value = this.MergedDictionaries[i][key];
                    if (value != null)
                    {
                        return value;
                    }
                }
                return null;
            }
            set => base[key] = value;
        }

        protected virtual void OnGettingValue(object key, ref object value, out bool canCache)
        {
            canCache = true;
        }
    }

    public static class SystemParameters
    {
        public static bool HighContrast => false;

        public static event PropertyChangedEventHandler StaticPropertyChanged;
    }
}

namespace System.Windows.Markup
{
    public class XamlReader
    {
        public static object Load(Stream stream) => XamlServices.Load(stream);
    }
}
