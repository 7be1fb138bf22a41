/*
 * Memoizes asynchronously computed data per channel and calculation type. GetAsync derives a key
 * from the channel with the getKey delegate and returns the stored value when one exists.
 * Otherwise it awaits getData and stores the result. Reset empties the store, so later calls
 * compute the values again.
 */
using Plot_and_Store.Model.Analytics;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plot_and_Store.Service.Analytics
{
    public class Cache<TKey, TChannel, TData>
    {
        private readonly Func<TChannel, TKey> _getKey;
        private readonly Func<TChannel, CalculationType, Task<TData>> _getData;

        /// <summary>
        /// Keyed by derived key plus calculation type, so one channel holds a separate value per
        /// CalculationType.
        /// </summary>
        private readonly Dictionary<(TKey, CalculationType), TData> _cache = new();

        public IReadOnlyDictionary<(TKey, CalculationType), TData> CalculatedValues => _cache;

        public Cache(Func<TChannel, TKey> getKey, Func<TChannel, CalculationType, Task<TData>> getData)
        {
            _getKey = getKey;
            _getData = getData;
        }

        /// <summary>
        /// Exposes the same dictionary as CalculatedValues.
        /// </summary>
        public IReadOnlyDictionary<(TKey, CalculationType), TData> Data => _cache;

        public async Task<TData> GetAsync(TChannel channel, CalculationType type)
        {
            var key = (_getKey(channel), type);

            // Two overlapping calls for the same missing key both compute the value; the
            // first stored result is kept and returned to both.
            if (!_cache.TryGetValue(key, out var value))
            {
                // If getData throws, nothing is stored and the next call tries again.
                value = await _getData(channel, type);
                if (!_cache.TryAdd(key, value))
                    value = _cache[key];
            }

            return value;
        }

        public void Reset()
        {
            _cache.Clear();
        }
    }
}
