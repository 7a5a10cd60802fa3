/*
 * Single access point for high scores, holding an online sync manager, a synced list container and
 * a local list. Init creates the sync manager and adds it to the game's components. The two lists
 * are only set through their properties, so they must be assigned before any score is added, or
 * the add methods dereference null.
 */
using CatGame.Objects.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace CatGame.Scores
{
    public sealed class HighScoreManager
    {
        private static readonly HighScoreManager mInstance = new HighScoreManager();

        public static HighScoreManager Instance {
            get { return mInstance; }
        }

        private OnlineDataSyncManager mSyncManager;
        private TopScoreListContainer mScores;
        private TopScoreList mLocalScores;

        public void Init(Microsoft.Xna.Framework.Game game) {
            mSyncManager = new OnlineDataSyncManager(0, game);
            game.Components.Add(mSyncManager);
        }

        /// <summary>
        /// Does nothing before Init or while a stop is in progress, and swallows any exception
        /// thrown by start; StopSync follows the same rules.
        /// </summary>
        public void StartSync(SignedInGamer gamer) {
            try {
                if (mSyncManager != null && !mSyncManager.isStopping()) {
                    mSyncManager.start(gamer, mScores);
                }
            } catch {

            }
        }

        public void StopSync(AfterStopDelegate afterStopDelegate, bool gameExiting) {
            try {
                if (mSyncManager != null && !mSyncManager.isStopping()) {
                    mSyncManager.stop(afterStopDelegate, gameExiting);
                }
            } catch {
 
            }
        }

        public bool AddScore(SignedInGamer gamer, int score) {
            TopScoreEntry newEnt = new TopScoreEntry(gamer.Gamertag, score);
            // Online scores always go to list 0 of the container, which gets the sync manager
            // along with the entry.
            return mScores.addEntry(0, newEnt, mSyncManager);
        }

        public bool AddLocalScore(SignedInGamer gamer, int score) {
            TopScoreEntry newEnt = new TopScoreEntry(gamer.Gamertag, score);
            return mLocalScores.addEntry(newEnt);
        }

        public void AddTestRecords(int listIndex, int count) {
            // Adds count fake entries to both lists: count 2 gives test0 with 1000 and test1 with
            // 1001.
            for (int i = 0; i < count; i++) {
                mScores.addEntry(listIndex, new TopScoreEntry("test"+i, 1000+i), mSyncManager);
                mLocalScores.addEntry(new TopScoreEntry("test" + i, 1000 + i));
            }
        }

        private HighScoreManager() {
        }

        public OnlineDataSyncManager SyncManager {
            get { return mSyncManager; }
            set { mSyncManager = value; }
        }

        public TopScoreListContainer Scores {
            get { return mScores; }
            set { mScores = value; }
        }

        public TopScoreList LocalScores {
            get { return mLocalScores; }
            set { mLocalScores = value; }
        }
    }
}
