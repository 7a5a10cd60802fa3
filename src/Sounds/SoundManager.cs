/*
 * Keeps a single shared registry of music tracks and sound effects loaded through FlatRedBall's
 * AudioManager and applies volume levels from ConfigManager to them. Init must run first: it fills
 * the two dictionaries by name and sets each sound's "Volume" variable from the step table.
 * StartMusic and StopMusic track one current music sound, and PlaySoundFx plays effects by name.
 * The Update methods are meant to be called after the configured volume indices change, so that
 * stored sounds pick up the new level.
 */
using System.Collections.Generic;
using System.Linq;
using CatGame.Config;
using FlatRedBall.Audio;

namespace CatGame.Sounds
{
    public sealed class SoundManager
    {
        /// <summary>
        /// Created eagerly once, when the type is first used, and handed out through Instance; the
        /// private constructor blocks other instances.
        /// </summary>
        private static readonly SoundManager mInstance = new SoundManager();

        /// <summary>
        /// Lookup table from a configured volume index to the value written into a sound's "Volume"
        /// variable; its 11 entries allow indices 0 to 10, e.g. index 7 gives 0 and index 10 gives
        /// 6, while any other index throws IndexOutOfRangeException.
        /// </summary>
        private readonly float[] mVolumeSteps = new float[] { -96, -40, -35, -30, -20, -10, -5, 0, 2, 4, 6 };

        /// <summary>
        /// Both dictionaries are keyed by the same name passed to AudioManager.GetSound, so a key
        /// is also the sound's asset name.
        /// </summary>
        private readonly Dictionary<string, Sound> mSoundFx = new Dictionary<string, Sound>(64);
        private readonly Dictionary<string, Sound> mMusic = new Dictionary<string, Sound>(8);

        private Sound mCurrentMusic;

        private SoundManager()
        {

        }

        public static SoundManager Instance
        {
            get
            {
                return mInstance;
            }
        }

        #region Prefering Method: Initialization with Accessing AudioManager at first time
        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key, so this must run only once
        /// per process.
        /// </summary>
        public void Init()
        {
            mMusic.Add("sunriseMenu", AudioManager.GetSound("sunriseMenu"));
            mMusic.Add("sunrise", AudioManager.GetSound("sunrise"));
            mMusic.Add("found", AudioManager.GetSound("found"));
            mMusic.Add("winter_is_coming", AudioManager.GetSound("winter_is_coming"));
            mMusic.Add("cracked_up", AudioManager.GetSound("cracked_up"));
            mMusic.Add("collapse", AudioManager.GetSound("collapse"));

            mSoundFx.Add("launch", AudioManager.GetSound("launch"));
            mSoundFx.Add("exp1", AudioManager.GetSound("exp1"));
            mSoundFx.Add("SFX001", AudioManager.GetSound("SFX001"));
            mSoundFx.Add("SFX033", AudioManager.GetSound("SFX033"));
            mSoundFx.Add("SFX029", AudioManager.GetSound("SFX029"));
            mSoundFx.Add("Smp020", AudioManager.GetSound("Smp020"));
            mSoundFx.Add("SFX047", AudioManager.GetSound("SFX047"));
            mSoundFx.Add("Smp005", AudioManager.GetSound("Smp005"));
            mSoundFx.Add("Smp012", AudioManager.GetSound("Smp012"));
            mSoundFx.Add("combo1", AudioManager.GetSound("combo1"));
            mSoundFx.Add("Smp028", AudioManager.GetSound("Smp028"));
            mSoundFx.Add("combofail1", AudioManager.GetSound("combofail1"));
            mSoundFx.Add("btn1", AudioManager.GetSound("btn1"));
            mSoundFx.Add("one", AudioManager.GetSound("one"));
            mSoundFx.Add("two", AudioManager.GetSound("two"));
            mSoundFx.Add("three", AudioManager.GetSound("three"));
            mSoundFx.Add("Smp027", AudioManager.GetSound("Smp027"));
            mSoundFx.Add("step1", AudioManager.GetSound("step1"));
            mSoundFx.Add("wsh5", AudioManager.GetSound("wsh5"));
            mSoundFx.Add("wsh6", AudioManager.GetSound("wsh6"));
            mSoundFx.Add("beep1", AudioManager.GetSound("beep1"));
            mSoundFx.Add("beep3", AudioManager.GetSound("beep3"));
            mSoundFx.Add("err1", AudioManager.GetSound("err1"));
            mSoundFx.Add("err5", AudioManager.GetSound("err5"));
            mSoundFx.Add("click1", AudioManager.GetSound("click1"));
            mSoundFx.Add("click6", AudioManager.GetSound("click6"));
            mSoundFx.Add("looser", AudioManager.GetSound("looser"));
            mSoundFx.Add("swish3", AudioManager.GetSound("swish3"));
            mSoundFx.Add("Zap", AudioManager.GetSound("Zap"));
            mSoundFx.Add("dingding", AudioManager.GetSound("dingding"));
            mSoundFx.Add("wsh2", AudioManager.GetSound("wsh2"));
            mSoundFx.Add("switchOn", AudioManager.GetSound("switchOn"));
            mSoundFx.Add("wosh", AudioManager.GetSound("wosh"));
            mSoundFx.Add("meow", AudioManager.GetSound("meow"));
            mSoundFx.Add("meow2", AudioManager.GetSound("meow2"));
            mSoundFx.Add("meowwin", AudioManager.GetSound("meowwin"));
            mSoundFx.Add("coin", AudioManager.GetSound("coin"));
            mSoundFx.Add("rainbow", AudioManager.GetSound("rainbow"));
            mSoundFx.Add("pause", AudioManager.GetSound("pause"));
            mSoundFx.Add("extralife", AudioManager.GetSound("extralife"));

            var volumeStep = 0;

            // The config value is read again for each entry, but all music gets the same level.
            foreach (var item in mMusic)
            {
                volumeStep = ConfigManager.Instance.MusicVolume;
                item.Value.Variables["Volume"] = mVolumeSteps[volumeStep];
            }

            foreach (var item in mSoundFx)
            {
                volumeStep = ConfigManager.Instance.SoundFxVolume;
                item.Value.Variables["Volume"] = mVolumeSteps[volumeStep];
            }
        }
        #endregion

