/*
 * Checks high score recording, the high score lists, their binary save and load, the high score
 * window on the main menu, and online syncing between two score containers. The window tests fill
 * HighScoreManager's lists, open the window from main menu item 3, and read its visible rows as
 * "rank gamertag score". The list and round-trip tests call TopScoreList and TopScoreListContainer
 * directly. Tests that sign gamers in or turn trial simulation off undo this in finally and then
 * return to the menu.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CatGame.Objects.Game;
using CatGame.Scores;
using CatGame.Screens;
using CatGame.Screens.Base;
using CatGame.Screens.Levels;
using CatGame.Storage;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Xunit;
using static CatGame.Tests.GameDriver;

namespace CatGame.Tests
{
    public class ScoresTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GameOverRecordsTheScoreInItsTableFileAndWindow(bool live)
        {
            Menu();
            try
            {
                // In the live case a Live gamer is signed in, and the score is expected in the
                // online container rather than the local list.
                if (live)
                    Run(() => SignedInGamer.SignInLive(PlayerIndex.One, "LiveCat"));
                GameScreen game = StartGame();
                string tag = Run(() => Gamer.SignedInGamers[PlayerIndex.One].Gamertag);
                Run(() =>
                {
                    // Both lists start empty, so the only entry afterwards is this game's score.
                    // Trial simulation is turned off for the test and back on in finally.
                    HighScoreManager.Instance.Scores = new TopScoreListContainer(1, 1000);
                    HighScoreManager.Instance.LocalScores = new TopScoreList(40);
                    Guide.SimulateTrialMode = false;
                });
                UntilRunning(game);
                // A tall spike block (half-height 100) at -550 kills the cat on every life until
                // the game ends and the level reaches Exit.
                using (Place(stage => stage.SpikeCollisionMap, new AxisAlignedRectangle { X = -550, Y = -440, ScaleX = 10, ScaleY = 100 }))
                    Assert.True(Until(() => Field<LevelState>(game, "mLevelState") == LevelState.Exit, 30f));
                int score = Field<int>(game, "mScore");
                Assert.True(score > 0);

                // The in-memory list is replaced with an empty one and reloaded from storage, so
                // the score found must come from what was saved.
                int saved = Run(() =>
                {
                    if (live)
                    {
                        HighScoreManager.Instance.Scores = new TopScoreListContainer(1, 1000);
                        StorageManager.Instance.LoadScores();
                        return HighScoreManager.Instance.Scores.getScoreForGamertag(0, tag);
                    }
                    HighScoreManager.Instance.LocalScores = new TopScoreList(40);
                    StorageManager.Instance.LoadLocalScores();
                    return HighScoreManager.Instance.LocalScores.getScoreForGamertag(tag);
                });
                Assert.Equal(score, saved);
                // The score must appear only in the list matching how the gamer is signed in.
                Assert.False(Run(() => live
                    ? HighScoreManager.Instance.LocalScores.containsEntryForGamertag(tag)
                    : HighScoreManager.Instance.Scores.containsEntryForGamertag(0, tag)));

                Press(Xbox360GamePad.Button.B);
                Assert.True(Until(() => ScreenManager.CurrentScreen is MainMenuScreen, 30f));
                var menu = (MainMenuScreen)ScreenManager.CurrentScreen;
                Frames(2);
                // The window opens on the local table, as the paging test shows; X switches it to
                // the online table.
                object window = OpenHighScores(menu);
                if (live)
                    Press(Xbox360GamePad.Button.X);
                // The single entry appears as rank 1, the gamertag and the score.
                Assert.Equal(new[] { "1 " + tag + " " + score }, Rows(window));
                CloseHighScores(menu);
            }
            finally
            {
                Run(() => Guide.SimulateTrialMode = true);
                if (live)
                    Run(() => SignedInGamer.SignOut(PlayerIndex.One));
                Menu();
            }
        }

        [Fact]
        public void HighScoresWindowPagesSwitchesTablesFiltersFriendsAndFindsTheOwnEntry()
        {
            Menu();
            try
            {
                Run(() => SignedInGamer.SignInLive(PlayerIndex.One, "Me", "Pal1", "Pal2"));
                StartGame();
                // Local entries L0–L14 score 1000 down to 986. The 25 online entries score 2000
                // down to 1976, with Pal1 at rank 3, Me at rank 15 and Pal2 at rank 22; ranks are
                // index + 1.
                Run(() =>
                {
                    HighScoreManager.Instance.LocalScores = new TopScoreList(40);
                    for (int i = 0; i < 15; i++)
                        HighScoreManager.Instance.LocalScores.addEntry(new TopScoreEntry("L" + i, 1000 - i));
                    HighScoreManager.Instance.Scores = new TopScoreListContainer(1, 1000);
                    for (int i = 0; i < 25; i++)
                    {
                        string tag = i == 2 ? "Pal1" : i == 14 ? "Me" : i == 21 ? "Pal2" : "O" + i;
                        HighScoreManager.Instance.Scores.addEntry(0, new TopScoreEntry(tag, 2000 - i), null);
                    }
                });
                MainMenuScreen menu = Menu();
                Run(() => Guide.SimulateTrialMode = false);
                Frames(2);
                object window = OpenHighScores(menu);

                // Pages hold ten rows. Down shows ranks 11–15, and a further Down stays on that
                // last page with its five rows.
                Assert.Equal(Enumerable.Range(0, 10).Select(i => (i + 1) + " L" + i + " " + (1000 - i)), Rows(window));
                Press(Xbox360GamePad.Button.DPadDown);
                Assert.Equal(Enumerable.Range(10, 5).Select(i => (i + 1) + " L" + i + " " + (1000 - i)), Rows(window));
                Press(Xbox360GamePad.Button.DPadDown);
                Assert.Equal(5, Rows(window).Length);

                // X switches to the online table at page 0. Of the three Downs below, the third
                // stays on page 2 (ranks 21–25), since 25 entries make only three pages.
                Press(Xbox360GamePad.Button.X);
                Assert.Equal("1 O0 2000", Rows(window)[0]);
                Press(Xbox360GamePad.Button.DPadDown);
                Press(Xbox360GamePad.Button.DPadDown);
                Press(Xbox360GamePad.Button.DPadDown);
                Assert.Equal(new[] { "21 O20 1980", "22 Pal2 1979", "23 O22 1978", "24 O23 1977", "25 O24 1976" }, Rows(window));
                Press(Xbox360GamePad.Button.DPadUp);
                Assert.Equal("11 O10 1990", Rows(window)[0]);
                Press(Xbox360GamePad.Button.DPadUp);
                // After Up returns to page 0, A jumps to the page holding the signed-in gamer's
                // own entry: rank 15, page index 1.
                Press(Xbox360GamePad.Button.A);
                Assert.Equal(1, Field<int>(window, "mPageIndex"));
                Assert.Contains("15 Me 1986", Rows(window));

                // Y filters to friends, showing Pal1, Me and Pal2 with their full-list ranks on a
                // single page that Down cannot leave. Pressing Y again restores the full list with
                // ten rows.
                Press(Xbox360GamePad.Button.Y);
                Assert.Equal(new[] { "3 Pal1 1998", "15 Me 1986", "22 Pal2 1979" }, Rows(window));
                Press(Xbox360GamePad.Button.DPadDown);
                Assert.Equal(3, Rows(window).Length);
                Press(Xbox360GamePad.Button.Y);
                Assert.Equal(10, Rows(window).Length);

                // X switches back to the local table, starting again from its first row.
                Press(Xbox360GamePad.Button.X);
                Assert.Equal("1 L0 1000", Rows(window)[0]);
                CloseHighScores(menu);
            }
            finally
            {
                Run(() => Guide.SimulateTrialMode = true);
                Run(() => SignedInGamer.SignOut(PlayerIndex.One));
                Menu();
            }
        }

        [Fact]
        public void ListKeepsBestFirstOneEntryPerGamertagAndAtMostMaxSize()
        {
            // With a maximum of three, entries stay sorted best first and each gamertag keeps one
            // entry. "a" rising to 250 replaces its 100, a lower 120 is refused, and an equal 300
            // for "b" is refused.
            var list = new TopScoreList(3);
            Assert.True(list.addEntry(new TopScoreEntry("a", 100)));
            Assert.True(list.addEntry(new TopScoreEntry("b", 300)));
            Assert.True(list.addEntry(new TopScoreEntry("c", 200)));
            Assert.Equal(new[] { "b300", "c200", "a100" }, Tags(list));

            Assert.True(list.addEntry(new TopScoreEntry("a", 250)));
            Assert.False(list.addEntry(new TopScoreEntry("a", 120)));
            Assert.False(list.addEntry(new TopScoreEntry("b", 300)));
            Assert.Equal(new[] { "b300", "a250", "c200" }, Tags(list));

            // With the list full, d 200 only ties the lowest entry (c 200) and is refused. d 300
            // is accepted, goes after the existing b 300 and pushes c out, so c's score now reads
            // 0.
            Assert.False(list.addEntry(new TopScoreEntry("d", 200)));
            Assert.True(list.addEntry(new TopScoreEntry("d", 300)));
            Assert.Equal(new[] { "b300", "d300", "a250" }, Tags(list));
            Assert.Equal(0, list.getScoreForGamertag("c"));
        }

        [Fact]
        public void ListPagesHoldTenWithNullPastTheEndAndKeepFullRanks()
        {
            var list = new TopScoreList(100);
            for (int i = 0; i < 25; i++)
                list.addEntry(new TopScoreEntry("t" + i, 1000 - i));
            var page = new TopScoreEntry[10];

            // Page index 2 holds entries 20–24 and then nulls. RankAtLastPageFill records the
            // 1-based full rank, so t20 is 21. Page 3 lies past the end and is all null.
            list.fillPageFromFullList(2, page);
            Assert.Equal(new[] { "t20", "t21", "t22", "t23", "t24", null, null, null, null, null }, page.Select(e => e?.Gamertag));
            Assert.Equal(21, page[0].RankAtLastPageFill);
            list.fillPageFromFullList(3, page);
            Assert.All(page, Assert.Null);

            var friends = new HashSet<string> { "t3", "t17", "nobody" };
            // Only names present in the list count, so "nobody" is ignored. Filtered rows keep
            // their full ranks: t3 is rank 4 and t17 is rank 18.
            Assert.Equal(2, list.getFilteredCount(friends));
            list.fillPageFromFilteredList(0, page, friends);
            Assert.Equal(new[] { 4, 18 }, page.Take(2).Select(e => e.RankAtLastPageFill));
            Assert.Null(page[2]);

            // The return value is the page index. Unfiltered, t17 (rank 18) is on page 1, which
            // starts with t10. Among friends it is the second entry of page 0, and a missing
            // gamertag gives page 0.
            Assert.Equal(1, list.fillPageThatContainsGamertag(page, "t17", null));
            Assert.Equal("t10", page[0].Gamertag);
            Assert.Equal(0, list.fillPageThatContainsGamertag(page, "t17", friends));
            Assert.Equal("t17", page[1].Gamertag);
            Assert.Equal(0, list.fillPageThatContainsGamertag(page, "missing", null));
            Assert.Equal("t0", page[0].Gamertag);
        }

        [Fact]
        public void ListsSurviveASaveAndLoadRoundTrip()
        {
            var container = new TopScoreListContainer(2, 3);
            container.addEntry(0, new TopScoreEntry("a", 10), null);
            container.addEntry(0, new TopScoreEntry("b", 30), null);
            container.addEntry(1, new TopScoreEntry("c", 20), null);
            var local = new TopScoreList(2);
            local.addEntry(new TopScoreEntry("x", 5));
            local.addEntry(new TopScoreEntry("y", 7));

            // The container and the local list are written to one stream and read back in the same
            // order; each constructor taking a reader consumes its own part.
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            container.save(writer);
            local.write(writer);
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            var container2 = new TopScoreListContainer(reader);
            var local2 = new TopScoreList(reader);

            Assert.Equal(2, container2.getFullListSize(0));
            Assert.Equal(30, container2.getScoreForGamertag(0, "b"));
            Assert.Equal(20, container2.getScoreForGamertag(1, "c"));
            Assert.False(container2.containsEntryForGamertag(1, "a"));
            Assert.Equal(new[] { "y7", "x5" }, Tags(local2));
            // The local list's maximum of two survives loading: it is full, so z 1 is refused. The
            // container's lists keep their maximum of three, so adding d and e drops a.
            Assert.False(local2.addEntry(new TopScoreEntry("z", 1)));
            Assert.True(container2.addEntry(0, new TopScoreEntry("d", 40), null));
            Assert.True(container2.addEntry(0, new TopScoreEntry("e", 50), null));
            Assert.Equal(3, container2.getFullListSize(0));
            Assert.False(container2.containsEntryForGamertag(0, "a"));
        }

        [Fact]
        public void TwoSyncManagersMergeEachOthersEntriesAndStopCallsBackAfterTheSession()
        {
            Menu();
            // Each container holds one list of up to ten. A1 appears in both with 500 and 300;
            // after the merge, both must hold A1 500, B1 450 and A2 400, with one entry per
            // gamertag keeping the best score.
            var a = new TopScoreListContainer(1, 10);
            a.addEntry(0, new TopScoreEntry("A1", 500), null);
            a.addEntry(0, new TopScoreEntry("A2", 400), null);
            var b = new TopScoreListContainer(1, 10);
            b.addEntry(0, new TopScoreEntry("B1", 450), null);
            b.addEntry(0, new TopScoreEntry("A1", 300), null);
            OnlineDataSyncManager syncA = null, syncB = null;
            SignedInGamer gamerA = null, gamerB = null;
            try
            {
                Run(() =>
                {
                    // HighScoreManager's own sync is stopped first, so only the two managers
                    // created here take part. Adding them as components lets the game update them
                    // every frame.
                    HighScoreManager.Instance.StopSync(null, false);
                    gamerA = SignedInGamer.SignInLive(PlayerIndex.Two, "SyncA");
                    gamerB = SignedInGamer.SignInLive(PlayerIndex.Three, "SyncB");
                    syncA = new OnlineDataSyncManager(0, GameDriver.Game);
                    syncB = new OnlineDataSyncManager(0, GameDriver.Game);
                    GameDriver.Game.Components.Add(syncA);
                    GameDriver.Game.Components.Add(syncB);
                    syncA.start(gamerA, a);
                    syncB.start(gamerB, b);
                });
                Frames(1);
                string[] expected = { "A1 500", "B1 450", "A2 400" };
                Assert.True(Until(() => Entries(a).SequenceEqual(expected) && Entries(b).SequenceEqual(expected), 5f));

                bool stoppedA = false, sessionOpenAtCallback = true;
                // Restarting syncA opens a session that gamerB's search finds one frame later.
                Run(() => syncA.start(gamerA, a));
                Frames(1);
                Assert.Equal(1, Run(() => OpenSessions(gamerB)));
                Run(() =>
                {
                    // syncA's stop callback does not run inside the stop call but on the next
                    // frame. By then the search finds no session, so the session is closed before
                    // the callback runs.
                    syncA.stop(() =>
                    {
                        stoppedA = true;
                        sessionOpenAtCallback = OpenSessions(gamerB) > 0;
                    }, false);
                });
                Assert.False(stoppedA);
                Frames(1);
                Assert.True(stoppedA);
                Assert.False(sessionOpenAtCallback);

                bool stoppedB = false;
                // Stopping syncB calls back within the stop call itself.
                Run(() => syncB.stop(() => stoppedB = true, false));
                Assert.True(stoppedB);
            }
            finally
            {
                // Cleanup stops each manager that was created and runs one Update so that a
                // pending stop can finish. It then removes the managers from the game and signs
                // both gamers out.
                Run(() =>
                {
                    foreach (OnlineDataSyncManager sync in new[] { syncA, syncB })
                    {
                        if (sync == null)
                            continue;
                        sync.stop(null, false);
                        sync.Update(new GameTime());
                        GameDriver.Game.Components.Remove(sync);
                    }
                    SignedInGamer.SignOut(PlayerIndex.Two);
                    SignedInGamer.SignOut(PlayerIndex.Three);
                });
                Menu();
            }
        }

        private static object OpenHighScores(MainMenuScreen menu)
        {
            // High scores is menu item 3; after A the menu must be in its HighScores input state,
            // and the window is read from its field.
            Select(menu, 3);
            Press(Xbox360GamePad.Button.A);
            Assert.Equal(MainMenuScreen.InputState.HighScores, menu.MainInputState);
            return Field<object>(menu, "mHighScoresWindow");
        }

        private static void CloseHighScores(MainMenuScreen menu)
        {
            // B must return the menu to its Main input state; 40 frames are then stepped before
            // the test goes on.
            Press(Xbox360GamePad.Button.B);
            Assert.Equal(MainMenuScreen.InputState.Main, menu.MainInputState);
            Frames(40);
        }

        /// <summary>The rows the window shows, as "rank gamertag score".</summary>
        private static string[] Rows(object window)
        {
            // Only rows whose rank text is visible are returned, so unfilled rows are skipped. The
            // three text lists are read at the same index.
            return Run(() =>
            {
                var ranks = Field<List<Text>>(window, "mEntryRanksTexts");
                var names = Field<List<Text>>(window, "mEntryNamesTexts");
                var scores = Field<List<Text>>(window, "mEntryScoresTexts");
                return Enumerable.Range(0, ranks.Count)
                    .Where(i => ranks[i].Visible)
                    .Select(i => ranks[i].DisplayText + " " + names[i].DisplayText + " " + scores[i].DisplayText)
                    .ToArray();
            });
        }

        private static string[] Tags(TopScoreList list)
        {
            // Gamertag and score are joined with no space, as in "b300".
            return list.Entries.Select(e => e.Gamertag + e.Score).ToArray();
        }

        private static string[] Entries(TopScoreListContainer container)
        {
            var page = new TopScoreEntry[10];
            // Reads only the first page (ten rows) of list 0 and drops empty slots.
            container.fillPageFromFullList(0, 0, page);
            return page.Where(e => e != null).Select(e => e.Gamertag + " " + e.Score).ToArray();
        }

        private static int OpenSessions(SignedInGamer searcher)
        {
            // Counts the PlayerMatch sessions that the given gamer can find with session property
            // 0 equal to 0.
            var search = new NetworkSessionProperties();
            search[0] = 0;
            return NetworkSession.Find(NetworkSessionType.PlayerMatch, new[] { searcher }, search).Count;
        }
    }
}
