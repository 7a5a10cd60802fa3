// Stand-in for XNA 4's Microsoft.Xna.Framework.Net packets (Xbox Live / System Link networking service, not in MonoGame): PacketWriter and PacketReader are a BinaryWriter and a BinaryReader over memory.
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        /// <summary>
        /// Hands out what was written and empties the writer, as sending does.
        /// </summary>
        internal byte[] TakeData()
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            Flush();
            byte[] data = stream.ToArray();
            stream.SetLength(0);
            return data;
        }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream())
        {
        }

        /// <summary>
        /// Replaces the content with one received packet and reads it from its start.
        /// </summary>
        internal void SetData(byte[] data)
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            stream.SetLength(0);
            stream.Write(data, 0, data.Length);
            stream.Position = 0;
        }
    }
}
