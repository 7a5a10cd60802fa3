/*
 * Drives the running main menu the way a player would, pressing pad buttons and checking what the
 * options, help, awards and exit-confirm windows do. Private window state is read by field name
 * through Field, and game-side values are read inside Run. Most tests also inspect the files the
 * menu writes: "options.dat" as XML and "gamedata.dat" as raw integers. Each test restores the
 * settings, unlock flags and file bytes it touched in a finally block and returns the menu to its
 * main state, so the next test starts from the same menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CatGame.Awardments;
using CatGame.Config;
using CatGame.Objects.Game;
using CatGame.Scores;
using CatGame.Screens;
using CatGame.Screens.Base;
using CatGame.Screens.Levels;
using CatGame.Screens.Windows;
using CatGame.Sounds;
using CatGame.Storage;
using EasyStorage;
using FlatRedBall;
using FlatRedBall.Audio;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static CatGame.Tests.GameDriver;
using Button = FlatRedBall.Input.Xbox360GamePad.Button;

namespace CatGame.Tests
{
    public class MenuWindowTests
    {

        [Fact]
        public void OptionsChangeVolumesAndVibrationAndBSavesThemForTheNextStart()
        {
            MainMenuScreen menu = Menu();
            ConfigManager cfg = ConfigManager.Instance;
            // The original settings are captured as a named tuple so the end of the test can
            // compare all three at once and the finally block can put them back.
            var orig = Run(() => (music: cfg.MusicVolume, fx: cfg.SoundFxVolume, vibration: cfg.Vibration));
            // The raw bytes are kept because pressing B rewrites the file; writing them back
            // afterwards makes the test leave no trace on disk.
            byte[] origFile = ReadFile("options.dat");
            var window = Field<OptionsWindow>(menu, "mOptionsWindow");
            var musicBar = Field<EnergyBar>(window, "mVolumeBar");
            var fxBar = Field<EnergyBar>(window, "mFxBar");
            Text vibrationLabel = Field<List<Text>>(window, "mMenuItems")[2];
            Sound music = Run(() => SoundManager.Instance.CurrentMusic);
            Sound step = Run(() => AudioManager.GetSound("step1"));
            Assert.True(Run(() => music.IsPlaying));
            try
            {
                Select(menu, 1);
                Press(Button.A);
                Assert.Equal(MainMenuScreen.InputState.Options, menu.MainInputState);
                Assert.True(Until(() => window.Position == window.ShownPos, 1f));

                OptionsRow(window, 0);
                // Eleven Left presses reach step 0 from any starting step in 0..10, because the
                // bar stops at 0. The next 12 Right presses stop at 10, and 7 Left presses then
                // give 10 - 7 = 3.
                Repeat(Button.DPadLeft, 11);
                // Step 0 must mute to -96, and the two checks that follow pin step 10 to 6 and
                // step 3 to -30.
                AssertVolume(0, -96f, () => cfg.MusicVolume, musicBar, music);
                Repeat(Button.DPadRight, 12);
                AssertVolume(10, 6f, () => cfg.MusicVolume, musicBar, music);
                Repeat(Button.DPadLeft, 7);
                AssertVolume(3, -30f, () => cfg.MusicVolume, musicBar, music);

                OptionsRow(window, 1);
                // Same walk on the effects row: clamped down to 0, then 4 Right presses give step
                // 4, which the test expects as -20 on the "step1" effect.
                Repeat(Button.DPadLeft, 11);
                AssertVolume(0, -96f, () => cfg.SoundFxVolume, fxBar, step);
                Repeat(Button.DPadRight, 4);
                AssertVolume(4, -20f, () => cfg.SoundFxVolume, fxBar, step);
                // Changing the effects row must leave the music at the -30 set on the row above.
                Assert.Equal(-30f, Run(() => music.Variables["Volume"]));

                OptionsRow(window, 2);
                // One Right press on the vibration row flips the flag, and the label text follows
                // the new value.
                Press(Button.DPadRight);
                Assert.Equal(!orig.vibration, Run(() => cfg.Vibration));
                Assert.Equal("Vibration  " + (orig.vibration ? "Off" : "On"), Run(() => vibrationLabel.DisplayText));

                Press(Button.B);
                Assert.Equal(MainMenuScreen.InputState.Main, menu.MainInputState);
                Assert.True(Until(() => window.Position == window.HiddenPos, 1f));
                // B both closes the window and saves. The file is parsed as XML with an
                // OptionsSaveData root holding the music and effect steps and the vibration flag.
                XElement saved = XDocument.Load(new MemoryStream(ReadFile("options.dat"))).Root;
                Assert.Equal("OptionsSaveData", saved.Name.LocalName);
                Assert.Equal("3", saved.Element("MusicVolume").Value);
                Assert.Equal("4", saved.Element("SoundFxVolume").Value);
                Assert.Equal(!orig.vibration, bool.Parse(saved.Element("Vibration").Value));

                // The in-memory settings are overwritten with other values first, so the asserts
                // below can only pass if LoadOptions really restored 3, 4 and the flipped flag
                // from the file. UpdateVolumes runs again after the load to push them onto the
                // sounds.
                Run(() =>
                {
                    cfg.MusicVolume = 10;
                    cfg.SoundFxVolume = 10;
                    cfg.Vibration = orig.vibration;
                    SoundManager.Instance.UpdateVolumes();
                    StorageManager.Instance.LoadOptions();
                    SoundManager.Instance.UpdateVolumes();
                });
                Assert.Equal((3, 4, !orig.vibration), Run(() => (cfg.MusicVolume, cfg.SoundFxVolume, cfg.Vibration)));
                Assert.Equal(-30f, Run(() => music.Variables["Volume"]));
                // "coin" was never touched by the test, so its -20 shows the loaded effects step
                // reaches every effect, not just the one watched above.
                Assert.Equal(-20f, Run(() => AudioManager.GetSound("coin").Variables["Volume"]));

                Press(Button.A);
                Assert.Equal(MainMenuScreen.InputState.Options, menu.MainInputState);
                // The window opens again with the selection still on the vibration row, so one
                // Right press flips the flag back.
                Press(Button.DPadRight);
                OptionsRow(window, 1);
                // Walks the effects step from 4 back to the original. For example, an original of
                // 7 takes 3 Right presses and an original of 1 takes 3 Left presses.
                Repeat(orig.fx > 4 ? Button.DPadRight : Button.DPadLeft, Math.Abs(orig.fx - 4));
                OptionsRow(window, 0);
                Repeat(orig.music > 3 ? Button.DPadRight : Button.DPadLeft, Math.Abs(orig.music - 3));
                // This second B saves the original values as well. The finally block then writes
                // back the exact original bytes anyway.
                Press(Button.B);
                Assert.Equal(orig, Run(() => (cfg.MusicVolume, cfg.SoundFxVolume, cfg.Vibration)));
                Assert.Equal((orig.music, orig.fx), Run(() => (musicBar.Current, fxBar.Current)));
            }
            finally
            {
                // Runs even after a failed assert: the window is closed first, then the settings
                // and sound volumes are reset, then the file bytes are restored.
                Recover(menu);
                Run(() =>
                {
                    cfg.MusicVolume = orig.music;
                    cfg.SoundFxVolume = orig.fx;
                    cfg.Vibration = orig.vibration;
                    SoundManager.Instance.UpdateVolumes();
                });
                WriteFile("options.dat", origFile);
            }
        }

        [Fact]
        public void AVisibleBarBuiltWithoutPointsOrPercentageShowsNeitherText()
        {
            Menu();
            // The test name says this bar is visible and built with neither points nor percentage
            // text; both text sprites must therefore stay hidden.
            EnergyBar bar = Run(() => new EnergyBar(@"Content\sprite\barEmpty", @"Content\sprite\barFull", 200, 25, 10, 5,
                Vector3.One, true, false, false, FlatRedBallServices.GlobalContentManager));
            Assert.False(Run(() => Field<Text>(bar, "mCurrentPoints").Visible));
            Assert.False(Run(() => Field<Text>(bar, "mPercentage").Visible));
        }

        [Fact]
        public void HelpSlidesInAndBSlidesItOut()
        {
            MainMenuScreen menu = Menu();
            var help = Field<HelpWindow>(menu, "mHelpWindow");
            Assert.Equal(help.HiddenPos, Run(() => help.Position));

            try
            {
                Select(menu, 2);
                Press(Button.A);
                Assert.Equal(MainMenuScreen.InputState.Help, menu.MainInputState);
                // Right after A the window is between its hidden and shown depths, at least one
                // unit away from each end, so it slides in rather than jumping.
                Assert.InRange(Run(() => help.Z), help.ShownPos.Z + 1f, help.HiddenPos.Z - 1f);
                Assert.True(Until(() => help.Position == help.ShownPos, 1f));
                // After 30 more frames it must still sit exactly at the shown position, so the
                // slide stops there and does not overshoot.
                Frames(30);
                Assert.Equal(help.ShownPos, Run(() => help.Position));

                Press(Button.B);
                Assert.Equal(MainMenuScreen.InputState.Main, menu.MainInputState);
                Assert.InRange(Run(() => help.Z), help.ShownPos.Z + 1f, help.HiddenPos.Z - 1f);
                Assert.True(Until(() => help.Position == help.HiddenPos, 1f));
            }
            finally
            {
                Recover(menu);
            }
        }

        [Fact]
        public void AwardsWindowListsEveryAwardLockedOrUnlockedAndBClosesIt()
        {
            MainMenuScreen menu = Menu();
            var window = Field<AwardsWindow>(menu, "mAwardsWindow");

            try
            {
                Select(menu, 4);
                Press(Button.A);
                Assert.Equal(MainMenuScreen.InputState.Awards, menu.MainInputState);
                Assert.True(Until(() => window.Position == window.ShownPos, 1f));

                var listed = Run(() => Field<List<AwardmentListEntry>>(window, "mEntries")
                    .Select(e => (e.Title.DisplayText, e.State)).ToList());
                // The expected list is every AwardmentId except None, taken from the manager, with
                // its title and unlocked flag. There must be 10 of them.
                var expected = Run(() => Enum.GetValues<AwardmentId>().Where(id => id != AwardmentId.None)
                    .Select(id => AwardmentManager.Instance.Awardments[id])
                    .Select(a => (a.Title, a.Unlocked)).ToList());
                Assert.Equal(10, expected.Count);
                // Both sides are sorted by title because the test does not fix the order in which
                // the window lists its entries.
                Assert.Equal(expected.OrderBy(e => e.Title), listed.OrderBy(e => e.DisplayText));

                Press(Button.B);
                Assert.Equal(MainMenuScreen.InputState.Main, menu.MainInputState);
                Assert.True(Until(() => window.Position == window.HiddenPos, 1f));
            }
            finally
            {
                Recover(menu);
            }
        }

        [Fact]
        public void TheJumpFunUnlockShowsThePopupAndIsKeptInTheMaskAndListed()
        {
            GameStatsManager stats = GameStatsManager.Instance;
            AwardmentManager awards = AwardmentManager.Instance;
            // The enum value itself is used as the mask bit, so AND-ing it with AwardmentMask
            // tests exactly this award.
            const int bit = (int)AwardmentId.JumpFun;
            Awardment jumpFun = Run(() => awards.Awardments[AwardmentId.JumpFun]);
            var orig = Run(() => (jumps: stats.TotalJumps, mask: awards.AwardmentMask, unlocked: jumpFun.Unlocked));
            byte[] origData = ReadFile("gamedata.dat");
            var popup = Field<AwardmentPopup>(awards, "mPopup");
            Func<AwardmentPopup.AnimationState> state = () => Field<AwardmentPopup.AnimationState>(popup, "mAnimationState");
            MainMenuScreen menu = null;
            try
            {
                GameScreen game = StartGame();
                // Waits for any popup raised at game start to finish, so the one checked below can
                // only come from this unlock.
                Assert.True(Until(() => !popup.Visible, 10f));
                Run(() =>
                {
                    // 2499 jumps with the award cleared in both the mask and the flag means the
                    // single jump from the A press below reaches 2500 and must unlock it afresh.
                    stats.TotalJumps = 2499;
                    awards.AwardmentMask &= ~bit;
                    jumpFun.Unlocked = false;
                });
                UntilRunning(game);
                Frames(20);
                Press(Button.A);
                Assert.Equal(2500, Run(() => stats.TotalJumps));
                Assert.True(Run(() => jumpFun.Unlocked && (awards.AwardmentMask & bit) != 0));
                Assert.True(Run(() => popup.Visible));

                Sprite frame = Run(() => Field<AwardmentPopupItem>(popup, "mShownEntry").Frame);
                // The popup starts nearly transparent and fading in.
                Assert.True(Run(() => frame.Alpha < 0.1f && frame.AlphaRate > 0f));
                double start = Run(() => TimeManager.CurrentTime);
                Assert.True(Until(() => state() == AwardmentPopup.AnimationState.Shown, 2f));
                double shown = Run(() => TimeManager.CurrentTime);
                // The timings pin the popup cycle: about 1.1 to 1.4 s to fade in, about 3 s shown,
                // then about 2 s to fade out.
                Assert.InRange(shown - start, 1.1, 1.4);
                Frames(60);
                Assert.InRange(Run(() => frame.Alpha), 0.99f, 1f);
                Assert.Equal(0f, Run(() => frame.AlphaRate));
                Assert.True(Until(() => state() == AwardmentPopup.AnimationState.FadeOut, 4f));
                double fadeOut = Run(() => TimeManager.CurrentTime);
                Assert.InRange(fadeOut - shown, 2.95, 3.1);
                Assert.True(Until(() => !popup.Visible, 3f));
                Assert.InRange(Run(() => TimeManager.CurrentTime) - fadeOut, 1.9, 2.15);
                Assert.Null(Field<AwardmentPopupItem>(popup, "mShownEntry"));
                // Once hidden, the popup drops its shown entry and its frame sprite stops being
                // updated automatically.
                Assert.DoesNotContain(frame, Run(() => SpriteManager.AutomaticallyUpdatedSprites.ToList()));

                menu = Menu();
                Run(() => StorageManager.Instance.SaveGameData());
                // Offset 16 is the fifth 32-bit integer in the save file, the same slot the exit
                // test reads as AwardmentMask.
                Assert.NotEqual(0, BitConverter.ToInt32(ReadFile("gamedata.dat"), 16) & bit);
                Run(() =>
                {
                    // Clearing the whole mask and the flag before LoadGameData proves the unlock
                    // comes back from disk.
                    awards.AwardmentMask = 0;
                    jumpFun.Unlocked = false;
                    StorageManager.Instance.LoadGameData();
                });
                Assert.True(Run(() => jumpFun.Unlocked && (awards.AwardmentMask & bit) != 0));

                var window = Field<AwardsWindow>(menu, "mAwardsWindow");
                Select(menu, 4);
                Press(Button.A);
                Assert.Equal(MainMenuScreen.InputState.Awards, menu.MainInputState);
                Assert.Contains(Run(() => Field<List<AwardmentListEntry>>(window, "mEntries").ToList()),
                    e => e.Title.DisplayText == jumpFun.Title && e.State);
                Press(Button.B);
                Assert.Equal(MainMenuScreen.InputState.Main, menu.MainInputState);
            }
            finally
            {
                Run(() =>
                {
                    stats.TotalJumps = orig.jumps;
                    // Only the JumpFun bit is reset to its original value; every other bit keeps
                    // the state it has now.
                    awards.AwardmentMask = (awards.AwardmentMask & ~bit) | (orig.mask & bit);
                    jumpFun.Unlocked = orig.unlocked;
                });
                WriteFile("gamedata.dat", origData);
                // Recovery only runs if the menu is still the current screen. UpdateAwards
                // rebuilds the list so it no longer shows the restored JumpFun state as unlocked.
                if (menu != null && ScreenManager.CurrentScreen == menu)
                {
                    Recover(menu);
                    Run(() => Field<AwardsWindow>(menu, "mAwardsWindow").UpdateAwards(menu.Layers));
                }
            }
        }

        [Fact]
        public void ExitConfirmBReturnsToTheMenuAndASavesStopsScoreSyncAndThenExits()
        {
            MainMenuScreen menu = Menu();
            var box = Field<MsgBoxWindow>(menu, "mConfirmExitBox");
            OnlineDataSyncManager sync = HighScoreManager.Instance.SyncManager;
            byte[] origData = ReadFile("gamedata.dat");

            Select(menu, 5);
            Press(Button.A);
            Assert.Equal(MainMenuScreen.InputState.ConfirmExit, menu.MainInputState);
            Assert.True(Run(() => box.Visible));
            // The first pass only checks that B dismisses the box without starting the exit.
            Press(Button.B);
            Assert.Equal(MainMenuScreen.InputState.Main, menu.MainInputState);
            Assert.False(Run(() => box.Visible));
            Assert.False(Field<bool>(GameDriver.Game, "_shouldExit"));

            try
            {
                // The save file is written with null before the exit, so the non-null read at the
                // end can only come from the save made on exit.
                WriteFile("gamedata.dat", null);
                var totals = Run(() => new[]
                {
                    GameStatsManager.Instance.TotalJumps, GameStatsManager.Instance.TotalStars,
                    GameStatsManager.Instance.TotalRealDeaths, GameStatsManager.Instance.TotalStagesCompleted,
                    AwardmentManager.Instance.AwardmentMask
                });
                // A sync session for a second, signed-in gamer gives the exit path a running
                // session to stop. One frame later the session must exist.
                Run(() => HighScoreManager.Instance.StartSync(SignedInGamer.SignInLive(PlayerIndex.Two, "twin-exit")));
                Frames(1);
                Assert.NotNull(Field<object>(sync, "mSession"));

                // The selection is still on the exit item, so this first A only reopens the box;
                // the second A confirms it.
                Press(Button.A);
                Assert.Equal(MainMenuScreen.InputState.ConfirmExit, menu.MainInputState);
                Assert.False(Field<bool>(GameDriver.Game, "_shouldExit"));
                Press(Button.A);
                Assert.False(Run(() => box.Visible));
                Assert.True(Field<bool>(GameDriver.Game, "_shouldExit"));
                Assert.Null(Field<object>(sync, "mSession"));
                Assert.False(Run(() => sync.isStopping()));
                byte[] data = ReadFile("gamedata.dat");
                Assert.NotNull(data);
                // The save must start with five 32-bit integers at offsets 0, 4, 8, 12 and 16, in
                // the order jumps, stars, deaths, stages, award mask.
                Assert.Equal(totals, Enumerable.Range(0, 5).Select(i => BitConverter.ToInt32(data, 4 * i)));
            }
            finally
            {
                Run(() =>
                {
                    // Resets the private exit and draw flags and the sync manager's exiting flag,
                    // so the game keeps running for the tests that follow.
                    SetField(GameDriver.Game, typeof(Microsoft.Xna.Framework.Game), "_shouldExit", false);
                    SetField(GameDriver.Game, typeof(Microsoft.Xna.Framework.Game), "_suppressDraw", false);
                    SetField(sync, typeof(OnlineDataSyncManager), "mGameExiting", false);
                    SignedInGamer.SignOut(PlayerIndex.Two);
                });
                WriteFile("gamedata.dat", origData);
            }
            Menu();
        }

        /// <summary>Back drops any open window with the player (Menu() claims the pad again).</summary>
        private static void Recover(MainMenuScreen menu)
        {
            // Back is only pressed when a window is open; from the main state there is nothing to
            // drop.
            if (menu.MainInputState != MainMenuScreen.InputState.Main)
                Press(Button.Back);
        }

        private static void SetField(object target, Type type, string name, object value)
        {
            // The declaring type is passed explicitly because a NonPublic instance lookup on a
            // derived type does not return private fields declared on a base class such as Game.
            type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        private static void Repeat(Button button, int times)
        {
            for (int i = 0; i < times; i++)
                Press(button);
        }

        private static void OptionsRow(OptionsWindow window, int row)
        {
            // Only Down is pressed, so reaching an earlier row depends on the selection wrapping
            // around. If row is never reached, this loop never ends.
            while (Field<int>(window, "mSelection") != row)
                Press(Button.DPadDown);
        }

        /// <summary>
        /// Checks that one volume step agrees everywhere it shows: in the config, in the bar value,
        /// in the "step/10" text (for example "3/10") and in the sound's Volume variable.
        /// </summary>
        private static void AssertVolume(int step, float volume, Func<int> setting, EnergyBar bar, Sound sound)
        {
            Assert.Equal(step, Run(setting));
            Assert.Equal(step, Run(() => bar.Current));
            Assert.Equal(step + "/10", Run(() => Field<Text>(bar, "mCurrentPoints").DisplayText));
            Assert.Equal(volume, Run(() => sound.Variables["Volume"]));
        }
    }
}
