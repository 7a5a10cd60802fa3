/*
 * Drives the main menu through the stub pads and checks the result. Each test gets the menu from
 * Menu(), pushes or holds buttons and steps frames, then reads PlayerManager's player slots, the
 * Guide, SignedInGamer and private screen fields. Sign-ins, trial mode, forced pad connections and
 * held buttons are static state that the next test sees. Tests that change them therefore restore
 * them in finally blocks or by releasing the button, and most end with Menu().
 */
using System;
using CatGame.Objects.Game;
using CatGame.Scores;
using CatGame.Screens;
using CatGame.Screens.Base;
using CatGame.Screens.Levels;
using FlatRedBall;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static CatGame.Tests.GameDriver;

namespace CatGame.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// The private fields are named as strings, so renaming one on the screen classes shows up
        /// only when these tests run.
        /// </summary>
        private static MainMenuScreen.ScreenState ScreenState(MainMenuScreen menu)
        {
            return Run(() => Field<MainMenuScreen.ScreenState>(menu, "mScreenState"));
        }

        private static int Selection(MainMenuScreen menu)
        {
            return Run(() => Field<int>(Field<object>(menu, "mMainMenuWindow"), "mSelection"));
        }

        private static string SyncState()
        {
            // The state is compared by its ToString text; the tests take "Idle" to mean that no
            // score sync is running.
            return Run(() => Field<object>(HighScoreManager.Instance.SyncManager, "mState").ToString());
        }

        private static float Alpha(MainMenuScreen menu, string sprite)
        {
            return Run(() => Field<Sprite>(menu, sprite).Alpha);
        }

        private static SignedInGamer Profile()
        {
            return Run(() => SignedInGamer.SignedInGamers[PlayerIndex.One]);
        }

        /// <summary>Holds a button for the one frame in which it is pushed; release with Hold(button, false).</summary>
        private static void Push(Xbox360GamePad.Button button)
        {
            Hold(button, true);
            // One frame lets the pad's Update take in the held button, so ButtonPushed is true in
            // that frame only. While it stays held, later frames see no new push.
            Frames(1);
        }

        [Fact]
        public void StartSignsInThroughTheGuideThenClaimsThePadAndBackReleasesIt()
        {
            MainMenuScreen menu = Menu();
            // With player one signed out, Start must go through sign-in before it can claim a pad.
            Run(() => SignedInGamer.SignOut(PlayerIndex.One));
            Assert.Null(PlayerManager.Instance.Players[0]);
            Assert.Equal(MainMenuScreen.ScreenState.WaitForController, ScreenState(menu));

            // Start stays held here: it signs in a local profile named after Environment.UserName
            // and opens the Guide, but the pad is not claimed yet.
            Push(Xbox360GamePad.Button.Start);
            SignedInGamer local = Profile();
            Assert.NotNull(local);
            Assert.Equal(Environment.UserName, local.Gamertag);
            Assert.False(local.IsSignedInToLive);
            Assert.True(Run(() => Guide.IsVisible));
            Assert.Null(PlayerManager.Instance.Players[0]);
            Assert.Equal(MainMenuScreen.ScreenState.WaitForController, ScreenState(menu));
            Hold(Xbox360GamePad.Button.Start, false);
            Frames(1);
            Assert.False(Run(() => Guide.IsVisible));

            // This Start claims pad 0 for slot 0 and moves the menu to Running; Back then gives
            // the slot up.
            Press(Xbox360GamePad.Button.Start);
            Player one = PlayerManager.Instance.Players[0];
            Assert.NotNull(one);
            Assert.Equal(0, one.Index);
            Assert.Same(InputManager.Xbox360GamePads[0], one.Controller);
            Assert.Equal(MainMenuScreen.ScreenState.Running, ScreenState(menu));

            Press(Xbox360GamePad.Button.Back);
            Assert.Null(PlayerManager.Instance.Players[0]);
            Assert.Equal(MainMenuScreen.ScreenState.WaitForController, ScreenState(menu));
            Menu();
        }

        [Fact]
        public void ALostPadReturnsToPressStartAndStopsTheScoreSyncOfALiveProfile()
        {
            MainMenuScreen menu = Menu();
            Xbox360GamePad pad = InputManager.Xbox360GamePads[0];
            try
            {
                Run(() => SignedInGamer.SignInLive(PlayerIndex.One, "tmenu"));
                Run(() => Guide.SimulateTrialMode = false);
                Press(Xbox360GamePad.Button.Start);
                Assert.NotNull(PlayerManager.Instance.Players[0]);
                Assert.NotEqual("Idle", SyncState());

                // Pad 0 now reports a disconnect at its next Update, though the keyboard is still
                // read. The test waits two frames before checking that the slot is freed and the
                // sync has stopped.
                Run(() => pad.ForcedConnection = false);
                Frames(2);
                Assert.Null(PlayerManager.Instance.Players[0]);
                Assert.Equal(MainMenuScreen.ScreenState.WaitForController, ScreenState(menu));
                Assert.Equal("Idle", SyncState());
            }
            finally
            {
                Run(() =>
                {
                    pad.ForcedConnection = null;
                    Guide.SimulateTrialMode = true;
                    SignedInGamer.SignOut(PlayerIndex.One);
                });
            }
            Menu();
        }

        [Fact]
        public void APurchaseOnTheMenuStartsTheScoreSyncOfTheProfileOnTheClaimingPad()
        {
            MainMenuScreen menu = Menu();
            Xbox360GamePad pad = InputManager.Xbox360GamePads[1];
            try
            {
                // Only pad 1 has a profile, a Live one. Pads 1 to 3 otherwise take their
                // connection from MonoGame's GamePad, so forcing it makes pad 1 connected, and
                // Frames(1) lets its Update take that in.
                Run(() =>
                {
                    SignedInGamer.SignOut(PlayerIndex.One);
                    SignedInGamer.SignInLive(PlayerIndex.Two, "second");
                    pad.ForcedConnection = true;
                });
                Frames(1);
                // The start comes from pad 1, yet the player lands in slot 0 with pad 1 as its
                // controller.
                Press(Xbox360GamePad.Button.Start, 1);
                Assert.Same(pad, PlayerManager.Instance.Players[0]?.Controller);
                Assert.Equal("Idle", SyncState());

                // In trial mode the claim alone left the sync idle; leaving trial mode on the menu
                // is what starts it.
                Run(() => Guide.SimulateTrialMode = false);
                Frames(2);
                Assert.NotEqual("Idle", SyncState());
                Assert.Equal(MainMenuScreen.ScreenState.Running, ScreenState(menu));
            }
            finally
            {
                Run(() =>
                {
                    Guide.SimulateTrialMode = true;
                    pad.ForcedConnection = null;
                    SignedInGamer.SignOut(PlayerIndex.Two);
                });
                Frames(2);
            }
            Menu();
        }

        [Fact]
        public void ASignOutDuringAGameExitsToTheMenuWaitingForStart()
        {
            StartGame();
            // Signing out mid-game must end the game; Until allows it 15f to reach MainMenuScreen.
            Run(() => SignedInGamer.SignOut(PlayerIndex.One));
            Assert.True(Until(() => ScreenManager.CurrentScreen is MainMenuScreen, 15f));
            var menu = (MainMenuScreen)ScreenManager.CurrentScreen;
            Frames(2);
            Assert.Null(PlayerManager.Instance.Players[0]);
            Assert.Equal(MainMenuScreen.ScreenState.WaitForController, ScreenState(menu));
            Menu();
        }

        [Fact]
        public void UpAndDownMoveTheSelectionWithWrapAround()
        {
            MainMenuScreen menu = Menu();
            // i starts at the current selection and only counts the presses; for example, from 2
            // it presses Down three times to reach 5.
            for (int i = Selection(menu); i < 5; i++)
                Press(Xbox360GamePad.Button.DPadDown);
            Assert.Equal(5, Selection(menu));
            // There are six entries, 0 to 5: Down from 5 wraps to 0, and Up from 0 wraps back to
            // 5.
            Press(Xbox360GamePad.Button.DPadDown);
            Assert.Equal(0, Selection(menu));
            Press(Xbox360GamePad.Button.DPadUp);
            Assert.Equal(5, Selection(menu));
        }

        [Theory]
        [InlineData(1, Xbox360GamePad.Button.A, MainMenuScreen.InputState.Options)]
        [InlineData(2, Xbox360GamePad.Button.Start, MainMenuScreen.InputState.Help)]
        [InlineData(4, Xbox360GamePad.Button.A, MainMenuScreen.InputState.Awards)]
        [InlineData(5, Xbox360GamePad.Button.A, MainMenuScreen.InputState.ConfirmExit)]
        public void ActivatingAnEntryOpensItAndBClosesIt(int entry, Xbox360GamePad.Button button, MainMenuScreen.InputState opened)
        {
            MainMenuScreen menu = Menu();
            Select(menu, entry);
            Press(button);
            Assert.Equal(opened, menu.MainInputState);
            Press(Xbox360GamePad.Button.B);
            Assert.Equal(MainMenuScreen.InputState.Main, menu.MainInputState);
        }

        [Fact]
        public void StartGameSlidesTheLoadingBoxInThenLoadsTheGameInTheBackground()
        {
            MainMenuScreen menu = Menu();
            Select(menu, 0);
            Sprite box = Run(() => Field<Sprite>(menu, "mLoadingBoxSprite"));
            Press(Xbox360GamePad.Button.A);
            // Right after A, the loading box is visible below its resting Y of -10, and no
            // background load has begun.
            Assert.True(Run(() => box.Visible && box.Y < -10f));
            Assert.Equal(AsyncLoadingState.NotStarted, Run(() => menu.AsyncLoadingState));
            // The load starts only once the box has arrived, so its Y is then exactly -10; the
            // game screen follows within 30f.
            Assert.True(Until(() => menu.AsyncLoadingState != AsyncLoadingState.NotStarted, 1f));
            Assert.Equal(-10f, Run(() => box.Y));
            Assert.True(Until(() => ScreenManager.CurrentScreen is GameScreen, 30f));
            Menu();
        }

        [Fact]
        public void WhileTheGuideIsVisibleTheMenuTakesNoInput()
        {
            MainMenuScreen menu = Menu();
            Select(menu, 0);
            // The first Down comes while the Guide is open and leaves the selection at 0. The
            // Guide is closed after it, so the second Down moves to 1.
            Run(() => Guide.ShowSignIn(1, false));
            Press(Xbox360GamePad.Button.DPadDown);
            Assert.Equal(0, Selection(menu));
            Assert.False(Run(() => Guide.IsVisible));
            Press(Xbox360GamePad.Button.DPadDown);
            Assert.Equal(1, Selection(menu));
        }

        [Fact]
        public void HighScoresStayLockedInTrial()
        {
            MainMenuScreen menu = Menu();
            Select(menu, 3);
            // Waiting for the locked box to fade out fully means the Alpha of 1 seen after A can
            // come only from that push.
            Assert.True(Until(() => Field<Sprite>(menu, "mLockedTrialBoxSprite").Alpha == 0f, 3f));
            Push(Xbox360GamePad.Button.A);
            Assert.Equal(1f, Alpha(menu, "mLockedTrialBoxSprite"));
            Assert.Equal(MainMenuScreen.InputState.Main, menu.MainInputState);
            // The stub pad keeps a held button down at every Update, so A is released before the
            // test ends.
            Hold(Xbox360GamePad.Button.A, false);
            Frames(1);
        }

        [Fact]
        public void BuyWithTheLocalProfileShowsTheGuestNotice()
        {
            MainMenuScreen menu = Menu();
            Assert.True(Until(() => Field<Sprite>(menu, "mGuestLockBox").Alpha == 0f, 3f));
            Push(Xbox360GamePad.Button.Y);
            Assert.Equal(1f, Alpha(menu, "mGuestLockBox"));
            Hold(Xbox360GamePad.Button.Y, false);
            Frames(1);
        }

        [Fact]
        public void BuyWithoutAProfileShowsTheSignInGuideAndWithALiveProfileTheMarketplace()
        {
            MainMenuScreen menu = Menu();
            Assert.True(Until(() => Field<Sprite>(menu, "mGuestLockBox").Alpha == 0f, 3f));
            try
            {
                Run(() => SignedInGamer.SignOutAll());
                // With nobody signed in, Y signs in the local profile named after
                // Environment.UserName and does not show the guest notice.
                Press(Xbox360GamePad.Button.Y);
                Assert.Equal(Environment.UserName, Profile()?.Gamertag);
                Assert.Equal(0f, Alpha(menu, "mGuestLockBox"));

                Run(() => SignedInGamer.SignInLive(PlayerIndex.One, "buyer"));
                Press(Xbox360GamePad.Button.Start);
                Assert.NotNull(PlayerManager.Instance.Players[0]);

                // Y now opens the Guide for the Live profile "buyer" instead of the guest notice;
                // releasing Y closes it with trial mode still on.
                Push(Xbox360GamePad.Button.Y);
                Assert.True(Run(() => Guide.IsVisible));
                Assert.Equal(0f, Alpha(menu, "mGuestLockBox"));
                Assert.Equal("buyer", Profile().Gamertag);
                Hold(Xbox360GamePad.Button.Y, false);
                Frames(1);
                Assert.False(Run(() => Guide.IsVisible));
                Assert.True(Run(() => Guide.IsTrialMode));
            }
            finally
            {
                Run(() =>
                {
                    if (SignedInGamer.SignedInGamers[PlayerIndex.One] == null)
                        SignedInGamer.SignInLive(PlayerIndex.One, "buyer");
                    SignedInGamer.SignOut(PlayerIndex.One);
                });
            }
            Menu();
        }
    }
}
