/*
 * Hosts the game: the constructor wires graphics, bloom post-processing, gamer services and
 * storage, and Initialize starts the FlatRedBall engine, audio and the game's singleton managers
 * before launching the first screen. Each frame, Update advances the engine, then screen and
 * awardment activity, and Draw starts bloom before the engine draws and lets the components draw
 * last.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using CatGame.PostProcessing;

namespace CatGame
{
    public class Catgame : Game
    {
        #region Fields
        private readonly GraphicsDeviceManager mGDM;
        private readonly BloomComponent mBloom;
        #endregion

        #region Properties
        public GraphicsDeviceManager GDM
        {
            get { return mGDM; }
        }

        public BloomComponent Bloom
        {
            get { return mBloom; }
        }
        #endregion

        #region Methods

        public Catgame()
        {
            mGDM = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            Components.Add(new GamerServicesComponent(this));
            // Create the bloom component and add it to the game components.
            mBloom = new BloomComponent(this);
            // Registering the bloom component in Components makes XNA update and draw it with the
            // game loop.
            Components.Add(Bloom);

            // This will select the bloom filter to be used.
            Bloom.Settings = BloomSettings.PresetSettings[0];
            // The save device is handed to the storage manager in the constructor, before
            // Initialize runs.
            var storageDevice = new EasyStorage.IsolatedStorageSaveDevice();
            Storage.StorageManager.Instance.InitDevice(storageDevice);
        }

        protected override void Initialize()
        {
            mGDM.PreferredBackBufferWidth = 1280;
            mGDM.PreferredBackBufferHeight = 720;
            mGDM.PreferMultiSampling = false;
            mGDM.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
            FlatRedBall.Graphics.Renderer.UseRenderTargets = false;

            // Engine setup comes before the camera, audio and resolution calls below, which use
            // FlatRedBall services.
            FlatRedBall.FlatRedBallServices.InitializeFlatRedBall(this, mGDM);

            FlatRedBall.SpriteManager.Camera.BackgroundColor = new Color(50, 50, 50);
            // With a variable time step, Update and Draw run once per frame using the real elapsed
            // time.
            IsFixedTimeStep = false;


            FlatRedBall.SpriteManager.Camera.ClearsDepthBuffer = false;

            Scores.HighScoreManager.Instance.Init(this);
            // When a gamer signs out, any running high-score sync is stopped.
            SignedInGamer.SignedOut += SignedOutEvent;

            FlatRedBall.Audio.AudioManager.Initialize("CatGameXACTContent//Audio//catgame.xgs", 
                "CatGameXACTContent//Audio//Wave Bank.xwb",
                "CatGameXACTContent//Audio//Sound Bank.xsb");

            // The configured resolution is applied after engine setup, so it takes over from the
            // 1280x720 preferred above.
            FlatRedBall.FlatRedBallServices.GraphicsOptions.SetResolution(Config.ConfigManager.Instance.ResX, Config.ConfigManager.Instance.ResY);

            Awardments.AwardmentManager.Instance.Init(FlatRedBall.FlatRedBallServices.GlobalContentManager);
            Sounds.SoundManager.Instance.Init();
            Objects.Game.Stages.StageManager.Instance.Init();

            Screens.Base.ScreenManager.WarnIfNotEmptyBetweenScreens = false;

            // The screen chain runs SplashScreen, then FrbSplashScreen, then MainMenuScreen, and
            // must be set before Start.
            Screens.FrbSplashScreen.NextScreen = typeof(Screens.MainMenuScreen).FullName;
            Screens.SplashScreen.NextScreen = typeof(Screens.FrbSplashScreen).FullName;

            Screens.Base.ScreenManager.Start(typeof(Screens.SplashScreen).FullName);

            base.Initialize();
        }

        private void SignedOutEvent(object sender, SignedOutEventArgs e)
        {
            Scores.HighScoreManager.Instance.StopSync(null, false);
        }

        protected override void Update(GameTime gameTime)
        {
            FlatRedBall.FlatRedBallServices.Update(gameTime);

            Screens.Base.ScreenManager.Activity();
            Awardments.AwardmentManager.Instance.Activity();

            // base.Update also updates the gamer services and bloom components.
            base.Update(gameTime);
        }



        protected override void Draw(GameTime gameTime)
        {
            // Bloom.BeginDraw is called before the engine draws the scene; base.Draw then runs the
            // bloom component's own draw.
            Bloom.BeginDraw();
            FlatRedBall.FlatRedBallServices.GraphicsDevice.BlendState = BlendState.AlphaBlend;
            FlatRedBall.FlatRedBallServices.Draw();
            base.Draw(gameTime);
        }
        #endregion
    }
}
