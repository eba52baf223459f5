using System;

namespace Samurai.Wakizashi.Caching
{
    /// <summary>
    /// A cache that empties itself a set time after its first item is cached.
    /// </summary>
    public interface IExpiringCacheStore
    {
        /// <summary>
        /// How long the cache holds its items; zero or less means one minute.
        /// </summary>
        TimeSpan ExpirationTimeSpan { get; set; }

        /// <summary>
        /// Called with the cache once it has been emptied.
        /// </summary>
        Action<IExpiringCacheStore> ExpireAction { get; set; }
    }
}
