/*
 * Displays a checkpoint marker as a spinning sprite that stays hidden until Visible is set. The
 * constructor sizes the sprite for the default camera. AddToManagers registers the sprite and
 * attaches it to the object so it follows the object's position and spin. UpdateScales resizes it
 * for another camera.
 */
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework.Graphics;

namespace CatGame.Objects.Game
{
    public class CheckPoint : PositionedObject
    {
        private readonly Sprite mCheckPointSprite;
        private bool mVisible;

        public CheckPoint()
        {
            mCheckPointSprite = new Sprite
                                    {
                                        Texture =
                                            FlatRedBallServices.Load<Texture2D>
                                            (@"Content\sprite\warp",
                                             FlatRedBallServices.GlobalContentManager)
                                    };
            // 0.5 * pixels / pixelsPerUnit is the pixel-perfect half-size, and the trailing 0.5
            // halves it. A 128-pixel texture at 32 pixels per unit gets ScaleX 1, so it is two
            // units wide instead of four.
            mCheckPointSprite.ScaleX = .5f*mCheckPointSprite.Texture.Width/
                                       SpriteManager.Camera.PixelsPerUnitAt(mCheckPointSprite.Z)*.5f;
            mCheckPointSprite.ScaleY = 0.5f*mCheckPointSprite.Texture.Height/
                                       SpriteManager.Camera.PixelsPerUnitAt(mCheckPointSprite.Z)*.5f;
            mCheckPointSprite.Visible = false;

            // Rotation velocity is in radians per second; the sprite turns with the object because
            // it is attached to it.
            RotationZVelocity = -2;
        }

        public void AddToManagers(List<Layer> layers)
        {
            SpriteManager.AddPositionedObject(this);
            SpriteManager.AddSprite(mCheckPointSprite);
            // Needs at least four layers; the sprite goes on the fourth layer from the end.
            SpriteManager.AddToLayer(mCheckPointSprite, layers[layers.Count - 4]);
            mCheckPointSprite.AttachTo(this, false);
        }

        public void RemoveFromManagers()
        {
            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mCheckPointSprite);
        }

        public void UpdateScales(Camera camera)
        {
            mCheckPointSprite.ScaleX = .5f*mCheckPointSprite.Texture.Width/
                                       camera.PixelsPerUnitAt(mCheckPointSprite.Z)*.5f;
            mCheckPointSprite.ScaleY = 0.5f*mCheckPointSprite.Texture.Height/
                                       camera.PixelsPerUnitAt(mCheckPointSprite.Z)*.5f;
        }

        public bool Visible
        {
            get { return mVisible; }
            set
            {
                mVisible = value;
                mCheckPointSprite.Visible = value;
            }
        }
    }
}
