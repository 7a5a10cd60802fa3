/*
 * Manages the game's visual effects through one shared instance. It hands out pooled sprite
 * explosions and floating fly texts, fires named particle effects and sounds, and shakes the
 * camera. Init must run first to fill both pools. AddExplosion and AddFlyText take items from
 * those pools and track them in active lists. Each Update jitters the camera while a shake lasts
 * and returns finished items to their pools. cleanUp releases everything that is active and
 * restores the camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CatGame.Objects.Base;
using CatGame.ParticleEngine;
using CatGame.Rumble;
using CatGame.Sounds;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;

namespace CatGame.Objects.Game.FX
{
    public sealed class FXManager : ISubSystem, IPausable
    {
        #region Fields
        private string mCmName;
        /// <summary>
        /// Both pools get this many objects from Init, made up front.
        /// </summary>
        private const int mExplosionPoolSize = 100;
        private const int mFlyTextPoolSize = 100;
        private const string mParticlePickup = "pickup";
        private const string mParticleStars = "stars1";
        private const string mParticleHearts = "heartExplosion";
        private readonly List<Explosion> mActiveExplosions = new List<Explosion>(16);
        /// <summary>
        /// Scratch list reused every Update. Finished explosions are collected here and removed
        /// from mActiveExplosions only after the scan, because removing from that list inside the
        /// foreach over it would throw.
        /// </summary>
        private readonly List<Explosion> mExplosionsToRemove = new List<Explosion>(16);
        private readonly PoolList<Explosion> mExplosionPool = new PoolList<Explosion>();
        
        /// <summary>
        /// While mCameraShaky is set, HandleCameraShake jitters the camera around mBaseCamPosition
        /// until TimeManager.CurrentTime reaches mEndShakeTime.
        /// </summary>
        private bool mCameraShaky;
        private Vector3 mBaseCamPosition;
        private double mEndShakeTime = 0.0;

        private readonly List<FlyText> mActiveFlyTexts = new List<FlyText>(16);
        private readonly List<FlyText> mFlyTextsToRemove = new List<FlyText>(16);
        private readonly PoolList<FlyText> mFlyTextPool = new PoolList<FlyText>();
        
        #endregion
        #region Singleton
        /// <summary>
        /// Created eagerly. The private constructor stops other code from making more, and the
        /// pools stay empty until Init.
        /// </summary>
        private static readonly FXManager mInstance = new FXManager();
        private FXManager()
        {
        }

        public static FXManager Instance{get{return mInstance;}}
        #endregion
        #region methods

        /// <summary>
        /// Must run before AddExplosion and AddFlyText, which take explosions and texts from
        /// these pools, both filled in advance.
        /// </summary>
        public void Init(string cmName)
        {
            mCmName = cmName;
            mExplosionPool.Clear();
            mActiveExplosions.Clear();
            for(int x = 0; x < mExplosionPoolSize; x++)
                mExplosionPool.AddToPool(new Explosion(mCmName));
            
            mFlyTextPool.Clear();
            mActiveFlyTexts.Clear();
            for(int x = 0; x < mFlyTextPoolSize; x++) //Pre set up our pools:
                mFlyTextPool.AddToPool (new FlyText(mCmName));
        }

        public void TriggerLaser(LaserType lType,  Vector3 startpos, Vector3 endPos)
        {
        }
        
        /// <summary>
        /// Only SmallSprite keeps a pooled Explosion here, which Update recycles later. The other
        /// types hand a named effect to ParticleManager and keep nothing. Types not listed in the
        /// switch do nothing.
        /// </summary>
        public void AddExplosion(ExplosionType type, Vector3 position)
        {
            Explosion newExp;

            switch (type)
            {
                case ExplosionType.SmallSprite:
                    // SmallSprite explosions are drawn from the pool that Init fills.
                    newExp = mExplosionPool.GetNextAvailable();
                    newExp.Position = position;
                    newExp.AddToManagers();
                    mActiveExplosions.Add(newExp);
                    SoundManager.Instance.PlaySoundFx("exp1", true);
                    break;

                case ExplosionType.SmallParticle:
                    StartCameraShake(0.3);
                    ParticleManager.Instance.TriggerEffect("explosion1", position);
                    SoundManager.Instance.PlaySoundFx("exp1", true);
                    break;
                    
                case ExplosionType.SmallParticleBlue:
                    StartCameraShake(0.3);
                    ParticleManager.Instance.TriggerEffect("explosion2", position);
                    SoundManager.Instance.PlaySoundFx("exp1", true);
                    break;
                    
                case ExplosionType.Stars:
                    ParticleManager.Instance.TriggerEffect(mParticleStars, position);
                    break;

                case ExplosionType.PickUp:
                    ParticleManager.Instance.TriggerEffect(mParticlePickup, position);
                    break;
                case ExplosionType.Hearts:
                    ParticleManager.Instance.TriggerEffect(mParticleHearts, position);
                    break;
                case ExplosionType.PulsarWave:
                    ParticleManager.Instance.TriggerEffect("pulsar1", position);
                    SoundManager.Instance.PlaySoundFx("wsh2", true);
                    break;
            }
        }
        
        /// <summary>
        /// Records the end time and the camera's current position as the rest point. The guard
        /// means overlapping shakes neither stack nor extend: a second 0.3 s shake during a running
        /// one leaves the base position and end time unchanged.
        /// </summary>
        private void StartCameraShake (double duration)
        {
            if (!mCameraShaky)
            {
                mEndShakeTime = TimeManager.CurrentTime + duration;
                mBaseCamPosition = SpriteManager.Camera.Position;
                mCameraShaky = true;
            }
        }
        /// <summary>
        /// Called once per Update. X and Y each get a fresh random offset in [-0.1, 0.1) world
        /// units from the saved base. For example, NextDouble 0.75 gives 0.75*0.2-0.1 = 0.05. Z
        /// stays at the base. Offsets are taken from the base instead of adding up, so the camera
        /// doesn't drift.
        /// </summary>
        private void HandleCameraShake()
        {
            if (mCameraShaky)
            {
                SpriteManager.Camera.Position.X = mBaseCamPosition.X +
                                                        ((float)FlatRedBallServices.Random.NextDouble() * 0.2f - 0.1f);
                SpriteManager.Camera.Position.Y = mBaseCamPosition.Y +
                                                        ((float)FlatRedBallServices.Random.NextDouble() * 0.2f - 0.1f);
                SpriteManager.Camera.Position.Z = mBaseCamPosition.Z;
                // The jitter is still applied on the last frame, then at once replaced by the
                // exact base position, so the camera ends where the shake began.
                if (TimeManager.CurrentTime >= mEndShakeTime)
                {
                    SpriteManager.Camera.Position = mBaseCamPosition;
                    mCameraShaky = false;
                    mEndShakeTime = 0;
                }
            }
        }

        /// <summary>
        /// Returns the explosion to the pool and takes it out of the managers. It leaves
        /// mActiveExplosions alone, so Update removes it from that list separately.
        /// </summary>
        public void recycleExplosion(Explosion e)
        {
            mExplosionPool.MakeUnused(e);
            e.RemoveFromManagers();
        }
        
        /// <summary>
        /// Takes a pooled FlyText and sets its text, starting alpha, alpha change rate, colour and
        /// vertical speed. The vector's X, Y and Z go to SetColor as its three channels. It is then
        /// added on the given layer and tracked until Update finds it dead.
        /// </summary>
        public void AddFlyText(string text, Vector3 position, Vector3 color, float alpha, float alphaRate, float velocity, Layer layer)
        {
            FlyText newFlyText = mFlyTextPool.GetNextAvailable();
            newFlyText.Position = position;
            newFlyText.mText.DisplayText = text;
            newFlyText.mText.Alpha = alpha;
            newFlyText.mText.AlphaRate = alphaRate;
            newFlyText.mText.SetColor(color.X, color.Y, color.Z);
            newFlyText.YVelocity = velocity;
            newFlyText.AddToManagers(layer);
            mActiveFlyTexts.Add(newFlyText);
        }

        public void recycleFlyText(FlyText f)
        {
            mFlyTextPool.MakeUnused(f);
            f.RemoveFromManagers();
        }
        #endregion

        #region ISubSystem Members

        /// <summary>
        /// Per-frame step. The camera shake runs first. Then explosions whose CheckCycle returns
        /// true and fly texts whose isDead returns true are recycled and dropped from their active
        /// lists.
        /// </summary>
        public void Update()
        {
            HandleCameraShake();


            mExplosionsToRemove.Clear();
            foreach (Explosion blowedUp in mActiveExplosions.Where(blowedUp => blowedUp.CheckCycle()))
            {
                recycleExplosion(blowedUp);
                mExplosionsToRemove.Add(blowedUp);
            }
            foreach (Explosion expRemove in mExplosionsToRemove)
            {
                mActiveExplosions.Remove(expRemove);
            }

            //FlyTexts
            mFlyTextsToRemove.Clear();
            foreach (FlyText eachFlyText in mActiveFlyTexts.Where(eachFlyText => eachFlyText.isDead()))
            {
                recycleFlyText(eachFlyText);
                mFlyTextsToRemove.Add(eachFlyText);
            }
            //finally
            foreach (FlyText ftRemove in mFlyTextsToRemove)
            {
                mActiveFlyTexts.Remove(ftRemove);
            }
        }
        /// <summary>
        /// Returns each active item to its pool and removes it from the managers. It then clears
        /// the pools as well as the active lists, so Init must refill them before more effects are
        /// added. A running shake ends with the camera back at its base position.
        /// </summary>
        public void cleanUp()
        {
            foreach(Explosion e in mActiveExplosions)
            {
                mExplosionPool.MakeUnused(e);
                e.RemoveFromManagers();
            }
            mExplosionPool.Clear();
            mActiveExplosions.Clear();
            foreach (FlyText f in mActiveFlyTexts)
            {
                mFlyTextPool.MakeUnused(f);
                f.RemoveFromManagers();
            }
            mFlyTextPool.Clear();
            mActiveFlyTexts.Clear();

            if (mCameraShaky)
            {
                SpriteManager.Camera.Position = mBaseCamPosition;
                mCameraShaky = false;
                mEndShakeTime = 0;
            }
        }

        #endregion

        #region IPausable Members

        public void Pause()
        {
            isPaused = true;
        }

        public void UnPause(double diff)
        {
            isPaused = false;
        }

        public bool isPaused { get; set; }
        #endregion
    }
}
