/*
 * Keeps a table of awardments and an integer bit mask that records which of them are unlocked, and
 * shows a popup with a sound when one is newly unlocked. Init fills the table and creates the
 * popup, and it must run before Unlock, ShowPopup or Activity. The mask is set from outside, for
 * example by GameStatsManager when it loads saved data, and UpdateAwardmentStates copies its bits
 * into the Unlocked flags; Unlock works the other way and sets both the flag and the bit.
 * QueueAward holds one pending id that HandleAwardQueue unlocks later, and Activity must keep
 * being called while a popup is on screen.
 */
#region Using Directives

using FlatRedBall;
using FlatRedBall.Graphics;
using System.Collections.Generic;
using CatGame.Sounds;
#endregion

namespace CatGame.Awardments
{
    /// <summary>
    /// The main awardment managing instance. Stores states about all awardments and manges unlocking of new awards.
    /// </summary>
    public sealed class AwardmentManager
    {
        #region Fields

        /// <summary>
        /// Created once when the type is initialised; the private constructor keeps this the only
        /// instance.
        /// </summary>
        static readonly AwardmentManager mInstance = new AwardmentManager();
        /// <summary>
        /// Keyed by id and filled only by InitializeAwardments. Ids missing from it are ignored by
        /// Unlock, QueueAward and ShowPopup, and checkAward counts them as unlocked.
        /// </summary>
        readonly Dictionary<AwardmentId, Awardment> mAwardments = new Dictionary<AwardmentId, Awardment>();
        string mCmName;
        /// <summary>
        /// Each awardment uses the bits of its id's integer value, and a set bit means unlocked.
        /// GameStatsManager saves this value and restores it.
        /// </summary>
        int mAwardmentMask;
        /// <summary>
        /// Created in Init. Activity and ShowPopup dereference it, so calling either of them before
        /// Init throws a NullReferenceException.
        /// </summary>
        AwardmentPopup mPopup;
        /// <summary>
        /// Only one award can wait at a time. A second QueueAward before HandleAwardQueue replaces
        /// the first id.
        /// </summary>
        bool mAwardQueued;
        AwardmentId mQueuedAward;

        #endregion

        #region Properties

        public static AwardmentManager Instance 
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Setting the mask alone does not change any Unlocked flag; call UpdateAwardmentStates
        /// afterwards to apply it.
        /// </summary>
        public int AwardmentMask
        {
            get { return mAwardmentMask; }
            set { mAwardmentMask = value; }
        }

        /// <summary>
        /// Returns a dictionary of awardments using their ID as the key value.
        /// </summary>
        public Dictionary<AwardmentId, Awardment> Awardments
        {
            get { return mAwardments; }
        }

        #endregion   

        #region Methods

        private AwardmentManager()
        {
        }

        /// <summary>
        /// Initializes the singleton with the current content package name and inits the awardments.
        /// </summary>
        /// <param name="cmName">Current package name</param>
        public void Init(string cmName)
        {
            mCmName = cmName;
            // Runs before the popup is created. Calling Init again rebuilds the table, replacing
            // every entry with a fresh Awardment.
            InitializeAwardments();

            mPopup = new AwardmentPopup();
        }

