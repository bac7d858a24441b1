namespace BriveDor.ViewModels.ServerBackup.Clone_Computer_Backup
{
    public class DriveImageBackupVieModel : BriveDor.ViewModels.BaseViewModels.BaseViewModel {}
}
