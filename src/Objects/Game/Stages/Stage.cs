/*
 * Loads and owns one level: its scene, a tile grid, the stars and three collision shape sets
 * (general, spike and exit), all found by stage number in the global content manager.
 * AddToManagers puts the grid and the shapes on the third layer from the end and hides the shapes.
 * The hidden shapes can still be used for collision tests through the getters. ResetStars restores
 * the stars, and RemoveFromManagers and Destroy take the level down.
 */
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.ManagedSpriteGroups;
using FlatRedBall.Math.Geometry;

namespace CatGame.Objects.Game.Stages
{
    public class Stage : PositionedObject
    {
        private readonly Scene mScene;
        private readonly SpriteGrid mTileMap;
        private readonly ShapeCollection mCollisionMap;
        private readonly ShapeCollection mSpikeCollisionMap;
        private readonly ShapeCollection mExitCollisionMap;
        /// <summary>
        /// The music name comes from the caller; Stage only stores it for BgMusic.
        /// </summary>
        private readonly string mBgMusic;

        private readonly List<Star> mStars = new List<Star>(100);

        public Stage(int stageNr, string bgMusic)
        {
            // Stage 2 loads "Content\frb\stage2Scene", "stage2Collision", "stage2CollisionSPIKE"
            // and "stage2CollisionEXIT".
            mScene = FlatRedBallServices.Load<Scene>(@"Content\frb\stage" + stageNr + "Scene",
                                                     FlatRedBallServices.GlobalContentManager);
            mCollisionMap = FlatRedBallServices.Load<ShapeCollection>(@"Content\frb\stage" + stageNr + "Collision",
                                                                      FlatRedBallServices.GlobalContentManager);
            mSpikeCollisionMap =
                FlatRedBallServices.Load<ShapeCollection>(@"Content\frb\stage" + stageNr + "CollisionSPIKE",
                                                          FlatRedBallServices.GlobalContentManager);
            mExitCollisionMap =
                FlatRedBallServices.Load<ShapeCollection>(@"Content\frb\stage" + stageNr + "CollisionEXIT",
                                                          FlatRedBallServices.GlobalContentManager);

            // The scene must contain at least one SpriteGrid, and only the first one becomes the
            // tile map.
            mTileMap = mScene.SpriteGrids[0];

            // Every loose sprite in the scene is wrapped as a Star.
            foreach (Sprite sprite in mScene.Sprites)
            {
                mStars.Add(new Star(sprite));
            }
            mBgMusic = bgMusic;
        }

        public void AddToManagers(List<Layer> layers)
        {
            // Needs at least three layers; the grid and the three collision sets all use the third
            // layer from the end.
            mTileMap.Layer = layers[layers.Count - 3];
            mTileMap.PopulateGrid();
            mTileMap.RefreshPaint();
            mTileMap.Manage();

            foreach (Star star in mStars)
                star.AddToManagers(layers);

            mCollisionMap.AddToManagers(layers[layers.Count - 3]);
            mSpikeCollisionMap.AddToManagers(layers[layers.Count - 3]);
            mExitCollisionMap.AddToManagers(layers[layers.Count - 3]);
            // Hidden shapes are not drawn, but they stay in the collections that the getters
            // return.
            mCollisionMap.Visible = false;
            mSpikeCollisionMap.Visible = false;
            mExitCollisionMap.Visible = false;
        }

        public void RemoveFromManagers()
        {
            // Only the grid's currently visible sprites are removed from the SpriteManager.
            SpriteManager.RemoveSpriteList(mTileMap.VisibleSprites);
            foreach (Star star in mStars)
                star.RemoveFromManagers();

            if (mCollisionMap != null)
                mCollisionMap.RemoveFromManagers(false);
            if (mSpikeCollisionMap != null)
                mSpikeCollisionMap.RemoveFromManagers(false);
            if (mExitCollisionMap != null)
                mExitCollisionMap.RemoveFromManagers(false);
        }

        /// <summary>
        /// Brings collected stars back. Star and DarkStar spin around Z, Rainbow spins around Y,
        /// and any other type keeps its velocity.
        /// </summary>
        public void ResetStars()
        {
            foreach (Star star in mStars)
            {
                star.Visible = true;
                if (star.Type == StarType.Star || star.Type == StarType.DarkStar)
                    star.RotationZVelocity = 1.5f;
                else if (star.Type == StarType.Rainbow)
                    star.RotationYVelocity = 1.5f;
            }
        }

        /// <summary>
        /// Destroys the grid and empties the three shape collections, so the getters then return
        /// empty collections and not null.
        /// </summary>
        public void Destroy()
        {
            if (mTileMap != null)
                mTileMap.Destroy();
            if (mCollisionMap != null)
                mCollisionMap.Clear();
            if (mSpikeCollisionMap != null)
                mSpikeCollisionMap.Clear();
            if (ExitCollisionMap != null)
                ExitCollisionMap.Clear();
        }

        /// <summary>
        /// Runs the grid's Manage step again, the same call AddToManagers makes after painting.
        /// </summary>
        public void ManageAll()
        {
            if (mTileMap != null)
                mTileMap.Manage();
        }

        public ShapeCollection CollisionMap
        {
            get { return mCollisionMap; }
        }

        public ShapeCollection SpikeCollisionMap
        {
            get { return mSpikeCollisionMap; }
        }

        public ShapeCollection ExitCollisionMap
        {
            get { return mExitCollisionMap; }
        }

        public List<Star> Stars
        {
            get { return mStars; }
        }

        public string BgMusic
        {
            get { return mBgMusic; }
        }

        public SpriteGrid TileMap
        {
            get { return mTileMap; }
        }
    }
}
