namespace CatGame.Storage
{
    /// <summary>
    /// Adds no members; all hashing behaviour comes from the MD5 base class.
    /// </summary>
    public class MD5CryptoServiceProvider : MD5
    {
        /// <summary>
        /// Instantiates a new instance of the managed MD5CryptoServiceProvider class.
        /// </summary>
        public MD5CryptoServiceProvider() { }
    }
}
