/*
 * Runs one play session of the cat runner. Initialize builds the background, HUD sprites, texts
 * and the cat. AddToManagers then puts them on five layers that ride on the camera. From there
 * Activity drives a per-frame state machine through the Intro countdown, Running, Outro, Exit and
 * LoadingAnimation. Score, stage number, level state and pause state are fields shared by every
 * method, and public methods such as Reset, NextStage, UpdateScore and UpdateCheckPoint change
 * them from outside the screen. Every pause goes through PauseGame, which flips mPaused. Leaving
 * goes through ExitToMenu, which queues an async load of the main menu, and Destroy removes what
 * AddToManagers registered.
 */
#region Using Statements
using System;
using System.Text;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using GamerServices = Microsoft.Xna.Framework.GamerServices;

using FlatRedBall;

using Camera = FlatRedBall.Camera;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;

using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Instructions;

using CatGame.Awardments;
using CatGame.Config;
using CatGame.Inputs;
using CatGame.Objects.Base;
using CatGame.Objects.Font;
using CatGame.Objects.Game;
using CatGame.Objects.Game.FX;
using CatGame.Objects.Game.Items;
using CatGame.Objects.Game.Stages;
using CatGame.ParticleEngine;
using CatGame.Scores;
using CatGame.Screens.Base;
using CatGame.Screens.Windows;
using CatGame.Sounds;
using CatGame.Storage;
#endregion

