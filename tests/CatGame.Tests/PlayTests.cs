/*
 * Drives a running game screen frame by frame through the shared GameDriver helpers and checks the
 * cat, score, lives, stars, stage changes and awards. Each test starts a game with StartGame and
 * returns to the menu with Menu in a finally block, so a failed assertion does not leave the next
 * test inside a level. Hazards, exits and ceilings are added with Place and stars with AddStars.
 * Both return an IDisposable that removes what was added, and each test disposes these before
 * calling Menu. Private screen state such as mLevelState and mScore is read by name through Field.
 */
using System;
using System.Collections.Generic;
using CatGame.Awardments;
using CatGame.Config;
using CatGame.Objects.Game;
using CatGame.Objects.Game.Stages;
using CatGame.Screens;
using CatGame.Screens.Base;
using CatGame.Screens.Levels;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Math.Geometry;
using Xunit;
using static CatGame.Tests.GameDriver;

namespace CatGame.Tests
{
    public class PlayTests
    {
        [Fact]
        public void TheCountdownStartsTheCatAtBaseSpeedAndTheScore()
        {
            GameScreen game = StartGame();
            try
            {
                Cat cat = TheCat();
                var notices = new List<string>();
                // Steps at most 300 frames while the level is still in its intro. Each non-empty
                // notice is recorded once, because a frame showing the same text as the last
                // recorded one adds nothing, so the list ends up holding the countdown sequence.
                for (int frame = 0; frame < 300 && State(game) == LevelState.Intro; frame++)
                {
                    string notice = Run(() => game.MainNoticeText.DisplayText);
                    if (notice.Length > 0 && (notices.Count == 0 || notices[notices.Count - 1] != notice))
                        notices.Add(notice);
                    // The cat must not move sideways at any point during the intro.
                    Assert.Equal(0f, Run(() => cat.XVelocity));
                    Frames(1);
                }
                // The notice on the first frame after the intro is added unconditionally, and that
                // is where "Go!" is expected.
                notices.Add(Run(() => game.MainNoticeText.DisplayText));
                Assert.Equal(new[] { "Starting in 2", "Starting in 1", "Go!" }, notices);
                Assert.Equal(LevelState.Running, State(game));
                Assert.Equal(200f, Run(() => cat.XVelocity));

                // After 30 running frames the score must have grown, and the text must show it as
                // six zero-padded digits; for example 1234 is shown as "Score: 001234".
                Frames(30);
                int score = Score(game);
                Assert.True(score > 0);
                Assert.Equal(string.Format("Score: {0:000000}", score), ScoreText(game));
                // A second interval checks that the score keeps rising and that the text follows
                // it.
                Frames(30);
                Assert.True(Score(game) > score);
                Assert.Equal(string.Format("Score: {0:000000}", Score(game)), ScoreText(game));
            }
            finally
            {
                Menu();
            }
        }

