// Stand-in for the Mercury particle engine's emitters (ProjectMercury.Emitters, not served): an
// emitter keeps its live particles. Trigger releases ReleaseQuantity of them (never more than
// Budget live), Update ages them and drops those older than Term, Terminate clears them. The
// particles carry only their age; textures are kept as set and never loaded or drawn.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Controllers;
using ProjectMercury.Modifiers;

namespace ProjectMercury.Emitters
{
    /// <summary>
    /// How released particles are blended.
    /// </summary>
    public enum EmitterBlendMode
    {
        None,
        Additive,
    }

    /// <summary>
    /// The emitters of an effect.
    /// </summary>
    public class EmitterCollection : List<AbstractEmitter>
    {
    }

    /// <summary>
    /// Releases particles and keeps them alive for Term seconds.
    /// </summary>
    public abstract class AbstractEmitter
    {
        private readonly List<float> mParticleAges = new List<float>();
        private float mTotalSeconds;

        protected AbstractEmitter()
        {
            Modifiers = new ModifierCollection();
            Controllers = new ControllerPipeline();
        }

        public int Budget { get; set; }
        public float Term { get; set; }
        public int ReleaseQuantity { get; set; }
        public Range ReleaseScale { get; set; }
        public Range ReleaseSpeed { get; set; }
        public Range ReleaseOpacity { get; set; }
        public ColourRange ReleaseColour { get; set; }
        public RotationRange ReleaseRotation { get; set; }
        public EmitterBlendMode BlendMode { get; set; }
        public BillboardStyle BillboardStyle { get; set; }
        public Texture2D ParticleTexture { get; set; }
        public ModifierCollection Modifiers { get; set; }
        public ControllerPipeline Controllers { get; set; }

        public int ActiveParticlesCount
        {
            get { return mParticleAges.Count; }
        }

        /// <summary>
        /// Seconds this emitter has been updated for since Initialise.
        /// </summary>
        internal float TotalSeconds
        {
            get { return mTotalSeconds; }
        }

        /// <summary>
        /// Readies the emitter: no live particles and its clock at zero.
        /// </summary>
        public void Initialise()
        {
            mParticleAges.Clear();
            mTotalSeconds = 0f;
        }

        /// <summary>
        /// Releases ReleaseQuantity particles at the position, unless a controller holds the
        /// release back; the live particles never exceed Budget.
        /// </summary>
        public void Trigger(float elapsedSeconds, ref Vector3 position)
        {
            Vector3 releasePosition = position;
            foreach (AbstractController controller in Controllers)
            {
                if (!controller.BeforeRelease(this, ref releasePosition))
                {
                    return;
                }
            }

            int count = System.Math.Min(ReleaseQuantity, Budget - mParticleAges.Count);
            for (int i = 0; i < count; i++)
            {
                mParticleAges.Add(0f);
            }
        }

        /// <summary>
        /// Ages every live particle and drops those older than Term.
        /// </summary>
        public void Update(float elapsedSeconds)
        {
            mTotalSeconds += elapsedSeconds;
            for (int i = mParticleAges.Count - 1; i >= 0; i--)
            {
                mParticleAges[i] += elapsedSeconds;
                if (mParticleAges[i] > Term)
                {
                    mParticleAges.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Removes every live particle.
        /// </summary>
        public void Terminate()
        {
            mParticleAges.Clear();
        }
    }

    /// <summary>
    /// Releases from a single point.
    /// </summary>
    public class PointEmitter : AbstractEmitter
    {
    }

    /// <summary>
    /// Releases from inside a box.
    /// </summary>
    public class BoxEmitter : AbstractEmitter
    {
        public float Width { get; set; }
        public float Height { get; set; }
    }

    /// <summary>
    /// Releases from a circle, optionally outwards.
    /// </summary>
    public class CircleEmitter : AbstractEmitter
    {
        public float Radius { get; set; }
        public bool Radiate { get; set; }
    }

    /// <summary>
    /// Releases along a line.
    /// </summary>
    public class LineEmitter : AbstractEmitter
    {
        public float Length { get; set; }
        public bool EmitBothWays { get; set; }
        public bool ConstrainToPlane { get; set; }
        public bool Rectilinear { get; set; }
    }
}
