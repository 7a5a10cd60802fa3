namespace CatGame.Objects.Base
{
    /// <summary>
    /// all subsystems implements this interface in order to behave as subsystem
    /// </summary>
    public interface ISubSystem
    {
        /// <summary>
        /// cmName is the name given to Init for the content manager the subsystem uses.
        /// </summary>
        void Init(string cmName);

        void Update();

        /// <summary>
        /// Called when the subsystem is torn down.
        /// </summary>
        void cleanUp();
    }
}
