using System.Text;

namespace CatGame.Objects.Base
{
    /// <summary>
    /// Appends numbers to a StringBuilder in place and returns the builder, so calls can be chained.
    /// </summary>
    public static class StringBuilderExtensions
    {
        public static StringBuilder Concat(this StringBuilder builder, int value)
        {
            return builder.Append(value);
        }

        /// <summary>
        /// Appends the format with {0} filled by arg, e.g. "Score: {0:000000}" and 123 give
        /// "Score: 000123".
        /// </summary>
        public static StringBuilder ConcatFormat(this StringBuilder builder, string format, int arg)
        {
            return builder.AppendFormat(format, arg);
        }
    }
}
