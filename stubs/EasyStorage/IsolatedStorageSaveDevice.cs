// Stand-in for EasyStorage's IsolatedStorageSaveDevice (third-party library, not served): files in the user's isolated store, one folder a container.
using System;
using System.IO;
using System.IO.IsolatedStorage;

namespace EasyStorage
{
    /// <summary>
    /// Keeps each file at container/file in the user's isolated store for the running application
    /// (on Linux under $XDG_DATA_HOME or $HOME/.local/share/IsolatedStorage). Work is done on the
    /// caller's thread.
    /// </summary>
    public class IsolatedStorageSaveDevice : IAsyncSaveDevice
    {
        public bool IsReady
        {
            get { return true; }
        }

        public event EventHandler<FileActionCompletedEventArgs> SaveCompleted;

        public void SaveAsync(string containerName, string fileName, FileAction action)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                store.CreateDirectory(containerName);

                using (IsolatedStorageFileStream stream = store.OpenFile(
                    Path.Combine(containerName, fileName), FileMode.Create, FileAccess.ReadWrite))
                {
                    action(stream);
                }
            }

            if (SaveCompleted != null)
                SaveCompleted(this, new FileActionCompletedEventArgs());
        }

        public bool FileExists(string containerName, string fileName)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                return store.FileExists(Path.Combine(containerName, fileName));
            }
        }

        public void Load(string containerName, string fileName, FileAction action)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                using (IsolatedStorageFileStream stream = store.OpenFile(
                    Path.Combine(containerName, fileName), FileMode.Open, FileAccess.Read))
                {
                    action(stream);
                }
            }
        }
    }
}