        [Fact]
        public void AJumpsOnlyOnTheGroundAndNotTwiceWithinAThirdOfASecond()
        {
            GameScreen game = StartGame();
            IDisposable ceiling = null;
            try
            {
                UntilRunning(game);
                Cat cat = TheCat();
                // Counting starts only once the cat stands on the ground, since a press counts as
                // a jump only from the ground.
                Assert.True(Until(() => cat.OnGround, 1f));
                int jumps = Jumps();

                Press(Xbox360GamePad.Button.A);
                Assert.Equal(jumps + 1, Jumps());
                Assert.True(Run(() => cat.YVelocity) > 0);
                // Twenty frames after the jump the cat is still airborne, so the press below must
                // leave the count unchanged.
                Frames(20);
                Assert.False(Run(() => cat.OnGround));
                Press(Xbox360GamePad.Button.A);
                Assert.Equal(jumps + 1, Jumps());

                Assert.True(Until(() => cat.OnGround, 2f));
                Press(Xbox360GamePad.Button.A);
                Assert.Equal(jumps + 2, Jumps());
                Assert.True(Until(() => cat.OnGround, 2f));

                // The rectangle's ScaleY is its half-height, so with Y at ceilingBottom + 5 its
                // lower edge is exactly ceilingBottom. That edge lies 4 units above the top of the
                // cat's collision circle when the cat stands on the ground (ground top plus the
                // diameter), so a jump is cut short almost at once.
                float ceilingBottom = Ground().Top + 2 * Run(() => cat.CollisionShape.Radius) + 4f;
                ceiling = Place(stage => stage.CollisionMap, new AxisAlignedRectangle { X = 0, Y = ceilingBottom + 5f, ScaleX = 100000, ScaleY = 5 });
                Frames(20);
                // With A held down, the first frame jumps (count + 3) and the low ceiling puts the
                // cat back on the ground within 14 more frames. No second jump has happened by
                // then, but one has by frame 25. This brackets the minimum gap between jumps that
                // the test name gives.
                Hold(Xbox360GamePad.Button.A, true);
                Frames(1);
                Assert.Equal(jumps + 3, Jumps());
                Frames(14);
                Assert.True(Run(() => cat.OnGround));
                Assert.Equal(jumps + 3, Jumps());
                Frames(10);
                Assert.Equal(jumps + 4, Jumps());
            }
            finally
            {
                // The button is released in finally so that a held A does not carry into later
                // tests.
                Hold(Xbox360GamePad.Button.A, false);
                ceiling?.Dispose();
                Menu();
            }
        }

        [Fact]
        public void StarsScoreFiftyDarkStarsSeventyFiveAndRainbowStarsDoubleThemForTenSeconds()
        {
            GameScreen game = StartGame();
            Star[] stars;
            // Stars are placed on the running line in the order the cat meets them. The test
            // expects the s-named stars to give 50, the d-named ones 75, and the r-named one to
            // start rainbow mode. The last star sits 2000 units further on.
            using (AddStars(game, out stars, ("s1", -650), ("d1", -550), ("r1", -450), ("s2", -350), ("d2", -250), ("s3", 1750)))
            {
                try
                {
                    UntilRunning(game);
                    Cat cat = TheCat();
                    // Taken before any star is reached, so the final check counts only stars from
                    // this run; six are placed but the total must rise by five.
                    int collected = Run(() => GameStatsManager.Instance.TotalStars);

                    Assert.Equal(50, Bonus(game, stars[0]));
                    Assert.Equal(75, Bonus(game, stars[1]));
                    // The rainbow star is not measured with Bonus; the test only waits for rainbow
                    // mode to start after it is reached.
                    Assert.True(Until(() => cat.RainbowMode, 2f));
                    double start = Run(() => TimeManager.CurrentTime);
                    Assert.Equal("Happy Rainbow Bonus (2x Points)", Run(() => game.MainNoticeText.DisplayText));
                    // In rainbow mode each bonus doubles: 50 becomes 100 and 75 becomes 150.
                    Assert.Equal(100, Bonus(game, stars[3]));
                    Assert.Equal(150, Bonus(game, stars[4]));

                    // Just under ten seconds after rainbow mode started it must still be on, and
                    // it must end within the next 0.2 seconds.
                    Assert.True(Until(() => TimeManager.CurrentTime - start >= 9.9, 11f));
                    Assert.True(Run(() => cat.RainbowMode));
                    Assert.True(Until(() => !cat.RainbowMode, 0.2f));
                    // The far star is reached only after rainbow mode has ended, so it pays the
                    // normal 50 again.
                    Assert.Equal(50, Bonus(game, stars[5]));
                    Assert.Equal(collected + 5, Run(() => GameStatsManager.Instance.TotalStars));
                }
                finally
                {
                    Menu();
                }
            }
        }

