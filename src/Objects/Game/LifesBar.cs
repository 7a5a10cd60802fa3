#region Using Directives

using FlatRedBall;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using FlatRedBall.Graphics;

#endregion

namespace CatGame.Objects.Game
{
    /// <summary>
    /// Class which displays a 8 cat head sprites in the upper left corner of the screen. 
    /// The cat heads indicate the current amount of cat/lives the cat has. 
    /// </summary>
    public class LifesBar : PositionedObject
    {
        #region Fields

        private bool mVisible;
        private int mMaxLifes;
        private int mCurrentLifes;
        private int mBaseLifes;
        /// <summary>
        /// The capacity is only a starting size; the constructor adds one sprite per maxLifes.
        /// </summary>
        private readonly List<Sprite> mLifeSprites = new List<Sprite>(8);

        #endregion

        #region Properties

        public int MaxLifes
        {
            get { return mMaxLifes; }
            set { mMaxLifes = value; }

        }

        public int CurrentLifes
        {
            get { return mCurrentLifes; }
            set { mCurrentLifes = value; }
        }

        public bool Visible
        {
            get { return mVisible; }
            set
            {
                mVisible = value;

                var index = 0;

                foreach (var sprite in mLifeSprites)
                {
                    // Sprite i is shown only when the bar is visible and i is below the current
                    // life count.
                    sprite.Visible = mVisible && index < mCurrentLifes;
                    index++;
                }
            }
            
        }

        public int BaseLifes
        {
            get { return mBaseLifes; }
            set { mBaseLifes = value; }
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// Ctor wich initalizes LifesBar.
        /// </summary>
        /// <param name="maxLifes">Max amount of lifes.</param>
        public LifesBar(int maxLifes, int baseLifes, bool visible, string cmName) 
        {
            mMaxLifes = maxLifes;
            // The bar always starts at the base count, not at the maximum.
            mCurrentLifes = mBaseLifes = baseLifes;
            mVisible = visible;

           // The sprite count is fixed here from maxLifes; AddLife and LooseLife index this list
           // by the current count.
           for (var i = 0; i < mMaxLifes; i++)
            {
                var sprite = new Sprite();

                sprite.Texture = FlatRedBallServices.Load<Texture2D>("Content\\sprite\\catHead", cmName);

                // Half the texture size divided by pixels per unit gives a half-extent that draws
                // at texture size, and 1.5 enlarges it. For example, a 32 px texture at 1 pixel
                // per unit gives ScaleX 16 * 1.5 = 24.
                sprite.ScaleX = ((sprite.Texture.Width * 0.5f) / SpriteManager.Camera.PixelsPerUnitAt(sprite.Z)) * 1.5f;
                sprite.ScaleY = ((sprite.Texture.Height * 0.5f) / SpriteManager.Camera.PixelsPerUnitAt(sprite.Z)) * 1.5f;

                sprite.Alpha = 0.75f;
                sprite.Visible = mVisible && !(mBaseLifes - 1 < i);

                mLifeSprites.Add(sprite);
            }
        }

        /// <summary>
        /// Clean way of attaching all necessary objects of the class to the SpriteManager and the appropriate layer.
        /// </summary>
        /// <param name="layers">List of layers where one will be picked to work with.</param>
        public void AddToManagers(List<Layer> layers)
        {
            SpriteManager.AddPositionedObject(this);
            var index = 0;

            foreach (var sprite in mLifeSprites)
            {
                SpriteManager.AddSprite(sprite);
                // Uses the third layer from the end, so the list needs at least three layers.
                SpriteManager.AddToLayer(sprite, layers[layers.Count - 3]);
                sprite.AttachTo(this, false);
                // A head is 2 * ScaleX wide, so a step of 2.25 * ScaleX leaves a gap of 0.25 *
                // ScaleX between heads.
                sprite.RelativeX = index * (2.25f * sprite.ScaleX);
                index++;
            }
        }

        /// <summary>
        /// Clean way of removing positioned objects from the managers.
        /// </summary>
        public void RemoveFromManagers()
        {
            SpriteManager.RemovePositionedObject(this);

            foreach (var sprite in mLifeSprites)
            {
                SpriteManager.RemoveSprite(sprite);
            }
        }

        /// <summary>
        /// Adjust scales of life sprites based on the current camera.
        /// </summary>
        /// <param name="cam">The current camera</param>
        public void UpdateScales(Camera cam)
        {
            foreach (var sprite in mLifeSprites)
            {
                sprite.ScaleX = ((sprite.Texture.Width * 0.5f) / cam.PixelsPerUnitAt(sprite.Z)) * 1.5f;
                sprite.ScaleY = ((sprite.Texture.Height * 0.5f) / cam.PixelsPerUnitAt(sprite.Z)) * 1.5f;
            }
        }

        /// <summary>
        /// Adds a life to the life bar.
        /// </summary>
        /// <returns>True if adding the new life was successfull. False if the maximum amount of lifes is already reached.</returns>
        public bool AddLife()
        {
            // At the maximum, nothing changes and no sprite is shown.
            if (mCurrentLifes >= mMaxLifes) 
            {
                return false;
            }

            // Shows the sprite at the old count while the bar is visible, then increments. For
            // example, 3 lives shows sprite index 3 and the count becomes 4.
            mLifeSprites[mCurrentLifes++].Visible = mVisible;
            return true;
        }

        /// <summary>
        /// Loose a single life.
        /// </summary>
        /// <returns>True if lifes remain, false if game over.</returns>
        public bool LooseLife()
        {
            // With no lives left the call changes nothing and reports game over again.
            if (mCurrentLifes < 1) 
            {
                return false;
            }

            mLifeSprites[--mCurrentLifes].Visible = false;

            // Returns false on the call that takes the last life.
            return mCurrentLifes != 0;
        }

        /// <summary>
        /// Resets once lost lifes, especially usefull for game restarts.
        /// </summary>
        public void ResetLifes()
        {
            mCurrentLifes = mBaseLifes;

            var index = 0;

            foreach (var sprite in mLifeSprites) 
            {
                sprite.Visible = mVisible && mBaseLifes - 1 >= index;
                index++;
            }
        }

        #endregion

    }
}
