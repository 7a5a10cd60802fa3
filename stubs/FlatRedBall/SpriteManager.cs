// Stand-in for FlatRedBall's SpriteManager (FlatRedBall engine, not served): keeps the camera and the
// managed sprites, positioned objects, layers and drawable batches, and moves them each frame.
using System.Collections.Generic;
using FlatRedBall.Graphics;

namespace FlatRedBall
{
    public static class SpriteManager
    {
        private static readonly List<Sprite> mSprites = new List<Sprite>();
        private static readonly List<PositionedObject> mPositionedObjects = new List<PositionedObject>();
        private static readonly List<Layer> mLayers = new List<Layer>();
        private static readonly List<IDrawableBatch> mDrawableBatches = new List<IDrawableBatch>();

        public static Camera Camera { get; set; }

        public static List<Sprite> AutomaticallyUpdatedSprites { get { return mSprites; } }
        internal static List<Layer> Layers { get { return mLayers; } }
        internal static List<IDrawableBatch> DrawableBatches { get { return mDrawableBatches; } }

        public static Sprite AddSprite(Sprite sprite)
        {
            if (!mSprites.Contains(sprite))
                mSprites.Add(sprite);
            return sprite;
        }

        public static Sprite AddSprite(string texture, string contentManagerName, Layer layer)
        {
            Sprite sprite = new Sprite();
            sprite.Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(texture, contentManagerName);
            AddSprite(sprite);
            AddToLayer(sprite, layer);
            return sprite;
        }

        public static void RemoveSprite(Sprite sprite)
        {
            mSprites.Remove(sprite);
            foreach (Layer layer in mLayers)
                layer.Sprites.Remove(sprite);
        }

        public static void RemoveSpriteList(IList<Sprite> sprites)
        {
            foreach (Sprite sprite in new List<Sprite>(sprites))
                RemoveSprite(sprite);
        }

        public static void AddPositionedObject(PositionedObject positionedObject)
        {
            if (!mPositionedObjects.Contains(positionedObject))
                mPositionedObjects.Add(positionedObject);
        }

        public static void RemovePositionedObject(PositionedObject positionedObject)
        {
            mPositionedObjects.Remove(positionedObject);
        }

        public static Layer AddLayer()
        {
            Layer layer = new Layer();
            mLayers.Add(layer);
            return layer;
        }

        public static void RemoveLayer(Layer layer)
        {
            mLayers.Remove(layer);
        }

        public static void AddToLayer(Sprite sprite, Layer layer)
        {
            if (layer != null && !layer.Sprites.Contains(sprite))
                layer.Sprites.Add(sprite);
        }

        public static void AddToLayer(IDrawableBatch batch, Layer layer)
        {
            if (layer != null && !layer.Batches.Contains(batch))
                layer.Batches.Add(batch);
        }

        public static void AddDrawableBatch(IDrawableBatch batch)
        {
            if (!mDrawableBatches.Contains(batch))
                mDrawableBatches.Add(batch);
        }

        public static void RemoveDrawableBatch(IDrawableBatch batch)
        {
            mDrawableBatches.Remove(batch);
            foreach (Layer layer in mLayers)
                layer.Batches.Remove(batch);
        }

        /// <summary>
        /// Moves the camera, the sprites and the positioned objects by one frame, then places the
        /// attached ones on their parents, and updates the batches that ask for it.
        /// </summary>
        internal static void Update(float secondDifference)
        {
            List<PositionedObject> moved = new List<PositionedObject>();
            if (Camera != null)
                moved.Add(Camera);
            moved.AddRange(mPositionedObjects);
            moved.AddRange(mSprites);
            PositionedObject.MoveAll(moved, secondDifference);

            foreach (IDrawableBatch batch in new List<IDrawableBatch>(mDrawableBatches))
            {
                if (batch.UpdateEveryFrame)
                    batch.Update();
            }
        }
    }
}
