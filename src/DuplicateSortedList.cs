using System.Collections;
using System.Collections.Generic;

namespace DebtManager
{
    /// <summary>
    /// A list kept sorted by key that, unlike SortedList, keeps entries with equal keys. An entry
    /// goes after those with an equal key, so equal keys keep the order they were added in.
    /// </summary>
    public class DuplicateSortedList<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private readonly List<KeyValuePair<TKey, TValue>> _items;
        private readonly IComparer<TKey> _comparer;

        public DuplicateSortedList() : this(Comparer<TKey>.Default)
        {
        }

        public DuplicateSortedList(IComparer<TKey> comparer)
        {
            _items = new List<KeyValuePair<TKey, TValue>>();
            _comparer = comparer;
        }

        public DuplicateSortedList(int capacity)
        {
            _items = new List<KeyValuePair<TKey, TValue>>(capacity);
            _comparer = Comparer<TKey>.Default;
        }

        public void Add(TKey key, TValue value)
        {
            int index = _items.Count;
            while (index > 0 && _comparer.Compare(_items[index - 1].Key, key) > 0)
                index--;
            _items.Insert(index, new KeyValuePair<TKey, TValue>(key, value));
        }

        public void Clear()
        {
            _items.Clear();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Orders floats from the highest down.
    /// </summary>
    public class DescFloat : IComparer<float>
    {
        public int Compare(float x, float y)
        {
            return y.CompareTo(x);
        }
    }
}
