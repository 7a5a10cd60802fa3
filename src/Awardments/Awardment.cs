/*
 * Holds one award's id, title, description, reward text and unlocked flag, and builds two hidden
 * sprites from the locked and unlocked texture paths. Textures come through the global content
 * manager, and each sprite is sized to 37.5 pixels per half-axis at the camera's scale when the
 * object is built. The text fields and the flag can be changed later, but the sprites and the
 * stored path are fixed. Nothing here adds the sprites to a manager or shows them, so callers
 * decide which picture to display.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FlatRedBall;
using FlatRedBall.Graphics;
using CatGame.Screens;
using CatGame.Objects.Base;

namespace CatGame.Awardments
{
    public class Awardment
    {
        /// <summary>
        /// Set from the constructor and changeable through the AwardmentId property; nothing in
        /// this class reads it.
        /// </summary>
        AwardmentId mAwardmentId;
        string mTitle;
        string mDescription;
        string mRewardDescription;

        /// <summary>
        /// Readonly, so it keeps the path given at construction for the life of the object.
        /// </summary>
        readonly string mLockPicPath;
        bool mUnlocked;

        readonly Sprite mLockedPicture = null;
        readonly Sprite mUnlockedPicture = null;

        /// <summary>
        /// Loads both textures at once, so both paths must name content the global content manager
        /// can load.
        /// </summary>
        public Awardment(AwardmentId id, string title, string description, string rewardDescription, string lockedPic, string unlockedPic, bool unlocked)
        {
            mAwardmentId = id;
            mTitle = title;
            mDescription = description;
            mRewardDescription = rewardDescription;
            mUnlocked = unlocked;
            // Stores the unlockedPic argument, which is what LockPicPath later returns.
            mLockPicPath = unlockedPic;

            mLockedPicture = new Sprite();
            mLockedPicture.Texture = FlatRedBallServices.Load<Texture2D>(lockedPic, FlatRedBallServices.GlobalContentManager);
            // Sprite scale is half the drawn size, so 37.5 pixels gives a 75-pixel-wide picture.
            // For example, at 2 pixels per unit the scale is 37.5 / 2 = 18.75 units. The Z read
            // here is the new sprite's own Z, through the property.
            mLockedPicture.ScaleX = 37.5f / SpriteManager.Camera.PixelsPerUnitAt(LockedPicture.Z);
            mLockedPicture.ScaleY = 37.5f / SpriteManager.Camera.PixelsPerUnitAt(LockedPicture.Z);
            // Starts hidden. A caller shows either this picture or the unlocked one, based on
            // Unlocked.
            mLockedPicture.Visible = false;

            mUnlockedPicture = new Sprite();
            mUnlockedPicture.Texture = FlatRedBallServices.Load<Texture2D>(unlockedPic, FlatRedBallServices.GlobalContentManager);
            mUnlockedPicture.ScaleX = 37.5f / SpriteManager.Camera.PixelsPerUnitAt(UnlockedPicture.Z);
            mUnlockedPicture.ScaleY = 37.5f / SpriteManager.Camera.PixelsPerUnitAt(UnlockedPicture.Z);
            // Starts hidden, like the locked picture. Changing the camera later does not resize
            // either sprite.
            mUnlockedPicture.Visible = false;
        }

        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public AwardmentId AwardmentId
        {
            get { return mAwardmentId; }
            set { mAwardmentId = value; }
        }

        public bool Unlocked
        {
            get { return mUnlocked; }
            set { mUnlocked = value; }
        }

        public string Title
        {
            get { return mTitle; }
            set { mTitle = value; }
        }

        public string RewardDescription
        {
            get { return mRewardDescription; }
            set { mRewardDescription = value; }
        }

        public Sprite LockedPicture
        {
            get { return mLockedPicture; }
        }

        public Sprite UnlockedPicture
        {
            get { return mUnlockedPicture; }
        }

        /// <summary>
        /// Returns the path that was passed as unlockedPic.
        /// </summary>
        public string LockPicPath
        {
            get { return mLockPicPath; }
        }

    }
}
