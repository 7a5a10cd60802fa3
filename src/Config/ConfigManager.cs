/*
 * Holds game settings in one eagerly created instance and moves part of them to and from XML
 * through OptionsSaveData. Saving fills a fresh OptionsSaveData through PrepareData and serializes
 * it; loading deserializes it and copies it back through SetData. Only the sound-effect volume,
 * music volume and vibration take that path. Resolution, game name and the three runtime flags
 * live only in memory with their defaults. Errors in either direction are swallowed, so a failure
 * reports nothing to the caller.
 */
using System.IO;
using System.Xml.Serialization;
using CatGame.Storage;

namespace CatGame.Config
{
    public sealed class ConfigManager
    {
        private static readonly ConfigManager mInstance = new ConfigManager();

        public static ConfigManager Instance { get { return mInstance; } }

        /// <summary>
        /// Defaults apply until set or, for the volumes and vibration, loaded: 1280x720, both
        /// volumes 10, vibration on.
        /// </summary>
        private int mResX = 1280;
        private int mResY = 720;
        private int mMusicVolume = 10;
        private int mSoundFxVolume = 10;

        private bool mVibration = true;
        /// <summary>
        /// These flags are not part of OptionsSaveData, so each new instance starts them at false.
        /// </summary>
        private bool mDRARETROSplashDisplayComplete = false;
        private bool mMainInitialized = false;
        private bool mMainAdded = false;

        private string mGameName = "EpicCatGame";

        /// <summary>
        /// Built once with the instance and reused by every save and load.
        /// </summary>
        private readonly XmlSerializer mSerializer = new XmlSerializer(typeof(OptionsSaveData));

        private ConfigManager()
        {
        }

        public void SaveOptions(Stream stream)
        {
            OptionsSaveData sd = new OptionsSaveData();

            PrepareData(ref sd);

            // Any exception from the stream or serializer is dropped here, so the caller cannot
            // tell a failed save from a good one.
            try
            {
                mSerializer.Serialize(stream, sd);
            }
            catch { }
        }

        public void LoadOptions(Stream stream)
        {
            try
            {
                // If the result is null, SetData throws on its first read before assigning
                // anything, the catch drops it, and the current values stay.
                OptionsSaveData data = mSerializer.Deserialize(stream) as OptionsSaveData;

                SetData(data);
            }
            catch { }
        }

        /// <summary>
        /// Prepares OptionsSaveData with the current values stored in this class.
        /// </summary>
        /// <param name="sd">OptionsSaveData to modify / prepare</param>
        public void PrepareData(ref OptionsSaveData sd) {
            // Only these three fields are written; anything else in sd keeps what the caller put
            // there.
            sd.SoundFxVolume = mSoundFxVolume;
            sd.MusicVolume = mMusicVolume;
            sd.Vibration = mVibration;
        }

        /// <summary>
        /// Sets new OptionsSaveData for ConfigManager.
        /// </summary>
        /// <param name="sd">OptionsSaveData to use</param>
        public void SetData(OptionsSaveData sd) {
            // Values are taken as they come, with no range checks on the volumes.
            mSoundFxVolume = sd.SoundFxVolume;
            mMusicVolume = sd.MusicVolume;
            mVibration = sd.Vibration;
        }

        #region Properties

        public int ResX {
            get { return mResX; }
            set { mResX = value; }
        }

        public int ResY {
            get { return mResY; }
            set { mResY = value; }
        }

        public string GameName {
            get { return mGameName; }
            set { mGameName = value; }
        }

        public int MusicVolume
        {
            get { return mMusicVolume; }
            set { mMusicVolume = value; }
        }

        public int SoundFxVolume
        {
            get { return mSoundFxVolume; }
            set { mSoundFxVolume = value; }
        }

        public bool Vibration {
            get { return mVibration; }
            set { mVibration = value; }
        }

        public bool DraretroSplashDisplayComplete {
            get { return mDRARETROSplashDisplayComplete; }
            set { mDRARETROSplashDisplayComplete = value; }
        }

        public bool MainInitialized {
            get { return mMainInitialized; }
            set { mMainInitialized = value; }
        }

        public bool MainAdded {
            get { return mMainAdded; }
            set { mMainAdded = value; }
        }

        #endregion

    }
}
