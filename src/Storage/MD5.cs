using System.IO;

namespace CatGame.Storage
{
    /// <summary>
    /// Base of the game's MD5 hashers; the hashing itself is done by the framework's MD5.
    /// </summary>
    public abstract class MD5
    {
        /// <summary>
        /// Hashes the stream from its current position to its end.
        /// </summary>
        public byte[] ComputeHash(Stream inputStream)
        {
            return global::System.Security.Cryptography.MD5.HashData(inputStream);
        }
    }
}
