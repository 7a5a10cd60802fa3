/*
 * Builds one row of an awardment list: a picture sprite plus title and description texts, tinted
 * once at construction by the unlocked flag. Unlocked entries get white text and an opaque
 * picture; locked ones get 0.3 gray text and a 0.6 alpha picture. AddToManagers puts all three
 * parts on the last given layer and attaches them to this object, so moving the entry moves the
 * whole row, and Destroy removes them again. Alpha and AlphaRate push one fade value out to all
 * three parts.
 */
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using CatGame.Objects.Font;

namespace CatGame.Awardments
{
    public class AwardmentListEntry : PositionedObject
    {
        private readonly Sprite mPicture;
        private Text mTitle; // Achievement title / description as text
        private Text mDescription;

        private float mAlphaRate;
        private float mAlpha;

        private bool mState; // true -> unlocked | false -> locked.

        public AwardmentListEntry(string title, string description, Sprite picture,
            FontType titleFontType, FontType descFontType, bool state)
        {
            this.mState = state;

            mPicture = picture;
            mPicture.Visible = true;
            mPicture.AlphaRate = 0.0f;
            // The 0.6 locked alpha lasts only until the Alpha setter is used, which overwrites it
            // with the shared value.
            mPicture.Alpha = mState ? 1.0f : 0.6f;

            mTitle = new Text();
            mTitle.DisplayText = title;
            mTitle.Font = FontManager.Instance.getFont(titleFontType);
            mTitle.AdjustPositionForPixelPerfectDrawing = true;
            mTitle.SetPixelPerfectScale(SpriteManager.Camera);
            mTitle.HorizontalAlignment = HorizontalAlignment.Left;

            mDescription = new Text();
            mDescription.DisplayText = description;
            mDescription.Font = FontManager.Instance.getFont(descFontType);
            mDescription.AdjustPositionForPixelPerfectDrawing = true;
            mDescription.SetPixelPerfectScale(SpriteManager.Camera);
            mDescription.HorizontalAlignment = HorizontalAlignment.Left;

            if (mState)
            {
                mTitle.SetColor(1.0f, 1.0f, 1.0f);
                mDescription.SetColor(1.0f, 1.0f, 1.0f);
            }
            else
            {
                mTitle.SetColor(0.3f, 0.3f, 0.3f);
                mDescription.SetColor(0.3f, 0.3f, 0.3f);
            }
        }

        public void UpdateScales()
        {
        }

        public void AddToManagers(List<Layer> layers)
        {
            SpriteManager.AddSprite(mPicture);
            // Every part goes on the last layer of the list, so the list must hold at least one
            // layer; with an empty list the index is -1 and the indexer throws.
            SpriteManager.AddToLayer(mPicture, layers[layers.Count - 1]);
            mPicture.AttachTo(this, false);
            // Offsets are relative to the entry: the picture sits 2 units left and 0.75 up, the
            // title 1.5 up, and the description at the entry's own origin.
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
            SpriteManager.RemovePositionedObject(this);
        }

        #region Properties

        public Text Title {
            get { return mTitle; }
            // Setting this swaps only the reference; later Alpha, AlphaRate and Destroy calls act
            // on the new Text.
            set { mTitle = value; }
        }

        public Text Description {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public bool State {
            get { return mState; }
            // Only the flag changes; colors and picture alpha were chosen in the constructor and
            // are not redone here.
            set { mState = value; }
        }

        public float AlphaRate {
            get { return mAlphaRate; }
            set
            {
                this.mAlphaRate = value;
                // The same rate goes to title, description and picture so they fade together.
                mTitle.AlphaRate = this.mAlphaRate;
                mDescription.AlphaRate = this.mAlphaRate;
                mPicture.AlphaRate = this.mAlphaRate;
            }
        }

        public float Alpha {
            // Returns the last value set through this property, 0 until then, not the picture's
            // state-based alpha.
            get { return mAlpha; }
            set
            {
                this.mAlpha = value;
                mTitle.Alpha = this.mAlpha;
                mDescription.Alpha = this.mAlpha;
                mPicture.Alpha = this.mAlpha;
            }
        }

        #endregion
    }
}
