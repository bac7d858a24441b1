namespace BriveDor.ViewModels.ServerBackup.ExchangeServer
{
    public class MSEXchangeServerDatabaseDetails {}
    public class ExchangeParserResponse {}
}
