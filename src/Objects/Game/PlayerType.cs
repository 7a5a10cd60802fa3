/*
 * Marks whether a player is controlled by a human or by AI.
 */
namespace CatGame.Objects.Game
{
    public enum PlayerType
    {
        Human,
        AI
    }
}
