// Stand-in for EasyStorage's FileActionCompletedEventArgs (third-party library, not served): the arguments of SaveCompleted.
using System;

namespace EasyStorage
{
    public class FileActionCompletedEventArgs : EventArgs
    {
    }
}
