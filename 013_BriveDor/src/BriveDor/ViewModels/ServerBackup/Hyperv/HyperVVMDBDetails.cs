namespace BriveDor.ViewModels.ServerBackup.Hyperv
{
    public class HyperVVMDBDetails {}
}
