// Stand-in for the Mercury particle engine's modifiers (ProjectMercury.Modifiers, not served):
// plain holders of the settings an emitter is given; they change no particle.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ProjectMercury.Modifiers
{
    /// <summary>
    /// A setting that changes particles over their life.
    /// </summary>
    public abstract class AbstractModifier
    {
    }

    /// <summary>
    /// The modifiers of an emitter.
    /// </summary>
    public class ModifierCollection : List<AbstractModifier>
    {
    }

    public class OpacityFastFadeModifier : AbstractModifier
    {
        public float InitialOpacity { get; set; }
    }

    public class OpacityInterpolator3 : AbstractModifier
    {
        public float InitialOpacity { get; set; }
        public float MedianOpacity { get; set; }
        public float FinalOpacity { get; set; }
    }

    public class ScaleInterpolator2 : AbstractModifier
    {
        public float InitialScale { get; set; }
        public float FinalScale { get; set; }
    }

    public class ColourInterpolator2 : AbstractModifier
    {
        public Vector3 InitialColour { get; set; }
        public Vector3 FinalColour { get; set; }
    }

    public class DampingModifier : AbstractModifier
    {
        public float DampingCoefficient { get; set; }
    }

    public class SphereForceModifier : AbstractModifier
    {
        public Vector3 Position { get; set; }
        public float Radius { get; set; }
        public Vector3 ForceVector { get; set; }
        public float Strength { get; set; }
    }
}
