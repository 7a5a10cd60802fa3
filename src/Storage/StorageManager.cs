/*
 * Singleton that reads and writes the game's options, sp data, game stats and both high-score
 * tables through one EasyStorage IAsyncSaveDevice, all in a single named container. InitDevice
 * must be called before anything else. Until then, or whenever the device is not ready, every save
 * and load returns without doing anything. Saves go through SaveAsync and loads through Load; each
 * hands the device's stream to the owning manager (ConfigManager, PlayerManager, GameStatsManager
 * or HighScoreManager), which serializes itself. Every method swallows all exceptions, so callers
 * never see a failure.
 */
using System.IO;
using CatGame.Config;
using CatGame.Objects.Game;
using CatGame.Scores;
using EasyStorage;
using FlatRedBall;

namespace CatGame.Storage
{
    public sealed class StorageManager
    {
        /// <summary>
        /// All six files live in this one container; changing the name makes existing saves
        /// unreachable.
        /// </summary>
        private const string mContainerName = @"Ep1cCatG4me";
        private const string mOptionsFileName = @"options.dat";
        private const string mSpFileName = @"sp.dat";
        private const string mGameDataFileName = @"gamedata.dat";
        private const string mHighScoresFileName = @"scores.dat";
        private const string mLocalHighScoresFileName = @"lscores.dat";

        /// <summary>
        /// Null until InitDevice runs; each method checks it, along with IsReady, before touching
        /// storage.
        /// </summary>
        private IAsyncSaveDevice mDevice;

        /// <summary>
        /// Created when the type is initialised; the private constructor prevents any other
        /// instance.
        /// </summary>
        private static readonly StorageManager mInstance = new StorageManager();
        public static StorageManager Instance
        {
            get
            {
                return mInstance;
            }
        }

        private StorageManager()
        {
        }

        /// <summary>
        /// Stores the device for all later calls and subscribes to its SaveCompleted event. Calling
        /// this again with the same device adds a second subscription.
        /// </summary>
        public void InitDevice(IAsyncSaveDevice saveDevice)
        {
            mDevice = saveDevice;

            saveDevice.SaveCompleted
                += saveDevice_SaveCompleted;
        }

        private void saveDevice_SaveCompleted(object sender, FileActionCompletedEventArgs args)
        {

        }

        /// <summary>
        /// ConfigManager.SaveOptions receives the device stream and does the writing; the save is
        /// started with SaveAsync.
        /// </summary>
        public void SaveOptions()
        {
            try
            {
                if (mDevice == null || mDevice.IsReady == false)
                    return;

                mDevice.SaveAsync(mContainerName, mOptionsFileName,
                    ConfigManager.Instance.SaveOptions);
            }
            catch
            { }
        }

        /// <summary>
        /// A missing options file is not an error: the method returns and ConfigManager keeps its
        /// current values.
        /// </summary>
        public void LoadOptions()
        {
            try
            {
                if (mDevice == null || mDevice.IsReady == false)
                    return;
                if (mDevice.FileExists(mContainerName, mOptionsFileName) == false)
                    return;

                mDevice.Load(mContainerName, mOptionsFileName,
                    ConfigManager.Instance.LoadOptions);
            }
            catch
            { }
        }

        /// <summary>
        /// Same pattern as SaveOptions, with PlayerManager writing to the stream.
        /// </summary>
        public void SaveSpData()
        {
            try
            {
                if (mDevice == null || mDevice.IsReady == false)
                    return;

                mDevice.SaveAsync(mContainerName, mSpFileName,
                    PlayerManager.Instance.SaveSpData);
            }
            catch
            { }
        }

        /// <summary>
        /// A missing sp file leaves PlayerManager untouched.
        /// </summary>
        public void LoadSpData()
        {
            try
            {
                if (mDevice == null || mDevice.IsReady == false)
                    return;
                if (mDevice.FileExists(mContainerName, mSpFileName) == false)
                    return;

                mDevice.Load(mContainerName, mSpFileName,
                    PlayerManager.Instance.LoadSpData);
            }
            catch
            { }
        }

