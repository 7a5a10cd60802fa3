namespace CatGame.Objects.Game
{
    /// <summary>
    /// la etat du chat à un instant donne
    /// </summary>
    public enum CatState
    {
        /// <summary>
        /// Declared in the order the states are reached: alive, dying, dead, or leaving the level.
        /// </summary>
        Alive,
        Dieing,
        Dead,
        Exiting,
        ExitComplete
    }
}
