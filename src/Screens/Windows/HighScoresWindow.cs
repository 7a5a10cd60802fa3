/*
 * A ten-row high-score table for the main menu, showing either local scores or an online table,
 * with an optional friends-only filter for the online table. The constructor loads and sizes the
 * sprites. AddToManagers puts them on layers, builds the rank, name and score text rows, attaches
 * everything to this object and parks it at the hidden position. HandleInput reads the gamepad: B
 * or Back slides the window away, up and down turn pages, and A, Y and X jump to the player's
 * page, toggle the filter and switch tables. The page index and the two mode flags drive
 * UpdateScores, which fills mEntryPage and copies it into the rows and the arrow visibility, so
 * AddToManagers must run before either method.
 */
#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using CatGame.Objects.Font;
using CatGame.Objects.Game;
using CatGame.Screens;
using CatGame.Scores;
using CatGame.Screens.Base;
using CatGame.Sounds;

using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Math.Geometry;
#endregion

namespace CatGame.Screens.Windows
{
    /// <summary>
    /// The window is itself a positioned object, and every sprite and text is attached to it, so
    /// moving Position moves the whole panel.
    /// </summary>
    public class HighScoresWindow : PositionedObject, IWindow
    {
        #region Fields
        /// <summary>
        /// Rows per page. It sizes the three text lists and mEntryPage, and it is the divisor in
        /// every page-count check.
        /// </summary>
        private const int mPageItemCount = 10;

        // backing fields
        private readonly Sprite mFrameSprite;
        /// <summary>
        /// Shown only when a previous page exists.
        /// </summary>
        private readonly Sprite mUpArrow;
        /// <summary>
        /// Shown only when the paging check says a further page exists.
        /// </summary>
        private readonly Sprite mDownArrow;

        /// <summary>
        /// Button sprites sit beside their labels. Only the table-switch button is visible from the
        /// start.
        /// </summary>
        private readonly Sprite mMyEntryBtn;
        private readonly Sprite mFriendFilterBtn;
        private readonly Sprite mTableSwitchBtn;

        /// <summary>
        /// Labels are created in AddToManagers, not in the constructor, because they need the layer
        /// list.
        /// </summary>
        private Text mMyEntryText;
        private Text mFriendFilterText;
        private Text mTableSwitchText;

        /// <summary>
        /// Zero-based page number. For example, page 2 shows entries 20 to 29.
        /// </summary>
        private int mPageIndex = 0;

        /// <summary>
        /// True when the online table is filtered to friends. HandleInput resets it whenever the
        /// table switches back to local scores.
        /// </summary>
        private bool mFilterMode = false;
        /// <summary>
        /// False shows local scores and true shows the online table; this also decides which fill
        /// and size methods UpdateScores calls.
        /// </summary>
        private bool mTableMode = false;

        /// <summary>
        /// Parallel lists indexed by row, filled with mPageItemCount entries each in AddToManagers,
        /// so row i uses the same index in all three.
        /// </summary>
        private readonly List<Text> mEntryRanksTexts = new List<Text>(mPageItemCount);
        private readonly List<Text> mEntryNamesTexts = new List<Text>(mPageItemCount);
        private readonly List<Text> mEntryScoresTexts = new List<Text>(mPageItemCount);

        /// <summary>
        /// The shown and hidden positions differ only in Z, so hiding and showing move the window
        /// along depth.
        /// </summary>
        private readonly Vector3 mShownPos = new Vector3(0, 0, 0);
        private readonly Vector3 mHiddenPos = new Vector3(0, 0, 50);

        /// <summary>
        /// Buffer the score-manager fill calls write into. It has one slot per text row, so
        /// UpdateScores can index the row lists by slot without going out of range.
        /// </summary>
        private readonly TopScoreEntry[] mEntryPage = new TopScoreEntry[mPageItemCount];
        #endregion

