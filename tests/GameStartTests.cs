/*
 * Checks the first moments of a game: when level zero appears, which saved level a start loads,
 * and how the trial overrides that. Each save lives in a new folder of its own, so tests never see
 * each other's saves. The save file is read back as text to check the stored index.
 */
using System.IO;
using Xunit;

namespace Platformer.Tests
{
    public class GameStartTests
    {
        [Fact]
        public void AfterItsFirstSecondTheGameLoadsAndDrawsLevelZeroWhenNothingIsSaved()
        {
            using (TestGame game = new TestGame())
            {
                // Still no level at 900 but one by 1200, so the level loads once the game's first
                // second is over.
                game.Run(900);
                Assert.Null(game.Level);

                game.Run(300);
                Assert.NotNull(game.Level);
                Assert.Equal(0, game.LevelIndex);
                Assert.Equal(0, game.Level.Index);
                Assert.Equal(1280, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(720, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            }

            // At the game's own 60 frames a second, the first second is counted in full.
            using (TestGame game = new TestGame())
            {
                game.Field<Timer>("loadTimer").RestartTimer();
                // 61 steps of a sixtieth of a second make a little over one second on the
                // restarted load timer.
                for (int frame = 0; frame < 61; frame++)
                    game.Step(game.TargetElapsedTime);
                Assert.NotNull(game.Level);
            }
        }

        [Fact]
        public void TheSavedLevelIsLoadedAtTheNextStartOnceTheGameIsBought()
        {
            string folder = TestGame.NewSaveFolder();
            using (TestGame game = new TestGame(folder, trial: false))
            {
                game.Start();
                Assert.Equal(0, game.LevelIndex);
                // The exit saves the level that follows.
                game.Level.Player.Position = new Microsoft.Xna.Framework.Vector2(64 * 113 + 32, 672);
                game.Run(2000);
                Assert.Equal(1, game.LevelIndex);
            }
            // The save holds 0, the level finished, and the next start loads the level after it,
            // 1.
            Assert.Equal("0", SavedIndex(folder));

            using (TestGame game = new TestGame(folder, trial: false))
            {
                game.Start();
                Assert.Equal(1, game.LevelIndex);
            }
        }

        [Fact]
        public void TheTrialGoesBackToLevelZeroInItsSecondSecondAndLeavesTheSaveAlone()
        {
            string folder = TestGame.NewSaveFolder();
            TestGame.WriteSave(folder, 3);

            using (TestGame game = new TestGame(folder))
            {
                game.Start();
                // A saved 3 starts on the level after it, 4, before the trial takes the game back
                // to 0.
                Assert.Equal(4, game.LevelIndex);
                game.Run(1000);
                Assert.Equal(0, game.LevelIndex);
            }
            // The trial's return to level 0 does not write the save.
            Assert.Equal("3", SavedIndex(folder));
        }

        static string SavedIndex(string folder)
        {
            string text = File.ReadAllText(TestGame.SaveFileIn(folder));
            // Takes the first number written between int tags, with an optional minus sign.
            return System.Text.RegularExpressions.Regex.Match(text, "<int>(-?[0-9]+)</int>").Groups[1].Value;
        }
    }
}
