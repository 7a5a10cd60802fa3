/*
 * Contract for objects that can be paused and resumed and that expose their pause state.
 */
namespace CatGame.Objects.Base
{
    public interface IPausable
    {
        void Pause();
        void UnPause(double diff);

        bool isPaused
        {
            get;
            set;
        }
    }
}
