using GarviNix.MFTEnumeration;

namespace GarviNix.LDB
{
    /// <summary>
    /// The database work the enumeration events ask for.
    /// </summary>
    public interface IDatabaseOperations
    {
        void Insert(FileFoundEventArgs args);
        void Update(FileFoundEventArgs args);
        void Enumerate(FileFoundEventArgs args);
        void Delete(DeleteDatabaseRequestArgs args);
        void Rename(RenameDatabaseRequestArgs args);
        void DeleteArchiveCleanupDB(DeletionData data);
        void IBFileCleanup(string userName, string profileName);
    }

    public static class DatabaseOperationsFactory
    {
        /// <summary>
        /// Every backup set, CDP or not, is kept in the profile's main database.
        /// </summary>
        public static IDatabaseOperations GetInstance(string userName, string profileName, string backupSetName, bool isCDPRequest)
        {
            return MainDatabaseOperations.Instance;
        }

        public static IDatabaseOperations GetInstance()
        {
            return MainDatabaseOperations.Instance;
        }
    }
}
