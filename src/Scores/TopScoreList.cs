using System.Collections.Generic;
using System.IO;

namespace CatGame.Scores
{
    /// <summary>
    /// Scores best first, at most one entry per gamertag and at most maxSize entries. Pages hold
    /// as many entries as the page array has slots (ten in the High Scores window).
    /// </summary>
    public class TopScoreList
    {
        private readonly int mMaxSize;
        private readonly List<TopScoreEntry> mEntries = new List<TopScoreEntry>();

        public TopScoreList(int maxSize)
        {
            mMaxSize = maxSize;
        }

        /// <summary>
        /// Reads a list as write stored it.
        /// </summary>
        public TopScoreList(BinaryReader reader)
        {
            mMaxSize = reader.ReadInt32();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                mEntries.Add(new TopScoreEntry(reader));
            }
        }

        public void write(BinaryWriter writer)
        {
            writer.Write(mMaxSize);
            writer.Write(mEntries.Count);
            foreach (TopScoreEntry entry in mEntries)
            {
                entry.write(writer);
            }
        }

        /// <summary>
        /// A better score replaces the gamer's old one; an equal score ranks below those already
        /// there. Returns whether the list changed.
        /// </summary>
        public bool addEntry(TopScoreEntry entry)
        {
            int oldIndex = indexOfGamertag(entry.Gamertag);
            if (oldIndex >= 0)
            {
                if (mEntries[oldIndex].Score >= entry.Score)
                    return false;

                mEntries.RemoveAt(oldIndex);
            }

            int index = 0;
            while (index < mEntries.Count && mEntries[index].Score >= entry.Score)
            {
                index++;
            }

            if (index >= mMaxSize)
                return false;

            mEntries.Insert(index, entry);

            if (mEntries.Count > mMaxSize)
                mEntries.RemoveAt(mEntries.Count - 1);

            return true;
        }

        public int getFullCount()
        {
            return mEntries.Count;
        }

        /// <summary>
        /// 0 when the gamertag has no entry.
        /// </summary>
        public int getScoreForGamertag(string gamertag)
        {
            int index = indexOfGamertag(gamertag);
            return index >= 0 ? mEntries[index].Score : 0;
        }

        public bool containsEntryForGamertag(string gamertag)
        {
            return indexOfGamertag(gamertag) >= 0;
        }

        public void fillPageFromFullList(int pageIndex, TopScoreEntry[] page)
        {
            fillPage(mEntries, pageIndex, page);
        }

        /// <summary>
        /// Only the entries of the given gamertags count; each keeps its rank in the full list.
        /// </summary>
        public int getFilteredCount(ICollection<string> gamertags)
        {
            return filter(gamertags).Count;
        }

        public void fillPageFromFilteredList(int pageIndex, TopScoreEntry[] page, ICollection<string> gamertags)
        {
            fillPage(filter(gamertags), pageIndex, page);
        }

        /// <summary>
        /// Fills the page holding the gamertag's entry (page 0 when it has none) and returns its
        /// index. With gamertags given, pages are those of the filtered list.
        /// </summary>
        public int fillPageThatContainsGamertag(TopScoreEntry[] page, string gamertag, ICollection<string> gamertags)
        {
            List<TopScoreEntry> entries = gamertags == null ? mEntries : filter(gamertags);

            int pageIndex = 0;
            for (int i = 0; i < entries.Count; i++)
            {
                if (entries[i].Gamertag == gamertag)
                {
                    pageIndex = i / page.Length;
                    break;
                }
            }

            fillPage(entries, pageIndex, page);
            return pageIndex;
        }

        /// <summary>
        /// Every entry, best first, for sending to another machine.
        /// </summary>
        public List<TopScoreEntry> Entries
        {
            get { return mEntries; }
        }

        private int indexOfGamertag(string gamertag)
        {
            return mEntries.FindIndex(e => e.Gamertag == gamertag);
        }

        private List<TopScoreEntry> filter(ICollection<string> gamertags)
        {
            return mEntries.FindAll(e => gamertags.Contains(e.Gamertag));
        }

        /// <summary>
        /// Null fills the slots past the end of the entries.
        /// </summary>
        private void fillPage(List<TopScoreEntry> entries, int pageIndex, TopScoreEntry[] page)
        {
            for (int i = 0; i < page.Length; i++)
            {
                int index = pageIndex * page.Length + i;
                if (index < entries.Count)
                {
                    page[i] = entries[index];
                    page[i].RankAtLastPageFill = mEntries.IndexOf(page[i]) + 1;
                }
                else
                {
                    page[i] = null;
                }
            }
        }
    }
}
