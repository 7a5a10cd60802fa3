// Stand-in for XNA 4's Microsoft.Xna.Framework.GamerServices gamers (Xbox profiles, not in MonoGame): Gamer, SignedInGamer, FriendGamer, their collections, GamerPrivileges, SignedOut event args, and small helpers for tests.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection mSignedInGamers = new SignedInGamerCollection();

        protected Gamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        public string Gamertag { get; private set; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return mSignedInGamers; }
        }
    }

    public sealed class FriendGamer : Gamer
    {
        internal FriendGamer(string gamertag)
            : base(gamertag)
        {
        }
    }

    public sealed class FriendCollection : ReadOnlyCollection<FriendGamer>
    {
        internal FriendCollection(IList<FriendGamer> friends)
            : base(friends)
        {
        }
    }

    public sealed class GamerPrivileges
    {
        internal GamerPrivileges(bool live)
        {
            AllowPurchaseContent = live;
            AllowOnlineSessions = live;
        }

        public bool AllowPurchaseContent { get; private set; }

        public bool AllowOnlineSessions { get; private set; }
    }

    public sealed class SignedInGamer : Gamer
    {
        private readonly List<FriendGamer> mFriends = new List<FriendGamer>();

        public static event EventHandler<SignedOutEventArgs> SignedOut;

        internal SignedInGamer(string gamertag, PlayerIndex playerIndex, bool live)
            : base(gamertag)
        {
            PlayerIndex = playerIndex;
            IsSignedInToLive = live;
            Privileges = new GamerPrivileges(live);
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public bool IsSignedInToLive { get; private set; }

        public bool IsGuest
        {
            get { return false; }
        }

        /// <summary>
        /// A local offline profile may not buy nor join online sessions; a Live profile may.
        /// </summary>
        public GamerPrivileges Privileges { get; private set; }

        public FriendCollection GetFriends()
        {
            return new FriendCollection(mFriends.ToArray());
        }

        internal static void SignIn(SignedInGamer gamer)
        {
            SignedInGamers.Add(gamer);
        }

        #region Test helpers

        /// <summary>
        /// For tests: signs in a Live profile with the given friends on that pad (signing out
        /// whoever was there).
        /// </summary>
        public static SignedInGamer SignInLive(PlayerIndex playerIndex, string gamertag, params string[] friends)
        {
            SignOut(playerIndex);

            SignedInGamer gamer = new SignedInGamer(gamertag, playerIndex, true);
            foreach (string friend in friends)
                gamer.mFriends.Add(new FriendGamer(friend));

            SignIn(gamer);
            return gamer;
        }

        /// <summary>
        /// For tests: signs out the profile on that pad, if any, and raises SignedOut.
        /// </summary>
        public static void SignOut(PlayerIndex playerIndex)
        {
            SignedInGamer gamer = SignedInGamers[playerIndex];
            if (gamer == null)
                return;

            SignedInGamers.Remove(gamer);
            if (SignedOut != null)
                SignedOut(null, new SignedOutEventArgs(gamer));
        }

        /// <summary>
        /// For tests that run many games in one process: signs every profile out without raising
        /// SignedOut (earlier games may still be subscribed) and closes the guide with nothing
        /// pending.
        /// </summary>
        public static void SignOutAll()
        {
            SignedInGamers.Clear();
            Guide.Reset();
        }

        #endregion
    }

    /// <summary>
    /// The signed-in profiles, ordered by pad. The PlayerIndex indexer gives null for an empty pad.
    /// </summary>
    public sealed class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection()
            : base(new List<SignedInGamer>())
        {
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in Items)
                {
                    if (gamer.PlayerIndex == index)
                        return gamer;
                }
                return null;
            }
        }

        internal void Add(SignedInGamer gamer)
        {
            int i = 0;
            while (i < Items.Count && Items[i].PlayerIndex < gamer.PlayerIndex)
                i++;
            Items.Insert(i, gamer);
        }

        internal void Remove(SignedInGamer gamer)
        {
            Items.Remove(gamer);
        }

        internal void Clear()
        {
            Items.Clear();
        }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }
}
