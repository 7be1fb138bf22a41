using System;
using System.Collections.Generic;

namespace TrignoControlUtility_API.Utility
{
    /// <summary>
    /// Collection which keeps items and adds new ones in a defined order.
    /// </summary>
    /// <typeparam name="T">The type of objects to store.</typeparam>
    /// <remarks>
    /// About void Add(T item):
    /// We don't take the DRY approach here on purpose. 
    /// Due to inevitable performance overhead of ie. LINQ and for bigger collections, care has to be taken here with any single operation.
    /// This includes both iterating over as well as traversing the collection.
    /// </remarks>
    internal class OrderedCollection<T> : ICollection<T>
    {
        #region Construction

        public OrderedCollection()
            : this(Comparer<T>.Default)
        {
        }

        public OrderedCollection(IComparer<T> comparer)
        {
            _comparer = comparer;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Access item by index.
        /// </summary>
        public T this[int index]
        {
            get { return _data[index]; }
        }

        #endregion


        private readonly IComparer<T> _comparer;
        private readonly List<T> _data = new List<T>();


        #region ICollection<T> implementation

        public int Count
        {
            get { return _data.Count; }
        }

        public bool IsReadOnly
        {
            get { return ((ICollection<T>)_data).IsReadOnly; }
        }

        /// <summary>
        /// Items are kept in ascending order by a linear search. A new item goes before the first
        /// existing item that compares equal, so among equal items the newest comes first. For
        /// example, adding 2 to [1,2,3] gives [1,2(new),2,3].
        /// </summary>
        public void Add(T item)
        {
            // We don't take the DRY approach here on purpose. 
            // Due to inevitable performance overhead of ie. LINQ and for bigger collections, care has to be taken here with any single operation.
            // This includes both iterating over as well as traversing the collection.

            for(int i = 0; i < _data.Count; i++)
            {
                var current = _data[i];
                if(_comparer.Compare(item, current) <= 0)
                {
                    _data.Insert(i, item);
                    return;
                }
            }

            _data.Add(item);
        }

        public void Clear()
        {
            _data.Clear();
        }

        public bool Contains(T item)
        {
            // Contains, IndexOf and Remove use the default equality, not the comparer, so they can
            // disagree with the sort order.
            return _data.Contains(item);
        }

        public void CopyTo(T[] array)
        {
            CopyTo(array, 0);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _data.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        public bool Remove(T item)
        {
            return _data.Remove(item);
        }

        #endregion


        #region IEnumerable implementation

        public int IndexOf(T item)
        {
            return _data.IndexOf(item);
        }

        public void RemoveAt(int index)
        {
            _data.RemoveAt(index);
        }

        #endregion

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<T>)_data).GetEnumerator();
        }
    }
}
