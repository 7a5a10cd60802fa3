// Stand-in for FlatRedBall.Graphics.Animation (FlatRedBall engine, not served): animation chains made
// of frames, each a texture shown for a time.
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace FlatRedBall.Graphics.Animation
{
    public class AnimationFrame
    {
        public Texture2D Texture;
        public float FrameLength;
        public float TopCoordinate = 0;
        public float BottomCoordinate = 1;
        public float LeftCoordinate = 0;
        public float RightCoordinate = 1;

        public AnimationFrame(string textureName, float frameLength, string contentManagerName)
        {
            Texture = FlatRedBallServices.Load<Texture2D>(textureName, contentManagerName);
            FrameLength = frameLength;
        }
    }

    public class AnimationChain : List<AnimationFrame>
    {
    }
}
