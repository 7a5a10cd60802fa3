// Stand-in for EasyStorage's FileAction delegate (third-party library, not served): the work done on an opened save file.
using System.IO;

namespace EasyStorage
{
    /// <summary>
    /// Reads or writes an opened file. The device closes the stream after the action returns.
    /// </summary>
    public delegate void FileAction(Stream stream);
}
