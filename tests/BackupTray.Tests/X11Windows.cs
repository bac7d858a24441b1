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

        [DllImport("libX11.so.6")]
        private static extern UIntPtr XCreateSimpleWindow(IntPtr display, UIntPtr parent, int x, int y, uint width, uint height, uint border, UIntPtr borderColour, UIntPtr background);

        [DllImport("libX11.so.6")]
        private static extern int XStoreName(IntPtr display, UIntPtr window, string name);

        [DllImport("libX11.so.6")]
        private static extern int XFlush(IntPtr display);

        private const int MapStateOffset = 92;

        /// <summary>
        /// A window of another program: a top-level window with this title and place on a display
        /// connection of its own (not shown); the returned call closes it.
        /// </summary>
        public static Action Open(string title, int x, int y, int width, int height)
        {
            IntPtr display = XOpenDisplay(null);
            XStoreName(display, XCreateSimpleWindow(display, XDefaultRootWindow(display), x, y, (uint)width, (uint)height, 0, UIntPtr.Zero, UIntPtr.Zero), title);
            XFlush(display);
            return () => XCloseDisplay(display);
        }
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
