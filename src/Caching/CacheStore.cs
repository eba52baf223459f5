using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Samurai.Wakizashi.Caching
{
	/// <summary>
	/// Provides a simple, extendable, in-memory cache.
	/// </summary>
	/// <typeparam name="T">The type of item being cached.</typeparam>
	public class CacheStore<T> : ICacheStore<T> where T : class
	{
		#region fields
		protected readonly ConcurrentBag<T> Items;
		#endregion

		#region constructors
		public CacheStore()
		{
			Items = new ConcurrentBag<T>();
		}
		#endregion

		#region public api
		/// <summary>
		/// Cache an item.
		/// </summary>
		/// <param name="item">The item to cache.</param>
		/// <exception cref="System.ArgumentNullException">When item is null.</exception>
		public virtual void CacheItem(T item)
		{
			if (item == null) { throw new System.ArgumentNullException("item");}
			// Uniqueness is by Equals; the check and the add are not atomic, so concurrent callers
			// can both add.
			if (FindItemByEquality(item) == null)
			{
				Items.Add(item);
			}
		}
		
		/// <summary>
		/// Remove an item from the cache.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		/// <exception cref="System.ArgumentNullException">When item is null.</exception>
		public virtual void EvictItem(T item)
		{
			if (item == null) { throw new System.ArgumentNullException("item"); }
			if (FindItemByEquality(item) != null)
			{
				// TryTake removes an arbitrary element, so the bag is emptied and the other items
				// are added back.
				var remaining = Items.Where(i => !i.Equals(item)).ToArray();
				Clear();
				foreach (var other in remaining)
				{
					Items.Add(other);
				}
			}		
		}
		
		public void Clear()
		{
			var keys = Items.ToArray();
			
			foreach (var key in keys)
			{
				var readValue = key;
				Items.TryTake(out readValue);
			}
		}

		public virtual IEnumerable<T> AllItems { get { return Items.ToArray(); }}
		#endregion

		#region private methods
		private T FindItemByEquality(T itemToMatch)
		{
			// Throws InvalidOperationException if duplicates ever made it into the bag.
			return Items.SingleOrDefault(i => i.Equals(itemToMatch));
		}
		#endregion
	}
}
