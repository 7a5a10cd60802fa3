// Stand-in for FlatRedBall's input (FlatRedBall.Input; the engine is not served): four Xbox 360 pads,
// pad 0 read from the keyboard (always connected), pads 1-3 from MonoGame's GamePad. A test presses
// and releases buttons with SetButtonDown and can (dis)connect a pad with ForcedConnection.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace FlatRedBall.Input
{
    public static class InputManager
    {
        private static readonly Xbox360GamePad[] mXbox360GamePads = new Xbox360GamePad[]
        {
            new Xbox360GamePad(0), new Xbox360GamePad(1), new Xbox360GamePad(2), new Xbox360GamePad(3)
        };
        private static bool mHasUpdated;
        private static double mLastUpdateTime;

        public static Xbox360GamePad[] Xbox360GamePads { get { return mXbox360GamePads; } }

        /// <summary>
        /// Reads the devices once a frame: a second call at the same TimeManager.CurrentTime does
        /// nothing.
        /// </summary>
        public static void Update()
        {
            if (mHasUpdated && mLastUpdateTime == TimeManager.CurrentTime)
                return;
            mHasUpdated = true;
            mLastUpdateTime = TimeManager.CurrentTime;
            foreach (Xbox360GamePad pad in mXbox360GamePads)
                pad.Update();
        }
    }

    public class Xbox360GamePad
    {
        /// <summary>
        /// Only these thirteen buttons exist here; FlatRedBall's pad also has others, such as
        /// RightTrigger.
        /// </summary>
        public enum Button
        {
            A,
            B,
            X,
            Y,
            Start,
            Back,
            LeftShoulder,
            RightShoulder,
            LeftTrigger,
            DPadUp,
            DPadDown,
            DPadLeft,
            DPadRight
        }

        public enum DPadDirection
        {
            Up,
            Down,
            Left,
            Right
        }

        private const float TriggerThreshold = 0.5f;
        private static readonly int mButtonCount = Enum.GetValues(typeof(Button)).Length;

        private readonly int mIndex;
        private readonly bool[] mDown = new bool[mButtonCount];
        private readonly bool[] mLastDown = new bool[mButtonCount];
        private readonly bool[] mHeld = new bool[mButtonCount];
        private readonly AnalogStick mLeftStick = new AnalogStick();
        private bool mIsConnected;
        private bool mWasConnectedThisFrame;
        private bool mWasDisconnectedThisFrame;
        private float mLeftMotor;
        private float mRightMotor;

        public Xbox360GamePad(int index)
        {
            mIndex = index;
            mIsConnected = index == 0;
        }

        public bool IsConnected { get { return mIsConnected; } }
        public bool WasConnectedThisFrame { get { return mWasConnectedThisFrame; } }
        public bool WasDisconnectedThisFrame { get { return mWasDisconnectedThisFrame; } }
        /// <summary>
        /// Only the left stick exists here, while FlatRedBall's pad also has a RightStick.
        /// </summary>
        public AnalogStick LeftStick { get { return mLeftStick; } }

        /// <summary>
        /// The motor strengths last given to SetVibration.
        /// </summary>
        public float LeftMotorStrength { get { return mLeftMotor; } }
        public float RightMotorStrength { get { return mRightMotor; } }

        /// <summary>
        /// For tests: when set, the pad reports this connection from the next Update on instead of
        /// the device's; null gives it back to the device.
        /// </summary>
        public bool? ForcedConnection { get; set; }

        /// <summary>
        /// For tests: holds the button down (true) until released (false); the pad's state at the
        /// next Update is the device's state or the held buttons.
        /// </summary>
        public void SetButtonDown(Button button, bool down)
        {
            mHeld[(int)button] = down;
        }

        public bool ButtonDown(Button button)
        {
            return mDown[(int)button];
        }

        /// <summary>
        /// Down now and not in the frame before.
        /// </summary>
        public bool ButtonPushed(Button button)
        {
            return mDown[(int)button] && !mLastDown[(int)button];
        }

        public bool AnyButtonPushed()
        {
            for (int i = 0; i < mButtonCount; i++)
            {
                if (mDown[i] && !mLastDown[i])
                    return true;
            }
            return false;
        }

        public void SetVibration(float leftMotor, float rightMotor)
        {
            mLeftMotor = leftMotor;
            mRightMotor = rightMotor;
            // Pad 0 is the keyboard, so it only records the strengths, while FlatRedBall sends
            // them to the device for every pad. The other pads ignore an error from the device.
            if (mIndex == 0)
                return;
            try
            {
                GamePad.SetVibration((PlayerIndex)mIndex, leftMotor, rightMotor);
            }
            catch (Exception)
            {
            }
        }

        internal void Update()
        {
            Array.Copy(mDown, mLastDown, mButtonCount);
            Array.Clear(mDown, 0, mButtonCount);
            Vector2 stick = Vector2.Zero;
            bool connected;

            if (mIndex == 0)
            {
                connected = true;
                ReadKeyboard(ref stick);
            }
            else
            {
                connected = ReadGamePad(ref stick);
            }

            for (int i = 0; i < mButtonCount; i++)
                mDown[i] |= mHeld[i];

            if (ForcedConnection.HasValue)
                connected = ForcedConnection.Value;
            mWasConnectedThisFrame = connected && !mIsConnected;
            mWasDisconnectedThisFrame = !connected && mIsConnected;
            mIsConnected = connected;

            mLeftStick.Update(stick);
        }

        private void ReadKeyboard(ref Vector2 stick)
        {
            KeyboardState keyboard;
            try
            {
                keyboard = Keyboard.GetState();
            }
            catch (Exception)
            {
                return;
            }

            mDown[(int)Button.Start] = keyboard.IsKeyDown(Keys.Enter);
            mDown[(int)Button.Back] = keyboard.IsKeyDown(Keys.Escape) || keyboard.IsKeyDown(Keys.Back);
            mDown[(int)Button.A] = keyboard.IsKeyDown(Keys.Space) || keyboard.IsKeyDown(Keys.A);
            mDown[(int)Button.B] = keyboard.IsKeyDown(Keys.B);
            mDown[(int)Button.X] = keyboard.IsKeyDown(Keys.X);
            mDown[(int)Button.Y] = keyboard.IsKeyDown(Keys.Y);
            mDown[(int)Button.DPadUp] = keyboard.IsKeyDown(Keys.Up);
            mDown[(int)Button.DPadDown] = keyboard.IsKeyDown(Keys.Down);
            mDown[(int)Button.DPadLeft] = keyboard.IsKeyDown(Keys.Left);
            mDown[(int)Button.DPadRight] = keyboard.IsKeyDown(Keys.Right);
            mDown[(int)Button.LeftShoulder] = keyboard.IsKeyDown(Keys.Q);
            mDown[(int)Button.RightShoulder] = keyboard.IsKeyDown(Keys.E);
            mDown[(int)Button.LeftTrigger] = keyboard.IsKeyDown(Keys.Z);

            if (mDown[(int)Button.DPadLeft])
                stick.X -= 1;
            if (mDown[(int)Button.DPadRight])
                stick.X += 1;
            if (mDown[(int)Button.DPadDown])
                stick.Y -= 1;
            if (mDown[(int)Button.DPadUp])
                stick.Y += 1;
        }

        private bool ReadGamePad(ref Vector2 stick)
        {
            GamePadState state;
            try
            {
                state = GamePad.GetState((PlayerIndex)mIndex);
            }
            catch (Exception)
            {
                return false;
            }
            if (!state.IsConnected)
                return false;

            mDown[(int)Button.A] = state.Buttons.A == ButtonState.Pressed;
            mDown[(int)Button.B] = state.Buttons.B == ButtonState.Pressed;
            mDown[(int)Button.X] = state.Buttons.X == ButtonState.Pressed;
            mDown[(int)Button.Y] = state.Buttons.Y == ButtonState.Pressed;
            mDown[(int)Button.Start] = state.Buttons.Start == ButtonState.Pressed;
            mDown[(int)Button.Back] = state.Buttons.Back == ButtonState.Pressed;
            mDown[(int)Button.LeftShoulder] = state.Buttons.LeftShoulder == ButtonState.Pressed;
            mDown[(int)Button.RightShoulder] = state.Buttons.RightShoulder == ButtonState.Pressed;
            mDown[(int)Button.LeftTrigger] = state.Triggers.Left > TriggerThreshold;
            mDown[(int)Button.DPadUp] = state.DPad.Up == ButtonState.Pressed;
            mDown[(int)Button.DPadDown] = state.DPad.Down == ButtonState.Pressed;
            mDown[(int)Button.DPadLeft] = state.DPad.Left == ButtonState.Pressed;
            mDown[(int)Button.DPadRight] = state.DPad.Right == ButtonState.Pressed;
            stick = state.ThumbSticks.Left;
            return true;
        }
    }

    /// <summary>
    /// A thumbstick, with X and Y in -1..1 (up is positive Y).
    /// </summary>
    public class AnalogStick
    {
        private const float DPadThreshold = 0.5f;

        /// <summary>
        /// The position is kept only for AsDPadPushed and has no public getter here, while
        /// FlatRedBall's AnalogStick exposes it as Position.
        /// </summary>
        private Vector2 mPosition;
        private Vector2 mLastPosition;

        /// <summary>
        /// The stick is past half-way in the direction now and was not in the frame before.
        /// </summary>
        public bool AsDPadPushed(Xbox360GamePad.DPadDirection direction)
        {
            return IsTowards(mPosition, direction) && !IsTowards(mLastPosition, direction);
        }

        internal void Update(Vector2 position)
        {
            mLastPosition = mPosition;
            mPosition = position;
        }

        private static bool IsTowards(Vector2 position, Xbox360GamePad.DPadDirection direction)
        {
            switch (direction)
            {
                case Xbox360GamePad.DPadDirection.Up:
                    return position.Y > DPadThreshold;
                case Xbox360GamePad.DPadDirection.Down:
                    return position.Y < -DPadThreshold;
                case Xbox360GamePad.DPadDirection.Left:
                    return position.X < -DPadThreshold;
                default:
                    return position.X > DPadThreshold;
            }
        }
    }
}
