/*
 * Holds one rumble effect: its type, a left and a right strength, and a duration. All are stored
 * exactly as given, with no range checks, and can be changed afterwards through the properties.
 */
using System;

namespace CatGame.Rumble
{
    public class RumbleFx 
    {
        private RumbleFxType mType;
        private float mLeftStrength;
        private float mRightStrength;
        private double mDuration;

        public RumbleFx(RumbleFxType type, float leftStr, float rightStr, double duration) {
            mType = type;
            mLeftStrength = leftStr;
            mRightStrength = rightStr;
            mDuration = duration;
        }

        public RumbleFxType Type {
            get { return mType; }
            set { mType = value; }
        }

        public float LeftStrength {
            get { return mLeftStrength; }
            set { mLeftStrength = value; }
        }

        public float RightStrength {
            get { return mRightStrength; }
            set { mRightStrength = value; }
        }

        public double Duration {
            get { return mDuration; }
            set { mDuration = value; }
        }

    }
}
