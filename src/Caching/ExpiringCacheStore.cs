using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;

namespace Samurai.Wakizashi.Caching
{
    public class ExpiringCacheStore<T> : CacheStore<T>, IExpiringCacheStore where T : class
    {
        #region private members

        private System.Timers.Timer _expirationTimer;

        #endregion

        public override void CacheItem(T item)
        {   
            // Checked before adding, so the timer starts only when the first item enters an empty
            // cache; the lock keeps concurrent adds and the clearing from interleaving.
            lock (this)
            {
                bool noItemsInCache = Items.Count == 0;

                base.CacheItem(item);

                if (noItemsInCache)
                    BeginExpirationClock();
            }
        }

        public TimeSpan ExpirationTimeSpan { get; set; }

        public Action<IExpiringCacheStore> ExpireAction { get; set; }

        protected void ExpirationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer that fired is stopped and disposed, even if a later one has replaced it;
            // the next item added to an empty cache starts a new one.
            var expirationTimer = (System.Timers.Timer) sender;
            expirationTimer.Stop();
            expirationTimer.Elapsed -= ExpirationTimer_Elapsed;
            expirationTimer.Dispose();

            // clear cache of all items
            lock (this)
            {
                // Removes one item per entry, emptying the store no matter which item TryTake
                // returns.
                IEnumerable<T> keys = AllItems;
                foreach (T key in keys)
                {
                    T value = key;
                    Items.TryTake(out value);
                }          
            }

            // Called after the lock is released, so the callback may add items and start a new
            // clock.
            if (ExpireAction != null)
                ExpireAction.Invoke(this);
        }

        private void BeginExpirationClock()
        {
            // A zero or negative interval is replaced by one minute and stored back in the
            // property.
            if(ExpirationTimeSpan <= TimeSpan.Zero)
                ExpirationTimeSpan = TimeSpan.FromMinutes(1);

            _expirationTimer = new System.Timers.Timer {Interval = ExpirationTimeSpan.TotalMilliseconds};
            _expirationTimer.Elapsed += ExpirationTimer_Elapsed;
            _expirationTimer.Start();
        }
    }
}
