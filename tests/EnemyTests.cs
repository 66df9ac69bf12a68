/*
 * Builds small levels from rows of text on one shared test game, runs each for a set span of game
 * time, then checks enemy behaviour and the player's coma meter. The checks read enemy positions,
 * the enemies' Dead and Dying flags, the player's IsAlive and the alpha byte of its coma colour.
 * Tests place the player by setting its position directly instead of steering it. Each rig sits in
 * a using block, so it is disposed before another test reuses the fixture's game.
 */
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

namespace Platformer.Tests
{
    /// <summary>
    /// xUnit makes one GameFixture for the whole class and hands it to each test's constructor, so
    /// every test here runs on the same game.
    /// </summary>
    public class EnemyTests : IClassFixture<GameFixture>
    {
        readonly TestGame game;

        public EnemyTests(GameFixture fixture)
        {
            game = fixture.Game;
        }

        [Fact]
        public void AWalkerTurnsAtAWallAndAtAGap()
        {
            using (LevelRig rig = new LevelRig(game, 2,
                "....................",
                "S........#..A......X",
                "###......########..."))
            {
                Enemy walker = rig.Level.enemies[0];
                float least = walker.Position.X, most = walker.Position.X;
                // 240 runs of 50 add up to twelve seconds, long enough for the walker to reach
                // both ends; only the extremes seen over the run are checked.
                for (int i = 0; i < 240; i++)
                {
                    rig.Run(50);
                    least = System.Math.Min(least, walker.Position.X);
                    most = System.Math.Max(most, walker.Position.X);
                }
                // Between the wall's right side and the gap's left edge, having gone both ways.
                Assert.InRange(least, 640, 700);
                // The bounds fit columns 64 pixels wide: the wall in column 9 ends at 640, and the
                // floor stops after column 16, at 1088.
                Assert.InRange(most, 1000, 1088);
            }
        }

        [Fact]
        public void StompingEnemyZeroKillsItWhileWalkingIntoItKillsThePlayer()
        {
            using (LevelRig rig = new LevelRig(game, 2,
                "....................",
                "....................",
                "S.....A.....A......X",
                "####################"))
            {
                Enemy stomped = rig.Level.enemies[0];
                // Dropped from 100 pixels straight above the first enemy, the player lands on it
                // from above.
                rig.Player.Position = stomped.Position - new Vector2(0, 100);
                rig.Run(400, 16);
                Assert.True(stomped.Dead);
                Assert.True(rig.Player.IsAlive);

                Enemy other = rig.Level.enemies[1];
                // At the same height and 20 pixels to one side, the touch comes from the side; 16
                // of game time is enough for it to count.
                rig.Player.Position = other.Position - new Vector2(20, 0);
                rig.Run(16, 16);
                Assert.False(rig.Player.IsAlive);
                Assert.False(other.Dead);
            }
        }

        [Fact]
        public void AFloatingEnemyCarriesThePlayer()
        {
            using (LevelRig rig = new LevelRig(game, 2,
                "....................",
                "....................",
                "....................",
                "..........D.........",
                "....................",
                "S..................X",
                "####################"))
            {
                Enemy platform = rig.Level.enemies[0];
                // Set 90 pixels above the floating enemy, the player falls onto it.
                rig.Player.Position = platform.Position - new Vector2(0, 90);
                float startX = rig.Player.Position.X;
                rig.Run(1000, 16);
                Assert.True(rig.Player.IsAlive);
                // An exact match with 96 above the enemy means the player rests on it with no gap
                // or sinking left over.
                Assert.Equal(platform.Position.Y - 96, rig.Player.Position.Y);
                // A drift of 80 to 130 pixels to the left shows the player moved with the enemy
                // instead of standing still.
                Assert.InRange(startX - rig.Player.Position.X, 80, 130);
            }
        }

        [Fact]
        public void TheShooterFiresAProjectileThatKills()
        {
            using (LevelRig rig = new LevelRig(game, 2,
                "....................",
                "....................",
                "S.....K............X",
                "####################"))
            {
                // Alive at 3.9 seconds and dead by 5.4, so the shot lands in that window; the
                // shooter is still alive afterwards.
                rig.Run(3900);
                Assert.True(rig.Player.IsAlive);
                rig.Run(1500);
                Assert.False(rig.Player.IsAlive);
                Assert.False(rig.Level.enemies[0].Dead);
            }
        }
    }

    /// <summary>
    /// Every test uses one field with the player and two enemies, and reads the coma level as the
    /// alpha byte of the player's coma colour.
    /// </summary>
    public class ComaTests : IClassFixture<GameFixture>
    {
        static readonly string[] Field =
        {
            "....................",
            "S...........A.....AX",
            "####################",
        };

        readonly TestGame game;

        public ComaTests(GameFixture fixture)
        {
            game = fixture.Game;
        }

        /// <summary>
        /// Builds the field under the given level index, runs it for one second and returns the
        /// coma alpha.
        /// </summary>
        byte AlphaAfterASecond(int index)
        {
            using (LevelRig rig = new LevelRig(game, index, Field))
            {
                rig.Run(1000);
                return rig.Player.comaColor.A;
            }
        }

        [Fact]
        public void TheComaRisesOnOddLevelsButFifteen()
        {
            // The levels where the alpha stays at 20 show that 20 is its start; on rising levels
            // it gains 5 to 8 in the first second.
            Assert.InRange(AlphaAfterASecond(1), 25, 28);
            Assert.InRange(AlphaAfterASecond(13), 25, 28);
            Assert.Equal(20, AlphaAfterASecond(2));
            Assert.Equal(20, AlphaAfterASecond(15));
        }

        [Fact]
        public void AKilledEnemyLowersTheComaByFiftyButNotBelowTwenty()
        {
            using (LevelRig rig = new LevelRig(game, 1, Field))
            {
                // Starting at 100 lets the drop of 50 land above the floor of 20.
                rig.Player.comaColor.A = 100;
                rig.Level.enemies[0].KillSelf();
                // Late in the burst its puffs drift toward the player, a fifth of a pixel a frame.
                rig.Run(250, 16);
                // The particles field is private, so reflection reads it; every puff must move at
                // 0.2, to three decimal places.
                Particle[] puffs = (Particle[])typeof(Enemy).GetField("particles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rig.Level.enemies[0]);
                foreach (Particle puff in puffs)
                    Assert.Equal(0.2f, puff.Velocity.Length(), 3);
                // The drop is checked only once the dying phase has ended, polled 50 at a time.
                while (rig.Level.enemies[0].Dying)
                    rig.Run(50);
                Assert.Equal(50, rig.Player.comaColor.A);

                // 40 less 50 would go below the floor, so the result must be held at 20.
                rig.Player.comaColor.A = 40;
                rig.Level.enemies[1].KillSelf();
                while (rig.Level.enemies[1].Dying)
                    rig.Run(50);
                Assert.Equal(20, rig.Player.comaColor.A);
            }
        }

        [Fact]
        public void AFullComaKillsThePlayer()
        {
            using (LevelRig rig = new LevelRig(game, 1, Field))
            {
                // At the 5 to 8 a second seen on level 1, the last step to 255 takes 125 to 200 of
                // game time, so the player lives through 100 and is dead by 300.
                rig.Player.comaColor.A = 254;
                rig.Run(100);
                Assert.True(rig.Player.IsAlive);
                rig.Run(200);
                Assert.False(rig.Player.IsAlive);
            }
        }
    }
}
