/*
 * Names three star variants: plain star, dark star and rainbow.
 */
namespace CatGame.Objects.Game.Stages
{
    public enum StarType
    {
        Star,
        DarkStar,
        Rainbow
    }
}
