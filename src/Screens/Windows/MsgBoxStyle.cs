/*
 * Chooses a message box's buttons: a single Ok, or Yes and No.
 */
using FlatRedBall.Graphics;

namespace CatGame.Screens.Windows
{
    public enum MsgBoxStyle
    {
        Ok,
        YesNo
    };
}
