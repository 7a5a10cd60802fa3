using System.IO;

namespace CatGame.Scores
{
    /// <summary>
    /// One gamer's score in a top score list.
    /// </summary>
    public class TopScoreEntry
    {
        private readonly string mGamertag;
        private readonly int mScore;
        private int mRankAtLastPageFill;

        public TopScoreEntry(string gamertag, int score)
        {
            mGamertag = gamertag;
            mScore = score;
        }

        /// <summary>
        /// Reads an entry as write stored it.
        /// </summary>
        public TopScoreEntry(BinaryReader reader)
        {
            mGamertag = reader.ReadString();
            mScore = reader.ReadInt32();
        }

        public void write(BinaryWriter writer)
        {
            writer.Write(mGamertag);
            writer.Write(mScore);
        }

        public string Gamertag
        {
            get { return mGamertag; }
        }

        public int Score
        {
            get { return mScore; }
        }

        /// <summary>
        /// The 1-based rank of the entry in its full list when a page was last filled with it.
        /// </summary>
        public int RankAtLastPageFill
        {
            get { return mRankAtLastPageFill; }
            set { mRankAtLastPageFill = value; }
        }
    }
}
