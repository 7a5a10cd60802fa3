// Stand-in for FlatRedBall's Sprite and Scene (FlatRedBall engine, not served): a sprite keeps its
// texture, scale, colour and alpha and plays its animation chain; nothing is drawn.
using System.Collections.Generic;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.ManagedSpriteGroups;
using Microsoft.Xna.Framework.Graphics;

namespace FlatRedBall
{
    public class Sprite : PositionedObject
    {
        private float mAlpha = 1;
        private readonly List<AnimationChain> mAnimationChains = new List<AnimationChain>();
        private int mCurrentChainIndex = -1;
        private int mCurrentFrameIndex;
        private double mTimeIntoFrame;

        public Texture2D Texture;
        public float ScaleX = 1;
        public float ScaleY = 1;
        public float ScaleXVelocity;
        public float ScaleYVelocity;
        public float AlphaRate;
        public float Red;
        public float Green;
        public float Blue;
        public ColorOperation ColorOperation = ColorOperation.Texture;
        public bool Visible = true;
        public bool Animate;
        /// <summary>
        /// Only left and right texture coordinates exist here; FlatRedBall's sprite also has top
        /// and bottom ones.
        /// </summary>
        public float LeftTextureCoordinate = 0;
        public float RightTextureCoordinate = 1;

        /// <summary>
        /// True only on the frame in which the current animation chain wrapped back to its start.
        /// </summary>
        public bool JustCycled { get; private set; }

        public float Alpha
        {
            get { return mAlpha; }
            set { mAlpha = value < 0 ? 0 : (value > 1 ? 1 : value); }
        }

        public List<AnimationChain> AnimationChains { get { return mAnimationChains; } }

        public void SetAnimationChain(AnimationChain chain)
        {
            int index = mAnimationChains.IndexOf(chain);
            if (index < 0)
            {
                mAnimationChains.Add(chain);
                index = mAnimationChains.Count - 1;
            }
            mCurrentChainIndex = index;
            mCurrentFrameIndex = 0;
            mTimeIntoFrame = 0;
            Animate = true;
            if (chain.Count > 0)
                Texture = chain[0].Texture;
        }

        public override void TimedActivity(float secondDifference)
        {
            base.TimedActivity(secondDifference);
            Alpha += AlphaRate * secondDifference;
            ScaleX += ScaleXVelocity * secondDifference;
            ScaleY += ScaleYVelocity * secondDifference;
            Animation(secondDifference);
        }

        private void Animation(float secondDifference)
        {
            JustCycled = false;
            if (!Animate || mCurrentChainIndex < 0 || mAnimationChains[mCurrentChainIndex].Count == 0)
                return;
            AnimationChain chain = mAnimationChains[mCurrentChainIndex];

            mTimeIntoFrame += secondDifference;
            while (mTimeIntoFrame >= chain[mCurrentFrameIndex].FrameLength && chain[mCurrentFrameIndex].FrameLength > 0)
            {
                mTimeIntoFrame -= chain[mCurrentFrameIndex].FrameLength;
                mCurrentFrameIndex++;
                if (mCurrentFrameIndex >= chain.Count)
                {
                    mCurrentFrameIndex = 0;
                    JustCycled = true;
                }
            }
            // Only the frame's texture is taken, while FlatRedBall also applies each frame's
            // texture coordinates and flips.
            Texture = chain[mCurrentFrameIndex].Texture;
        }
    }

    public class Scene
    {
        private readonly List<Sprite> mSprites = new List<Sprite>();
        private readonly List<SpriteGrid> mSpriteGrids = new List<SpriteGrid>();

        public List<Sprite> Sprites { get { return mSprites; } }
        public List<SpriteGrid> SpriteGrids { get { return mSpriteGrids; } }
    }
}
