/*
 * Carries a size string, a count and an open-file flag, all set by the constructor and still
 * writable through their setters.
 */
namespace GarviNix.Utility
{
    public class UpdateRetainedLogInfo
    {
        public string Size { get; set; }
        public int Count { get; set; }
        public bool OpenfileUpdateRetained { get; set; }

        public UpdateRetainedLogInfo(string size, int count, bool openfile)
        {
            Size = size;
            Count = count;
            OpenfileUpdateRetained = openfile;
        }
    }
}
