/*
 * Options panel for the main menu that lets a gamepad adjust music volume, sound-effect volume and
 * vibration. Each change is written straight into ConfigManager.Instance and shown with two energy
 * bars and three text labels. The constructor builds the frame, the selector and the bars.
 * AddToManagers must then run to register them with the FlatRedBall managers, create the labels
 * and place the window at HiddenPos, and Destroy later removes what it registered. HandleInput
 * runs while the panel has focus: up and down move a wrapping selection index shared by the
 * selector and the label list, left and right change the selected setting, and Back or B saves the
 * options and tweens the window away.
 */
using System.Collections.Generic;
using CatGame.Config;
using CatGame.Objects.Font;
using CatGame.Objects.Game;
using CatGame.Screens.Base;
using CatGame.Sounds;
using CatGame.Storage;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CatGame.Screens.Windows
{
    public class OptionsWindow : PositionedObject, IWindow
    {
        /// <summary>
        /// Highest selection index, not a count: the three labels use indices 0 (music), 1
        /// (effects) and 2 (vibration), and navigation wraps between 0 and this value.
        /// </summary>
        private const int mItemCount = 2;
        /// <summary>
        /// Alpha for rows that are not selected; the selected row is set to 1, so exactly one row
        /// stands out.
        /// </summary>
        private const float mDimAlpha = 0.6f;

        private readonly Sprite mFrameSprite;
        private readonly MenuSelector mSelector;
        private readonly EnergyBar mVolumeBar;
        private readonly EnergyBar mFxBar;
        private readonly List<Text> mMenuItems = new List<Text>();

        /// <summary>
        /// Index into mMenuItems and the argument to mSelector.Update; it starts at 0, so the music
        /// row is highlighted when the window is first added.
        /// </summary>
        private int mSelection;

        private readonly Vector3 mShownPos = new Vector3(0.0f, 1.5f, 0.0f);
        /// <summary>
        /// AddToManagers places the window here, and closing from HandleInput tweens it back here.
        /// </summary>
        private readonly Vector3 mHiddenPos = new Vector3(0.0f, 1.0f, 50.0f);

        public Vector3 ShownPos
        {
            get { return mShownPos; }
        }

        public Vector3 HiddenPos
        {
            get { return mHiddenPos; }
        }

        public OptionsWindow(string cmName)
        {
            mFrameSprite = new Sprite
            {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\optionsBg", cmName),
            };
            // Frame scale comes from texture size and camera density: a 400-pixel-wide texture at
            // 40 pixels per unit gives 0.5 * 400 / 40 * 0.5 = 2.5. UpdateScales repeats this
            // formula for a given camera.
            mFrameSprite.ScaleX = 0.5f * mFrameSprite.Texture.Width /
                SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z) * 0.5f;
            mFrameSprite.ScaleY = 0.5f * mFrameSprite.Texture.Height /
                SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z) * 0.5f;
            // Each array has three entries, one per selectable row, and
            // mSelector.Update(mSelection) moves the selector between them.
            mSelector = new MenuSelector(
                new float[] { 0, 0, 0 }, new float[] { 2, -2.5f, -6 }, new float[] { 0, 0, 0 }, new float[] { mDimAlpha, mDimAlpha, -0.5f }, true);

            // HandleInput keeps MusicVolume between 0 and 10 and pushes each new value into this
            // bar with SetValue.
            mVolumeBar = new EnergyBar(
                @"Content\sprite\barEmpty",
                @"Content\sprite\barFull",
                200,
                25,
                10,
                ConfigManager.Instance.MusicVolume,
                new Vector3(0.2f, 0.3f, 0.7f),
                true, false, false,
                FlatRedBallServices.GlobalContentManager);
            // Attached to the window, so the bar follows the window's tweens; RelativeY 1 puts it
            // below the Music Volume label at 3.
            mVolumeBar.AttachTo(this, true);
            mVolumeBar.RelativeY = 1;

            // AddToManagers sets this bar's value from SoundFxVolume when the window is added.
            mFxBar = new EnergyBar(
                @"Content\sprite\barEmpty",
                @"Content\sprite\barFull",
                200,
                25,
                10,
                ConfigManager.Instance.MusicVolume,
                new Vector3(0.2f, 0.3f, 0.7f),
                true, false, false,
                FlatRedBallServices.GlobalContentManager);
            mFxBar.AttachTo(this, true);
            // -3.5 places the bar below the FX Volume label at -1.5.
            mFxBar.RelativeY = -3.5f;
        }

        /// <summary>
        /// Recomputes pixel-based scales for a camera whose pixels-per-unit may have changed. It
        /// uses the constructor's formula for the frame and forwards the camera to both bars and
        /// every label.
        /// </summary>
        public void UpdateScales(Camera camera)
        {
            mFrameSprite.ScaleX = 0.5f * mFrameSprite.Texture.Width /
                camera.PixelsPerUnitAt(mFrameSprite.Z) * 0.5f;
            mFrameSprite.ScaleY = 0.5f * mFrameSprite.Texture.Height /
                camera.PixelsPerUnitAt(mFrameSprite.Z) * 0.5f;

            mVolumeBar.UpdateScales(camera);
            mFxBar.UpdateScales(camera);

            foreach (var i in mMenuItems)
                i.SetPixelPerfectScale(camera);
        }

        /// <summary>
        /// Expects at least four layers: the frame, selector and bars go on layers[2] and the
        /// labels on layers[3].
        /// </summary>
        public void AddToManagers(List<Layer> layers)
        {
            SpriteManager.AddPositionedObject(this);
            SpriteManager.AddSprite(mFrameSprite);
            SpriteManager.AddToLayer(mFrameSprite, layers[2]);
            // Passing false keeps the frame's relative offset at zero, so it stays centred on the
            // window; the selector and bars pass true.
            mFrameSprite.AttachTo(this, false);

            mSelector.AddToManagers(layers, 2);
            mSelector.AttachTo(this, true);

            mVolumeBar.AddToManagers(layers, 2);
            mVolumeBar.ShowPercentage = false;
            mVolumeBar.ShowCurrentPoints = false;
            // Bars are reset from the current config here, so values changed after construction,
            // for example by StorageManager.LoadOptions, are the ones shown.
            mVolumeBar.SetValue(ConfigManager.Instance.MusicVolume);

            mFxBar.AddToManagers(layers, 2);
            mFxBar.ShowPercentage = false;
            mFxBar.ShowCurrentPoints = false;
            mFxBar.SetValue(ConfigManager.Instance.SoundFxVolume);

            // The window is positioned before the labels are attached, so every child starts at
            // the hidden position with it.
            Position = mHiddenPos;

            // MENU ITEMS
            Text tl = TextManager.AddText("Music Volume", layers[3]);
            tl.AttachTo(this, false);
            tl.RelativeY = 3;
            mMenuItems.Add(tl);
            tl = TextManager.AddText("FX Volume", layers[3]);
            tl.AttachTo(this, false);
            tl.RelativeY = -1.5f;
            mMenuItems.Add(tl);
            // Label text mirrors the current Vibration flag; HandleInput rebuilds the same string
            // whenever the flag is toggled.
            tl = TextManager.AddText("Vibration  " + (ConfigManager.Instance.Vibration ? "On" : "Off"), layers[3]);
            tl.AttachTo(this, false);
            tl.RelativeY = -6f;
            mMenuItems.Add(tl);

            // Every row starts dimmed; the row at mSelection is brightened after the loop.
            foreach (var i in mMenuItems)
            {
                i.HorizontalAlignment = HorizontalAlignment.Center;
                i.Font = FontManager.Instance.getFont(FontType.Bglt);
                i.AdjustPositionForPixelPerfectDrawing = true;
                i.Alpha = mDimAlpha;
                i.SetPixelPerfectScale(SpriteManager.Camera);
            }

            // Brings the selector and the highlight in line with mSelection.
            mSelector.Update(mSelection);
            mMenuItems[mSelection].Alpha = 1;
        }

        /// <summary>
        /// Assumes the active screen is a MainMenuScreen; the cast throws for any other screen. The
        /// close check and the navigation checks are separate ifs, so a single call can both close
        /// the window and move the selection.
        /// </summary>
        public void HandleInput(Xbox360GamePad gamePad, Screen screen)
        {
            var s = (MainMenuScreen) screen;

            if (gamePad.ButtonPushed(Xbox360GamePad.Button.Back) ||
                gamePad.ButtonPushed(Xbox360GamePad.Button.B))
            {
                // Options are saved on leaving; StorageManager returns without saving if no
                // storage device is set or ready.
                StorageManager.Instance.SaveOptions();
                // Clearing pending instructions first stops an unfinished tween from competing
                // with the close tween.
                Instructions.Clear();
                InstructionManager.MoveToAccurate(this, HiddenPos.X, HiddenPos.Y, HiddenPos.Z, 0.5);
                s.MainInputState = MainMenuScreen.InputState.Main;
                SoundManager.Instance.PlaySoundFx("wsh5", true);

                s.ToggleMainMenu();
            }
            if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadDown) ||
                gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Down))
            {
                // The current row is dimmed before the index changes, so only the new row ends up
                // at alpha 1. Down wraps: 0 becomes 1, 1 becomes 2, and 2 becomes 0.
                mMenuItems[mSelection].Alpha = mDimAlpha;
                if (mSelection < mItemCount)
                    mSelection++;
                else if (mSelection == mItemCount)
                    mSelection = 0;
                SoundManager.Instance.PlaySoundFx("step1", true);
                mSelector.Update(mSelection);
                mMenuItems[mSelection].Alpha = 1;
            }
            else if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadUp) ||
                      gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Up))
            {
                // Up wraps the other way: 0 becomes mItemCount (2).
                mMenuItems[mSelection].Alpha = mDimAlpha;
                if (mSelection > 0)
                    mSelection--;
                else if (mSelection == 0)
                    mSelection = mItemCount;
                SoundManager.Instance.PlaySoundFx("step1", true);
                mSelector.Update(mSelection);
                mMenuItems[mSelection].Alpha = 1;
            }

            if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadRight) ||
                gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Right))
            {
                // Right raises the selected volume by one, up to 10. The compound assignment
                // updates ConfigManager and passes the new value to the bar in one step, and then
                // SoundManager's volume is updated.
                if (mSelection == 0)
                {
                    if (ConfigManager.Instance.MusicVolume < 10)
                    {
                        mVolumeBar.SetValue(ConfigManager.Instance.MusicVolume += 1);
                        SoundManager.Instance.PlaySoundFx("step1", true);
                        SoundManager.Instance.UpdateMusicVolume();
                    }
                }
                else if (mSelection == 1)
                {
                    if (ConfigManager.Instance.SoundFxVolume < 10)
                    {
                        mFxBar.SetValue(ConfigManager.Instance.SoundFxVolume += 1);
                        SoundManager.Instance.PlaySoundFx("step1", true);
                        SoundManager.Instance.UpdateSoundFxVolume();
                    }
                }
                else if (mSelection == 2)
                {
                    // Vibration toggles on either left or right, and the label text is rebuilt to
                    // match.
                    ConfigManager.Instance.Vibration = !ConfigManager.Instance.Vibration;
                    mMenuItems[mSelection].DisplayText =
                        "Vibration  " + (ConfigManager.Instance.Vibration ? "On" : "Off");
                    SoundManager.Instance.PlaySoundFx("step1", true);
                }
            }
            else if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadLeft) ||
                      gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Left))
            {
                // Left lowers the selected volume by one and stops at 0: 1 becomes 0, and another
                // press does nothing.
                if (mSelection == 0)
                {
                    if (ConfigManager.Instance.MusicVolume > 0)
                    {
                        mVolumeBar.SetValue(ConfigManager.Instance.MusicVolume -= 1);
                        SoundManager.Instance.PlaySoundFx("step1", true);
                        SoundManager.Instance.UpdateMusicVolume();
                    }
                }
                else if (mSelection == 1)
                {
                    if (ConfigManager.Instance.SoundFxVolume > 0)
                    {
                        mFxBar.SetValue(ConfigManager.Instance.SoundFxVolume -= 1);
                        SoundManager.Instance.PlaySoundFx("step1", true);
                        SoundManager.Instance.UpdateSoundFxVolume();
                    }
                }
                else if (mSelection == 2)
                {
                    ConfigManager.Instance.Vibration = !ConfigManager.Instance.Vibration;
                    mMenuItems[mSelection].DisplayText =
                        "Vibration  " + (ConfigManager.Instance.Vibration ? "On" : "Off");
                    SoundManager.Instance.PlaySoundFx("step1", true);
                }
            }
        }

        /// <summary>
        /// Removes what AddToManagers registered: the labels, the window itself, the frame, both
        /// bars and the selector.
        /// </summary>
        public void Destroy()
        {
            foreach (var i in mMenuItems)
                TextManager.RemoveText(i);
            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mFrameSprite);
            mVolumeBar.Destroy();
            mFxBar.Destroy();
            mSelector.Destroy();
        }
    }
}
