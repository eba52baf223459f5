/*
 * Exercises CacheStore and ExpiringCacheStore only through their public members: items go in with
 * CacheItem, leave with EvictItem or Clear, and are read back through AllItems. The expiry timer
 * fires on another thread, so the expiring tests wait on an event that ExpireAction sets, with a
 * generous timeout, instead of sleeping for a fixed time.
 */
using System;
using System.Threading;
using Samurai.Wakizashi.Caching;
using Xunit;

namespace Samurai.Wakizashi.Tests
{
    public class CachingTests
    {
        [Fact]
        public void CacheStoreKeepsItemsUniqueByEqualsUntilCleared()
        {
            var store = new CacheStore<string>();
            store.CacheItem("a");
            store.CacheItem("b");
            // This builds a new string equal to "a" but a different instance, so getting two items
            // back shows that uniqueness follows Equals, not reference identity.
            store.CacheItem(new string('a', 1));

            // Copying AllItems into a SortedSet makes the check independent of the store's
            // enumeration order.
            Assert.Equal(new[] { "a", "b" }, new System.Collections.Generic.SortedSet<string>(store.AllItems));
            store.Clear();
            Assert.Empty(store.AllItems);
        }

        [Fact]
        public void EvictItemRemovesTheMatchingItemOnly()
        {
            var store = new CacheStore<string>();
            store.CacheItem("a");
            store.CacheItem("b");

            store.EvictItem("a");

            Assert.Equal(new[] { "b" }, store.AllItems);
        }

        [Fact]
        public void ExpiringCacheStoreEmptiesItselfThenCallsExpireAction()
        {
            var expired = new ManualResetEventSlim();
            IExpiringCacheStore reported = null;
            var store = new ExpiringCacheStore<string> { ExpirationTimeSpan = TimeSpan.FromMilliseconds(50) };
            store.ExpireAction = s => { reported = s; expired.Set(); };

            store.CacheItem("a");

            Assert.True(expired.Wait(TimeSpan.FromSeconds(10)));
            Assert.Same(store, reported);
            Assert.Empty(store.AllItems);
        }

        [Fact]
        public void EachClockStopsAfterItFiresWhenAnEvictedCacheIsRefilled()
        {
            var calls = 0;
            var secondCall = new ManualResetEventSlim();
            var thirdCall = new ManualResetEventSlim();
            var store = new ExpiringCacheStore<string> { ExpirationTimeSpan = TimeSpan.FromMilliseconds(50) };
            store.ExpireAction = s =>
            {
                var call = Interlocked.Increment(ref calls);
                if (call == 2) secondCall.Set();
                if (call == 3) thirdCall.Set();
            };

            store.CacheItem("a");
            store.EvictItem("a");
            // Caching, evicting and caching again is expected to give exactly two ExpireAction
            // calls. A third call within the next 500 ms would mean a clock kept firing after its
            // first expiry.
            store.CacheItem("b");

            Assert.True(secondCall.Wait(TimeSpan.FromSeconds(10)));
            Assert.False(thirdCall.Wait(TimeSpan.FromMilliseconds(500)));
        }

        [Fact]
        public void NullItemsAreRefused()
        {
            var store = new CacheStore<string>();

            Assert.Throws<ArgumentNullException>(() => store.CacheItem(null));
            Assert.Throws<ArgumentNullException>(() => store.EvictItem(null));
        }

        [Fact]
        public void NonPositiveExpirationTimeSpanBecomesOneMinuteOnceAnItemIsCached()
        {
            // Zero counts as non-positive, so caching an item is expected to replace it with one
            // minute.
            var store = new ExpiringCacheStore<string> { ExpirationTimeSpan = TimeSpan.Zero };

            store.CacheItem("a");

            Assert.Equal(TimeSpan.FromMinutes(1), store.ExpirationTimeSpan);
        }
    }
}
