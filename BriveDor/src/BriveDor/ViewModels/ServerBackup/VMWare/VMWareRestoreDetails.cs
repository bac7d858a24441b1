namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public class VMWareRestoreDetails {}
    public enum BehaviourOption { PowerOffAndRestore, IgnorAndRestore }
}
