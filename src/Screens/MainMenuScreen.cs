/*
 * Runs the main menu: it waits for any of four gamepads to press Start, binds that pad as player
 * one once a profile is signed in, routes that pad's input to whichever sub-window the input state
 * names, and finally slides in a loading box and starts an asynchronous load of the game screen.
 * Setup is split between Initialize(bool), which builds the windows, sprites and texts sized
 * against a private camera, and AddToManagers, which registers them on eight layers; a
 * parameterless Initialize builds and registers everything in one pass. Activity drives the three
 * screen states each frame, and sign-out events, the Back button or a lost pad drop the menu back
 * to waiting. Trial mode is checked throughout to show trial boxes and lock messages, gate the
 * high-score window and offer purchase, and Destroy undoes the registrations and the sign-out
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FlatRedBall;
using FlatRedBall.Graphics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;

using FlatRedBall.Input;

using CatGame.Config;
using CatGame.Awardments;
using CatGame.ParticleEngine;
using CatGame.Objects.Game.Stages;
using CatGame.Screens.Base;
using CatGame.Screens.Levels;
using CatGame.Screens.Windows;
using CatGame.Objects.Base;
using CatGame.Storage;
using CatGame.Sounds;
using CatGame.Scores;
using CatGame.Objects.Font;
using CatGame.Objects.Game;

namespace CatGame.Screens
{
    /// <summary>
    /// Holds both the menu's assets and its per-frame state machine; the public Show, Toggle,
    /// BuyGame and exit methods are there for code that holds this screen, such as the windows that
    /// receive it in their HandleInput calls.
    /// </summary>
    public class MainMenuScreen : Screen
    {
        #region InputStates enum

        /// <summary>
        /// Selects which window receives pad input in HandleInput; Extras and Credits have no
        /// handler there, so in those states pad input reaches nothing.
        /// </summary>
        public enum InputState
        {
            Main,
            Options,
            Help,
            Extras,
            Credits,
            Awards,
            ConfirmExit,
            HighScores
        }

        #endregion
        #region ScreenStates enum

        /// <summary>
        /// Top-level mode that Activity switches on: no bound pad, normal menu input, or the
        /// loading-box slide before the async load starts.
        /// </summary>
        public enum ScreenState
        {
            /// <summary>
            /// Players[0] is null; the press-start prompt and dark overlay are shown and every pad
            /// is polled for Start.
            /// </summary>
            WaitForController,
            /// <summary>
            /// A pad is bound as player one and its input is routed according to MainInputState.
            /// </summary>
            Running,
            /// <summary>
            /// Set by ShowLoadingAnimation; menu input is ignored until the loading box reaches its
            /// target height.
            /// </summary>
            LoadingAnimation
        }

        #endregion

        #region Fields

        /// <summary>
        /// Static, so one counter is shared by every instance of this screen; ToggleFpsCounter adds
        /// it to or removes it from the game's component list, so its on or off state outlives the
        /// screen.
        /// </summary>
        private static readonly FrameRateCounter mFpsCounter = new FrameRateCounter(FlatRedBallServices.Game);

        // layers:
        private const int mLayerCount = 8;
        /// <summary>
        /// Full-screen background, sized from ConfigManager's resolution rather than its texture so
        /// it covers the whole view; drawn on layer 0 beneath everything else.
        /// </summary>
        private Sprite mBackGround;
        /// <summary>
        /// The two trial boxes sit at X = 15 and X = -15, share one texture and are shown only in
        /// trial mode while a player is bound.
        /// </summary>
        private Sprite mTrialBoxSprite;
        private Sprite mTrialBoxSprite2;
        /// <summary>
        /// Pulsing prompt shown while waiting for a controller; AnimatePressStart keeps its alpha
        /// moving between 0.4 and 0.99.
        /// </summary>
        private Sprite mPressStartSprite;
        /// <summary>
        /// The lock boxes stay registered in trial mode but sit at alpha 0; LockedMsg and
        /// LockedGuestMsg raise alpha to 1 and the negative AlphaRate set at setup fades them back
        /// out.
        /// </summary>
        private Sprite mLockedTrialBoxSprite;
        /// <summary>
        /// Starts hidden at Y = -18; ShowLoadingAnimation shows it and slides it up, and Activity
        /// starts the async load when it reaches -10.
        /// </summary>
        private Sprite mLoadingBoxSprite;
        /// <summary>
        /// Semi-transparent black overlay used both behind the press-start prompt and as the fade
        /// before loading.
        /// </summary>
        private Sprite mBlackBgOverlay;
        /// <summary>
        /// Sprite that drifts, turns and slowly fades once registered in AddToManagers or the
        /// parameterless Initialize.
        /// </summary>
        private Sprite mDraretroBlur;
        private Sprite mGuestLockBox;
        /// <summary>
        /// Back button image at the bottom left, paired with mBackText.
        /// </summary>
        private Sprite mBackButton;

        /// <summary>
        /// Sub-windows, each built in Initialize and registered on the same layer list; the Show
        /// methods slide one to its ShownPos and SwitchToWaitForControllerState slides them back to
        /// HiddenPos.
        /// </summary>
        private MainMenuWindow mMainMenuWindow;
        private OptionsWindow mOptionsWindow;
        private HelpWindow mHelpWindow;
        private HighScoresWindow mHighScoresWindow;
        private AwardsWindow mAwardsWindow;
        private FlatRedBall.Graphics.Text mVersionText;
        private FlatRedBall.Graphics.Text mBackText;

        /// <summary>
        /// Yes/No exit prompt built with HandleExitConfirmInput as its callback; it gets pad input
        /// only while the input state is ConfirmExit.
        /// </summary>
        private MsgBoxWindow mConfirmExitBox;

        /// <summary>
        /// Its default value is WaitForController, the first enum member, until Initialize or
        /// AddToManagers sets it from Players[0].
        /// </summary>
        private ScreenState mScreenState;

        private InputState mMainInputState;

        /// <summary>
        /// Flipped by ToggleMainMenu each time a sub-window opens; in both Initialize paths it also
        /// gates whether the trial boxes start visible.
        /// </summary>
        private bool mMenuState = true;

        /// <summary>
        /// Trial status captured at setup; Activity compares it with the live Guide.IsTrialMode to
        /// detect a purchase made while the menu is open, and clears it after handling so that work
        /// runs once.
        /// </summary>
        private bool mWasTrial;

        /// <summary>
        /// Per-frame copy of the base screen's AsyncLoadingState, taken under mLocker.
        /// </summary>
        private AsyncLoadingState mLoadState;

        /// <summary>
        /// Full type name of the screen passed to StartAsyncLoad once the loading box arrives; set
        /// by StartSpGame.
        /// </summary>
        private string mNextScreen;

        /// <summary>
        /// Private camera at Z = 40, the same position AddToManagers later gives the main camera,
        /// so PixelsPerUnitAt yields matching sizes when sprites are scaled in Initialize(bool).
        /// </summary>
        private Camera mCam2;

        #endregion

        #region Properties

        /// <summary>
        /// Exposed so code holding this screen can read or redirect which window gets input;
        /// HandleInput reads it on every Running frame.
        /// </summary>
        public InputState MainInputState
        {
            get { return mMainInputState; }
            set
            {
                mMainInputState = value;
            }
        }

        public bool MenuState
        {
            get { return mMenuState; }
            set { mMenuState = value; }
        }

        #endregion

        static AfterStopDelegate aj;

        /// <summary>
        /// Subscribes to the static SignedOut event so a sign-out resets the menu to waiting for a
        /// controller; Destroy removes the handler, since the static event would otherwise keep a
        /// reference to this screen and keep calling it.
        /// </summary>
        public MainMenuScreen()
            : base("MainMenuScreen")
        {
            SignedInGamer.SignedOut += SignedOutHandler;
        }

        void SignedOutHandler(object sender, SignedOutEventArgs e)
        {
            SwitchToWaitForControllerState();
        }

        /// <summary>
        /// Builds menu objects without registering them, so AddToManagers can add them later. Stage
        /// and storage loading run only on the first call in the process, guarded by the
        /// MainInitialized flag on the ConfigManager singleton; windows, sprites and texts are
        /// rebuilt on every call.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            if ( !ConfigManager.Instance.MainInitialized)
            {
                ConfigManager.Instance.MainInitialized = true;

                StageManager.Instance.Init();

                StorageManager.Instance.LoadOptions();
                StorageManager.Instance.LoadGameData();
                StorageManager.Instance.LoadScores();
                StorageManager.Instance.LoadLocalScores();


                // init sub menu windows
            }
            // Sizes are computed against mCam2 rather than SpriteManager.Camera, whose position is
            // only set later in AddToManagers.
            mCam2 =
               new FlatRedBall.Camera(ContentManagerName);
                mCam2.X = 0;
                mCam2.Y = 0;
                mCam2.Z = 40;

            mMainMenuWindow = new MainMenuWindow(ContentManagerName);
            mMainMenuWindow.UpdateScales(mCam2);
                
            mOptionsWindow = new OptionsWindow(ContentManagerName);
            mOptionsWindow.UpdateScales(mCam2);

            mHelpWindow = new HelpWindow(ContentManagerName);
            mHelpWindow.UpdateScales(mCam2);


            mHighScoresWindow = new HighScoresWindow(ContentManagerName);
            mHighScoresWindow.UpdateScales(mCam2);

            mAwardsWindow = new AwardsWindow(ContentManagerName);
            mAwardsWindow.UpdateScales(mCam2);
            

            mLoadingBoxSprite = new Sprite();
            mLoadingBoxSprite.Texture =
                FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catLoadingBox", ContentManagerName);
            // Scale is half the drawn size in world units, so half the texture size divided by
            // pixels per unit draws one texel per screen pixel; for example a 200-pixel-wide
            // texture at 10 pixels per unit gives ScaleX 10, a sprite 20 units and 200 pixels
            // wide. The other sprites use the same formula.
            mLoadingBoxSprite.ScaleX = 0.5f * mLoadingBoxSprite.Texture.Width / mCam2.PixelsPerUnitAt(mLoadingBoxSprite.Z); //217
            mLoadingBoxSprite.ScaleY = 0.5f * mLoadingBoxSprite.Texture.Height / mCam2.PixelsPerUnitAt(mLoadingBoxSprite.Z); //115
            // Parked below its target; ShowLoadingAnimation slides it up to Y = -10.
            mLoadingBoxSprite.X = 18;
            mLoadingBoxSprite.Y = -18;
            mLoadingBoxSprite.Visible = false;
                

            // main menu stuff

            mBackGround = new Sprite();
            mBackGround.Texture =
                FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catMainBg", ContentManagerName);
            // Uses the screen resolution instead of the texture size so the background fills the
            // view whatever the texture's pixel size.
            mBackGround.ScaleX = 0.5f * ConfigManager.Instance.ResX / mCam2.PixelsPerUnitAt(mBackGround.Z);
            mBackGround.ScaleY = 0.5f * ConfigManager.Instance.ResY / mCam2.PixelsPerUnitAt(mBackGround.Z);                

            mBlackBgOverlay = new Sprite();
            mBlackBgOverlay.Texture =
                FlatRedBallServices.Load<Texture2D>(@"Content\sprite\bgOverlayTransBlack", ContentManagerName);
            mBlackBgOverlay.ScaleX = 0.5f * ConfigManager.Instance.ResX / mCam2.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.ScaleY =0.5f * ConfigManager.Instance.ResY / mCam2.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.Visible = false;

            mTrialBoxSprite = new Sprite();
            mTrialBoxSprite.Texture =
                FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catTrialBox", ContentManagerName);
            mTrialBoxSprite.X = 15;
            mTrialBoxSprite.Y = -3;
            mTrialBoxSprite.ScaleX = 0.5f * mTrialBoxSprite.Texture.Width / mCam2.PixelsPerUnitAt(mTrialBoxSprite.Z);
            mTrialBoxSprite.ScaleY = 0.5f * mTrialBoxSprite.Texture.Height / mCam2.PixelsPerUnitAt(mTrialBoxSprite.Z);
            // On a freshly constructed screen mScreenState is still WaitForController here, so the
            // box starts hidden; AddToManagers sets its visibility again once the state is known.
            mTrialBoxSprite.Visible = Guide.IsTrialMode && mScreenState == ScreenState.Running && mMenuState;

            
            mDraretroBlur = new Sprite();
            mDraretroBlur.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\draretro_logo_blur", ContentManagerName);
            mDraretroBlur.X = -25;
            mDraretroBlur.Y = -25;
            mDraretroBlur.RotationY = -0.2f;
            // The extra 0.6 factor draws this sprite at 60% of its pixel-perfect size, as is also
            // done for the back button.
            mDraretroBlur.ScaleX = 0.5f * mDraretroBlur.Texture.Width / mCam2.PixelsPerUnitAt(mDraretroBlur.Z) * 0.6f;
            mDraretroBlur.ScaleY = 0.5f * mDraretroBlur.Texture.Height / mCam2.PixelsPerUnitAt(mDraretroBlur.Z) * 0.6f;

            mTrialBoxSprite2 = new Sprite();
            mTrialBoxSprite2.Texture =
                FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catTrialBox", ContentManagerName);
            mTrialBoxSprite2.X = -15;
            mTrialBoxSprite2.Y = -3;
            mTrialBoxSprite2.ScaleX = 0.5f * mTrialBoxSprite2.Texture.Width / mCam2.PixelsPerUnitAt(mTrialBoxSprite2.Z);
            mTrialBoxSprite2.ScaleY = 0.5f * mTrialBoxSprite2.Texture.Height / mCam2.PixelsPerUnitAt(mTrialBoxSprite2.Z);
            mTrialBoxSprite2.Visible = Guide.IsTrialMode && mScreenState == ScreenState.Running && mMenuState;
            
            mPressStartSprite = new Sprite();
            mPressStartSprite.Texture =
                FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catPressStart", ContentManagerName);
            mPressStartSprite.Y = -8;
            mPressStartSprite.ScaleX = 0.5f * mPressStartSprite.Texture.Width / mCam2.PixelsPerUnitAt(mPressStartSprite.Z);
            mPressStartSprite.ScaleY = 0.5f * mPressStartSprite.Texture.Height / mCam2.PixelsPerUnitAt(mPressStartSprite.Z);
            
            mLockedTrialBoxSprite = new Sprite();
            mLockedTrialBoxSprite.Texture =
                FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catTrialLockBox", ContentManagerName);
            mLockedTrialBoxSprite.ScaleX = 0.5f * mLockedTrialBoxSprite.Texture.Width / mCam2.PixelsPerUnitAt(mLockedTrialBoxSprite.Z);
            mLockedTrialBoxSprite.ScaleY = 0.5f * mLockedTrialBoxSprite.Texture.Height / mCam2.PixelsPerUnitAt(mLockedTrialBoxSprite.Z);

            mGuestLockBox = new Sprite();
            mGuestLockBox.Texture =
                FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catGuestLockBox", ContentManagerName);
            mGuestLockBox.ScaleX = 0.5f * mGuestLockBox.Texture.Width / mCam2.PixelsPerUnitAt(mGuestLockBox.Z);
            mGuestLockBox.ScaleY = 0.5f * mGuestLockBox.Texture.Height / mCam2.PixelsPerUnitAt(mGuestLockBox.Z);

            // The initializer sets placement only; the display string and pixel-perfect scale are
            // applied in AddToManagers after the text is registered.
            mVersionText =
                new FlatRedBall.Graphics.Text(FontManager.Instance.getFont(FontType.Bglt8))
                {
                    AdjustPositionForPixelPerfectDrawing = true,

                    X = 23,
                    Y = -12.25f,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Alpha = 0.75f
                };

            mBackButton = new Sprite();
            mBackButton.Texture =
                FlatRedBallServices.Load<Texture2D>(@"Content\sprite\button_back", ContentManagerName);
            mBackButton.X = -25;
            mBackButton.Y = -12;
            mBackButton.ScaleX = 0.5f * mBackButton.Texture.Width / mCam2.PixelsPerUnitAt(mBackButton.Z) * 0.6f;
            mBackButton.ScaleY = 0.5f * mBackButton.Texture.Height / mCam2.PixelsPerUnitAt(mBackButton.Z) * 0.6f;

            mBackText =
                new FlatRedBall.Graphics.Text(FontManager.Instance.getFont(FontType.Bglt24))
                {
                    AdjustPositionForPixelPerfectDrawing = true,

                    X = -23.75f,
                    Y = -11.95f,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Alpha = 0.75f
                };

            // Built unregistered with HandleExitConfirmInput as its input callback; AddToManagers
            // puts it on the layers.
            mConfirmExitBox = new MsgBoxWindow("really exit ?", 300, 150, true, MsgBoxStyle.YesNo,
                                               FontType.Bglt, HandleExitConfirmInput,
                    ContentManagerName)
            {
                FadeIn = true, FadeInRate = 1.3f
            };

            // Every setup path opens on the main window.
            mMainInputState = InputState.Main;

            // Passes false to the base regardless of the addToManagers argument.
            base.Initialize(false);
        }

        /// <summary>
        /// Single-pass setup: loads stage and storage data, then creates every window, sprite and
        /// text directly in the managers on fresh layers, sized against SpriteManager.Camera. It
        /// has no one-time guard, so storage is reloaded on each call.
        /// </summary>
        public override void Initialize()
        {
            StageManager.Instance.Init();

            FlatRedBall.SpriteManager.Camera.BackgroundColor = Color.Transparent;
            
            StorageManager.Instance.LoadOptions();
            StorageManager.Instance.LoadGameData();
            StorageManager.Instance.LoadScores();
            SoundManager.Instance.UpdateVolumes();

            // The game object is cast to Catgame to reach its GDM for the particle renderer.
            ParticleManager.Instance.Init((FlatRedBallServices.Game as Catgame).GDM, ParticleRenderer.QuadRenderer);
            PauseManager.Instance.ClearAll();
               

            mWasTrial = Guide.IsTrialMode;

            // Eight fresh layers are appended; index 0 holds the background, 1 the decorations and
            // trial boxes, 2 the overlay, prompt and lock boxes, and 3 the loading box, and layers
            // added later draw above earlier ones.
            for (int i = 0; i < mLayerCount; i++)
            {
                this.Layers.Add(SpriteManager.AddLayer());
            }

            // A null first player means no pad is bound yet, so the menu waits for Start.
            mScreenState = PlayerManager.Instance.Players[0] == null ? ScreenState.WaitForController : ScreenState.Running;

            if (mScreenState == ScreenState.Running)
            {
                // A bound player whose pad has no signed-in profile gets the sign-in guide unless
                // it is already visible; any exception from the guide is caught and ignored so
                // setup continues.
                SignedInGamer sig = SignedInGamer.SignedInGamers[(PlayerIndex) PlayerManager.Instance.Players[0].Index];
                if (sig == null)
                    try
                    {
                        if (!Guide.IsVisible)
                        {
                            Guide.ShowSignIn(1, false);
                        }
                    }
                    catch (Exception)
                    {
                    }
            }

            mMainMenuWindow = new MainMenuWindow(ContentManagerName);
            mMainMenuWindow.AddToManagers(Layers);

            mOptionsWindow = new OptionsWindow(ContentManagerName);
            mOptionsWindow.AddToManagers(Layers);

            mHelpWindow = new HelpWindow(ContentManagerName);
            mHelpWindow.AddToManagers(Layers);

            mAwardsWindow = new AwardsWindow(ContentManagerName);
            mAwardsWindow.AddToManagers(Layers);


            mHighScoresWindow = new HighScoresWindow(ContentManagerName);
            mHighScoresWindow.AddToManagers(Layers);
            mHighScoresWindow.UpdateButtons();
            mHighScoresWindow.UpdateScores(false);

            mLoadingBoxSprite = SpriteManager.AddSprite(@"Content\sprite\catLoadingBox", ContentManagerName, Layers[3]);
            mLoadingBoxSprite.ScaleX = 0.5f * mLoadingBoxSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mLoadingBoxSprite.Z); //217
            mLoadingBoxSprite.ScaleY = 0.5f * mLoadingBoxSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mLoadingBoxSprite.Z); //115
            mLoadingBoxSprite.X = 18;
            mLoadingBoxSprite.Y = -18;
            mLoadingBoxSprite.Visible = false;

            // main menu stuff
            mBackGround = SpriteManager.AddSprite(@"Content\sprite\catMainBg", ContentManagerName, Layers[0]);
            mBackGround.ScaleX = 0.5f * ConfigManager.Instance.ResX / SpriteManager.Camera.PixelsPerUnitAt(mBackGround.Z);
            mBackGround.ScaleY = 0.5f * ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(mBackGround.Z);
            

            mBlackBgOverlay = SpriteManager.AddSprite(@"Content\sprite\bgOverlayTransBlack", ContentManagerName, Layers[2]);
            mBlackBgOverlay.ScaleX = 0.5f * ConfigManager.Instance.ResX / SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.ScaleY = 0.5f * ConfigManager.Instance.ResY / SpriteManager.Camera.PixelsPerUnitAt(mBlackBgOverlay.Z);

            mTrialBoxSprite = SpriteManager.AddSprite(@"Content\sprite\catTrialBox", ContentManagerName, Layers[1]);
            mTrialBoxSprite.X = 15;
            mTrialBoxSprite.Y = -3;
            mTrialBoxSprite.ScaleX = 0.5f * mTrialBoxSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mTrialBoxSprite.Z);
            mTrialBoxSprite.ScaleY = 0.5f * mTrialBoxSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mTrialBoxSprite.Z);
            mTrialBoxSprite.Visible = Guide.IsTrialMode && mScreenState == ScreenState.Running && mMenuState;

            mTrialBoxSprite2 = SpriteManager.AddSprite(@"Content\sprite\catTrialBox", ContentManagerName, Layers[1]);
            mTrialBoxSprite2.X = -15;
            mTrialBoxSprite2.Y = -3;
            mTrialBoxSprite2.ScaleX = 0.5f * mTrialBoxSprite2.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mTrialBoxSprite2.Z);
            mTrialBoxSprite2.ScaleY = 0.5f * mTrialBoxSprite2.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mTrialBoxSprite2.Z);
            mTrialBoxSprite2.Visible = Guide.IsTrialMode && mScreenState == ScreenState.Running && mMenuState;

            mPressStartSprite = SpriteManager.AddSprite(@"Content\sprite\catPressStart", ContentManagerName, Layers[2]);
            mPressStartSprite.Y = -8;
            mPressStartSprite.ScaleX = 0.5f * mPressStartSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mPressStartSprite.Z);
            mPressStartSprite.ScaleY = 0.5f * mPressStartSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mPressStartSprite.Z);
            // Overlay and prompt show only while waiting for a controller; the chained assignment
            // keeps both in step.
            mBlackBgOverlay.Visible = mPressStartSprite.Visible = mScreenState == ScreenState.WaitForController;

            mLockedTrialBoxSprite = SpriteManager.AddSprite(@"Content\sprite\CatTrialLockBox", ContentManagerName, Layers[2]);
            mLockedTrialBoxSprite.ScaleX = 0.5f * mLockedTrialBoxSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mLockedTrialBoxSprite.Z);
            mLockedTrialBoxSprite.ScaleY = 0.5f * mLockedTrialBoxSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mLockedTrialBoxSprite.Z);

            mGuestLockBox = SpriteManager.AddSprite(@"Content\sprite\CatGuestLockBox", ContentManagerName, Layers[2]);
            mGuestLockBox.ScaleX = 0.5f * mGuestLockBox.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mGuestLockBox.Z);
            mGuestLockBox.ScaleY = 0.5f * mGuestLockBox.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mGuestLockBox.Z);

            mDraretroBlur = SpriteManager.AddSprite(@"Content\sprite\draretro_logo_blur", ContentManagerName, Layers[1]);
            mDraretroBlur.X = -25;
            mDraretroBlur.Y = -25;
            mDraretroBlur.RotationY = -0.2f;
            mDraretroBlur.XVelocity = 0.4f;
            mDraretroBlur.YVelocity = 0.2f;
            // These rates make the sprite drift, recede along Z, turn and fade; at -0.01 per
            // second it takes 100 seconds to fade from full alpha.
            mDraretroBlur.ZVelocity = -0.75f;
            mDraretroBlur.RotationYVelocity = -0.004f;
            mDraretroBlur.AlphaRate = -0.01f;
            mDraretroBlur.ScaleX = 0.5f * mDraretroBlur.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mDraretroBlur.Z) * 0.6f;
            mDraretroBlur.ScaleY = 0.5f * mDraretroBlur.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mDraretroBlur.Z) * 0.6f;

            mVersionText = TextManager.AddText("[v1.0]", Layers[1]);
            mVersionText.Font = FontManager.Instance.getFont(FontType.Bglt8);
            mVersionText.AdjustPositionForPixelPerfectDrawing = true;
            mVersionText.X = -27;
            mVersionText.Y = -14;
            // Scale is set after the font is assigned, since a pixel-perfect scale depends on the
            // font and the camera passed in.
            mVersionText.SetPixelPerfectScale(SpriteManager.Camera);
            mVersionText.HorizontalAlignment = HorizontalAlignment.Left;

            // In full mode the lock boxes are hidden outright and the FullVersion award is
            // unlocked; only when Unlock returns true is the awards window refreshed.
            if (!Guide.IsTrialMode)
            {
                mLockedTrialBoxSprite.Visible = false;
                mGuestLockBox.Visible = false;
                if (AwardmentManager.Instance.Unlock(AwardmentId.FullVersion, true, Layers))
                    mAwardsWindow.UpdateAwards(Layers);
            }
            else
            {
                // In trial mode the lock boxes stay visible at alpha 0 with a -0.6 rate, so after
                // LockedMsg sets alpha to 1 they fade out in about 1.7 seconds (1 / 0.6).
                mLockedTrialBoxSprite.Alpha = 0f;
                mLockedTrialBoxSprite.AlphaRate = -0.6f;
                mGuestLockBox.Alpha = 0f;
                mGuestLockBox.AlphaRate = -0.6f;
            }

            mConfirmExitBox = new MsgBoxWindow("really exit ?", 300, 150, true, MsgBoxStyle.YesNo,
                                               FontType.Bglt, HandleExitConfirmInput,
                    ContentManagerName) {FadeIn = true, FadeInRate = 1.3f};
            mConfirmExitBox.AddToManagers(Layers);

            SoundManager.Instance.StartMusic("winter_is_coming", true);

            mMainInputState = InputState.Main; 

            base.Initialize();
        }

        /// <summary>
        /// Registers the objects built by Initialize(bool) on eight new layers and resets per-visit
        /// state. Particle and volume setup run only while the ConfigManager MainAdded flag is
        /// still false, while the camera reset, pause clearing, layer creation and player check
        /// repeat on every call.
        /// </summary>
        public override void AddToManagers()
        {
            if ( !ConfigManager.Instance.MainAdded)
            {
                ConfigManager.Instance.MainAdded = true;

                ParticleManager.Instance.Init((FlatRedBallServices.Game as Catgame).GDM, ParticleRenderer.QuadRenderer);
                SoundManager.Instance.UpdateVolumes();
            }
            
            // The main camera is put back at Z = 40, the value mCam2 used when sprite scales were
            // computed, and its X velocity is zeroed so the menu view stays still.
            FlatRedBall.SpriteManager.Camera.Position = new Vector3(0, 0, 40);
            FlatRedBall.SpriteManager.Camera.XVelocity = 0;
            

            PauseManager.Instance.ClearAll();
            

            mWasTrial = Guide.IsTrialMode;

            for (int i = 0; i < mLayerCount; i++)
            {
                this.Layers.Add(SpriteManager.AddLayer());
            }

            mScreenState = PlayerManager.Instance.Players[0] == null ? ScreenState.WaitForController : ScreenState.Running;
            mBlackBgOverlay.Visible = mPressStartSprite.Visible = mScreenState == ScreenState.WaitForController;
            // Here the trial boxes depend only on trial mode and a bound player, not on
            // mMenuState.
            mTrialBoxSprite.Visible = mTrialBoxSprite2.Visible = Guide.IsTrialMode && mScreenState == ScreenState.Running;
            if (mScreenState == ScreenState.Running)
            {
                SignedInGamer sig = SignedInGamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[0].Index];
                if (sig == null)
                    try
                    {
                        if (!Guide.IsVisible)
                        {
                            Guide.ShowSignIn(1, false);
                        }
                    }
                    catch (Exception)
                    {
                    }
            }

            mMainMenuWindow.AddToManagers(Layers);

            mOptionsWindow.AddToManagers(Layers);

            mHelpWindow.AddToManagers(Layers);

            mAwardsWindow.AddToManagers(Layers);

            mHighScoresWindow.AddToManagers(Layers);
            mHighScoresWindow.UpdateButtons();
            mHighScoresWindow.UpdateScores(false);

            // Each sprite is first added to the manager and then moved onto its layer; the layer
            // index sets its draw order as described for the parameterless Initialize.
            SpriteManager.AddSprite(mBackGround);
            SpriteManager.AddToLayer(mBackGround, Layers[0]);

            SpriteManager.AddSprite(mLoadingBoxSprite);
            SpriteManager.AddToLayer(mLoadingBoxSprite, Layers[3]);

            SpriteManager.AddSprite(mBlackBgOverlay);
            SpriteManager.AddToLayer(mBlackBgOverlay, Layers[2]);

            SpriteManager.AddSprite(mTrialBoxSprite);
            SpriteManager.AddToLayer(mTrialBoxSprite, Layers[1]);
            SpriteManager.AddSprite(mTrialBoxSprite2);
            SpriteManager.AddToLayer(mTrialBoxSprite2, Layers[1]);

            SpriteManager.AddSprite(mPressStartSprite);
            SpriteManager.AddToLayer(mPressStartSprite, Layers[2]);

            SpriteManager.AddSprite(mLockedTrialBoxSprite);
            SpriteManager.AddToLayer(mLockedTrialBoxSprite, Layers[2]);

            SpriteManager.AddSprite(mGuestLockBox);
            SpriteManager.AddToLayer(mGuestLockBox, Layers[2]);

            SpriteManager.AddSprite(mDraretroBlur);
            SpriteManager.AddToLayer(mDraretroBlur, Layers[1]);
            // Motion is applied on registration because Initialize(bool) builds this sprite
            // without any rates.
            mDraretroBlur.XVelocity = 0.4f;
            mDraretroBlur.YVelocity = 0.2f;
            mDraretroBlur.ZVelocity = -0.75f;
            mDraretroBlur.RotationYVelocity = -0.004f;
            mDraretroBlur.AlphaRate = -0.01f;

            // Texts get their strings and pixel-perfect scale only after being added, using the
            // main camera now that it is positioned.
            mVersionText.DisplayText = "[v1.0]";
            
            TextManager.AddText(mVersionText, Layers[1]);
            mVersionText.SetPixelPerfectScale(SpriteManager.Camera);

            SpriteManager.AddSprite(mBackButton);
            SpriteManager.AddToLayer(mBackButton, Layers[1]);

            mBackText.DisplayText = "switch profile";
            
            TextManager.AddText(mBackText, Layers[1]);
            mBackText.SetPixelPerfectScale(SpriteManager.Camera);

            if (!Guide.IsTrialMode)
            {
                mLockedTrialBoxSprite.Visible = false;
                mGuestLockBox.Visible = false;
                // Unlike the parameterless Initialize, the awards window is refreshed below
                // whatever Unlock returns.
                AwardmentManager.Instance.Unlock(AwardmentId.FullVersion, true, Layers);
            }
            else
            {
                mLockedTrialBoxSprite.Alpha = 0f;
                mLockedTrialBoxSprite.AlphaRate = -0.6f;
                mGuestLockBox.Alpha = 0f;
                mGuestLockBox.AlphaRate = -0.6f;
            }


            mConfirmExitBox.AddToManagers(Layers);

            mAwardsWindow.UpdateAwards(Layers);


            SoundManager.Instance.StartMusic("winter_is_coming", true);
        }

        /// <summary>
        /// Per-frame driver. While no async load has started it runs the current screen state; once
        /// the base screen reports the load Done it moves on. base.Activity runs at the end of
        /// every frame except the one where the player drops back to waiting, which returns early.
        /// </summary>
        public override void Activity(bool firstTimeCalled)
        {
            // AsyncLoadingState can change while loading runs in the background, so it is read
            // once under mLocker and the whole frame works from that copy.
            lock (mLocker)
            {
                mLoadState = AsyncLoadingState;
            }

            if (mLoadState == AsyncLoadingState.NotStarted)
            {
                // menu input
                if (mScreenState == ScreenState.WaitForController)
                {
                    if (mPressStartSprite.Visible)
                        AnimatePressStart();

                    // Pads 0 to 3 are polled in order and the first connected pad that pushed
                    // Start this frame is bound; break keeps a second pad from also binding in the
                    // same frame.
                    for (int i = 0; i < 4; i++)
                    {
                        if (FlatRedBall.Input.InputManager.Xbox360GamePads[i].IsConnected &&
                            FlatRedBall.Input.InputManager.Xbox360GamePads[i].ButtonPushed(FlatRedBall.Input.Xbox360GamePad.Button.Start))
                        {
                            SwitchToRunningState(FlatRedBall.Input.InputManager.Xbox360GamePads[i], i);
                            break;
                        }
                    }
                }
                else if (mScreenState == ScreenState.Running)
                {
                    // A trial that became the full game while the menu was open: the award is
                    // unlocked, the trial boxes hidden and mWasTrial cleared so this block runs
                    // once.
                    if (mWasTrial && !Guide.IsTrialMode)
                    {
                        AwardmentManager.Instance.Unlock(AwardmentId.FullVersion, true, Layers);
                        mAwardsWindow.UpdateAwards(Layers);
                        mTrialBoxSprite.Visible = mTrialBoxSprite2.Visible = false;
                        mWasTrial = false;

                        // If no profile is signed in on the player's pad, the sign-in guide is
                        // shown; otherwise score sync starts only for a non-guest, Live-connected
                        // profile that may join online sessions.
                        SignedInGamer sig = SignedInGamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[0].Index];
                        if (sig == null)
                            try
                            {
                                if (!Guide.IsVisible)
                                    Guide.ShowSignIn(1, false);
                            }
                            catch (Exception)
                            {
                            }
                        else
                        {
                            if (!sig.IsGuest && sig.IsSignedInToLive && sig.Privileges.AllowOnlineSessions)
                                HighScoreManager.Instance.StartSync(sig);
                        }
                    }

                    // A pad disconnect or Back returns to waiting and unbinds player one; return
                    // skips the rest of this frame, including base.Activity.
                    Xbox360GamePad gamePad = PlayerManager.Instance.Players[0].Controller;
                    if (!gamePad.IsConnected || gamePad.ButtonPushed(Xbox360GamePad.Button.Back))
                    {
                        SwitchToWaitForControllerState();
                        return;
                    }
                    else
                    {
                        HandleInput(gamePad);
                    }
                }
                else if (mScreenState == ScreenState.LoadingAnimation)
                {
                    // ShowLoadingAnimation moves the box from Y = -18 toward -10 over 0.4 seconds
                    // and the load starts once it arrives; StartAsyncLoad is reached on each such
                    // frame while the load state is still NotStarted.
                    if (mLoadingBoxSprite.Y >= -10)
                        StartAsyncLoad(mNextScreen);
                }
            }
            else if (mLoadState == AsyncLoadingState.Done)
            {
                // Hands off to the base screen's screen change once the load reports Done.
                MoveToScreen(string.Empty);
            }
            base.Activity(firstTimeCalled);
        }

        /// <summary>
        /// Routes the player's pad to the window named by mMainInputState, passing this screen so
        /// the window can call back into it. Nothing is routed while the system guide is visible,
        /// so guide input does not also reach the menu.
        /// </summary>
        private void HandleInput(Xbox360GamePad gamePad)
        {
            if (Guide.IsVisible)
                return;

            switch (mMainInputState)
            {
                case InputState.Main:
                    mMainMenuWindow.HandleInput(gamePad, this);
                    break;
                case InputState.Options:
                    mOptionsWindow.HandleInput(gamePad, this);
                    break;
                case InputState.Help:
                    mHelpWindow.HandleInput(gamePad, this);
                    break;
                case InputState.ConfirmExit:
                    mConfirmExitBox.HandleInput(gamePad, this);
                    break;
                case InputState.HighScores:
                    mHighScoresWindow.HandleInput(gamePad, this);
                    break;
                case InputState.Awards:
                    mAwardsWindow.HandleInput(gamePad, this);
                    break;
                case InputState.Extras:
                // No window handles these states, so pad input is dropped until something changes
                // mMainInputState.
                case InputState.Credits:
                    break;
            }
        }

        /// <summary>
        /// Flips mMenuState each time a sub-window opens; in trial mode it also forces both trial
        /// boxes visible, whatever the new value of mMenuState.
        /// </summary>
        public void ToggleMainMenu()
        {
            mMenuState = !mMenuState;
            if (Guide.IsTrialMode)
            {
                mTrialBoxSprite.Visible = true;
                mTrialBoxSprite2.Visible = true;
            }
        }

        /// <summary>
        /// Plays the lock sound and sets the lock box to full alpha; its -0.6 AlphaRate from setup
        /// fades it back to 0 in about 1.7 seconds. Outside trial mode, where the box is hidden, it
        /// does nothing.
        /// </summary>
        public void LockedMsg()
        {
            if (Guide.IsTrialMode)
            {
                SoundManager.Instance.PlaySoundFx("Smp012", true);
                mLockedTrialBoxSprite.Alpha = 1;
            }
        }
        
         /// <summary>
         /// Same as LockedMsg but for the guest lock box; BuyGame calls it when the signed-in
         /// profile may not purchase content.
         /// </summary>
         public void LockedGuestMsg()
        {
            if (Guide.IsTrialMode)
            {
                SoundManager.Instance.PlaySoundFx("Smp012", true);
                mGuestLockBox.Alpha = 1;
            }
        }

        #region Screen states

         /// <summary>
         /// Binds the pad that pressed Start as player one, but only if a profile is signed in on
         /// that pad's index; otherwise it opens the sign-in guide and the screen stays in
         /// WaitForController, so the player presses Start again after signing in. Score sync
         /// starts only for a full-game, non-guest, Live-connected profile allowed online sessions.
         /// </summary>
         private void SwitchToRunningState(Xbox360GamePad gamePad, int playerIndex)
         {
             SignedInGamer sig = SignedInGamer.SignedInGamers[(PlayerIndex)playerIndex];
             if (sig == null)
             {
                 try
                 {
                     if (!Guide.IsVisible)
                         Guide.ShowSignIn(1, false);
                 }
                 catch (Exception)
                 {
                 }
             }
             else
             {
                 if (!Guide.IsTrialMode)
                 {
                     if (!sig.IsGuest && sig.IsSignedInToLive && sig.Privileges.AllowOnlineSessions)
                         HighScoreManager.Instance.StartSync(sig);
                 }

                 // The pad index is stored on the player so later code can look up its signed-in
                 // profile by PlayerIndex.
                 PlayerManager.Instance.addPlayer(new Player(PlayerType.Human, gamePad) {Index = playerIndex}, 0);
                 mBlackBgOverlay.Visible = false;
                 mPressStartSprite.Visible = false;
                 mTrialBoxSprite.Visible = mTrialBoxSprite2.Visible = Guide.IsTrialMode;
                 mHighScoresWindow.UpdateButtons();
                 // The state changes last, after the overlay, prompt, trial boxes and high-score
                 // buttons match the running menu.
                 mScreenState = ScreenState.Running;
             }
        }

        /// <summary>
        /// Returns to the press-start prompt: stops score sync, slides all four sub-windows to
        /// their hidden positions over half a second, unbinds player one and resets input to the
        /// main window. It runs on sign-out, pad loss or Back, so it must work from any input
        /// state.
        /// </summary>
        private void SwitchToWaitForControllerState()
        {
            SoundManager.Instance.PlaySoundFx("SFX029", false);

            HighScoreManager.Instance.StopSync(null, false);

            InstructionManager.MoveToAccurate(mOptionsWindow,
                                      mOptionsWindow.HiddenPos.X,
                                      mOptionsWindow.HiddenPos.Y,
                                      mOptionsWindow.HiddenPos.Z,
                                      .5);

            InstructionManager.MoveToAccurate(mHelpWindow,
                                      mHelpWindow.HiddenPos.X,
                                      mHelpWindow.HiddenPos.Y,
                                      mHelpWindow.HiddenPos.Z,
                                      .5);

            InstructionManager.MoveToAccurate(mHighScoresWindow,
                                      mHighScoresWindow.HiddenPos.X,
                                      mHighScoresWindow.HiddenPos.Y,
                                      mHighScoresWindow.HiddenPos.Z,
                                      .5);

            InstructionManager.MoveToAccurate(mAwardsWindow,
                                                  mAwardsWindow.HiddenPos.X,
                                                  mAwardsWindow.HiddenPos.Y,
                                                  mAwardsWindow.HiddenPos.Z,
                                                  .5);

            // Initialize and AddToManagers read a null first player as no bound pad.
            PlayerManager.Instance.Players[0] = null;

            mBlackBgOverlay.Visible = true;
            mPressStartSprite.Visible = true;

            mTrialBoxSprite.Visible = mTrialBoxSprite2.Visible = false;
            mConfirmExitBox.Visible = false;

            mScreenState = ScreenState.WaitForController;
            mMainInputState = InputState.Main;
        }

        #endregion

        /// <summary>
        /// Offers the purchase for player one's pad in trial mode. If that pad can buy, the
        /// marketplace opens; otherwise a missing profile gets the sign-in guide and a profile
        /// without purchase rights gets the guest lock message. Outside trial mode nothing happens.
        /// Player one must be bound, since Players[0].Index is read first.
        /// </summary>
        public void BuyGame()
        {
            PlayerIndex index = (PlayerIndex) PlayerManager.Instance.Players[0].Index;
            if (index.CanBuyGame() && Guide.IsTrialMode)
            {
                try
                {
                    if (!Guide.IsVisible)
                    {
                        Guide.ShowMarketplace(index);
                    }
                }
                catch (Exception) {}
            }
            else if (Guide.IsTrialMode)
            {
                SignedInGamer sig = SignedInGamer.SignedInGamers[index];
                if (sig == null)
                {
                    try
                    {
                        if (!Guide.IsVisible)
                            Guide.ShowSignIn(1, false);
                    }
                    catch (Exception)
                    {
                    }
                }
                else if(!sig.Privileges.AllowPurchaseContent)
                    LockedGuestMsg();
            }
        }

      

        #region Destroy

        /// <summary>
        /// Undoes the screen's setup: removes the sign-out handler added in the constructor, stops
        /// music, resets particles, destroys the windows and exit box, and removes every sprite and
        /// text from the managers before base.Destroy.
        /// </summary>
        public override void Destroy()
        {
            SignedInGamer.SignedOut -= SignedOutHandler;

            SoundManager.Instance.StopMusic();
            ParticleManager.Instance.Reset();

            mMainMenuWindow.Destroy();
            mOptionsWindow.Destroy();
            mHelpWindow.Destroy();
            mHighScoresWindow.Destroy();
            mAwardsWindow.Destroy();
            mConfirmExitBox.Destroy();

            SpriteManager.RemoveSprite(mLockedTrialBoxSprite);
            SpriteManager.RemoveSprite(mPressStartSprite);
            SpriteManager.RemoveSprite(mTrialBoxSprite);
            SpriteManager.RemoveSprite(mTrialBoxSprite2);
            SpriteManager.RemoveSprite(mLoadingBoxSprite);
            SpriteManager.RemoveSprite(mBlackBgOverlay);
            SpriteManager.RemoveSprite(mBackGround);
            SpriteManager.RemoveSprite(mDraretroBlur);
            SpriteManager.RemoveSprite(mBackButton);
            SpriteManager.RemoveSprite(mGuestLockBox);

            TextManager.RemoveText(mVersionText);

            TextManager.RemoveText(mBackText);

            base.Destroy();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Begins the hand-off to the game screen: the loading animation starts and the target name
        /// is recorded in the same call, so it is set before Activity's next frame passes it to
        /// StartAsyncLoad.
        /// </summary>
        public void StartSpGame()
        {
            ShowLoadingAnimation();
            mNextScreen = typeof(GameScreen).FullName;
        }

        #region ShowWindows / HideWindows

        /// <summary>
        /// Switching to LoadingAnimation stops menu input; the black overlay fades in from 0 at
        /// rate 3, reaching full alpha in about a third of a second, and the loading box slides to
        /// Y = -10 over 0.4 seconds. Clearing the box's instructions first keeps an earlier move
        /// from competing with this one.
        /// </summary>
        private void ShowLoadingAnimation()
        {
            mScreenState = ScreenState.LoadingAnimation;

            mBlackBgOverlay.Visible = true;
            mBlackBgOverlay.Alpha = 0;
            mBlackBgOverlay.AlphaRate = 3;

            mLoadingBoxSprite.Visible = true;

            mLoadingBoxSprite.Instructions.Clear();

            InstructionManager.MoveToAccurate(mLoadingBoxSprite,
                                  mLoadingBoxSprite.X,
                                  -10,
                                  mLoadingBoxSprite.Z,
                                  0.4);
        }

        /// <summary>
        /// Routes input to the options window and slides it to ShownPos over half a second; its
        /// instructions are cleared first because a move to HiddenPos queued by
        /// SwitchToWaitForControllerState could still be pending.
        /// </summary>
        public void ShowOptionsWindow()
        {
            mMainInputState = InputState.Options;
            mOptionsWindow.Instructions.Clear();
            InstructionManager.MoveToAccurate(mOptionsWindow,
                                      mOptionsWindow.ShownPos.X,
                                      mOptionsWindow.ShownPos.Y,
                                      mOptionsWindow.ShownPos.Z,
                                      .5);

            SoundManager.Instance.PlaySoundFx("wsh5", true);

            ToggleMainMenu();
        }

        /// <summary>
        /// High scores are locked in trial mode: the lock message plays and the input state is left
        /// unchanged. Unlike the other Show methods this one does not call ToggleMainMenu.
        /// </summary>
        public void ShowHighScoresWindow()
        {
            if (Guide.IsTrialMode)
            {
                LockedMsg();
                return;
            }

            mMainInputState = InputState.HighScores;
            mHighScoresWindow.Instructions.Clear();
            InstructionManager.MoveToAccurate(mHighScoresWindow,
                                      mHighScoresWindow.ShownPos.X,
                                      mHighScoresWindow.ShownPos.Y,
                                      mHighScoresWindow.ShownPos.Z,
                                      .5);

            SoundManager.Instance.PlaySoundFx("wsh5", true);
        }

        /// <summary>
        /// Same slide-in pattern as ShowOptionsWindow, for the help window.
        /// </summary>
        public void ShowHelpWindow()
        {
            mMainInputState = InputState.Help;
            mHelpWindow.Instructions.Clear();
            InstructionManager.MoveToAccurate(mHelpWindow,
                                      mHelpWindow.ShownPos.X,
                                      mHelpWindow.ShownPos.Y,
                                      mHelpWindow.ShownPos.Z,
                                      .5);

            SoundManager.Instance.PlaySoundFx("wsh5", true);

            ToggleMainMenu();
        }

        /// <summary>
        /// Same slide-in pattern, for the awards window.
        /// </summary>
        public void ShowAwardsWindow()
        {
            mMainInputState = InputState.Awards;
            mAwardsWindow.Instructions.Clear();
            InstructionManager.MoveToAccurate(mAwardsWindow,
                                      mAwardsWindow.ShownPos.X,
                                      mAwardsWindow.ShownPos.Y,
                                      mAwardsWindow.ShownPos.Z,
                                      .5);

            SoundManager.Instance.PlaySoundFx("wsh5", true);

            ToggleMainMenu();
        }

        /// <summary>
        /// Only makes the exit box visible and routes input to it; the decision comes back through
        /// HandleExitConfirmInput.
        /// </summary>
        public void ShowExitConfirmBox()
        {
            SoundManager.Instance.PlaySoundFx("wsh5", true);

            mMainInputState = InputState.ConfirmExit;
            mConfirmExitBox.Visible = true;
        }

        /// <summary>
        /// Callback for the exit box: A hides the box and exits, B hides it and returns input to
        /// the main window, and any other button leaves the box waiting.
        /// </summary>
        public void HandleExitConfirmInput(Xbox360GamePad gamePad)
        {
            if (gamePad.ButtonPushed(Xbox360GamePad.Button.A))
            {
                mConfirmExitBox.Visible = false;
                ExitGame();
            }
            else if (gamePad.ButtonPushed(Xbox360GamePad.Button.B))
            {
                mConfirmExitBox.Visible = false;
                mMainInputState = MainMenuScreen.InputState.Main;
            }
        }

        /// <summary>
        /// Saves game data first, then stops score sync with a callback that exits the game, so the
        /// exit itself is left to StopSync calling that callback. Static, so it can be called
        /// without a menu instance.
        /// </summary>
        public static void ExitGame()
        {
            StorageManager.Instance.SaveGameData();

            HighScoreManager.Instance.StopSync(() => FlatRedBallServices.Game.Exit(), true);
        }

        #endregion

        /// <summary>
        /// Adds the shared counter to the game's components if it is absent, otherwise removes it;
        /// the Contains check keeps it from being added twice.
        /// </summary>
        public void ToggleFpsCounter()
        {
            if (FlatRedBallServices.Game.Components.Contains(mFpsCounter))
                FlatRedBallServices.Game.Components.Remove(mFpsCounter);
            else
                FlatRedBallServices.Game.Components.Add(mFpsCounter);
        }

        public void ToggleRandomMusic()
        {
            SoundManager.Instance.StartMusic(string.Empty, true);
        }

        /// <summary>
        /// Called on each waiting frame to ping-pong the prompt's alpha: at 0.99 or above it fades
        /// down at 0.5 per second and at 0.4 or below it fades up, so each half-cycle takes about
        /// (0.99 - 0.4) / 0.5 ≈ 1.2 seconds. Between the bounds the current rate is left alone.
        /// </summary>
        public void AnimatePressStart()
        {
            if (mPressStartSprite.Alpha >= 0.99f)
            {
                mPressStartSprite.AlphaRate = -0.5f;
            }
            else if (mPressStartSprite.Alpha <= 0.4f)
            {
                mPressStartSprite.AlphaRate = 0.5f;
            }
        }



        #endregion
    }
}
