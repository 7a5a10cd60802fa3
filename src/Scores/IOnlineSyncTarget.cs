using System.Linq;
using Microsoft.Xna.Framework.Net;

namespace CatGame.Scores
{
    /// <summary>
    /// interface to defined in object who wants to synchronize Gamer profile
    /// </summary>
    public interface IOnlineSyncTarget
    {
        /// <summary>
        /// called when the synchronization is about to start
        /// </summary>
        void startSynchronization();
        /// <summary>
        /// called at the end of the synchronization
        /// </summary>
        void endSynchronization();
        /// <summary>
        /// called before sending record
        /// </summary>
        void prepareForSending();
        /// <summary>
        /// write requested data to packet
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        bool writeTransferRecord(PacketWriter writer);
        /// <summary>
        /// read data from pack (opposite to writeTransferRecord)
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        bool readTransferRecord(PacketReader reader);
    }
}
