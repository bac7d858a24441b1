/*
 * Applies light or dark WPF resources across the application and tracks the user's choice
 * separately from what the system uses. The single instance loads every ThemedResourceDictionary
 * embedded as XAML in matching assemblies into a pool, subscribes to system changes and restores
 * the saved theme. ChangeTheme resolves System, swaps pooled dictionaries in the application's
 * merged dictionaries and raises ThemeChanged. The handler saves the choice and, outside the tray,
 * sends it over the pipe so the tray follows. A nested tracker recolors window title bars through
 * DWM.
 */
namespace LordeRex
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Markup;
    using System.Windows.Media;
    using LordeRex.Win32ApiHelpers;
    using Microsoft.Win32;

    public sealed class ThemeManager : IDisposable
    {
        /// <summary>
        /// The single shared instance. Initialize creates it and Dispose clears it, after which
        /// Instance builds a new one.
        /// </summary>
        private static ThemeManager _instance;

        /// <summary>
        /// Set only in the tray process, where it receives theme names sent by other processes.
        /// </summary>
        private ThemeIPCServer _ipcServer;

        #region Constructors 

        private ThemeManager()
        {
            // Read first because GetSystemTheme below depends on it.
            this.IsContrastTheme = SystemParameters.HighContrast;
            // AvailableThemes is static, so it is cleared first to avoid duplicate names when a
            // manager is rebuilt after Dispose.
            AvailableThemes.Clear();
            AvailableThemes.AddRange(ThemeExtensions.ExtractAllThemeAndNames());
            this.CurrentSystemTheme = this.GetSystemTheme();
            DiscoverThemedResources();
            SubscribeThemeUpdateEvents();
            // Runs last because applying a theme needs the pool filled and the system theme known.
            // ThemeChanged is already subscribed, so the restored theme is saved again, and
            // isInitializing keeps it off the pipe.
            DeSerializeCurrentTheme();
        }

        #endregion
        #region Properties 

        /// <summary>
        /// Reports changes as not allowed under high contrast. ChangeTheme itself does not check
        /// this.
        /// </summary>
        public bool CanChangeTheme => !(this.IsContrastTheme);

        public bool IsContrastTheme { get; private set; }

        /// <summary>
        /// The user's choice, which may be System.
        /// </summary>
        public Themes CurrentTheme { get; private set; }

        /// <summary>
        /// What System resolves to: Light or Dark, taken from the OS setting or from the
        /// high-contrast colors.
        /// </summary>
        public Themes CurrentSystemTheme { get; private set; }

        /// <summary>
        /// The concrete theme whose dictionaries are currently merged. It is None until the first
        /// SetTheme and is never System.
        /// </summary>
        private Themes _appliedTheme;

        /// <summary>
        /// True only during the resource swap. It lets ThemedResourceDictionary serve values for a
        /// theme other than the current one.
        /// </summary>
        public bool ThemeChangeInProgress { get; private set; }

        public static ThemeManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    Initialize();
                }
                return _instance;
            }
        }

        #endregion
        #region Methods 

        public static void Initialize()
        {
            if (_instance != null)
            {
                return;
            }
            // Stays true while the constructor restores the saved theme, so OnThemeChanged does
            // not send it to the tray.
            isInitializing = true;
            _instance = new ThemeManager();
            // Hooked after construction so the instance exists. Exit leads to Dispose, which saves
            // the theme.
            Application.Current.Exit += _instance.ApplicationExit;
            // Assemblies loaded later can bring their own theme dictionaries, which
            // CurrentDomain_AssemblyLoad handles.
            AppDomain.CurrentDomain.AssemblyLoad += _instance.CurrentDomain_AssemblyLoad;

            // Only the tray process hosts the pipe server. Other processes act as clients in
            // OnThemeChanged.
            if (ThemeIPCOp.IsTray)
            {
                _instance._ipcServer = new ThemeIPCServer();
            }
            isInitializing = false;
        }

        private void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            // Only assemblies whose company attribute contains "BriveDor" are scanned for theme
            // resources.
            var company = args.LoadedAssembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company;
            if (string.IsNullOrEmpty(company) || company.Contains("BriveDor") == false)
                return;
            // New dictionaries join the shared pool, and those for the applied theme are merged at
            // once, so the assembly's resources show without a theme change.
            DiscoverThemedResources(args.LoadedAssembly);
            var currTheme = this._appliedTheme.ExtractThemeDisplayName();
            foreach (var pair in this._resourcePool)
            {
                // Entries match by resource name containing the display name:
                // "Lib.Theme.Dark.xaml" matches "Dark". This differs from AddNewThemeResources,
                // which compares each dictionary's Theme. Already merged entries are skipped.
                if (pair.Key.Contains(currTheme) && !(Application.Current.Resources.MergedDictionaries.Contains(pair.Value)))
                {
                    Application.Current.Resources.MergedDictionaries.Add(pair.Value);
                }
            }
        }

        /// Detects all the theme based variables when the application loaded and store the resources in a dictionary for reference 
        private Dictionary<string, ThemedResourceDictionary> _resourcePool = new Dictionary<string, ThemedResourceDictionary>();
        private void DiscoverThemedResources()
        {
            // Scans every assembly already loaded, using the same company test that is applied to
            // later loads.
            AppDomain.CurrentDomain.GetAssemblies()
                .Where(ass => { var company = ass.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company; return !(string.IsNullOrEmpty(company)) && company.Contains("BriveDor"); })
                .ToList()
                .ForEach(ass => DiscoverThemedResources(ass));
        }

        /// Detects all the theme based variables when the application loaded and store the resources in a dictionary for reference 
        private void DiscoverThemedResources(Assembly assembly)
        {
            // Candidates are embedded resources whose name ends in .xaml and contains "theme",
            // both compared without regard to case.
            var resourceFiles = assembly.GetManifestResourceNames()
                .Where(x => x.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase) && x.ToLower().Contains("theme"));
            foreach (var file in resourceFiles)
            {
                using (var stream = assembly.GetManifestResourceStream(file))
                {
                    try
                    {
                        // A missing stream or a root that is not a ThemedResourceDictionary is
                        // skipped. Parse errors are swallowed below.
                        if (stream == null || !(XamlReader.Load(stream) is ThemedResourceDictionary dict))
                        {
                            continue;
                        }
                        // Keyed by resource name. Adding a name already pooled throws into the
                        // catch, so the first dictionary stored under a name is kept.
                        this._resourcePool.Add(file, dict);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// Subscribes to System theme change events
        private void SubscribeThemeUpdateEvents()
        {
            // Both sources call the same handler, which re-reads high contrast and the system
            // theme.
            SystemParameters.StaticPropertyChanged += this.SystemThemeChanged;
            SystemEvents.UserPreferenceChanged += this.SystemThemeChanged;
            // The manager listens to its own event so each change is saved and forwarded.
            ThemeChanged += this.OnThemeChanged;
        }

        private void UnSubscribeThemeUpdateEvents()
        {
            SystemParameters.StaticPropertyChanged -= this.SystemThemeChanged;
            SystemEvents.UserPreferenceChanged -= this.SystemThemeChanged;
            ThemeChanged -= this.OnThemeChanged;
        }

        private void SystemThemeChanged(object sender, EventArgs e)
        {
            this.IsContrastTheme = SystemParameters.HighContrast;
            this.CurrentSystemTheme = this.GetSystemTheme();
            // System state is always refreshed, but resources are reapplied only when the user
            // follows System. An explicit Light or Dark stays as it is.
            if (CurrentTheme != Themes.System)
            {
                return;
            }
            this.ChangeTheme(Themes.System);
        }

        public void ChangeTheme(string themeDisplayName)
        {
            // Matched against enum field names, which equal the display names of Light, Dark and
            // System. An unknown name such as "Blue" becomes System.
            var newTheme = MapThemeNameToTheme(themeDisplayName);
            this.ChangeTheme(newTheme);
        }

        private void OnThemeChanged(Themes newTheme)
        {
            // Saved in every process, including during initialization.
            this.SaveTheme();
            // Only non-tray processes send the change. The tray applies what it receives from the
            // pipe and does not echo it back.
            if (ThemeIPCOp.IsIDWin == false || isInitializing)
            {
                return;
            }
            // A new client for each message. Disposing it closes the pipe, which ends the server's
            // read.
            using (var client = new ThemeIPCClient())
            {
                client.Write(newTheme.ToString());
            }
        }

        public void ChangeTheme(Themes newTheme)
        {
            var prevTheme = this.CurrentTheme;
            try
            {
                this.CurrentTheme = newTheme;
                // System is resolved to the current system theme here, and other values pass
                // through unchanged.
                var actualThemeToApply = newTheme == Themes.System ? this.CurrentSystemTheme : newTheme;
                this.SetTheme(actualThemeToApply);
                // Listeners receive the requested value, which may be System, not the resolved
                // one.
                ThemeChanged?.Invoke(newTheme);
            }
            catch (Exception)
            {
                // On an exception CurrentTheme reverts and ThemeChanged is not raised.
                this.CurrentTheme = prevTheme;
            }
        }

        /// Method to retrieve the User's current theme preference 
        private Themes GetSystemTheme()
        {
            // High contrast takes precedence over the OS dark-mode flag.
            if (!(this.IsContrastTheme))
            {
                return ShouldSystemUseDarkMode() ? Themes.Dark : Themes.Light;
            }
            return MapHighContrastThemeToBasicTheme();
        }

        private void SetTheme(Themes theme)
        {
            this.ThemeChangeInProgress = true;
            this.RemovePreviousThemeResources();
            this.AddNewThemeResources(theme);
            this.ThemeChangeInProgress = false;
            // _appliedTheme is updated only after the swap, because RemovePreviousThemeResources
            // uses it to find the outgoing dictionaries.
            this._appliedTheme = theme;
        }

        private void AddNewThemeResources(Themes themeName)
        {
            // Every pooled dictionary whose Theme equals the target is merged.
            foreach (var pair in this._resourcePool.Where(res => res.Value.Theme == themeName))
            {
                Application.Current.Resources.MergedDictionaries.Add(pair.Value);
            }
        }

        private void RemovePreviousThemeResources()
        {
            var mergedDict = Application.Current.Resources.MergedDictionaries;
            // ToList takes a snapshot first, because removing items while enumerating the live
            // collection would throw.
            foreach (var dict in mergedDict.OfType<ThemedResourceDictionary>().Where(dict => dict.Theme == this._appliedTheme).ToList())
            {
                mergedDict.Remove(dict);
            }
        }

        public void ApplyThemeToWindow(Window window)
        {
            // Each call registers a new tracker for the window.
            WindowDWM.ApplyTheme(window);
        }

        /// <summary>
        /// In case of Contrast theme switching to High Contrast White or High Contrast Black this API helps us in determining 
        /// which high contrast theme we need to apply to our application based on these background and text colors
        /// </summary>
        private static Themes MapHighContrastThemeToBasicTheme()
        {
            // Light when the window background is brighter than the window text; any other
            // high-contrast scheme maps to Dark.
            var bg = SystemColors.WindowColor;
            var text = SystemColors.WindowTextColor;
            // Compares summed channel values. A white background (765) against black text (0)
            // gives Light, and equal sums give Dark.
            var bgIsLighter = (bg.R + bg.G + bg.B) > (text.R + text.G + text.B);
            return bgIsLighter ? Themes.Light : Themes.Dark;
        }

        private static Themes MapThemeNameToTheme(string displayName)
        {
            // Case-sensitive lookup by field name, so "dark" returns System.
            var fieldInfo = typeof(Themes).GetField(displayName);
            if (fieldInfo == null)
            {
                return Themes.System;
            }
            return (Themes)fieldInfo.GetValue(null);
        }

        public void Dispose()
        {
            // Saves before unsubscribing. Clearing _instance lets a later Instance access build a
            // fresh manager.
            this.SaveTheme();
            this.UnSubscribeThemeUpdateEvents();
            _instance = null;
        }
        #endregion
        /***************** Private Methods **************/
        private void ApplicationExit(object sender, EventArgs e)
        {
            // Unhooked first so this handler runs only once.
            Application.Current.Exit -= this.ApplicationExit;
            this.Dispose();
        }
        /// Method to save current theme in settings 
        private void SaveTheme()
        {
            // Round-trips through the display name. Each display name equals its field name, so
            // Dark gives "Dark", the parse succeeds and the enum name is stored under ThemeName.
            if (Enum.TryParse(this.CurrentTheme.ExtractThemeDisplayName(), out Themes theme))
            {
                var customSettingsObject = new SettingsPropertyValue(new SettingsProperty("ThemeName"))
                {
                    SerializedValue = theme.ToString()
                };
                // The provider keeps no state, so this only rewrites the ThemeName line of
                // user.config.
                new CustomSettingsProvider().SaveValue(customSettingsObject);
            }
        }

        /// Method to deserialize the theme from properties, set the theme back when the application restarts 
        private void DeSerializeCurrentTheme()
        {
            var customSettings = new CustomSettingsProvider();
            // A SettingsProperty built from only a name has a null default. With no saved line,
            // LoadValue returns empty, the parse fails and System is used. None is also replaced
            // by System.
            if (!Enum.TryParse(customSettings.LoadValue(new SettingsProperty("ThemeName")), out Themes themeName) || themeName == Themes.None)
            {
                themeName = Themes.System;
            }
            // _appliedTheme is still None here, so any restored theme gets applied.
            if (this._appliedTheme != themeName)
            {
                this.ChangeTheme(themeName);
            }
        }

        /// <summary>
        /// Imported by ordinal rather than by name.
        /// </summary>
        [DllImport("UXTheme.dll", SetLastError = true, EntryPoint = "#138")]
        private static extern bool ShouldSystemUseDarkMode();

        /// <summary>
        /// Static flag read by OnThemeChanged. It is true only inside Initialize.
        /// </summary>
        private static bool isInitializing = false;

        public delegate void ThemeChangedHandler(Themes currTheme);
        /// <summary>
        /// Raised with the requested theme after resources are swapped. The manager and each window
        /// tracker subscribe to it.
        /// </summary>
        public event ThemeChangedHandler ThemeChanged;

        /// <summary>
        /// Static and public. The constructor fills it with the attribute display names.
        /// </summary>
        public static List<string> AvailableThemes = new List<string>();

        #region Private Members 

        /// <summary>
        /// Tracks one window and sets its title bar colors to match the theme through DWM. It
        /// reapplies them on every ThemeChanged until the window closes.
        /// </summary>
        private class WindowDWM
        {
            private enum DWMWINDOWATTRIBUTE : int
            {
                DWMWA_NCRENDERING_ENABLED,
                DWMWA_NCRENDERING_POLICY,
                /// <summary>
                /// Explicit values are needed because the attribute ids are not consecutive.
                /// DWMWA_CAPTION_COLOR and DWMWA_TEXT_COLOR follow as 35 and 36.
                /// </summary>
                DWMWA_USE_IMMERSIVE_DARK_MODE = 20,
                DWMWA_BORDER_COLOR = 34,
                DWMWA_CAPTION_COLOR,
                DWMWA_TEXT_COLOR
            }

            /// <summary>
            /// Sent as inactive and then active so the non-client area repaints with the new
            /// setting.
            /// </summary>
            private const uint WM_NCACTIVATE = 0x0086u;
            private Window window;
            private IntPtr windowHandle = IntPtr.Zero;
            private WindowDWM(Window window)
            {
                this.window = window;
                // Subscribes before the first update. WindowClosing removes the subscription.
                ThemeManager.Instance.ThemeChanged += this.ApplyNewTheme;
                UpdateTheme();
            }

            private static int OSVersion;
            private int LightTitleBarBgColor = 0xFFFFFF;
            private int LightTitleBarTextColor = 0x000000;
            private int DarkTitleBarBgColor = 0x2b2b2b;
            private int DarkTitleBarTextColor = 0xffffff;
            /// <summary>
            /// Builds below 22000 only toggle the dark-mode flag. Later builds set explicit caption
            /// and text colors.
            /// </summary>
            private const int DWMSupportedMinVersion = 22000;
            static WindowDWM()
            {
                var osVersionInfo = new Win32ApiHelpers.OSVERSIONINFOEX()
                {
                    dwOSVersionInfoSize = Marshal.SizeOf(typeof(Win32ApiHelpers.OSVERSIONINFOEX))
                };

                // RtlGetVersion needs dwOSVersionInfoSize set to the struct size before the call.
                Win32ApiHelpers.NativeWin32API.RtlGetVersion(ref osVersionInfo);
                ManagedWindows = new List<WindowDWM>();
                OSVersion = osVersionInfo.dwBuildNumber;
            }

            public static List<WindowDWM> ManagedWindows { get; }

            public static void ApplyTheme(Window window)
            {
                var windowThemeObject = new WindowDWM(window);
                ManagedWindows.Add(windowThemeObject);
                window.Closed += windowThemeObject.WindowClosing;
            }

            /// Method to detect WindowDWM main methods to perform title bar theme change 
            private void UpdateTheme()
            {
                // A window handle exists only after load, so an unloaded window waits for its
                // Loaded event.
                if (window.IsLoaded)
                {
                    this.windowHandle = new WindowInteropHelper(window).Handle;
                    // Passes the user's choice, and ApplyNewTheme resolves System itself.
                    this.ApplyNewTheme(ThemeManager.Instance.CurrentTheme);
                    return;
                }
                window.Loaded += this.DeferThemeUpdate;
            }

            /// Method which gets invoked when window loaded event is subscribed 
            private void DeferThemeUpdate(object sender, EventArgs e)
            {
                // Unhooked so a later Loaded does not apply the theme again.
                window.Loaded -= this.DeferThemeUpdate;
                this.windowHandle = new WindowInteropHelper(window).Handle;
                this.ApplyNewTheme(ThemeManager.Instance.CurrentTheme);
            }

            /// Method to make API calls to set colors for title bar 
            private void ApplyNewTheme(Themes currtheme)
            {
                switch (currtheme)
                {
                    case Themes.System:
                        {
                            // System resolves through the manager's current system theme. None
                            // applies nothing.
                            switch (ThemeManager.Instance.CurrentSystemTheme)
                            {
                                case Themes.Light:
                                    this.ApplyLightTheme();
                                    break;
                                case Themes.Dark:
                                    this.ApplyDarkTheme();
                                    break;
                                default:
                                    break;
                            }
                            break;
                        }
                    case Themes.Light:
                        {
                            this.ApplyLightTheme();
                            break;
                        }
                    case Themes.Dark:
                        {
                            this.ApplyDarkTheme();
                            break;
                        }
                    default:
                        break;
                }
            }

            private void ApplyLightTheme()
            {
                if (OSVersion < DWMSupportedMinVersion)
                {
                    // Older builds only switch the dark-mode flag off, then force a repaint of the
                    // title bar.
                    bool isEnabled = false;
                    NativeWin32API.DwmSetWindowAttribute(this.windowHandle, (int)DWMWINDOWATTRIBUTE.DWMWA_USE_IMMERSIVE_DARK_MODE, ref isEnabled, sizeof(int));
                    NativeWin32API.SendMessage(this.windowHandle, WM_NCACTIVATE, new IntPtr(0), IntPtr.Zero);
                    NativeWin32API.SendMessage(this.windowHandle, WM_NCACTIVATE, new IntPtr(1), IntPtr.Zero);
                }
                else
                {
                    // Newer builds set the text color and then the caption color.
                    NativeWin32API.DwmSetWindowAttribute(this.windowHandle, (int)DWMWINDOWATTRIBUTE.DWMWA_TEXT_COLOR, ref LightTitleBarTextColor, sizeof(int));
                    NativeWin32API.DwmSetWindowAttribute(this.windowHandle, (int)DWMWINDOWATTRIBUTE.DWMWA_CAPTION_COLOR, ref LightTitleBarBgColor, sizeof(int));
                }
            }

            private void ApplyDarkTheme()
            {
                if (OSVersion < DWMSupportedMinVersion)
                {
                    bool isEnabled = true;
                    NativeWin32API.DwmSetWindowAttribute(this.windowHandle, (int)DWMWINDOWATTRIBUTE.DWMWA_USE_IMMERSIVE_DARK_MODE, ref isEnabled, sizeof(int));
                    NativeWin32API.SendMessage(this.windowHandle, WM_NCACTIVATE, new IntPtr(0), IntPtr.Zero);
                    NativeWin32API.SendMessage(this.windowHandle, WM_NCACTIVATE, new IntPtr(1), IntPtr.Zero);
                }
                else
                {
                    NativeWin32API.DwmSetWindowAttribute(this.windowHandle, (int)DWMWINDOWATTRIBUTE.DWMWA_TEXT_COLOR, ref this.DarkTitleBarTextColor, sizeof(int));
                    NativeWin32API.DwmSetWindowAttribute(this.windowHandle, (int)DWMWINDOWATTRIBUTE.DWMWA_CAPTION_COLOR, ref this.DarkTitleBarBgColor, sizeof(int));
                }
            }

            private void WindowClosing(object sender, EventArgs args)
            {
                window.Closed -= this.WindowClosing;
                // Stops title bar updates once the window is gone.
                ThemeManager.Instance.ThemeChanged -= this.ApplyNewTheme;
            }
        }
        #endregion
    }
}
