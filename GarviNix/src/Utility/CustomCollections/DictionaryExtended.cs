/*
 * Adds an AddRange extension for any ICollection that adds each item of a sequence in order, and
 * rejects a null target or source with ArgumentNullException.
 */
using System;
using System.Collections.Generic;

namespace GarviNix.Utility.CustomCollections
{
    static class DictionaryExtended
    {
        public static void AddRange<T>(this ICollection<T> target, IEnumerable<T> source)
        {
            if (target == null)
              throw new ArgumentNullException("target");

            if (source == null)
                 throw new ArgumentNullException("source");

            foreach (T element in source)
                target.Add(element);
        }
    }
}
