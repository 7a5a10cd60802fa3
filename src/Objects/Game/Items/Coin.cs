/*
 * Defines a collectible coin item that draws one texture-backed sprite attached to itself and
 * collides through a circle sized to that sprite. The sprite is created and sized in a
 * constructor, shown by AddToManagers and taken off screen by RemoveFromManagers. Die only spawns
 * a star explosion at the coin's position.
 */
using CatGame.Objects.Base;
using CatGame.Objects.Game.FX;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;

namespace CatGame.Objects.Game.Items
{
    public class Coin : BaseItem
    {
        private readonly Sprite mSprite;

        public Coin(Vector3 spawnPosition, string cmName)
            : base(spawnPosition)
        {
            mItemType = ItemType.Coin;
            mSprite = new Sprite();
            mSprite.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\rocket", cmName);
            // Scale is the texture's pixels divided by the camera's pixels per unit at the
            // sprite's Z, times 0.25; a 64-pixel-wide texture at 2 pixels per unit gives ScaleX 8.
            mSprite.ScaleX = 0.5f * mSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mSprite.Z)*0.5f;
            mSprite.ScaleY = 0.5f * mSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mSprite.Z)*0.5f;
            mSprite.AttachTo(this, false);

            // The larger of the two scales becomes the radius, so the circle reaches the sprite's
            // longer side.
            mCollisionShape.Radius = mSprite.ScaleX > mSprite.ScaleY? mSprite.ScaleX : mSprite.ScaleY;

        }

        /// <summary>
        /// Builds the same sprite without passing a spawn position to the base.
        /// </summary>
        public Coin( string cmName)
        {
            mItemType = ItemType.Coin;
            mSprite = new Sprite();
            mSprite.Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\rocket", cmName);
            mSprite.ScaleX = 0.5f * mSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mSprite.Z)*0.5f;
            mSprite.ScaleY = 0.5f * mSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mSprite.Z)*0.5f;
            mSprite.AttachTo(this, false);

            mCollisionShape.Radius = mSprite.ScaleX > mSprite.ScaleY ? mSprite.ScaleX : mSprite.ScaleY;
        }

        public override void AddToManagers()
        {
            SpriteManager.AddSprite(mSprite);
            mSprite.AttachTo(this, false);
            base.AddToManagers();
        }

        public override void RemoveFromManagers()
        {
            SpriteManager.RemoveSprite(mSprite);
            base.RemoveFromManagers();
        }

        public override void setScale(float x, float y)
        {
            mSprite.ScaleX = x;
            mSprite.ScaleY = y;
            base.setScale(x, y);
        }

        public override void Die() {
            FXManager.Instance.AddExplosion(ExplosionType.Stars, Position);
        }

        public override void Activity() {
        }
    }
}
