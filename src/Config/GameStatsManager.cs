/*
 * Keeps four running totals and saves them, together with the awardment mask, as five Int32 values
 * followed by a 16-byte MD5 hash of those bytes plus a fixed salt. On load it reads the values
 * back and recomputes the hash. If the hash differs or reading fails, it zeros every total and the
 * mask. In every case it then refreshes the awardment flags. Both methods assume the stream holds
 * only this record, starting at position 0.
 */
#region Using Directives

using System;
using System.IO;
using System.Linq;

using CatGame.Storage;
using CatGame.Awardments;

#endregion

namespace CatGame.Config
{
    /// <summary>
    /// Singleton instance used to receive and store stats in form of hashed binary on the disk.
    /// </summary>
    public sealed class GameStatsManager 
    {
        #region Fields

        static readonly GameStatsManager mInstance = new GameStatsManager();
        /// <summary>
        /// One shared hasher. Its ComputeHash produces the 16 bytes that LoadData reads back and
        /// compares.
        /// </summary>
        readonly MD5 md = new MD5CryptoServiceProvider();
        /// <summary>
        /// Appended after the data before hashing, in both SaveData and LoadData. Both must use the
        /// same bytes, or every saved file fails the check.
        /// </summary>
        readonly byte[] mSalt = System.Text.Encoding.GetEncoding("utf-8").GetBytes("SALT_PLACEHOLDER");

        private int mTotalJumps;
        private int mTotalStars;
        private int mTotalStagesCompleted;
        private int mTotalRealDeaths;

        #endregion

        #region Properties

        public static GameStatsManager Instance 
        {
            get { return mInstance; }
        }

        /// <summary>
        /// The totals have no range checks; any int, including a negative one, is stored and saved
        /// as given.
        /// </summary>
        public int TotalJumps 
        {
            get { return mTotalJumps; }
            set { mTotalJumps = value; }
        }

        public int TotalStars
        {
            get { return mTotalStars; }
            set { mTotalStars = value; }
        }

        public int TotalStagesCompleted 
        {
            get { return mTotalStagesCompleted; }
            set { mTotalStagesCompleted = value; }
        }

        public int TotalRealDeaths
        {
            get { return mTotalRealDeaths; }
            set { mTotalRealDeaths = value; }
        }

        #endregion

        #region Methods

        private GameStatsManager() 
        {
        }

        /// <summary>
        /// Writes the stats into a binary stream. Also calculates and writes a hash code.
        /// </summary>
        /// <param name="writer">Binary wriiter instance.</param>
        public void SaveData(BinaryWriter writer)
        {
            // Any exception while writing is swallowed, so the caller is not told when a save
            // fails.
            try 
            {
                // Written in the order jumps, stars, deaths, stages, mask. LoadData reads in
                // exactly this order, so the two methods must change together.
                writer.Write(mTotalJumps);
                writer.Write(mTotalStars);
                writer.Write(mTotalRealDeaths);
                writer.Write(mTotalStagesCompleted);
                writer.Write(AwardmentManager.Instance.AwardmentMask);

                // Rewinds so that the whole stream, 20 bytes of values, is read back for hashing.
                // After the Read the position is at the end, so the hash written below lands after
                // the values, making 36 bytes in all.
                writer.BaseStream.Seek(0, SeekOrigin.Begin);

                using (var ms = new MemoryStream()) 
                {
                    var bytes = new byte[writer.BaseStream.Length];
                    var count = writer.BaseStream.Read(bytes, 0, (int)writer.BaseStream.Length);
                    ms.Write(bytes, 0, count);
                    ms.Write(mSalt, 0, mSalt.Length);
                    // Rewinds the memory stream so that ComputeHash reads from the start;
                    // otherwise it would hash zero bytes.
                    ms.Position = 0;

                    var hash = md.ComputeHash(ms);
                    writer.Write(hash);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads stats from a binary stream. Calculates a hashcode over the stats and compares it with the stored one.
        /// </summary>
        /// <param name="reader">Binary reader instance.</param>
        public void LoadData(BinaryReader reader)
        {
            try 
            {
                mTotalJumps = reader.ReadInt32();
                mTotalStars = reader.ReadInt32();
                mTotalRealDeaths = reader.ReadInt32();
                mTotalStagesCompleted = reader.ReadInt32();
                // Values are applied before verification and replaced with zeros if the check
                // fails; awardments are unlocked only after the check.
                AwardmentManager.Instance.AwardmentMask = reader.ReadInt32();

                // Rewinds to re-read the raw bytes. Length minus 16 leaves out the stored hash, so
                // a 36-byte file hashes its first 20 bytes plus the salt, and the reader is then
                // positioned at the hash.
                reader.BaseStream.Seek(0, SeekOrigin.Begin);

                using (var ms = new MemoryStream()) 
                {
                    ms.Write(reader.ReadBytes((int)reader.BaseStream.Length - 16), 0, (int)reader.BaseStream.Length - 16);
                    ms.Write(mSalt, 0, mSalt.Length);
                    ms.Position = 0;

                    var hash = md.ComputeHash(ms);
                    var readHash = reader.ReadBytes(16);

                    // SequenceEqual compares the hashes byte by byte, and a stored hash shorter
                    // than 16 bytes also fails.
                    if (!hash.SequenceEqual(readHash)) 
                    {
                        mTotalJumps = 0;
                        mTotalStars = 0;
                        mTotalRealDeaths = 0;
                        mTotalStagesCompleted = 0;
                        AwardmentManager.Instance.AwardmentMask = 0;
                    }

                    // Runs whether or not the check passed. Because it only sets flags to true,
                    // entries unlocked earlier stay unlocked even when the mask is zeroed.
                    AwardmentManager.Instance.UpdateAwardmentStates();
                }
            }
            catch 
            {
                // Reached, for example, when a file shorter than 20 bytes makes ReadInt32 throw at
                // the end of the stream.
                mTotalJumps = 0;
                mTotalStars = 0;
                mTotalRealDeaths = 0;
                mTotalStagesCompleted = 0;
                AwardmentManager.Instance.AwardmentMask = 0;
                AwardmentManager.Instance.UpdateAwardmentStates();
            }
        }

        #endregion
    }
}
