// Stand-in for FlatRedBall's FlatRedBallServices, GraphicsOptions and TimeManager (FlatRedBall engine,
// not served): keeps the game and device, loads placeholders for missing art, advances time, runs
// instructions and moves managed objects each frame; draws only the drawable batches.
using System;
using System.Collections.Generic;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using FlatRedBall.ManagedSpriteGroups;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FlatRedBall
{
    public static class FlatRedBallServices
    {
        private static Game mGame;
        private static GraphicsDeviceManager mGraphicsDeviceManager;
        private static Texture2D mBlankTexture;
        private static readonly GraphicsOptions mGraphicsOptions = new GraphicsOptions();

        public static Game Game { get { return mGame; } }

        public static GraphicsDevice GraphicsDevice
        {
            get { return mGame == null ? null : mGame.GraphicsDevice; }
        }

        public static GraphicsOptions GraphicsOptions { get { return mGraphicsOptions; } }

        public static Random Random { get; set; }

        public static string GlobalContentManager { get { return "Global"; } }

        internal static GraphicsDeviceManager GraphicsDeviceManager { get { return mGraphicsDeviceManager; } }

        public static void InitializeFlatRedBall(Game game, GraphicsDeviceManager graphics)
        {
            mGame = game;
            mGraphicsDeviceManager = graphics;
            Random = new Random();

            // Every texture is this one white 64 by 64 image, whatever name is asked for, while
            // FlatRedBall loads the named file's own image.
            mBlankTexture = new Texture2D(game.GraphicsDevice, 64, 64);
            Color[] white = new Color[64 * 64];
            for (int i = 0; i < white.Length; i++)
                white[i] = Color.White;
            mBlankTexture.SetData(white);

            SpriteManager.Camera = new Camera("Global");
        }

        public static T Load<T>(string name)
        {
            return Load<T>(name, GlobalContentManager);
        }

        /// <summary>
        /// No art or scenes ship: textures are the shared blank placeholder, scenes are empty and
        /// shape collections are empty. Anything else goes to the game's ContentManager.
        /// </summary>
        public static T Load<T>(string name, string contentManagerName)
        {
            if (typeof(T) == typeof(Texture2D))
                return (T)(object)mBlankTexture;
            if (typeof(T) == typeof(Scene))
            {
                Scene scene = new Scene();
                // The placeholder scene holds one new SpriteGrid rather than nothing, whereas
                // FlatRedBall fills a loaded scene from its file.
                scene.SpriteGrids.Add(new SpriteGrid());
                return (T)(object)scene;
            }
            if (typeof(T) == typeof(FlatRedBall.Math.Geometry.ShapeCollection))
                return (T)(object)new FlatRedBall.Math.Geometry.ShapeCollection();
            // Here contentManagerName is ignored and the game's single ContentManager loads
            // everything else, while FlatRedBall keeps content in the manager with the given name.
            return mGame.Content.Load<T>(name);
        }

        public static void Update(GameTime gameTime)
        {
            TimeManager.Update(gameTime);
            FlatRedBall.Input.InputManager.Update();
            InstructionManager.Update();

            if (!InstructionManager.IsEnginePaused)
            {
                float dt = TimeManager.SecondDifference;
                SpriteManager.Update(dt);
                TextManager.Update(dt);
                FlatRedBall.Math.Geometry.ShapeManager.Update();
            }
        }

        public static void Draw()
        {
            GraphicsDevice.Clear(SpriteManager.Camera.BackgroundColor);
            foreach (IDrawableBatch batch in new List<IDrawableBatch>(SpriteManager.DrawableBatches))
                batch.Draw(SpriteManager.Camera);
        }
    }

    public class GraphicsOptions
    {
        public void SetResolution(int width, int height)
        {
            GraphicsDeviceManager gdm = FlatRedBallServices.GraphicsDeviceManager;
            gdm.PreferredBackBufferWidth = width;
            gdm.PreferredBackBufferHeight = height;
            gdm.ApplyChanges();
            if (SpriteManager.Camera != null)
                SpriteManager.Camera.MeasureBackBuffer();
        }
    }

    public static class TimeManager
    {
        public static double CurrentTime { get; private set; }
        public static float SecondDifference { get; private set; }
        public static float LastSecondDifference { get; private set; }

        internal static void Update(GameTime gameTime)
        {
            LastSecondDifference = SecondDifference;
            SecondDifference = (float)gameTime.ElapsedGameTime.TotalSeconds;
            CurrentTime += gameTime.ElapsedGameTime.TotalSeconds;
        }

        public static double SecondsSince(double time)
        {
            return CurrentTime - time;
        }
    }
}