        [Fact]
        public void ACollectedStarStaysGoneAfterADeathAndIsBackWhenTheStageIsEnteredAgain()
        {
            GameScreen game = StartGame();
            Star[] stars;
            IDisposable spikes = null;
            IDisposable exit = null;
            using (AddStars(game, out stars, ("s1", -650)))
            {
                try
                {
                    UntilRunning(game);
                    Cat cat = TheCat();
                    // The star at -650 lies just ahead of the start, so it is collected (hidden)
                    // within two seconds.
                    Assert.True(Until(() => !stars[0].Visible, 2f));
                    // Spikes at -500 lie past the star, so the cat dies after collecting it.
                    spikes = Place(stage => stage.SpikeCollisionMap, new AxisAlignedRectangle { X = -500, Y = -465, ScaleX = 5, ScaleY = 5 });
                    Assert.True(Until(() => cat.State == CatState.Dieing, 2f));
                    spikes.Dispose();
                    spikes = null;
                    Assert.True(Until(() => cat.State == CatState.Alive, 2f));
                    int collected = Run(() => GameStatsManager.Instance.TotalStars);
                    // Sixty frames after the respawn the cat has run back over -600, past the
                    // star's place. The star must still be hidden and the total unchanged, so a
                    // death neither restores a collected star nor lets it count twice.
                    Frames(60);
                    Assert.True(Run(() => cat.X) > -600f);
                    Assert.False(Run(() => stars[0].Visible));
                    Assert.Equal(collected, Run(() => GameStatsManager.Instance.TotalStars));

                    // Making this the last stage means the exit wraps back to stage 1, which
                    // enters the stage again.
                    Run(() => game.Stage = StageManager.Instance.StageCount);
                    exit = Place(stage => stage.ExitCollisionMap, new AxisAlignedRectangle { X = -450, Y = -450, ScaleX = 5, ScaleY = 30 });
                    Assert.True(Until(() => game.Stage == 1, 5f));
                    // The wrap brings back the same Stage object that holds the added star (the
                    // wrap test asserts Same), and re-entering it shows the star again.
                    Assert.True(Run(() => stars[0].Visible));
                }
                finally
                {
                    spikes?.Dispose();
                    exit?.Dispose();
                    Menu();
                }
            }
        }

        [Theory]
        [InlineData("fall")]
        [InlineData("wall")]
        [InlineData("spikes")]
        public void AFallAWallOrSpikesCostALifeAndRespawnTheCatAtTheStart(string hazard)
        {
            GameScreen game = StartGame();
            // The ground's X and ScaleX are saved so the "fall" case can be undone both after the
            // death and in finally.
            AxisAlignedRectangle ground = Ground();
            float groundX = ground.X, groundScaleX = ground.ScaleX;
            IDisposable placed = null;
            try
            {
                UntilRunning(game);
                Cat cat = TheCat();
                int deaths = Run(() => GameStatsManager.Instance.TotalRealDeaths);
                // ScaleX is a half-width, so ground at X -50600 with ScaleX 50000 ends at -50600 +
                // 50000 = -600, and the cat runs off its edge there. The wall and spike boxes are
                // also centred on -600, so every case kills the cat near that point.
                if (hazard == "fall")
                    Run(() => { ground.X = -50600; ground.ScaleX = 50000; });
                else if (hazard == "wall")
                    placed = Place(stage => stage.CollisionMap, new AxisAlignedRectangle { X = -600, Y = -440, ScaleX = 10, ScaleY = 30 });
                else
                    placed = Place(stage => stage.SpikeCollisionMap, new AxisAlignedRectangle { X = -600, Y = -465, ScaleX = 10, ScaleY = 5 });

                Assert.True(Until(() => cat.State == CatState.Dieing, 3f));
                Assert.InRange(Run(() => cat.X), -640f, -560f);
                Assert.Equal(deaths + 1, Run(() => GameStatsManager.Instance.TotalRealDeaths));
                // The ground is restored before the respawn, so the cat comes back onto solid
                // ground.
                Run(() => { ground.X = groundX; ground.ScaleX = groundScaleX; });
                placed?.Dispose();
                placed = null;

                // The game starts with three lives (the extra-life test asserts this), so one
                // death leaves 2. The cat respawns at the start position -750 with base speed 200.
                Assert.True(Until(() => cat.State == CatState.Alive, 2f));
                Assert.Equal(2, Run(() => game.LifesBar.CurrentLifes));
                Assert.Equal(-750f, Run(() => cat.X));
                Assert.Equal(200f, Run(() => cat.XVelocity));
            }
            finally
            {
                Run(() => { ground.X = groundX; ground.ScaleX = groundScaleX; });
                placed?.Dispose();
                Menu();
            }
        }