        /// <summary>
        /// Populates a dictionary of the current awardments using their ID as the dict key value.
        /// </summary>
        void InitializeAwardments()
        {
            // Clearing first lets the table be rebuilt, because Dictionary.Add throws on a key
            // that is already present.
            mAwardments.Clear();

            #region Add Awardments

            // Ten entries follow, and each is keyed by the same id that is passed to its
            // constructor.
            mAwardments.Add(AwardmentId.FullVersion, new Awardment(
                AwardmentId.FullVersion, "Share The Love", "Thanks for purchasing the game.",
                string.Empty, 
                "Content\\sprite\\award1_locked", "Content\\sprite\\award1_unlocked", false));

            mAwardments.Add(AwardmentId.Clones, new Awardment(
                AwardmentId.Clones, "I Heard You Like Cats", "Reach 6 lives in a single match.\nReward: Hat",
                string.Empty,
                "Content\\sprite\\cat_award7_locked", "Content\\sprite\\cat_award7_unlocked", false));

            mAwardments.Add(AwardmentId.StarStruck, new Awardment(
                AwardmentId.StarStruck, "Per aspera ad astra", "Collect 5000 stars.\nReward: Crazy Moustache Stars",
                string.Empty,
                "Content\\sprite\\cat_award2_locked", "Content\\sprite\\cat_award2_unlocked", false));

            mAwardments.Add(AwardmentId.Impossible, new Awardment(
                AwardmentId.Impossible, "Impossible !", "Beat all stages without dying.\nReward: Companion Kitty",
                string.Empty,
                "Content\\sprite\\award1_locked", "Content\\sprite\\award1_unlocked", false));

            mAwardments.Add(AwardmentId.JumpFun, new Awardment(
                AwardmentId.JumpFun, "But..It's So Much Fun", "Jump 2500 times.\nReward: 'motion' particles",
                string.Empty,
                "Content\\sprite\\cat_award5_locked", "Content\\sprite\\cat_award5_unlocked", false));

            mAwardments.Add(AwardmentId.Impressed, new Awardment(
                AwardmentId.Impressed, "Kitty Is Impressed", "Beat all stages.\nReward: Monocle",
                string.Empty,
                "Content\\sprite\\cat_award5_locked", "Content\\sprite\\cat_award5_unlocked", false));

            mAwardments.Add(AwardmentId.LikeHome, new Awardment(
                AwardmentId.LikeHome, "No Place Like Home", "Complete 1000 stages.",
                string.Empty,
                "Content\\sprite\\cat_award3_locked", "Content\\sprite\\cat_award3_unlocked", false));

            mAwardments.Add(AwardmentId.DownwardSpiral, new Awardment(
                AwardmentId.DownwardSpiral, "The Downward Spiral", "Lose 1000 lives\nin regular games.",
                string.Empty,
                "Content\\sprite\\cat_award4_locked", "Content\\sprite\\cat_award4_unlocked", false));

            mAwardments.Add(AwardmentId.SoWait, new Awardment(
                AwardmentId.SoWait, "Stay on target", "Lose 1000 lives\nin a practice session.",
                string.Empty,
                "Content\\sprite\\cat_award5_locked", "Content\\sprite\\cat_award5_unlocked", false));

            mAwardments.Add(AwardmentId.Relax, new Awardment(
                AwardmentId.Relax, "Relax. This won't hurt", "Die in stages 1, 5 and 10",
                string.Empty,
                "Content\\sprite\\cat_award6_locked", "Content\\sprite\\cat_award6_unlocked", false));

            #endregion
        }

        /// <summary>
        /// Updates the awardments based on the current mask.
        /// </summary>
        public void UpdateAwardmentStates()
        {
            // Each check needs every bit of the id's value to be set in the mask. For example,
            // with an id value of 4 and a mask of 6, 6 & 4 = 4, so that entry is unlocked. Flags
            // are only ever set to true here, so bits missing from the mask never relock an entry.
            if ((mAwardmentMask & (int)AwardmentId.FullVersion) == (int)AwardmentId.FullVersion && Awardments.ContainsKey(AwardmentId.FullVersion)) 
            {
                Awardments[AwardmentId.FullVersion].Unlocked = true;
            }

            if ((mAwardmentMask & (int)AwardmentId.Clones) == (int)AwardmentId.Clones && Awardments.ContainsKey(AwardmentId.Clones)) 
            {
                Awardments[AwardmentId.Clones].Unlocked = true;
            }

            if ((mAwardmentMask & (int)AwardmentId.Impressed) == (int)AwardmentId.Impressed && Awardments.ContainsKey(AwardmentId.Impressed)) 
            {
                Awardments[AwardmentId.Impressed].Unlocked = true;
            }

            if ((mAwardmentMask & (int)AwardmentId.Impossible) == (int)AwardmentId.Impossible && Awardments.ContainsKey(AwardmentId.Impossible)) 
            {
                Awardments[AwardmentId.Impossible].Unlocked = true;
            }

            if ((mAwardmentMask & (int)AwardmentId.JumpFun) == (int)AwardmentId.JumpFun && Awardments.ContainsKey(AwardmentId.JumpFun)) 
            {	
                Awardments[AwardmentId.JumpFun].Unlocked = true;
            }
			
			if ((mAwardmentMask & (int)AwardmentId.StarStruck) == (int)AwardmentId.StarStruck && Awardments.ContainsKey(AwardmentId.StarStruck)) 
            {	
                Awardments[AwardmentId.StarStruck].Unlocked = true;
            }
			
			if ((mAwardmentMask & (int)AwardmentId.LikeHome) == (int)AwardmentId.LikeHome && Awardments.ContainsKey(AwardmentId.LikeHome)) 
            {	
                Awardments[AwardmentId.LikeHome].Unlocked = true;
            }

			if ((mAwardmentMask & (int)AwardmentId.DownwardSpiral) == (int)AwardmentId.DownwardSpiral && Awardments.ContainsKey(AwardmentId.DownwardSpiral)) 
            {	
                Awardments[AwardmentId.DownwardSpiral].Unlocked = true;
            }
						
			if ((mAwardmentMask & (int)AwardmentId.SoWait) == (int)AwardmentId.SoWait && Awardments.ContainsKey(AwardmentId.SoWait)) 
            {	
                Awardments[AwardmentId.SoWait].Unlocked = true;
            }

            if ((mAwardmentMask & (int)AwardmentId.Relax) == (int)AwardmentId.Relax && Awardments.ContainsKey(AwardmentId.Relax)) 
            {
                Awardments[AwardmentId.Relax].Unlocked = true;
            }
		}