        public void StartMusic(string name, bool multiSafe)
        {
            StopMusic();

            // With multiSafe set, the track is requested from AudioManager again instead of using
            // the stored instance, so its volume is set here before playing.
            if (multiSafe)
            {
                if (!string.IsNullOrEmpty(name) && mMusic.ContainsKey(name))
                    mCurrentMusic = AudioManager.GetSound(name);
                else if (mMusic.Count > 0)
                    mCurrentMusic = AudioManager.GetSound(mMusic.ElementAt(FlatRedBall.FlatRedBallServices.Random.Next(0, mMusic.Count)).Key);
                
                // If neither branch above assigned a track, mCurrentMusic keeps whatever StopMusic
                // left in it.
                if (mCurrentMusic != null)
                {
                    mCurrentMusic.Variables["Volume"] = mVolumeSteps[ConfigManager.Instance.MusicVolume];
                    mCurrentMusic.Play();
                }
            }
            else
            {
                // Uses the stored instance directly; its volume is the one applied by Init or the
                // last UpdateMusicVolume.
                if (!string.IsNullOrEmpty(name) && mMusic.ContainsKey(name))
                    mCurrentMusic = mMusic[name];
                else if (mMusic.Count > 0)
                    mCurrentMusic = mMusic.ElementAt(FlatRedBall.FlatRedBallServices.Random.Next(0, mMusic.Count)).Value;

                mCurrentMusic.Play();
            }
        }

        /// <summary>
        /// The reference is cleared only when the track was still playing; a finished track stays
        /// in mCurrentMusic.
        /// </summary>
        public void StopMusic()
        {
            if (mCurrentMusic != null)
            {
                if (mCurrentMusic.IsPlaying)
                {
                    mCurrentMusic.StopImmediately();
                    mCurrentMusic = null;
                }
            }
        }

        public void UpdateMusicVolume()
        {
            var volumeStep = 0;
            foreach (var item in mMusic)
            {
                volumeStep = ConfigManager.Instance.MusicVolume;
                item.Value.Variables["Volume"] = mVolumeSteps[volumeStep];
            }

            // The current track is set separately because in multiSafe mode it may not be one of
            // the stored instances.
            if (mCurrentMusic != null)
            {
                var vol = ConfigManager.Instance.MusicVolume;
                mCurrentMusic.Variables["Volume"] = mVolumeSteps[vol];
            }
        }

        public void UpdateSoundFxVolume()
        {
            foreach (var item in mSoundFx)
            {
                var volumeStep = ConfigManager.Instance.SoundFxVolume;
                item.Value.Variables["Volume"] = mVolumeSteps[volumeStep];
            }
        }

        public void UpdateVolumes()
        {
            UpdateMusicVolume();
            UpdateSoundFxVolume();
        }

        public void PlaySoundFx(string name, bool multi)
        {
            // With multi set, each call asks AudioManager for the sound by name and sets its
            // volume before playing; a null result is skipped.
            if (multi)
            {
                Sound sfx = AudioManager.GetSound(name);
                if (sfx != null)
                {
                    sfx.Variables["Volume"] = mVolumeSteps[ConfigManager.Instance.SoundFxVolume];
                    sfx.Play();
                }
            }
            else
            {
                // Unknown or empty names are ignored silently, and the stored effect plays at the
                // volume set by Init or UpdateSoundFxVolume.
                if (!string.IsNullOrEmpty(name) && mSoundFx.ContainsKey(name))
                    mSoundFx[name].Play();
            }
        }

        /// <summary>
        /// Outside code can replace the current track here, and StopMusic and UpdateMusicVolume
        /// then act on the new value.
        /// </summary>
        public Sound CurrentMusic
        {
            get { return mCurrentMusic; }
            set { mCurrentMusic = value; }
        }
    }
}
