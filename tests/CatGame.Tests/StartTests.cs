/*
 * Runs the program's start once through the splash screens and checks what each one does, ordering
 * this test's collection ahead of the others. The test reads private sprites by field name through
 * Field and polls with Until, asserting that each wait ends true within its limit in seconds, so
 * the splash fade, the button skip and the arrival at the main menu are checked in the order they
 * happen.
 */
using System.Collections.Generic;
using System.Linq;
using CatGame.Screens;
using CatGame.Screens.Base;
using FlatRedBall;
using FlatRedBall.Input;
using Xunit;
using Xunit.Abstractions;
using static CatGame.Tests.GameDriver;

[assembly: TestCollectionOrderer("CatGame.Tests.StartTestsFirst", "CatGame.Tests")]

namespace CatGame.Tests
{
    /// <summary>The program's start is seen once a run, so its test runs before the others.</summary>
    public class StartTestsFirst : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
        {
            // Collections whose display name contains StartTests get key 0 and all others 1.
            // OrderBy is a stable sort, so the remaining collections keep their incoming order.
            return collections.OrderBy(c => c.DisplayName.Contains(nameof(StartTests)) ? 0 : 1);
        }
    }

    public class StartTests
    {
        [Fact]
        public void TheSplashFadesByItselfAPadButtonSkipsTheSecondAndTheMenuWaitsForStart()
        {
            Screen splash = Run(() => ScreenManager.CurrentScreen);
            Assert.Equal("SplashScreen", splash.GetType().Name);
            // The logo is read before it fades so its alpha can be watched: it must first reach 1
            // and then be back at 0 once the second splash screen is current.
            Sprite logo = Run(() => Field<Sprite>(splash, "mSpriteToFade"));
            Assert.True(Until(() => logo.Alpha == 1f, 5f));
            Assert.True(Until(() => ScreenManager.CurrentScreen.GetType().Name == "FrbSplashScreen", 10f));
            Assert.Equal(0f, Run(() => logo.Alpha));

            Screen frbSplash = ScreenManager.CurrentScreen;
            Sprite box = Run(() => Field<Sprite>(frbSplash, "mLoadingBoxSprite"));
            // Waiting 45 frames puts the A press part way through the second splash, so the box
            // reaching full alpha within one second shows the press skipped ahead rather than the
            // splash running its course.
            Frames(45);
            Press(Xbox360GamePad.Button.A);
            Assert.True(Until(() => box.Alpha >= 1f, 1f));
            Assert.True(Until(() => ScreenManager.CurrentScreen is MainMenuScreen, 5f));
            // Player slot 0 is still empty on the menu, so the A press that skipped the splash did
            // not also join a player.
            Assert.Null(Run(() => Objects.Game.PlayerManager.Instance.Players[0]));
        }
    }
}
