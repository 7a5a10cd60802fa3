/*
 * Holds one shared set of named particle effects, builds them all in code, and runs their update
 * and drawing inside the FlatRedBall frame loop. Init must run first: it picks the renderer,
 * builds every effect through LoadEffects, initialises each emitter and loads the renderer's
 * content. After that, gameplay code fires effects by name at world positions with TriggerEffect.
 * Update advances every effect by the frame's elapsed seconds unless paused, and Draw renders each
 * effect with the current camera matrices between saving and restoring the device's blend and
 * depth state. Effects can also be added, removed or cleared at run time, all keyed by
 * case-sensitive names.
 */
using System.Collections.Generic;
using Key = Microsoft.Xna.Framework.Input.Keys;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using FlatRedBall;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Instructions;

using FlatRedBall.Graphics;
using CatGame.Objects.Base;
using CatGame.ParticleEngine;




using System.Xml.Serialization;


using ProjectMercury;
using ProjectMercury.Controllers;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Renderers;
using System.Linq;

namespace CatGame.ParticleEngine
{
	/// <summary>
	/// A class for using the Project Mercury Partice Engine in FlatRedBall
	/// </summary>
	public sealed class ParticleManager : IPausable, FlatRedBall.Graphics.IDrawableBatch
	{
		/// <summary>
		/// Registry of every effect, keyed by the name that callers pass to TriggerEffect,
		/// GetEffect, AddEffect and RemoveEffect. Keys compare case-sensitively, so "pickup" and
		/// "Pickup" would be different entries. Dictionary.Add throws on a duplicate key, which is
		/// why AddEffect checks for the name first.
		/// </summary>
		private readonly Dictionary<string, ParticleEffect> mEffects = new Dictionary<string, ParticleEffect>();

		/// <summary>
		/// Either a QuadRenderer or a SpriteBatchRenderer, chosen once in Init. It stays null until
		/// then, so Draw must not run before Init.
		/// </summary>
		private AbstractRenderer mAbstractRenderer;
		/// <summary>
		/// World transform handed to the renderer for every effect. This class leaves it at
		/// identity, so trigger positions reach the renderer untransformed.
		/// </summary>
		private Matrix mWorldMatrix = Matrix.Identity;
		/// <summary>
		/// Seeded from the FlatRedBall camera when the singleton is built, then overwritten at the
		/// start of every Draw, so camera changes between frames are picked up.
		/// </summary>
		private Matrix mViewMatrix = FlatRedBall.SpriteManager.Camera.View;
		/// <summary>
		/// Kept in a field rather than read inline because RenderEffect takes it by reference, and
		/// a property value cannot be passed by reference.
		/// </summary>
		private Matrix mProjectionMatrix = FlatRedBall.SpriteManager.Camera.Projection;

		/// <summary>
		/// Captured by SaveRenderStates and written back by RestoreRenderStates, so whatever blend
		/// and depth state the renderer sets during Draw does not carry over into FlatRedBall's own
		/// drawing.
		/// </summary>
		private BlendState mOldBlendState;
		private DepthStencilState mOldDepthStencilState;


		/// <summary>
		/// Eagerly created single instance; the constructor is private, so Instance is the only way
		/// to reach it. Building it also runs the camera-matrix initialisers above, so the
		/// FlatRedBall camera must exist by the time this class is first touched.
		/// </summary>
		private static readonly ParticleManager mInstance = new ParticleManager();


		/// <summary>
		/// generates a ParticleManager object
		/// </summary>
		private ParticleManager()
		{
		}

		/// <summary>
		/// Initializes the ParticleManager
		/// </summary>
		public void Init( GraphicsDeviceManager graphics, ParticleRenderer renderer )
		{
			// Any value other than QuadRenderer falls through to the sprite-batch path, so every
			// enum value ends up with a renderer.
			if ( renderer == ParticleRenderer.QuadRenderer )
			{
				// The quad renderer is given only the graphics service; no extra transformation is
				// set on it here.
				this.mAbstractRenderer =  new QuadRenderer()
				{
					GraphicsDeviceService = graphics
				};
			}
			else
			{
				// The sprite-batch renderer is shifted by half the viewport in each axis, so a
				// particle at the origin lands at the centre of the screen. With an 800 by 480
				// viewport the translation is (400, 240, 0). The viewport is read once here, so a
				// later resolution change keeps the old offset.
				this.mAbstractRenderer = new SpriteBatchRenderer()
				{
					GraphicsDeviceService = graphics,
					Transformation = Matrix.CreateTranslation(graphics.GraphicsDevice.Viewport.Width / 2f, graphics.GraphicsDevice.Viewport.Height / 2f, 0f)
				};
			}
			
			// The effects must exist before the emitter loop below. LoadEffects uses
			// Dictionary.Add, so calling Init a second time throws on the first repeated name.
			LoadEffects();

			// SelectMany flattens every emitter of every effect into one sequence. Each emitter is
			// forced to face the camera and then initialised, which overrides any BillboardStyle
			// set in LoadEffects. AddEffect repeats the same two steps for effects added later.
			foreach ( AbstractEmitter emitter in this.mEffects.SelectMany(kvp => kvp.Value.Emitters))
			{
				emitter.BillboardStyle = BillboardStyle.Facing;
				emitter.Initialise();
			}

			// Loads the renderer's own content last, through the game's ContentManager. The
			// particle textures were already loaded one at a time inside LoadEffects.
			this.mAbstractRenderer.LoadContent( FlatRedBall.FlatRedBallServices.Game.Content );

		}

