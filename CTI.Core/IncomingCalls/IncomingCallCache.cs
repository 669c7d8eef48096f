using System;
using System.Collections.Concurrent;

namespace CTI.Core.IncomingCalls
{
    /// <summary>
    /// Remembers the calls seen, by id, so that repeats can be told apart.
    /// </summary>
    public class IncomingCallCache<T>
    {
        private readonly ConcurrentDictionary<Guid, T> _items = new ConcurrentDictionary<Guid, T>();

        /// <summary>
        /// Stores the item unless its id is there already.
        /// </summary>
        /// <returns>true when the id was there already</returns>
        public bool GetOrCreate(Guid id, T item)
        {
            return !_items.TryAdd(id, item);
        }
    }
}
