/*
 * Splash screen that fades a logo in, holds it, and fades it out. It then shows a loading box with
 * an animated cat in a top hat while the next screen loads in the background. Each frame, Activity
 * reads the loading state under a lock. Before loading it drives the fades in FadingActivity,
 * during loading it sleeps, and once done it moves on. Any gamepad button skips to the loading
 * animation, and the load starts only after that animation is fully opaque, using NextScreen.
 */
#region Using Statements
using System.Linq;
using System.Threading;
using CatGame.Objects.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FlatRedBall;
using FlatRedBall.Audio;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Math.Geometry;
using CatGame.Config;
using CatGame.Screens.Base;
using CatGame.Sounds;
#endregion

namespace CatGame.Screens
{
    class FrbSplashScreen : Screen
    {
        #region Fields

        /// <summary>
        /// Tracks the visual sequence separately from AsyncLoadingState. It stays None until the
        /// first Activity, then runs FadingIn, ShowingOpaque, FadingOut and LoadingAnimation in
        /// order. Input can jump straight to LoadingAnimation.
        /// </summary>
        private enum SplashScreenState
        {
            None,
            FadingIn,
            ShowingOpaque,
            FadingOut,
            LoadingAnimation

        }

        private const double mTimeToShowOpaque = 2;
        private SplashScreenState mState = SplashScreenState.None;
        private Sprite mSpriteToFade;
        private Sprite mBlackBgOverlay;
        private Sprite mLoadingBoxSprite;
        private Sprite mCatSprite;
        private Sprite mTopHat;
        /// <summary>
        /// Set when the logo reaches full opacity, before ShowingOpaque reads it.
        /// </summary>
        private double mTimeOpaqueShowingStarted = -1;
        /// <summary>
        /// Absolute time, 0.5 s after the first Activity call, at which the logo becomes visible
        /// and starts fading in.
        /// </summary>
        private double mFadeInDelay;
        private bool mFadeInDelayComplete;

        public static string NextScreen;

        /// <summary>
        /// Copy of the base class's AsyncLoadingState, taken under mLocker so the switch in
        /// Activity works on one consistent value.
        /// </summary>
        AsyncLoadingState mLoadState;

        #endregion

        #region Initialize Methods

        public FrbSplashScreen() : base("FrbSplashScreen")
        {
            
        }
        public override void Initialize()
        {
            #region Create the Layers
            //Create four layers in the splash screen
            for (int i = 0; i < 4; i++)
            {
                // Layer 0 holds the logo. With four layers, the Count - 2 and Count - 1 used below
                // are indexes 2 and 3.
                Layers.Add(SpriteManager.AddLayer());
            }
            #endregion

            //Create the sprite to fade
            #region FRB Sprite
            string filePath = "Content\\sprite\\frblogo512";
            mSpriteToFade = new Sprite()
                                {Texture = FlatRedBallServices.Load<Texture2D>(filePath, ContentManagerName)};

            //Size the sprite based on the Resolution
            mSpriteToFade.ScaleX = 0.5f * mSpriteToFade.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mSpriteToFade.Z);
            mSpriteToFade.ScaleY = 0.5f*mSpriteToFade.Texture.Height/ SpriteManager.Camera.PixelsPerUnitAt(mSpriteToFade.Z);
            
            //Set the sprite's added properties so it fades
            mSpriteToFade.Alpha = 0;
            // Hidden and transparent until the fade-in delay passes in FadingActivity.
            mSpriteToFade.Visible = false;
            mSpriteToFade.Z = -1;

            //Add the sprite to managers and layers
            SpriteManager.AddSprite(mSpriteToFade);
            SpriteManager.AddToLayer(mSpriteToFade, Layers[0]);
            #endregion

            //Create the black bg overlay
            #region Black Background Overlay Sprite
            filePath = "Content\\sprite\\bgOverlayTransBlack";
            // Full-screen dimming sprite. It is scaled from the configured ResX and ResY rather
            // than its texture size, so it covers the whole view. It starts hidden.
            mBlackBgOverlay = new Sprite()
            {
                Texture = FlatRedBallServices.Load<Texture2D>(filePath, ContentManagerName)
            };

            //Size the sprite based on the resolution
            #region Scale X
            mBlackBgOverlay.ScaleX = 0.5f * ConfigManager.Instance.ResX / SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            #endregion

            #region Scale Y
            mBlackBgOverlay.ScaleY = 0.5f * ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            #endregion

            mBlackBgOverlay.Visible = false;

            #endregion

            //Create the loading animation's "textbox"
            #region Loading Box Sprite
            filePath = "Content\\sprite\\catLoadingBox";
            mLoadingBoxSprite = new Sprite()
                                    {Texture = FlatRedBallServices.Load<Texture2D>(filePath, ContentManagerName)};

