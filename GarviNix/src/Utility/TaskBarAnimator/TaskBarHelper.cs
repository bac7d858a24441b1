using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GarviNix.Utility.TaskBarAnimator
{
    /// <summary>
    /// Shows a running backup's percentage on the program's taskbar button (the shell's
    /// ITaskbarList3); an empty or zero percentage clears it. Where the shell has no taskbar list
    /// (another desktop) nothing is shown.
    /// </summary>
    public static class TaskBarHelper
    {
        [ComImport, Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ITaskbarList3
        {
            void HrInit();
            void AddTab(IntPtr hwnd);
            void DeleteTab(IntPtr hwnd);
            void ActivateTab(IntPtr hwnd);
            void SetActiveAlt(IntPtr hwnd);
            void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fFullscreen);
            void SetProgressValue(IntPtr hwnd, ulong ullCompleted, ulong ullTotal);
            void SetProgressState(IntPtr hwnd, int state);
        }

        [ComImport, Guid("56fdf344-fd6d-11d0-958a-006097c9a090"), ClassInterface(ClassInterfaceType.None)]
        private class TaskbarInstance
        {
        }

        private const int TBPF_NOPROGRESS = 0;
        private const int TBPF_NORMAL = 2;
        private static ITaskbarList3 taskbar;
        private static bool unavailable;

        public static void ShowStatus(string percentage)
        {
            try
            {
                if (unavailable)
                    return;
                if (taskbar == null)
                {
                    taskbar = (ITaskbarList3)new TaskbarInstance();
                    taskbar.HrInit();
                }
                IntPtr hwnd = Process.GetCurrentProcess().MainWindowHandle;
                double value;
                if (!double.TryParse((percentage ?? string.Empty).Replace("%", string.Empty).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value <= 0)
                {
                    taskbar.SetProgressState(hwnd, TBPF_NOPROGRESS);
                    return;
                }
                taskbar.SetProgressState(hwnd, TBPF_NORMAL);
                taskbar.SetProgressValue(hwnd, (ulong)Math.Min(100, value), 100);
            }
            catch (Exception)
            {
                unavailable = true;
            }
        }
    }
}
