/*
 * A help panel for the main menu: one background sprite attached to this positioned object, with a
 * shown position at the origin and a hidden one at Z = 50. AddToManagers registers both and parks
 * the panel hidden. HandleInput expects a MainMenuScreen and, on Back or B, slides the panel out
 * and returns the menu to its main input state.
 */
using CatGame.Screens.Base;
using CatGame.Sounds;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;

namespace CatGame.Screens.Windows
{
	public class HelpWindow : PositionedObject, IWindow
	{
		private readonly Sprite mFrameSprite;

		private readonly Vector3 mShownPos = new Vector3(0, 0, 0);
		private readonly Vector3 mHiddenPos = new Vector3(0, 0, 50);

		public HelpWindow(string cmName)
		{
			mFrameSprite = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catHelpBg", cmName) };
			// Example: an 800-pixel-wide texture at 10 pixels per unit gives ScaleX = 0.5 * 800 /
			// 10 * 0.5 = 20.
			mFrameSprite.ScaleX = 0.5f * mFrameSprite.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z) * 0.5f;
			mFrameSprite.ScaleY = 0.5f * mFrameSprite.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z) * 0.5f;
		}

		/// <summary>
		/// Same formula as the constructor, using the given camera's pixels per unit.
		/// </summary>
		public void UpdateScales(Camera camera)
		{
			mFrameSprite.ScaleX = 0.5f * mFrameSprite.Texture.Width / camera.PixelsPerUnitAt(mFrameSprite.Z) * 0.5f;
			mFrameSprite.ScaleY = 0.5f * mFrameSprite.Texture.Height / camera.PixelsPerUnitAt(mFrameSprite.Z) * 0.5f;
		}

		public void AddToManagers(List<Layer> layers)
		{
			SpriteManager.AddPositionedObject(this);
			SpriteManager.AddSprite(mFrameSprite);
			// The layers list needs at least three entries; the frame goes on the third.
			SpriteManager.AddToLayer(mFrameSprite, layers[2]);
			mFrameSprite.AttachTo(this, false);
			Position = mHiddenPos;
		}

		public void HandleInput(Xbox360GamePad gamePad, Screen screen)
		{
			var mainMenuScreen = (MainMenuScreen)screen;

			if (gamePad.ButtonPushed(Xbox360GamePad.Button.Back) || gamePad.ButtonPushed(Xbox360GamePad.Button.B))
			{
				// Drops this object's pending instructions before the hide move starts.
				Instructions.Clear();

				InstructionManager.MoveToAccurate(this, HiddenPos.X, HiddenPos.Y, HiddenPos.Z, 0.5);

				SoundManager.Instance.PlaySoundFx("wsh5", true);

				mainMenuScreen.ToggleMainMenu();
				mainMenuScreen.MainInputState = MainMenuScreen.InputState.Main;
			}
		}

		public void Destroy()
		{
			SpriteManager.RemovePositionedObject(this);
			SpriteManager.RemoveSprite(mFrameSprite);
		}

		public Vector3 ShownPos { get { return mShownPos; } }
		public Vector3 HiddenPos { get { return mHiddenPos; } }
	}
}