        [Fact]
        public void EveryTenThousandPointsAddsALifeUpToSixAndTheSixthUnlocksClones()
        {
            // Clones is locked first, so the unlock can be observed; disposing relocks nothing and
            // only restores an unlock that existed before.
            using (Locked(AwardmentId.Clones))
            {
                GameScreen game = StartGame();
                try
                {
                    UntilRunning(game);
                    Frames(5);
                    Assert.Equal(3, Run(() => game.LifesBar.CurrentLifes));

                    // UpdateScore is given the gap to the target, which brings the total to 9999:
                    // one point short of the first threshold, so no life is added yet.
                    Run(() => game.UpdateScore(9999 - Field<int>(game, "mScore")));
                    Assert.Equal(3, Run(() => game.LifesBar.CurrentLifes));
                    for (int lives = 4; lives <= 7; lives++)
                    {
                        // Each pass adds whatever is missing to reach the next multiple of 10000;
                        // from 9999 that is 1, then 10000 each time. Lives go 4, 5 and 6, and stay
                        // at 6 on the fourth pass. The Clones award and the cat's top hat appear
                        // only from the sixth life on.
                        Run(() => game.UpdateScore(10000 - Field<int>(game, "mScore") % 10000));
                        Assert.Equal(Math.Min(lives, 6), Run(() => game.LifesBar.CurrentLifes));
                        Assert.Equal(lives >= 6, Run(() => AwardmentManager.Instance.checkAward(AwardmentId.Clones)));
                        Assert.Equal(lives >= 6, TheCat().TopHat.Visible);
                        if (lives == 4)
                            Assert.Equal("Extra Life", Run(() => game.MainNoticeText.DisplayText));
                    }
                }
                finally
                {
                    Menu();
                }
            }
        }

