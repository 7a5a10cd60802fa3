using CatGame.Screens;
using CatGame.Screens.Base;
using FlatRedBall.Input;
using Xunit;
using static CatGame.Tests.GameDriver;

namespace CatGame.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartFadesThroughBothSplashScreensToTheMainMenu()
        {
            Assert.True(Until(() => ScreenManager.CurrentScreen is MainMenuScreen, 30f));
        }
    }
}
