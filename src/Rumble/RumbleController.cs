/*
 * Plays queued rumble effects on one gamepad, one at a time, each for its own duration. Nothing is
 * queued or advanced while vibration is off in the config.
 */
using System.Collections.Generic;
using CatGame.Config;
using FlatRedBall;
using FlatRedBall.Input;

namespace CatGame.Rumble
{
    public class RumbleController
    {
        #region Fields
        private readonly Xbox360GamePad mController;
        private readonly Queue<RumbleFx> mFxQueue = new Queue<RumbleFx>();
        private bool mActive;
        private double mFxTimeLeft;
        #endregion

        #region Constructors

        public RumbleController(Xbox360GamePad pad)
        {
            mController = pad;
        }
        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Call every frame. While an effect runs, its time is counted down by the frame's elapsed
        /// seconds, and the motors are zeroed once it drops below zero. The next queued effect
        /// starts only on a later frame, when this finds the controller idle.
        /// </summary>
        public void Activity()
        {
            if (!ConfigManager.Instance.Vibration) return;
            
            if (mActive) //It's on and we're counting down!
            {
                mFxTimeLeft -= TimeManager.LastSecondDifference;
                if (mFxTimeLeft < 0)
                {
                    mActive = false;
                    mFxTimeLeft = 0;
                    if (mController != null)
                        mController.SetVibration(0, 0);
                }
            }
            else if (mFxQueue.Count > 0)//Not active, but have a queued FX!
            {
                RumbleFx fx = mFxQueue.Dequeue();
                mFxTimeLeft = fx.Duration;
                mActive = true;
                if (mController != null)
                    mController.SetVibration(fx.LeftStrength, fx.RightStrength);
            }
        }
        public void AddFx(RumbleFxType type)
        {
            if (!ConfigManager.Instance.Vibration) return;

            mFxQueue.Enqueue(RumbleFxLib.Instance.GetFX(type));
        }

        /// <summary>
        /// Stops vibration at once and discards both the running and the queued effects.
        /// </summary>
        public void Reset()
        {
            if (mController != null)
                mController.SetVibration(0, 0);
            mFxQueue.Clear();
            mFxTimeLeft = 0;
            mActive = false;
        }
        #endregion
        #endregion
    }
}
