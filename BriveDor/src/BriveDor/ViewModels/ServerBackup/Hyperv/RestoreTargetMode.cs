namespace BriveDor.ViewModels.ServerBackup.Hyperv
{
    public enum RestoreTargetMode { HyperVManager, VirtualDisk }
}
