/*
 * Base for poolable game items: a positioned object that carries a hidden collision circle
 * attached at its origin. It has virtual hooks for activity, death and scaling that subclasses can
 * override.
 */
using CatGame.Objects.Base;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;

namespace CatGame.Objects.Game.Items
{
    public class BaseItem : PositionedObject, IPoolable
    {
        protected ItemType mItemType;
        protected readonly Circle mCollisionShape;

        public BaseItem(Vector3 spawnPosition)
        {
            Position = spawnPosition;

            mCollisionShape = new Circle();
            mCollisionShape.AttachTo(this, false);
            mCollisionShape.Visible = false;
        }

        public BaseItem()
        {
            // Random spawn: X in [-5, 15) and Y in [-5, 10), on the Z = 0 plane.
            Position = new Vector3((float)FlatRedBallServices.Random.NextDouble() * 20 - 5, (float)FlatRedBallServices.Random.NextDouble() * 15 - 5, 0);

            mCollisionShape = new Circle();
            mCollisionShape.AttachTo(this, false);
            mCollisionShape.Visible = false;
        }

        public virtual void AddToManagers()
        {
            SpriteManager.AddPositionedObject(this);
        }

        public virtual void RemoveFromManagers()
        {
            SpriteManager.RemovePositionedObject(this);
            ShapeManager.Remove(mCollisionShape);
        }

        public virtual void Activity() { }
        public virtual void Die() { }

        public virtual void setScale(float x, float y)
        {
            // The radius takes the larger of the two scales, so setScale(2, 3) gives radius 3.
            mCollisionShape.Radius = x > y ? x : y;
        }

        public Circle CollisionShape
        {
            get
            {
                return mCollisionShape;
            }
        }

        public ItemType ItemType
        {
            get { return mItemType; }
            set { mItemType = value; }
        }

        /// <summary>
        /// Index and Used are plain stored values that nothing in this class reads.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }
    }
}
