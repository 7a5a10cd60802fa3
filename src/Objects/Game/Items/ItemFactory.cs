#region Using Directives

using CatGame.Objects.Base;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

#endregion

namespace CatGame.Objects.Game.Items
{
    /// <summary>
    /// Singleton object representing a generic item factory.
    /// </summary>
    public sealed class ItemFactory
    {
        #region Fields

        static readonly ItemFactory mInstance = new ItemFactory();

        readonly PoolList<Coin> mCoinPool = new PoolList<Coin>();
        /// <summary>
        /// Coins are created once in Init; requestItem only hands out pooled instances.
        /// </summary>
        const int mCoinPoolSize = 100;
        string mCmName;

        #endregion

        #region Properties

        public static ItemFactory Instance 
        {
            get { return mInstance; }
        }

        #endregion

        #region Methods

        private ItemFactory() 
        {
        }

        /// <summary>
        /// Initalize ItemFactory with all necessary objects and populate thevpools.
        /// </summary>
        /// <param name="cmName">Game package name</param>
        public void Init(string cmName) 
        {
            mCmName = cmName;

            // Clearing first keeps a repeated Init from doubling the pool.
            mCoinPool.Clear();

            for (var i = 0; i < mCoinPoolSize; i++) 
            {
                mCoinPool.AddToPool(new Coin(Vector3.Zero, cmName));
            }
        }

        /// <summary>
        /// Requests an item of the given type and at a specific location in the world.
        /// </summary>
        /// <param name="type">Type of neede item.</param>
        /// <param name="spawnPosition">World position.</param>
        public BaseItem requestItem(ItemType type, Vector3 spawnPosition) 
        {
            BaseItem item = null;

            // Only coins are produced; any other type returns null, so callers must check the
            // result.
            switch (type) 
            {
                case ItemType.Coin:
                    item = mCoinPool.GetNextAvailable();
                    break;
            }

            if (item != null) 
            {
                item.Position = spawnPosition;
            }
			
            return item;
        }

        /// <summary>
        /// Recycles items into the item pools once they are no longer needed.
        /// </summary>
        /// <param name="item">Recycling item.</param>
        public void recycleItem(BaseItem item) 
        {
            // The position is reset before the item goes back to the pool.
            item.Position = Vector3.Zero;
            var type = item.ItemType;

            switch (type) 
            {
                case ItemType.Coin:
                    // The cast requires that an item reporting ItemType.Coin is a Coin. Other
                    // types are removed from the managers but not pooled.
                    mCoinPool.MakeUnused((Coin)item);
                    break;
            }

            item.RemoveFromManagers();
        }

        /// <summary>
        /// Clears any pool. Useful for game restarts.
        /// </summary>
        public void cleanUp() 
        {
            // The pool stays empty until Init runs again.
            mCoinPool.Clear(); 
        }
        #endregion
    }
}
