/*
 * Shows a logo sprite that waits one second, fades in, stays opaque for two seconds and fades out,
 * then ends the screen and hands control to the screen named by NextScreen. Initialize builds the
 * sprite and layers, the first Activity call arms the delay, and later calls step a small state
 * machine in FadingActivity. Any gamepad button push ends the screen early from any state. Destroy
 * removes the sprite and every layer the screen added.
 */
using System.Linq;
using CatGame.Screens.Base;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using Microsoft.Xna.Framework.Graphics;

namespace CatGame.Screens
{
    internal class SplashScreen : Screen
    {
        private enum SplashScreenState
        {
            None,
            FadingIn,
            ShowingOpaque,
            FadingOut
        }

        /// <summary>
        /// Static, so it holds its value across screen instances; it is copied into the base
        /// NextScreen whenever the splash ends.
        /// </summary>
        public static string NextScreen = "MainMenuScreen";

        /// <summary>
        /// Seconds the logo stays fully opaque before the fade-out starts.
        /// </summary>
        private const double mTimeToShowOpaque = 2;
        private SplashScreenState mState;
					
        private Sprite mSpriteToFade;
		
        /// <summary>
        /// Absolute game time at which the fade-in may begin; set on the first Activity call to one
        /// second after it.
        /// </summary>
        private double mFadeInDelay;
        private bool mFadeInDelayComplete;

        /// <summary>
        /// Stays -1 until the sprite reaches full opacity.
        /// </summary>
        private double mTimeOpaqueShowingStarted = -1;

        public SplashScreen() : base("SplashScreen") {}

	    public override void Initialize()
		{
            ////////////////////Hardcoded stuff//////////////////

            for (int i = 0; i < 4; i++)
                Layers.Add(SpriteManager.AddLayer());

            mSpriteToFade = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\anh_logo_nobg", ContentManagerName) };
            // Half-size in world units for a pixel-true size, then quartered; a 400-pixel-wide
            // texture at 1 pixel per unit gives ScaleX 50, so the logo is 100 units wide.
            mSpriteToFade.ScaleX = (0.5f * mSpriteToFade.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mSpriteToFade.Z))*0.25f;
            mSpriteToFade.ScaleY = (0.5f * mSpriteToFade.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mSpriteToFade.Z))*0.25f;
	           
            // Hidden and transparent so nothing shows during the one-second delay.
            mSpriteToFade.Alpha = 0;
            mSpriteToFade.Visible = false;
            SpriteManager.AddSprite(mSpriteToFade);
            SpriteManager.AddToLayer(mSpriteToFade, Layers[0]);


            ///////////////End Hardcoded stuff/////////////////////

            
            base.Initialize();
        }

        public override void Activity(bool firstTimeCalled)
        {
            base.Activity(firstTimeCalled);
            // The first call only records timing and state; fading runs from the next frame on.
            if (firstTimeCalled)
            {
                mFadeInDelay = TimeManager.CurrentTime + 1;
                mState = SplashScreenState.FadingIn;
            }
            else
                FadingActivity();
                
        }

        private void FadingActivity()
        {
            switch (mState)
            {
                case SplashScreenState.FadingIn:
                    if (!mFadeInDelayComplete && TimeManager.CurrentTime >= mFadeInDelay)
                    {
                        mFadeInDelayComplete = true;
                        mSpriteToFade.Visible = true;
                        // At 0.6 per second, alpha rises from 0 to past 0.99 in about 1.65
                        // seconds.
                        mSpriteToFade.AlphaRate = 0.6f;
                        mSpriteToFade.ZVelocity = 2;
                    }

                    // Clamps to exactly 1 and stops the rate so alpha never goes past opaque.
                    if (mSpriteToFade.Alpha > 0.99f)
                    {
                        mSpriteToFade.Alpha = 1;
                        mSpriteToFade.AlphaRate = 0;
                        mTimeOpaqueShowingStarted = TimeManager.CurrentTime;
                        mState = SplashScreenState.ShowingOpaque;
                    }
                    else if (AnyInputPushed())
                    {
                        IsActivityFinished = true;
                        base.NextScreen = NextScreen;
                    }
                    break;

                case SplashScreenState.ShowingOpaque:
                    if (TimeManager.SecondsSince(mTimeOpaqueShowingStarted) > mTimeToShowOpaque)
                    {
                        // At -1 per second, the fade from 1 to 0 takes about one second.
                        mSpriteToFade.AlphaRate = -1;
                        mState = SplashScreenState.FadingOut;
                    }
                    else if (AnyInputPushed())
                    {
                        IsActivityFinished = true;
                        base.NextScreen = NextScreen;
                    }
                    break;

                case SplashScreenState.FadingOut:
                    if (mSpriteToFade.Alpha <= 0.0f || AnyInputPushed())
                    {
                        IsActivityFinished = true;
                        base.NextScreen = NextScreen;
                    }
                    break;
            }

        }

        public override void Destroy()
        {
           
            SpriteManager.RemoveSprite(mSpriteToFade);

            // Removes all four layers created in Initialize.
            foreach (var l in Layers)
                SpriteManager.RemoveLayer(l);

            base.Destroy();
        }
        private static bool AnyInputPushed()
        {
            // Only gamepad buttons count; keyboard and mouse cannot skip the splash.
            return InputManager.Xbox360GamePads.Any(gamePad => gamePad.AnyButtonPushed());
        }

    }
}
