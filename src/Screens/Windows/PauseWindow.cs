/*
 * Builds the pause panel: a frame sprite drawn at 1.5 times its texture size, with five
 * left-aligned stat lines for best score, jumps, stars, deaths and stages attached to it. The
 * constructor builds the drawables hidden and records player 0's guest status and gamertag.
 * AddToManagers must run before UpdateStats, because it creates the builders. It writes "n/a"
 * placeholders, places everything on the last layer at fixed offsets, and calls UpdateStats when a
 * non-guest gamer is signed in. UpdateStats reads totals from GameStatsManager and the best score
 * from the Live or the local score table. RemoveFromManagers undoes the registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CatGame.Config;
using CatGame.Objects.Font;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using CatGame.Objects.Base;
using CatGame.Objects.Game;
using CatGame.Scores;
using Microsoft.Xna.Framework.Graphics;

namespace CatGame.Screens.Windows
{
    public class PauseWindow : PositionedObject
    {
        readonly Sprite mFrame;

        readonly Text mBestScoreText;
        readonly Text mTotalJumpsText;
        readonly Text mTotalStarsText;
        readonly Text mTotalDeathsText;
        readonly Text mTotalStagesText;

        bool mVisible;
        /// <summary>
        /// Set only in the constructor. It stays false when player 0 or their signed-in gamer is
        /// missing.
        /// </summary>
        readonly bool mGuest;

        /// <summary>
        /// Zero until a lookup runs; afterwards it keeps the last looked-up value.
        /// </summary>
        int mBestScore;

        /// <summary>
        /// The builders are null until AddToManagers, so calling UpdateStats before it throws a
        /// NullReferenceException.
        /// </summary>
        StringBuilder mScoreBuilder;
        StringBuilder mJumpsBuilder;
        StringBuilder mStarsBuilder;
        StringBuilder mDeathsBuilder;
        StringBuilder mStageBuilder;

        /// <summary>
        /// Stays empty when there is no gamer, and an empty tag skips the best-score lookup.
        /// </summary>
        readonly string mGamerTag = string.Empty;

        public PauseWindow()
        {
            mFrame = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\catPauseBox2", FlatRedBallServices.GlobalContentManager) };
            // Example: a 200-pixel-wide texture at 1 pixel per unit gives 0.5 * 200 * 1.5 = 150,
            // so the frame is drawn 300 units wide.
            mFrame.ScaleX = 0.5f * (float)mFrame.Texture.Width / SpriteManager.Camera.PixelsPerUnitAt(mFrame.Z) * 1.5f;
            mFrame.ScaleY = 0.5f * (float)mFrame.Texture.Height / SpriteManager.Camera.PixelsPerUnitAt(mFrame.Z) * 1.5f;
            
            mBestScoreText = new Text(FontManager.Instance.getFont(FontType.Bglt));
            mBestScoreText.HorizontalAlignment = HorizontalAlignment.Left;
            mBestScoreText.AdjustPositionForPixelPerfectDrawing = true;
            mTotalJumpsText = new Text(FontManager.Instance.getFont(FontType.Bglt));
            mTotalJumpsText.HorizontalAlignment = HorizontalAlignment.Left;
            mTotalJumpsText.AdjustPositionForPixelPerfectDrawing = true;
            mTotalStarsText = new Text(FontManager.Instance.getFont(FontType.Bglt));
            mTotalStarsText.HorizontalAlignment = HorizontalAlignment.Left;
            mTotalStarsText.AdjustPositionForPixelPerfectDrawing = true;
            mTotalDeathsText = new Text(FontManager.Instance.getFont(FontType.Bglt));
            mTotalDeathsText.HorizontalAlignment = HorizontalAlignment.Left;
            mTotalDeathsText.AdjustPositionForPixelPerfectDrawing = true;
            mTotalStagesText = new Text(FontManager.Instance.getFont(FontType.Bglt));
            mTotalStagesText.HorizontalAlignment = HorizontalAlignment.Left;
            mTotalStagesText.AdjustPositionForPixelPerfectDrawing = true;
            // Hides the frame and all five texts through the property.
            Visible = false;

            if(PlayerManager.Instance.Players[0] != null)
            {
                // The player's Index is cast to PlayerIndex to select the signed-in gamer slot.
                SignedInGamer sg = Gamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[0].Index];
                if (sg != null)
                {
                    mGuest = sg.IsGuest;
                    mGamerTag = sg.Gamertag;
                }
            }
        }

        /// <summary>
        /// Resizes only the frame; the texts keep their current scale.
        /// </summary>
        public void UpdateScales(Camera cam)
        {
            mFrame.ScaleX = 0.5f * (float)mFrame.Texture.Width / cam.PixelsPerUnitAt(mFrame.Z) * 1.5f;
            mFrame.ScaleY = 0.5f * (float)mFrame.Texture.Height / cam.PixelsPerUnitAt(mFrame.Z) * 1.5f;
        }

        /// <summary>
        /// liveProfile picks the Live score table over the local one.
        /// </summary>
        public void UpdateStats(bool liveProfile)
        {
            // In trial mode, for a guest, or with no gamertag, the best-score line keeps whatever
            // text it already has.
            if (!Guide.IsTrialMode && !mGuest && !string.IsNullOrEmpty(mGamerTag))
            {
                if (liveProfile) mBestScore = HighScoreManager.Instance.Scores.getScoreForGamertag(0, mGamerTag);
                else mBestScore = HighScoreManager.Instance.LocalScores.getScoreForGamertag(mGamerTag);
                // A best score of 0 or less leaves the placeholder or earlier text in place.
                if (mBestScore > 0)
                {
                    // Each builder is emptied and refilled in place, and its Text is given the
                    // new text.
                    mScoreBuilder.Length = 0;
                    mScoreBuilder.Append("Personal Best Score: ").Concat(mBestScore);
                    mBestScoreText.DisplayText = mScoreBuilder.ToString();
                }
            }

            // The four totals are refreshed on every call, whatever the gamer checks found.
            mJumpsBuilder.Length = 0;
            mJumpsBuilder.Append("Total Jumps: ").Concat(GameStatsManager.Instance.TotalJumps);
            mTotalJumpsText.DisplayText = mJumpsBuilder.ToString();

            mStarsBuilder.Length = 0;
            mStarsBuilder.Append("Total Stars Collected: ").Concat(GameStatsManager.Instance.TotalStars);
            mTotalStarsText.DisplayText = mStarsBuilder.ToString();

            mDeathsBuilder.Length = 0;
            mDeathsBuilder.Append("Total Deaths: ").Concat(GameStatsManager.Instance.TotalRealDeaths);
            mTotalDeathsText.DisplayText = mDeathsBuilder.ToString();

            mStageBuilder.Length = 0;
            mStageBuilder.Append("Total Stages Completed: ").Concat(GameStatsManager.Instance.TotalStagesCompleted);
            mTotalStagesText.DisplayText = mStageBuilder.ToString();

            // Rescales after the texts change, so each line stays pixel-perfect at the current
            // camera.
            mBestScoreText.SetPixelPerfectScale(SpriteManager.Camera);
            mTotalJumpsText.SetPixelPerfectScale(SpriteManager.Camera);
            mTotalStarsText.SetPixelPerfectScale(SpriteManager.Camera);
            mTotalDeathsText.SetPixelPerfectScale(SpriteManager.Camera);
            mTotalStagesText.SetPixelPerfectScale(SpriteManager.Camera);
        }

        /// <summary>
        /// layers must not be empty, because every drawable goes on its last entry.
        /// </summary>
        public void AddToManagers(List<Layer> layers)
        {
            // Each builder's capacity and maximum are both 64, so a line longer than 64 characters
            // throws instead of growing.
            mScoreBuilder = new StringBuilder(64, 64);
            // Each Text shows its builder's text, set again in UpdateStats whenever the builder is
            // refilled. Capacity and maximum of 64 keep the builder from growing; longer text
            // throws.
            mScoreBuilder.Append("Personal Best Score: n/a");
            mBestScoreText.DisplayText = mScoreBuilder.ToString();

            mJumpsBuilder = new StringBuilder(64, 64);
            mJumpsBuilder.Append("Total Jumps: n/a");
            mTotalJumpsText.DisplayText = mJumpsBuilder.ToString();

            mStarsBuilder = new StringBuilder(64, 64);
            mStarsBuilder.Append("Total Stars Collected: n/a");
            mTotalStarsText.DisplayText = mStarsBuilder.ToString();

            mDeathsBuilder = new StringBuilder(64, 64);
            mDeathsBuilder.Append("Total Deaths: n/a");
            mTotalDeathsText.DisplayText = mDeathsBuilder.ToString();

            mStageBuilder = new StringBuilder(64, 64);
            mStageBuilder.Append("Total Stages Completed: n/a");
            mTotalStagesText.DisplayText = mStageBuilder.ToString();

            SpriteManager.AddPositionedObject(this);

            SpriteManager.AddSprite(mFrame);
            SpriteManager.AddToLayer(mFrame, layers[layers.Count - 1]);
            // Attached with relative values kept rather than changed, so the frame sits at the
            // window's center.
            mFrame.AttachTo(this, false);

            TextManager.AddText(mBestScoreText, layers[layers.Count - 1]);
            mBestScoreText.AttachTo(this, false);
            // Offsets are in world units from the window center. The rows sit at 85, 40, 10, -20
            // and -50, which leaves the best-score line a wider gap above the totals.
            mBestScoreText.RelativeY = 85;
            mBestScoreText.RelativeX = -225;
            mBestScoreText.SetPixelPerfectScale(SpriteManager.Camera);

            TextManager.AddText(mTotalJumpsText, layers[layers.Count - 1]);
            mTotalJumpsText.AttachTo(this, false);
            mTotalJumpsText.RelativeY = 40;
            mTotalJumpsText.RelativeX = -225;
            mTotalJumpsText.SetPixelPerfectScale(SpriteManager.Camera);

            TextManager.AddText(mTotalStarsText, layers[layers.Count - 1]);
            mTotalStarsText.AttachTo(this, false);
            mTotalStarsText.RelativeY = 10;
            mTotalStarsText.RelativeX = -225;
            mTotalStarsText.SetPixelPerfectScale(SpriteManager.Camera);

            TextManager.AddText(mTotalDeathsText, layers[layers.Count - 1]);
            mTotalDeathsText.AttachTo(this, false);
            mTotalDeathsText.RelativeY = -20;
            mTotalDeathsText.RelativeX = -225;
            mTotalDeathsText.SetPixelPerfectScale(SpriteManager.Camera);

            TextManager.AddText(mTotalStagesText, layers[layers.Count - 1]);
            mTotalStagesText.AttachTo(this, false);
            mTotalStagesText.RelativeY = -50;
            mTotalStagesText.RelativeX = -225;
            mTotalStagesText.SetPixelPerfectScale(SpriteManager.Camera);

            // The gamer is null when there is no player 0 or nobody is signed in at that index.
            SignedInGamer sg = PlayerManager.Instance.Players[0] == null ? null : Gamer.SignedInGamers[(PlayerIndex)PlayerManager.Instance.Players[0].Index];
            if (sg != null && !sg.IsGuest)
            {
                // For guests and when no gamer is found, UpdateStats is not called, so every line,
                // totals included, keeps "n/a".
                UpdateStats(sg.IsSignedInToLive);
            }
        }

        /// <summary>
        /// Removes the texts, the frame and the object itself. A later AddToManagers call builds
        /// new builders and adds everything again.
        /// </summary>
        public void RemoveFromManagers()
        {
            TextManager.RemoveText(mBestScoreText);
            TextManager.RemoveText(mTotalJumpsText);
            TextManager.RemoveText(mTotalStarsText);
            TextManager.RemoveText(mTotalDeathsText);
            TextManager.RemoveText(mTotalStagesText);
            SpriteManager.RemoveSprite(mFrame);
            SpriteManager.RemovePositionedObject(this);
        }

        /// <summary>
        /// Shows or hides the frame and all five texts together.
        /// </summary>
        public bool Visible
        {
            get { return mVisible; }
            set { 
                mVisible = value;
                mFrame.Visible = mVisible;
                mBestScoreText.Visible = mVisible;
                mTotalJumpsText.Visible = mVisible;
                mTotalStarsText.Visible = mVisible;
                mTotalDeathsText.Visible = mVisible;
                mTotalStagesText.Visible = mVisible;
            }
        }

        /// <summary>
        /// The last best score looked up, or 0 when none has been found.
        /// </summary>
        public int BestScore
        {
            get { return mBestScore; }
        }

        public bool Guest
        {
            get { return mGuest; }
        }
    }
}
