using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace CatGame.Scores
{
    /// <summary>
    /// The online score lists, one TopScoreList per index. As a sync target it sends every entry
    /// as one transfer record (list index, gamertag, score) and merges the records it receives.
    /// </summary>
    public class TopScoreListContainer : IOnlineSyncTarget
    {
        private readonly List<TopScoreList> mLists = new List<TopScoreList>();

        // records still to send in the running synchronization, as list index and entry
        private readonly List<KeyValuePair<int, TopScoreEntry>> mOutgoing = new List<KeyValuePair<int, TopScoreEntry>>();
        private int mOutgoingIndex;

        public TopScoreListContainer(int listCount, int maxListSize)
        {
            for (int i = 0; i < listCount; i++)
            {
                mLists.Add(new TopScoreList(maxListSize));
            }
        }

        /// <summary>
        /// Reads a container as save stored it.
        /// </summary>
        public TopScoreListContainer(BinaryReader reader)
        {
            int listCount = reader.ReadInt32();
            for (int i = 0; i < listCount; i++)
            {
                mLists.Add(new TopScoreList(reader));
            }
        }

        public void save(BinaryWriter writer)
        {
            writer.Write(mLists.Count);
            foreach (TopScoreList list in mLists)
            {
                list.write(writer);
            }
        }

        #region Lists
        /// <summary>
        /// Returns whether the entry was added; an added entry is a new local entry for the sync
        /// manager (which may be null).
        /// </summary>
        public bool addEntry(int listIndex, TopScoreEntry entry, OnlineDataSyncManager syncManager)
        {
            bool added = mLists[listIndex].addEntry(entry);

            if (added && syncManager != null)
                syncManager.localEntryAdded();

            return added;
        }

        public int getFullListSize(int listIndex)
        {
            return mLists[listIndex].getFullCount();
        }

        /// <summary>
        /// The size of the list kept to the gamer and his friends.
        /// </summary>
        public int getFilteredListSize(int listIndex, SignedInGamer gamer)
        {
            return mLists[listIndex].getFilteredCount(getGamerAndFriends(gamer));
        }

        public bool containsEntryForGamertag(int listIndex, string gamertag)
        {
            return mLists[listIndex].containsEntryForGamertag(gamertag);
        }

        public int getScoreForGamertag(int listIndex, string gamertag)
        {
            return mLists[listIndex].getScoreForGamertag(gamertag);
        }

        public void fillPageFromFullList(int listIndex, int pageIndex, TopScoreEntry[] page)
        {
            mLists[listIndex].fillPageFromFullList(pageIndex, page);
        }

        public void fillPageFromFilteredList(int listIndex, int pageIndex, TopScoreEntry[] page, SignedInGamer gamer)
        {
            mLists[listIndex].fillPageFromFilteredList(pageIndex, page, getGamerAndFriends(gamer));
        }

        /// <summary>
        /// Returns the index of the page filled.
        /// </summary>
        public int fillPageThatContainsGamertagFromFullList(int listIndex, TopScoreEntry[] page, string gamertag)
        {
            return mLists[listIndex].fillPageThatContainsGamertag(page, gamertag, null);
        }

        /// <summary>
        /// Returns the index of the page filled.
        /// </summary>
        public int fillPageThatContainsGamertagFromFilteredList(int listIndex, TopScoreEntry[] page, SignedInGamer gamer)
        {
            return mLists[listIndex].fillPageThatContainsGamertag(page, gamer.Gamertag, getGamerAndFriends(gamer));
        }

        private static ICollection<string> getGamerAndFriends(SignedInGamer gamer)
        {
            HashSet<string> gamertags = new HashSet<string>();
            gamertags.Add(gamer.Gamertag);
            foreach (FriendGamer friend in gamer.GetFriends())
            {
                gamertags.Add(friend.Gamertag);
            }
            return gamertags;
        }
        #endregion

        #region IOnlineSyncTarget
        public void startSynchronization()
        {
            mOutgoing.Clear();
            mOutgoingIndex = 0;
        }

        public void endSynchronization()
        {
            mOutgoing.Clear();
            mOutgoingIndex = 0;
        }

        public void prepareForSending()
        {
            mOutgoing.Clear();
            mOutgoingIndex = 0;
            for (int i = 0; i < mLists.Count; i++)
            {
                foreach (TopScoreEntry entry in mLists[i].Entries)
                {
                    mOutgoing.Add(new KeyValuePair<int, TopScoreEntry>(i, entry));
                }
            }
        }

        /// <summary>
        /// Writes the next record; false (and nothing written) when all have been written.
        /// </summary>
        public bool writeTransferRecord(PacketWriter writer)
        {
            if (mOutgoingIndex >= mOutgoing.Count)
                return false;

            KeyValuePair<int, TopScoreEntry> record = mOutgoing[mOutgoingIndex++];
            writer.Write(record.Key);
            record.Value.write(writer);
            return true;
        }

        /// <summary>
        /// Reads one record and merges it; returns whether a list changed.
        /// </summary>
        public bool readTransferRecord(PacketReader reader)
        {
            int listIndex = reader.ReadInt32();
            TopScoreEntry entry = new TopScoreEntry(reader);

            return listIndex < mLists.Count && mLists[listIndex].addEntry(entry);
        }
        #endregion
    }
}
