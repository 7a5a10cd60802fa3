using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using CatGame.Objects.Font;
using Microsoft.Xna.Framework.Graphics;

namespace CatGame.Awardments
{
    /// <summary>
    /// The content of the awardment popup: an unlocked AwardmentListEntry laid on a frame. Alpha
    /// and AlphaRate reach the frame too, so every part fades together.
    /// </summary>
    public class AwardmentPopupItem : AwardmentListEntry
    {
        private readonly Sprite mFrame;
        private readonly Sprite mPicture;

        public AwardmentPopupItem(string title, string description, string picturePath,
            FontType titleFontType, FontType descFontType)
            : this(title, description,
                   new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(picturePath, FlatRedBallServices.GlobalContentManager) },
                   titleFontType, descFontType)
        {
        }

        private AwardmentPopupItem(string title, string description, Sprite picture,
            FontType titleFontType, FontType descFontType)
            : base(title, description, picture, titleFontType, descFontType, true)
        {
            mPicture = picture;
            mFrame = new Sprite();
            mFrame.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\msgBoxFrame", FlatRedBallServices.GlobalContentManager);
        }

        /// <summary>
        /// Sizes the frame at its texture's pixel size and the picture 75 pixels square.
        /// </summary>
        public new void UpdateScales()
        {
            mFrame.ScaleX = 0.5f * mFrame.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mFrame.Z);
            mFrame.ScaleY = 0.5f * mFrame.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mFrame.Z);
            mPicture.ScaleX = 37.5f / SpriteManager.Camera.PixelsPerUnitAt(mPicture.Z);
            mPicture.ScaleY = 37.5f / SpriteManager.Camera.PixelsPerUnitAt(mPicture.Z);
        }

        /// <summary>
        /// The frame goes on the last layer first, so it lies beneath the entry's parts.
        /// </summary>
        public new void AddToManagers(List<Layer> layers)
        {
            SpriteManager.AddSprite(mFrame);
            SpriteManager.AddToLayer(mFrame, layers[layers.Count - 1]);
            mFrame.AttachTo(this, false);
            base.AddToManagers(layers);
        }

        public new void Destroy()
        {
            base.Destroy();
            SpriteManager.RemoveSprite(mFrame);
        }

        #region Properties

        public Sprite Frame
        {
            get { return mFrame; }
        }

        public new float AlphaRate
        {
            get { return base.AlphaRate; }
            set
            {
                base.AlphaRate = value;
                mFrame.AlphaRate = value;
            }
        }

        public new float Alpha
        {
            get { return base.Alpha; }
            set
            {
                base.Alpha = value;
                mFrame.Alpha = value;
            }
        }

        #endregion
    }
}
