/*
 * Starts a game through the test driver and checks pausing and the in-game systems tied to it: the
 * pause window and its totals, pausing on a lost pad or an open guide, practice mode, vibration,
 * particle and sprite effects, and sound volumes. Snapshot records the cat's X, the camera's X and
 * the notice alpha, so the same tuple can show that a pause freezes everything and a resume moves
 * it on. SpikeAhead puts a spike rectangle 120 units in front of the cat for the length of a using
 * block to force a death. Tests that change settings, pad state or players put them back in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CatGame.Config;
using CatGame.Objects.Game;
using CatGame.Objects.Game.FX;
using CatGame.Objects.Game.Stages;
using CatGame.ParticleEngine;
using CatGame.Screens;
using CatGame.Screens.Base;
using CatGame.Screens.Levels;
using CatGame.Screens.Windows;
using CatGame.Sounds;
using FlatRedBall;
using FlatRedBall.Audio;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Input;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using ProjectMercury;
using Xunit;
using static CatGame.Tests.GameDriver;
using Button = FlatRedBall.Input.Xbox360GamePad.Button;

namespace CatGame.Tests
{
    public class PauseTests
    {
        private static Cat TheCat()
        {
            return Run(() => PlayerManager.Instance.Players[0].Cat);
        }

        private static bool Paused(GameScreen game)
        {
            return Run(() => Field<bool>(game, "mPaused"));
        }

        private static (float, float, float) Snapshot(GameScreen game, Cat cat)
        {
            return Run(() => (cat.X, SpriteManager.Camera.X, game.MainNoticeText.Alpha));
        }

        private static IDisposable SpikeAhead(Cat cat)
        {
            float x = Run(() => cat.X) + 120f;
            // The rectangle is at a fixed height and placed at the cat's current X plus 120, so
            // the running cat hits it within a few seconds.
            return Place(stage => stage.SpikeCollisionMap, new AxisAlignedRectangle { X = x, Y = -440, ScaleX = 10, ScaleY = 60 });
        }

        private static string TextOf(object window, string field)
        {
            return Run(() => Field<Text>(window, field).DisplayText);
        }

        [Fact]
        public void StartFreezesTheGameShowsTheTotalsAndAResumesWhereItWas()
        {
            GameScreen game = StartGame();
            UntilRunning(game);
            Cat cat = TheCat();
            // Letting the run go on for 150 frames and then jumping makes sure the camera is
            // already scrolling, so a frozen camera X is a real freeze.
            Frames(150);
            Press(Button.A);
            Assert.True(Run(() => SpriteManager.Camera.XVelocity) > 0f);
            // A fresh notice fades over time, which gives a third value that must stop changing
            // while paused.
            Run(() => game.ShowMainNotice("Stage complete!"));
            Frames(5);
            Sound music = Run(() => SoundManager.Instance.CurrentMusic);

            Press(Button.Start);
            Assert.True(Paused(game));
            var before = Snapshot(game, cat);
            Frames(60);
            // Sixty paused frames must leave the cat, the camera and the notice alpha all exactly
            // unchanged.
            Assert.Equal(before, Snapshot(game, cat));
            Assert.True(Run(() => music.IsPaused));

            PauseWindow window = Run(() => Field<PauseWindow>(game, "mPauseWindow"));
            Assert.True(Run(() => window.Visible));
            GameStatsManager stats = GameStatsManager.Instance;
            // The expected text is "n/a" for the best score, while the other four lines must match
            // the running totals in GameStatsManager.
            Assert.Equal("Personal Best Score: n/a", TextOf(window, "mBestScoreText"));
            Assert.Equal("Total Jumps: " + Run(() => stats.TotalJumps), TextOf(window, "mTotalJumpsText"));
            Assert.Equal("Total Stars Collected: " + Run(() => stats.TotalStars), TextOf(window, "mTotalStarsText"));
            Assert.Equal("Total Deaths: " + Run(() => stats.TotalRealDeaths), TextOf(window, "mTotalDeathsText"));
            Assert.Equal("Total Stages Completed: " + Run(() => stats.TotalStagesCompleted), TextOf(window, "mTotalStagesText"));

            Press(Button.A);
            Assert.False(Paused(game));
            Assert.False(Run(() => window.Visible));
            Assert.False(Run(() => music.IsPaused));
            Assert.True(Run(() => music.IsPlaying));
            Frames(10);
            var after = Snapshot(game, cat);
            // Ten frames after resuming, the cat has moved between 1 and 40 units from its paused
            // spot, the camera is further on and the notice has faded further, so the game resumed
            // from where it stopped.
            Assert.InRange(after.Item1 - before.Item1, 1f, 40f);
            Assert.True(after.Item2 > before.Item2);
            Assert.True(after.Item3 < before.Item3);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RightShoulderOrALostPadPausesAndOnlyStartOrAResumes(bool losePad)
        {
            GameScreen game = StartGame();
            UntilRunning(game);
            Cat cat = TheCat();
            Xbox360GamePad pad = InputManager.Xbox360GamePads[0];
            try
            {
                if (losePad)
                {
                    // Forcing the pad to report disconnected must pause on the next frame, just as
                    // RightShoulder does.
                    Run(() => pad.ForcedConnection = false);
                    Frames(1);
                }
                else
                {
                    Press(Button.RightShoulder);
                }
                Assert.True(Paused(game));
                Assert.True(Run(() => Field<PauseWindow>(game, "mPauseWindow").Visible));
                var before = Snapshot(game, cat);
                // With the pad kept, a second RightShoulder does not resume but A does, so the cat
                // moves on. With the pad lost, neither press resumes and the cat's X stays the
                // same.
                Press(Button.RightShoulder);
                Press(Button.A);
                Frames(10);
                Assert.Equal(losePad, Paused(game));
                Assert.Equal(losePad, before.Item1 == Run(() => cat.X));
            }
            finally
            {
                // null gives the pad back its real connection state.
                Run(() => pad.ForcedConnection = null);
                Frames(1);
            }
        }

        [Fact]
        public void AnOpenGuidePausesTheGameUntilItCloses()
        {
            GameScreen game = StartGame();
            UntilRunning(game);
            Cat cat = TheCat();
            // One frame after the guide opens the game is paused. On the next frame it is running
            // again but the cat has not moved yet, and it moves only on the frame after that.
            Run(() => Microsoft.Xna.Framework.GamerServices.Guide.ShowMarketplace(PlayerIndex.One));
            Frames(1);
            Assert.True(Paused(game));
            float x = Run(() => cat.X);
            Frames(1);
            Assert.False(Paused(game));
            Assert.Equal(x, Run(() => cat.X));
            Frames(1);
            Assert.True(Run(() => cat.X) > x);

            // When the player has already paused with Start, the guide opening and closing must
            // leave the game paused with the pause window still shown.
            Press(Button.Start);
            Run(() => Microsoft.Xna.Framework.GamerServices.Guide.ShowMarketplace(PlayerIndex.One));
            Frames(3);
            Assert.True(Paused(game));
            Assert.True(Run(() => Field<PauseWindow>(game, "mPauseWindow").Visible));
            Menu();
        }

        [Fact]
        public void APauseWindowOpensWithNoPlayerInTheFirstSlot()
        {
            GameScreen game = StartGame();
            Player player = Run(() => PlayerManager.Instance.Players[0]);
            try
            {
                Run(() =>
                {
                    // With no player in the first slot, building the window and adding it to and
                    // removing it from the managers must not throw.
                    PlayerManager.Instance.Players[0] = null;
                    var window = new PauseWindow();
                    window.AddToManagers(game.Layers);
                    window.RemoveFromManagers();
                });
            }
            finally
            {
                Run(() => PlayerManager.Instance.Players[0] = player);
            }
        }

        [Fact]
        public void BackWhilePausedExitsToTheMenu()
        {
            GameScreen game = StartGame();
            UntilRunning(game);
            // Back does not pause a running game; only after Start does it leave for the menu.
            Press(Button.Back);
            Assert.False(Paused(game));
            Press(Button.Start);
            Press(Button.Back);
            Assert.True(Until(() => ScreenManager.CurrentScreen is MainMenuScreen, 10f));
            Menu();
        }

        [Fact]
        public void PracticeModeCountsAttemptsRespawnsAtTheCheckpointAndYLoopsTheTrialStages()
        {
            GameScreen game = StartGame();
            UntilRunning(game);
            Cat cat = TheCat();
            int lives = Run(() => game.LifesBar.CurrentLifes);
            Text score = Run(() => Field<Text>(game, "mScoreText"));

            Press(Button.LeftShoulder);
            Assert.True(Run(() => cat.PracticeMode));
            // The attempt counter is zero-padded to five digits and starts at 1 when practice mode
            // begins.
            Assert.Equal("Practice Mode ( Attempt: 00001 )", Run(() => score.DisplayText));
            UntilRunning(game);
            Frames(20);
            // LeftTrigger places a visible checkpoint at the cat's current X, which is then
            // expected to be past -740.
            Press(Button.LeftTrigger);
            Assert.True(Run(() => game.CheckPoint.Visible));
            float checkpointX = Run(() => game.CheckPoint.X);
            Assert.True(checkpointX > -740f);

            using (SpikeAhead(cat))
                Assert.True(Until(() => cat.State == CatState.Dieing, 3f));
            Assert.True(Until(() => cat.State == CatState.Alive, 3f));
            // After dying, the cat respawns at the checkpoint X to one decimal place. The attempt
            // counter goes up to 2 and no life is lost.
            Assert.Equal(checkpointX, Run(() => cat.X), 1);
            Assert.Equal("Practice Mode ( Attempt: 00002 )", Run(() => score.DisplayText));
            Assert.Equal(lives, Run(() => game.LifesBar.CurrentLifes));

            // Each Y press moves to the next trial stage: 2, 3, 4, 5, 6, and the press after stage
            // 6 wraps back to 1.
            for (int stage = 2; stage <= 6; stage++)
            {
                Press(Button.Y);
                Assert.Equal(stage, Run(() => game.Stage));
            }
            Press(Button.Y);
            Assert.Equal(1, Run(() => game.Stage));

            UntilRunning(game);
            Press(Button.LeftShoulder);
            Assert.False(Run(() => cat.PracticeMode));
            // Leaving practice mode shows the normal six-digit score again and brings back the
            // lives bar.
            Assert.Equal("Score: 000000", Run(() => score.DisplayText));
            Assert.True(Run(() => game.LifesBar.Visible));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ADeathRumblesPlayerOnesPadWhileVibrationIsOnAndPauseStopsIt(bool vibration)
        {
            bool saved = Run(() => ConfigManager.Instance.Vibration);
            Xbox360GamePad pad = InputManager.Xbox360GamePads[0];
            try
            {
                Run(() => ConfigManager.Instance.Vibration = vibration);
                GameScreen game = StartGame();
                UntilRunning(game);
                Cat cat = TheCat();
                using (SpikeAhead(cat))
                    Assert.True(Until(() => cat.State == CatState.Dieing, 3f));
                Frames(2);
                // A death sets the left motor to 0.3 and the right motor to 0.4 when vibration is
                // on; with it off both stay at 0.
                Assert.Equal(vibration ? 0.3f : 0f, Run(() => pad.LeftMotorStrength));
                Assert.Equal(vibration ? 0.4f : 0f, Run(() => pad.RightMotorStrength));

                Press(Button.Start);
                Assert.True(Paused(game));
                // Pausing stops both motors even while the death rumble is running.
                Assert.Equal(0f, Run(() => pad.LeftMotorStrength));
                Assert.Equal(0f, Run(() => pad.RightMotorStrength));
            }
            finally
            {
                Run(() => ConfigManager.Instance.Vibration = saved);
            }
        }

        [Fact]
        public void AStarTriggersPickupWithAPooledFlyTextAndADeathTriggersStars()
        {
            GameScreen game = StartGame();
            UntilRunning(game);
            Cat cat = TheCat();
            ParticleEffect pickup = Run(() => ParticleManager.Instance.GetEffect("pickup"));
            ParticleEffect stars = Run(() => ParticleManager.Instance.GetEffect("stars1"));
            List<FlyText> active = Run(() => Field<List<FlyText>>(FXManager.Instance, "mActiveFlyTexts"));
            Stage stage = Run(() => StageManager.Instance.CurrentStage);
            Star star = Run(() =>
            {
                // The star is placed 100 units ahead at the cat's height, so the running cat
                // collects it. It is added to the stage's star list so collision checks see it.
                var s = new Star(new Sprite { Name = "star", X = cat.X + 100f, Y = cat.Y, ScaleX = 10, ScaleY = 10 });
                s.AddToManagers(game.Layers);
                stage.Stars.Add(s);
                return s;
            });
            try
            {
                Assert.Equal(0, Run(() => pickup.ActiveParticlesCount));
                Assert.True(Until(() => !star.Visible, 2f));
                Assert.True(Run(() => pickup.ActiveParticlesCount) > 0);
                // Picking up the star uses exactly one fly text, reading "50". Within about 4 s it
                // leaves the active list and is marked unused, ready for reuse.
                FlyText text = Run(() => active.Single());
                Assert.True(Run(() => text.Used));
                Assert.Equal("50", Run(() => text.mText.DisplayText));
                Assert.True(Until(() => active.Count == 0, 4f));
                Assert.False(Run(() => text.Used));
            }
            finally
            {
                Run(() =>
                {
                    stage.Stars.Remove(star);
                    star.RemoveFromManagers();
                });
            }

            // The "stars1" effect has no particles until the cat dies, and has particles after
            // that.
            Assert.Equal(0, Run(() => stars.ActiveParticlesCount));
            using (SpikeAhead(cat))
                Assert.True(Until(() => cat.State == CatState.Dieing, 3f));
            Assert.True(Run(() => stars.ActiveParticlesCount) > 0);
        }

        [Fact]
        public void ASmallParticleExplosionShakesTheCameraAndPutsItBack()
        {
            GameScreen game = StartGame();
            UntilRunning(game);
            Vector3 start = Run(() =>
            {
                FXManager.Instance.AddExplosion(ExplosionType.SmallParticle, SpriteManager.Camera.Position);
                return SpriteManager.Camera.Position;
            });
            Assert.True(Run(() => ParticleManager.Instance.GetEffect("explosion1").ActiveParticlesCount) > 0);
            Frames(5);
            Vector3 shaken = Run(() => SpriteManager.Camera.Position);
            Assert.NotEqual(start, shaken);
            // Five frames after a small particle explosion the camera is off its start by no more
            // than 0.1 on each axis. After 20 more frames it is back at exactly the start.
            Assert.InRange(shaken.X - start.X, -0.1f, 0.1f);
            Assert.InRange(shaken.Y - start.Y, -0.1f, 0.1f);
            Frames(20);
            Assert.Equal(start, Run(() => SpriteManager.Camera.Position));
        }

        [Fact]
        public void ASmallSpriteExplosionPlaysTheWholeSheetOnceAndGoesBackToThePool()
        {
            GameScreen game = StartGame();
            UntilRunning(game);
            List<Explosion> active = Run(() => Field<List<Explosion>>(FXManager.Instance, "mActiveExplosions"));
            Run(() => FXManager.Instance.AddExplosion(ExplosionType.SmallSprite, SpriteManager.Camera.Position));
            Explosion explosion = Run(() => active.Single());
            Assert.True(Run(() => explosion.Used));
            AnimationChain chain = Run(() => Field<Sprite>(explosion, "mSprite").AnimationChains.Single());
            // The single animation chain starts at the top of the texture (frame 0 top 0) and
            // frame 24 ends at the bottom (bottom 1), so one play shows the whole sheet.
            Assert.Equal(0f, Run(() => chain[0].TopCoordinate));
            Assert.Equal(1f, Run(() => chain[24].BottomCoordinate), 4);
            // Within 2 s the explosion leaves the active list and is marked unused, so it is back
            // in the pool.
            Assert.True(Until(() => active.Count == 0, 2f));
            Assert.False(Run(() => explosion.Used));
        }

        [Fact]
        public void MusicAndEffectsPlayByNameAtTheVolumeStepsOfTheOptions()
        {
            int music = Run(() => ConfigManager.Instance.MusicVolume);
            int effects = Run(() => ConfigManager.Instance.SoundFxVolume);
            try
            {
                Run(() =>
                {
                    ConfigManager.Instance.MusicVolume = 3;
                    ConfigManager.Instance.SoundFxVolume = 9;
                });
                GameScreen game = StartGame();
                UntilRunning(game);
                // With the effects step set to 9 the effect volume is 4, and with the music step
                // set to 3 the stage music is at -30, matching the options test.
                Assert.Equal(4f, Run(() => AudioManager.GetSound("beep1").Variables["Volume"]));
                Sound bg = Run(() => AudioManager.GetSound(StageManager.Instance.CurrentStage.BgMusic));
                Assert.Same(bg, Run(() => SoundManager.Instance.CurrentMusic));
                Assert.True(Run(() => bg.IsPlaying));
                Assert.Equal(-30f, Run(() => bg.Variables["Volume"]));

                // The pause sound is stopped first, so IsPlaying afterwards can only come from
                // this Start press.
                Run(() => AudioManager.GetSound("pause").StopImmediately());
                Press(Button.Start);
                Sound pause = Run(() => AudioManager.GetSound("pause"));
                Assert.True(Run(() => pause.IsPlaying));
                Assert.Equal(4f, Run(() => pause.Variables["Volume"]));
                Assert.True(Run(() => bg.IsPaused));
                // Resumes the game before the finally block resets the volumes.
                Press(Button.A);
            }
            finally
            {
                Run(() =>
                {
                    ConfigManager.Instance.MusicVolume = music;
                    ConfigManager.Instance.SoundFxVolume = effects;
                    SoundManager.Instance.UpdateVolumes();
                });
            }
        }
    }
}
