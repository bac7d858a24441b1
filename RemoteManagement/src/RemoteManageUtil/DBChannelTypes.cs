/*
 * Declares value-only enums naming database tables, operation and channel kinds, a display status,
 * and where a server-time update is called from.
 */
namespace RemoteManagement.RemoteManageUtil
{
    public enum DBTableNames
    {
        all,
        userinformation,
        backupset,
        scheduler,
        settings,
        logs,
        config,
        backuppolicy
    }
    public enum DBOperationType
    {
        exact,
        pkey,
        custom
    }
    public enum DBChannelType
    {
        read,
        insert,
        delete,
        multiplebckapply
    }
    public enum ShowStatus
    {
        /// <summary>
        /// Numbering starts at 3, so LOCAL is 4 and MAPPED is 5.
        /// </summary>
        DEFAULT = 3,
        LOCAL,
        MAPPED
    }
    public enum UpdateServerTimeisCalledFrom
    {
        DBWebsock,
        DBRestAPI,
        Websock
    }
}
