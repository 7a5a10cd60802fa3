using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using CatGame.Objects.Font;
using Microsoft.Xna.Framework.Graphics;

namespace CatGame.Awardments
{
    /// <summary>
    /// The content of the awardment popup: a frame with the award's picture, title and
    /// description on it. Alpha and AlphaRate reach every part, so they fade together.
    /// </summary>
    public class AwardmentPopupItem : PositionedObject
    {
        private readonly Sprite mFrame;
        private readonly Sprite mPicture;
        private readonly Text mTitle;
        private readonly Text mDescription;

        private float mAlphaRate;
        private float mAlpha;

        public AwardmentPopupItem(string title, string description, string picturePath,
            FontType titleFontType, FontType descFontType)
        {
            mFrame = new Sprite();
            mFrame.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\msgBoxFrame", FlatRedBallServices.GlobalContentManager);

            mPicture = new Sprite();
            mPicture.Texture = FlatRedBallServices.Load<Texture2D>(picturePath, FlatRedBallServices.GlobalContentManager);

            mTitle = new Text();
            mTitle.DisplayText = title;
            mTitle.Font = FontManager.Instance.getFont(titleFontType);
            mTitle.AdjustPositionForPixelPerfectDrawing = true;
            mTitle.HorizontalAlignment = HorizontalAlignment.Left;

            mDescription = new Text();
            mDescription.DisplayText = description;
            mDescription.Font = FontManager.Instance.getFont(descFontType);
            mDescription.AdjustPositionForPixelPerfectDrawing = true;
            mDescription.HorizontalAlignment = HorizontalAlignment.Left;
        }

        /// <summary>
        /// Sizes every part for the current camera: the frame at its texture's pixel size, the
        /// picture 75 pixels square, the texts pixel perfect.
        /// </summary>
        public void UpdateScales()
        {
            mFrame.ScaleX = 0.5f * mFrame.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mFrame.Z);
            mFrame.ScaleY = 0.5f * mFrame.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mFrame.Z);
            mPicture.ScaleX = 37.5f / SpriteManager.Camera.PixelsPerUnitAt(mPicture.Z);
            mPicture.ScaleY = 37.5f / SpriteManager.Camera.PixelsPerUnitAt(mPicture.Z);
            mTitle.SetPixelPerfectScale(SpriteManager.Camera);
            mDescription.SetPixelPerfectScale(SpriteManager.Camera);
        }

        public void AddToManagers(List<Layer> layers)
        {
            // Every part goes on the last layer in the list, the frame first so it lies beneath.
            SpriteManager.AddSprite(mFrame);
            SpriteManager.AddToLayer(mFrame, layers[layers.Count - 1]);
            mFrame.AttachTo(this, false);

            // Same layout as an AwardmentListEntry: picture at (-2, 0.75), title 1.5 above the
            // origin, description at the origin.
            SpriteManager.AddSprite(mPicture);
            SpriteManager.AddToLayer(mPicture, layers[layers.Count - 1]);
            mPicture.AttachTo(this, false);
            mPicture.RelativeX = -2.0f;
            mPicture.RelativeY = 0.75f;

            TextManager.AddText(mTitle, layers[layers.Count - 1]);
            mTitle.AttachTo(this, false);
            mTitle.RelativeY = 1.5f;

            TextManager.AddText(mDescription, layers[layers.Count - 1]);
            mDescription.AttachTo(this, false);

            SpriteManager.AddPositionedObject(this);
        }

        public void Destroy()
        {
            TextManager.RemoveText(mTitle);
            TextManager.RemoveText(mDescription);
            SpriteManager.RemoveSprite(mPicture);
            SpriteManager.RemoveSprite(mFrame);
            SpriteManager.RemovePositionedObject(this);
        }

        #region Properties

        public Sprite Frame
        {
            get { return mFrame; }
        }

        public float AlphaRate
        {
            get { return mAlphaRate; }
            set
            {
                mAlphaRate = value;
                mFrame.AlphaRate = mAlphaRate;
                mPicture.AlphaRate = mAlphaRate;
                mTitle.AlphaRate = mAlphaRate;
                mDescription.AlphaRate = mAlphaRate;
            }
        }

        public float Alpha
        {
            get { return mAlpha; }
            set
            {
                mAlpha = value;
                mFrame.Alpha = mAlpha;
                mPicture.Alpha = mAlpha;
                mTitle.Alpha = mAlpha;
                mDescription.Alpha = mAlpha;
            }
        }

        #endregion
    }
}
