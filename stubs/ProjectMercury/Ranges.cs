// Stand-in for the Mercury particle engine's value ranges (ProjectMercury, not served): Range,
// ColourRange and RotationRange hold the bounds an emitter releases particles with.
using Microsoft.Xna.Framework;

namespace ProjectMercury
{
    /// <summary>
    /// A closed range of floats.
    /// </summary>
    public struct Range
    {
        public float Minimum;
        public float Maximum;

        public Range(float minimum, float maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        /// <summary>
        /// A single value is the range from that value to itself.
        /// </summary>
        public static implicit operator Range(float value)
        {
            return new Range(value, value);
        }
    }

    /// <summary>
    /// A range for each colour channel.
    /// </summary>
    public struct ColourRange
    {
        public Range Red { get; set; }
        public Range Green { get; set; }
        public Range Blue { get; set; }

        /// <summary>
        /// A single colour is the range from that colour to itself.
        /// </summary>
        public static implicit operator ColourRange(Vector3 colour)
        {
            return new ColourRange
            {
                Red = colour.X,
                Green = colour.Y,
                Blue = colour.Z
            };
        }
    }

    /// <summary>
    /// A range of rotation.
    /// </summary>
    public struct RotationRange
    {
        public Range Roll { get; set; }
    }
}
