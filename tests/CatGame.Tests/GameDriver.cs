using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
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
    }
}
