// Stand-in for FlatRedBall's PositionedObject (the FlatRedBall engine is not served): an object with
// position, velocity, acceleration and rotation, which can be attached to a parent. The managers
// call TimedActivity once a frame (unless the engine is paused), then UpdateDependencies.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FlatRedBall.Instructions;

namespace FlatRedBall
{
    public class PositionedObject
    {
        public Vector3 Position;
        public Vector3 Velocity;
        public Vector3 Acceleration;
        public Vector3 RelativePosition;
        public Vector3 RelativeVelocity;
        public Vector3 Rotation;
        public Vector3 RotationVelocity;
        public Vector3 RelativeRotation;
        public Vector3 RelativeRotationVelocity;

        protected string mName;
        private PositionedObject mParent;
        private readonly InstructionList mInstructions = new InstructionList();

        public string Name { get { return mName; } set { mName = value; } }
        public PositionedObject Parent { get { return mParent; } }
        public InstructionList Instructions { get { return mInstructions; } }

        public PositionedObject TopParent
        {
            get { return mParent == null ? this : mParent.TopParent; }
        }

        public float X { get { return Position.X; } set { Position.X = value; } }
        public float Y { get { return Position.Y; } set { Position.Y = value; } }
        public float Z { get { return Position.Z; } set { Position.Z = value; } }
        public float XVelocity { get { return Velocity.X; } set { Velocity.X = value; } }
        public float YVelocity { get { return Velocity.Y; } set { Velocity.Y = value; } }
        public float ZVelocity { get { return Velocity.Z; } set { Velocity.Z = value; } }
        public float XAcceleration { get { return Acceleration.X; } set { Acceleration.X = value; } }
        public float YAcceleration { get { return Acceleration.Y; } set { Acceleration.Y = value; } }
        public float ZAcceleration { get { return Acceleration.Z; } set { Acceleration.Z = value; } }

        public float RelativeX { get { return RelativePosition.X; } set { RelativePosition.X = value; } }
        public float RelativeY { get { return RelativePosition.Y; } set { RelativePosition.Y = value; } }
        public float RelativeZ { get { return RelativePosition.Z; } set { RelativePosition.Z = value; } }
        public float RelativeXVelocity { get { return RelativeVelocity.X; } set { RelativeVelocity.X = value; } }
        public float RelativeYVelocity { get { return RelativeVelocity.Y; } set { RelativeVelocity.Y = value; } }
        public float RelativeZVelocity { get { return RelativeVelocity.Z; } set { RelativeVelocity.Z = value; } }

        public float RotationX { get { return Rotation.X; } set { Rotation.X = value; } }
        public float RotationY { get { return Rotation.Y; } set { Rotation.Y = value; } }
        public float RotationZ { get { return Rotation.Z; } set { Rotation.Z = value; } }
        public float RotationXVelocity { get { return RotationVelocity.X; } set { RotationVelocity.X = value; } }
        public float RotationYVelocity { get { return RotationVelocity.Y; } set { RotationVelocity.Y = value; } }
        public float RotationZVelocity { get { return RotationVelocity.Z; } set { RotationVelocity.Z = value; } }
        public float RelativeRotationX { get { return RelativeRotation.X; } set { RelativeRotation.X = value; } }
        public float RelativeRotationY { get { return RelativeRotation.Y; } set { RelativeRotation.Y = value; } }
        public float RelativeRotationZ { get { return RelativeRotation.Z; } set { RelativeRotation.Z = value; } }
        public float RelativeRotationXVelocity { get { return RelativeRotationVelocity.X; } set { RelativeRotationVelocity.X = value; } }
        public float RelativeRotationYVelocity { get { return RelativeRotationVelocity.Y; } set { RelativeRotationVelocity.Y = value; } }
        public float RelativeRotationZVelocity { get { return RelativeRotationVelocity.Z; } set { RelativeRotationVelocity.Z = value; } }

        /// <summary>
        /// Attaches this object to a parent. With changeRelative the relative values are set so
        /// that the object stays where it is; otherwise the current relative values are kept.
        /// </summary>
        public void AttachTo(PositionedObject parent, bool changeRelative)
        {
            mParent = parent;
            if (parent != null && changeRelative)
            {
                RelativePosition = Position - parent.Position;
                RelativeRotation = Rotation - parent.Rotation;
            }
        }

        /// <summary>
        /// Moves the object by its rates over one frame of secondDifference seconds.
        /// </summary>
        public virtual void TimedActivity(float secondDifference)
        {
            float halfSquare = secondDifference * secondDifference / 2f;
            if (mParent == null)
            {
                Position += Velocity * secondDifference + Acceleration * halfSquare;
                Velocity += Acceleration * secondDifference;
                Rotation += RotationVelocity * secondDifference;
            }
            else
            {
                RelativePosition += RelativeVelocity * secondDifference;
                RelativeRotation += RelativeRotationVelocity * secondDifference;
            }
        }

        /// <summary>
        /// Moves every object by one frame, then places the attached ones on their parents.
        /// </summary>
        internal static void MoveAll(IEnumerable<PositionedObject> objects, float secondDifference)
        {
            List<PositionedObject> moved = new List<PositionedObject>(objects);
            foreach (PositionedObject positionedObject in moved)
                positionedObject.TimedActivity(secondDifference);
            foreach (PositionedObject positionedObject in moved)
                positionedObject.UpdateDependencies();
        }

        /// <summary>
        /// Places an attached object at its parent's position plus its relative position (the
        /// parent's rotation is not applied to the offset).
        /// </summary>
        public virtual void UpdateDependencies()
        {
            if (mParent == null)
                return;
            mParent.UpdateDependencies();
            Position = mParent.Position + RelativePosition;
            Rotation = mParent.Rotation + RelativeRotation;
        }
    }
}
