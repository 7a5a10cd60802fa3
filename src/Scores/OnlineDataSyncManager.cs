using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace CatGame.Scores
{
    /// <summary>
    /// Game component that exchanges a sync target's records with one other machine. start finds a
    /// session (or hosts one and waits); once a peer is there both send every record, then an end
    /// packet, and leave when each has the other's end. Update drives it frame by frame.
    /// </summary>
    public class OnlineDataSyncManager : GameComponent
    {
        private enum SyncState
        {
            Idle,
            Finding,
            Waiting,
            Exchanging,
            Stopping
        }

        private const NetworkSessionType mSessionType = NetworkSessionType.PlayerMatch;
        private const int mMaxGamers = 2;
        private const int mRecordsPerFrame = 50;

        // first byte of every packet
        private const byte mRecordPacket = 1;
        private const byte mEndPacket = 2;

        private readonly NetworkSessionProperties mSessionProperties = new NetworkSessionProperties();
        private readonly PacketWriter mWriter = new PacketWriter();
        private readonly PacketReader mReader = new PacketReader();

        private SyncState mState = SyncState.Idle;
        private SignedInGamer mGamer;
        private IOnlineSyncTarget mTarget;
        private NetworkSession mSession;
        private bool mExchanging;
        private bool mSentAll;
        private bool mReceivedAll;
        private bool mLocalEntryPending;
        private bool mGameExiting;
        private AfterStopDelegate mAfterStop;

        /// <summary>
        /// Only managers with the same syncId find each other's sessions.
        /// </summary>
        public OnlineDataSyncManager(int syncId, Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            mSessionProperties[0] = syncId;
        }

        /// <summary>
        /// Does nothing while a sync is running or stopping, or once the game is exiting.
        /// </summary>
        public void start(SignedInGamer gamer, IOnlineSyncTarget target)
        {
            if (mState != SyncState.Idle || mGameExiting)
                return;

            mGamer = gamer;
            mTarget = target;
            mState = SyncState.Finding;
        }

        /// <summary>
        /// Ends any session at the next Update and then calls afterStop (at once when idle; it may
        /// be null).
        /// </summary>
        public void stop(AfterStopDelegate afterStop, bool gameExiting)
        {
            mGameExiting |= gameExiting;
            mGamer = null;

            if (mState == SyncState.Idle)
            {
                if (afterStop != null)
                    afterStop();
                return;
            }

            mAfterStop = afterStop;
            mState = SyncState.Stopping;
        }

        public bool isStopping()
        {
            return mState == SyncState.Stopping;
        }

        /// <summary>
        /// Called by the sync target when a local entry was added: it is sent in the next exchange,
        /// which starts again if the last one has ended.
        /// </summary>
        public void localEntryAdded()
        {
            mLocalEntryPending = true;
        }

        public override void Update(GameTime gameTime)
        {
            switch (mState)
            {
                case SyncState.Idle:
                    if (mLocalEntryPending && mGamer != null)
                        mState = SyncState.Finding;
                    break;

                case SyncState.Finding:
                    SignedInGamer[] localGamers = new SignedInGamer[] { mGamer };
                    AvailableNetworkSessionCollection sessions = NetworkSession.Find(mSessionType, localGamers, mSessionProperties);
                    if (sessions.Count > 0)
                        mSession = NetworkSession.Join(sessions[0]);
                    else
                        mSession = NetworkSession.Create(mSessionType, localGamers, mMaxGamers, 0, mSessionProperties);
                    mState = SyncState.Waiting;
                    break;

                case SyncState.Waiting:
                    mSession.Update();
                    if (mSession.RemoteGamers.Count > 0)
                    {
                        mTarget.startSynchronization();
                        mTarget.prepareForSending();
                        mLocalEntryPending = false;
                        mExchanging = true;
                        mSentAll = false;
                        mReceivedAll = false;
                        mState = SyncState.Exchanging;
                    }
                    break;

                case SyncState.Exchanging:
                    mSession.Update();
                    exchange();
                    break;

                case SyncState.Stopping:
                    leaveSession();
                    mState = SyncState.Idle;
                    AfterStopDelegate afterStop = mAfterStop;
                    mAfterStop = null;
                    if (afterStop != null)
                        afterStop();
                    break;
            }

            base.Update(gameTime);
        }

        private void exchange()
        {
            LocalNetworkGamer localGamer = mSession.LocalGamers[0];

            for (int i = 0; i < mRecordsPerFrame && !mSentAll; i++)
            {
                mWriter.Write(mRecordPacket);
                if (!mTarget.writeTransferRecord(mWriter))
                {
                    // nothing was written after the kind byte, so the packet becomes the end packet
                    mWriter.Seek(0, SeekOrigin.Begin);
                    mWriter.Write(mEndPacket);
                    mSentAll = true;
                }
                localGamer.SendData(mWriter, SendDataOptions.ReliableInOrder);
            }

            while (localGamer.IsDataAvailable)
            {
                NetworkGamer sender;
                localGamer.ReceiveData(mReader, out sender);
                if (mReader.ReadByte() == mRecordPacket)
                    mTarget.readTransferRecord(mReader);
                else
                    mReceivedAll = true;
            }

            // a peer that left before its end packet ends the exchange too
            if ((mSentAll && mReceivedAll) || mSession.RemoteGamers.Count == 0)
            {
                leaveSession();
                mState = SyncState.Idle;
            }
        }

        private void leaveSession()
        {
            if (mExchanging)
            {
                mExchanging = false;
                mTarget.endSynchronization();
            }

            if (mSession != null)
            {
                mSession.Dispose();
                mSession = null;
            }
        }
    }
}
