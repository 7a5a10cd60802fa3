using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using System.Linq;

namespace CatGame.Screens.Windows
{
    /// <summary>
    /// Animated highlight box moved between menu options. Every per-option array is indexed by
    /// option number.
    /// </summary>
    public class MenuSelector : PositionedObject
    {
        private readonly Sprite mSelectBoxSprite;

        private float mDefaultScaleX = 0.0f;
        private float mDefaultScaleY = 0.0f;

        // Offset from the top left corner of the menu box to "land in"
        private readonly float[] mXOffset = new float[0];

        private readonly float[] mYOffset = new float[0];

        // Array of the scaling difference for each option on each menu
        private float[] mXScale = new float[0];

        private float[] mYScale = new float[0];

        private readonly float[] mBaseXScale = new float[0];

        private readonly float[] mBaseYScale = new float[0];

        /// <summary>
        /// MenuSelector constructor
        /// </summary>
        /// <param name="xOffsets">array of x offsets</param>
        /// <param name="yOffsets">array of y offsets</param>
        /// <param name="xScales">array of x scales</param>
        /// <param name="yScales">array of y scales</param>
        /// <param name="animate">sprites animation activity</param>
        public MenuSelector(float[] xOffsets, float[] yOffsets,
            float[] xScales, float[] yScales, bool animate)
        {
            mSelectBoxSprite = new Sprite();

            AnimationChain selectAniChain = new AnimationChain();

            float texTopCoord = 0.0f;
            // There are 16 frames, each a horizontal strip 0.0625 of the texture tall, taken top
            // to bottom. Frame 3 spans 0.1875 to 0.25. At 0.075 s per frame, one cycle lasts 1.2
            // s.
            for (int i = 0; i < 16; i++)
            {
                selectAniChain.Add(new AnimationFrame("Content\\sprite\\menuSelectBoxAni", 0.075f,
                    FlatRedBallServices.GlobalContentManager));
                selectAniChain[i].TopCoordinate = texTopCoord;
                selectAniChain[i].BottomCoordinate = texTopCoord + 0.0625f;
                selectAniChain[i].LeftCoordinate = 0.0f;
                selectAniChain[i].RightCoordinate = 1.0f;
                texTopCoord += 0.0625f;
            }

            mSelectBoxSprite.SetAnimationChain(selectAniChain);
            mSelectBoxSprite.Animate = animate;
            mSelectBoxSprite.ColorOperation = ColorOperation.Add;

            // Load the offset and scale parameters
            mXOffset = xOffsets;
            mYOffset = yOffsets;

            // Copy the scale parameters for recalculating the scales later, when resizing
            mBaseXScale = new float[xScales.Length];
            mBaseYScale = new float[yScales.Length];
            System.Array.Copy(xScales, mBaseXScale, xScales.Length);
            System.Array.Copy(yScales, mBaseYScale, yScales.Length);
            // These keep references to the caller's arrays, so the scale additions below also
            // change them.
            mXScale = xScales;
            mYScale = yScales;
        }

        #region Getter and Setter

        // Getter for the amount of x offset
        public float getXOffset(int i)
        {
            return (mXOffset[i]);
        }

        // Getter for the amount of y offset
        public float getYOffset(int i)
        {
            return (mYOffset[i]);
        }

        // Getter for the amount of x scale
        public float getXScale(int i)
        {
            return (mXScale[i]);
        }

        // Getter for the amount of y scale
        public float getYScale(int i)
        {
            return (mYScale[i]);
        }

        #endregion

        #region Scaling

        public void UpdateScales(Camera camera)
        {
            // Half the frame size in world units. The width uses the whole texture; the height
            // uses one sixteenth, since a frame is one strip. For example, 256 px wide at 64 px
            // per unit gives 0.5*256/64 = 2.
            mDefaultScaleX = 0.5f *
                mSelectBoxSprite.AnimationChains[0][0].Texture.Width /
                camera.PixelsPerUnitAt(mSelectBoxSprite.Z);
            mDefaultScaleY = 0.5f *
                mSelectBoxSprite.AnimationChains[0][0].Texture.Height * 0.0625f /
                camera.PixelsPerUnitAt(mSelectBoxSprite.Z);

            // Restores the base values first, so repeated resizes do not keep adding the default
            // scale.
            System.Array.Copy(mBaseXScale, mXScale, mBaseXScale.Length);
            System.Array.Copy(mBaseYScale, mYScale, mBaseYScale.Length);
            for (int i = 0; i < mXScale.Count(); i++)
            {
                mXScale[i] += mDefaultScaleX;
            }

            for (int j = 0; j < mYScale.Count(); j++)
            {
                mYScale[j] += mDefaultScaleY;
            }
        }

        #endregion

        // Update the selectbox position and scale while moving between menu options
        public void Update(int i)
        {
            base.RelativeX = mXOffset[i];
            base.RelativeY = mYOffset[i];
            // A non-positive entry falls back to the default scale. The index must be valid for
            // all four arrays.
            mSelectBoxSprite.ScaleX = mXScale[i] > 0.0f ? mXScale[i] : mDefaultScaleX;
            mSelectBoxSprite.ScaleY = mYScale[i] > 0.0f ? mYScale[i] : mDefaultScaleY;
        }

        public void AddToManagers(List<Layer> layers, int baseLayer)
        {
            // Computed from the global camera. The first frame's texture must already be loaded.
            mDefaultScaleX = 0.5f *
                mSelectBoxSprite.AnimationChains[0][0].Texture.Width /
                SpriteManager.Camera.PixelsPerUnitAt(mSelectBoxSprite.Z);
            mDefaultScaleY = 0.5f *
                mSelectBoxSprite.AnimationChains[0][0].Texture.Height * 0.0625f /
                SpriteManager.Camera.PixelsPerUnitAt(mSelectBoxSprite.Z);

            for (int i = 0; i < mXScale.Count(); i++)
            {
                mXScale[i] += mDefaultScaleX;
            }

            for (int j = 0; j < mYScale.Count(); j++)
            {
                mYScale[j] += mDefaultScaleY;
            }

            SpriteManager.AddPositionedObject(this);
            SpriteManager.AddSprite(mSelectBoxSprite);
            // baseLayer must be a valid index into layers.
            SpriteManager.AddToLayer(mSelectBoxSprite, layers[baseLayer]);
            // Attaching with changeRelative true keeps the sprite's current world position as its
            // relative offset.
            mSelectBoxSprite.AttachTo(this, true);
        }

        public void Destroy()
        {
            SpriteManager.RemoveSprite(mSelectBoxSprite);
            SpriteManager.RemovePositionedObject(this);
        }
    }
}
