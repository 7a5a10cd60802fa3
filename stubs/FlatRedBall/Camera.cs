// Stand-in for FlatRedBall's Camera (FlatRedBall engine, not served): a perspective camera that
// looks down -Z, used to size sprites in pixels and to build the view and projection matrices.
using Microsoft.Xna.Framework;

namespace FlatRedBall
{
    public class Camera : PositionedObject
    {
        private float mViewportWidth = 800;
        private float mViewportHeight = 480;

        public float FieldOfView = (float)(System.Math.PI / 4);
        public float NearClipPlane = 1f;
        public float FarClipPlane = 1000f;
        public Color BackgroundColor = Color.Black;
        public bool ClearsDepthBuffer = true;

        public Camera(string contentManagerName)
        {
            Z = 40;
            MeasureBackBuffer();
        }

        /// <summary>
        /// Takes the viewport size from the current back buffer.
        /// </summary>
        internal void MeasureBackBuffer()
        {
            if (FlatRedBallServices.GraphicsDevice == null)
                return;
            mViewportWidth = FlatRedBallServices.GraphicsDevice.PresentationParameters.BackBufferWidth;
            mViewportHeight = FlatRedBallServices.GraphicsDevice.PresentationParameters.BackBufferHeight;
        }

                public float PixelsPerUnitAt(float z)
        {
            return mViewportHeight / (2f * (float)System.Math.Tan(FieldOfView / 2f) * System.Math.Abs(Z - z));
        }

        public float RelativeYEdgeAt(float z)
        {
            return (float)System.Math.Tan(FieldOfView / 2f) * System.Math.Abs(Z - z);
        }

        public Matrix View
        {
            get { return Matrix.CreateLookAt(Position, Position - Vector3.UnitZ, Vector3.UnitY); }
        }

        public Matrix Projection
        {
            get { return Matrix.CreatePerspectiveFieldOfView(FieldOfView, mViewportWidth / mViewportHeight, NearClipPlane, FarClipPlane); }
        }
    }
}
