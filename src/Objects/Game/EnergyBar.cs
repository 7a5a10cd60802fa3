/*
 * Draws a horizontal meter. An empty-bar sprite spans the full width, and a tinted full-bar
 * sprite's width and right texture coordinate follow Current/Max, so it grows from the shared left
 * edge. Optional "current/max" and percent texts go with it. All pieces are attached to this
 * object. The constructor sizes everything, and AddToManagers (plain or layered) registers the
 * pieces and fills the texts. Update and SetValue change and clamp the value, then redo the full
 * bar and both texts. UpdateScales redoes the sizes for a given camera, and Destroy removes
 * everything. Sizes are in pixels, turned into world units through the camera's pixels-per-unit at
 * each sprite's Z.
 */
using System.Collections.Generic;
using System.Text;
using FlatRedBall;
using FlatRedBall.Graphics;
using CatGame.Objects.Base;
using CatGame.Objects.Font;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Input;
using FlatRedBall.Instructions;

namespace CatGame.Objects.Game
{   
	public class EnergyBar : PositionedObject
	{       
        readonly Sprite mFullBar;
        readonly Sprite mEmptyBar;
        bool mVisible;

        /// <summary>
        /// Pixel size of the whole bar; it is halved to get sprite scales.
        /// </summary>
        readonly int mWidth;
        readonly int mHeight;

        /// <summary>
        /// Divisor in every fill and percent calculation. With a Max of 0 the float divisions give
        /// non-finite values.
        /// </summary>
        int mMax;
        int mCurrent;

        /// <summary>
        /// Half the full bar width in world units at the empty bar's Z. Update and SetValue use it
        /// as the left-edge offset, and it places the percent text.
        /// </summary>
        float mFullScale;

        bool mShowCurrentPoints;
        readonly Text mCurrentPoints;
        /// <summary>
        /// Capacity and maximum are both 16, so a "current/max" text longer than 16 characters
        /// throws instead of growing.
        /// </summary>
        readonly StringBuilder mCurrentPointBuilder = new StringBuilder(16, 16);
        bool mShowPercentage;
        readonly Text mPercentage;
        /// <summary>
        /// Capacity and maximum of 8; "100 %" needs 5.
        /// </summary>
        readonly StringBuilder mCurrentPercentageBuilder = new StringBuilder(8, 8);

        /// <summary>
        /// cm is the name of the content manager both textures load through. Texts start hidden
        /// unless both visible and their own show flag are true.
        /// </summary>
        public EnergyBar(string barEmpty, string barFull, int width, int height, int maxValue, int currentValue, Vector3 color, bool visible, bool showPoints, bool showPercentage, string cm)
        {
            mWidth = width;
            mHeight = height;
            mMax = maxValue;
            mCurrent = currentValue;
            mVisible = visible;
            mShowCurrentPoints = showPoints;
            mShowPercentage = showPercentage;
            
            mFullBar = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(barFull, cm), Visible = visible };        
            mFullBar.AttachTo(this, true);       
            // Worked example: width 200, max 100, current 50 and 1 pixel per unit give ScaleX =
            // 0.5 * 50 * 2 = 50 units, a 100-unit-wide full bar.
            mFullBar.ScaleX = 0.5f * (mCurrent * ((float)mWidth / (float)mMax)) / SpriteManager.Camera.PixelsPerUnitAt(mFullBar.Z);
            mFullBar.ScaleY = 0.5f * mHeight / SpriteManager.Camera.PixelsPerUnitAt(mFullBar.Z);
            // Continuing the example: RelativeX = 50 - 100 = -50, so the full bar spans -100 to 0,
            // and its left edge meets the empty bar's left edge at -100.
            mFullBar.RelativeX = mFullBar.ScaleX - (0.5f * mWidth / SpriteManager.Camera.PixelsPerUnitAt(mFullBar.Z));
            mFullBar.LeftTextureCoordinate = 0;
            // Crops the texture to the filled fraction, so a half-full bar shows the left half of
            // the image instead of squashing the whole image.
            mFullBar.RightTextureCoordinate = ((float)mCurrent / (float)mMax);
            // The color vector's X, Y and Z become red, green and blue.
            mFullBar.Red = color.X;
            mFullBar.Green = color.Y;
            mFullBar.Blue = color.Z;
            mFullBar.ColorOperation = (ColorOperation)9;
                        
            mEmptyBar = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(barEmpty, cm), Visible = visible };         
            mEmptyBar.AttachTo(this, true);
            // For the example width of 200 at 1 pixel per unit this is 100, the empty bar's
            // half-width.
            mFullScale = 0.5f * mWidth / SpriteManager.Camera.PixelsPerUnitAt(mEmptyBar.Z);
            mEmptyBar.ScaleX = mFullScale;
            mEmptyBar.ScaleY = 0.5f * mHeight / SpriteManager.Camera.PixelsPerUnitAt(mEmptyBar.Z);

