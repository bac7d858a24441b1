namespace GarviNix.BackupRestore
{
    /// <summary>
    /// Restore counterpart of WifelmeRaThread (Wi-Fi drive). Backup keeps a slot for it; the
    /// Wi-Fi restore itself goes through the engine like any local restore.
    /// </summary>
    class WifiRestoreThread
    {
    }
}
