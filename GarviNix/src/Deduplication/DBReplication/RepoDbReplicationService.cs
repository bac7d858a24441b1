/*
 * Declares the enums used by database replication, naming the database, a run's state and a log
 * message's kind, plus a callback delegate taking a TaskStatus; DbStatus separates finishing
 * cleanly from finishing with errors.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using GarviNix.BackupRestore;
using GarviNix.Utility;
using Newtonsoft.Json;

namespace GarviNix.Deduplication.DBReplication
{
    public enum DbName
    {
        AccountDb,
        RepoDb,
    }

    public enum DbStatus
    {
        Idle,
        Running,
        Completed,
        CompletedWithError,
    }

    public enum LogMessageType
    {
        Info,
        Error,
    }

    public delegate void TaskCompleted(TaskStatus status);
}
