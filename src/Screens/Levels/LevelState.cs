/*
 * Names five level phases: Intro, Running, Outro, Exit and LoadingAnimation.
 */
namespace CatGame.Screens.Levels
{
    public enum LevelState
    {
        Intro,
        Running,
        Outro,
        Exit,
        LoadingAnimation,
    }
}
