namespace BriveDor.ViewModels.ServerBackup.Oracle_Server
{
    public class OracleServerViewModel : BriveDor.ViewModels.BaseViewModels.BaseViewModel {}
    public class OracleServerLoginWindowViewModel : BriveDor.ViewModels.BaseViewModels.BaseViewModel {}
}