            mCurrentPoints = new Text();
            mCurrentPoints.AttachTo(this, true);
            mCurrentPoints.AdjustPositionForPixelPerfectDrawing = true;
            mCurrentPoints.SetPixelPerfectScale(SpriteManager.Camera);
            mCurrentPoints.Visible = visible && showPoints;
            mCurrentPoints.HorizontalAlignment = HorizontalAlignment.Center;
            mCurrentPoints.Font = FontManager.Instance.getFont(FontType.Bglt);

            mPercentage = new Text();
            mPercentage.AttachTo(this, true);
            mPercentage.AdjustPositionForPixelPerfectDrawing = true;
            mPercentage.SetPixelPerfectScale(SpriteManager.Camera);
            // Places the percent text half a unit past the empty bar's right edge.
            mPercentage.RelativeX += mFullScale + 0.5f;
            mPercentage.Visible = visible && showPercentage;
            mPercentage.Font = FontManager.Instance.getFont(FontType.Bglt);
        }

        /// <summary>
        /// Registers the object, both sprites and both texts with the default managers, and writes
        /// the first texts.
        /// </summary>
        public void AddToManagers()
        {
            SpriteManager.AddPositionedObject(this);

            SpriteManager.AddSprite(mFullBar);
            mFullBar.AttachTo(this, true);

            SpriteManager.AddSprite(mEmptyBar);
            mEmptyBar.AttachTo(this, true);

            mCurrentPointBuilder.Length = 0;
            // For 50 of 100 this gives "50/100".
            mCurrentPointBuilder.Concat(mCurrent).Append("/").Concat(mMax);
            // The Text shows the builder's text, so DisplayText is set again wherever the builder
            // is refilled.
            mCurrentPoints.DisplayText = mCurrentPointBuilder.ToString();

            mCurrentPercentageBuilder.Length = 0;
            // The int cast truncates, so 2 of 3 shows "66 %", not 67.
            mCurrentPercentageBuilder.Concat((int)(((float)mCurrent / (float)mMax) * 100)).Append(" %");
            mPercentage.DisplayText = mCurrentPercentageBuilder.ToString();

            FlatRedBall.Graphics.TextManager.AddText(mCurrentPoints);
            mCurrentPoints.AttachTo(this, true);
            FlatRedBall.Graphics.TextManager.AddText(mPercentage);
            mPercentage.AttachTo(this, true);
            mPercentage.RelativeX += mFullScale + 0.5f;
        }

        /// <summary>
        /// Recomputes every sprite size and offset with the given camera, for example after its
        /// pixels-per-unit changes. The texts are only rescaled, not refilled.
        /// </summary>
        public void UpdateScales(Camera camera)
        {
            mFullBar.ScaleX = 0.5f * (mCurrent * ((float)mWidth / (float)mMax)) / camera.PixelsPerUnitAt(mFullBar.Z);
            mFullBar.ScaleY = 0.5f * mHeight / camera.PixelsPerUnitAt(mFullBar.Z);
            mFullBar.RelativeX = mFullBar.ScaleX - (0.5f * mWidth / camera.PixelsPerUnitAt(mFullBar.Z));
            mFullBar.LeftTextureCoordinate = 0;
            mFullBar.RightTextureCoordinate = ((float)mCurrent / (float)mMax);
            mFullScale = 0.5f * mWidth / camera.PixelsPerUnitAt(mEmptyBar.Z);
            mEmptyBar.ScaleX = mFullScale;
            mEmptyBar.ScaleY = 0.5f * mHeight / camera.PixelsPerUnitAt(mEmptyBar.Z);
            mCurrentPoints.SetPixelPerfectScale(camera);
            mPercentage.SetPixelPerfectScale(camera);
        }

        /// <summary>
        /// Same as the parameterless AddToManagers, but puts every sprite and text on
        /// layers[baseLayer], which must be a valid index.
        /// </summary>
        public void AddToManagers(List<Layer> layers, int baseLayer)
        {
            SpriteManager.AddPositionedObject(this);

            SpriteManager.AddSprite(mFullBar);
            SpriteManager.AddToLayer(mFullBar, layers[baseLayer]);
            mFullBar.AttachTo(this, true);

            SpriteManager.AddSprite(mEmptyBar);
            SpriteManager.AddToLayer(mEmptyBar, layers[baseLayer]);
            mEmptyBar.AttachTo(this, true);

            mCurrentPointBuilder.Length = 0;
            mCurrentPointBuilder.Concat(mCurrent).Append("/").Concat(mMax);
            mCurrentPoints.DisplayText = mCurrentPointBuilder.ToString();
            
            mCurrentPercentageBuilder.Length = 0;
            mCurrentPercentageBuilder.Concat((int)(((float)mCurrent / (float)mMax) * 100)).Append(" %");
            mPercentage.DisplayText = mCurrentPercentageBuilder.ToString();
            
            FlatRedBall.Graphics.TextManager.AddText(mCurrentPoints, layers[baseLayer]);
            mCurrentPoints.AttachTo(this, true);
            FlatRedBall.Graphics.TextManager.AddText(mPercentage, layers[baseLayer]);
            mPercentage.AttachTo(this, true);
            mPercentage.RelativeX += mFullScale + 0.5f;
        }

        /// <summary>
        /// Adds delta, clamps to 0..Max and returns the clamped value; the texts are refilled from
        /// the builders.
        /// </summary>
        public int Update(int delta)
        {
            mCurrent += delta;
            mCurrent = (int)MathHelper.Clamp(mCurrent, 0f, mMax);
            mFullBar.ScaleX = 0.5f * ((float)mCurrent * ((float)mWidth / (float)mMax)) / SpriteManager.Camera.PixelsPerUnitAt(mFullBar.Z);
            // Uses the stored half-width rather than recomputing it. This matches the
            // constructor's offset when both sprites share a pixels-per-unit.
            mFullBar.RelativeX = mFullBar.ScaleX - mFullScale;
            mFullBar.LeftTextureCoordinate = 0;
            mFullBar.RightTextureCoordinate = ((float)mCurrent / (float)mMax);
            mCurrentPointBuilder.Length = 0;
            mCurrentPointBuilder.Concat(mCurrent).Append("/").Concat(mMax);
            mCurrentPercentageBuilder.Length = 0;
            mCurrentPercentageBuilder.Concat((int)(((float)mCurrent / (float)mMax) * 100)).Append(" %");
            mCurrentPoints.DisplayText = mCurrentPointBuilder.ToString();
            mPercentage.DisplayText = mCurrentPercentageBuilder.ToString();
            mCurrentPoints.SetPixelPerfectScale(SpriteManager.Camera);
            mPercentage.SetPixelPerfectScale(SpriteManager.Camera);
            return mCurrent;
        }

        /// <summary>
        /// Same as Update but sets an absolute value; for example, -5 becomes 0 and is returned.
        /// </summary>
        public int SetValue(int i)
        {
            mCurrent = i;
            mCurrent = (int)MathHelper.Clamp(mCurrent, 0f, mMax);
            mFullBar.ScaleX = 0.5f * ((float)mCurrent * ((float)mWidth / (float)mMax)) / SpriteManager.Camera.PixelsPerUnitAt(mFullBar.Z);
            mFullBar.RelativeX = mFullBar.ScaleX - mFullScale;
            mFullBar.LeftTextureCoordinate = 0;
            mFullBar.RightTextureCoordinate = ((float)mCurrent / (float)mMax);
            mCurrentPointBuilder.Length = 0;
            mCurrentPointBuilder.Concat(mCurrent).Append("/").Concat(mMax);
            mCurrentPercentageBuilder.Length = 0;
            mCurrentPercentageBuilder.Concat((int)(((float)mCurrent / (float)mMax) * 100)).Append(" %");
            mCurrentPoints.DisplayText = mCurrentPointBuilder.ToString();
            mPercentage.DisplayText = mCurrentPercentageBuilder.ToString();
            mCurrentPoints.SetPixelPerfectScale(SpriteManager.Camera);
            mPercentage.SetPixelPerfectScale(SpriteManager.Camera);
            return mCurrent;
        }

        /// <summary>
        /// Takes the object, both sprites and both texts out of their managers.
        /// </summary>
        public void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mEmptyBar);
            SpriteManager.RemoveSprite(mFullBar);
            FlatRedBall.Graphics.TextManager.RemoveText(mCurrentPoints);
            FlatRedBall.Graphics.TextManager.RemoveText(mPercentage);
        }

        /// <summary>
        /// The setter only stores the value. The bar and texts stay as they are until Update,
        /// SetValue or UpdateScales.
        /// </summary>
        public int Max
        {
            get { return mMax; }
            set { mMax = value; }
        }

        /// <summary>
        /// Not clamped, and does not redraw. Update and SetValue clamp it.
        /// </summary>
        public int Current
        {
            get { return mCurrent; }
            set { mCurrent = value; }
        }

        public bool Visible
        {
            get { return mVisible; }
            // Sets all four drawables and the flag together, without consulting ShowCurrentPoints
            // or ShowPercentage.
            set { mCurrentPoints.Visible = mPercentage.Visible = mEmptyBar.Visible = mFullBar.Visible = mVisible = value; }
        }

        public bool ShowCurrentPoints
        {
            get { return mShowCurrentPoints; }
            set { mShowCurrentPoints = value; mCurrentPoints.Visible = value; }
        }

        public bool ShowPercentage
        {
            get { return mShowPercentage; }
            set { mShowPercentage = value; mPercentage.Visible = value; }
        }
    }
}
