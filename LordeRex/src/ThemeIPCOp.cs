namespace LordeRex
{
    using System.Reflection;

    /// <summary>
    /// Decides the process role: the tray process hosts the pipe server, every other process is a
    /// client.
    /// </summary>
    internal static class ThemeIPCOp
    {
        private static bool isServer = false;
        private static readonly string pipeName;

        public static bool IsTray => isServer;

        public static bool IsIDWin => isServer == false;

        public static string PipeName => pipeName ?? string.Empty;

        static ThemeIPCOp()
        {
            // The role comes from the entry assembly name containing "id_tray" (a host without one,
            // such as a test runner, is not the tray).
            isServer = Assembly.GetEntryAssembly()?.FullName.Contains("id_tray") == true;
            pipeName = "b61f2940-6f3b-id_tray";
        }
    }
}
