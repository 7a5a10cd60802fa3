using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using EasyStorage;
using System.IO.IsolatedStorage;
using CatGame.Objects.Game;
using CatGame.Objects.Game.Stages;
using CatGame.Screens;
using CatGame.Screens.Base;
using CatGame.Screens.Levels;
using FlatRedBall.Input;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CatGame.Tests
{
    /// <summary>
    /// One Catgame serves the whole test run (its managers are singletons). It lives on one
    /// thread of its own, which owns the window and GL context; tests hand it work and step it
    /// with set time steps. Isolated storage goes to a temporary HOME.
    /// </summary>
    public static class GameDriver
    {
        public const float Step = 1f / 60f;

        private static readonly BlockingCollection<Action> sWork = new BlockingCollection<Action>();
        private static readonly MethodInfo sUpdate = typeof(Game).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
        private static Catgame sGame;
        private static TimeSpan sTotal;

        [ModuleInitializer]
        internal static void UseTemporaryHome()
        {
            string home = Path.Combine(Path.GetTempPath(), "catgame-tests-" + Environment.ProcessId);
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        }

        static GameDriver()
        {
            new Thread(() =>
            {
                foreach (Action work in sWork.GetConsumingEnumerable())
                    work();
            }) { IsBackground = true, Name = "game" }.Start();
        }

        public static Catgame Game
        {
            get { return sGame; }
        }

        /// <summary>Runs work on the game's thread and waits for it; the first call starts the game.</summary>
        public static void Run(Action action)
        {
            if (sGame == null)
            {
                RunOnGameThread(() =>
                {
                    sGame = new Catgame();
                    sGame.RunOneFrame();
                });
            }
            RunOnGameThread(action);
        }

        private static void RunOnGameThread(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                sWork.Add(() =>
                {
                    try { action(); }
                    catch (TargetInvocationException e) { error = e.InnerException; }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static T Run<T>(Func<T> func)
        {
            T result = default(T);
            Run(() => { result = func(); });
            return result;
        }

        /// <summary>Steps the game by count frames of the given length, as the game loop would.</summary>
        public static void Frames(int count, float seconds = Step)
        {
            Run(() =>
            {
                for (int i = 0; i < count; i++)
                {
                    TimeSpan elapsed = TimeSpan.FromSeconds(seconds);
                    sTotal += elapsed;
                    sUpdate.Invoke(sGame, new object[] { new GameTime(sTotal, elapsed) });
                }
            });
        }

        /// <summary>Steps frames until the condition holds (checked on the game thread), at most maxSeconds of game time.</summary>
        public static bool Until(Func<bool> condition, float maxSeconds = 10f)
        {
            for (float t = 0; t < maxSeconds; t += Step)
            {
                if (Run(condition))
                    return true;
                Frames(1);
            }
            return Run(condition);
        }

        /// <summary>Pushes a button on a pad for one frame, then releases it.</summary>
        public static void Press(Xbox360GamePad.Button button, int pad = 0)
        {
            Hold(button, true, pad);
            Frames(1);
            Hold(button, false, pad);
            Frames(1);
        }

        public static void Hold(Xbox360GamePad.Button button, bool down, int pad = 0)
        {
            Run(() => InputManager.Xbox360GamePads[pad].SetButtonDown(button, down));
        }

        /// <summary>Reads a private field of the game's own objects.</summary>
        public static T Field<T>(object target, string name)
        {
            Type type = target.GetType();
            FieldInfo field = null;
            for (; field == null && type != null; type = type.BaseType)
                field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            return (T)field.GetValue(target);
        }
    
        /// <summary>
        /// Brings the game to the main menu with pad 0 claimed as player one (signing in the local
        /// profile through the guide when none is), in trial, with the menu taking input.
        /// </summary>
        public static MainMenuScreen Menu()
        {
            Run(() => Guide.SimulateTrialMode = true);
            Assert.True(Until(() => ScreenManager.CurrentScreen is MainMenuScreen || ScreenManager.CurrentScreen is GameScreen, 30f));
            if (ScreenManager.CurrentScreen is GameScreen game)
            {
                Run(() => game.ExitToMenu());
                Assert.True(Until(() => ScreenManager.CurrentScreen is MainMenuScreen, 30f));
            }
            var menu = (MainMenuScreen)ScreenManager.CurrentScreen;
            Frames(2);
            for (int i = 0; i < 2 && Run(() => PlayerManager.Instance.Players[0] == null); i++)
                Press(Xbox360GamePad.Button.Start);
            Assert.NotNull(PlayerManager.Instance.Players[0]);
            Assert.Equal(MainMenuScreen.InputState.Main, menu.MainInputState);
            return menu;
        }

        /// <summary>Moves the main menu's selection to the given entry (0 Start Game ... 5 Exit).</summary>
        public static void Select(MainMenuScreen menu, int entry)
        {
            object window = Field<object>(menu, "mMainMenuWindow");
            while (Field<int>(window, "mSelection") != entry)
                Press(Xbox360GamePad.Button.DPadUp);
        }

        /// <summary>
        /// Starts a game from the main menu as a player would (Start Game, A), lays ground under
        /// the whole first stage and waits until the countdown has begun.
        /// </summary>
        public static GameScreen StartGame()
        {
            MainMenuScreen menu = Menu();
            Select(menu, 0);
            Press(Xbox360GamePad.Button.A);
            Assert.True(Until(() => ScreenManager.CurrentScreen is GameScreen, 30f));
            var game = (GameScreen)ScreenManager.CurrentScreen;
            Ground();
            return game;
        }

        /// <summary>Steps until the countdown has said "Go!" and the cat runs.</summary>
        public static void UntilRunning(GameScreen game)
        {
            Assert.True(Until(() => Field<LevelState>(game, "mLevelState") == LevelState.Running, 5f));
        }

        /// <summary>
        /// Lays one ground rectangle (top at Y -470, the cat's start standing height) under the
        /// current stage, where no stage scene or collision map ships. Stages keep their maps for
        /// the whole run, so a stage gets its ground once.
        /// </summary>
        public static AxisAlignedRectangle Ground()
        {
            return Run(() =>
            {
                ShapeCollection map = StageManager.Instance.CurrentStage.CollisionMap;
                if (map.AxisAlignedRectangles.Count > 0)
                    return map.AxisAlignedRectangles[0];
                var ground = new AxisAlignedRectangle { X = 0, Y = -520, ScaleX = 100000, ScaleY = 50 };
                map.AxisAlignedRectangles.Add(ground);
                return ground;
            });
        }

        /// <summary>Adds a shape to one of the current stage's maps; dispose removes it again.</summary>
        public static IDisposable Place(Func<Stage, ShapeCollection> map, AxisAlignedRectangle shape)
        {
            ShapeCollection target = Run(() => map(StageManager.Instance.CurrentStage));
            Run(() => target.AxisAlignedRectangles.Add(shape));
            return new Removal(() => Run(() => target.AxisAlignedRectangles.Remove(shape)));
        }

        public const string Container = "Ep1cCatG4me";

        /// <summary>Reads a file of the game's container through its save device; null when missing.</summary>
        public static byte[] ReadFile(string name)
        {
            var device = new IsolatedStorageSaveDevice();
            if (!device.FileExists(Container, name))
                return null;
            byte[] bytes = null;
            device.Load(Container, name, stream =>
            {
                var copy = new MemoryStream();
                stream.CopyTo(copy);
                bytes = copy.ToArray();
            });
            return bytes;
        }

        /// <summary>Writes the file through the game's save device, or deletes it for null.</summary>
        public static void WriteFile(string name, byte[] bytes)
        {
            var device = new IsolatedStorageSaveDevice();
            if (bytes != null)
            {
                device.SaveAsync(Container, name, stream => stream.Write(bytes, 0, bytes.Length));
                return;
            }
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (store.FileExists(Path.Combine(Container, name)))
                    store.DeleteFile(Path.Combine(Container, name));
            }
            Assert.False(device.FileExists(Container, name));
        }

        private sealed class Removal : IDisposable
        {
            private readonly Action mAction;
            public Removal(Action action) { mAction = action; }
            public void Dispose() { mAction(); }
        }
    }
}
