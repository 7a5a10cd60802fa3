/*
 * Tracks asynchronous loading progress with explicit values 0, 1 and 2.
 */
namespace CatGame.Screens.Base
{
    public enum AsyncLoadingState
    {
        NotStarted = 0,
        LoadingScreen = 1,
        Done = 2,
    }
}