        public void SaveGameData()
        {
            try
            {
                if (mDevice == null || mDevice.IsReady == false)
                    return;

                // The writer wraps the device stream; disposing it at the end of the block flushes
                // the writer and also closes that stream.
                mDevice.SaveAsync(mContainerName, mGameDataFileName,
                                  delegate(Stream stream)
                                      {
                                          using (var writer = new BinaryWriter(stream))
                                          {
                                              GameStatsManager.Instance.SaveData(writer);
                                          }
                                      });
            }
            catch
            { }
        }

        public void LoadGameData()
        {
            try
            {
                if (mDevice == null || mDevice.IsReady == false)
                    return;
                if (mDevice.FileExists(mContainerName, mGameDataFileName) == false)
                    return;

                // Reads with a BinaryReader, so GameStatsManager.LoadData must read fields in the
                // same order that SaveData writes them.
                mDevice.Load(mContainerName, mGameDataFileName,
                             delegate(Stream stream)
                             {
                                 using (var reader = new BinaryReader(stream))
                                 {
                                     GameStatsManager.Instance.LoadData(reader);
                                 }
                             });
            }
            catch
            { }
        }         

        /// <summary>
        /// Unlike the other loads, a missing file is replaced with a new TopScoreListContainer(1,
        /// 1000), so Scores is always set when the device is ready. If the device is absent or not
        /// ready, Scores is left as it was.
        /// </summary>
        public void LoadScores()
        {
            try
            {

                if (mDevice == null || mDevice.IsReady == false)
                    return;

                if (mDevice.FileExists(mContainerName, mHighScoresFileName) == true)
                {
                    mDevice.Load(mContainerName, mHighScoresFileName,
                                  delegate(Stream stream)
                                  {
                                      using (var reader = new BinaryReader(stream))
                                      {
                                          HighScoreManager.Instance.Scores = new TopScoreListContainer(reader);
                                      }
                                  });
                }
                else
                {
                    HighScoreManager.Instance.Scores = new TopScoreListContainer(1, 1000);
                }
            }
            catch
            {
            }            
        }

        /// <summary>
        /// Same as LoadScores but for the local table; a missing file yields a new
        /// TopScoreList(40).
        /// </summary>
        public void LoadLocalScores()
        {
            try
            {
                if (mDevice == null || mDevice.IsReady == false)
                    return;

                if (mDevice.FileExists(mContainerName, mLocalHighScoresFileName) == true)
                {
                    mDevice.Load(mContainerName, mLocalHighScoresFileName,
                                  delegate(Stream stream)
                                  {
                                      using (var reader = new BinaryReader(stream))
                                      {
                                          HighScoreManager.Instance.LocalScores = new TopScoreList(reader);
                                      }
                                  });
                }
                else
                {
                    HighScoreManager.Instance.LocalScores = new TopScoreList(40);
                }
            }
            catch
            {
            }            
        }

        /// <summary>
        /// Relies on HighScoreManager.Instance.Scores already being set, normally by LoadScores,
        /// and writes it with its save method.
        /// </summary>
        public void SaveScores()
        {
            try
            {

                if (mDevice == null || mDevice.IsReady == false)
                    return;

                mDevice.SaveAsync(mContainerName, mHighScoresFileName,
                                  delegate(Stream stream)
                                  {
                                      using (var writer = new BinaryWriter(stream))
                                      {
                                          HighScoreManager.Instance.Scores.save(writer);
                                      }
                                  });
            }
            catch
            {
            }
        }

        /// <summary>
        /// The local table is written with its write method; the reading counterpart is the
        /// TopScoreList(BinaryReader) constructor used in LoadLocalScores.
        /// </summary>
        public void SaveLocalScores()
        {
            try
            {
                if (mDevice == null || mDevice.IsReady == false)
                    return;

                mDevice.SaveAsync(mContainerName, mLocalHighScoresFileName,
                                  delegate(Stream stream)
                                  {
                                      using (var writer = new BinaryWriter(stream))
                                      {
                                          HighScoreManager.Instance.LocalScores.write(writer);
                                      }
                                  });
            }
            catch
            {
            }
        }
    }
}
