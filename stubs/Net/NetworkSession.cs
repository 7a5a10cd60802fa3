// Stand-in for XNA 4's Microsoft.Xna.Framework.Net sessions (Xbox Live / System Link networking service, not in MonoGame): sessions live in this process, in a static list, so sync managers in one process find each other, host, join and exchange packets.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        Local,
        SystemLink,
        PlayerMatch,
        Ranked
    }

    [Flags]
    public enum SendDataOptions
    {
        None = 0,
        Reliable = 1,
        InOrder = 2,
        ReliableInOrder = 3,
        Chat = 4
    }

    /// <summary>
    /// Eight optional integers; a search matches a session whose values equal every one the search sets.
    /// </summary>
    public class NetworkSessionProperties
    {
        private readonly int?[] mValues = new int?[8];

        public int? this[int index]
        {
            get { return mValues[index]; }
            set { mValues[index] = value; }
        }

        internal bool Matches(NetworkSessionProperties search)
        {
            for (int i = 0; i < mValues.Length; i++)
            {
                if (search != null && search.mValues[i].HasValue && search.mValues[i] != mValues[i])
                    return false;
            }
            return true;
        }
    }

    public class NetworkGamer
    {
        internal NetworkGamer()
        {
        }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        private readonly Queue<KeyValuePair<byte[], NetworkGamer>> mInbox = new Queue<KeyValuePair<byte[], NetworkGamer>>();
        private readonly HostedSession mHosted;

        internal LocalNetworkGamer(HostedSession hosted, SignedInGamer signedInGamer)
        {
            mHosted = hosted;
            SignedInGamer = signedInGamer;
        }

        public SignedInGamer SignedInGamer { get; private set; }

        public bool IsDataAvailable
        {
            get { return mInbox.Count > 0; }
        }

        /// <summary>
        /// Queues the written bytes to every other gamer in the session and empties the writer.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            byte[] bytes = data.TakeData();
            foreach (LocalNetworkGamer gamer in mHosted.Gamers)
            {
                if (gamer != this)
                    gamer.mInbox.Enqueue(new KeyValuePair<byte[], NetworkGamer>(bytes, this));
            }
        }

        /// <summary>
        /// Puts the oldest queued packet into the reader; returns its length (0 when none is queued).
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            if (mInbox.Count == 0)
            {
                sender = null;
                return 0;
            }
            KeyValuePair<byte[], NetworkGamer> packet = mInbox.Dequeue();
            data.SetData(packet.Key);
            sender = packet.Value;
            return packet.Key.Length;
        }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : NetworkGamer
    {
        internal GamerCollection(IList<T> list)
            : base(list)
        {
        }
    }

    public class AvailableNetworkSession
    {
        internal AvailableNetworkSession(HostedSession hosted, IEnumerable<SignedInGamer> localGamers)
        {
            Hosted = hosted;
            LocalGamers = localGamers;
        }

        internal HostedSession Hosted { get; private set; }

        internal IEnumerable<SignedInGamer> LocalGamers { get; private set; }
    }

    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list)
            : base(list)
        {
        }
    }

    /// <summary>
    /// The session as the one process holds it; every NetworkSession is one machine's view of it.
    /// </summary>
    internal class HostedSession
    {
        internal static readonly List<HostedSession> Open = new List<HostedSession>();

        internal NetworkSessionType Type;
        internal int MaxGamers;
        internal NetworkSessionProperties Properties;
        internal readonly List<LocalNetworkGamer> Gamers = new List<LocalNetworkGamer>();
    }

    public class NetworkSession : IDisposable
    {
        private readonly HostedSession mHosted;
        private readonly List<LocalNetworkGamer> mLocalGamers = new List<LocalNetworkGamer>();
        private readonly bool mIsHost;

        private NetworkSession(HostedSession hosted, IEnumerable<SignedInGamer> localGamers, bool isHost)
        {
            mHosted = hosted;
            mIsHost = isHost;
            foreach (SignedInGamer signedInGamer in localGamers)
            {
                LocalNetworkGamer gamer = new LocalNetworkGamer(hosted, signedInGamer);
                mLocalGamers.Add(gamer);
                hosted.Gamers.Add(gamer);
            }
        }

        public static NetworkSession Create(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            HostedSession hosted = new HostedSession() { Type = sessionType, MaxGamers = maxGamers, Properties = sessionProperties ?? new NetworkSessionProperties() };
            lock (HostedSession.Open)
            {
                HostedSession.Open.Add(hosted);
            }
            return new NetworkSession(hosted, localGamers, true);
        }

        /// <summary>
        /// The open sessions of that type with a free slot whose properties match.
        /// </summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, NetworkSessionProperties searchProperties)
        {
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            lock (HostedSession.Open)
            {
                foreach (HostedSession hosted in HostedSession.Open)
                {
                    if (hosted.Type == sessionType && hosted.Gamers.Count < hosted.MaxGamers && hosted.Properties.Matches(searchProperties))
                        found.Add(new AvailableNetworkSession(hosted, localGamers));
                }
            }
            return new AvailableNetworkSessionCollection(found);
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            lock (HostedSession.Open)
            {
                if (!HostedSession.Open.Contains(availableSession.Hosted))
                    throw new InvalidOperationException("The session is no longer available.");
                return new NetworkSession(availableSession.Hosted, availableSession.LocalGamers, false);
            }
        }

        public GamerCollection<LocalNetworkGamer> LocalGamers
        {
            get { return new GamerCollection<LocalNetworkGamer>(mLocalGamers.ToArray()); }
        }

        /// <summary>
        /// The gamers of the other machines; none once the host has left.
        /// </summary>
        public GamerCollection<NetworkGamer> RemoteGamers
        {
            get
            {
                List<NetworkGamer> remote = new List<NetworkGamer>();
                foreach (LocalNetworkGamer gamer in mHosted.Gamers)
                {
                    if (!mLocalGamers.Contains(gamer))
                        remote.Add(gamer);
                }
                return new GamerCollection<NetworkGamer>(remote);
            }
        }

        /// <summary>
        /// Packets are delivered as they are sent, so there is nothing left to pump.
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// Leaves the session; when the host leaves, the session ends for everyone.
        /// </summary>
        public void Dispose()
        {
            lock (HostedSession.Open)
            {
                foreach (LocalNetworkGamer gamer in mLocalGamers)
                    mHosted.Gamers.Remove(gamer);
                mLocalGamers.Clear();
                if (mIsHost)
                {
                    HostedSession.Open.Remove(mHosted);
                    mHosted.Gamers.Clear();
                }
            }
        }
    }
}
