/*
 * Wraps a List<T> behind IList<T> and raises events when items are added, removed, added or
 * removed as ranges, or cleared, so listeners can react to changes. Each constructor copies the
 * given list's elements into a new inner list, so later changes to the source don't show up here.
 * Insert, RemoveAt, the indexer setter and CopyTo go straight to the inner list and raise no
 * event. ListChangedEventArgs carries the single item for single-item events and the whole
 * collection for range events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
namespace BriveDor.ViewModels.Utility
{
    public class ExtendedList<T> : IList<T>
    {
        List<T> items;


        public event EventHandler<ListChangedEventArgs<T>> ItemAdded;
        public event EventHandler<ListChangedEventArgs<T>> ItemRemoved;
        public event EventHandler<ListChangedEventArgs<T>> ItemRangeAdded;
        public event EventHandler<ListChangedEventArgs<T>> ItemRangeRemoved;
        public event EventHandler<EventArgs> ItemsCleared;

        public ExtendedList(List<T> list)
        {
            this.items = new List<T>(list);
        }

        public ExtendedList(ExtendedList<T> list)
        {
            this.items = new List<T>(list.items);
        }

        public ExtendedList()
        {
            this.items = new List<T>();
        }

        /// <summary>
        /// ItemAdded fires before the item is stored, so handlers still see the old Count and
        /// contents.
        /// </summary>
        public void Add(T item)
        {
            if (this.ItemAdded != null)
            {
                this.ItemAdded(this, new ListChangedEventArgs<T>() { item = item });
        }
            this.items.Add(item);
        }

        /// <summary>
        /// ItemsCleared fires after the list is emptied, and it fires even when the list was
        /// already empty.
        /// </summary>
        public void Clear()
        {
            this.items.Clear();
            if (ItemsCleared != null)
            {
                this.ItemsCleared(this, new EventArgs());
            }

        }

        public bool Contains(T item)
        {
            return this.items.Contains(item);
        }

        public int Count
        {
            get { return this.items.Count; }
        }
        
        public bool IsReadOnly { get; set; }


        public T this[int index]
        {
            get { return this.items[index]; }
            set { this.items[index] = value; }
        }

        /// <summary>
        /// Removes only the first occurrence. The event fires only when the item was present.
        /// Otherwise the method returns false without raising anything.
        /// </summary>
        public bool Remove(T item)
        {
            if (this.items.Contains(item))
            {
                bool result = this.items.Remove(item);

                if (this.ItemRemoved != null)
                {
                    this.ItemRemoved(this, new ListChangedEventArgs<T>() { item = item });                    
                }

                return result;
            }
            return false;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        /// <summary>
        /// The event is raised only for a non-empty argument, and its args reference the caller's
        /// list object.
        /// </summary>
        public void AddRange(List<T> collection)
        {
            this.items.AddRange(collection.ToList());
            if (collection.Count > 0 && this.ItemRangeAdded != null)
            {
                this.ItemRangeAdded(this, new ListChangedEventArgs<T>() { collection = collection });                
            }
        }

        /// <summary>
        /// Replaces the inner list with a new one, so enumerators obtained earlier keep reading the
        /// old contents.
        /// </summary>
        public void RemoveRange(List<T> collection)
        {
            // Every occurrence of each listed item is removed and the rest keep their duplicates
            // and order, so [a, b, b, c] minus [a] gives [b, b, c]. The event fires for any
            // non-empty argument, even when nothing was removed.
            this.items = this.items.Where(x => !collection.Contains(x)).ToList();

            if (collection.Count > 0 && this.ItemRangeRemoved != null)
            {
                this.ItemRangeRemoved(this, new ListChangedEventArgs<T>() { collection = collection });

            }
        }

        public int IndexOf(T item)
        {
            return this.items.IndexOf(item);
        }


        public void Insert(int index, T item)
        {
            this.items.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            this.items.RemoveAt(index);
        }


        public void CopyTo(T[] array, int arrayIndex)
        {
            this.items.CopyTo(array,arrayIndex);
        }
        
    }

    /// <summary>
    /// For single-item events only item is set, and for range events only collection is set. The
    /// unused one keeps its default value.
    /// </summary>
    public class ListChangedEventArgs<T> : EventArgs
    {
        public T item { get; set; }

        public IEnumerable<T> collection { get; set; }
    }
}
