#region Using Directives

using System;

#endregion

namespace CatGame.Objects.Base
{
    /// <summary>
    /// Base action container.
    /// </summary>
    public class BaseAction
    {
        #region Fields

        /// <summary>
        /// May be null; hasParams reports that.
        /// </summary>
        protected readonly Object[] mParams;

        #endregion

        #region Ctor

        /// <summary>
        /// Ctor which allows an optinal array of parameters.
        /// </summary>
        /// <param name="param">Array of murky values.</param>
        public BaseAction(Object[] param)
        {
            mParams = param;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Basic execution method, get's overriden in derived classes.
        /// </summary>
        public virtual void execute()
        {
        }

        /// <summary>
        /// Execution with overriden parameter list, for later use.
        /// </summary>
        /// <param name="param">Ne array of murky values.</param>
        public virtual void execute(Object[] param)
        {
        }

        /// <summary>
        /// Checks if parameters are set.
        /// </summary>
        public bool hasParams()
        {
            // Only null counts as unset; an empty array is still reported as set.
            return mParams != null;
        }

        #endregion
    }
}
