/*
 * Adds a Clear extension to BlockingCollection that drains it with TryTake until Count reaches
 * zero, and throws ArgumentNullException for a null collection.
 */
using System;
using System.Collections.Concurrent;

namespace GarviNix.Utility.CustomCollections
{
    static class BlockingCollectionExtended
    {
        public static void Clear<T>(this BlockingCollection<T> queue)
        {
            if (queue != null)
            {
                while (queue.Count > 0)
                {
                    T removedItem;
                    queue.TryTake(out removedItem);
                }
            }
            else
                throw new ArgumentNullException("Blocking Collection Contains zero items.");
        }
    }
}