        /// <summary>
        /// Loads each texture into the content manager named by cmName and sizes it for the default
        /// camera. Positions and layers are set later in AddToManagers.
        /// </summary>
        public HighScoresWindow(string cmName)
        {
            // frame stuff
            {
                // sprite setup
                this.mFrameSprite = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catScoresBg", cmName) };

                // Scale is a half-size in world units: half the texture's pixel width divided by
                // pixels per unit at the sprite's depth, then shrunk. For example, a 400 px
                // texture at 10 px per unit gives 20 × 0.85 = 17, a sprite 34 units wide.
                mFrameSprite.ScaleX = (0.5f * mFrameSprite.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z) * 0.85f;
                mFrameSprite.ScaleY = (0.5f * mFrameSprite.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z) * 0.85f;
            }

            {
                // arrows
                this.mUpArrow = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\arrowRight", cmName) };

                // The same texture is loaded twice so each arrow can be rotated and shown on its
                // own; both are shrunk to a fifth of pixel-perfect size.
                mUpArrow.ScaleX = (0.5f * mUpArrow.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(mUpArrow.Z) * 0.20f;
                mUpArrow.ScaleY = (0.5f * mUpArrow.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(mUpArrow.Z) * 0.20f;


                this.mDownArrow = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\arrowRight", cmName) };

                mDownArrow.ScaleX = (0.5f * mDownArrow.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(mDownArrow.Z) * 0.20f;
                mDownArrow.ScaleY = (0.5f * mDownArrow.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(mDownArrow.Z) * 0.20f;
            }

            {
                // buttons
                this.mMyEntryBtn = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\button_a", cmName) };

                // All three buttons use the same 0.75 factor, so they line up in one column.
                mMyEntryBtn.ScaleX = (0.5f * mMyEntryBtn.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(mMyEntryBtn.Z) * 0.75f;
                mMyEntryBtn.ScaleY = (0.5f * mMyEntryBtn.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(mMyEntryBtn.Z) * 0.75f;


                this.mFriendFilterBtn = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\button_y", cmName) };

                mFriendFilterBtn.ScaleX = (0.5f * mFriendFilterBtn.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(mFriendFilterBtn.Z) * 0.75f;
                mFriendFilterBtn.ScaleY = (0.5f * mFriendFilterBtn.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(mFriendFilterBtn.Z) * 0.75f;


                this.mTableSwitchBtn = new Sprite() { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\button_x", cmName) };

                mTableSwitchBtn.ScaleX = (0.5f * mTableSwitchBtn.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(mTableSwitchBtn.Z) * 0.75f;
                mTableSwitchBtn.ScaleY = (0.5f * mTableSwitchBtn.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(mTableSwitchBtn.Z) * 0.75f;
            }
        }

        /// <summary>
        /// Repeats the constructor's scale formulas with the given camera's pixels-per-unit, so
        /// sizes can be refreshed when that camera's mapping differs. Text scales are not touched
        /// here.
        /// </summary>
        public void UpdateScales(Camera camera)
        {
            // sprite setup
            mFrameSprite.ScaleX = (0.5f * mFrameSprite.Texture.Width) / camera.PixelsPerUnitAt(mFrameSprite.Z) * 0.85f;
            mFrameSprite.ScaleY = (0.5f * mFrameSprite.Texture.Height) / camera.PixelsPerUnitAt(mFrameSprite.Z) * 0.85f;

            // arrows
            mUpArrow.ScaleX = (0.5f * mUpArrow.Texture.Width) / camera.PixelsPerUnitAt(mUpArrow.Z) * 0.20f;
            mUpArrow.ScaleY = (0.5f * mUpArrow.Texture.Height) / camera.PixelsPerUnitAt(mUpArrow.Z) * 0.20f;

            mDownArrow.ScaleX = (0.5f * mDownArrow.Texture.Width) / camera.PixelsPerUnitAt(mDownArrow.Z) * 0.20f;
            mDownArrow.ScaleY = (0.5f * mDownArrow.Texture.Height) / camera.PixelsPerUnitAt(mDownArrow.Z) * 0.20f;

            // buttons
            mMyEntryBtn.ScaleX = (0.5f * mMyEntryBtn.Texture.Width) / camera.PixelsPerUnitAt(mMyEntryBtn.Z) * 0.75f;
            mMyEntryBtn.ScaleY = (0.5f * mMyEntryBtn.Texture.Height) / camera.PixelsPerUnitAt(mMyEntryBtn.Z) * 0.75f;

            mFriendFilterBtn.ScaleX = (0.5f * mFriendFilterBtn.Texture.Width) / camera.PixelsPerUnitAt(mFriendFilterBtn.Z) * 0.75f;
            mFriendFilterBtn.ScaleY = (0.5f * mFriendFilterBtn.Texture.Height) / camera.PixelsPerUnitAt(mFriendFilterBtn.Z) * 0.75f;

            mTableSwitchBtn.ScaleX = (0.5f * mTableSwitchBtn.Texture.Width) / camera.PixelsPerUnitAt(mTableSwitchBtn.Z) * 0.75f;
            mTableSwitchBtn.ScaleY = (0.5f * mTableSwitchBtn.Texture.Height) / camera.PixelsPerUnitAt(mTableSwitchBtn.Z) * 0.75f;
        }

        #region IWindow Members
        /// <summary>
        /// Needs at least four layers: sprites go on layers[2] and text on layers[3].
        /// </summary>
        public void AddToManagers(List<Layer> layers)
        {
            // Registering the window lets the manager update it, including the MoveToAccurate
            // instruction in HandleInput, and its attached children follow it.
            SpriteManager.AddPositionedObject(this);

            SpriteManager.AddSprite(mFrameSprite);
            // The frame keeps relative offset zero, so it stays centred on the window.
            SpriteManager.AddToLayer(this.mFrameSprite, layers[2]);
            (mFrameSprite as PositionedObject).AttachTo(this, false);


            SpriteManager.AddSprite(mUpArrow);
            SpriteManager.AddToLayer(mUpArrow, layers[2]);
            // With false as the second argument, the existing relative values are kept rather than
            // derived from current world positions; the offsets set next then apply.
            mUpArrow.AttachTo(this, false);

            mUpArrow.RelativeX = -3f;
            mUpArrow.RelativeY = -12f;

            // About a quarter turn, in the opposite direction from the down arrow's -1.57, so one
            // arrow texture serves both directions.
            mUpArrow.RelativeRotationZ = 1.57f;

            // Both arrows start hidden until UpdateScores judges whether a page exists in that
            // direction.
            mUpArrow.Visible = false;


            SpriteManager.AddSprite(mDownArrow);
            SpriteManager.AddToLayer(mDownArrow, layers[2]);
            mDownArrow.AttachTo(this, false);

            mDownArrow.RelativeX = 3f;
            mDownArrow.RelativeY = -12f;

            mDownArrow.RelativeRotationZ = -1.57f;

            mDownArrow.Visible = false;


            // The three buttons share X = -23.8 and are spaced 1.6 units apart vertically (-13.0,
            // -11.4, -9.8), below the last score row.
            SpriteManager.AddSprite(mMyEntryBtn);
            SpriteManager.AddToLayer(mMyEntryBtn, layers[2]);
            mMyEntryBtn.AttachTo(this, false);

            mMyEntryBtn.RelativeX = -23.8f;
            mMyEntryBtn.RelativeY = -13.0f;

            mMyEntryBtn.Visible = false;

            // Each label sits one unit right of its button, left-aligned, so text of any length
            // grows away from the button.
            mMyEntryText = TextManager.AddText("Show My Entry", layers[3]);
            (mMyEntryText as PositionedObject).AttachTo(this, false);

            mMyEntryText.RelativeX = (-23.8f) + 1f;
            mMyEntryText.RelativeY = -13.0f;

            mMyEntryText.Visible = false;
            mMyEntryText.HorizontalAlignment = HorizontalAlignment.Left;

            mMyEntryText.Font = FontManager.Instance.getFont(FontType.Bglt);
            mMyEntryText.AdjustPositionForPixelPerfectDrawing = true;
            // After the font is set, the text is scaled so it draws at pixel size for the current
            // camera. This must be redone whenever DisplayText changes, as UpdateScores and
            // HandleInput do.
            mMyEntryText.SetPixelPerfectScale(SpriteManager.Camera);


            // The filter button starts hidden. The signed-in check further down, or a later
            // UpdateButtons call, decides whether to show it.
            SpriteManager.AddSprite(mFriendFilterBtn);
            SpriteManager.AddToLayer(mFriendFilterBtn, layers[2]);
            mFriendFilterBtn.AttachTo(this, false);

            mFriendFilterBtn.RelativeX = -23.8f;
            mFriendFilterBtn.RelativeY = -11.4f;

            mFriendFilterBtn.Visible = false;

            mFriendFilterText = TextManager.AddText("Show Friends Only", layers[3]);
            (mFriendFilterText as PositionedObject).AttachTo(this, false);

            mFriendFilterText.RelativeX = (-23.8f) + 1f;
            mFriendFilterText.RelativeY = -11.4f;

            mFriendFilterText.HorizontalAlignment = HorizontalAlignment.Left;
            
            mFriendFilterText.Font = FontManager.Instance.getFont(FontType.Bglt);
            mFriendFilterText.AdjustPositionForPixelPerfectDrawing = true;
            mFriendFilterText.SetPixelPerfectScale(SpriteManager.Camera);

            mFriendFilterText.Visible = false;


            SpriteManager.AddSprite(mTableSwitchBtn);
            SpriteManager.AddToLayer(mTableSwitchBtn, layers[2]);
            mTableSwitchBtn.AttachTo(this, false);

            mTableSwitchBtn.RelativeX = -23.8f;
            mTableSwitchBtn.RelativeY = -9.8f;

            // Only this button and its label start visible, because switching tables is possible
            // regardless of sign-in.
            mTableSwitchBtn.Visible = true;

            mTableSwitchText = TextManager.AddText("Show Online Scores", layers[3]);
            (mTableSwitchText as PositionedObject).AttachTo(this, false);

            mTableSwitchText.RelativeX = (-23.8f) + 1f;
            mTableSwitchText.RelativeY = -9.8f;

            mTableSwitchText.HorizontalAlignment = HorizontalAlignment.Left;

            mTableSwitchText.Font = FontManager.Instance.getFont(FontType.Bglt);
            mTableSwitchText.AdjustPositionForPixelPerfectDrawing = true;
            mTableSwitchText.SetPixelPerfectScale(SpriteManager.Camera);

            mTableSwitchText.Visible = true;


            // Builds one rank, name and score row per page slot; each text starts empty and hidden
            // until UpdateScores fills it.
            for (int i = 0; i < mPageItemCount; i++)
            {
                Text entryRank = TextManager.AddText("", layers[3]);
                (entryRank as PositionedObject).AttachTo(this, false);

                entryRank.RelativeX = -18.5f;
                // Row Y is 7.4 - 1.7·i: row 0 at 7.4 and row 9 at -7.9, so all ten rows fall above
                // the buttons.
                entryRank.RelativeY = (10.0f - (((i * 1.7f) + 1) + 0.4f + 1.2f));

                entryRank.Visible = false;
                entryRank.HorizontalAlignment = HorizontalAlignment.Left;

                entryRank.Font = FontManager.Instance.getFont(FontType.Bglt);
                entryRank.AdjustPositionForPixelPerfectDrawing = true;
                entryRank.SetPixelPerfectScale(SpriteManager.Camera);

                this.mEntryRanksTexts.Add(entryRank);

                Text entryName = TextManager.AddText("", layers[3]);
                (entryName as PositionedObject).AttachTo(this, false);

                // Names keep RelativeX at zero and are centre-aligned. Ranks are left-aligned at
                // -18.5 and scores right-aligned at 18.5, forming three columns.
                entryName.RelativeY = (10.0f - (((i * 1.7f) + 1) + 0.4f + 1.2f));

                entryName.Visible = false;
                entryName.HorizontalAlignment = HorizontalAlignment.Center;

                entryName.Font = FontManager.Instance.getFont(FontType.Bglt);
                entryName.AdjustPositionForPixelPerfectDrawing = true;
                entryName.SetPixelPerfectScale(SpriteManager.Camera);

                this.mEntryNamesTexts.Add(entryName);

                Text entryScore = TextManager.AddText("", layers[3]);
                (entryScore as PositionedObject).AttachTo(this, false);

                entryScore.RelativeX = 18.5f;
                entryScore.RelativeY = (10.0f - (((i * 1.7f) + 1) + 0.4f + 1.2f));

                entryScore.Visible = false;
                entryScore.HorizontalAlignment = HorizontalAlignment.Right;

                entryScore.Font = FontManager.Instance.getFont(FontType.Bglt);
                entryScore.AdjustPositionForPixelPerfectDrawing = true;
                entryScore.SetPixelPerfectScale(SpriteManager.Camera);

                this.mEntryScoresTexts.Add(entryScore);
            }

            // The filter controls are shown for any non-guest signed-in gamer at player 0's index;
            // Live sign-in is not checked here, unlike in UpdateButtons.
            if (PlayerManager.Instance.Players[0] != null)
            {
                SignedInGamer gamer = Gamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[0].Index];

                if ((gamer != null) && !gamer.IsGuest)
                {
                    mFriendFilterBtn.Visible = true;
                    mFriendFilterText.Visible = true;
                }
            }


            // The window starts at the hidden position.
            Position = mHiddenPos;
        }

        /// <summary>
        /// Handles one frame of input. Back or B takes priority and returns at once; paging and the
        /// A, Y and X buttons are in an else chain, so only one action happens per frame.
        /// </summary>
        public void HandleInput(Xbox360GamePad gamePad, Screen screen)
        {
            // Throws if the screen is not a MainMenuScreen, since the cast is unchecked.
            MainMenuScreen mainMenuScreen = (MainMenuScreen)screen;

            if (gamePad.ButtonPushed(Xbox360GamePad.Button.Back) || gamePad.ButtonPushed(Xbox360GamePad.Button.B))
            {
                // Clearing pending instructions first stops an earlier move from competing with
                // the slide to the hidden position, which takes 0.5 seconds.
                Instructions.Clear();
                InstructionManager.MoveToAccurate(this, HiddenPos.X, HiddenPos.Y, HiddenPos.Z, 0.5);
				
				SoundManager.Instance.PlaySoundFx("wsh5", true);

                // Gives input back to the main menu, so this window stops receiving HandleInput
                // calls from there.
                mainMenuScreen.MainInputState = MainMenuScreen.InputState.Main;

                return;
            }

            if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadUp) || gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Up))
            {
                // Page 0 is the floor, so pressing up on the first page does nothing.
                if (mPageIndex > 0)
                {
                    mPageIndex--;
                    UpdateScores(false);
                }
            }
            else if (gamePad.ButtonPushed(Xbox360GamePad.Button.DPadDown) || gamePad.LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Down))
            {
                if (!mTableMode)
                {
                    // The last page index is (count - 1) / 10 with integer division. With 25
                    // entries it is 24 / 10 = 2; with 10 it is 0. With 0 entries -1 / 10 truncates
                    // to 0, so no paging happens.
                    if (mPageIndex < ((HighScoreManager.Instance.LocalScores.getFullCount() - 1) / mPageItemCount))
                    {
                        mPageIndex++;
                        UpdateScores(false);
                    }
                }
                else
                {
                    if (!mFilterMode)
                    {
                        // The unfiltered online table uses the full list size of table 0 for the
                        // same last-page formula.
                        if (mPageIndex < ((HighScoreManager.Instance.Scores.getFullListSize(0) - 1) / mPageItemCount))
                        {
                            mPageIndex++;
                            UpdateScores(false);
                        }
                    }
                    else
                    {
                        if (PlayerManager.Instance.Players[0] != null)
                        {
                            // Filtered sizes depend on the gamer's friend data; any exception is
                            // swallowed and the page stays where it was.
                            try
                            {
                                SignedInGamer gamer = Gamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[0].Index];

                                if (gamer != null)
                                {
                                    if (mPageIndex < ((HighScoreManager.Instance.Scores.getFilteredListSize(0, gamer) - 1) / mPageItemCount))
                                    {
                                        mPageIndex++;
                                        UpdateScores(false);
                                    }
                                }
                            }
                            catch { /* silence exceptions */ }
                        }
                    }
                }
            }
            else
            {
                // A only works in online mode and while the My Entry button is visible, which
                // UpdateScores and UpdateButtons tie to the table containing the player's
                // gamertag.
                if (gamePad.ButtonPushed(Xbox360GamePad.Button.A) && mTableMode && mMyEntryBtn.Visible)
                {
                    UpdateScores(true);
                    return;
                }

                if (gamePad.ButtonPushed(Xbox360GamePad.Button.Y) && mTableMode)
                {
                    if (PlayerManager.Instance.Players[0] != null)
                    {
                        SignedInGamer gamer = Gamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[0].Index];

                        // If player 0 has no Live-signed, non-guest gamer, the filter is not
                        // toggled. When no player 0 exists this check is skipped and the toggle
                        // goes ahead.
                        if ((gamer == null) || !gamer.IsSignedInToLive || gamer.IsGuest)
                            return;
                    }

                    // Any toggle restarts at page 0, because the previous index may not exist in
                    // the new list.
                    mPageIndex = 0;

                    mFilterMode = !mFilterMode;

                    mFriendFilterText.DisplayText = mFilterMode ? "Show All" : "Show Friends Only";
                    // The label's text changed, so its pixel-perfect scale is recomputed.
                    mFriendFilterText.SetPixelPerfectScale(SpriteManager.Camera);

                    UpdateScores(false);
                    return;
                }

                if (gamePad.ButtonPushed(Xbox360GamePad.Button.X))
                {
                    mPageIndex = 0;

                    mTableMode = !mTableMode;

                    mTableSwitchText.DisplayText = (mTableMode ? "Show Local Scores" : "Show Online Scores");

                    // Leaving the online table also clears the friends filter and resets its
                    // label, so the next visit to online scores starts unfiltered.
                    if (!mTableMode)
                    {
                        mFilterMode = false;
                        mFriendFilterText.DisplayText = "Show Friends Only";
                    }

                    // UpdateButtons runs first to set button visibility for the new mode.
                    // UpdateScores then sets My Entry again and redraws the rows.
                    UpdateButtons();
                    UpdateScores(false);
                }
            }
        }

        /// <summary>
        /// Removes the window, every sprite and every text row from the managers; the textures stay
        /// in the content manager they were loaded into.
        /// </summary>
        public void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);

            SpriteManager.RemoveSprite(mFrameSprite);

            SpriteManager.RemoveSprite(mUpArrow);
            SpriteManager.RemoveSprite(mDownArrow);

            SpriteManager.RemoveSprite(mMyEntryBtn);
            SpriteManager.RemoveSprite(mFriendFilterBtn);
            SpriteManager.RemoveSprite(mTableSwitchBtn);

            foreach (Text entryRankText in mEntryRanksTexts)
                TextManager.RemoveText(entryRankText);

            foreach (Text entryNameText in mEntryNamesTexts)
                TextManager.RemoveText(entryNameText);

            foreach (Text entryScoreText in mEntryScoresTexts)
                TextManager.RemoveText(entryScoreText);

            TextManager.RemoveText(mMyEntryText);
            TextManager.RemoveText(mFriendFilterText);
            TextManager.RemoveText(mTableSwitchText);
        }
        #endregion

        /// <summary>
        /// Hides the My Entry and filter controls, then shows them again only in online mode for a
        /// non-guest player 0 signed in to Live. My Entry also needs the table to hold that
        /// gamertag.
        /// </summary>
        public void UpdateButtons()
        {
            mMyEntryBtn.Visible = false;
            mMyEntryText.Visible = false;
            mFriendFilterBtn.Visible = false;
            mFriendFilterText.Visible = false;

            if ((PlayerManager.Instance.Players[0] != null) && mTableMode)
            {
                SignedInGamer gamer = Gamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[0].Index];

                if ((gamer != null) && !gamer.IsGuest && gamer.IsSignedInToLive)
                {
                    mFriendFilterBtn.Visible = true;
                    mFriendFilterText.Visible = true;

                    mMyEntryText.Visible = mMyEntryBtn.Visible = HighScoreManager.Instance.Scores.containsEntryForGamertag(0, gamer.Gamertag);
                }
            }
        }

        /// <summary>
        /// Refills mEntryPage from the source chosen by the mode flags, then shows or hides each
        /// row and both arrows. With myEntryPage true, the page holding the player's entry is
        /// loaded instead of page mPageIndex.
        /// </summary>
        public void UpdateScores(bool myEntryPage)
        {
            // My Entry is hidden first and shown again only after a successful gamertag lookup, so
            // a failed lookup leaves it hidden.
            mMyEntryBtn.Visible = false;
            mMyEntryText.Visible = false;

            SignedInGamer gamer = null;
            if (PlayerManager.Instance.Players[0] != null)
            {
                gamer = Gamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[0].Index];

                if ((gamer != null) && !gamer.IsGuest && gamer.IsSignedInToLive && mTableMode)
                {
                    try
                    {
                        mMyEntryText.Visible = mMyEntryBtn.Visible = HighScoreManager.Instance.Scores.containsEntryForGamertag(0, gamer.Gamertag);
                    }
                    catch { /* silence exceptions */ }
                }
            }

            if (myEntryPage)
            {
                if ((gamer != null) && !gamer.IsGuest && gamer.IsSignedInToLive)
                {
                    try
                    {
                        // Each "page that contains" call fills mEntryPage and returns that page's
                        // index. Storing it in mPageIndex keeps later paging and the arrows in
                        // step with the displayed page.
                        mPageIndex = mFilterMode
                            ? HighScoreManager.Instance.Scores.fillPageThatContainsGamertagFromFilteredList(0, mEntryPage, gamer)
                            : HighScoreManager.Instance.Scores.fillPageThatContainsGamertagFromFullList(0, mEntryPage, gamer.Gamertag);
                    }
                    catch { /* silence exceptions */ }
                }
            }
            else
            {
                if (!mTableMode)
                {
                    // Local scores take only a page index; the online calls also pass table 0.
                    HighScoreManager.Instance.LocalScores.fillPageFromFullList(mPageIndex, mEntryPage);
                }
                else
                {
                    if (!mFilterMode)
                    {
                        HighScoreManager.Instance.Scores.fillPageFromFullList(0, mPageIndex, mEntryPage);
                    }
                    else if ((gamer != null) && !gamer.IsGuest && gamer.IsSignedInToLive)
                    {
                        try
                        {
                            HighScoreManager.Instance.Scores.fillPageFromFilteredList(0, mPageIndex, mEntryPage, gamer);
                        }
                        catch { /* silence exceptions */ }
                    }
                }
            }

            int i = 0;
            // Slot i of mEntryPage maps to row i. A null slot hides all three texts in that row,
            // which is how a short last page shows fewer rows.
            foreach (TopScoreEntry entry in mEntryPage)
            {
                if (entry != null)
                {
                    mEntryRanksTexts[i].Visible = true;

                    // The rank shown is the rank stored on the entry when its page was filled, not
                    // its position on this page.
                    mEntryRanksTexts[i].DisplayText = entry.RankAtLastPageFill.ToString();
                    mEntryRanksTexts[i].SetPixelPerfectScale(SpriteManager.Camera);

                    mEntryNamesTexts[i].Visible = true;

                    mEntryNamesTexts[i].DisplayText = entry.Gamertag;
                    mEntryNamesTexts[i].SetPixelPerfectScale(SpriteManager.Camera);


                    mEntryScoresTexts[i].Visible = true;

                    mEntryScoresTexts[i].DisplayText = entry.Score.ToString();
                    mEntryScoresTexts[i].SetPixelPerfectScale(SpriteManager.Camera);
                }
                else
                {
                    mEntryRanksTexts[i].Visible = mEntryNamesTexts[i].Visible = mEntryScoresTexts[i].Visible = false;
                }

                i++;
            }

            // The up arrow depends only on the index, because page 0 is the only lower bound.
            mUpArrow.Visible = mPageIndex > 0;

            if (!mFilterMode)
            {
                if (mTableMode)
                {
                    // Uses the same last-page formula as HandleInput, so the arrow is visible
                    // exactly when pressing down would turn the page.
                    mDownArrow.Visible = mPageIndex < ((HighScoreManager.Instance.Scores.getFullListSize(0) - 1) / mPageItemCount);
                }
                else
                {
                    mDownArrow.Visible = mPageIndex < ((HighScoreManager.Instance.LocalScores.getFullCount() - 1) / mPageItemCount);
                }
            }
            else
            {
                // In filter mode the down arrow is only recomputed for the online table with a
                // gamer present, and a failed size lookup leaves it unchanged.
                if (gamer != null)
                {
                    try
                    {
                        if (mTableMode)
                        {
                            mDownArrow.Visible = mPageIndex < ((HighScoreManager.Instance.Scores.getFilteredListSize(0, gamer) - 1) / mPageItemCount);
                        }
                    }
                    catch { /* silence exceptions */ }
                }
            }
        }

        /// <summary>
        /// The origin position. This class never moves the window here; only HiddenPos is used by
        /// HandleInput.
        /// </summary>
        public Vector3 ShownPos
        {
            get { return mShownPos; }
        }

        /// <summary>
        /// Used by HandleInput as the slide target when closing the window.
        /// </summary>
        public Vector3 HiddenPos
        {
            get { return mHiddenPos; }
        }
    }
}
