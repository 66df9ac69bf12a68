/*
 * Drives the pause screen with button presses on games started by TestGame.OnLevel, each test
 * owning its game and save folder. Tap holds buttons for one step and releases them for another.
 * The tests chain taps, Start to open the menu and then a face or shoulder button to act, and
 * afterwards read the level's Paused flag, the media player's state, the level index, the
 * checkpoints and the save file.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Platformer.Tests
{
    /// <summary>
    /// The pause menu, worked through the virtual pad as a player works a controller.
    /// </summary>
    public class PauseMenuTests
    {
        /// <summary>
        /// Pressing every button before the single Step makes both shoulders arrive in the same
        /// frame; the release and second Step leave all buttons up, so a following Tap of the same
        /// button goes down from released.
        /// </summary>
        static void Tap(TestGame game, params Buttons[] buttons)
        {
            foreach (Buttons button in buttons)
                VirtualGamePad.Press(button);
            game.Step();
            foreach (Buttons button in buttons)
                VirtualGamePad.Release(button);
            game.Step();
        }

        [Fact]
        public void StartPausesAndASecondPressUnpauses()
        {
            using (TestGame game = TestGame.OnLevel(1))
            {
                Assert.False(game.Level.Paused);
                Tap(game, Buttons.Start);
                Assert.True(game.Level.Paused);
                Tap(game, Buttons.Start);
                Assert.False(game.Level.Paused);
            }
        }

        [Fact]
        public void BOnThePauseScreenTurnsTheMusicOffForThisLevelAndTheNext()
        {
            using (TestGame game = TestGame.OnLevel(1))
            {
                // The game OnLevel starts already has its music playing when the level comes up.
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Tap(game, Buttons.Start);
                Tap(game, Buttons.B);
                Assert.False(game.Level.Player.MusicPlaying);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);

                Tap(game, Buttons.Start);
                // The middle of tile column 267 with 64-pixel tiles; two seconds from there end
                // level 1, and the music must stay off on level 2 without another press of B.
                game.Level.Player.Position = new Vector2(267 * 64 + 32, 672);
                game.Run(2000);
                Assert.Equal(2, game.LevelIndex);
                Assert.False(game.Level.Player.MusicPlaying);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
            }
        }

        [Fact]
        public void LeftAndRightBumpersOnThePauseScreenStartANewGameWithoutCheckpoints()
        {
            using (TestGame game = TestGame.OnLevel(3))
            {
                // Set by hand so the test can see the new game clear it.
                game.Checkpoints[3].Activated = true;
                Tap(game, Buttons.Start);
                Tap(game, Buttons.LeftShoulder, Buttons.RightShoulder);
                Assert.Equal(0, game.LevelIndex);
                Assert.False(game.Checkpoints[3].Activated);
                // OnLevel stores the index before the level, so -1 is the save for a new game from
                // level 0.
                Assert.Contains("<int>-1</int>", System.IO.File.ReadAllText(game.SaveFile));
            }
        }

        [Fact]
        public void YOnThePauseScreenEndsTheGame()
        {
            using (TestGame game = TestGame.OnLevel(1))
            {
                // Y must not quit while the pause screen is closed; the same press is then tried
                // on a fresh game with the menu open.
                Tap(game, Buttons.Y);
                Assert.False(game.Ends());
            }
            using (TestGame game = TestGame.OnLevel(1))
            {
                Tap(game, Buttons.Start);
                Tap(game, Buttons.Y);
                Assert.True(game.Ends());
            }
        }
    }
}
