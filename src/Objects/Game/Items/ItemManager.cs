/*
 * Keeps the single list of live items. Each item is registered with its managers when added, gets
 * an Activity call on every Update, and is handed to the item factory for recycling in cleanUp.
 * Pause and UnPause only toggle isPaused.
 */
using System.Collections.Generic;
using CatGame.Objects.Base;
using FlatRedBall.Math.Geometry;

namespace CatGame.Objects.Game.Items
{
    public sealed class ItemManager : ISubSystem, IPausable
    {
        private static readonly ItemManager mInstance = new ItemManager();

        public static ItemManager Instance {
            get { return mInstance; }
        }

        public bool isPaused {
            get;
            set;
        }

        private readonly List<BaseItem> mActiveItems = new List<BaseItem>(128);
        private readonly List<BaseItem> mToRemove = new List<BaseItem>(128);

        private ItemManager() {
        }

        public void Init(string cmName) {

        }

        public void AddItem(BaseItem item) {
            item.AddToManagers();
            mActiveItems.Add(item);
        }

        /// <summary>
        /// Only untracks the item; it does not call RemoveFromManagers.
        /// </summary>
        public void RemoveItem(BaseItem item) {
            mActiveItems.Remove(item);
        }

        public void Update() {
            mToRemove.Clear();
            foreach (BaseItem baseItem in mActiveItems) {
                baseItem.Activity();
            }

            foreach (BaseItem baseItem in mToRemove) {
                mActiveItems.Remove(baseItem);
            }
        }

        public void cleanUp() {
            foreach (BaseItem baseItem in mActiveItems) {
                ItemFactory.Instance.recycleItem(baseItem);
            }
            // Cleared after the loop for the same reason; recycled items are no longer tracked.
            mActiveItems.Clear();
            mToRemove.Clear();
        }

        public void Pause() {
            isPaused = true;
        }

        public void UnPause(double diff) {
            isPaused = false;
        }

        public List<BaseItem> ActiveItems {
            get { return mActiveItems; }
        }
    }
}