namespace CatGame.Screens.Levels
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    public class GameScreen : Screen
    {
        #region Fields
		
        /// <summary>
        /// Length of the pre-start countdown in seconds. It is added to TimeManager.CurrentTime to
        /// set mCountDownFinished whenever a stage starts or restarts.
        /// </summary>
        const double mCountDownTime = 2;
       
        /// <summary>
        /// Number of layers AddToManagers creates. Index 1 holds the background, sun, mountains and
        /// particles, and index 2 holds the HUD texts and skip button. The last two hold the dark
        /// overlay and, topmost, the loading and win boxes.
        /// </summary>
        protected const int mLayerCount = 5;
        /// <summary>
        /// Sound and music names handed to SoundManager. Practice mode plays mPracticeMusic instead
        /// of the stage's own background music.
        /// </summary>
        private const string mCheckpointSound = "step1";
        private const string mPracticeMusic = "found";
        private const string mPauseSound = "pause";
        private const string mExtraLifeSound = "extralife";
        private const string mRainbowSound = "rainbow";
        /// <summary>
        /// Score step for extra lives. UpdateScore compares mLastScore / 10000 with mScore / 10000;
        /// for example 9999 -&gt; 10000 gives 0 + 1, which is odd, so a life is granted.
        /// </summary>
        private const int mExtraLifeDivider = 10000;
		

        /// <summary>
        /// Helper camera at mCameraStartPos, used here to measure pixels per unit at Z 0, 800 units
        /// from it. Sprites scaled with it are later attached 800 units in front of the main camera
        /// (RelativeZ -800), so the scale still fits there.
        /// </summary>
        private Camera mCam2;
        /// <summary>
        /// Countdown tick counter, starting at 3. Each Intro tick plays a beep while it is 3, 2 or
        /// 1 and then decrements it.
        /// </summary>
        private int mCountDownStep = 3;
        private LifesBar mLifesBar;
        private CheckPoint mCheckPoint;
        /// <summary>
        /// Spawn points for the camera and the cat. The camera sits 475 units to the right of the
        /// cat (-275 against -750), and Reset keeps the same lead when respawning at a checkpoint.
        /// </summary>
        private readonly Vector3 mCameraStartPos = new Vector3(-275f, -275f, 800f);
        private readonly Vector3 mPlayerStartPos = new Vector3(-750f, -461f, 0f);

        
		#region Used and Managed Sprites

        // background
        protected Sprite mBackGround;
        /// <summary>
        /// Second backdrop, starting at alpha 0. SwitchPracticeMode fades it in for practice and
        /// out for normal play through AlphaRate, always opposite to the three mountain sprites.
        /// </summary>
        protected Sprite mBackGround2;
        protected Sprite mSun;
        protected Sprite mMountains1;
        protected Sprite mMountains2;
        protected Sprite mMountains3;
        /// <summary>
        /// Takes the sun's place and spins while rainbow mode is on. Its colour is randomized on
        /// each Running frame while the cat is in rainbow mode.
        /// </summary>
        protected Sprite mSunVortex;
        protected Sprite mRainbow;
        /// <summary>
        /// Pair of faint stars that spin in opposite directions. They appear with the rainbow only
        /// when mTacheUnlocked is true.
        /// </summary>
        protected Sprite mTacheStar;
        protected Sprite mTacheStar2;
        /// <summary>
        /// Y-button hint and the 'Next Stage' text, shown only in practice mode, where pressing Y
        /// skips to the next stage.
        /// </summary>
        protected Sprite mSkipStageBtn;
        protected Sprite mScoreBackDrop;
        protected Sprite mLoadingBoxSprite;
        /// <summary>
        /// Full-screen dark layer shown behind the pause window and the win box, and during a
        /// signed-out exit.
        /// </summary>
        protected Sprite mBlackBgOverlay;
        /// <summary>
        /// End-of-run box. ShowWinBox fades it in, and the Outro state waits for its alpha to pass
        /// 0.99 before moving to Exit.
        /// </summary>
        protected Sprite mWinBoxSprite;
        #endregion

        #region Used and Managed Text

        private Text mSkipStageText;
        private Text mScoreText;
        /// <summary>
        /// Centered notice line that fades on its own at -0.5 alpha per second, so about two
        /// seconds from full. Every notice sets Alpha back to 1.
        /// </summary>
        private Text mMainNoticeText;
	    #endregion 

        #region Used and Managed Windows
        /// <summary>
        /// Pause menu. It also carries the best score and guest flag that UpdateScore reads for the
        /// new-highscore check.
        /// </summary>
        private PauseWindow mPauseWindow;

        
       

        #endregion

        //Object looser at end of stage
        private Player mLooser = null;
        
   
        //Pause Handling
        protected bool mPaused = false;
        /// <summary>
        /// True only while a pause was started because the system guide opened. CheckPause uses it
        /// to resume once the guide closes. mPaused above is flipped by every PauseGame call.
        /// </summary>
        private bool mGuidePause;

        // For tracking async loading.
        protected AsyncLoadingState mLoadState;

        //active state of gamescreen
        protected LevelState mLevelState;

        // Score tracking members.
        protected int mLastScore = 0;

        protected int mLevelNr = 0;

        // Timer members.
        protected double mPlayTime = 0;
        /// <summary>
        /// Play time of the last score tick, compared with mPlayTime. mPlayTime only grows outside
        /// practice mode, while Running and unpaused.
        /// </summary>
        protected double mLastTimerUpdate = 0;
        protected double mStartTime = 0;

        protected TimeSpan mTimerTimeSpan;
        /// <summary>
        /// Holds the score line in normal play and the attempt counter in practice mode; both end
        /// up in mScoreText.
        /// </summary>
        protected StringBuilder mTimerBuilder;

        /// <summary>
        /// Absolute TimeManager times for when the countdown ends and when the next countdown tick
        /// is due. PauseGame moves both later on resume.
        /// </summary>
        private double mCountDownFinished = 0;
        private double mNextCountDownUpdate = 0;
        /// <summary>
        /// Full type name of the screen to load. ExitToMenu sets it, and the LoadingAnimation state
        /// passes it to StartAsyncLoad.
        /// </summary>
        private string mNextScreen = null;

        /// <summary>
        /// Set by the sign-out handler. When it is set, Destroy clears player slot 0 after cleanup.
        /// </summary>
        private bool mSignedOutExit = false;

        private int mScore = 0;
       
        private Text mStageText;
        private StringBuilder mStageBuilder;
        /// <summary>
        /// Trial state seen at Initialize. Once the Guide reports full mode while Running, the
        /// FullVersion award is unlocked and this is cleared, so that happens only once.
        /// </summary>
        private bool mWasTrial = false;
        /// <summary>
        /// Limits the new-best notice to once per run. It is cleared on restart and after a score
        /// is accepted in ShowWinBox.
        /// </summary>
        private bool mNewHighscore = false;
        private StringBuilder mNoticeBuilder;


        //Player and PlayerHandling
        protected int mAttempts = 1;
        protected int mStage = 1;
        /// <summary>
        /// The cat played by player 0. Initialize also hands it to that player, so PlayerManager
        /// and this screen work on the same object.
        /// </summary>
        private Cat mCat;

        //Colors for Rainbow Mode
        float r = 0f;
        /// <summary>
        /// Random colour for the current frame in rainbow mode. The vortex and all three mountains
        /// share it, so they flash together.
        /// </summary>
        float g = 0f;
        float b = 0f;

        //Awardments
        private bool mTacheUnlocked = false;

        //used fotr disco blink in no rainbow mode
        private double mLastDiscoBlink = 0d;
        /// <summary>
        /// Sun scale computed in Initialize. The disco blink and ResetSun both scale from these
        /// values, and neither writes them.
        /// </summary>
        private float mSunBaseScaleX = 0f;
        private float mSunBaseScaleY = 0f;
        
        #endregion

        #region Constructor
        public GameScreen()
            : base("gameStuff") 
        {
            // Empties PauseManager before AddToManagers registers ItemManager, FXManager and
            // ParticleManager for this screen.
            PauseManager.Instance.ClearAll();
        }

        #endregion

        #region Methodes

        #region Core
        /// <summary>
        /// Creates the sprites, texts and game objects but adds none of them to a manager.
        /// AddToManagers must run afterwards to layer them and attach them to the camera.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {

            // StageManager is set up before anything else, because AddToManagers calls ChangeStage
            // on it.
            StageManager.Instance.Init();

            mCam2 = new Camera(this.ContentManagerName);
            mCam2.Position = mCameraStartPos;

            // Clip planes for the main camera. HUD and background sprites kept 800 units in front
            // of it lie between 1 and 2000.
            SpriteManager.Camera.NearClipPlane = 1f;
            SpriteManager.Camera.FarClipPlane = 2000f;

            #region create background and overlays

            mBackGround = new Sprite();
            mBackGround.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\playBg", ContentManagerName);
            // FlatRedBall scales are half-extents, so 0.5 * ResX / pixelsPerUnit makes the sprite
            // exactly screen-wide at the start distance. For example, ResX 1280 at 2 pixels per
            // unit gives ScaleX 320, a width of 640 units.
            mBackGround.ScaleX = 0.5f * ConfigManager.Instance.ResX / this.mCam2.PixelsPerUnitAt(mBackGround.Z);
            mBackGround.ScaleY = 0.5f * ConfigManager.Instance.ResY / this.mCam2.PixelsPerUnitAt(mBackGround.Z);


            mBackGround2 = new Sprite();
            mBackGround2.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\playBg2", ContentManagerName);
            mBackGround2.ScaleX = 0.5f * ConfigManager.Instance.ResX / this.mCam2.PixelsPerUnitAt(mBackGround2.Z);
            mBackGround2.ScaleY = 0.5f * ConfigManager.Instance.ResY / this.mCam2.PixelsPerUnitAt(mBackGround2.Z);

            mMountains1 = new Sprite();
            mMountains1.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\mountains1", ContentManagerName);
            mMountains1.ScaleX = 0.5f * ConfigManager.Instance.ResX / this.mCam2.PixelsPerUnitAt(mMountains1.Z);
            mMountains1.ScaleY = 0.5f * ConfigManager.Instance.ResY / this.mCam2.PixelsPerUnitAt(mMountains1.Z);
         

            mMountains2 = new Sprite();
            // All three mountain sprites share one texture. ResetParallax tiles them side by side.
            mMountains2.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\mountains1", ContentManagerName);
            mMountains2.ScaleX = 0.5f * ConfigManager.Instance.ResX / this.mCam2.PixelsPerUnitAt(mMountains2.Z);
            mMountains2.ScaleY = 0.5f * ConfigManager.Instance.ResY / this.mCam2.PixelsPerUnitAt(mMountains2.Z);
          

            mMountains3 = new Sprite();
            mMountains3.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\mountains1", ContentManagerName);
            mMountains3.ScaleX = 0.5f * ConfigManager.Instance.ResX / this.mCam2.PixelsPerUnitAt(mMountains3.Z);
            mMountains3.ScaleY = 0.5f * ConfigManager.Instance.ResY / this.mCam2.PixelsPerUnitAt(mMountains3.Z);
         
          
            mSun = new Sprite();
            mSun.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\sun", ContentManagerName);
            // The sun is sized to 0.4 of its texture's pixel size, and the result is kept as the
            // base scale for the disco blink.
            mSunBaseScaleX = mSun.ScaleX = 0.5f * mSun.Texture.Width / this.mCam2.PixelsPerUnitAt(mSun.Z) * 0.4f;
            mSunBaseScaleY = mSun.ScaleY = 0.5f * mSun.Texture.Height / this.mCam2.PixelsPerUnitAt(mSun.Z) * 0.4f;
        
            

            mTacheStar = new Sprite();
            mTacheStar.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\catTacheStar", ContentManagerName);
            // Stars are drawn at 11 times pixel size and 0.1 alpha, and stay hidden until rainbow
            // mode turns on.
            mTacheStar.ScaleX = 0.5f * mTacheStar.Texture.Width / this.mCam2.PixelsPerUnitAt(mTacheStar.Z) * 11;
            mTacheStar.ScaleY = 0.5f * mTacheStar.Texture.Height / this.mCam2.PixelsPerUnitAt(mTacheStar.Z) * 11;
            mTacheStar.Alpha = 0.1f;
            mTacheStar.Visible = false;

            mTacheStar2 = new Sprite();
            mTacheStar2.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\catTacheStar", ContentManagerName);
            mTacheStar2.ScaleX = 0.5f * mTacheStar2.Texture.Width / this.mCam2.PixelsPerUnitAt(mTacheStar2.Z) * 11;
            mTacheStar2.ScaleY = 0.5f * mTacheStar2.Texture.Height / this.mCam2.PixelsPerUnitAt(mTacheStar2.Z) * 11;
            mTacheStar2.Alpha = 0.1f;
            mTacheStar2.Visible = false;

            mSunVortex = new Sprite();
            // The vortex and the rainbow are loaded through the global content manager rather than
            // ContentManagerName.
            mSunVortex.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\warp", FlatRedBallServices.GlobalContentManager);
            // Same size as the sun, because it replaces the sun at the same position.
            mSunVortex.ScaleX = mSun.ScaleX;
            mSunVortex.ScaleY = mSun.ScaleY;
            mSunVortex.Visible = false;
            // Spins on its own; ToggleRainbowMode adds a relative spin of -5 on top of this.
            mSunVortex.RotationZVelocity = 3f;

            mRainbow = new Sprite();
            mRainbow.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\catRainbow", FlatRedBallServices.GlobalContentManager);
            mRainbow.ScaleX = 0.5f * mRainbow.Texture.Width / this.mCam2.PixelsPerUnitAt(mRainbow.Z) * 10;
            mRainbow.ScaleY = 0.5f * mRainbow.Texture.Height / this.mCam2.PixelsPerUnitAt(mRainbow.Z) * 10;
            mRainbow.Alpha = 0.2f;
            mRainbow.Visible = false;

            mSkipStageBtn = new Sprite();
            mSkipStageBtn.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\button_y", ContentManagerName);
            mSkipStageBtn.ScaleX = 0.5f * mSkipStageBtn.Texture.Width / this.mCam2.PixelsPerUnitAt(mSkipStageBtn.Z) * 0.75f;
            mSkipStageBtn.ScaleY = 0.5f * mSkipStageBtn.Texture.Height / this.mCam2.PixelsPerUnitAt(mSkipStageBtn.Z) * 0.75f;
            mSkipStageBtn.Visible = false;

            mScoreBackDrop = new Sprite();
            mScoreBackDrop.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\msgBoxFrame", ContentManagerName);
            mScoreBackDrop.ScaleX = 0.5f * mScoreBackDrop.Texture.Width / this.mCam2.PixelsPerUnitAt(mScoreBackDrop.Z) * 0.75f;
            // Sized to 0.75 of its texture's width and 0.3 of its height, a faint strip behind the
            // score and stage labels.
            mScoreBackDrop.ScaleY = 0.5f * mScoreBackDrop.Texture.Height / this.mCam2.PixelsPerUnitAt(mScoreBackDrop.Z) * 0.3f;
            mScoreBackDrop.Alpha = 0.1f;

            mLoadingBoxSprite = new Sprite();
            mLoadingBoxSprite.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\catLoadingBox", ContentManagerName);
            mLoadingBoxSprite.ScaleX = 0.5f * mLoadingBoxSprite.Texture.Width / this.mCam2.PixelsPerUnitAt(mLoadingBoxSprite.Z);
            mLoadingBoxSprite.ScaleY = 0.5f * mLoadingBoxSprite.Texture.Height / this.mCam2.PixelsPerUnitAt(mLoadingBoxSprite.Z);
            mLoadingBoxSprite.Visible = false;

            mBlackBgOverlay = new Sprite();
            mBlackBgOverlay.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\bgOverlayTransBlack", ContentManagerName);
            mBlackBgOverlay.ScaleX = 0.5f * ConfigManager.Instance.ResX / this.mCam2.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.ScaleY = 0.5f * ConfigManager.Instance.ResY / this.mCam2.PixelsPerUnitAt(mBlackBgOverlay.Z);
            mBlackBgOverlay.Visible = false;

            mPauseWindow = new PauseWindow();

            mWinBoxSprite = new Sprite();
            mWinBoxSprite.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\catGameOverBox", ContentManagerName);
            mWinBoxSprite.ScaleX = 0.5f * mWinBoxSprite.Texture.Width / this.mCam2.PixelsPerUnitAt(mWinBoxSprite.Z);
            mWinBoxSprite.ScaleY = 0.5f * mWinBoxSprite.Texture.Height / this.mCam2.PixelsPerUnitAt(mWinBoxSprite.Z);
            mWinBoxSprite.Visible = false;

            #endregion

            #region Life Bar

            mLifesBar = new LifesBar(6,3,true,ContentManagerName);
            // LifesBar here is this screen's property, that is, mLifesBar.
            LifesBar.UpdateScales(mCam2);

            #endregion

            #region text

            mScoreText = new Text();
            mScoreText.X = -2f;
            mScoreText.Y = 13f;
            mScoreText.Font = FontManager.Instance.getFont(FontType.Bglt);
            mScoreText.SetColor(1, 1, 1);
            mScoreText.SetPixelPerfectScale(mCam2);

            mStageText = new Text();
            mStageText.Font = FontManager.Instance.getFont(FontType.Bglt);
            mStageText.SetColor(1, 1, 1);
            mStageText.SetPixelPerfectScale(mCam2);

            mMainNoticeText = new Text();
            mMainNoticeText.HorizontalAlignment = HorizontalAlignment.Center;
            mMainNoticeText.Alpha = 0f;
            // Notices fade out at half an alpha unit per second, starting from invisible.
            mMainNoticeText.AlphaRate = -0.5f;
            mMainNoticeText.Font = FontManager.Instance.getFont(FontType.Bglt);
            mMainNoticeText.AdjustPositionForPixelPerfectDrawing = true;
            mMainNoticeText.SetColor(0.9f, 0.9f, 0.9f);
           

            #endregion

            mCheckPoint = new CheckPoint();
            // Stays hidden until UpdateCheckPoint places it. Reset only respawns at the checkpoint
            // while it is visible.
            mCheckPoint.Visible = false;

            mCat = new Cat(ContentManagerName);
            // Same X and Y as mPlayerStartPos.
            mCat.X = -750;
            mCat.Y = -461;
            mCat.Owner = PlayerManager.Instance.Players[0];
            mCat.UpdateScales(mCam2);

            // From here on PlayerManager reaches the cat through player 0.
            PlayerManager.Instance.Players[0].Cat = mCat;

            FXManager.Instance.Init(ContentManagerName);

            mWasTrial = Guide.IsTrialMode;
            
            base.Initialize(false);

        }

        void SignedOutHandler(object sender, SignedOutEventArgs e)
        {
            mBlackBgOverlay.Visible = true;
            mSignedOutExit = true;
            ExitToMenu();
        }

        /// <summary>
        /// Must follow Initialize. The five layers are created first because every later AddToLayer
        /// indexes them. The stage and players are added before the overlay and boxes, which go on
        /// the higher layers.
        /// </summary>
        public override void AddToManagers()
        {

            // Subscribed here and removed in Destroy with an equal delegate. The handler does not
            // check which gamer signed out.
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(this.SignedOutHandler);

            // Read once here. ToggleRainbowMode shows the stars only if this award was unlocked,
            // or if TacheUnlocked was set later.
            mTacheUnlocked = AwardmentManager.Instance.checkAward(AwardmentId.StarStruck);

            SpriteManager.Camera.Position = mCameraStartPos;

            //Add for layers first
            for (int i = 0; i < mLayerCount; i++)
            {
                this.Layers.Add(SpriteManager.AddLayer());
            }

            //Add Particle Engine Manager at second layer
            SpriteManager.AddDrawableBatch(ParticleManager.Instance);
           


            // The particle batch draws on layer 1 together with the background sprites.
            SpriteManager.AddToLayer(ParticleManager.Instance, Layers[1]);

            #region Add sprites

            SpriteManager.AddSprite(mBackGround);
            SpriteManager.AddToLayer(mBackGround, Layers[1]);
            // Attaching with RelativeZ -800 keeps the background 800 units in front of the camera,
            // the distance its scale was computed for, so it stays screen-filling while the camera
            // scrolls.
            mBackGround.AttachTo(SpriteManager.Camera, false);
            mBackGround.RelativeZ = -800;

            SpriteManager.AddSprite(mBackGround2);
            SpriteManager.AddToLayer(mBackGround2, Layers[1]);
            mBackGround2.AttachTo(SpriteManager.Camera, false);
            mBackGround2.RelativeZ = -800;
            // Invisible in normal play; SwitchPracticeMode fades it in for practice.
            mBackGround2.Alpha = 0;

            SpriteManager.AddSprite(mRainbow);
            SpriteManager.AddToLayer(mRainbow, Layers[1]);
            mRainbow.AttachTo(SpriteManager.Camera, false);
            mRainbow.RelativeX = -100;
            mRainbow.RelativeY = -50;
            mRainbow.RelativeZ = -750;

            SpriteManager.AddSprite(mMountains1);
            SpriteManager.AddToLayer(mMountains1, Layers[1]);
            mMountains1.AttachTo(SpriteManager.Camera, false);
            mMountains1.RelativeZ = -800;
            mMountains1.RelativeY = -10;

            SpriteManager.AddSprite(mMountains2);
            SpriteManager.AddToLayer(mMountains2, Layers[1]);
            mMountains2.AttachTo(SpriteManager.Camera, false);
            // These mountain offsets are overwritten by ResetParallax at the end of this method.
            mMountains2.RelativeX = mMountains1.ScaleX;
            mMountains2.RelativeZ = -800;
            mMountains2.RelativeY = -10;

            SpriteManager.AddSprite(mMountains3);
            SpriteManager.AddToLayer(mMountains3, Layers[1]);
            mMountains3.AttachTo(SpriteManager.Camera, false);
            mMountains3.RelativeX = mMountains1.ScaleX + mMountains2.ScaleX;
            mMountains3.RelativeZ = -800;
            mMountains3.RelativeY = -10;



            SpriteManager.AddSprite(mSun);
            SpriteManager.AddToLayer(mSun, Layers[1]);
            mSun.AttachTo(SpriteManager.Camera, false);
            mSun.RelativeX = 425;
            mSun.RelativeY = 200;
            mSun.RelativeZ = -800;

            SpriteManager.AddSprite(mSunVortex);
            SpriteManager.AddToLayer(mSunVortex, Layers[1]);
            mSunVortex.AttachTo(SpriteManager.Camera, false);
            mSunVortex.RelativeX = 425;
            mSunVortex.RelativeY = 200;
            mSunVortex.RelativeZ = -800;

            SpriteManager.AddSprite(mTacheStar);
            SpriteManager.AddToLayer(mTacheStar, Layers[1]);
            mTacheStar.AttachTo(SpriteManager.Camera, false);
            mTacheStar.RelativeX = 200;
            mTacheStar.RelativeZ = -800;

            SpriteManager.AddSprite(mTacheStar2);
            SpriteManager.AddToLayer(mTacheStar2, Layers[1]);
            mTacheStar2.AttachTo(SpriteManager.Camera, false);
            mTacheStar2.RelativeX = -200;
            mTacheStar2.RelativeZ = -800;

            SpriteManager.AddSprite(mSkipStageBtn);
            SpriteManager.AddToLayer(mSkipStageBtn, Layers[2]);
            mSkipStageBtn.AttachTo(SpriteManager.Camera, false);
            mSkipStageBtn.RelativeX = -100;
            mSkipStageBtn.RelativeY = 190;
            mSkipStageBtn.RelativeZ = -800;

            // The skip text is created and layered in one call and stays hidden until practice
            // mode.
            mSkipStageText = TextManager.AddText("Next Stage", Layers[2]);
            mSkipStageText.AttachTo(SpriteManager.Camera, false);
            mSkipStageText.RelativeX = -75;
            mSkipStageText.RelativeY = 190;
            mSkipStageText.RelativeZ = -800;
            mSkipStageText.HorizontalAlignment = HorizontalAlignment.Left;
            mSkipStageText.Font = FontManager.Instance.getFont(FontType.Bglt);
            mSkipStageText.AdjustPositionForPixelPerfectDrawing = true;
            mSkipStageText.SetPixelPerfectScale(SpriteManager.Camera);
            mSkipStageText.Visible = false;

            
            LifesBar.AttachTo(SpriteManager.Camera, false);
            LifesBar.RelativeX = -500;
            LifesBar.RelativeY = 250;
            LifesBar.RelativeZ = -800;
            LifesBar.AddToManagers(Layers);


            // Loads stage index 0, i.e. stage 1. mStage is 1-based, and other methods pass mStage
            // - 1.
            StageManager.Instance.ChangeStage(0, Layers);

            mCheckPoint.AddToManagers(Layers);
            mCheckPoint.UpdateScales(SpriteManager.Camera);

            PlayerManager.Instance.AddToManagers(Layers);

            // The cat keeps this camera position as its starting camera spot.
            PlayerManager.Instance.Players[0].Cat.LastCameraStartPosition = mCameraStartPos;

            SpriteManager.AddSprite(mBlackBgOverlay);
            // The overlay sits on the second-to-last layer, so the loading, win and pause boxes
            // can draw over it.
            SpriteManager.AddToLayer(mBlackBgOverlay, Layers[Layers.Count - 2]);
            mBlackBgOverlay.AttachTo(SpriteManager.Camera, false);
            mBlackBgOverlay.RelativeZ = -800;

            SpriteManager.AddSprite(mLoadingBoxSprite);
            SpriteManager.AddToLayer(mLoadingBoxSprite, Layers[Layers.Count - 1]);
            mLoadingBoxSprite.AttachTo(SpriteManager.Camera, false);
            mLoadingBoxSprite.RelativeZ = -800f;

            mPauseWindow.AddToManagers(Layers);
            mPauseWindow.AttachTo(SpriteManager.Camera, false);
            mPauseWindow.RelativeZ = -800;
            mPauseWindow.UpdateScales(SpriteManager.Camera);

            SpriteManager.AddSprite(mWinBoxSprite);
            SpriteManager.AddToLayer(mWinBoxSprite, Layers[Layers.Count - 1]);
            mWinBoxSprite.AttachTo(SpriteManager.Camera, false);
            mWinBoxSprite.RelativeZ = -800;

            
	        //Add global Subsystems,sound is handled over static singleton manager
            mSubSystems.Add("ItemManager", ItemManager.Instance);
            // mSubSystems entries are updated on each Running frame only while no player has lost.
            // The same managers are registered with PauseManager so that a pause stops them too.
            PauseManager.Instance.AddPausable(ItemManager.Instance);
            mSubSystems.Add("FXManager", FXManager.Instance);
            PauseManager.Instance.AddPausable(FXManager.Instance);

            // Particles are pausable but not a subsystem; they are drawn as a batch instead.
            PauseManager.Instance.AddPausable(ParticleManager.Instance);


            #endregion

            
            #region Timer and Score Text

            SpriteManager.AddSprite(mScoreBackDrop);
            SpriteManager.AddToLayer(mScoreBackDrop, Layers[1]);
            mScoreBackDrop.AttachTo(SpriteManager.Camera, false);
            mScoreBackDrop.RelativeY = 234;
            mScoreBackDrop.RelativeZ = -800;

            mNoticeBuilder = new StringBuilder(128, 128);
            // DisplayText is given the builder's text, and given it again wherever mNoticeBuilder
            // changes. The fixed capacity and max capacity of 128 keep the builder from growing:
            // notices longer than 128 characters throw.
            mMainNoticeText.DisplayText = mNoticeBuilder.ToString();

            // Score
            mTimerBuilder = new StringBuilder(32, 32);
            // Shown the same way as the notice text, capped at 32 characters. "Practice
            // Mode ( Attempt: 00001 )" is exactly 32, so this format cannot get any longer.
            mTimerBuilder.AppendFormat("Score: {0:000000}", mScore);
            mScoreText.DisplayText = mTimerBuilder.ToString();


            mScoreText.AttachTo(SpriteManager.Camera, false);
            mScoreText.HorizontalAlignment = HorizontalAlignment.Center;
            mScoreText.RelativeY = 250;
            mScoreText.RelativeZ = -800;

            // Stage

            mStageBuilder = new StringBuilder(32, 32);
            // Shown the same way for the stage label, capped at 32 characters.
            mStageBuilder.AppendFormat("Stage {0:00}", mStage);
            mStageText.DisplayText = mStageBuilder.ToString();

            mStageText.AttachTo(SpriteManager.Camera, false);
            mStageText.HorizontalAlignment = HorizontalAlignment.Center;
            mStageText.RelativeY = 218;
            mStageText.RelativeZ = -800;
            mStageText.SetColor(1, 1, 1);




            mMainNoticeText.AttachTo(SpriteManager.Camera, false);
            mMainNoticeText.RelativeZ = -800;



            // All three HUD texts go on layer 2, above the layer-1 background.
            TextManager.AddText(mStageText,Layers[2]);
            TextManager.AddText(mScoreText, Layers[2]);
            TextManager.AddText(mMainNoticeText, Layers[2]);
            #endregion

            

            // Starts the first countdown. The deadline is two seconds away and the first tick is
            // due at once, so the first Intro frame shows 'Starting in 2'.
            mCountDownFinished = TimeManager.CurrentTime + mCountDownTime;
            mNextCountDownUpdate = TimeManager.CurrentTime;

            // Places the three mountains for the start camera position.
            ResetParallax();

        }

        /// <summary>
        /// Replaces the notice text and makes it fully visible. It then fades through its negative
        /// AlphaRate, and the builder's capacity limit applies to the text.
        /// </summary>
        public void ShowMainNotice(string text)
        {
            mNoticeBuilder.Length = 0;
            mNoticeBuilder.Append(text);
            mMainNoticeText.DisplayText = mNoticeBuilder.ToString();
            mMainNoticeText.Alpha = 1f;
        }

        
        /// <summary>
        /// Adds points only outside practice mode, then checks for an extra life and a new personal
        /// best. mLastScore keeps the score from before this call so that crossing a 10000 boundary
        /// can be detected.
        /// </summary>
        public void UpdateScore(int amount)
        {
            if (!mCat.PracticeMode)
            {
                this.mLastScore = this.mScore;
                this.mScore += amount;

                //Give out extralife every 10 000
                if (mLastScore > 0 && (mLastScore / mExtraLifeDivider + mScore / mExtraLifeDivider) % 2 != 0)
                {
                    // The check above is odd when the two 10000-blocks differ by one. For example
                    // 19999 -> 20001 gives 1 + 2 = 3, odd, while 10000 -> 10001 gives 1 + 1 = 2,
                    // even. mLastScore > 0 leaves out the very first points from zero. The sound
                    // and notice play only when AddLife reports success.
                    if (this.mLifesBar.AddLife())
                    {
                        SoundManager.Instance.PlaySoundFx(mRainbowSound, true);
                        mNoticeBuilder.Length = 0;
                        mNoticeBuilder.Append("Extra Life");
                        mMainNoticeText.DisplayText = mNoticeBuilder.ToString();
                        mMainNoticeText.Alpha = 1f;
                    }

                    // Reaching full lives this way unlocks the Clones award and shows the top hat.
                    // This runs on every crossing while lives are full.
                    if (mLifesBar.CurrentLifes == mLifesBar.MaxLifes)
                    {
                        AwardmentManager.Instance.Unlock(AwardmentId.Clones, true, Layers);
                        mCat.TopHat.Visible = true;
                    }

                }

                //Check for new highscore
                if (!mNewHighscore && !mPauseWindow.Guest && !mWasTrial && mPauseWindow.BestScore > 0 && mPauseWindow.BestScore < mScore)
                {
                    // A new best is announced once per run, only for non-guest, non-trial players
                    // whose stored best is above zero. The score itself is stored later, in
                    // ShowWinBox.
                    mNewHighscore = true;
                    SoundManager.Instance.PlaySoundFx(mRainbowSound, true);
                    SoundManager.Instance.PlaySoundFx(mExtraLifeSound, true);
                    mNoticeBuilder.Length = 0;
                    mNoticeBuilder.Append("Awesome. New Personal Best Score");
                    mMainNoticeText.DisplayText = mNoticeBuilder.ToString();
                    mMainNoticeText.Alpha = 1f;
                }

            }

        }

        /// <summary>
        /// Restarts play in normal mode (false) or practice mode (true), swaps the HUD and
        /// backdrop, then runs the same countdown and cat reset as NextStage. Leaving practice
        /// resets stage, score and lives; entering it resets the attempt counter and hides the
        /// lives bar.
        /// </summary>
        public void SwitchPracticeMode(bool enabled)
        {
            if (!enabled)
            {
                // Normal mode always restarts from stage 1 with an empty score.
                mStage = 1;
                mScore = 0;
                LifesBar.Visible = true;
                LifesBar.ResetLifes();

                mCheckPoint.Visible = false;
                
                mSun.Red = 0f;
                mSun.Green = 0f;
                mSun.Blue = 0f;

                // Texture draws the sun untinted. In practice mode, Subtract removes the set
                // colour from the texture; red 1 takes all red out.
                mSun.ColorOperation = ColorOperation.Texture;
                mScoreBackDrop.Visible = true;
                mSkipStageText.Visible =  mSkipStageBtn.Visible = false;

                // Cross-fade at 1.75 alpha per second, about 0.57 s for a full fade. Normal play
                // fades mBackGround2 out and the mountains in; practice does the reverse.
                mBackGround2.AlphaRate = -1.75f;
                mMountains1.AlphaRate = mMountains2.AlphaRate = mMountains3.AlphaRate = 1.75f;
                
                mTimerBuilder.Length = 0;
                mTimerBuilder.AppendFormat("Score: {0:000000}", mScore);
                mScoreText.DisplayText = mTimerBuilder.ToString();


                mStageBuilder.Length = 0;
                mStageBuilder.AppendFormat("Stage {0:00}", mStage);
                mStageText.DisplayText = mStageBuilder.ToString();
            }
            else
            {
                mSun.Red = 1f;
                mSun.Green = 0.5f;
                mSun.Blue = 0.5f;

                mSun.ColorOperation = ColorOperation.Subtract;
                mScoreBackDrop.Visible = false;
                mSkipStageText.Visible = mSkipStageBtn.Visible = true;

                mBackGround2.AlphaRate = 1.75f;
                mMountains1.AlphaRate = mMountains2.AlphaRate = mMountains3.AlphaRate = -1.75f;

                mAttempts = 1;
                LifesBar.Visible = false;

                mTimerBuilder.Length = 0;
                mTimerBuilder.AppendFormat("Practice Mode ( Attempt: {0:00000} )", mAttempts);
                mScoreText.DisplayText = mTimerBuilder.ToString();
            }

            ((Catgame)FlatRedBallServices.Game).Bloom.WarpEnabled = false;
            // Loads stage mStage - 1: the first stage in normal mode, or the current stage in
            // practice.
            StageManager.Instance.ChangeStage(mStage - 1, Layers);

            mScoreText.SetPixelPerfectScale(SpriteManager.Camera);
            mStageText.SetPixelPerfectScale(SpriteManager.Camera);
            //Start Count Down
            this.mLevelState = LevelState.Intro;
            // Restarts the two-second countdown from step 3 with the first tick due immediately,
            // as in AddToManagers.
            mNewHighscore = false;
            mCountDownStep = 3;
            mNextCountDownUpdate = TimeManager.CurrentTime;
             mCountDownFinished = TimeManager.CurrentTime + mCountDownTime;
            SpriteManager.Camera.Position = mCameraStartPos;
            StageManager.Instance.ManageCurrentStage();
            ResetParallax();
            ToggleRainbowMode(false);
            ResetSun();

            mCat.LastCameraStartPosition = mCameraStartPos;

            SpriteManager.Camera.XVelocity = 0f;
            PlayerManager.Instance.Players[0].ResetRumbleController();
            mCat.Acceleration.Y = 0f;
            mCat.Position = mPlayerStartPos;
            mCat.State = CatState.Alive;
            mCat.CatSprite.Visible = true;
            mCat.RainbowMode = false;
            mCat.PracticeDeaths = 0;
            mCat.RainbowCount = 0;
            // Clears the cat's practice death counters and flags for the new run.
            mCat.Death1 = mCat.Death5 = mCat.Death10 = mCat.Died = false;
        
            mCat.EnableWarp = false;
              StageManager.Instance.ManageCurrentStage();
        }

        /// <summary>
        /// Cancels any disco blink in progress by restoring the base scale and stopping the
        /// shrinking. With mLastDiscoBlink at 0 the next blink starts on the first eligible frame.
        /// </summary>
        public void ResetSun()
        {
            mLastDiscoBlink = 0d;
            mSun.ScaleX = mSunBaseScaleX;
            mSun.ScaleY = mSunBaseScaleY;
            mSun.ScaleXVelocity = 0f;
            mSun.ScaleYVelocity = 0f;
        }

        /// <summary>
        /// Advances and wraps mStage, reloads that stage and restarts the countdown with the cat at
        /// the start. The checkpoint is hidden, so deaths on the new stage respawn at the start.
        /// enableWarp turns the bloom warp effect on or off.
        /// </summary>
        public void NextStage(bool enableWarp)
        {
            // Trial practice cycles through stages 1 to 6 (6 -> 1); otherwise play cycles through
            // all StageCount stages.
            if (mCat.PracticeMode && Guide.IsTrialMode)
            {
                if (mStage < 6)
                    mStage += 1;
                else if (mStage >= 6)
                    mStage = 1;
            }
            else
            {
                if (mStage < StageManager.Instance.StageCount)
                    mStage += 1;
                else if (mStage == StageManager.Instance.StageCount)
                    mStage = 1;
            }

            mStageBuilder.Length = 0;
            mStageBuilder.AppendFormat("Stage {0:00}", mStage);
            mStageText.DisplayText = mStageBuilder.ToString();
            mStageText.SetPixelPerfectScale(SpriteManager.Camera);

            StageManager.Instance.ChangeStage(mStage - 1, Layers);
            
            //Start Count Down
            this.mLevelState = LevelState.Intro;
            mCheckPoint.Visible = false;
            mCountDownStep = 3;
            mNextCountDownUpdate = TimeManager.CurrentTime;
               mCountDownFinished = TimeManager.CurrentTime + mCountDownTime;
            SpriteManager.Camera.Position = mCameraStartPos;
            StageManager.Instance.ManageCurrentStage();
            ResetParallax();
            ToggleRainbowMode(false);
            
            // Same sun reset as ResetSun.
            mLastDiscoBlink = 0d;
            mSun.ScaleX = mSunBaseScaleX;
            mSun.ScaleY = mSunBaseScaleY;
            mSun.ScaleXVelocity = 0f;
            mSun.ScaleYVelocity = 0f;

            mCat.LastCameraStartPosition = mCameraStartPos;

            SpriteManager.Camera.XVelocity = 0f;
            mCat.Acceleration.Y = 0f;
            mCat.Position = mPlayerStartPos;
            mCat.State = CatState.Alive;
            mCat.CatSprite.Visible = true;
            mCat.RainbowMode = false;
            ((Catgame)FlatRedBallServices.Game).Bloom.WarpEnabled = enableWarp;
        }

        /// <summary>
        /// Switches the backdrop between rainbow and normal looks. On replaces the sun with the
        /// spinning vortex and the rainbow, shows the stars only if unlocked, and sets
        /// ColorTextureAlpha on the mountains so Activity's random colours tint them. Off restores
        /// Modulate and hides every rainbow sprite.
        /// </summary>
        public void ToggleRainbowMode(bool on)
        {
            if (on)
            {
                ShowMainNotice("Happy Rainbow Bonus (2x Points)");
                mSun.Visible = false;
                mSunVortex.Visible = true;
                mSunVortex.RelativeRotationZVelocity = -5;
                mRainbow.Visible = true;
                if (mTacheUnlocked)
                {
                    mTacheStar.Visible = true;
                    mTacheStar.RelativeRotationZVelocity = 3;
                    mTacheStar2.Visible = true;
                    mTacheStar2.RelativeRotationZVelocity = -3;
                }
                mMountains1.ColorOperation = ColorOperation.ColorTextureAlpha;
                mMountains2.ColorOperation = ColorOperation.ColorTextureAlpha;
                mMountains3.ColorOperation = ColorOperation.ColorTextureAlpha;
                mSunVortex.ColorOperation = ColorOperation.Modulate2X;
            }
            else
            {
                mMountains1.ColorOperation = ColorOperation.Modulate;
                mMountains2.ColorOperation = ColorOperation.Modulate;
                mMountains3.ColorOperation = ColorOperation.Modulate;
                mSunVortex.ColorOperation = ColorOperation.Modulate;
                mSun.Visible = true;
                mSunVortex.Visible = false;
                mRainbow.Visible = false;
                mTacheStar.Visible = false;
                mTacheStar2.Visible = false;
            }
        }


        /// <summary>
        /// Activity method that will control how screen will act per tick.
        /// </summary>
        /// <param name="firstTimeCalled">Boolean to say if the screen is called the first time.</param>
        public override void Activity(bool firstTimeCalled)
        {
            // The async loading state is copied under Screen.mLocker, so the whole frame works
            // from one value.
            lock (Screen.mLocker)
            {
                mLoadState = this.AsyncLoadingState;
            }

            //check what the state of the async loading is
            switch (mLoadState)
            {
                //if it is still loading, we simply tell the game that
                case AsyncLoadingState.LoadingScreen:

                   
                    break;

                //if it is done, we move to the game like normal
                case AsyncLoadingState.Done:

                    //if game was paused
                    if (mPaused)
                        InstructionManager.UnpauseEngine();

                    //Move To Screen Empty

                    MoveToScreen("");

                    break;

                // NotStarted means no screen switch is under way, so the level state machine runs.
                // Once the load queued by LoadingAnimation begins, none of the level states run
                // again. In the Done case, any engine pause is lifted before MoveToScreen is
                // called.
                case AsyncLoadingState.NotStarted:

                    
                    // Input and the guide are polled before any state reads buttons.
                    InputManager.Update();
                    GuideManager.Update();
                    switch (mLevelState)
                    {

                        // Counts down only while unpaused; pause input is still checked
                        // afterwards.
                        case LevelState.Intro:

                            if (!mPaused)
                            {
                                
                                // In practice mode Y skips the stage even during the countdown.
                                // The return also skips CheckPause and base.Activity for this
                                // frame.
                                if (mCat.PracticeMode && PlayerManager.Instance.Players[0].Controller.ButtonPushed(Xbox360GamePad.Button.Y))
                                {
                                    mCat.Die(false);
                                    NextStage(false);
                                    return;
                                }
                                else if (TimeManager.CurrentTime >= mCountDownFinished)
                                {
                                    // Countdown over: show Go!, switch to Running, start the music
                                    // and give the cat its base speed and gravity.
                                    mNoticeBuilder.Length = 0;
                                    mNoticeBuilder.Append("Go!");
                                    mMainNoticeText.DisplayText = mNoticeBuilder.ToString();
                                    mMainNoticeText.Alpha = 1f;
                                    this.mLevelState = LevelState.Running;
                                    mStartTime = TimeManager.CurrentTime;
                                    
                                    SoundManager.Instance.StartMusic(mCat.PracticeMode ? mPracticeMusic : StageManager.Instance.CurrentStage.BgMusic,true);

                                 
                                    mCat.XVelocity = mCat.BaseVelocity;
                                    mCat.Acceleration.Y = mCat.BaseYAcceleration;
                                
                                    mCat.CatSprite.Animate = true;
                                    mCat.CompanionSprite.Animate = true;
                                    mCat.State = CatState.Alive;
                                    mCat.CatSprite.Visible = true;
                                }
                                else if (TimeManager.CurrentTime >= mNextCountDownUpdate)
                                {
                                    // The next tick comes one second later, so a two-second
                                    // countdown shows 'Starting in 2', then 'Starting in 1', then
                                    // Go!.
                                    mNextCountDownUpdate = TimeManager.CurrentTime + 1;
                                    mMainNoticeText.Alpha = 1f;
                                    mNoticeBuilder.Length = 0;
                                    if(mCat.PracticeMode && Guide.IsTrialMode)
                                    {
                                        mNoticeBuilder.Append("Notice: Trial limits practicing to 6 stages!\n");
                                    }
                                    // Remaining seconds are rounded by {0:0}; for example 1.98
                                    // shows as 2.
                                    mNoticeBuilder.AppendFormat("Starting in {0:0}", mCountDownFinished - TimeManager.CurrentTime);
                                    mMainNoticeText.DisplayText = mNoticeBuilder.ToString();
                                    mMainNoticeText.SetPixelPerfectScale(SpriteManager.Camera);
                                    
                                    // Every step plays the same beep.
                                    if (mCountDownStep == 3)
                                        SoundManager.Instance.PlaySoundFx("beep1",true);
                                    else if (mCountDownStep == 2)
                                        SoundManager.Instance.PlaySoundFx("beep1", true);
                                    else if (mCountDownStep == 1)
                                        SoundManager.Instance.PlaySoundFx("beep1", true);
                                    
                                    mCountDownStep--;
                                }
                            }

                            //Check Pause
                            CheckPause(false);


                            break;

                        case LevelState.Running:
                            
                            //Menu call/Trial to Full handling

                            if (mWasTrial && !Guide.IsTrialMode)
                            {
                                // Cleared first, so the award and the high-score sync happen only
                                // once per screen.
                                mWasTrial = false;
                                AwardmentManager.Instance.Unlock(AwardmentId.FullVersion, true, Layers);
                                // Game is a trial but the player has purchased the game, so we update it.
                                if (PlayerManager.Instance.Players[0] != null)
                                {
                                    // The player index is cast to PlayerIndex to find the matching
                                    // gamer. Sync starts only for a Live gamer with online-session
                                    // privileges.
                                    SignedInGamer gamer = SignedInGamer.SignedInGamers[(Microsoft.Xna.Framework.PlayerIndex)PlayerManager.Instance.Players[0].Index];
                                    if (gamer != null && !gamer.IsGuest && gamer.IsSignedInToLive && gamer.Privileges.AllowOnlineSessions)
                                    {
                                        HighScoreManager.Instance.StartSync(gamer);
                                    }
                                }
                            }

                            if (!mPaused)
                            {


                                //Skip To Next Stage
                                if (mCat.PracticeMode && PlayerManager.Instance.Players[0].Controller.ButtonPushed(Xbox360GamePad.Button.Y))
                                {
                                    // Same stage skip as in Intro.
                                    mCat.Die(false);
                                    NextStage(false);
                                    return;
                                }
                                else
                                {

                                    if (mCat.RainbowMode)
                                    {
                                        // A new random colour each frame gives the flashing
                                        // rainbow look.
                                        r = (float)FlatRedBallServices.Random.NextDouble();
                                        g = (float)FlatRedBallServices.Random.NextDouble();
                                        b = (float)FlatRedBallServices.Random.NextDouble();

                                        mSunVortex.Red = r;
                                        mSunVortex.Green = g;
                                        mSunVortex.Blue = b;

                                        mMountains1.Red = r;
                                        mMountains1.Green = g;
                                        mMountains1.Blue = b;

                                        mMountains2.Red = r;
                                        mMountains2.Green = g;
                                        mMountains2.Blue = b;

                                        mMountains3.Red = r;
                                        mMountains3.Green = g;
                                        mMountains3.Blue = b;

                                    }

                                    // The stage is managed before the players act on this frame.
                                    StageManager.Instance.ManageCurrentStage();



                                    #region Player or Auto Pilot


                                    //Player Tick
                                    PlayerManager.Instance.Activity();
                                    //Update Ground Parallax
                                    UpdateParallax();
                                    
                                    #endregion


                                    // checkWinConditions returns a losing player or null. A loser
                                    // ends the run through ShowWinBox, and neither subsystems nor
                                    // score update on that frame.
                                    mLooser = PlayerManager.Instance.checkWinConditions();
                                    if (mLooser != null)
                                    {
                                        ShowWinBox();

                                    }
                                    else
                                    {

                                        //We run as long as nobody loses, meaning noboy comes to an end.
                                        foreach (ISubSystem thing in mSubSystems.Values)
                                        {
                                            thing.Update();

                                        }

                                        if (!mCat.PracticeMode)
                                        {
                                            //Handle disco sun blink
                                            if (mCat.State == CatState.Alive &&TimeManager.CurrentTime - 0.345 > mLastDiscoBlink)
                                            {
                                                // Blinks every 0.345 s while the cat is alive. The
                                                // sun jumps to 105% of its base size and then
                                                // shrinks at 4 units per second until the next blink
                                                // or ResetSun.
                                                mLastDiscoBlink = TimeManager.CurrentTime;
                                                mSun.ScaleX = mSunBaseScaleX * 1.05f;
                                                mSun.ScaleY = mSunBaseScaleY * 1.05f;
                                                mSun.ScaleXVelocity = -4f;
                                                mSun.ScaleYVelocity = -4f;
                                            }


                                            // Play time is counted only outside practice mode.
                                            mPlayTime += TimeManager.SecondDifference;

                                            // Scores at most once per frame, once more than 0.01 s
                                            // of play time has passed, and only while the cat is
                                            // alive and moving right. At 60 frames per second each
                                            // frame adds about 0.0167 s, so one point per frame,
                                            // or two in rainbow mode.
                                            if ((mPlayTime > mLastTimerUpdate + 0.01) && mCat.State == CatState.Alive && mCat.XVelocity > 0)
                                            {
                                                UpdateScore(mCat.RainbowMode ? 2 : 1);

                                                mLastTimerUpdate = mPlayTime;

                                                // The builder is reused and the text refreshed from it
                                                mTimerBuilder.Length = 0;
                                                mTimerBuilder.AppendFormat("Score: {0:000000}", mScore);
                                                mScoreText.DisplayText = mTimerBuilder.ToString();
                                                mScoreText.SetPixelPerfectScale(SpriteManager.Camera);

                                                mStageText.SetPixelPerfectScale(SpriteManager.Camera);
                                            }

                                        }

                                    }
                                }


                            }

                            //Check Pause
                            CheckPause(false);

                            break;


                        // This state is entered only through ShowLoadingAnimation, and the load is
                        // held back while the guide is open.
                        case LevelState.LoadingAnimation:

                            if (!Guide.IsVisible)
                            {
                                StartAsyncLoad(mNextScreen);
                            }
                            break;

                        case LevelState.Outro:


                            // With the box's AlphaRate of 0.7 this takes about 1.4 s. The game is
                            // then paused without the pause window, and Exit waits for a button.
                            if (mWinBoxSprite.Visible && mWinBoxSprite.Alpha > 0.99f)
                            {

                                mLevelState = LevelState.Exit;
                                PauseGame(PauseType.Neutral, false);
                            }


                            break;

                        case LevelState.Exit:


                            HandleExit();

                            break;


                     

                    }


                    break;
            }

            //call the screen's Activity.
            base.Activity(firstTimeCalled);
        }

        /// <summary>
        /// Marks the cat's current position as the respawn point, since Reset reads the
        /// checkpoint's visibility and position. Each call moves the point, sets its spin and plays
        /// the sound.
        /// </summary>
        public void UpdateCheckPoint()
        {
            SoundManager.Instance.PlaySoundFx(mCheckpointSound, true);
            mCheckPoint.Visible = true;
            mCheckPoint.RotationZVelocity = -2f;
            mCheckPoint.Position = mCat.Position;
        }


        /// <summary>
        /// Mountain 1 sits at -0.07 times camera X relative to the camera, and 2 and 3 follow one
        /// full width apart (2 * ScaleX, since scales are half-widths). Because they ride on the
        /// camera, after the camera moves 1000 units they have slipped 70 units left on screen, so
        /// they scroll at 7% of camera speed.
        /// </summary>
        public void ResetParallax()
        {
            mMountains1.RelativeX = SpriteManager.Camera.X * -0.07f;
            mMountains2.RelativeX = mMountains1.RelativeX + mMountains1.ScaleX *2;
            mMountains3.RelativeX = mMountains2.RelativeX + mMountains2.ScaleX *2;
        }

        /// <summary>
        /// Same placement as ResetParallax, but only while the camera moves right. Any other
        /// movement leaves the mountains in place until the next reset.
        /// </summary>
        public void UpdateParallax()
        {
            // camera parallax
            if (SpriteManager.Camera.Velocity.X > 0)
            {
                mMountains1.RelativeX = SpriteManager.Camera.X * -0.07f;

                mMountains2.RelativeX = mMountains1.RelativeX + mMountains1.ScaleX * 2;
                mMountains3.RelativeX = mMountains2.RelativeX + mMountains2.ScaleX *2;
            }
        }

        /// <summary>
        /// Respawns the cat after a death. In normal play it costs a life, and when LooseLife
        /// reports none left it stops the cat and ends the run through ShowWinBox instead. In
        /// practice mode an attempt is counted instead. The respawn uses the checkpoint if one is
        /// visible, otherwise the stage start.
        /// </summary>
        public void Reset()
        {
            if (!mCat.PracticeMode)
            {
                if (!LifesBar.LooseLife())
                {
                    mCat.XVelocity = 0f;
                    mCat.YVelocity = 0f;
                    mCat.Acceleration.Y = 0f;
                    mCat.RainbowMode = false;
                    ShowWinBox();
                    return;
                }
            }
            else
            {
                mAttempts++;
                mTimerBuilder.Length = 0;
                mTimerBuilder.AppendFormat("Practice Mode ( Attempt: {0:00000} )", mAttempts);
                mScoreText.DisplayText = mTimerBuilder.ToString();
                mScoreText.SetPixelPerfectScale(SpriteManager.Camera);

            }

            SpriteManager.Camera.XVelocity = 0f;

            mCat.XVelocity = mCat.BaseVelocity;
            mCat.YVelocity = 0f;

            //Recreate Stage and Position
            if (mCheckPoint.Visible)
            {
                // Keeps the 475-unit camera lead from the start layout (-275 minus -750) at the
                // checkpoint's X; Y and Z match the start camera.
                Vector3 camPos = new Vector3(mCheckPoint.Position.X + 475f, -275f, 800f);
                SpriteManager.Camera.Position = camPos;
                StageManager.Instance.ManageCurrentStage();
                mCat.LastCameraStartPosition = camPos;
                mCat.Position = mCheckPoint.Position;
            }
            else
            {
                SpriteManager.Camera.Position = mCameraStartPos;
                StageManager.Instance.ManageCurrentStage();
                mCat.LastCameraStartPosition = mCameraStartPos;
                mCat.Position = mPlayerStartPos;
            }

            ResetParallax();
            ResetSun();
            mCat.RainbowMode = false;
            mCat.State = CatState.Alive;
            // Runs a bounce collision of the stage's collision map against the cat's shape, with
            // masses 1 and 0 and elasticity 0, before play resumes at the respawn point.
            StageManager.Instance.CurrentStage.CollisionMap.CollideAgainstBounce(mCat.CollisionShape, 1f, 0, 0);
            // Music is restarted because ShowWinBox or earlier play may have stopped or changed
            // it.
            SoundManager.Instance.StartMusic(mCat.PracticeMode ? mPracticeMusic : StageManager.Instance.CurrentStage.BgMusic, true);
        }


        private void ShowLoadingAnimation()
        {
            this.mLevelState = LevelState.LoadingAnimation;
            mLoadingBoxSprite.Visible = true;
        }

        /// <summary>
        /// Polls player 0 after a run ends. A restarts normal play and B leaves for the menu. Outro
        /// paused the game before Exit, so the PauseGame call here resumes it.
        /// </summary>
        public void HandleExit()
        {

            PlayerManager.Instance.Players[0].ResetRumbleController();
            if (PlayerManager.Instance.Players[0] != null && PlayerManager.Instance.Players[0].Controller.IsConnected)
            {
    
                if (PlayerManager.Instance.Players[0].Controller.ButtonPushed(Xbox360GamePad.Button.A))
                {
                    PauseGame(PauseType.Neutral, false);
                    mWinBoxSprite.Visible = false;
                    mBlackBgOverlay.Visible = false;
                    // Restores the notice fade so the next notices disappear again.
                    mMainNoticeText.AlphaRate = -0.5f;

                    SwitchPracticeMode(false);

                }
                else if (PlayerManager.Instance.Players[0].Controller.ButtonPushed(Xbox360GamePad.Button.B))
                {
                    ExitToMenu();

                }
            }
        }

        /// <summary>
        /// Ends a run: stops the cat's animation and the music, fades in the overlay (AlphaRate 2,
        /// about 0.5 s) and the win box (0.7, about 1.4 s), and enters Outro. Outside trial mode it
        /// saves game data and, for a non-guest gamer, offers mScore to the Live or the local
        /// high-score list. Only an accepted score refreshes stats, clears mNewHighscore and saves
        /// scores.
        /// </summary>
        public void ShowWinBox()
        {
           
            ((Catgame)FlatRedBallServices.Game).Bloom.WarpEnabled = false;
            mCat.CatSprite.Animate = false;
            mCat.CompanionSprite.Animate = false;
            mCat.EnableWarp = false;
            SoundManager.Instance.StopMusic();
            mWinBoxSprite.Visible = true;
            mWinBoxSprite.Alpha = 0;
            mWinBoxSprite.AlphaRate = 0.7f;
            mBlackBgOverlay.Visible = true;
            mBlackBgOverlay.Alpha = 0;
            mBlackBgOverlay.AlphaRate = 2f;
            this.mLevelState = LevelState.Outro;

            //Save stats in Game and Highscore
            if (!Guide.IsTrialMode)
            {
                StorageManager.Instance.SaveGameData();
                SignedInGamer gamer = SignedInGamer.SignedInGamers[(Microsoft.Xna.Framework.PlayerIndex)PlayerManager.Instance.Players[0].Index];
                if (gamer != null && !gamer.IsGuest)
                {
                    if (gamer.IsSignedInToLive)
                    {
                        
                        if(HighScoreManager.Instance.AddScore(gamer, mScore))
                        {
                            // The flag selects Live stats (true) or local stats (false) in the
                            // pause window.
                            mPauseWindow.UpdateStats(true);
                            mNewHighscore = false;
                            StorageManager.Instance.SaveScores();
                           
                            mPauseWindow.UpdateStats(true);

                            
                        }
                    }
                    else
                    {
                        if(HighScoreManager.Instance.AddLocalScore(gamer, mScore))
                        {
                            mPauseWindow.UpdateStats(false);
                            mNewHighscore = false;
                            StorageManager.Instance.SaveLocalScores();

                            mPauseWindow.UpdateStats(false);
                        }
                    }

                }
                
                
            }
        }



        /// <summary>
        /// Handles pause input on each Intro and Running frame. While paused, Back exits to the
        /// menu (unless msgPause) and A resumes. Start, RightShoulder with no pause window open and
        /// no msgPause, or a controller connecting or disconnecting toggles the pause with the
        /// window. The guide opening pauses without the window, and closing it resumes that pause.
        /// </summary>
        public void CheckPause(bool msgPause)
        {

            if (mPaused)
            {
                if (!msgPause)
                {
                    foreach (Player player in PlayerManager.Instance.Players)
                    {


                        if (player != null && player.Type == PlayerType.Human &&
                               player.Controller.IsConnected && player.Controller.ButtonPushed(Xbox360GamePad.Button.Back))
                        {
                            ExitToMenu();
                            return;  
                        }
                    }
                }

                // PauseGame toggles, so with mPaused true this call resumes play.
                foreach (Player player in PlayerManager.Instance.Players)
                {

                    if (player != null && player.Type == PlayerType.Human &&
                           player.Controller.IsConnected &&
                            player.Controller.ButtonPushed(Xbox360GamePad.Button.A))
                    {
                        SoundManager.Instance.PlaySoundFx(mPauseSound,true);

                        PauseGame(PauseType.PauseBox, true);
                        return;
                        
                    }

                }
            }

            foreach (Player player in PlayerManager.Instance.Players)
            {
                
                // The first matching human player decides, and the return stops the guide check
                // for this frame.
                if (player != null && ((player.Type == PlayerType.Human && 
                    ( player.Controller.IsConnected &&
                    (player.Controller.ButtonPushed(Xbox360GamePad.Button.Start)
                    || (player.Controller.ButtonPushed(Xbox360GamePad.Button.RightShoulder) && !mPauseWindow.Visible && !msgPause))))
                    
                    || (player.Type == PlayerType.Human && 
                    (player.Controller.WasDisconnectedThisFrame || player.Controller.WasConnectedThisFrame))))
                {
                    SoundManager.Instance.PlaySoundFx(mPauseSound,true);
                    PauseGame(PauseType.PauseBox, true);
                    return;
                }
                    
            }

            //Check for Guide
            if (Guide.IsVisible && !mGuidePause)
            {
                if (!mPaused)
                {
                    // A guide pause is taken only if the game was not already paused, so closing
                    // the guide never resumes a pause the player started.
                    mGuidePause = true;
                    PauseGame(PauseType.Neutral, true);
                }
            }
            else if (!Guide.IsVisible  && mGuidePause)
            {
                mGuidePause = false;
                // Toggles back, resuming the guide pause.
                PauseGame(PauseType.Neutral, true);
            }
        }

        /// <summary>
        /// Pauses or unpauses the game
        /// </summary>
        public void PauseGame(PauseType ptype, bool saveFrbState)
        {
            // Pausing resets rumble and, for PauseBox, shows the overlay and the pause window,
            // with stats for a non-guest gamer. It then pauses any playing music and hands the
            // engine pause to PauseManager. Resuming hides the window and overlay and restarts
            // paused music.
            if (!mPaused)
            {
                PlayerManager.Instance.Players[0].ResetRumbleController();
                //Since we don´t want to pause the InputManager
                // we manually set the screens to the window
                if (ptype == PauseType.PauseBox)
                {
                    mBlackBgOverlay.Visible = true;
                    mBlackBgOverlay.Alpha = 1f;
                    SignedInGamer gamer = SignedInGamer.SignedInGamers[(Microsoft.Xna.Framework.PlayerIndex)PlayerManager.Instance.Players[0].Index];
                    if (gamer != null && !gamer.IsGuest)
                    {
                        mPauseWindow.UpdateStats(gamer.IsSignedInToLive);
                    }
                    
                    mPauseWindow.Visible = true;
                }

                if (SoundManager.Instance.CurrentMusic != null && SoundManager.Instance.CurrentMusic.IsPlaying)
                    SoundManager.Instance.CurrentMusic.Pause();


                PauseManager.Instance.HandlePause(saveFrbState);


            }
            else
            {
                mPauseWindow.Visible = false;
                mBlackBgOverlay.Visible = false;

                PauseManager.Instance.HandleUnPause();
                // Shifts both countdown deadlines later by PauseManager.LastPauseDiff, in step
                // with the pause time PauseManager reports.
                mNextCountDownUpdate += PauseManager.Instance.LastPauseDiff;
                mCountDownFinished += PauseManager.Instance.LastPauseDiff;

                if (SoundManager.Instance.CurrentMusic != null && SoundManager.Instance.CurrentMusic.IsPaused)
                    SoundManager.Instance.CurrentMusic.Play();
              
            }

            //Toggle paused
            mPaused = !mPaused;
        }

        /// <summary>
        /// Starts leaving for the main menu. It saves outside trial mode, clears the stage, hides
        /// the cat with its accessories and the boxes, and switches to LoadingAnimation. Activity
        /// then passes the main menu's type name to StartAsyncLoad.
        /// </summary>
        public void ExitToMenu()
        {
            if (!Guide.IsTrialMode)
            {
                StorageManager.Instance.SaveGameData();
            }

            StageManager.Instance.ClearCurrentStage();

            SpriteManager.Camera.XVelocity = 0f;

            mCat.CatSprite.Visible = false;
            mCat.CompanionSprite.Visible = false;
            mCat.TopHat.Visible = false;
            mCat.Monocle.Visible = false;

            mWinBoxSprite.Visible = false;
            mPauseWindow.Visible = false;
            mLoadingBoxSprite.Visible = true;
            ShowLoadingAnimation();
            ((Catgame)FlatRedBallServices.Game).Bloom.WarpEnabled = false;
            mNextScreen = typeof(MainMenuScreen).FullName;
        }

        /// <summary>
        /// Unsubscribes the sign-out handler, resets and removes the particle batch, and clears the
        /// stage. It removes the background and HUD sprites, texts and layers before base.Destroy,
        /// then cleans up items, players and pause registrations.
        /// </summary>
        public override void Destroy()
        {
            mCat = null;

            SignedInGamer.SignedOut -= new EventHandler<SignedOutEventArgs>(this.SignedOutHandler);

            ParticleManager.Instance.Reset();
            // Particles are unpaused so that a later screen does not inherit a paused particle
            // engine.
            ParticleManager.Instance.UnPause(0);
            

            SpriteManager.RemoveDrawableBatch(ParticleManager.Instance);

            StageManager.Instance.ClearCurrentStage();
            
            LifesBar.RemoveFromManagers();

            mCheckPoint.RemoveFromManagers();

            mPauseWindow.RemoveFromManagers();


            SpriteManager.RemoveSprite(mBackGround);
            SpriteManager.RemoveSprite(mBackGround2);
            SpriteManager.RemoveSprite(mMountains1);
            SpriteManager.RemoveSprite(mMountains2);
            SpriteManager.RemoveSprite(mMountains3);
            SpriteManager.RemoveSprite(mSun);
            SpriteManager.RemoveSprite(mSunVortex);
            SpriteManager.RemoveSprite(mRainbow);
            SpriteManager.RemoveSprite(mLoadingBoxSprite);
            SpriteManager.RemoveSprite(mBlackBgOverlay);
            SpriteManager.RemoveSprite(mWinBoxSprite);
            SpriteManager.RemoveSprite(mScoreBackDrop);
            SpriteManager.RemoveSprite(mTacheStar);
            SpriteManager.RemoveSprite(mTacheStar2);

            TextManager.RemoveText(mScoreText);
            TextManager.RemoveText(mMainNoticeText);
            TextManager.RemoveText(mStageText);

            SoundManager.Instance.StopMusic();

            foreach (Layer layer in this.Layers)
            {
                SpriteManager.RemoveLayer(layer);
            }

            base.Destroy();

            ItemFactory.Instance.cleanUp();
            PlayerManager.Instance.cleanUp();
            PauseManager.Instance.ClearAll();

            // Set by the sign-out handler; runs last, after PlayerManager cleanup.
            if (mSignedOutExit)
                PlayerManager.Instance.Players[0] = null;

        }
        #endregion

        
        #endregion

        public Text MainNoticeText
        {
            get { return mMainNoticeText; }
        }

        /// <summary>
        /// Exposes the checkpoint; UpdateCheckPoint is the method that moves it.
        /// </summary>
        public CheckPoint CheckPoint
        {
            get { return mCheckPoint; }
        }
        /// <summary>
        /// Setting this changes no text. The score line shows attempts only after Reset or
        /// SwitchPracticeMode rewrites it.
        /// </summary>
        public int Attempts
        {
            get { return mAttempts; }
            set { mAttempts = value; }
        }

        /// <summary>
        /// Setting this loads nothing. NextStage and SwitchPracticeMode read it when calling
        /// ChangeStage with Stage - 1.
        /// </summary>
        public int Stage
        {
            get { return mStage; }
            set { mStage = value; }
        }

        public LifesBar LifesBar
        {
            get { return mLifesBar; }
        }

        /// <summary>
        /// ToggleRainbowMode reads this when rainbow mode turns on. Changing it leaves stars
        /// already shown as they are.
        /// </summary>
        public bool TacheUnlocked
        {
            get { return mTacheUnlocked; }
            set { mTacheUnlocked = value; }
        }
    }
}
