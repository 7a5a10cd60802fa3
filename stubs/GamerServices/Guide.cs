// Stand-in for XNA 4's Microsoft.Xna.Framework.GamerServices Guide, GamerServicesDispatcher and GamerServicesComponent (Xbox platform services, not in MonoGame): trial stays in force, the marketplace sells nothing, sign-in gives one local offline profile.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        private static bool mSignInPending;
        private static int mUpdatesUntilClosed;

        /// <summary>
        /// True (trial, unpaid) unless a test sets it to false itself. Nothing in the game or the
        /// stand-ins sets it.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        /// <summary>
        /// Stays true until the second GamerServicesDispatcher.Update after the guide opened, so
        /// the game sees the open guide for a frame, as a player takes a moment to close it.
        /// </summary>
        public static bool IsVisible { get; private set; }

        /// <summary>
        /// Shows the guide; the next dispatcher update signs in one local offline profile on
        /// PlayerIndex.One, named after the OS user, and the one after closes the guide.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Open();
            mSignInPending = true;
        }

        /// <summary>
        /// Shows the guide, which closes as after a sign-in; nothing is bought, trial stays.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Open();
        }

        private static void Open()
        {
            if (IsVisible)
                throw new InvalidOperationException("Guide already visible.");

            IsVisible = true;
            mUpdatesUntilClosed = 2;
        }

        internal static void CompletePending()
        {
            if (mSignInPending)
            {
                mSignInPending = false;
                if (Gamer.SignedInGamers[PlayerIndex.One] == null)
                    SignedInGamer.SignIn(new SignedInGamer(Environment.UserName, PlayerIndex.One, false));
            }

            if (IsVisible && --mUpdatesUntilClosed == 0)
                IsVisible = false;
        }

        internal static void Reset()
        {
            mSignInPending = false;
            IsVisible = false;
        }
    }

    public static class GamerServicesDispatcher
    {
        /// <summary>
        /// Completes the guide's pending action (a sign-in), then closes the guide.
        /// </summary>
        public static void Update()
        {
            Guide.CompletePending();
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            GamerServicesDispatcher.Update();
            base.Update(gameTime);
        }
    }
}
