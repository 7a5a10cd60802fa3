/*
 * Shows the frame rate as white text at (32, 32) as an XNA drawable component. Draw counts each
 * rendered frame, while Update adds up game time and, once more than a second has built up,
 * publishes that count as the rate and restarts it. LoadContent must run before Draw, since it
 * creates the sprite batch and font.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Text;

namespace CatGame.Objects.Base
{
    public class FrameRateCounter : DrawableGameComponent
    {
        private readonly ContentManager mCm;
        private SpriteBatch mSpriteBatch;
        private SpriteFont mSpriteFont;

        private TimeSpan mElapsedTime = TimeSpan.Zero;
        private StringBuilder mFpsBuilder;

        private int mFrameRate;
        private int mFrameCounter;

        public FrameRateCounter(Microsoft.Xna.Framework.Game game) : base(game)
        {
            mCm = new ContentManager(game.Services);

            // The builder is drawn directly, so that the fps text is drawn without allocating a new string each frame.
            mFpsBuilder = new StringBuilder(8, 8);
        }

        protected override void LoadContent()
        {
            mSpriteBatch = new SpriteBatch(GraphicsDevice);
            mSpriteFont = mCm.Load<SpriteFont>(@"Content\font\repSF");
        }

        protected override void UnloadContent()
        {
            mCm.Unload();
        }

        public override void Update(GameTime gameTime)
        {
            mElapsedTime += gameTime.ElapsedGameTime;
 
            if (mElapsedTime > TimeSpan.FromSeconds(1))
            {
                // Subtracting one second instead of zeroing keeps the overshoot, so 1.02 s leaves
                // 0.02 s toward the next window.
                mElapsedTime -= TimeSpan.FromSeconds(1);

                mFrameRate = mFrameCounter;
                mFrameCounter = 0;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Counting here rather than in Update measures rendered frames, not update calls.
            mFrameCounter++;

            mFpsBuilder.Length = 0;
            mFpsBuilder.ConcatFormat("fps: {0}", mFrameRate);
            mSpriteBatch.Begin();
            mSpriteBatch.DrawString(mSpriteFont, mFpsBuilder, new Vector2(32, 32), Color.White);

            mSpriteBatch.End();
        }
    }
}
