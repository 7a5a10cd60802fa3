using System;
using FlatRedBall;
using FlatRedBall.Graphics;

namespace CatGame.Screens.Base
{
    /// <summary>
    /// Runs the current screen every frame and switches screens when it finishes.
    /// </summary>
    public static class ScreenManager
    {
        #region Fields

        private static Screen mCurrentScreen;
        private static bool mFirstTimeCalled;
        private static bool mWarnIfNotEmptyBetweenScreens;

        #endregion

        #region Properties

        public static Screen CurrentScreen
        {
            get { return mCurrentScreen; }
        }

        public static bool WarnIfNotEmptyBetweenScreens
        {
            get { return mWarnIfNotEmptyBetweenScreens; }
            set { mWarnIfNotEmptyBetweenScreens = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates the screen of the given full type name and initializes it as the current one.
        /// </summary>
        public static void Start(string screenName)
        {
            mCurrentScreen = CreateScreen(screenName);
            mFirstTimeCalled = true;
            mCurrentScreen.Initialize();
        }

        /// <summary>
        /// Runs the current screen's Activity; once it has finished it is destroyed and the
        /// screen its async load built is added to the managers, or else a new screen of its
        /// NextScreen type is created and initialized.
        /// </summary>
        public static void Activity()
        {
            mCurrentScreen.Activity(mFirstTimeCalled);
            mFirstTimeCalled = false;

            if (!mCurrentScreen.IsActivityFinished)
                return;

            Screen finishedScreen = mCurrentScreen;
            Screen loadedScreen = string.IsNullOrEmpty(finishedScreen.NextScreen) ? finishedScreen.AsyncLoadedScreen : null;

            finishedScreen.Destroy();

            if (mWarnIfNotEmptyBetweenScreens &&
                (SpriteManager.AutomaticallyUpdatedSprites.Count > 0 || TextManager.AutomaticallyUpdatedTexts.Count > 0))
            {
                Console.WriteLine(finishedScreen.GetType().Name + " left " + SpriteManager.AutomaticallyUpdatedSprites.Count +
                                  " sprites and " + TextManager.AutomaticallyUpdatedTexts.Count + " texts in the managers.");
            }

            // The new screen is current before it adds itself, since its objects may look it up.
            mFirstTimeCalled = true;
            if (loadedScreen != null)
            {
                mCurrentScreen = loadedScreen;
                mCurrentScreen.AddToManagers();
            }
            else
            {
                mCurrentScreen = CreateScreen(finishedScreen.NextScreen);
                mCurrentScreen.Initialize();
            }
        }

        internal static Screen CreateScreen(string screenName)
        {
            Type type = Type.GetType(screenName, true);
            return (Screen)Activator.CreateInstance(type);
        }

        #endregion
    }
}
