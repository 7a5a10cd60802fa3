// Stand-in for the Mercury particle engine's controllers (ProjectMercury.Controllers, not served):
// they act on an emitter's releases. CooldownController holds releases back until CooldownPeriod
// seconds of the emitter's updates have passed since its last release; TriggerOffsetController
// moves the release position by TriggerOffset.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ProjectMercury.Emitters;

namespace ProjectMercury.Controllers
{
    /// <summary>
    /// Acts on an emitter before it releases particles.
    /// </summary>
    public abstract class AbstractController
    {
        /// <summary>
        /// Called on each trigger; false holds the release back.
        /// </summary>
        internal abstract bool BeforeRelease(AbstractEmitter emitter, ref Vector3 position);
    }

    /// <summary>
    /// The controllers of an emitter, in the order they act.
    /// </summary>
    public class ControllerPipeline : LinkedList<AbstractController>
    {
    }

    public class CooldownController : AbstractController
    {
        private bool mHasReleased;
        private float mLastRelease;

        public float CooldownPeriod { get; set; }

        internal override bool BeforeRelease(AbstractEmitter emitter, ref Vector3 position)
        {
            if (mHasReleased && emitter.TotalSeconds - mLastRelease < CooldownPeriod)
            {
                return false;
            }
            mHasReleased = true;
            mLastRelease = emitter.TotalSeconds;
            return true;
        }
    }

    public class TriggerOffsetController : AbstractController
    {
        public Vector3 TriggerOffset { get; set; }

        internal override bool BeforeRelease(AbstractEmitter emitter, ref Vector3 position)
        {
            position += TriggerOffset;
            return true;
        }
    }
}
