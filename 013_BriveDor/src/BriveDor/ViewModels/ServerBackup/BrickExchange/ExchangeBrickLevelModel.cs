namespace BriveDor.ViewModels.ServerBackup.BrickExchange
{
    public class ExchangeBrickLevelModel {}
}
