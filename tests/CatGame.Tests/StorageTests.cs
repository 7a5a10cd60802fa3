/*
 * Checks the saved game-data file's byte layout and how loading treats altered, short or missing
 * files. Each test snapshots the stats, the unlock flags and the raw gamedata.dat through Save,
 * then puts them back through Restore in a finally block, so that later tests find the game in the
 * state it started in. Game state is changed inside Run, while the files are read and written
 * outside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using CatGame.Awardments;
using CatGame.Config;
using CatGame.Storage;
using EasyStorage;
using Xunit;
using static CatGame.Tests.GameDriver;

namespace CatGame.Tests
{
    public class StorageTests
    {
        /// <summary>
        /// A bit mask with two awards set, used as the fifth saved int; loading it back must unlock
        /// exactly those two awards.
        /// </summary>
        private const int JumpFunAndRelax = (int)(AwardmentId.JumpFun | AwardmentId.Relax);

        [Fact]
        public void GameDataIsFiveIntsAndASaltedMd5AndLoadsBack()
        {
            Menu();
            Saved saved = Save();
            try
            {
                Run(() =>
                {
                    SetStats(11, 22, 33, 44, JumpFunAndRelax);
                    StorageManager.Instance.SaveGameData();
                });
                byte[] data = ReadFile("gamedata.dat");
                // 36 bytes are five 4-byte ints (bytes 0 to 19) followed by a 16-byte MD5 digest
                // (bytes 20 to 35).
                Assert.Equal(36, data.Length);
                Assert.Equal(new[] { 11, 22, 33, 44, JumpFunAndRelax }, Ints(data));
                byte[] salt = Field<byte[]>(GameStatsManager.Instance, "mSalt");
                // The digest covers only the first 20 bytes with the salt appended after them, so
                // a change to any stored int, or to the digest itself, makes the digest fail to
                // match.
                Assert.Equal(global::System.Security.Cryptography.MD5.HashData(data.Take(20).Concat(salt).ToArray()), data.Skip(20).ToArray());

                Run(() =>
                {
                    // Zeroing the stats and locking every award first means the values asserted
                    // next can only have come from the file.
                    SetStats(0, 0, 0, 0, 0);
                    LockAll();
                    StorageManager.Instance.LoadGameData();
                });
                Assert.Equal(new[] { 11, 22, 33, 44, JumpFunAndRelax }, Run(Stats));
                Assert.Equal(new[] { AwardmentId.JumpFun, AwardmentId.Relax }, Run(UnlockedIds));
            }
            finally
            {
                Restore(saved);
            }
        }

        /// <summary>
        /// The cases flip the low bit of byte 0 (the first int), byte 16 (the first byte of the
        /// award mask) and byte 35 (the last digest byte); the -1 case changes no byte and cuts the
        /// file to 12 bytes instead.
        /// </summary>
        [Theory]
        [InlineData(0, 36)]
        [InlineData(16, 36)]
        [InlineData(35, 36)]
        [InlineData(-1, 12)]
        public void ChangedOrShortGameDataLoadsAsZerosWithNoAwardUnlocked(int changedByte, int length)
        {
            Menu();
            Saved saved = Save();
            try
            {
                Run(() =>
                {
                    SetStats(11, 22, 33, 44, JumpFunAndRelax);
                    StorageManager.Instance.SaveGameData();
                });
                byte[] data = ReadFile("gamedata.dat");
                if (changedByte >= 0)
                    data[changedByte] ^= 1;
                // The length of 36 keeps the whole file, so only the flipped bit differs from what
                // was saved.
                WriteFile("gamedata.dat", data.Take(length).ToArray());

                Run(() =>
                {
                    LockAll();
                    StorageManager.Instance.LoadGameData();
                });
                // A rejected file does not leave the earlier stats in place: every value, the
                // award mask included, comes back as zero.
                Assert.Equal(new int[5], Run(Stats));
                Assert.Empty(Run(UnlockedIds));
            }
            finally
            {
                Restore(saved);
            }
        }

        [Fact]
        public void MissingFilesLeaveTheValuesInMemory()
        {
            Menu();
            Saved saved = Save();
            ConfigManager cfg = ConfigManager.Instance;
            // The option values and the options file are captured before the try block because the
            // finally block puts both back, on top of what Restore does for the game data.
            var options = Run(() => (cfg.MusicVolume, cfg.SoundFxVolume, cfg.Vibration));
            byte[] optionsFile = ReadFile("options.dat");
            try
            {
                // Null is written for both files, and the values set next must be left exactly as
                // they are by both loads.
                WriteFile("gamedata.dat", null);
                WriteFile("options.dat", null);
                Run(() =>
                {
                    SetStats(7, 8, 9, 10, (int)AwardmentId.JumpFun);
                    LockAll();
                    cfg.MusicVolume = 2;
                    cfg.SoundFxVolume = 5;
                    cfg.Vibration = false;
                    StorageManager.Instance.LoadGameData();
                    StorageManager.Instance.LoadOptions();
                });
                Assert.Equal(new[] { 7, 8, 9, 10, (int)AwardmentId.JumpFun }, Run(Stats));
                // The mask still holds JumpFun while no award is unlocked, which shows that
                // setting AwardmentMask does not by itself unlock awards.
                Assert.Empty(Run(UnlockedIds));
                Assert.Equal((2, 5, false), Run(() => (cfg.MusicVolume, cfg.SoundFxVolume, cfg.Vibration)));
            }
            finally
            {
                Run(() =>
                {
                    cfg.MusicVolume = options.MusicVolume;
                    cfg.SoundFxVolume = options.SoundFxVolume;
                    cfg.Vibration = options.Vibration;
                });
                WriteFile("options.dat", optionsFile);
                Restore(saved);
            }
        }

        /// <summary>
        /// Snapshot filled by Save and put back by Restore: the five ints in Stats order, each
        /// award's unlock flag, and the raw bytes of gamedata.dat.
        /// </summary>
        private sealed class Saved
        {
            public int[] Stats;
            public Dictionary<AwardmentId, bool> Unlocked;
            public byte[] File;
        }

        private static Saved Save()
        {
            return new Saved
            {
                Stats = Run(Stats),
                Unlocked = Run(() => AwardmentManager.Instance.Awardments.ToDictionary(a => a.Key, a => a.Value.Unlocked)),
                File = ReadFile("gamedata.dat"),
            };
        }

        private static void Restore(Saved saved)
        {
            Run(() =>
            {
                // SetStats writes the mask but does not change any unlock flag, so the flags are
                // copied back one by one afterwards.
                SetStats(saved.Stats[0], saved.Stats[1], saved.Stats[2], saved.Stats[3], saved.Stats[4]);
                foreach (var award in saved.Unlocked)
                    AwardmentManager.Instance.Awardments[award.Key].Unlocked = award.Value;
            });
            WriteFile("gamedata.dat", saved.File);
        }

        /// <summary>
        /// Returns values in the same order as the file's five ints, with the award mask last, so
        /// it can be compared directly with Ints.
        /// </summary>
        private static int[] Stats()
        {
            GameStatsManager stats = GameStatsManager.Instance;
            return new[]
            {
                stats.TotalJumps, stats.TotalStars, stats.TotalRealDeaths, stats.TotalStagesCompleted,
                AwardmentManager.Instance.AwardmentMask
            };
        }

        private static void SetStats(int jumps, int stars, int deaths, int stages, int mask)
        {
            GameStatsManager stats = GameStatsManager.Instance;
            stats.TotalJumps = jumps;
            stats.TotalStars = stars;
            stats.TotalRealDeaths = deaths;
            stats.TotalStagesCompleted = stages;
            AwardmentManager.Instance.AwardmentMask = mask;
        }

        private static void LockAll()
        {
            foreach (Awardment award in AwardmentManager.Instance.Awardments.Values)
                award.Unlocked = false;
        }

        private static AwardmentId[] UnlockedIds()
        {
            return AwardmentManager.Instance.Awardments.Values.Where(a => a.Unlocked)
                .Select(a => a.AwardmentId).OrderBy(id => id).ToArray();
        }

        /// <summary>
        /// Reads the five leading ints at offsets 0, 4, 8, 12 and 16 in the machine's byte order;
        /// the 16 digest bytes after them are not read.
        /// </summary>
        private static int[] Ints(byte[] data)
        {
            return Enumerable.Range(0, 5).Select(i => BitConverter.ToInt32(data, 4 * i)).ToArray();
        }
    }
}
