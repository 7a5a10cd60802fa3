using Microsoft.Xna.Framework.GamerServices;

namespace CatGame.Inputs
{
    /// <summary>
    /// Keeps the gamer services (sign-in, guide, trial state) running while a screen polls them.
    /// </summary>
    public static class GuideManager
    {
        public static void Update()
        {
            GamerServicesDispatcher.Update();
        }
    }
}
