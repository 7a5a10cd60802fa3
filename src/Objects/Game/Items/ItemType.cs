/*
 * Distinguishes the two item kinds, coin and energy, for game items.
 */
namespace CatGame.Objects.Game.Items
{
    public enum ItemType
    {
        Coin,
        Energy
    }
}
