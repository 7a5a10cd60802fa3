/*
 * Contract for on-screen windows. A window rescales itself for a camera, adds itself to a list of
 * render layers, reacts to gamepad input for a given screen, and releases itself through Destroy.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using CatGame.Screens.Base;

namespace CatGame.Screens.Windows
{
    public interface IWindow
    {
        void UpdateScales(FlatRedBall.Camera camera);
        void AddToManagers(List<Layer> layers);
        void HandleInput(Xbox360GamePad gamePad, Screen screen);
        void Destroy();
    }
}
