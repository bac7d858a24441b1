using System;
using System.Runtime.InteropServices;

namespace BackupTray.Tests
{
    /// <summary>
    /// The shown top-level windows of the X display the programs draw on (DISPLAY), by title.
    /// </summary>
    public static class X11Windows
    {
        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(string name);

        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern UIntPtr XDefaultRootWindow(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern int XQueryTree(IntPtr display, UIntPtr window, out UIntPtr root, out UIntPtr parent, out IntPtr children, out uint count);

        [DllImport("libX11.so.6")]
        private static extern int XFetchName(IntPtr display, UIntPtr window, out IntPtr name);

        [DllImport("libX11.so.6")]
        private static extern int XGetWindowAttributes(IntPtr display, UIntPtr window, byte[] attributes);

        [DllImport("libX11.so.6")]
        private static extern int XFree(IntPtr data);

        private const int MapStateOffset = 92;
        private const int IsViewable = 2;

        /// <summary>How many top-level windows with this title are shown.</summary>
        public static int Shown(string title)
        {
            IntPtr display = XOpenDisplay(null);
            if (display == IntPtr.Zero)
                return 0;
            try
            {
                UIntPtr root, parent;
                IntPtr children;
                uint count;
                if (XQueryTree(display, XDefaultRootWindow(display), out root, out parent, out children, out count) == 0)
                    return 0;
                int shown = 0;
                byte[] attributes = new byte[256];
                for (int i = 0; i < count; i++)
                {
                    UIntPtr window = (UIntPtr)(ulong)Marshal.ReadInt64(children, i * 8);
                    IntPtr name;
                    if (XFetchName(display, window, out name) == 0 || name == IntPtr.Zero)
                        continue;
                    string text = Marshal.PtrToStringAnsi(name);
                    XFree(name);
                    if (text == title && XGetWindowAttributes(display, window, attributes) != 0 && BitConverter.ToInt32(attributes, MapStateOffset) == IsViewable)
                        shown++;
                }
                if (children != IntPtr.Zero)
                    XFree(children);
                return shown;
            }
            finally
            {
                XCloseDisplay(display);
            }
        }
    }
}
