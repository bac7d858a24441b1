using System;
using System.IO;
using System.Reflection;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace WpfApp.Tests
{
    internal static class StandIns
    {
        /// <summary>
        /// Mono has a WindowsBase of its own in its global cache, which would win over the WPF
        /// stand-in beside the tests (it lacks calls the program makes, such as Dispatcher.Invoke
        /// of an action): the stand-in is loaded first, before anything asks for WindowsBase.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void LoadWindowsBase()
        {
            Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(StandIns).Assembly.Location), "WindowsBase.dll"));
        }
    }
}