		/// <summary>
		/// Loads the particle effects
		/// </summary>
		private void LoadEffects()
		{

			// Reused by every block below. Each block assigns a fresh ParticleEffect to this
			// variable and registers it under its name before the next block overwrites it.
			ParticleEffect effect;


			#region ScreenMidLine
			{
				// ScreenMidLine: one 60 by 30 box emitter that releases two LensFlare particles
				// per trigger. The particles fade from half opacity, grow from scale 0.3 to 1.8,
				// and are pushed by a sphere force of radius 50 placed at the origin.
				effect = new ParticleEffect()
				{
					Emitters = new EmitterCollection
					{
						new BoxEmitter()
						{
							// Budget caps the live particles and Term is each particle's lifetime
							// in seconds. If this emitter is triggered every frame at 60 frames
							// per second, about 2 × 60 × 4 = 480 particles are alive at once, just
							// inside the budget of 500.
							Width = 60f,
							Height = 30f,
							Budget = 500,
							Term = 4,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 2,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 0f, 0f )
							},
							ReleaseScale = new Range( 0.4f, 0.6f ),
							ReleaseSpeed = new Range( 0.3f, 0.5f ),
							ReleaseColour = Color.White.ToVector3(),
							ParticleTexture = FlatRedBallServices.Load<Texture2D>( @"Content\sprite\particles\LensFlare" ),
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // Each particle starts at half opacity and fades from there
                                    // over its life, so even fresh particles are only half
                                    // visible.
                                    InitialOpacity = 0.5f
                                },

                                new ScaleInterpolator2()
                                {
                                    InitialScale = 0.3f,
                                    FinalScale = 1.8f
                                },

                                new SphereForceModifier()
                                {
									ForceVector = new Vector3(0f,0f,1f),
									Position = new Vector3( 0f, 0f, 0f ),
									Radius = 50,
                                    Strength = 30f
                                }
							}
						}
					}
				};

				this.mEffects.Add( "ScreenMidLine", effect );
			}
			#endregion

			#region LinkLine
			{

				// LinkLine: an 800-unit line emitter that releases one steel-blue particle per
				// trigger. EmitBothWays and Rectilinear send particles out perpendicular to the
				// line on both sides, and ConstrainToPlane keeps them in the plane.
				effect = new ParticleEffect()
				{
					Emitters = new EmitterCollection()
					{
						new LineEmitter()
						{
							// Term 1 with one particle per trigger keeps the live count low
							// against the budget of 800. BillboardStyle is set here as well, and
							// Init sets the same Facing value again.
							Budget = 800,
							Term = 1,
							BillboardStyle = BillboardStyle.Facing,
							Length = 800f,
							EmitBothWays = true,
							ConstrainToPlane = true,
							Rectilinear = true,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseColour = Color.SteelBlue.ToVector3(),
							ReleaseOpacity = 1f,
							ReleaseQuantity = 1,
							ReleaseScale = new Range(0.8f,2f),
							ReleaseSpeed = new Range( 1f, 2f),
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle002"),
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // Particles start at half opacity even though ReleaseOpacity
                                    // is 1, because this modifier drives the opacity from 0.5.
                                    InitialOpacity = 0.5f
                                }
							}
						}
					}

				};


				this.mEffects.Add("LinkLine", effect);
				
			}
			#endregion

			#region blinkyStars

			// blinkyStars: two box emitters that span 800 by 500 units. The first scatters slow,
			// randomly rolled stars that live 10 seconds; the second sends out faster, unrotated
			// stars that live 4 seconds.
			effect = new ParticleEffect()
			{
				Emitters = new EmitterCollection()
				{
					new BoxEmitter()
					{
						// Budget 50 with Term 10 and two stars per release. With the 0.8-second
						// cooldown attached below, at most 10 / 0.8 = 12.5 releases fall within
						// one lifetime, which gives about 25 live stars, half the budget.
						Budget = 50,
						Term = 10,
						BlendMode = EmitterBlendMode.Additive,
						ReleaseQuantity = 2,
						ReleaseRotation = new RotationRange()
						{
							Roll = new Range( -MathHelper.Pi, MathHelper.Pi)
						},
						ReleaseScale = new Range( 4f, 5f),
						ReleaseSpeed = new Range( 0.05f, 0.05f),
						ReleaseColour = Color.White.ToVector3(),
						ParticleTexture = FlatRedBallServices.Load<Texture2D>( @"Content\sprite\particles\Star"),
						Width = 800f,
						Height = 500f,
						Modifiers = new ModifierCollection()
						{
                            new OpacityFastFadeModifier()
                            {
                                // These long-lived stars start fully opaque and fade over their 10
                                // seconds.
                                InitialOpacity = 1f
                            }
						}
					},

                    new BoxEmitter()
					{
						Budget = 20,
						Term = 4,
						BlendMode = EmitterBlendMode.Additive,
						ReleaseQuantity = 1,
						ReleaseRotation = new RotationRange()
						{
							Roll = new Range( 0f, 0f)
						},
						ReleaseScale = new Range( 4f, 5f),
						ReleaseSpeed = new Range( 2f, 4f),
						ReleaseColour = Color.White.ToVector3(),
						ParticleTexture = FlatRedBallServices.Load<Texture2D>( @"Content\sprite\particles\Star"),
						Width = 800f,
						Height = 500f,
						Modifiers = new ModifierCollection()
						{
                            new OpacityFastFadeModifier()
                            {
                                // The fast second emitter: with one star per release, a 4-second
                                // life and the same 0.8-second cooldown, 4 / 0.8 = 5 stars at most
                                // are alive, well under its budget of 20.
                                InitialOpacity = 0.8f
                            }
						}
					}
				}
			};

			// Controllers are attached after construction by emitter index, so index 0 is the slow
			// rolled star emitter and index 1 is the fast one. Each CooldownController lets a
			// trigger through at most once per 0.8 seconds, so triggering every frame still
			// releases only about 1.25 times per second.
			effect.Emitters[0].Controllers.AddLast( new CooldownController()
			{
				CooldownPeriod = 0.8f
			});

			// The second emitter gets its own controller instance with the same period, so the two
			// cooldowns run independently of each other.
			effect.Emitters[1].Controllers.AddLast(new CooldownController()
			{
				CooldownPeriod = 0.8f
			});

			this.mEffects.Add( "blinkyStars", effect );

			#endregion

			#region explosion1
			{


				// explosion1: five emitters fired together by one trigger. In order they are an
				// expanding cloud ring, a radial burst of sparks, fast small bright points, a
				// single white flash particle, and a ring texture that grows in place.
				effect = new ParticleEffect()
				{
					Emitters = new EmitterCollection()
					{
						new CircleEmitter()
						{
							// Budget 5000 against 16 particles per trigger and a 2-second life:
							// about 312 triggers can overlap within one lifetime before the pool
							// is full.
							Budget = 5000,
							Term = 2f,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 16,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( -MathHelper.Pi, MathHelper.Pi)
							},
							ReleaseScale = new Range( 0.6f, 0.8f),
							ReleaseSpeed = new Range(0f, 4f),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(0.5f, 0.5f),
                                Green = new Range(0.5f, 0.5f),
                                Red = new Range(0.5f, 0.5f)
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Cloud001"),
							Radius = 1f,
							Radiate = true,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // The cloud particles fade from 0.3 opacity, grow from scale 1
                                    // to 4, and shift colour from their initial RGB toward
                                    // mid-grey (0.5, 0.5, 0.5).
                                    InitialOpacity = 0.3f
                                },

                                new ScaleInterpolator2()
                                {
                                    InitialScale = 1f,
                                    FinalScale = 4f
                                },

                                new ColourInterpolator2()
                                {
                                    InitialColour = new Vector3(0.30588f, 0.25490f, 0.21176f),
                                    FinalColour = new Vector3(0.50f, 0.50f, 0.50f)
                                }
							}
						},

						new CircleEmitter()
						{
							Budget = 3000,
							Term = 1.5f,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 64,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 0f, 0f)
							},
							ReleaseScale = new Range( 1f, 6f),
							ReleaseSpeed = new Range(0f, 4f),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(0.3f, 0.3f),
                                Green = new Range(0.3f, 0.6f),
                                Red = new Range(0.6f, 0.8f),
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle004"),
							Radius = 1f,
							Radiate = true,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // Damping coefficient 1 slows these sparks after their radial
                                    // release. The bright points below use 2, so they brake
                                    // harder.
                                    InitialOpacity = 0.6f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 1f
                                }
							}
						},

						new PointEmitter()
						{
							Budget = 1000,
							Term = 2,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 30,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 0f, 0f)
							},
							ReleaseScale = new Range( 0.2f, 0.3f),
							ReleaseSpeed = new Range( 0f, 15f),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(0.75f, 0.75f),
                                Green = new Range(0.88f, 0.88f),
                                Red = new Range(1f, 1f),
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle005"),
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // Release speeds of up to 15 combined with damping 2: these 30
                                    // points per trigger travel fastest at first and slow down
                                    // quickest.
                                    InitialOpacity = 0.75f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 2f
                                }
							}
						},

						new PointEmitter()
						{
							Budget = 250,
							Term = 1,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 1,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 0f, 0f)
							},
							ReleaseScale = new Range( 2f, 2f),
							ReleaseSpeed = new Range( 4f, 4f),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(1f, 1f),
                                Green = new Range(1f, 1f),
                                Red = new Range(1f, 1f),
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle005"),
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // One fixed-size white particle per trigger, moving at speed 4
                                    // and starting fully opaque. With Budget 250 and Term 1, up to
                                    // 250 triggers per second can overlap before the pool runs
                                    // out.
                                    InitialOpacity = 1f
                                }
							}
						},

                        new PointEmitter()
                        {
                            Budget = 50,
                            Term = 1f,
                            BlendMode = EmitterBlendMode.Additive,
                            ReleaseQuantity = 1,
                            ReleaseRotation = new RotationRange()
                            {
                                Roll = new Range( 0f, 0f)
                            },
                            ReleaseScale = new Range(1, 1),
                            ReleaseSpeed = new Range(0, 0),
                            ReleaseColour = new ColourRange()
                            {
                                Blue = new Range(1, 1),
                                Green = new Range( 0.7f, 0.7f),
                                Red = new Range( 0.7f, 0.7f)
                            },
                            ParticleTexture =   FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\ring002"),
                            Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // The ring has zero release speed, so it stays where it was
                                    // triggered. It grows from scale 1 to 12 over its one-second
                                    // life while fading from 0.6. This fifth emitter is what
                                    // explosion2 does not have.
                                    InitialOpacity = 0.6f
                                },

                                new ScaleInterpolator2()
                                {
                                     FinalScale=12,
                                    InitialScale=1
                                }
							}
                        }

					}
				};

				this.mEffects.Add( "explosion1", effect );
				
			}
			#endregion

			#region explosion2
			{


				// explosion2: the same layout as explosion1 without the growing ring. Its spark
				// emitter is recoloured, with blue at 0.6 to 0.8 and red fixed at 0.3, scaled 0.8
				// to 4, and released at speeds up to 6 instead of 4.
				effect = new ParticleEffect()
				{
					Emitters = new EmitterCollection()
					{
						new CircleEmitter()
						{
							// This cloud emitter matches explosion1's first emitter value for
							// value. Each block builds its own objects, so editing one does not
							// change the other.
							Budget = 5000,
							Term = 2f,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 16,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( -MathHelper.Pi, MathHelper.Pi)
							},
							ReleaseScale = new Range( 0.6f, 0.8f),
							ReleaseSpeed = new Range(0f, 4f),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(0.5f, 0.5f),
                                Green = new Range(0.5f, 0.5f),
                                Red = new Range(0.5f, 0.5f)
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Cloud001"),
							Radius = 1f,
							Radiate = true,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    InitialOpacity = 0.3f
                                },

                                new ScaleInterpolator2()
                                {
                                    InitialScale = 1f,
                                    FinalScale = 4f
                                },

                                new ColourInterpolator2()
                                {
                                    InitialColour = new Vector3(0.30588f, 0.25490f, 0.21176f),
                                    FinalColour = new Vector3(0.50f, 0.50f, 0.50f)
                                }
							}
						},

						new CircleEmitter()
						{
							Budget = 3000,
							Term = 1.5f,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 64,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 0f, 0f)
							},
							ReleaseScale = new Range( 0.8f, 4f),
							ReleaseSpeed = new Range(0f, 6f),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(0.6f, 0.8f),
                                Green = new Range(.3f, .5f),
                                Red = new Range(0.3f, 0.3f),
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle004"),
							Radius = 1f,
							Radiate = true,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // Same fade and damping as explosion1's sparks; only the
                                    // release colour, scale and speed ranges above differ.
                                    InitialOpacity = 0.6f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 1f
                                }
							}
						},

						new PointEmitter()
						{
							Budget = 1000,
							Term = 2,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 30,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 0f, 0f)
							},
							ReleaseScale = new Range( 0.2f, 0.3f),
							ReleaseSpeed = new Range( 0f, 15f),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(0.75f, 0.75f),
                                Green = new Range(0.88f, 0.88f),
                                Red = new Range(1f, 1f),
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle005"),
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // Identical to explosion1's third emitter.
                                    InitialOpacity = 0.75f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 2f
                                }
							}
						},

						new PointEmitter()
						{
							Budget = 250,
							Term = 1,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 1,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 0f, 0f)
							},
							ReleaseScale = new Range( 2f, 2f),
							ReleaseSpeed = new Range( 4f, 4f),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(1f, 1f),
                                Green = new Range(1f, 1f),
                                Red = new Range(1f, 1f),
							},
							ParticleTexture  = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle005"),
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // explosion2 ends here with four emitters, against
                                    // explosion1's five, so index 4 exists only in explosion1.
                                    InitialOpacity = 1f
                                }
							}
						}

					}
				};

				this.mEffects.Add( "explosion2", effect );
				
			}
			#endregion

			#region stars1
			{


				// stars1: large, randomly rolled stars that fade in and out, plus a denser burst
				// of small white stars. Both kinds tint from white toward (1, 1, 0.5) over a
				// one-second life.
				effect = new ParticleEffect()
				{
					Emitters = new EmitterCollection()
					{
						new PointEmitter()
						{
							// Budget 2000 against 3 stars per trigger and Term 1 allows about 666
							// overlapping triggers within one second.
							Budget = 2000,
							Term = 1f,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 3,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( -MathHelper.Pi, MathHelper.Pi)
							},
							ReleaseScale = new Range( 50, 100),
							ReleaseSpeed = new Range(10, 30),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(1, 1),
                                Green = new Range(1, 1),
                                Red = new Range(1, 1)
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Star"),
							Modifiers = new ModifierCollection()
							{
                                new OpacityInterpolator3()
                                {
                                    // The opacity runs 0, then 1, then 0, so each star is
                                    // invisible at release, peaks at the median value during its
                                    // life, and is invisible again at death. Damping 4 brakes the
                                    // 10-to-30 release speed quickly.
                                    FinalOpacity = 0f,
                                    InitialOpacity = 0f,
                                    MedianOpacity = 1f
                                },

                                new ColourInterpolator2()
                                {
                                    InitialColour = new Vector3(1, 1, 1),
                                    FinalColour = new Vector3(1, 1, 0.5f)
                                },

                                new DampingModifier()
                                {
                                     DampingCoefficient = 4
                                }
							}
						},

                        new PointEmitter()
						{

                            Budget = 4000,
							Term = 1,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 8,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 0f, 0f)
							},
							ReleaseScale = new Range( 10, 10),
							ReleaseSpeed = new Range(0, 50),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(1, 1),
                                Green = new Range(1, 1),
                                Red = new Range(1, 1)
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Star"),
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // The second emitter releases 8 stars per trigger at speeds up
                                    // to 50 with no damping, so they outrun the large stars and
                                    // fade straight down from full opacity.
                                    InitialOpacity = 1f
                                },

                                new ColourInterpolator2()
                                {
                                    InitialColour = new Vector3(1, 1, 1),
                                    FinalColour = new Vector3(1, 1, 0.5f)
                                },
							}
						}
					}
				};

				this.mEffects.Add("stars1", effect);

			}
			#endregion
			
			#region SmallRocketTrail
			{
				// SmallRocketTrail: a tight circle emitter of radius 0.1 that puts out three cloud
				// puffs per trigger at a fixed speed of 0.4. Repeated triggers at successive
				// positions leave a trail of puffs behind.
				effect = new ParticleEffect()
				{
					Emitters = new EmitterCollection()
					{
						new CircleEmitter()
						{
							// With Term 1 and 3 puffs per trigger, a trigger every frame at 60
							// frames per second keeps about 180 puffs alive, far below the budget
							// of 2500.
							Budget = 2500,
							Term = 1f,
							ReleaseQuantity = 3,
							ReleaseScale = new Range( 0.4f, 0.4f),
							ReleaseSpeed = new Range(0.4f, 0.4f),
							ReleaseColour = new Vector3(0.6f,0.6f,0.6f),
							ReleaseOpacity = new Range(1,1),
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 0f, 0f)
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Cloud002"),
							BlendMode = EmitterBlendMode.Additive,
							Radius = 0.1f,
							Radiate = true,							
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // The puffs fade from 0.75, grow from scale 0.4 to 0.6, slow
                                    // under damping 1, and move in colour from (0.3, 0.2, 0.2) to
                                    // mid-grey.
                                    InitialOpacity = 0.75f
                                },

                                new ScaleInterpolator2()
                                {
                                    InitialScale = 0.4f,
                                    FinalScale = 0.6f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 1f
                                },

                                new ColourInterpolator2()
                                {
                                    InitialColour = new Vector3(0.3f,0.2f,0.2f),
                                    FinalColour = new Vector3(0.5f, 0.5f, 0.5f)
                                },

							}
						}
					}
				};

				this.mEffects.Add( "SmallRocketTrail", effect );

			}
			#endregion
			
			#region BarrierSparkles
			{
				// BarrierSparkles: a 400-unit line emitter that releases one randomly rolled,
				// steel-blue LensFlare particle per trigger to either side of the line. With Term
				// 8, each sparkle lingers for eight seconds.
				effect = new ParticleEffect()
				{
					Emitters = new EmitterCollection()
					{
						new LineEmitter()
						{
							// Budget 500 over Term 8 with one particle per trigger allows 62.5
							// triggers per second sustained. Triggering every frame at 60 frames
							// per second stays just under the cap, at 480 live particles.
							Budget = 500,
							Term = 8,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 1,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( -MathHelper.Pi, MathHelper.Pi)
							},
							ReleaseScale = new Range( 0.4f,1.5f ),
							ReleaseSpeed = new Range( 0.5f, 1.2f),
							ReleaseColour = Color.SteelBlue.ToVector3(),
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\LensFlare"),
							Rectilinear = true,
							Length = 400f,
							EmitBothWays = true,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    InitialOpacity = 0.8f
                                }
							}
						}
					}
				};

				this.mEffects.Add( "BarrierSparkles", effect );

			}
			#endregion
			
			#region pulsar1
			{


				// pulsar1: a bluish burst built like the explosions from three layers: 32 radial
				// sparks, 20 bright points and one white core particle, all at lower speeds than
				// in the explosions.
				effect = new ParticleEffect()
				{
					Emitters = new EmitterCollection()
					{
						new CircleEmitter()
						{
							// 32 particles per trigger at speeds from 0 to 2, against explosion1's
							// 64 at up to 4, keep this burst tighter.
							Budget = 3000,
							Term = 1.5f,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 32,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 0f, 0f)
							},
							ReleaseScale = new Range( 0.8f, 1f),
							ReleaseSpeed = new Range(0f, 2f),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(0.7f, 0.7f),
                                Green = new Range(0.5f, 0.5f),
                                Red = new Range(0.5f, 0.5f),
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle004"),
							Radius = 1f,
							Radiate = true,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    InitialOpacity = 0.6f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 1f
                                }
							}
						},

						new PointEmitter()
						{
							Budget = 1000,
							Term = 1,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 20,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 0f, 0f)
							},
							ReleaseScale = new Range( 0.3f, 0.4f),
							ReleaseSpeed = new Range( 0f, 8f),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(0.75f, 0.75f),
                                Green = new Range(0.88f, 0.88f),
                                Red = new Range(1f, 1f),
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle005"),
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // The bright points reach speeds of at most 8 here, against 15
                                    // in the explosions, with the same damping of 2.
                                    InitialOpacity = 0.75f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 2f
                                }
							}
						},

						new PointEmitter()
						{
							Budget = 250,
							Term = 1,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 1,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 0f, 0f)
							},
							ReleaseScale = new Range( 1f, 1f),
							ReleaseSpeed = new Range( 2f, 2f),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(1f, 1f),
                                Green = new Range(1f, 1f),
                                Red = new Range(1f, 1f),
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Particle005"),
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // The single core particle moves at speed 2 and starts at 0.8
                                    // opacity instead of 1.
                                    InitialOpacity = 0.8f
                                }
							}
						}
					}
				};

				this.mEffects.Add( "pulsar1", effect );
				
			}
			#endregion

			#region ship thruster
			{


				// ShipThruster: one circle emitter of radius 0.1 that releases two pale blue puffs
				// per trigger. The puffs damp down and fade toward grey (0.4, 0.4, 0.4) over one
				// second. It differs from SmallRocketTrail in colour, in its slower 0.2 speed, and
				// in having no scale interpolation.
				effect = new ParticleEffect()
				{
					Emitters = new EmitterCollection()
					{
						new CircleEmitter()
						{
							Budget = 2500,
							Term = 1f,
							ReleaseQuantity = 2,
							ReleaseScale = new Range( 0.3f, 0.3f),
							ReleaseSpeed = new Range(0.2f, 0.2f),
							ReleaseColour = new Vector3(0.7f,0.7f,1f),
							ReleaseOpacity = new Range(1,1),
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 0f, 0f)
							},
                            ParticleTexture =  FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\Cloud002"),
							BlendMode = EmitterBlendMode.Additive,
							Radius = 0.1f,
							Radiate = true,							
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // Opacity starts at 0.75 here, as in SmallRocketTrail.
                                    InitialOpacity = 0.75f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 1f
                                },

                                new ColourInterpolator2()
                                {
                                    InitialColour = new Vector3(0.7f,0.7f,1f),
                                    FinalColour = new Vector3(0.4f, 0.4f, 0.4f)
                                }
							}
						}
					}
				};

				this.mEffects.Add( "ShipThruster", effect );
				
			}
			#endregion
			
			#region stage 1 laser
			{
				

				// Stage1Laser: the same line geometry as LinkLine (800 units long, both ways,
				// rectilinear, in the plane), but with 300 LensFlare particles per trigger instead
				// of one.
				effect = new ParticleEffect()
				{
					Emitters = new EmitterCollection()
					{
						new LineEmitter()
						{
							// Budget 600 is exactly two triggers' worth of 300 particles, so with
							// Term 1 a third trigger within the same second finds no free
							// particles.
							Budget = 600,
							Term = 1f,
							BillboardStyle = BillboardStyle.Facing,
							Length = 800f,
							EmitBothWays = true,
							ConstrainToPlane = true,
							Rectilinear = true,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseColour = Color.SteelBlue.ToVector3(),
							ReleaseOpacity = 1f,
							ReleaseQuantity = 300,
							ReleaseScale = new Range(1,2),
							ReleaseSpeed = new Range( 0.5f, 1f),
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\LensFlare"),
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // Full starting opacity, against LinkLine's 0.5, so the laser
                                    // begins brighter.
                                    InitialOpacity = 1f
                                }
							}
						}					
					}
				};

				this.mEffects.Add( "Stage1Laser", effect );
				
			}
			#endregion

			#region rainbow
			{
				// rainbow: six point emitters that are identical except for their release colour,
				// running from red to blue-violet, each with a 0.4-second life. The colour order
				// here is tied to the TriggerOffsetController indices further down.
				effect = new ParticleEffect()
				{
					Emitters = new EmitterCollection()
					{
						new PointEmitter()
						{
							// Term 0.4 with 2 particles per trigger: a trigger every frame at 60
							// frames per second keeps about 48 particles alive per band, well
							// under the budget of 500.
							Budget = 500,
							Term = 0.4f,
							ReleaseQuantity = 2,
							ReleaseScale = new Range( 2f, 3f),
							ReleaseSpeed = new Range( 1f, 2f),
							ReleaseColour = Color.Red.ToVector3(),
							ReleaseOpacity = new Range(1,1),
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 1f, 2f)
							},
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catStar"),
							BlendMode = EmitterBlendMode.None,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // These emitters use EmitterBlendMode.None instead of
                                    // Additive, as the motion effect does.
                                    InitialOpacity = 0.8f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 1f
                                }
							}
						},

						new PointEmitter()
						{
							Budget = 500,
							Term = 0.4f,
							ReleaseQuantity = 2,
							ReleaseScale = new Range( 2f, 3f),
							ReleaseSpeed = new Range( 1f, 2f),
							ReleaseColour = Color.Orange.ToVector3(),
							ReleaseOpacity = new Range(1,1),
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 1f, 2f)
							},
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catStar"),
							BlendMode = EmitterBlendMode.None,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    InitialOpacity = 0.8f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 1f
                                }
							}
						},

						new PointEmitter()
						{
							Budget = 500,
							Term = 0.4f,
							ReleaseQuantity = 2,
							ReleaseScale = new Range( 2f, 3f),
							ReleaseSpeed = new Range( 1f, 2f),
							ReleaseColour = Color.Yellow.ToVector3(),
							ReleaseOpacity = new Range(1,1),
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 1f, 2f)
							},
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catStar"),
							BlendMode = EmitterBlendMode.None,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    InitialOpacity = 0.8f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 1f
                                }
							}
						},

						new PointEmitter()
						{
							Budget = 500,
							Term = 0.4f,
							ReleaseQuantity = 2,
							ReleaseScale = new Range( 2f, 3f),
							ReleaseSpeed = new Range( 1f, 2f),
							ReleaseColour = Color.GreenYellow.ToVector3(),
							ReleaseOpacity = new Range(1,1),
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 1f, 2f)
							},
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catStar"),
							BlendMode = EmitterBlendMode.None,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    InitialOpacity = 0.8f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 1f
                                }
							}
						},

						new PointEmitter()
						{
							Budget = 500,
							Term = 0.4f,
							ReleaseQuantity = 2,
							ReleaseScale = new Range( 2f, 3f),
							ReleaseSpeed = new Range( 1f, 2f),
							ReleaseColour = Color.Blue.ToVector3(),
							ReleaseOpacity = new Range(1,1),
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 1f, 2f)
							},
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catStar"),
							BlendMode = EmitterBlendMode.None,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    InitialOpacity = 0.8f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 1f
                                }
							}
						},

						new PointEmitter()
						{
							Budget = 500,
							Term = 0.4f,
							ReleaseQuantity = 2,
							ReleaseScale = new Range( 2f, 3f),
							ReleaseSpeed = new Range( 1f, 2f),
							ReleaseColour = Color.BlueViolet.ToVector3(),
							ReleaseOpacity = new Range(1,1),
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 1f, 2f)
							},
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catStar"),
							BlendMode = EmitterBlendMode.None,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    InitialOpacity = 0.8f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 1f
                                }
							}
						}
					}
				};

				// Each offset moves the release point relative to the trigger position, stepping 4
				// units down per band. A trigger at y = 100 releases red at 103, orange at 99,
				// yellow at 95, green-yellow at 91, blue at 87 and blue-violet at 83. Reordering
				// the emitters without changing these indices would move colours to other rows.
				effect.Emitters[0].Controllers.AddLast(new TriggerOffsetController()
				{
					TriggerOffset = new Vector3(0f, 3f, 0f)
				});

				effect.Emitters[1].Controllers.AddLast(new TriggerOffsetController()
				{
					TriggerOffset = new Vector3(0f, -1f, 0f)
				});

				effect.Emitters[2].Controllers.AddLast(new TriggerOffsetController()
				{
					TriggerOffset = new Vector3(0f, -5f, 0f)
				});

				effect.Emitters[3].Controllers.AddLast(new TriggerOffsetController()
				{
					TriggerOffset = new Vector3(0f, -9f, 0f)
				});

				effect.Emitters[4].Controllers.AddLast(new TriggerOffsetController()
				{
					TriggerOffset = new Vector3(0f, -13f, 0f)
				});

				effect.Emitters[5].Controllers.AddLast(new TriggerOffsetController()
				{
					TriggerOffset = new Vector3(0f, -17f, 0f)
				});

				this.mEffects.Add( "rainbow", effect );
			}
			#endregion

			#region Pickup2
			{


				// Pickup2 block, registered under the key "pickup": eight white stars per trigger
				// at speeds of 10 to 40. They fade from full opacity and tint toward (1, 1, 0.5).
				effect = new ParticleEffect()
				{
					Emitters = new EmitterCollection()
					{
						new PointEmitter()
						{
							// Budget 4000 against 8 particles per trigger and Term 1 allows 500
							// overlapping triggers per second.
							Budget = 4000,
							Term = 1,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 8,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 0f, 0f)
							},
							ReleaseScale = new Range( 10, 10),
							ReleaseSpeed = new Range(10, 40),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(1, 1),
                                Green = new Range(1, 1),
                                Red = new Range(1, 1)
							},
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\particles\star"),
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // Same fade and tint as the second stars1 emitter. The release
                                    // speed of 10 to 40 here has a floor, where stars1 starts at
                                    // 0.
                                    InitialOpacity = 1
                                },

                                new ColourInterpolator2()
                                {
                                    InitialColour = new Vector3(1, 1, 1),
                                    FinalColour = new Vector3(1, 1, 0.5f)
                                },
							}
						}
					}
				};

				this.mEffects.Add( "pickup", effect );
				
			}
			#endregion

            #region happy
            {
                // happy: two box emitters that cover 1100 by 600 units around the trigger point.
                // One releases randomly rolled catRainbow sprites and the other unrotated catStar
                // sprites, each at scale 10 to 15 and fading over 1.5 seconds.
                effect = new ParticleEffect()
                {
                    Emitters = new EmitterCollection
					{
                        new BoxEmitter()
						{
                            // One particle per trigger and Term 1.5: a trigger every frame at 60
                            // frames per second keeps 90 particles alive per emitter, under the
                            // budget of 250.
                            Budget = 250,
							Term = 1.5f,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 1,
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( -MathHelper.Pi, MathHelper.Pi)
							},
							ReleaseScale = new Range( 10, 15),
							ReleaseSpeed = new Range(2, 4),
							ReleaseColour = Color.White.ToVector3(),
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catRainbow"),
							Width = 1100f,
							Height = 600f,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // The rainbow sprites start fully opaque; the star sprites
                                    // below start at 0.8.
                                    InitialOpacity = 1f
                                }
							}
						},

                        new BoxEmitter()
						{
                            Budget = 250,
							Term = 1.5f,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 1,
							ReleaseRotation = new RotationRange()
							{
								Roll =  new Range(0,0)
							},
							ReleaseScale = new Range( 10, 15),
							ReleaseSpeed = new Range( 3, 5),
							ReleaseColour = Color.White.ToVector3(),
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catStar"),
							Width = 1100f,
							Height = 600f,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    // The star emitter moves slightly faster, at speed 3 to 5
                                    // against 2 to 4.
                                    InitialOpacity = 0.8f
                                }
							}
						}
					}
                };

                this.mEffects.Add("happy", effect);
            }
            #endregion

            #region heartExplosion
            {


				// heartExplosion: two point emitters that share the award1_unlocked texture. One
				// releases three large sprites that fade in and out under heavy damping; the other
				// releases eight smaller white sprites that fade from full opacity.
				effect = new ParticleEffect()
				{
					Emitters = new EmitterCollection()
					{
						new PointEmitter()
						{
							// Equal minimum and maximum in every colour channel fix this emitter's
							// release colour at (0, 0, 0). This emitter sets no ReleaseRotation.
							Budget = 200,
							Term = 1,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 3,
							ReleaseScale = new Range( 20, 50),
							ReleaseSpeed = new Range(20, 40),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(0, 0),
                                Green = new Range(0, 0),
                                Red = new Range(0, 0)
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\award1_unlocked"),
							Modifiers = new ModifierCollection()
							{
                                new OpacityInterpolator3()
                                {
                                    // The same 0-to-1-to-0 opacity curve and damping of 4 as the
                                    // large stars in stars1.
                                    FinalOpacity = 0f,
                                    InitialOpacity = 0f,
                                    MedianOpacity = 1f
                                },
                             
                                new DampingModifier()
                                {
                                     DampingCoefficient = 4
                                }
							}
						},

                        new PointEmitter()
						{

                            Budget = 200,
							Term = 1,
							BlendMode = EmitterBlendMode.Additive,
							ReleaseQuantity = 8,
							ReleaseScale = new Range( 10, 20),
							ReleaseSpeed = new Range(10, 40),
							ReleaseColour = new ColourRange()
							{
								Blue = new Range(1, 1),
                                Green = new Range(1, 1),
                                Red = new Range(1, 1)
							},
                            ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\award1_unlocked"),
							Modifiers = new ModifierCollection()
							{
                               new OpacityFastFadeModifier()
                                {
                                    // Budget 200 with 8 particles per trigger and Term 1 lets 25
                                    // triggers overlap within one second; the first emitter's 3
                                    // per trigger allows about 66.
                                    InitialOpacity = 1
                                }
							}
						}
					}
				};

				this.mEffects.Add( "heartExplosion", effect );
				
			}
			#endregion

            #region motion
            {
                // motion: three white-smoke copies of the rainbow band emitter with a much shorter
                // 0.15-second life, shifted downward by the controllers below.
                effect = new ParticleEffect()
                {
					Emitters = new EmitterCollection()
					{
						new PointEmitter()
						{
							// 2 particles per trigger over 0.15 seconds: a trigger every frame at
							// 60 frames per second keeps about 18 particles alive per emitter.
							Budget = 500,
							Term = 0.15f,
							ReleaseQuantity = 2,
							ReleaseScale = new Range( 2f, 3f),
							ReleaseSpeed = new Range( 1f, 2f),
							ReleaseColour = Color.WhiteSmoke.ToVector3(),
							ReleaseOpacity = new Range(1,1),
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 1f, 2f)
							},
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catstar"),
							BlendMode = EmitterBlendMode.None,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    InitialOpacity = 0.8f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 1f
                                }
							}
						},

						new PointEmitter()
						{
							Budget = 500,
							Term = 0.15f,
							ReleaseQuantity = 2,
							ReleaseScale = new Range( 2f, 3f),
							ReleaseSpeed = new Range( 1f, 2f),
							ReleaseColour = Color.WhiteSmoke.ToVector3(),
							ReleaseOpacity = new Range(1,1),
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 1f, 2f)
							},
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catstar"),
							BlendMode = EmitterBlendMode.None,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    InitialOpacity = 0.8f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 1f
                                }
							}
						},

						new PointEmitter()
						{
							Budget = 500,
							Term = 0.15f,
							ReleaseQuantity = 2,
							ReleaseScale = new Range( 2f, 3f),
							ReleaseSpeed = new Range( 1f, 2f),
							ReleaseColour = Color.WhiteSmoke.ToVector3(),
							ReleaseOpacity = new Range(1,1),
							ReleaseRotation = new RotationRange()
							{
								Roll = new Range( 1f, 2f)
							},
							ParticleTexture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catstar"),
							BlendMode = EmitterBlendMode.None,
							Modifiers = new ModifierCollection()
							{
                                new OpacityFastFadeModifier()
                                {
                                    InitialOpacity = 0.8f
                                },

                                new DampingModifier()
                                {
                                    DampingCoefficient = 1f
                                }
							}
						}
					}
				};

				// The offsets step 4 units downward as rainbow's do, but start at -3, so a trigger
				// at y = 100 releases at 97, 93 and 89.
				effect.Emitters[0].Controllers.AddLast(new TriggerOffsetController()
				{
					TriggerOffset = new Vector3(0f, -3f, 0f)
				});

				effect.Emitters[1].Controllers.AddLast(new TriggerOffsetController()
				{
					TriggerOffset = new Vector3(0f, -7f, 0f)
				});

				effect.Emitters[2].Controllers.AddLast(new TriggerOffsetController()
				{
					TriggerOffset = new Vector3(0f, -11f, 0f)
				});
				
				this.mEffects.Add("motion", effect);
            }
            #endregion
        }

        /// <summary>
        /// The only way to reach the eagerly created instance. Every caller shares the same
        /// effects, pause flag and renderer.
        /// </summary>
        public static ParticleManager Instance
		{
			get
			{
				return mInstance;
			}
		}

		/// <summary>
		/// triggers the particle effect with the specified name
		/// </summary>
		/// <param name="name"></param>
		public void TriggerEffect(string name, Vector3 position)
		{
			// An unknown name is ignored without an error, so a misspelt effect name shows up only
			// as a missing effect on screen.
			if (this.mEffects.ContainsKey(name))
			{
				// The frame's elapsed seconds from TimeManager are passed along with the position.
				// The position is this method's own copy of the caller's struct, so writes through
				// the ref cannot reach the caller's vector.
				this.mEffects[name].Trigger(FlatRedBall.TimeManager.SecondDifference, ref position);
			}

		}

		/// <summary>
		/// returns the effect with the specified name
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public ParticleEffect GetEffect( string name )
		{
			// Returns null instead of throwing for an unknown name, so callers must check the
			// result before using it.
			if ( !this.mEffects.ContainsKey(name))
			{
				return null;
			}

			return mEffects[name];
		}


		/// <summary>
		/// draws the particle effects
		/// </summary>
		/// <param name="camera">The camera to use</param>
		public void Draw(FlatRedBall.Camera camera)
		{

            // The state is captured before any effect renders, so RestoreRenderStates can undo
            // whatever blend and depth settings the renderer applies. Without this pair, those
            // settings would stay active for the rest of the frame's drawing.
            SaveRenderStates();

			// The matrices come from FlatRedBall's main camera on every Draw. The camera argument
			// is not read, so a call with another camera still uses the main camera's view.
			this.mViewMatrix = FlatRedBall.SpriteManager.Camera.View;
			this.mProjectionMatrix = FlatRedBall.SpriteManager.Camera.Projection;


			// Every registered effect is rendered in turn. Draw does not check the pause flag, so
			// while paused the particles stay visible where they stopped.
			foreach ( KeyValuePair<string, ParticleEffect> kvp in this.mEffects)
			{
				
				// Every effect gets the shared identity world matrix, with the main camera's
				// position as the last argument.
				this.mAbstractRenderer.RenderEffect( kvp.Value, ref this.mWorldMatrix, ref this.mViewMatrix, ref this.mProjectionMatrix, ref FlatRedBall.SpriteManager.Camera.Position);
			}


            RestoreRenderStates();
		}

        /// <summary>
        /// Public, so it can also bracket other drawing. Each call overwrites the saved pair, so
        /// two Save calls without a Restore between them lose the first saved state.
        /// </summary>
        public void SaveRenderStates()
        {
            mOldBlendState = FlatRedBallServices.GraphicsDevice.BlendState;
            mOldDepthStencilState = FlatRedBallServices.GraphicsDevice.DepthStencilState;


        }

        /// <summary>
        /// Writes back the two states saved most recently, so it must follow SaveRenderStates.
        /// </summary>
        public void RestoreRenderStates()
        {
            FlatRedBallServices.GraphicsDevice.BlendState = mOldBlendState;
            FlatRedBallServices.GraphicsDevice.DepthStencilState = mOldDepthStencilState;
        }

		/// <summary>
		/// Updates the particle manager
		/// </summary>
		public void Update()
		{
			// While paused, no effect advances. No elapsed time is stored up, so after unpausing
			// the particles carry on from where they stopped instead of catching up.
			if (!this.isPaused)
			{
				foreach( KeyValuePair<string, ParticleEffect> kvp in this.mEffects)
				{
					// Each effect advances by TimeManager.SecondDifference, the same per-frame
					// step that TriggerEffect passes.
					kvp.Value.Update(FlatRedBall.TimeManager.SecondDifference);     

				}
			}
		}

		public void Destroy()
		{
        }

		/// <summary>
		/// Resets all effects back to their initial state.
		/// </summary>
		public void Reset()
		{
			// Terminates every emitter of every effect but keeps all effects registered, so they
			// can be triggered again. RemoveEffect does the same for one effect and also
			// unregisters it.
			foreach ( AbstractEmitter emitter in this.mEffects.SelectMany(kvp => kvp.Value.Emitters))
			{
				emitter.Terminate();
			}
		}



		#region IPausable Members

		/// <summary>
		/// Pauses the ParticleManager
		/// </summary>
		public void Pause()
		{
			// Only Update checks this flag. While paused, TriggerEffect still releases particles,
			// and they stay where they are until Update runs again.
			this.isPaused = true;
		}

		/// <summary>
		/// UnPauses the particle emitter
		/// </summary>
		/// <param name="diff"></param>
		public void UnPause( double diff )
		{
			// The diff argument is not used, and the time spent paused is not replayed.
			this.isPaused = false;
		}

		#endregion

		/// <summary>
		/// Adds an effect with the name specified
		/// </summary>
		/// <param name="name">The name of the effect to add</param>
		/// <param name="effect">The effect to add</param>
		/// <returns>true if successful</returns>
		public bool AddEffect( string name, ParticleEffect effect )
		{
			// If the name is already present, the existing effect is left in place and false is
			// returned; the new effect neither replaces nor joins it.
			if ( !this.mEffects.ContainsKey(name))
			{
				this.mEffects.Add(name, effect);

				// Repeats Init's per-emitter setup, so added effects face the camera as the
				// built-in ones do. This method loads no textures, so the caller must set each
				// emitter's ParticleTexture beforehand.
				foreach ( AbstractEmitter emitter in  effect.Emitters )
				{
					emitter.BillboardStyle = BillboardStyle.Facing;
					emitter.Initialise();
				}

				return true;
			}

			return false;
		}

	
		/// <summary>
		/// Removes the effect with the specified name
		/// </summary>
		/// <param name="name">The name of the effect to remove</param>
		/// <returns>true if successful</returns>
		public bool RemoveEffect( string name )
		{
			// The emitters are terminated before the entry is dropped, so their live particles are
			// cleared. A false result means the name was not registered.
			if ( this.mEffects.ContainsKey(name))
			{
				ParticleEffect effect = this.mEffects[name];

				foreach ( AbstractEmitter emitter in effect.Emitters)
				{
					emitter.Terminate();
				}

				this.mEffects.Remove(name);

				return true;
			}

			return false;
		}

		#region Properties

		/// <summary>
		/// X, Y and Z are stored as set. Draw places particles using trigger positions and camera
		/// matrices, not these values.
		/// </summary>
		public float X
		{
			get;
			set;
		}

		public float Y
		{
			get;
			set;
		}

		public float Z
		{
			get;
			set;
		}

		/// <summary>
		/// Always true, so FlatRedBall calls Update on this batch every frame; the pause flag
		/// decides whether any particle actually moves.
		/// </summary>
		public bool UpdateEveryFrame
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets or sets the paused flag
		/// </summary>
		public bool isPaused
		{
			// Starts false. Pause and UnPause set it, and the public setter lets other code set it
			// as well.
			get;
			set;
		}

		#endregion

	}//END CLASS ParticleManager
}
