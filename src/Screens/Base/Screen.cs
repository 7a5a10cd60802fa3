using System.Collections.Generic;
using System.Threading;

using FlatRedBall;
using FlatRedBall.Graphics;

using CatGame.Objects.Base;

namespace CatGame.Screens.Base
{
    /// <summary>
    /// Base of every screen. The ScreenManager runs the current screen's Activity each frame
    /// and, once IsActivityFinished is set, destroys it and moves to the next one: either the
    /// screen an async load built, or a new screen of the type named by NextScreen.
    /// </summary>
    public class Screen
    {
        #region Fields

        /// <summary>
        /// Guards the async loading state, which the loading thread writes.
        /// </summary>
        protected static readonly object mLocker = new object();

        protected Dictionary<string, ISubSystem> mSubSystems = new Dictionary<string, ISubSystem>();

        private readonly string mContentManagerName;
        private readonly List<Layer> mLayers = new List<Layer>();

        private bool mIsActivityFinished;
        private string mNextScreen;

        private AsyncLoadingState mAsyncLoadingState = AsyncLoadingState.NotStarted;
        private Screen mAsyncLoadedScreen;

        #endregion

        #region Properties

        public string ContentManagerName
        {
            get { return mContentManagerName; }
        }

        public List<Layer> Layers
        {
            get { return mLayers; }
        }

        public bool IsActivityFinished
        {
            get { return mIsActivityFinished; }
            set { mIsActivityFinished = value; }
        }

        /// <summary>
        /// Full type name of the screen to create when this one finishes. Left empty when the
        /// screen built by the async load takes over.
        /// </summary>
        public string NextScreen
        {
            get { return mNextScreen; }
            set { mNextScreen = value; }
        }

        /// <summary>
        /// Written by the loading thread; read it under mLocker.
        /// </summary>
        public AsyncLoadingState AsyncLoadingState
        {
            get { return mAsyncLoadingState; }
        }

        /// <summary>
        /// The screen StartAsyncLoad built, once its state is Done.
        /// </summary>
        internal Screen AsyncLoadedScreen
        {
            get
            {
                lock (mLocker)
                {
                    return mAsyncLoadedScreen;
                }
            }
        }

        #endregion

        #region Methods

        public Screen(string contentManagerName)
        {
            mContentManagerName = contentManagerName;
        }

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Builds the screen; with addToManagers false nothing is added to the managers until
        /// AddToManagers is called (so this can run on a loading thread).
        /// </summary>
        public virtual void Initialize(bool addToManagers)
        {
            if (addToManagers)
                AddToManagers();
        }

        public virtual void AddToManagers()
        {
        }

        public virtual void Activity(bool firstTimeCalled)
        {
        }

        /// <summary>
        /// Cleans up the registered subsystems and removes the screen's layers.
        /// </summary>
        public virtual void Destroy()
        {
            foreach (ISubSystem subSystem in mSubSystems.Values)
            {
                subSystem.cleanUp();
            }
            mSubSystems.Clear();

            foreach (Layer layer in mLayers)
            {
                SpriteManager.RemoveLayer(layer);
            }
            mLayers.Clear();
        }

        /// <summary>
        /// Builds the screen of the given type on a background thread, calling its
        /// Initialize(false). AsyncLoadingState is LoadingScreen meanwhile and Done after.
        /// </summary>
        public void StartAsyncLoad(string screenName)
        {
            lock (mLocker)
            {
                mAsyncLoadingState = AsyncLoadingState.LoadingScreen;
            }

            Thread thread = new Thread(() => AsyncLoad(screenName)) { IsBackground = true };
            thread.Start();
        }

        private void AsyncLoad(string screenName)
        {
            Screen screen = ScreenManager.CreateScreen(screenName);
            screen.Initialize(false);

            lock (mLocker)
            {
                mAsyncLoadedScreen = screen;
                mAsyncLoadingState = AsyncLoadingState.Done;
            }
        }

        /// <summary>
        /// Finishes this screen. An empty name moves to the screen the async load built.
        /// </summary>
        public void MoveToScreen(string screenName)
        {
            mNextScreen = screenName;
            mIsActivityFinished = true;
        }

        #endregion
    }
}
