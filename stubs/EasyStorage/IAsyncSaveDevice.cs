// Stand-in for EasyStorage's IAsyncSaveDevice (third-party library, not served): the save device the game stores its files through.
using System;

namespace EasyStorage
{
    public interface IAsyncSaveDevice
    {
        /// <summary>
        /// True when files can be saved and loaded.
        /// </summary>
        bool IsReady { get; }

        /// <summary>
        /// Raised after SaveAsync has written and closed the file.
        /// </summary>
        event EventHandler<FileActionCompletedEventArgs> SaveCompleted;

        /// <summary>
        /// Creates (or empties) the file, opened for reading and writing, runs the action on it and
        /// closes it before returning; then raises SaveCompleted.
        /// </summary>
        void SaveAsync(string containerName, string fileName, FileAction action);

        bool FileExists(string containerName, string fileName);

        /// <summary>
        /// Opens the file for reading and runs the action on it.
        /// </summary>
        void Load(string containerName, string fileName, FileAction action);
    }
}
