using System.Collections.Generic;
using FlatRedBall.Graphics;
using CatGame.Objects.Font;
using System.Xml.Serialization;
using System.IO;
using CatGame.Storage;

namespace CatGame.Objects.Game
{
    /// <summary>
    /// Singleton holding at most two player slots, 0 and 1. Empty slots are null, and every loop
    /// skips them.
    /// </summary>
    public sealed class PlayerManager
    {
        private static readonly PlayerManager mInstance = new PlayerManager();

        public static PlayerManager Instance { get { return mInstance; } }

        private Player[] mPlayers = new Player[2];

        private readonly XmlSerializer mSerializer = new XmlSerializer(typeof(SpSaveData));

        private PlayerManager()
        {
        }

        /// <summary>
        /// Mainthread in-game activity.
        /// Updates the Players.
        /// </summary>
        public void Activity()
        {
            foreach (Player p in mPlayers)
            {
                if (p != null)
                {
                    p.Activity();
                }
            }
        }

        public void ResetRumbleControllers()
        {
            foreach (Player p in mPlayers)
            {
                if (p != null)
                {
                    p.ResetRumbleController();
                }
            }
        }

        public Player checkWinConditions()
        {
            return null;
        }

        public void addPlayer(Player player, int slot)
        {
            // An out-of-range slot is ignored without throwing. An occupied slot is overwritten.
            if (slot < 0 || slot >= 2) return;

            mPlayers[slot] = player;
        }

        public void removePlayer(int slot)
        {
            if (slot < 0 || slot >= 2) return;

            if (mPlayers[slot] != null)
            {
                // Rumble is stopped before the slot is cleared, because after removal no loop
                // reaches that player again.
                mPlayers[slot].ResetRumbleController();
            }

            mPlayers[slot] = null;
        }

        /// <summary>
        /// Add player to the Managers
        /// </summary>
        public void AddToManagers(List<Layer> layers)
        {
            foreach (Player p in mPlayers)
            {
                if (p != null)
                {
                    p.AddToManagers(layers);
                }
            }
        }

        public void cleanUp()
        {
            foreach (Player p in mPlayers)
            {
                if (p != null)
                {
                    p.Destroy();
                }
            }

            // All players are destroyed, but only slot 1 is cleared, and only when its type is not
            // the enum default. Slot 0 and a default-typed slot 1 stay in the array.
            if (mPlayers[1] != null && mPlayers[1].Type != default(PlayerType))
            {
                mPlayers[1] = null;
            }
        }

        /// <summary>
        /// Saves new data only for the sp mode - might be overriden by
        /// the current sp savedata! Make sure to not save something already presented there!
        /// </summary>
        /// <param name="stream">Output stream to save in</param>
        public void SaveSpData(Stream stream)
        {
            SpSaveData sd = new SpSaveData();

            // Fields come from PrepareSpSaveData. A serialization error is swallowed, so the
            // stream may be empty or partly written with no signal to the caller.
            PrepareSpSaveData(ref sd);

            try
            {
                mSerializer.Serialize(stream, sd);
            }
            catch { }
        }

        /// <summary>
        /// Deserializes SP specific data from a stream.
        /// </summary>
        /// <param name="stream">Stream to deserialize from</param>
        public void LoadSpData(Stream stream)
        {
            try
            {
                // "as" gives null for a different root type, and that null is passed on. A
                // malformed stream throws inside the try and is swallowed.
                SpSaveData data = mSerializer.Deserialize(stream) as SpSaveData;

                SetSpData(data);
            }
            catch { }
        }

        /// <summary>
        /// Sets new SpSaveData for PlayerManager.
        /// </summary>
        /// <param name="sd">SpSaveData to use</param>
        public void SetSpData(SpSaveData sd)
        {
            Player player = mPlayers[0];

        }

        /// <summary>
        /// Prepares SaveData with the current values stored in this class.
        /// </summary>
        /// <param name="sd">SaveData to modify / prepare</param>
        public void PrepareSpSaveData(ref SpSaveData sd)
        {

        }

        /// <summary>
        /// The setter replaces the whole array. Code indexes slots 0 and 1 directly, so a
        /// replacement needs at least two elements.
        /// </summary>
        public Player[] Players
        {
            get { return mPlayers; }
            set { mPlayers = value; }
        }
    }
}
