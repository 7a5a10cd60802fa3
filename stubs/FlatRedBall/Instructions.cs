// Stand-in for FlatRedBall.Instructions (FlatRedBall engine, not served): timed instructions kept on
// each object and run by the InstructionManager once they are due; engine pause.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FlatRedBall.Instructions
{
    public abstract class Instruction
    {
        public double TimeToExecute;

        public abstract void Execute();
    }

    public class InstructionList : List<Instruction>
    {
    }

    /// <summary>
    /// Stops an object exactly on a target position.
    /// </summary>
    internal class StopAtInstruction : Instruction
    {
        private readonly PositionedObject mObject;
        private readonly Vector3 mTarget;

        public StopAtInstruction(PositionedObject obj, Vector3 target, double timeToExecute)
        {
            mObject = obj;
            mTarget = target;
            TimeToExecute = timeToExecute;
        }

        public override void Execute()
        {
            mObject.Velocity = Vector3.Zero;
            mObject.Position = mTarget;
        }
    }

    public static class InstructionManager
    {
        private static readonly List<PositionedObject> mObjectsWithInstructions = new List<PositionedObject>();
        private static bool mIsEnginePaused;
        private static double mPauseStartTime;

        public static bool IsEnginePaused { get { return mIsEnginePaused; } }

        /// <summary>
        /// Sets the velocity that brings the object to the target in the given seconds, and leaves
        /// an instruction on the object that stops it on the target then.
        /// </summary>
        public static void MoveToAccurate(PositionedObject obj, float x, float y, float z, double seconds)
        {
            Vector3 target = new Vector3(x, y, z);
            if (seconds <= 0)
            {
                obj.Position = target;
                obj.Velocity = Vector3.Zero;
                return;
            }
            obj.Velocity = (target - obj.Position) / (float)seconds;
            obj.Instructions.Add(new StopAtInstruction(obj, target, TimeManager.CurrentTime + seconds));
            if (!mObjectsWithInstructions.Contains(obj))
                mObjectsWithInstructions.Add(obj);
        }

        public static void PauseEngine(bool storeState)
        {
            if (mIsEnginePaused)
                return;
            mIsEnginePaused = true;
            mPauseStartTime = TimeManager.CurrentTime;
        }

        /// <summary>
        /// Resumes the engine; pending instructions are put back by the length of the pause.
        /// </summary>
        public static void UnpauseEngine()
        {
            if (!mIsEnginePaused)
                return;
            mIsEnginePaused = false;
            double pauseLength = TimeManager.CurrentTime - mPauseStartTime;
            foreach (PositionedObject obj in mObjectsWithInstructions)
            {
                foreach (Instruction instruction in obj.Instructions)
                    instruction.TimeToExecute += pauseLength;
            }
        }

        /// <summary>
        /// Runs the instructions that are due, unless the engine is paused.
        /// </summary>
        internal static void Update()
        {
            if (mIsEnginePaused)
                return;
            foreach (PositionedObject obj in new List<PositionedObject>(mObjectsWithInstructions))
            {
                foreach (Instruction instruction in new List<Instruction>(obj.Instructions))
                {
                    if (instruction.TimeToExecute <= TimeManager.CurrentTime && obj.Instructions.Remove(instruction))
                        instruction.Execute();
                }
                if (obj.Instructions.Count == 0)
                    mObjectsWithInstructions.Remove(obj);
            }
        }
    }
}