        [Fact]
        public void TheExitCompletesTheStageAndStartsTheNextAfterTwoSeconds()
        {
            GameScreen game = StartGame();
            Stage first = Run(() => StageManager.Instance.CurrentStage);
            try
            {
                // The exit lies at -600, a short run ahead of the start, and is removed when the
                // using block ends.
                using (Place(stage => stage.ExitCollisionMap, new AxisAlignedRectangle { X = -600, Y = -450, ScaleX = 5, ScaleY = 30 }))
                {
                    UntilRunning(game);
                    Cat cat = TheCat();
                    int stages = Run(() => GameStatsManager.Instance.TotalStagesCompleted);
                    // Reaching the exit shows the notice, counts the stage as completed and stops
                    // the cat at once.
                    Assert.True(Until(() => cat.State == CatState.Exiting, 3f));
                    double start = Run(() => TimeManager.CurrentTime);
                    Assert.Equal("Stage complete!", Run(() => game.MainNoticeText.DisplayText));
                    Assert.Equal(stages + 1, Run(() => GameStatsManager.Instance.TotalStagesCompleted));
                    Assert.Equal(0f, Run(() => cat.XVelocity));

                    // Just under two seconds later the stage is still 1. Within the next 0.2
                    // seconds it becomes 2, with a different Stage object and the level back in
                    // its intro.
                    Assert.True(Until(() => TimeManager.CurrentTime - start >= 1.9, 3f));
                    Assert.Equal(1, game.Stage);
                    Assert.True(Until(() => game.Stage == 2, 0.2f));
                    Assert.Equal(LevelState.Intro, State(game));
                    Assert.NotSame(first, Run(() => StageManager.Instance.CurrentStage));
                }
                Ground();
                UntilRunning(game);
                Frames(30);
                Assert.Equal(CatState.Alive, TheCat().State);
                // On the new stage, with no exit placed, the cat runs on alive past its start
                // position.
                Assert.True(TheCat().X > -750f);
            }
            finally
            {
                Menu();
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AfterTheLastStageTheFirstComesAgainAndOnlyARunWithoutDeathUnlocksImpossible(bool death)
        {
            using (Locked(AwardmentId.Impossible))
            {
                GameScreen game = StartGame();
                Stage first = Run(() => StageManager.Instance.CurrentStage);
                IDisposable spikes = null;
                try
                {
                    // Starting on the last stage means that completing it wraps back to the first.
                    Run(() => game.Stage = StageManager.Instance.StageCount);
                    // In the death case, spikes at -650 lie before the exit at -600. The cat dies
                    // once and the spikes are removed, so after respawning it reaches the exit.
                    if (death)
                        spikes = Place(stage => stage.SpikeCollisionMap, new AxisAlignedRectangle { X = -650, Y = -465, ScaleX = 5, ScaleY = 5 });
                    using (Place(stage => stage.ExitCollisionMap, new AxisAlignedRectangle { X = -600, Y = -450, ScaleX = 5, ScaleY = 30 }))
                    {
                        UntilRunning(game);
                        Cat cat = TheCat();
                        if (death)
                        {
                            Assert.True(Until(() => cat.State == CatState.Dieing, 2f));
                            spikes.Dispose();
                            spikes = null;
                        }
                        Assert.True(Until(() => cat.State == CatState.Exiting, 4f));
                        // The Impossible award and the companion sprite appear only when the run
                        // reached the exit without a death.
                        Assert.Equal(!death, Run(() => AwardmentManager.Instance.checkAward(AwardmentId.Impossible)));
                        Assert.Equal(!death, Run(() => cat.CompanionSprite.Visible));
                        // After the last stage, stage 1 returns with the very same Stage object
                        // and the level in its intro.
                        Assert.True(Until(() => game.Stage == 1, 3f));
                        Assert.Same(first, Run(() => StageManager.Instance.CurrentStage));
                        Assert.Equal(LevelState.Intro, State(game));
                    }
                }
                finally
                {
                    spikes?.Dispose();
                    Menu();
                }
            }
        }

        [Theory]
        [InlineData(Xbox360GamePad.Button.A)]
        [InlineData(Xbox360GamePad.Button.B)]
        public void TheThirdDeathFadesInTheGameOverBoxThenAPlaysAgainAndBGoesToTheMenu(Xbox360GamePad.Button button)
        {
            GameScreen game = StartGame();
            // The spikes stay in place across respawns, so the cat dies on each life until the
            // game is over.
            IDisposable spikes = Place(stage => stage.SpikeCollisionMap, new AxisAlignedRectangle { X = -600, Y = -465, ScaleX = 10, ScaleY = 5 });
            try
            {
                UntilRunning(game);
                int deaths = Run(() => GameStatsManager.Instance.TotalRealDeaths);
                Sprite box = Field<Sprite>(game, "mWinBoxSprite");
                Assert.True(Until(() => box.Visible, 10f));
                Assert.Equal(deaths + 3, Run(() => GameStatsManager.Instance.TotalRealDeaths));
                Assert.Equal(0, Run(() => game.LifesBar.CurrentLifes));
                // The game-over box is still fading in when it first becomes visible.
                Assert.True(Run(() => box.Alpha) < 0.99f);

                // The first press does not yet choose anything; it moves the level to Outro. The
                // level then reaches Exit within three seconds, with the box fully opaque.
                Press(button);
                Assert.Equal(LevelState.Outro, State(game));
                Assert.True(Until(() => Field<LevelState>(game, "mLevelState") == LevelState.Exit, 3f));
                Assert.True(Run(() => box.Alpha) > 0.99f);
                // The spikes are removed before the choosing press, so a replay with A does not
                // die again at once.
                spikes.Dispose();
                spikes = null;

                Press(button);
                // A restarts on the same screen with stage 1, score 0 and three lives, and play
                // then scores again. B leads to the main menu.
                if (button == Xbox360GamePad.Button.A)
                {
                    Assert.Same(game, ScreenManager.CurrentScreen);
                    Assert.Equal(LevelState.Intro, State(game));
                    Assert.False(Run(() => box.Visible));
                    Assert.Equal(1, game.Stage);
                    Assert.Equal(0, Score(game));
                    Assert.Equal("Score: 000000", ScoreText(game));
                    Assert.Equal(3, Run(() => game.LifesBar.CurrentLifes));
                    UntilRunning(game);
                    Frames(30);
                    Assert.Equal(CatState.Alive, TheCat().State);
                    Assert.True(Score(game) > 0);
                }
                else
                {
                    Assert.True(Until(() => ScreenManager.CurrentScreen is MainMenuScreen, 30f));
                }
            }
            finally
            {
                spikes?.Dispose();
                Menu();
            }
        }

        /// <summary>Locks an award for a test; dispose unlocks it again if it was unlocked before.</summary>
        private static IDisposable Locked(AwardmentId id)
        {
            // Whether the award was unlocked is read before its bit in AwardmentMask and its
            // Unlocked flag are cleared. The returned Removal sets both back only in that case, so
            // an award the test itself unlocks stays unlocked.
            AwardmentManager awards = AwardmentManager.Instance;
            bool unlocked = Run(() => awards.checkAward(id));
            Run(() => { awards.AwardmentMask &= ~(int)id; awards.Awardments[id].Unlocked = false; });
            return new Removal(() => Run(() =>
            {
                if (unlocked)
                {
                    awards.AwardmentMask |= (int)id;
                    awards.Awardments[id].Unlocked = true;
                }
            }));
        }

        private static Cat TheCat()
        {
            // The tests always use the first player's cat.
            return Run(() => PlayerManager.Instance.Players[0].Cat);
        }

        private static LevelState State(GameScreen game)
        {
            return Run(() => Field<LevelState>(game, "mLevelState"));
        }

        private static int Score(GameScreen game)
        {
            return Run(() => Field<int>(game, "mScore"));
        }

        private static string ScoreText(GameScreen game)
        {
            return Run(() => Field<Text>(game, "mScoreText").DisplayText);
        }

        private static int Jumps()
        {
            return Run(() => GameStatsManager.Instance.TotalJumps);
        }

        /// <summary>Steps until the star is collected; the score it gave beyond the frame's tick.</summary>
        private static int Bonus(GameScreen game, Star star)
        {
            // This starting value matters only if the star is already hidden, in which case the
            // loop never runs.
            int before = Score(game);
            // Each pass stores the score before stepping, so when the star turns invisible, before
            // holds the score from just before the collecting frame. The test fails after 600
            // frames.
            for (int frame = 0; Run(() => star.Visible); frame++)
            {
                Assert.True(frame < 600, "star not reached");
                before = Score(game);
                Frames(1);
            }
            int after = Score(game);
            Frames(1);
            // after − before is the bonus plus one frame's running points; the extra frame
            // measures those running points alone and removes them. For example, with before 1000,
            // after 1053 and next frame 1056: 53 − 3 = 50. This assumes the running points are the
            // same on both frames.
            return after - before - (Score(game) - after);
        }

        /// <summary>Adds stars to the current stage on the cat's path (at its running height); dispose removes them.</summary>
        private static IDisposable AddStars(GameScreen game, out Star[] stars, params (string Name, float X)[] places)
        {
            // The stage is captured here, so the removal takes the stars from this same Stage even
            // after the current stage has changed.
            Stage stage = Run(() => StageManager.Instance.CurrentStage);
            var added = new Star[places.Length];
            Run(() =>
            {
                for (int i = 0; i < places.Length; i++)
                {
                    // Y -462 is the height at which the cat runs, so the cat passes through every
                    // star.
                    added[i] = new Star(new Sprite { Name = places[i].Name, X = places[i].X, Y = -462f });
                    stage.Stars.Add(added[i]);
                    added[i].AddToManagers(game.Layers);
                }
            });
            stars = added;
            // Removal undoes both steps: it takes each star out of the stage's list and out of the
            // managers.
            return new Removal(() => Run(() =>
            {
                foreach (Star star in added)
                {
                    stage.Stars.Remove(star);
                    star.RemoveFromManagers();
                }
            }));
        }

        /// <summary>
        /// Runs its action on every Dispose call; it has no guard, so a second Dispose runs the
        /// action again.
        /// </summary>
        private sealed class Removal : IDisposable
        {
            private readonly Action mAction;
            public Removal(Action action) { mAction = action; }
            public void Dispose() { mAction(); }
        }
    }
}
