/*
 * Shared lookup from rumble effect type to its preset RumbleFx, built once in the private
 * constructor.
 */
using System.Collections.Generic;

namespace CatGame.Rumble
{
    public sealed class RumbleFxLib
    {
        private readonly Dictionary<RumbleFxType, RumbleFx> mFx = new Dictionary<RumbleFxType, RumbleFx>();
        
        private static readonly RumbleFxLib mInstance = new RumbleFxLib();
        private RumbleFxLib()
        {
            mFx.Add(RumbleFxType.ShieldUp, new RumbleFx(RumbleFxType.ShieldUp, 0.1f, 0.4f, 0.3));
            mFx.Add(RumbleFxType.SmallShieldHit, new RumbleFx(RumbleFxType.SmallShieldHit, 0.2f, 0.2f, 0.2));
            mFx.Add(RumbleFxType.SmallPlanetHit, new RumbleFx(RumbleFxType.SmallPlanetHit, 0.3f, 0.4f, 0.4));
        }

        public static RumbleFxLib Instance{get{return mInstance;}}
        
        /// <summary>
        /// Returns the shared preset for the three types registered above, and null for any other
        /// type.
        /// </summary>
        public RumbleFx GetFX(RumbleFxType type)
        {
            return mFx.ContainsKey(type) ? mFx[type] : null;
        }
    }

    
    
}