            //Size the sprite based on the Resolution
            mLoadingBoxSprite.ScaleX = 0.5f * mLoadingBoxSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mLoadingBoxSprite.Z);
            mLoadingBoxSprite.ScaleY = 0.5f * mLoadingBoxSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mLoadingBoxSprite.Z);
            
            //Set the sprite's added properties so it's ready for the loading animation
            mLoadingBoxSprite.Visible = false;

            #endregion
            
            //Add them all to the SpriteManager (keep this order so all of their layers are all set)
            SpriteManager.AddSprite(mBlackBgOverlay);
            // The overlay goes on the second-to-last layer and the loading box on the last.
            SpriteManager.AddToLayer(mBlackBgOverlay, Layers[Layers.Count - 2]);
            SpriteManager.AddSprite(mLoadingBoxSprite);
            SpriteManager.AddToLayer(mLoadingBoxSprite, Layers[Layers.Count - 1]);

            #region Create the Cat
            mCatSprite = new Sprite();
            // Four 0.1 s frames cut from one sheet. Each takes the top quarter of the texture's
            // height and a quarter of its width, stepping left to right; frame 2, for example,
            // uses U 0.5 to 0.75.
            var catAnimChain = new AnimationChain();
            float leftCoord = 0;
            for (int i = 0; i < 4; i++)
            {
                catAnimChain.Add(new AnimationFrame("Content\\sprite\\cat", 0.1f, ContentManagerName));
                catAnimChain[i].TopCoordinate = 0;
                catAnimChain[i].BottomCoordinate = 0.25f;
                catAnimChain[i].LeftCoordinate = leftCoord;
                catAnimChain[i].RightCoordinate = leftCoord + 0.25f;
                leftCoord += 0.25f;
            }

            // Sized from a quarter of the sheet, since each frame shows only a quarter of the
            // texture in each direction.
            mCatSprite.ScaleX = 0.5f*(catAnimChain[0].Texture.Width * 0.25f)/
                                SpriteManager.Camera.PixelsPerUnitAt(mCatSprite.Z);

            mCatSprite.ScaleY = 0.5f * (catAnimChain[0].Texture.Height * 0.25f)/
                                SpriteManager.Camera.PixelsPerUnitAt(mCatSprite.Z);

            mCatSprite.SetAnimationChain(catAnimChain);
            mCatSprite.Animate = true;

            // Attached to the loading box, 2 units below it, so it moves with the box.
            mCatSprite.AttachTo(mLoadingBoxSprite, false);
            mCatSprite.RelativeY = -2;
            mCatSprite.Visible = false;

            SpriteManager.AddSprite(mCatSprite);
            SpriteManager.AddToLayer(mCatSprite, Layers[Layers.Count-1]); //Put in the last layer since may not always be the last sprite added to the SpriteManager




            #endregion

            #region Create the TopHat
            mTopHat = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\tophat", ContentManagerName) };
            mTopHat.ScaleX = 0.5f * mTopHat.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mTopHat.Z);
            mTopHat.ScaleY = 0.5f * mTopHat.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mTopHat.Z);
            SpriteManager.AddSprite(mTopHat);
            SpriteManager.AddToLayer(mTopHat, Layers[Layers.Count - 1]);
            // Attached to the cat and offset up and to the right of it, so it follows the cat and,
            // through it, the box.
            mTopHat.AttachTo(mCatSprite, false);
            mTopHat.RelativeX = 0.38f;
            mTopHat.RelativeY = 0.175f;
            mTopHat.Visible = false;
            #endregion
            
            base.Initialize();
        }
        #endregion

        #region Activity Methods
        /// <summary>
        /// Done leaves the screen, and NotStarted runs the fade sequence. Any other state means
        /// loading is under way, so the thread sleeps 75 ms. The first call only sets the fade-in
        /// delay and state; fading begins on the next call.
        /// </summary>
        public override void Activity(bool firstTimeCalled)
        {

            lock (mLocker)
            {
                mLoadState = AsyncLoadingState;
            }

            switch (mLoadState)
            {
                case AsyncLoadingState.Done: //Move to the next screen if done loading
                    MoveToScreen(string.Empty);
                    break;
                case AsyncLoadingState.NotStarted:
                    if (firstTimeCalled)
                    {
                        mFadeInDelay =  TimeManager.CurrentTime + 0.5;
                        mState = SplashScreenState.FadingIn;
                    }
                    else
                    {
                        FadingActivity();
                    }
                    break;

                default: //Still loading in the background
                    Thread.Sleep(75); //This gives the users computer a break
                    break;
            }

            base.Activity(firstTimeCalled);
        }

        #region Comments

        /// <summary>
        /// Runs only while AsyncLoadingState is NotStarted. After the 0.5 s delay the logo's alpha
        /// rises 0.6 per second, about 1.7 s to opaque. It holds for mTimeToShowOpaque seconds,
        /// then falls 1 per second for about 1 s.
        /// </summary>
        private void FadingActivity()
        {
            switch (mState)
            {
                case SplashScreenState.FadingIn:

                    #region Fade In Delay
                    // The input check below runs even before the delay ends, so a press can skip
                    // to the loading animation before the logo appears.
                    if (!mFadeInDelayComplete)
                    {
                        if (TimeManager.CurrentTime >= mFadeInDelay)
                        {
                            mFadeInDelayComplete = true;
                            mSpriteToFade.Visible = true;
                            mSpriteToFade.AlphaRate = 0.6f;
                            mSpriteToFade.ZVelocity = 2;
                        }
                    }
                    #endregion

                    if (mSpriteToFade.Alpha > 0.99f) //Check to see if it's fully opaque
                    {
                        // Clamped to exactly 1 with AlphaRate stopped, so the logo holds at full
                        // opacity during ShowingOpaque.
                        mSpriteToFade.Alpha = 1;
                        mSpriteToFade.AlphaRate = 0 ;
                        mTimeOpaqueShowingStarted = TimeManager.CurrentTime;
                        mState = SplashScreenState.ShowingOpaque;
                    }
                    else if (AnyInputPushed()) //The user is trying to skip this screen/going faster
                    {
                        ShowLoadingAnimation();
                    }
                    break;


                case SplashScreenState.ShowingOpaque:

                    if (TimeManager.SecondsSince(mTimeOpaqueShowingStarted )> mTimeToShowOpaque) //Check to see if if we've been showing it opaque for a wee while
                    {
                        mSpriteToFade.AlphaRate = -1;
                        mState = SplashScreenState.FadingOut;
                    }
                    else if (AnyInputPushed()) //The user is trying to skip this screen/going faster
                    {
                        ShowLoadingAnimation();
                    }
                    break;


                case SplashScreenState.FadingOut:

                    if (mSpriteToFade.Alpha <= 0 || AnyInputPushed()) //It's faded out or the user is trying to skip it
                    {
                        ShowLoadingAnimation();
                    }
                    break;

                case SplashScreenState.LoadingAnimation:

                    // The box fades in at 2 per second from ShowLoadingAnimation, so about 0.5 s
                    // later this starts the background load of NextScreen.
                    if (mLoadingBoxSprite.Alpha >= 1 ) //Check to see if it's fully opaque
                    {
                        StartAsyncLoad(NextScreen);
                    }

                    break;
            }
        }
        #endregion

        #endregion

        #region Destroy Methods
        /// <summary>
        /// Removes the five sprites and every layer this screen created, then runs the base
        /// cleanup.
        /// </summary>
        public override void Destroy()
        {
            SpriteManager.RemoveSprite(mLoadingBoxSprite);
            SpriteManager.RemoveSprite(mBlackBgOverlay);
            SpriteManager.RemoveSprite(mSpriteToFade);
            SpriteManager.RemoveSprite(mCatSprite);
            SpriteManager.RemoveSprite(mTopHat);
            foreach (var layer in Layers)
            {
                SpriteManager.RemoveLayer(layer);
            }
            base.Destroy();
        }
        #endregion

        #region Input / Other Helper Methods
        /// <summary>
        /// True when any gamepad reports AnyButtonPushed this frame. The three logo states use it
        /// to skip ahead.
        /// </summary>
        private static bool AnyInputPushed()
        {
            return InputManager.Xbox360GamePads.Any(gamePad => gamePad.AnyButtonPushed());
        }

        /// <summary>
        /// Switches to the loading animation from any logo state. It starts the music, hides the
        /// logo, and shows the box, cat and hat fully transparent with alpha rising 2 per second.
        /// The state becomes LoadingAnimation, which never calls this again, so the music starts
        /// once.
        /// </summary>
        private void ShowLoadingAnimation()
        {
            SoundManager.Instance.StartMusic("collapse",true);
            mState = SplashScreenState.LoadingAnimation;
            mSpriteToFade.Visible = false;
            mTopHat.Visible = mCatSprite.Visible = mLoadingBoxSprite.Visible = true;

            //Ensure all of the sprites are invisible
            mTopHat.Alpha = mCatSprite.Alpha = mLoadingBoxSprite.Alpha = 0;
            mTopHat.AlphaRate = mCatSprite.AlphaRate = mLoadingBoxSprite.AlphaRate = 2;
        }


        #endregion
    }
}
