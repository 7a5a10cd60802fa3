using CatGame.Objects.Game;
using CatGame.Screens;
using CatGame.Screens.Levels;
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

        [Fact]
        public void StartGameRunsTheCountdownAndTheCat()
        {
            GameScreen game = StartGame();
            UntilRunning(game);
            Frames(30);
            Cat cat = PlayerManager.Instance.Players[0].Cat;
            Assert.Equal(CatState.Alive, cat.State);
            Assert.Equal(200f, cat.XVelocity);
            Assert.True(cat.X > -750f);
            Menu();
        }
    }
}
