/*
 * Pairs one gamepad with the Cat it drives. For human players only, it adds a RumbleController
 * that turns queued effects into vibration on that pad. Activity ticks the rumble and passes the
 * controller to the cat each frame. Destroy stops vibration and takes the cat out of the managers.
 */
using CatGame.Rumble;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using System.Collections.Generic;

namespace CatGame.Objects.Game
{
    public class Player
    {

        #region fields
        private Cat mCat;
        private PlayerType mType;
        private Xbox360GamePad mController;
        private readonly RumbleController mRumbleController;
        private int mIndex = 0;
        #endregion

        #region constructors

        /// <summary>
        /// The rumble controller exists only if the player is Human at construction. It is
        /// readonly, so setting Type to Human later leaves it null, which the null checks below
        /// allow for.
        /// </summary>
        public Player(PlayerType pType, Xbox360GamePad controller)
        {
            mType = pType;
            mController = controller;
            if (mType == PlayerType.Human)
                mRumbleController = new RumbleController(mController);
        }

        #endregion

        #region methods

        /// <summary>
        /// Does nothing until a Cat has been assigned through the Cat property.
        /// </summary>
        public void AddToManagers(List<Layer> layers)
        {
            if(mCat != null)
                mCat.AddToManagers(layers);
        }

        public void Activity()
        {
            if (mType == PlayerType.Human && mRumbleController != null)
                mRumbleController.Activity();
            if(mCat != null)
                mCat.Activity(mController);
        }
        

        public void AddRumbleFx(RumbleFxType rumbleType)
        {
            if (mType == PlayerType.Human && mRumbleController != null)
                mRumbleController.AddFx(rumbleType);
        }

        public void ResetRumbleController()
        {
            if (mType == PlayerType.Human && mRumbleController != null)
                mRumbleController.Reset();
        }
        /// <summary>
        /// Resets the rumble so the pad stops vibrating and its queue empties. Then it removes the
        /// cat from the managers and drops it, so later Activity calls skip the cat.
        /// </summary>
        public void Destroy()
        {
            if (mType == PlayerType.Human && mRumbleController != null)
                mRumbleController.Reset();
            if (mCat != null)
            {
                mCat.RemoveFromManagers();
                mCat = null;
            }
        }

        #endregion

        #region properties
        public PlayerType Type
        {
            get
            {
                return mType;
            }
            set
            {
                mType = value;
            }
        }
        public Xbox360GamePad Controller
        {
            get
            {
                return mController;
            }
            set
            {
                mController = value;
            }
        }
        public int Index
        {
            get
            {
                return mIndex;
            }
            set
            {
                mIndex = value;
            }
        }
        public Cat Cat
        {
            get
            {
                return mCat;
            }
            set
            {
                mCat = value;
            }
        }
        #endregion
    }
}
