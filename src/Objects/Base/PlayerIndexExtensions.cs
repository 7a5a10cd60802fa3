/*
 * Adds an extension on PlayerIndex that tells whether the gamer in that slot may buy content. It
 * returns false for an empty slot or a gamer not signed in to Live.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using FlatRedBall;

namespace CatGame.Objects.Base
{
    public static class PlayerIndexExtensions
    {
        public static bool CanBuyGame(this PlayerIndex player)
        {
            SignedInGamer g = Gamer.SignedInGamers[player];
            if(g != null && g.IsSignedInToLive)    
                return g.Privileges.AllowPurchaseContent;

            return false;
        }
    }
}
