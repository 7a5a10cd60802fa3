/*
 * Names three laser stages, Stage1 through Stage3, in declared order.
 */
namespace CatGame.Objects.Game.FX
{
    public enum LaserType
    {
        Stage1,
        Stage2,
        Stage3
    }
}
