namespace ExchDBBkp
{
    public class Exch_db {}
}
namespace CDOEXM
{
    public class ExchangeServerClass {}
    public interface IStorageGroup {}
    public class StorageGroupClass : IStorageGroup {}
    public class MailboxStoreDBClass {}
    public class PublicStoreDBClass {}
}
namespace ADODB
{
    public enum ConnectModeEnum { adModeReadWrite = 3 }
}
