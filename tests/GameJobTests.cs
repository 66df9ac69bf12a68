/*
 * Runs whole games instead of single levels, stepping them for set spans of game time to check the
 * jobs PlatformerGame does around its levels. These cover the intro on level zero, the restart
 * after a death, scoring and saving at the exit, wrapping after the last level, ambient sound, and
 * the end of the trial. Timers inside the game are read, and sometimes set, by name through the
 * test game's Field helper, so a test can check a wait or skip it without running it out.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Platformer.Tests
{
    /// <summary>
    /// Jobs that PlatformerGame runs around its levels, stepped frame by frame.
    /// </summary>
    public class GameJobTests
    {
        [Fact]
        public void TheLevelZeroIntroHoldsInputForTenSecondsAndThenEnds()
        {
            using (TestGame game = new TestGame(trial: false))
            {
                game.Start();
                Assert.Equal(0, game.LevelIndex);
                // The virtual pad is one static device shared by every game, so the button is
                // released in finally to keep it from staying held into later tests.
                VirtualGamePad.Press(Buttons.DPadRight);
                try
                {
                    // At nine seconds the intro still keeps the player at 96 despite the held pad;
                    // by ten and a half seconds the input moves it.
                    game.Run(9000);
                    Assert.True(game.Level.StartingFirstLevel);
                    Assert.Equal(96, game.Level.Player.Position.X);

                    game.Run(1500);
                    Assert.True(game.Level.Player.Position.X > 96);

                    game.Run(6000);
                    Assert.False(game.Level.StartingFirstLevel);
                }
                finally
                {
                    VirtualGamePad.Release(Buttons.DPadRight);
                }
            }
        }

        [Fact]
        public void FallingOutOfTheLevelKillsAndTheLevelRestartsAtItsStart()
        {
            using (TestGame game = TestGame.OnLevel(2))
            {
                Level before = game.Level;
                Vector2 start = before.Player.Position;
                // 760 is below the level, so a single step is enough for the fall to kill.
                before.Player.Position = new Vector2(150, 760);
                game.Step();
                Assert.False(before.Player.IsAlive);
                Assert.True(game.Field<Timer>("playerDyingTimer").TimeElapsed < 2000);

                // The restart comes between 700 and 900 after the death: first the same Level
                // object remains, then a new one on index 2 with the player back at its start.
                game.Run(700);
                Assert.Same(before, game.Level);
                game.Run(200);
                Assert.NotSame(before, game.Level);
                Assert.Equal(2, game.LevelIndex);
                Assert.Equal(start, game.Level.Player.Position);
            }
        }

        [Fact]
        public void ReachingTheExitScoresTheTimeLeftThenLoadsAndSavesTheNextLevel()
        {
            using (TestGame game = TestGame.OnLevel(1))
            {
                Level before = game.Level;
                // The centre of column 267, with columns 64 pixels wide, puts the player on the
                // exit.
                before.Player.Position = new Vector2(267 * 64 + 32, 672);
                game.Step();
                Assert.True(before.ReachedExit);

                game.Run(2000);
                Assert.Equal(2, game.LevelIndex);
                Assert.True(before.Score > 0);
                // Five points for each second between 120 and the time remaining: with 30 seconds
                // left, that is 450.
                Assert.Equal(5 * (120 - before.TimeRemaining.TotalSeconds), before.Score);
                // The save holds 1, the level just finished, while the game has already moved on
                // to 2.
                Assert.Contains("<int>1</int>", File.ReadAllText(game.SaveFile));
                Assert.True(game.Field<Timer>("savedMsgTimer").TimeElapsed < 2000);
            }
        }

        [Fact]
        public void AfterTheLastLevelTheGameGoesBackToLevelZero()
        {
            using (TestGame game = TestGame.OnLevel(15))
            {
                // Level 15 is the last one, so finishing it wraps the index back to 0.
                game.Level.Player.Position = new Vector2(193 * 64 + 32, 672);
                game.Run(2000);
                Assert.Equal(0, game.LevelIndex);
            }
        }

        [Fact]
        public void TheAmbientSoundFollowsTheLevel()
        {
            using (TestGame game = new TestGame())
            {
                // Each sound is a name and a volume; only these indices are checked, and asking
                // for 1 again after 100 shows that the answer depends on the index alone.
                const string Silence = "", LightRain = "rain 0.045", HeavyRain = "rain 0.08", Birds = "birds 0.075", Wind = "wind 0.09";
                Assert.Equal(Wind, game.AmbientSoundFor(0));
                Assert.Equal(Wind, game.AmbientSoundFor(1));
                Assert.Equal(Silence, game.AmbientSoundFor(2));
                Assert.Equal(LightRain, game.AmbientSoundFor(3));
                Assert.Equal(HeavyRain, game.AmbientSoundFor(4));
                Assert.Equal(HeavyRain, game.AmbientSoundFor(8));
                Assert.Equal(LightRain, game.AmbientSoundFor(9));
                Assert.Equal(Birds, game.AmbientSoundFor(10));
                Assert.Equal(Birds, game.AmbientSoundFor(49));
                Assert.Equal(Silence, game.AmbientSoundFor(100));
                Assert.Equal(Wind, game.AmbientSoundFor(1));
            }
        }

        [Fact]
        public void TheTrialEndsOnLevelHundredWhereNobodyMayBuyAndDyingQuits()
        {
            using (TestGame game = new TestGame())
            {
                game.Start();
                game.Run(2000);
                // 10 short of 360000, so the next step crosses the limit and the trial sends the
                // game to level 100.
                game.Field<Timer>("trialCheckTimer").TimeElapsed = 359990;
                game.Step();
                Assert.Equal(100, game.LevelIndex);

                Timer notAllowed = game.Field<Timer>("notAllowedTimer");
                Assert.True(notAllowed.TimeElapsed > 5000);
                game.Level.Player.Position = new Vector2(37 * 64 + 32, 672);
                game.Step();
                Assert.True(game.Level.buyGame);
                // The stub's Gamer has nobody signed in who could buy, so the request to buy
                // restarts the not-allowed message timer.
                game.Step();
                Assert.True(notAllowed.TimeElapsed < 5000);

                // A fall on the trial's last level ends the game instead of restarting the level.
                game.Level.Player.Position = new Vector2(96, 760);
                game.Run(1000);
                Assert.True(game.Ends());
            }
        }
    }
}
