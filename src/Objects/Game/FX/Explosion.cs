#region Using Directives

using CatGame.Objects.Base;
using FlatRedBall.Graphics.Animation;
using FlatRedBall;
using FlatRedBall.Graphics;

#endregion

namespace CatGame.Objects.Game.FX
{
    public class Explosion : PositionedObject, IPoolable
    {
        #region Fields

        readonly Sprite mSprite;

        #endregion

        #region Properties

        public int Index { get; set; }

        public bool Used { get; set; }

        #endregion
        
        #region Methods

        public Explosion(string cmName) 
        {
            mSprite = new Sprite();
            AnimationChain chain = new AnimationChain();

            var y = 0.0F;
            var x = 0;

            // Builds 25 frames of 0.05 s each (1.25 s per cycle) from one texture split into
            // 0.2-wide cells, five per row. The column resets and the row offset grows by 0.2 at
            // the start of every fifth frame after the first. For example, frame 7 uses row 1 and
            // column 2: top 0.2, left 0.4, right 0.6.
            for (var i = 0; i < 25; i++)
            {
                chain.Add(new AnimationFrame("Content\\sprite\\explosion0", 0.05F, cmName));

                if (i % 5 == 0 && i > 0) 
                {
                    y += 0.2F;
                    x = 0;
                }

                chain[i].TopCoordinate = y;
                chain[i].BottomCoordinate = y + 0.2F;
                chain[i].LeftCoordinate = x * 0.2F;
                chain[i].RightCoordinate = chain[i].LeftCoordinate + 0.2F;
                x++;
            }

            mSprite.SetAnimationChain(chain);
            mSprite.Animate = true;
        }

        public void AddToManagers()
        {
            SpriteManager.AddPositionedObject(this);
            SpriteManager.AddSprite(mSprite);
            mSprite.AttachTo(this, false);
        }

        public void RemoveFromManagers()
        {	
            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mSprite);
        }

        /// <summary>
        /// True only on the frame the chain wraps back to its start, which marks one full
        /// playthrough.
        /// </summary>
        public bool CheckCycle()
        {
            return mSprite.JustCycled;
        }

        #endregion
    }
}
