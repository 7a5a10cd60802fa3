// Stand-in for FlatRedBall.ManagedSpriteGroups.SpriteGrid (FlatRedBall engine, not served): the tile
// grid of a scene. Stage scenes do not ship, so a grid holds and shows no sprites.
using System.Collections.Generic;
using FlatRedBall.Graphics;

namespace FlatRedBall.ManagedSpriteGroups
{
    public class SpriteGrid
    {
        private readonly List<Sprite> mVisibleSprites = new List<Sprite>();

        public Layer Layer;

        public List<Sprite> VisibleSprites { get { return mVisibleSprites; } }

        public void PopulateGrid()
        {
        }

        public void RefreshPaint()
        {
        }

        public void Manage()
        {
        }

        public void Destroy()
        {
            SpriteManager.RemoveSpriteList(mVisibleSprites);
            mVisibleSprites.Clear();
        }
    }
}
