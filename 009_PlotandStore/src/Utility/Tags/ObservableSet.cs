/*
 * A collection that ignores duplicate adds and raises the same change notifications as an
 * ObservableCollection. Items live in an inner ObservableCollection, and its CollectionChanged
 * events are raised again with the set as sender, so bound views see the set itself change. The
 * other members pass straight through to the inner collection.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Plot_and_Store.Utility.Tags;
public class ObservableSet<T> : ICollection<T>, INotifyCollectionChanged
{
    public ObservableSet() : this(Enumerable.Empty<T>(), EqualityComparer<T>.Default) { }
    public ObservableSet(IEnumerable<T> items) : this(items, EqualityComparer<T>.Default) { }
    public ObservableSet(IEnumerable<T> items, IEqualityComparer<T> comparer)
    {
        _collection = new(items);
        _comparer = comparer;

        _collection.CollectionChanged += OnCollectionChanged;
    }

    private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        CollectionChanged?.Invoke(this, e);
    }

    private readonly ObservableCollection<T> _collection;
    private readonly IEqualityComparer<T> _comparer;

    public int Count => _collection.Count;

    public bool IsReadOnly => false;

    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    public void Add(T item)
    {
        // The comparer given at construction decides what counts as a duplicate, and the default
        // equality comparer is used otherwise. A repeated item returns quietly and raises no
        // event.
        if (_collection.Contains(item, _comparer))
        {
            return;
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

    public bool Remove(T item)
    {
        return _collection.Remove(item);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
