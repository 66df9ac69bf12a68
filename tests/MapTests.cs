/*
 * Checks the maps shipped under Content/Levels and the errors a faulty map raises. The first test
 * reads the folder's file names as level indexes, requires exactly 0 to 15 plus 100, and loads
 * every map through the shared fixture's services. The theory writes small faulty maps through
 * LevelRig and compares the exception message word for word. CheckpointTests starts a full game on
 * level 1, walks the player past a checkpoint, sends it to a spot where it dies, and checks that
 * the rebuilt level puts it back at the checkpoint.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Platformer.Tests
{
    public class MapTests : IClassFixture<GameFixture>
    {
        readonly TestGame game;

        public MapTests(GameFixture fixture)
        {
            game = fixture.Game;
        }

        [Fact]
        public void EveryMapInContentLevelsLoads()
        {
            string[] maps = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Content", "Levels"), "*.txt");
            // Each file name must be a bare integer, or int.Parse throws and the test fails;
            // sorting lets the comparison below ignore the order GetFiles returns.
            int[] indexes = maps.Select(m => int.Parse(Path.GetFileNameWithoutExtension(m))).OrderBy(i => i).ToArray();
            // Seventeen maps: 0 through 15, then 100, and nothing else.
            Assert.Equal(Enumerable.Range(0, 16).Concat(new[] { 100 }), indexes);

            foreach (string map in maps)
            {
                // Every map loads with index 0 and no checkpoint, so only its shape is checked: it
                // must have a player and be 15 tiles high.
                Level level = new Level(game.Services, map, Vector2.Zero, Vector2.Zero, false, false, 0);
                Assert.NotNull(level.Player);
                Assert.Equal(15, level.Height);
                level.Dispose();
            }
        }

        [Theory]
        [InlineData("The length of line 2 is different from all preceeding lines.", "S..X", "####.")]
        [InlineData("Unsupported tile type character '?' at position 1, 0.", "S?.X", "####")]
        [InlineData("A level must have a starting point.", "...X", "####")]
        [InlineData("A level may only have one starting point.", "S.SX", "####")]
        [InlineData("A level may only have one exit.", "S.XX", "####")]
        public void AMalformedMapIsRefusedWithItsReason(string message, params string[] rows)
        {
            // ThrowsAny accepts any exception type, so only the message ties each case to its
            // rule; in the first case row two has five characters against four, and in the second
            // the '?' sits at x 1, y 0.
            Exception error = Assert.ThrowsAny<Exception>(() => new LevelRig(game, 2, rows));
            Assert.Equal(message, error.Message);
        }
    }

    public class CheckpointTests
    {
        [Fact]
        public void WalkingPastLevelOnesFirstCheckpointUnlocksItAndADeathComesBackThere()
        {
            // Uses a game of its own, started by OnLevel on level 1 from a save, rather than the
            // shared fixture.
            using (TestGame game = TestGame.OnLevel(1))
            {
                game.Level.Player.Position = new Vector2(7323, 672);
                // Holding right for 1000 ms, twenty 50 ms steps, carries the player from this spot
                // over level 1's first checkpoint, which sets Activated but leaves Activated2
                // clear.
                VirtualGamePad.Press(Buttons.DPadRight);
                game.Run(1000);
                VirtualGamePad.Release(Buttons.DPadRight);
                Assert.True(game.Checkpoints[1].Activated);
                Assert.False(game.Checkpoints[1].Activated2);

                Level before = game.Level;
                // From here a death is expected: the level object is still the same 700 ms later,
                // and up to ten more steps give it time to be replaced.
                game.Level.Player.Position = new Vector2(7600, 800);
                game.Run(700);
                Assert.Same(before, game.Level);
                for (int i = 0; i < 10 && game.Level == before; i++)
                    game.Step();
                Assert.NotSame(before, game.Level);
                Assert.Equal(1, game.LevelIndex);
                // The new level is still index 1, and the player starts at the checkpoint's point,
                // the same vector PixelOf in PlayTests passes to the Level constructor.
                Assert.Equal(new Vector2(7323, 240), game.Level.Player.Position);
            }
        }
    }
}
