namespace CatGame.Screens.Levels
{
    /// <summary>
    /// Decides whether a pause menu draws its own box or only overlays the game.
    /// </summary>
    public enum PauseType
    {
        /// <summary>
        /// Represents a menu which simply overlays the game but does not provide itself with any
        /// graphics.  For example, a pop-up inventory screen would use this.
        /// </summary>
        Neutral,
        /// <summary>
        /// A PauseMenu that utilizes a pause box.  This provides its own graphics and minimizes the 
        /// game screen behind it.
        /// </summary>
        PauseBox
    }
}
