// Stand-in for the Mercury particle engine's ParticleEffect (ProjectMercury, not served): a named
// group of emitters that are triggered, updated and terminated together. Nothing is drawn.
using Microsoft.Xna.Framework;
using ProjectMercury.Emitters;

namespace ProjectMercury
{
    /// <summary>
    /// A set of emitters that act as one effect.
    /// </summary>
    public class ParticleEffect
    {
        public ParticleEffect()
        {
            Emitters = new EmitterCollection();
        }

        public EmitterCollection Emitters { get; set; }

        /// <summary>
        /// The live particles of every emitter.
        /// </summary>
        public int ActiveParticlesCount
        {
            get
            {
                int count = 0;
                foreach (AbstractEmitter emitter in Emitters)
                {
                    count += emitter.ActiveParticlesCount;
                }
                return count;
            }
        }

        /// <summary>
        /// Triggers every emitter at the position.
        /// </summary>
        public void Trigger(float elapsedSeconds, ref Vector3 position)
        {
            foreach (AbstractEmitter emitter in Emitters)
            {
                emitter.Trigger(elapsedSeconds, ref position);
            }
        }

        /// <summary>
        /// Ages the particles of every emitter.
        /// </summary>
        public void Update(float elapsedSeconds)
        {
            foreach (AbstractEmitter emitter in Emitters)
            {
                emitter.Update(elapsedSeconds);
            }
        }

        /// <summary>
        /// Removes every live particle.
        /// </summary>
        public void Terminate()
        {
            foreach (AbstractEmitter emitter in Emitters)
            {
                emitter.Terminate();
            }
        }
    }

    /// <summary>
    /// How particles are oriented towards the camera.
    /// </summary>
    public enum BillboardStyle
    {
        None,
        Facing,
    }
}
