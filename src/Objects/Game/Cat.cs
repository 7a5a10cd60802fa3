/*
 * Runs a side-scrolling player character as a per-frame state machine driven by a gamepad. The
 * constructor builds the sprites and the collision circle. AddToManagers registers them and caches
 * the current GameScreen, and it must run before Activity. While the state is Alive, Activity
 * handles jumping, ground contact, death checks, star pickup, the exit, speed clamping and camera
 * drag. Die and ExitHit freeze movement, record a start time and switch state, and later Activity
 * frames compare TimeManager.CurrentTime against that time. UnPause shifts every stored timestamp
 * by the paused duration, so timers don't run while the game is paused.
 */
using FlatRedBall;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using CatGame.Objects.Base;
using FlatRedBall.Math.Geometry;
using CatGame.Objects.Game.Stages;
using FlatRedBall.Graphics;
using CatGame.Objects.Game.FX;
using CatGame.Sounds;
using CatGame.Config;
using CatGame.Rumble;
using CatGame.Screens.Levels;
using CatGame.Screens.Base;
using CatGame.Awardments;
using CatGame.ParticleEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CatGame.Objects.Game
{
	public class Cat : PositionedObject, IPausable
	{
		/// <summary>
		/// Minimum number of seconds between jumps, measured from mLastJump.
		/// </summary>
		private const double mJumpInterval = 0.3;
		private const double mDieTime = 1.0;
		private const double mExitTime = 2.0;
		/// <summary>
		/// Rainbow mode ends this many seconds after mRainbowModeStart.
		/// </summary>
		private const double mRainbowModeDuration = 10.0;

		private const string mCoinSound = "coin";
		private const string mParticleRainbow = "rainbow";
		private const string mParticleHappy = "happy";
		private const string mDieSound = "meow";
		private const string mRainbowSound = "extralife";
		private const string mParticleMotion = "motion";

		private readonly FlatRedBall.Sprite mCatSprite;
		private readonly FlatRedBall.Sprite mCompanionSprite;

		private readonly FlatRedBall.Sprite mTopHat;
		private readonly FlatRedBall.Sprite mMonocle;

		private readonly Circle mCollisionShape;

		private bool mOnGround;

		private CatState mState;
		private Player mOwner;

		private double mLastJump;
		private double mDieStart;
		private double mExitStart;

		private bool mPracticeMode;

		private Vector3 mLastCameraStartPosition;

		private float mBaseVelocity = 200f;
		/// <summary>
		/// Gravity. Die sets it to zero, and the first Alive frame after a respawn puts it back.
		/// </summary>
		private float mBaseYAcceleration = -1025f;
		private float mJumpVelocity = 447f;

		private double mRainbowModeStart;
		private bool mRainbowMode;
		private bool mJustDied;

		private int mPracticeDeaths;
		private bool mDied;
		/// <summary>
		/// Set when the cat dies outside practice mode on stage 1, 5 or 10. Once all three are set,
		/// the Relax award unlocks.
		/// </summary>
		private bool m1Death;
		private bool m5Death;
		private bool m10Death;

		private int mRainbowCount;
		private int mStarBonus;

		private GameScreen mGameScreen;
		private bool mEnableWarp;

		private bool mShowMotionParticles;

		public Cat(string cmName)
		{
			mCatSprite = new FlatRedBall.Sprite();

			// The four frames cut the top quarter-row of one texture into quarter-width cells:
			// frame 0 spans U 0–0.25 and frame 3 spans U 0.75–1.0.
			AnimationChain aChain = new AnimationChain();
			float texCount = 0;
			for(int i = 0; i < 4; i++)
			{
				aChain.Add(new AnimationFrame(@"Content\sprite\cat", 0.1f, cmName));
				aChain[i].TopCoordinate = 0 + 0.0f;
				aChain[i].BottomCoordinate = 0.25f + 0.0f;
				aChain[i].LeftCoordinate = 0 + texCount;
				aChain[i].RightCoordinate = 0.25f + texCount;
				texCount += 0.25f;
			}

			// Scale is half the on-screen size in world units: half of one cell's pixel size
			// (texture size × 0.25) divided by pixels per unit at the sprite's depth. For a
			// 256-pixel texture at 1 pixel per unit, 0.5 × 256 × 0.25 / 1 = 32.
			mCatSprite.ScaleX = 0.5f * aChain[0].Texture.Width * 0.25f / SpriteManager.Camera.PixelsPerUnitAt(mCatSprite.Z);
			mCatSprite.ScaleY = 0.5f * aChain[0].Texture.Height * 0.25f / SpriteManager.Camera.PixelsPerUnitAt(mCatSprite.Z);
			mCatSprite.SetAnimationChain(aChain);
			mCatSprite.Animate = false;

			mCompanionSprite = new FlatRedBall.Sprite();

			aChain = new AnimationChain();
			texCount = 0;
			for (int i = 0; i < 4; i++)
			{
				aChain.Add(new AnimationFrame(@"Content\sprite\cat", 0.1f, cmName));
				aChain[i].TopCoordinate = 0 + 0.0f;
				aChain[i].BottomCoordinate = 0.25f + 0.0f;
				aChain[i].LeftCoordinate = 0 + texCount;
				aChain[i].RightCoordinate = 0.25f + texCount;
				texCount += 0.25f;
			}

			// The companion uses the same frames at 70% of the cat's size, and it animates all the
			// time.
			mCompanionSprite.ScaleX = 0.5f * aChain[0].Texture.Width * 0.25f / SpriteManager.Camera.PixelsPerUnitAt(mCompanionSprite.Z) * 0.7f;
			mCompanionSprite.ScaleY = 0.5f * aChain[0].Texture.Height * 0.25f / SpriteManager.Camera.PixelsPerUnitAt(mCatSprite.Z) * 0.7f;
			mCompanionSprite.SetAnimationChain(aChain);
			mCompanionSprite.Animate = true;
			mCompanionSprite.ColorOperation = ColorOperation.Modulate2X;
			mCompanionSprite.Red = 0.9f;
			mCompanionSprite.Green = 0.9f;
			mCompanionSprite.Blue = 0.9f;

			mCollisionShape = new Circle();
			mCollisionShape.AttachTo(this, false);
			// The radius is the larger half-extent, so the circle reaches the sprite's longer
			// side.
			mCollisionShape.Radius = mCatSprite.ScaleX > mCatSprite.ScaleY ? mCatSprite.ScaleX : mCatSprite.ScaleY;
			mCollisionShape.Visible = false;

			mTopHat = new Sprite()
			{
				Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\tophat", cmName)
			};
			mTopHat.ScaleX = 0.5f * mTopHat.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mTopHat.Z);
			mTopHat.ScaleY = 0.5f * mTopHat.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mTopHat.Z);

			mMonocle = new Sprite()
			{
				Texture = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content\sprite\monocle", cmName)
			};
			
			mMonocle.ScaleX = 0.5f * mMonocle.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mMonocle.Z);
			mMonocle.ScaleY = 0.5f * mMonocle.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mMonocle.Z);
		}


		public void AddToManagers(List<Layer> layers)
		{
			PauseManager.Instance.AddPausable(this);
			SpriteManager.AddPositionedObject(this);
			SpriteManager.AddSprite(mCatSprite);
			// Every attached sprite goes on the third-from-last layer, so the list needs at least
			// three layers.
			SpriteManager.AddToLayer(mCatSprite, layers[layers.Count - 3]);
			mCatSprite.AttachTo(this, false);
			SpriteManager.AddSprite(CompanionSprite);
			SpriteManager.AddToLayer(CompanionSprite, layers[layers.Count - 3]);
			CompanionSprite.AttachTo(mCatSprite, true);
			CompanionSprite.RelativeX = -35f;
			CompanionSprite.RelativeY = -4.8f;
			// Each accessory is shown only if its award is already unlocked.
			CompanionSprite.Visible = AwardmentManager.Instance.checkAward(AwardmentId.Impossible);
			SpriteManager.AddSprite(mTopHat);
			SpriteManager.AddToLayer(mTopHat, layers[layers.Count - 3]);
			mTopHat.AttachTo(mCatSprite, false);
			mTopHat.RelativeX = 8;
			mTopHat.RelativeY = 4;
			mTopHat.Visible = AwardmentManager.Instance.checkAward(AwardmentId.Clones);
			SpriteManager.AddSprite(mMonocle);
			SpriteManager.AddToLayer(mMonocle, layers[layers.Count - 3]);
			mMonocle.AttachTo(mCatSprite, false);
			mMonocle.RelativeX = 4.8f;
			mMonocle.RelativeY = -4.5f;
			mMonocle.Visible = AwardmentManager.Instance.checkAward(AwardmentId.Impressed);
			mShowMotionParticles = AwardmentManager.Instance.checkAward(AwardmentId.JumpFun);

			// This is null when the current screen isn't a GameScreen. Only some uses below check
			// for that.
			mGameScreen = ScreenManager.CurrentScreen as GameScreen;
		}

		/// <summary>
		/// Repeats the constructor's scale formulas for a new camera and keeps the collision radius
		/// in step with the cat sprite.
		/// </summary>
		public void UpdateScales(Camera cam)
		{
			mCatSprite.ScaleX = 0.5f * mCatSprite.AnimationChains[0][0].Texture.Width * 0.25f / cam.PixelsPerUnitAt(mCatSprite.Z);
			mCatSprite.ScaleY = 0.5f * mCatSprite.AnimationChains[0][0].Texture.Height * 0.25f / cam.PixelsPerUnitAt(mCatSprite.Z);

			mTopHat.ScaleX = 0.5f * mTopHat.Texture.Width / cam.PixelsPerUnitAt(mTopHat.Z);
			mTopHat.ScaleY = 0.5f * mTopHat.Texture.Height / cam.PixelsPerUnitAt(mTopHat.Z);

			mMonocle.ScaleX = 0.5f * mMonocle.Texture.Width / cam.PixelsPerUnitAt(mMonocle.Z);
			mMonocle.ScaleY = 0.5f * mMonocle.Texture.Height / cam.PixelsPerUnitAt(mMonocle.Z);

			mCompanionSprite.ScaleX = 0.5f * mCompanionSprite.AnimationChains[0][0].Texture.Width * 0.25f / cam.PixelsPerUnitAt(mCompanionSprite.Z) * 0.7f;
			mCompanionSprite.ScaleY = 0.5f * mCompanionSprite.AnimationChains[0][0].Texture.Height * 0.25f / cam.PixelsPerUnitAt(mCompanionSprite.Z) * 0.7f;

			mCollisionShape.Radius = mCatSprite.ScaleX > mCatSprite.ScaleY ? mCatSprite.ScaleX : mCatSprite.ScaleY;
		}

		public void Activity(Xbox360GamePad pad)
		{
			// The shoulder button toggles practice mode, and the rest of this frame is skipped.
			if (pad.ButtonPushed(Xbox360GamePad.Button.LeftShoulder))
			{
				TogglePracticeMode();
				return;
			}

			switch (mState)
			{
				case CatState.Alive:
					// Die zeroed gravity, so the first Alive frame after a respawn restores it.
					if (mJustDied)
					{
						YAcceleration = mBaseYAcceleration;
						mJustDied = false;
					}

					if (mPracticeMode && pad.ButtonPushed(Xbox360GamePad.Button.LeftTrigger) && mGameScreen != null)
					{
						mGameScreen.UpdateCheckPoint();
					}

					HandleRainbow();

					// A speed within 20 below the base snaps back to the base. With base 200, 185
					// becomes 200, but 180 is left alone and meets the death check below
					// (XVelocity <= 180).
					if (XVelocity < BaseVelocity && XVelocity > BaseVelocity - 20f)
					{
						XVelocity = BaseVelocity;
					}
					
					#region Jumping
					// Needs 0.3 s since the last jump, A held down, and mOnGround. mOnGround still
					// holds the previous frame's value, because it is recomputed further down.
					if (TimeManager.CurrentTime - mJumpInterval >= mLastJump && pad.ButtonDown(Xbox360GamePad.Button.A) && mOnGround)
					{
						if (!mPracticeMode)
						{
							GameStatsManager gsm = GameStatsManager.Instance;
							// The pre-increment makes the award fire exactly once, on the frame
							// the total reaches 2500.
							if (++gsm.TotalJumps == 2500 && mGameScreen != null)
							{
								AwardmentManager.Instance.Unlock(AwardmentId.JumpFun, true, mGameScreen.Layers);
								mShowMotionParticles = true;
							}
						}
						mLastJump = TimeManager.CurrentTime;
						YVelocity = mJumpVelocity;
					}
					#endregion

					// Assignment inside the condition. The cat is grounded only if it collided and
					// was pushed up or not at all vertically, so hitting a ceiling, which pushes
					// down, does not count.
					if (mOnGround = (StageManager.Instance.CurrentStage.CollisionMap.CollideAgainstBounce(mCollisionShape, 1.0f, 0, 0) && mCollisionShape.LastMoveCollisionReposition.Y >= 0))
					{
						mCatSprite.Animate = true;
					}
					else
					{
						mCatSprite.Animate = false;
					}

					#region Death
					// The cat dies when it falls to Y −470 or below, slows 20 or more below the
					// base speed (for example when blocked by a wall), or touches spikes.
					if (Y <= -470 || XVelocity <= BaseVelocity - 20f || StageManager.Instance.CurrentStage.SpikeCollisionMap.CollideAgainst(mCollisionShape))
					{
						if (!mPracticeMode && mGameScreen != null)
						{
							switch (mGameScreen.Stage)
							{
								default:
									break;
								case 1:
									m1Death = true;
									break;
								case 5:
									m5Death = true;
									break;
								case 10:
									m10Death = true;
									break;
							}

							if (m1Death && m5Death && m10Death)
							{
								AwardmentManager.Instance.Unlock(AwardmentId.Relax, true, mGameScreen.Layers);
							}
						}
						Die(true);
						// Leaves the switch so that no star, exit or movement handling runs on the
						// frame of death.
						break;
					}
					#endregion

					#region Collect Star
					foreach (Star star in StageManager.Instance.CurrentStage.Stars)
					{
						if (star.Visible && star.CollisionShape.CollideAgainst(mCollisionShape))
						{
							star.Visible = false;
							if (star.Type == StarType.Rainbow)
							{
								SoundManager.Instance.PlaySoundFx(mRainbowSound, true);
								ActivateRainbow();
							}
							else
							{
								if (mGameScreen != null)
								{
									// Rainbow mode doubles a star's bonus, so 50 becomes 100.
									mStarBonus = mRainbowMode ? star.Bonus * 2 : star.Bonus;

									SoundManager.Instance.PlaySoundFx(mCoinSound, true);
									FXManager.Instance.AddExplosion(ExplosionType.PickUp, star.Position);
									// The floating score text goes on the same third-from-last
									// layer as the cat.
									FXManager.Instance.AddFlyText(mStarBonus.ToString(), star.Position, Color.Yellow.ToVector3(), 1f, -0.5f, 20, mGameScreen.Layers[mGameScreen.Layers.Count - 3]);

									mGameScreen.UpdateScore(mStarBonus);
									if (!mPracticeMode)
									{
										GameStatsManager gsm = GameStatsManager.Instance;
										if (++gsm.TotalStars == 5000)
										{
											AwardmentManager.Instance.Unlock(AwardmentId.StarStruck, true, mGameScreen.Layers);
											mGameScreen.TacheUnlocked = true;
										}
									}
								}
							}
						}
					}
					#endregion

					#region ExitHit
					if (StageManager.Instance.CurrentStage.ExitCollisionMap.CollideAgainst(mCollisionShape))
					{
						ExitHit();
						break;
					}
					#endregion

					// Keeps the speed between 100 and the base speed after collisions and pickups.
					XVelocity = MathHelper.Clamp(XVelocity, 100f, mBaseVelocity);

					#region Camera Drag
					// The camera only ever speeds up here, to the cat's speed, and only once the
					// cat has reached the camera's last start X.
					if (SpriteManager.Camera.XVelocity < XVelocity && X >= mLastCameraStartPosition.X)
					{
						SpriteManager.Camera.XVelocity = XVelocity;
					}
					#endregion

					#region Rotation
					if (mOnGround)
					{
						RotationZ = 0;
					}
					else
					{
						// In the air the cat tilts by half its velocity angle. Velocity (200, 200)
						// gives atan2 = π/4, so the tilt is about 0.39 rad.
						RotationZ = (float)Math.Atan2(Velocity.Y, Velocity.X) * 0.5f;
					}
					#endregion

					break;
				case CatState.Dieing:
					// After one second the sprite is shown again and the screen resets. mJustDied
					// makes the next Alive frame restore gravity.
					if (TimeManager.CurrentTime - mDieStart >= mDieTime)
					{
						mJustDied = true;
						mCatSprite.Visible = true;
						mGameScreen.Reset();
					}
					break;
				case CatState.Exiting:
					if (TimeManager.CurrentTime - mExitStart >= mExitTime)
					{
						mState = CatState.ExitComplete;
					}
					break;
				case CatState.ExitComplete:
					// Runs on every frame for as long as the state stays ExitComplete.
					mGameScreen.NextStage(mEnableWarp);
					break;
				case CatState.Dead:
					break;
			}
		}

		public void TogglePracticeMode()
		{
			// Movement and music stop before the mode flips, so the switch starts from rest.
			SpriteManager.Camera.XVelocity = 0;
			RotationZ = 0;
			XVelocity = 0;
			YVelocity = 0;

			SoundManager.Instance.StopMusic();

			mPracticeMode = !mPracticeMode;
			mGameScreen.SwitchPracticeMode(mPracticeMode);
		}

		/// <summary>
		/// With fx false, the cat is reset quietly: no stats, award counts, explosion, rumble or
		/// sound. Movement still stops, the sprite hides and the state becomes Dieing.
		/// </summary>
		public void Die(bool fx)
		{
			if (fx && !mPracticeMode)
			{
				GameStatsManager gsm = GameStatsManager.Instance;
				if (++gsm.TotalRealDeaths == 1000)
				{
					AwardmentManager.Instance.Unlock(AwardmentId.DownwardSpiral, true, mGameScreen.Layers);
				}
			}

			if (fx && mPracticeMode)
			{
				if (++mPracticeDeaths == 1000)
				{
					AwardmentManager.Instance.Unlock(AwardmentId.SoWait, true, mGameScreen.Layers);
				}
			}

			SpriteManager.Camera.XVelocity = 0;
			RotationZ = 0;
			XVelocity = 0;
			YVelocity = 0;
			// Gravity is zeroed so the hidden cat stays in place during the death delay.
			Acceleration.Y = 0;

			mCatSprite.Visible = false;
			mCatSprite.Animate = false;

			mCompanionSprite.Animate = false;

			mRainbowMode = false;

			if (fx)
			{
				FXManager.Instance.AddExplosion(ExplosionType.Stars, Position);
				mOwner.AddRumbleFx(RumbleFxType.SmallPlanetHit);
				SoundManager.Instance.PlaySoundFx(mDieSound, true);
			}
			
			mGameScreen.ToggleRainbowMode(false);
			mGameScreen.ResetSun();

			SoundManager.Instance.StopMusic();

			mDieStart = TimeManager.CurrentTime;
			mState = CatState.Dieing;
			// ExitHit reads this flag on the last stage to decide the Impossible award.
			mDied = true;
		}

		/// <summary>
		/// Freezes the cat like Die does but leaves it visible, and starts the two-second Exiting
		/// timer.
		/// </summary>
		private void ExitHit()
		{
			SpriteManager.Camera.XVelocity = 0;
			RotationZ = 0;
			XVelocity = 0;
			YVelocity = 0;
			Acceleration.Y = 0;

			mCatSprite.Animate = false;

			mCompanionSprite.Animate = false;

			mRainbowMode = false;
			SoundManager.Instance.StopMusic();
			SoundManager.Instance.PlaySoundFx(@"wosh", true);

			mExitStart = TimeManager.CurrentTime;
			mState = CatState.Exiting;

			if (!mPracticeMode)
			{
				GameStatsManager gsm = GameStatsManager.Instance;
				if (++gsm.TotalStagesCompleted == 1000)
				{
					AwardmentManager.Instance.Unlock(AwardmentId.LikeHome, true, mGameScreen.Layers);
				}

				// Reaching the exit of the final stage unlocks the Impressed award and warp. The
				// Impossible award also unlocks if the cat never died.
				if (mGameScreen.Stage == StageManager.Instance.StageCount)
				{
					if (!mDied)
					{
						AwardmentManager.Instance.Unlock(AwardmentId.Impossible, true, mGameScreen.Layers);
						CompanionSprite.Visible = true;
					}
					AwardmentManager.Instance.Unlock(AwardmentId.Impressed, true, mGameScreen.Layers);
					mMonocle.Visible = true;

					// Passed to NextStage once the ExitComplete state is reached.
					mEnableWarp = true;
				}
			}

			mGameScreen.ToggleRainbowMode(false);
			mGameScreen.ResetSun();
			mGameScreen.ShowMainNotice(@"Stage complete!");
		}

		public void RemoveFromManagers()
		{
			SpriteManager.RemovePositionedObject(this);
			SpriteManager.RemoveSprite(mCatSprite);
			SpriteManager.RemoveSprite(mCompanionSprite);
			SpriteManager.RemoveSprite(mTopHat);
			SpriteManager.RemoveSprite(mMonocle);

			ShapeManager.Remove(mCollisionShape);
		}

		/// <summary>
		/// Changes only the cat sprite and the collision radius. The accessories keep their own
		/// scales.
		/// </summary>
		public void setScale(float x, float y)
		{
			mCatSprite.ScaleX = x;
			mCatSprite.ScaleY = y;
			mCollisionShape.Radius = (x > y ? x : y);
		}

		#region Pausable Members
		public void Pause()
		{
			isPaused = true;
		}

		/// <summary>
		/// Each timestamp moves forward by the paused time. A jump at 10.0 followed by a 5 s pause
		/// becomes 15.0, so the 0.3 s interval counts only unpaused time.
		/// </summary>
		public void UnPause(double diff)
		{
			isPaused = false;
			mLastJump += diff;
			mDieStart += diff;
			mExitStart += diff;
			mRainbowModeStart += diff;
		}
		#endregion

		#region Rainbow
		public void ActivateRainbow()
		{
			mRainbowMode = true;
			mRainbowModeStart = TimeManager.CurrentTime;
			mGameScreen.ToggleRainbowMode(true);
		}

		/// <summary>
		/// Runs on every Alive frame. It ends rainbow mode after its duration and otherwise emits
		/// that frame's particles.
		/// </summary>
		private void HandleRainbow()
		{
			if (mRainbowMode)
			{
				if (TimeManager.CurrentTime >= mRainbowModeStart + mRainbowModeDuration)
				{
					mGameScreen.ToggleRainbowMode(false);
					mRainbowMode = false;
				}
				else
				{
					if (mShowMotionParticles)
					{
						ParticleManager.Instance.TriggerEffect(mParticleRainbow, new Vector3(Position.X - 3, Position.Y, Position.Z));
					}
					// This effect is placed ahead of the camera by half a second of its current
					// motion.
					ParticleManager.Instance.TriggerEffect(mParticleHappy, new Vector3(SpriteManager.Camera.X + SpriteManager.Camera.XVelocity * 0.5f, SpriteManager.Camera.Y, Position.Z));
				}
			}
			else
			{
				if (mShowMotionParticles)
				{
					// The trail is emitted 10 units behind the cat whenever rainbow mode is off.
					ParticleManager.Instance.TriggerEffect(mParticleMotion, new Vector3(Position.X - 10, Position.Y, Position.Z));
				}
			}
		}
		#endregion

		#region Properties
		public bool isPaused { get; set; }
		public Circle CollisionShape
		{
			get
			{
				return mCollisionShape;
			}
		}
		public Player Owner
		{
			get
			{
				return mOwner;
			}
			set
			{
				mOwner = value;
			}
		}
		public bool OnGround
		{
			get
			{
				return mOnGround;
			}
			set
			{
				mOnGround = value;
			}
		}
		public FlatRedBall.Sprite CatSprite
		{
			get
			{
				return mCatSprite;
			}
		}
		public CatState State
		{
			get
			{
				return mState;
			}
			set
			{
				mState = value;
			}
		}
		public bool PracticeMode
		{
			get
			{
				return mPracticeMode;
			}
			set
			{
				mPracticeMode = value;
			}
		}
		public Vector3 LastCameraStartPosition
		{
			get
			{
				return mLastCameraStartPosition;
			}
			set
			{
				mLastCameraStartPosition = value;
			}
		}
		public bool RainbowMode
		{
			get
			{
				return mRainbowMode;
			}
			set
			{
				mRainbowMode = value;
			}
		}
		public float BaseVelocity
		{
			get
			{
				return mBaseVelocity;
			}
			set
			{
				mBaseVelocity = value;
			}
		}
		public float BaseYAcceleration
		{
			get
			{
				return mBaseYAcceleration;
			}
			set
			{
				mBaseYAcceleration = value;
			}
		}
		public float JumpVelocity
		{
			get
			{
				return mJumpVelocity;
			}
			set
			{
				mJumpVelocity = value;
			}
		}
		public int PracticeDeaths
		{
			get
			{
				return mPracticeDeaths;
			}
			set
			{
				mPracticeDeaths = value;
			}
		}
		public bool Died
		{
			get
			{
				return mDied;
			}
			set
			{
				mDied = value;
			}
		}
		public int RainbowCount
		{
			get
			{
				return mRainbowCount;
			}
			set
			{
				mRainbowCount = value;
			}
		}
		public FlatRedBall.Sprite Monocle
		{
			get
			{
				return mMonocle;
			}
		}
		public FlatRedBall.Sprite TopHat
		{
			get
			{
				return mTopHat;
			}
		}
		public bool EnableWarp
		{
			get
			{
				return mEnableWarp;
			}
			set
			{
				mEnableWarp = value;
			}
		}
		public FlatRedBall.Sprite CompanionSprite
		{
			get
			{
				return mCompanionSprite;
			}
		}
		public bool ShowMotionParticles
		{
			get
			{
				return mShowMotionParticles;
			}
			set
			{
				mShowMotionParticles = value;
			}
		}

		public bool Death1
		{
			get
			{
				return m1Death;
			}
			set
			{
				m1Death = value;
			}
		}
		public bool Death5
		{
			get
			{
				return m5Death;
			}
			set
			{
				m5Death = value;
			}
		}
		public bool Death10
		{
			get
			{
				return m10Death;
			}
			set
			{
				m10Death = value;
			}
		}
		#endregion
	}
}
