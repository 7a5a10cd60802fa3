/*
 * Names three rumble effects: shield up, small shield hit, small planet hit.
 */
using FlatRedBall.Input;
using FlatRedBall;
using Microsoft.Xna.Framework.Input;

namespace CatGame.Rumble
{
    public enum RumbleFxType
    {
        ShieldUp,
        SmallShieldHit,
        SmallPlanetHit,
    }        
}
