/*
 * Wraps a method call on a target object as a BaseAction, given either a method name resolved by
 * reflection when run or a MethodInfo directly. execute() passes the parameters stored by the base
 * constructor, execute(object[]) passes the caller's instead, and neither does anything when the
 * target is null.
 */
using System;
using System.Reflection;

namespace CatGame.Objects.Base
{
    public class ReflectionAction<T> : BaseAction where T : class
    {
        private readonly T mCallingObject;
        private readonly string mCallingMethodStr;
        private MethodInfo mCallingMethod;

        public ReflectionAction(T callingObject, string callingMethod, object[] param) : base(param)
        {
            mCallingObject = callingObject;
            mCallingMethodStr = callingMethod;
        }

        public ReflectionAction(T callingObject, MethodInfo callingMethod, object[] param) : base(param)
        {
            mCallingObject = callingObject;
            mCallingMethod = callingMethod;
        }

        public override void execute()
        {
            if (mCallingObject != null)
            {
                try
                {
                    // A given name is looked up again on every call against the object's runtime
                    // type, replacing the stored MethodInfo.
                    if (!string.IsNullOrEmpty(mCallingMethodStr))
                        mCallingMethod = mCallingObject.GetType().GetMethod(mCallingMethodStr);

                    // Any exception from the lookup or the call, including a name matching no
                    // public method, is caught below and dropped.
                    mCallingMethod.Invoke(mCallingObject, mParams);
                }
                catch (Exception)
                {
                }
            }
        }

        public override void execute(object[] param)
        {
            if (mCallingObject != null)
            {
                try
                {
                    if (!string.IsNullOrEmpty(mCallingMethodStr))
                        mCallingMethod = mCallingObject.GetType().GetMethod(mCallingMethodStr);

                    mCallingMethod.Invoke(mCallingObject, param);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
