/*
 * Runs the main menu: six text items stacked vertically, a selector that follows the current
 * choice, and a hidden frame sprite. AddToManagers creates and styles the items and dims all of
 * them except the selected one. HandleInput moves the selection with wraparound and keeps each
 * item's brightness and the selector in step. On A or Start it calls the MainMenuScreen action for
 * the chosen item. The getters expose shown, hidden and push-back positions for moving the window.
 */
using System.Collections.Generic;
using CatGame.Screens.Base;
using CatGame.Sounds;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CatGame.Screens.Windows
{
    public class MainMenuWindow : PositionedObject, IWindow
    {
        /// <summary>
        /// Alpha for unselected items; the selected item is drawn at 1.
        /// </summary>
        private const float mDimAlpha = 0.5f;
        private readonly Sprite mFrameSprite;
        private readonly MenuSelector mSelector;
        /// <summary>
        /// Index into mMenuItems of the highlighted item, from 0 to 5. It starts at 0 and is kept
        /// across AddToManagers calls.
        /// </summary>
        private int mSelection;

        private readonly List<Text> mMenuItems = new List<Text>();

        /// <summary>
        /// These three positions are only stored and exposed by the getters; this class never moves
        /// the window to them except ShownPos in AddToManagers.
        /// </summary>
        private readonly Vector3 mShownPos = new Vector3(0, -4, 0);
        private readonly Vector3 mPushBackPos = new Vector3(200, 1, -200);
        private readonly Vector3 mHiddenPos = new Vector3(50, 1, -50);

        public MainMenuWindow(string cmName)
        {
            mFrameSprite = new Sprite
                               {
                                   Texture = FlatRedBallServices.Load<Texture2D>
                                       (@"Content\sprite\bgOverlayTransBlack", cmName)
                               };
            // Width is 25 percent and height 50 percent of the pixel-perfect size given by 0.5 *
            // pixels / pixelsPerUnit.
            mFrameSprite.ScaleX = .5f*mFrameSprite.Texture.Width/
                                  SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z)*.25f;
            mFrameSprite.ScaleY = 0.5f*mFrameSprite.Texture.Height/
                                  SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z)*.5f;

            // Each array holds one value per menu item, in item order. selectorYValues matches the
            // RelativeY of the six texts set in AddToManagers, so adding an item means growing all
            // four arrays.
            var selectorYValues = new[] {6f, 3f, 1f, -1f, -3f, -6f};
            var maxWidth = new[] {-1.0f, -1.0f, -1.0f, -1.0f, -1.0f, -1.0f};
            var selectorTextOffset = new[] {-0.5f, -0.5f, -0.5f, -0.5f, -0.5f, -0.5f};
            var selectorOffsets = new float[6];
            mSelector = new MenuSelector(selectorOffsets, selectorYValues, maxWidth, selectorTextOffset, true);
        }

        public void UpdateScales(Camera camera)
        {
            mFrameSprite.ScaleX = .5f*mFrameSprite.Texture.Width/
                                  camera.PixelsPerUnitAt(mFrameSprite.Z)*.25f;
            mFrameSprite.ScaleY = 0.5f*mFrameSprite.Texture.Height/
                                  camera.PixelsPerUnitAt(mFrameSprite.Z)*.5f;
        }

        public void AddToManagers(List<Layer> layers)
        {
            SpriteManager.AddPositionedObject(this);
            SpriteManager.AddSprite(mFrameSprite);
            // Needs at least two layers; the frame, the selector and the texts all go on index 1.
            SpriteManager.AddToLayer(mFrameSprite, layers[1]);
            mFrameSprite.AttachTo(this, false);
            mFrameSprite.Visible = false;

            mSelector.AddToManagers(layers, 1);
            // Passing true keeps the selector's current world position and derives its relative
            // offset from it, unlike the texts, which are attached with false.
            mSelector.AttachTo(this, true);

            Position = mShownPos;

            // Item order sets the selection index, from 0 for Start Game to 5 for Exit, which
            // matches the switch in HandleInput.
            Text item = TextManager.AddText("Start Game", layers[1]);
            item.AttachTo(this, false);
            item.RelativeY = 6;
            mMenuItems.Add(item);

            item = TextManager.AddText("Options", layers[1]);
            item.AttachTo(this, false);
            item.RelativeY = 3;
            mMenuItems.Add(item);

            item = TextManager.AddText("Help", layers[1]);
            item.AttachTo(this, false);
            item.RelativeY = 1;
            mMenuItems.Add(item);

            item = TextManager.AddText("Highscores", layers[1]);
            item.AttachTo(this, false);
            item.RelativeY = -1;
            mMenuItems.Add(item);

            item = TextManager.AddText("Awards", layers[1]);
            item.AttachTo(this, false);
            item.RelativeY = -3;
            mMenuItems.Add(item);

            item = TextManager.AddText("Exit", layers[1]);
            item.AttachTo(this, false);
            item.RelativeY = -6;
            mMenuItems.Add(item);

            foreach (Text text in mMenuItems)
            {
                text.HorizontalAlignment = HorizontalAlignment.Center;
                text.Font = Objects.Font.FontManager.Instance.getFont(Objects.Font.FontType.Bglt);
                text.AdjustPositionForPixelPerfectDrawing = true;
                text.Alpha = mDimAlpha;
                // The pixel-perfect scale is computed for the default camera as it is at this
                // moment.
                text.SetPixelPerfectScale(SpriteManager.Camera);
                text.ColorOperation = ColorOperation.Modulate;
            }

            // The selector and the current item's brightness are synced to mSelection, so a window
            // added again restores its previous highlight.
            mSelector.Update(mSelection);
            mMenuItems[mSelection].Alpha = 1.0f;
        }

        public void HandleInput(Xbox360GamePad gamePad, Screen screen)
        {
            // Down, up, press and buy are chained with else, so at most one is handled per call,
            // in that order.
            var mainMenu = (MainMenuScreen) screen;
            // menu down
            if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadDown) ||
                gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Down))
            {
                // Down wraps: from 5 it goes to 0, otherwise it adds 1. The old item is dimmed
                // before the index moves and the new one is brightened after.
                mMenuItems[mSelection].Alpha = mDimAlpha;
                if (mSelection < mMenuItems.Count - 1)
                    mSelection++;
                else if (mSelection == mMenuItems.Count - 1)
                    mSelection = 0;

                SoundManager.Instance.PlaySoundFx("step1", true);
                mSelector.Update(mSelection);
                mMenuItems[mSelection].Alpha = 1.0f;
            }
                // menu up
            else if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadUp) ||
                     gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Up))
            {
                // Up wraps the other way, from 0 to 5.
                mMenuItems[mSelection].Alpha = mDimAlpha;
                if (mSelection > 0)
                    mSelection--;
                else if (mSelection == 0)
                    mSelection = mMenuItems.Count - 1;

                SoundManager.Instance.PlaySoundFx("step1", true);
                mSelector.Update(mSelection);
                mMenuItems[mSelection].Alpha = 1.0f;
            }
                // menu pressed
            else if (gamePad.ButtonPushed(Xbox360GamePad.Button.A) ||
                     gamePad.ButtonPushed(Xbox360GamePad.Button.Start))
            {
                // Each case calls the MainMenuScreen action for the item at that index; an index
                // outside 0 to 5 does nothing.
                switch (mSelection)
                {
                    case 0:
                            mainMenu.StartSpGame();
                        break;
                    case 1:
                            mainMenu.ShowOptionsWindow();
                        break;
                    case 2:
                            mainMenu.ShowHelpWindow();
                        break;
                    case 3:
                            mainMenu.ShowHighScoresWindow();
                        break;
                    case 4:
                            mainMenu.ShowAwardsWindow();
                        break;
                    case 5:
                            mainMenu.ShowExitConfirmBox();
                        break;
                }
            }
                // Buy Button
            else if (gamePad.ButtonPushed(Xbox360GamePad.Button.Y) && Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
            {
                // Reached only while XNA's Guide.IsTrialMode reports a trial.
                mainMenu.BuyGame();
            }
        }

        /// <summary>
        /// Tears down what AddToManagers added: the six texts, the window, its frame and the
        /// selector.
        /// </summary>
        public void Destroy()
        {
            foreach (Text item in mMenuItems)
            {
                TextManager.RemoveText(item);
            }
            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mFrameSprite);
            mSelector.Destroy();
        }

        public Vector3 ShownPos
        {
            get { return mShownPos; }
        }

        public Vector3 HiddenPos
        {
            get { return mHiddenPos; }
        }

        public Vector3 PushBackPos
        {
            get { return mPushBackPos; }
        }
    }
}
