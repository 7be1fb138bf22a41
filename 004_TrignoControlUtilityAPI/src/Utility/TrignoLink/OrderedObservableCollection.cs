/*
 * Wraps an ObservableCollection and keeps it sorted by a caller-supplied comparison, applied only
 * when items are added. The other ICollection members and the change event pass straight through
 * to the inner list. Order is fixed at insertion, so changing an item's sort key later does not
 * move it.
 */
using IxdaVik.BaseClasses;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace TrignoControlUtility_API.Utility.TrignoLink
{
    internal class OrderedObservableCollection<T> : PropertyChangedBase, ICollection<T>, INotifyCollectionChanged
    {
        /// <summary>
        /// Handlers attach to the inner collection, so the sender they receive is that collection,
        /// not this wrapper.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add => _collection.CollectionChanged += value;
            remove => _collection.CollectionChanged -= value;
        }

        private readonly ObservableCollection<T> _collection = new ObservableCollection<T>();
        private readonly Comparison<T> _comparison;

        public OrderedObservableCollection(Comparison<T> comparison)
        {
            _comparison = comparison;
        }

        public int Count => _collection.Count;
        public bool IsReadOnly => false;

        public virtual void Add(T item)
        {
            // The loop scans from the front and inserts before the first item that compares
            // greater, so equal items keep insertion order. For example, adding 3 to [1,3,5] puts
            // it at index 2, after the existing 3.
            for (var i = 0; i < _collection.Count; ++i)
            {
                if (_comparison(item, _collection[i]) < 0)
                {
                    _collection.Insert(i, item);
                    return;
                }
            }

            _collection.Add(item);
        }

        public void Clear()
        {
            _collection.Clear();
        }

        public bool Contains(T item)
        {
            return _collection.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _collection.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _collection.GetEnumerator();
        }

        public virtual bool Remove(T item)
        {
            return _collection.Remove(item);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)_collection).GetEnumerator();
        }
    }
}
