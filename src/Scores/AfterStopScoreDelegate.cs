/*
 * Declares a parameterless callback type with no result, named AfterStopDelegate.
 */
namespace CatGame.Scores
{
    public delegate void AfterStopDelegate();
}
