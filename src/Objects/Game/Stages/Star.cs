#region Using Directives

using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Graphics;
using System.Collections.Generic;

#endregion

namespace CatGame.Objects.Game.Stages
{
    /// <summary>
    /// Game object wich represents a collectable star.
    /// </summary>
    public class Star : PositionedObject
    {
        #region Fields

        private readonly Sprite mStarSprite;
        private readonly Circle mCollisionShape;
        private bool mVisible;
        private readonly StarType mType;
        private int mBonus = 50;

        #endregion

        #region Properties

        public bool Visible 
        {
            get { return mVisible; }
            set { mVisible = value; mStarSprite.Visible = value; }
        }

        public Circle CollisionShape 
        {
            get { return mCollisionShape; }
        }

        public int Bonus 
        {
            get { return mBonus; }
            set { mBonus = value;  }
        }

        public StarType Type 
        {
            get { return mType; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Constructor, needs a pre-defined sprite object.
        /// </summary>
        /// <param name="sprite">Sprite object. Will be handled by the Star instance.</param>
        public Star(Sprite sprite)
        {
            mStarSprite = sprite;
            mName = mStarSprite.Name;

            // The first character of the sprite name picks the type, so the name must not be
            // empty. Any other initial leaves the default type, no rotation and the default bonus
            // of 50.
            if (mStarSprite.Name[0] == 's')
            {
                mType = StarType.Star;
                RotationZVelocity = 1.75f;
            }
            else if (mStarSprite.Name[0] == 'r')
            {
                mType = StarType.Rainbow;
                RotationYVelocity = 1.5f;
            }
            else if (mStarSprite.Name[0] == 'd')
            {
                mType = StarType.DarkStar;
                RotationZVelocity = 1.75f;
                // Dark stars are worth 75 instead of the default 50.
                mBonus = 75;
            }

            // Copied before attaching because AttachTo with false keeps the sprite's relative
            // offset instead of recomputing it from the current positions.
            Position = mStarSprite.Position;
            mCollisionShape = new Circle();
            mCollisionShape.AttachTo(this, false);

            // Scale is a half-extent, so using the larger one lets the circle cover the whole
            // sprite. For example, ScaleX 1.5 and ScaleY 1 give radius 1.5.
            mCollisionShape.Radius = (mStarSprite.ScaleX > mStarSprite.ScaleY) ? mStarSprite.ScaleX : mStarSprite.ScaleY;
            mCollisionShape.Visible = false;
        }

        /// <summary>
        /// Clean way of attaching all necessary objects of the class to the SpriteManager and the appropriate layer.
        /// </summary>
        /// <param name="layers">List of layers where one will be picked to work with.</param>
        public void AddToManagers(List<Layer> layers)
        {
            Visible = true;
            SpriteManager.AddPositionedObject(this);
            SpriteManager.AddSprite(mStarSprite);
            // Uses the third layer from the end, so the list needs at least three layers.
            SpriteManager.AddToLayer(mStarSprite, layers[layers.Count - 3]);
            mStarSprite.AttachTo(this, false);
            mCollisionShape.AttachTo(this, false);
        }

        /// <summary>
        /// Clean way of removing positioned objects from the managers.
        /// </summary>
        public void RemoveFromManagers()
        {	
            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mStarSprite);
            ShapeManager.Remove(mCollisionShape);
        }

        #endregion
    }
}
