using System.Collections.Generic;

namespace Samurai.Wakizashi.Caching
{
    /// <summary>
    /// An in-memory cache of items that are unique by Equals.
    /// </summary>
    /// <typeparam name="T">The type of item being cached.</typeparam>
    public interface ICacheStore<T> where T : class
    {
        /// <summary>
        /// Cache an item.
        /// </summary>
        void CacheItem(T item);

        /// <summary>
        /// Remove an item from the cache.
        /// </summary>
        void EvictItem(T item);

        /// <summary>
        /// Remove every item from the cache.
        /// </summary>
        void Clear();

        /// <summary>
        /// A copy of the items in the cache.
        /// </summary>
        IEnumerable<T> AllItems { get; }
    }
}
