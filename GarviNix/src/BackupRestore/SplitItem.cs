/*
 * Holds a split's index and position as longs; the parameterless constructor sets both to -1 by
 * default.
 */
namespace GarviNix.BackupRestore
{
    internal class SplitItem
    {
        public SplitItem()
        {
            SplitIndex = -1;
            Position = -1;
        }
        public SplitItem(long index, long position)
        {
            SplitIndex = index;
            Position = position;
        }
        public long SplitIndex { get; set; }
        public long Position { get; set; }
    }
}