        /// <summary>
        /// Unlocks an awardment and allows to toggle an animation popup.
        /// </summary>
        /// <param name="id">Desired awardment.</param>
        /// <param name="showAnimation">Whether to toggle the fancy awardment animation popup or not.</param>
        public bool Unlock(AwardmentId id, bool showAnimation, List<Layer> layers)
        {
            // Both the mask bit and the Unlocked flag must be clear. The method returns true only
            // for a new unlock, so repeated calls for the same id return false and do not show the
            // popup again.
            if ((mAwardmentMask & (int)id) == 0 && Awardments.ContainsKey(id))
            {
                var awardment = Awardments[id];

                if (!awardment.Unlocked) 
                {
                    awardment.Unlocked = true;
                    // Keeps the mask in step with the flag so that the next SaveData records the
                    // unlock.
                    mAwardmentMask |= (int)id;

                    if (showAnimation)
                    {
                        // The unlock stands even if ShowPopup skips the popup because another one
                        // is already on screen.
                        ShowPopup(id, layers);
                    }

                    return true;
                }
            }

            return false;
        }

        private void ShowPopup(AwardmentId id, List<Layer> layers)
        {
            // Skipped while a popup is visible, so an award unlocked during another award's popup
            // gets no sound or popup of its own.
            if (Awardments.ContainsKey(id) && !mPopup.Visible) 
            {
                SoundManager.Instance.PlaySoundFx("dingding", true);

                mPopup.AttachTo(SpriteManager.Camera, false);
                // A RelativeZ of minus the camera's Z puts the popup at world Z 0 while the camera
                // is not rotated.
                mPopup.RelativeZ = -SpriteManager.Camera.Z;
                // For example, an edge value of 30 gives RelativeY -15.
                mPopup.RelativeY = -SpriteManager.Camera.RelativeYEdgeAt(SpriteManager.Camera.Z) * 0.5f;
                mPopup.AddToManagers(id, layers);
            }
        }
		
		/// <summary>
		/// Forwards to the popup's own Activity only while it is visible; nothing happens while it
		/// is hidden.
		/// </summary>
		public void Activity() 
		{
			if (mPopup.Visible) 
			{
				mPopup.Activity();	
			}
		}

        /// <summary>
        /// Queue an award for later unlocking.
        /// </summary>
        /// <param name="id">The awardment ID</param>
        public void QueueAward(AwardmentId id)
        {
            // Ids that are already unlocked or not in the table are not queued, and any earlier
            // queued id stays in place.
            if ((mAwardmentMask & (int)id) == 0 && Awardments.ContainsKey(id)) 
            {
                mAwardQueued = true;
                mQueuedAward = id;
            }
        }

        /// <summary>
        /// Unlock the currently queued award.
        /// </summary>
        /// <param name="showAnimation">Shows popup.</param>
        public void HandleAwardQueue(bool showAnimation, List<Layer> layers)
		{
            if (mAwardQueued) 
            {
                // Cleared before unlocking, so the queued award is handled once even when Unlock
                // returns false.
                mAwardQueued = false;
				
                Unlock(mQueuedAward, showAnimation, layers);
				
                // Reset to None, which is never unlocked because mAwardQueued stays false until
                // the next QueueAward.
                mQueuedAward = AwardmentId.None;
            }
        }

        /// <summary>
        /// Checks if an awardment has been unlocked by the given id. Unknown ids count as unlocked.
        /// </summary>
        public bool checkAward(AwardmentId id)
        {
            // Reads only the mask and not the Unlocked flags, so it reflects a change to
            // AwardmentMask at once, even before UpdateAwardmentStates runs.
            return !Awardments.ContainsKey(id) || (mAwardmentMask & (int)id) != 0;
        }

        #endregion
    }
}
