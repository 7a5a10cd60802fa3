/*
 * Callback type taking an Xbox 360 gamepad, for message box input.
 */
using FlatRedBall.Input;

namespace CatGame.Screens.Windows
{
    public delegate void MsgBoxInputCallback(Xbox360GamePad gamePad);
}
