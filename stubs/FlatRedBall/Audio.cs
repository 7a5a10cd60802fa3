// Stand-in for FlatRedBall's audio (FlatRedBall.Audio over XACT; the engine and the sound banks are not
// served): sounds by name that keep their state (volume, playing, paused) only; nothing is played and
// no audio device is needed.
using System.Collections.Generic;

namespace FlatRedBall.Audio
{
    public static class AudioManager
    {
        private static readonly Dictionary<string, Sound> mSounds = new Dictionary<string, Sound>();

        /// <summary>
        /// Nothing is loaded: the XACT files do not ship, and sounds are made by GetSound.
        /// </summary>
        public static void Initialize(string globalSettingsFile, string waveBankFile, string soundBankFile)
        {
        }

        /// <summary>
        /// The sound of that name; the same Sound each time for the same name.
        /// </summary>
        public static Sound GetSound(string name)
        {
            Sound sound;
            if (!mSounds.TryGetValue(name, out sound))
            {
                sound = new Sound(name);
                mSounds.Add(name, sound);
            }
            return sound;
        }
    }

    public class Sound
    {
        private readonly string mName;
        private readonly Dictionary<string, float> mVariables = new Dictionary<string, float>();
        private bool mIsPlaying;
        private bool mIsPaused;

        public Sound(string name)
        {
            mName = name;
            mVariables["Volume"] = 0f;
        }

        public string Name { get { return mName; } }

        /// <summary>
        /// The sound's variables; "Volume" (in dB) is there from the start.
        /// </summary>
        public Dictionary<string, float> Variables { get { return mVariables; } }

        /// <summary>
        /// True from Play until StopImmediately, paused or not (nothing is played, so a sound never
        /// ends by itself).
        /// </summary>
        public bool IsPlaying { get { return mIsPlaying; } }

        public bool IsPaused { get { return mIsPaused; } }

        /// <summary>
        /// Starts the sound, or resumes it when it is paused.
        /// </summary>
        public void Play()
        {
            mIsPlaying = true;
            mIsPaused = false;
        }

        public void Pause()
        {
            if (mIsPlaying)
                mIsPaused = true;
        }

        public void StopImmediately()
        {
            mIsPlaying = false;
            mIsPaused = false;
        }
    }
}
