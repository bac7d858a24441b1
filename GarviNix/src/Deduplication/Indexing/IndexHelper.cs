namespace GarviNix.Deduplication.Indexing
{
    public class IndexHelper
    {
        /// <summary>
        /// A file whose backup status an index update changes.
        /// </summary>
        public class IndexFileData
        {
            public string FilePath { get; set; }
        }
    }
}
