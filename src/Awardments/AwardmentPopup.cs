/*
 * Shows one awardment at a time as a popup that fades in, holds, fades out and then removes
 * itself. The constructor builds a popup item for each awardment the AwardmentManager holds at
 * that moment. AddToManagers picks one item by id and starts its fade-in. Activity, polled each
 * frame, moves through the FadeIn, Shown and FadeOut states by watching the item's Frame alpha and
 * the clock. When the fade-out ends, Activity calls Destroy, which clears the shown entry so later
 * Activity calls return at once.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using CatGame.Objects.Font;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;

namespace CatGame.Awardments
{
    public class AwardmentPopup : PositionedObject
    {
        private bool mVisible;
        /// <summary>
        /// Absolute TimeManager time, in seconds, at which Shown gives way to FadeOut; it is set on
        /// entering Shown.
        /// </summary>
        private double mShownEndTime;
        private AnimationState mAnimationState;

        /// <summary>
        /// The item currently on screen, or null when nothing is shown; the Visible setter and
        /// Activity reach the frame only through it.
        /// </summary>
        private AwardmentPopupItem mShownEntry;

        /// <summary>
        /// Alpha change per second. If the frame fades at these rates, 0.8 from 0 passes 0.99 after
        /// about 1.24 s, and -0.5 from 1 drops below 0.01 after about 1.98 s.
        /// </summary>
        private float mFadeInRate = 0.8f;
        private float mFadeOutRate = -0.5f;
        private double mShownTime = 3;

        public enum AnimationState
        {
            FadeIn,
            Shown,
            FadeOut
        }

        private readonly Dictionary<AwardmentId, AwardmentPopupItem> mEntries =
            new Dictionary<AwardmentId, AwardmentPopupItem>(16);

        public AwardmentPopup()
        {
            foreach (var kvp in AwardmentManager.Instance.Awardments)
            {
                mEntries.Add(kvp.Key, new AwardmentPopupItem(kvp.Value.Title,
                    kvp.Value.Description, kvp.Value.LockPicPath, FontType.Bglt, FontType.Bglt24));
            }
        }

        public void AddToManagers(AwardmentId id, List<Layer> layers)
        {
            // An id with no entry, such as one added to the manager after this popup was built, is
            // ignored and nothing is shown.
            if (mEntries.ContainsKey(id))
            {
                mShownEntry = mEntries[id];
                mAnimationState = AnimationState.FadeIn;
                SpriteManager.AddPositionedObject(this);
                mShownEntry.AddToManagers(layers);
                mShownEntry.AttachTo(this, false);
                mShownEntry.Alpha = 0;
                mShownEntry.AlphaRate = mFadeInRate;
                // Visible is set after mShownEntry is assigned so the setter can reach the entry's
                // frame.
                Visible = true;
                mShownEntry.UpdateScales();
            }
        }

        /// <summary>
        /// Hides the frame before the entry is destroyed and nulled, because the Visible setter
        /// needs mShownEntry to reach it.
        /// </summary>
        public void Destroy()
        {
            Visible = false;
            SpriteManager.RemovePositionedObject(this);
            if (mShownEntry != null)
            {
                mShownEntry.Destroy();
                mShownEntry = null;
            }
        }

        public void Activity()
        {
            if (mShownEntry == null)
            {
                return;
            }

            switch (mAnimationState)
            {
                case AnimationState.FadeIn:
                    {
                        if (mShownEntry.Frame.Alpha > 0.99f)
                        {
                            mAnimationState = AnimationState.Shown;
                            // With the default 3 s, a popup that reaches full alpha at time 10
                            // holds until time 13.
                            mShownEndTime = TimeManager.CurrentTime + mShownTime;
                            mShownEntry.Frame.AlphaRate = 0;
                            if (mShownEntry != null)
                            {
                                mShownEntry.AlphaRate = 0; 
                            }
                        }
                        break;
                    }

                case AnimationState.Shown:
                    {
                        if (TimeManager.CurrentTime >= mShownEndTime)
                        {
                            mAnimationState = AnimationState.FadeOut;
                            mShownEntry.Frame.AlphaRate = mFadeOutRate;
                            if (mShownEntry != null)
                            {
                                mShownEntry.AlphaRate = mFadeOutRate;
                            }
                        }
                        break;
                    }

                case AnimationState.FadeOut:
                    {
                        if (mShownEntry.Frame.Alpha < 0.01f)
                        {
                            // Resetting to FadeIn and calling Destroy ends the cycle, and the next
                            // AddToManagers starts again from alpha 0.
                            mAnimationState = AnimationState.FadeIn;
                            Visible = false;
                            mShownEntry.Frame.AlphaRate = 0;
                            if (mShownEntry != null)
                            {
                                mShownEntry.AlphaRate = 0;
                            }
                            Destroy();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// The rates and ShownTime are read only when a fade or hold begins, so a change affects
        /// the next transition and not one already running.
        /// </summary>
        public float FadeInRate
        {
            get { return mFadeInRate; }
            set { mFadeInRate = value; }
        }

        public float FadeOutRate
        {
            get { return mFadeOutRate; }
            set { mFadeOutRate = value; }
        }

        public double ShownTime
        {
            get { return mShownTime; }
            set { mShownTime = value; }
        }

        public bool Visible
        {
            get { return mVisible; }
            set
            {
                mVisible = value;
                if (mShownEntry != null)
                {
                    mShownEntry.Frame.Visible = mVisible;
                }
            }
        }
    }
}
