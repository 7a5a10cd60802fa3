using System.Collections.Generic;

namespace CatGame.Objects.Base
{
    /// <summary>
    /// A fixed set of reusable objects. Items are added once and then handed out and returned
    /// through their Used flag, so nothing is allocated while the game runs.
    /// </summary>
    public class PoolList<T> where T : class, IPoolable
    {
        private readonly List<T> mItems = new List<T>();

        /// <summary>
        /// Adds an unused item to the pool; its Index becomes its place in the pool.
        /// </summary>
        public void AddToPool(T item)
        {
            item.Index = mItems.Count;
            item.Used = false;
            mItems.Add(item);
        }

        /// <summary>
        /// Marks the first unused item as used and returns it; null when every item is in use.
        /// </summary>
        public T GetNextAvailable()
        {
            foreach (T item in mItems)
            {
                if (!item.Used)
                {
                    item.Used = true;
                    return item;
                }
            }

            return null;
        }

        public void MakeUnused(T item)
        {
            item.Used = false;
        }

        public void Clear()
        {
            mItems.Clear();
        }
    }
}
