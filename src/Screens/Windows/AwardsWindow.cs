/*
 * Builds the awards screen of the main menu: a background frame plus one list entry per awardment,
 * each showing its unlocked or locked picture. AddToManagers lays the entries out in two columns
 * and parks the window at its hidden position. HandleInput slides the window back there on Back or
 * B and returns the menu to its Main input state. UpdateAwards rebuilds the entries from the
 * current unlock state.
 */
using System.Collections.Generic;
using CatGame.Awardments;
using CatGame.Objects.Font;
using CatGame.Screens.Base;
using CatGame.Sounds;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CatGame.Screens.Windows
{
    public class AwardsWindow : PositionedObject, IWindow
    {
        private readonly Sprite mFrameSprite;
        /// <summary>
        /// The hidden position differs from the shown one only in Z, 50 units along it.
        /// </summary>
        private readonly Vector3 mShownPos = new Vector3(0, 0, 0);
        private readonly Vector3 mHiddenPos = new Vector3(0, 0, 50);

        private readonly List<AwardmentListEntry> mEntries = new List<AwardmentListEntry>(12);

        public AwardsWindow(string cmName)
        {
            mFrameSprite = new Sprite
                               {
                                   Texture = FlatRedBallServices.Load<Texture2D>
                                       (@"Content\sprite\catAwardsBg", cmName)
                               };
            // 0.5 * pixels / pixelsPerUnit is the pixel-perfect half-size; the 0.85 shrinks the
            // frame to 85 percent of that.
            mFrameSprite.ScaleX = .5f*mFrameSprite.Texture.Width/
                                  SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z)*0.85f;
            mFrameSprite.ScaleY = 0.5f*mFrameSprite.Texture.Height/
                                  SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z)*0.85f;
            // init list
            foreach (var kvp in AwardmentManager.Instance.Awardments)
            {
                // The picture is chosen once, from the unlock state at construction, so later
                // unlocks show only after UpdateAwards runs.
                var entry = new AwardmentListEntry(kvp.Value.Title, kvp.Value.Description,
                                                   kvp.Value.Unlocked ? kvp.Value.UnlockedPicture : kvp.Value.LockedPicture,
                                                   FontType.Bglt, FontType.Bglt24, kvp.Value.Unlocked);
                mEntries.Add(entry);
            }
        }

        public void UpdateScales(Camera camera)
        {
            mFrameSprite.ScaleX = .5f*mFrameSprite.Texture.Width/
                                  camera.PixelsPerUnitAt(mFrameSprite.Z)*0.85f;
            mFrameSprite.ScaleY = 0.5f*mFrameSprite.Texture.Height/
                                  camera.PixelsPerUnitAt(mFrameSprite.Z)*0.85f;
        }

        public void AddToManagers(List<Layer> layers)
        {
            SpriteManager.AddPositionedObject(this);
            SpriteManager.AddSprite(mFrameSprite);
            // Needs at least five layers; the frame goes on index 4.
            SpriteManager.AddToLayer(mFrameSprite, layers[4]);
            mFrameSprite.AttachTo(this, false);

            // Column layout: entries step down 3.8 units at a time from Y 5. On the 6th entry the
            // layout moves to X 7 and starts again at Y 5; later entries go on down that column.
            float posX = -20;
            float posY = 5;
            int i = 1;
            foreach (AwardmentListEntry entry in mEntries)
            {
                if (i == 6)
                {
                    posX = 7;
                    posY = 5;
                }
                entry.AddToManagers(layers);
                entry.AttachTo(this, false);
                entry.RelativeX = posX;
                entry.RelativeY = posY;
                // With the 3.8 step the first five entries sit at Y 5, 1.2, -2.6, -6.4 and -10.2
                // in the X -20 column, and the sixth goes back to Y 5 at X 7.
                posY -= 3.8f;
                i++;
            }
            // Set after the entries are attached, so the frame and the list start hidden together.
            Position = mHiddenPos;
        }

        // in case a new awardment was unlocked
        public void UpdateAwards(List<Layer> layers)
        {
            // Old entries are destroyed before the list is rebuilt so none stay in the managers;
            // the frame sprite is not touched.
            foreach (AwardmentListEntry entry in mEntries)
            {
                entry.Destroy();
            }
            mEntries.Clear();

            // init list
            foreach (var kvp in AwardmentManager.Instance.Awardments)
            {
                var entry = new AwardmentListEntry(kvp.Value.Title, kvp.Value.Description,
                                                   kvp.Value.Unlocked ? kvp.Value.UnlockedPicture : kvp.Value.LockedPicture,
                                                   FontType.Bglt, FontType.Bglt24, kvp.Value.Unlocked);
                mEntries.Add(entry);
            }

            float posX = -20;
            float posY = 5;
            int i = 1;
            foreach (AwardmentListEntry entry in mEntries)
             {
                 if (i == 6)
                 {
                     posX = 7;
                     posY = 5;
                 }
                 // Entries are attached relative to the window, so they land in place whether it
                 // is shown or hidden at that moment.
                 entry.AddToManagers(layers);
                 entry.AttachTo(this, false);
                 entry.RelativeX = posX;
                 entry.RelativeY = posY;
                 posY -= 3.8f;
                 i++;
             }
        }

        public void HandleInput(Xbox360GamePad gamePad, Screen screen)
        {
            // The cast means this works only under a MainMenuScreen; any other screen throws
            // InvalidCastException.
            var mainMenu = (MainMenuScreen) screen;
            if (gamePad.ButtonPushed(Xbox360GamePad.Button.Back) ||
                gamePad.ButtonPushed(Xbox360GamePad.Button.B))
            {
                // Clearing pending instructions first stops any unfinished move from running
                // against the 0.5 s slide back to HiddenPos.
                Instructions.Clear();
                InstructionManager.MoveToAccurate(this, HiddenPos.X, HiddenPos.Y,
                                                  HiddenPos.Z, 0.5);
                SoundManager.Instance.PlaySoundFx("wsh5",
                                                  true);
                mainMenu.MainInputState = MainMenuScreen.InputState.Main;
            }
        }

        /// <summary>
        /// Entries are destroyed and the list cleared before the window and its frame leave the
        /// managers.
        /// </summary>
        public void Destroy()
        {
            foreach (AwardmentListEntry entry in mEntries)
            {
                entry.Destroy();
            }
            mEntries.Clear();

            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mFrameSprite);
        }

        public Vector3 ShownPos
        {
            get { return mShownPos; }
        }

        public Vector3 HiddenPos
        {
            get { return mHiddenPos; }
        }
    }
}
