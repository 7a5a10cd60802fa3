/*
 * Central pause switch: pausable objects register here. HandlePause stamps the current time,
 * pauses each object, stops controller rumble and pauses the engine's instructions. HandleUnPause
 * gives each object the elapsed paused time and then resumes the engine, so the two calls must
 * come in pairs.
 */
using System.Collections.Generic;
using CatGame.Objects.Game;
using FlatRedBall;
using FlatRedBall.Instructions;

namespace CatGame.Objects.Base
{
    public sealed class PauseManager
    {
        private static readonly PauseManager mInstance = new PauseManager();

        public static PauseManager Instance { get { return mInstance; } }

        private readonly List<IPausable> mPausables = new List<IPausable>(128);

        private double mPauseTime = 0;

        private double mLastPauseDiff = 0;

        private PauseManager() { } // private constructor, use singleton by instance variable

        /// <summary>
        /// Duplicates are kept, so an object added twice is paused and unpaused twice.
        /// </summary>
        public void AddPausable(IPausable p) { mPausables.Add(p); }

        public void RemovePausable(IPausable p) { mPausables.Remove(p); }

        public void ClearAll() { mPausables.Clear(); }

        public void HandlePause(bool saveFrbState)
        {
            mPauseTime = TimeManager.CurrentTime;
            foreach (IPausable p in mPausables) { p.Pause(); }
            PlayerManager.Instance.ResetRumbleControllers();
            InstructionManager.PauseEngine(saveFrbState);
        }

        public void HandleUnPause()
        {
            // Example: paused at 10.0 and resumed at 13.5 gives 3.5. Without a prior HandlePause,
            // mPauseTime is 0 and the whole current time is passed on.
            mLastPauseDiff = (TimeManager.CurrentTime - mPauseTime);
            foreach (IPausable p in mPausables) { p.UnPause(mLastPauseDiff); }
            mPauseTime = 0;
            InstructionManager.UnpauseEngine();
        }

        public double PauseTime { get { return mPauseTime; } set { mPauseTime = value; } }

        public double LastPauseDiff { get { return mLastPauseDiff; } }
    }
}
