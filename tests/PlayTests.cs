/*
 * Builds small levels from the Field map and moves the player through LevelRig, reading back its
 * position, ground contact and sliding flag. Moves that depend on the level are tested by building
 * the same map under different indexes and comparing runs: Distance covers the X sprint, Slides
 * the double-tap slide and SecondJumpGain the double jump. PixelOf instead loads the real maps
 * from Content/Levels and renders one frame offscreen, checking tutorial hints and checkpoint
 * markers by a single pixel. Each helper disposes its rig, which also releases any button it held,
 * so the global pad starts clear for the next run.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Platformer.Tests
{
    /// <summary>
    /// The player's moves on levels built from small maps.
    /// </summary>
    public class PlayTests : IClassFixture<GameFixture>
    {
        /// <summary>
        /// Twenty columns by six rows: the start at column 1 of row 4, the exit at the far end of
        /// that row, a three-tile platform at columns 4 to 6 one row higher, and ground along the
        /// bottom.
        /// </summary>
        static readonly string[] Field =
        {
            "....................",
            "....................",
            "....................",
            "....---.............",
            ".S.................X",
            "####################",
        };

        readonly TestGame game;

        public PlayTests(GameFixture fixture)
        {
            game = fixture.Game;
        }

        [Fact]
        public void ThePlayerWalksJumpsAndLandsOnTilesAndOnPlatformsFromBelow()
        {
            using (LevelRig rig = new LevelRig(game, 2, Field))
            {
                // 200 ms lets the player settle; 96, 240 is where it then stands on the ground
                // under the start, and the X distances below are measured from that 96.
                rig.Run(200);
                Assert.Equal(new Vector2(96, 240), rig.Player.Position);

                rig.Hold(Buttons.DPadRight);
                rig.Run(600);
                rig.Let(Buttons.DPadRight);
                rig.Run(200);
                // A range is used because walking speeds up and slows down over frames; the height
                // is still the ground's 240.
                Assert.InRange(rig.Player.Position.X, 300, 380);
                Assert.Equal(240, rig.Player.Position.Y);

                // Up through the platform, then onto its top.
                rig.Hold(Buttons.A);
                // A full second covers both the jump and the landing; 144 is the platform's top,
                // 96 pixels above the ground.
                rig.Run(1000);
                rig.Let(Buttons.A);
                Assert.Equal(144, rig.Player.Position.Y);
                Assert.True(rig.Player.IsOnGround);

                // Off its end and back down to the ground.
                rig.Hold(Buttons.DPadRight);
                rig.Run(500);
                rig.Let(Buttons.DPadRight);
                // These 500 ms with no input allow for the fall.
                rig.Run(500);
                Assert.Equal(240, rig.Player.Position.Y);
            }
        }

        float Distance(int index, params Buttons[] buttons)
        {
            using (LevelRig rig = new LevelRig(game, index, Field))
            {
                // Settling first makes every run start standing at x 96; the buttons are then held
                // for 500 ms, ten steps, and the result is the X gained.
                rig.Run(100);
                foreach (Buttons button in buttons)
                    rig.Hold(button);
                rig.Run(500);
                return rig.Player.Position.X - 96;
            }
        }

        [Fact]
        public void XRunsOnOddLevelsOnly()
        {
            // Level 2 must give exactly the same distance with X held, while level 1 must beat
            // plain walking by more than 40 pixels.
            Assert.Equal(Distance(2, Buttons.DPadRight), Distance(2, Buttons.DPadRight, Buttons.X));
            Assert.True(Distance(1, Buttons.DPadRight, Buttons.X) > Distance(1, Buttons.DPadRight) + 40);
        }

        bool Slides(int index)
        {
            using (LevelRig rig = new LevelRig(game, index, Field))
            {
                // The tap sequence is X down for 100 ms while walking right, up for 100 ms, then
                // down again, with the check one 50 ms step later.
                rig.Run(100);
                rig.Hold(Buttons.DPadRight);
                rig.Hold(Buttons.X);
                rig.Run(100);
                rig.Let(Buttons.X);
                rig.Run(100);
                rig.Hold(Buttons.X);
                rig.Run(50);
                return rig.Player.IsSliding;
            }
        }

        [Fact]
        public void ADoubleTapOfXWhileMovingSlidesOnOddLevelsFromThree()
        {
            // Levels 3 and 13 slide; level 1 is odd but below three, and level 4 is even.
            Assert.True(Slides(3));
            Assert.True(Slides(13));
            Assert.False(Slides(1));
            Assert.False(Slides(4));
        }

        float SecondJumpGain(int index)
        {
            using (LevelRig rig = new LevelRig(game, index, Field))
            {
                rig.Run(100);
                // A is held 300 ms for the first jump and released, and 100 ms later, with the
                // player still in the air, its Y is recorded before A goes down again.
                rig.Hold(Buttons.A);
                rig.Run(300);
                rig.Let(Buttons.A);
                rig.Run(100);
                float before = rig.Player.Position.Y;
                rig.Hold(Buttons.A);
                float highest = before;
                for (int i = 0; i < 6; i++)
                {
                    rig.Run(50);
                    // Screen Y grows downward, so the highest point is the smallest Y across six
                    // 50 ms steps, and the gain is how far that lies above the recorded Y.
                    highest = System.Math.Min(highest, rig.Player.Position.Y);
                }
                return before - highest;
            }
        }

        [Fact]
        public void TheDoubleJumpStartsAtLevelFive()
        {
            // On level 5 the second press lifts the player more than 50 pixels; on level 4 it must
            // not lift it at all.
            Assert.True(SecondJumpGain(5) > 50);
            Assert.True(SecondJumpGain(4) < 1);
        }

        /// <summary>
        /// Draws a level of Content/Levels with the camera following the player to the given
        /// place and reads one pixel of the screen.
        /// </summary>
        Color PixelOf(int index, bool checkpointReached, float playerX, int x, int y)
        {
            string map = Path.Combine(AppContext.BaseDirectory, "Content", "Levels", index + ".txt");
            // The map comes from the shipped files, with checkpointReached passed through; Index
            // is set again after construction, as LevelRig does, and the player is placed at
            // playerX so the camera follows it there.
            Level level = new Level(game.Services, map, new Vector2(7323, 240), new Vector2(16426, 192), checkpointReached, false, index);
            level.Index = index;
            level.Player.Position = new Vector2(playerX, 672);
            RenderTarget2D screen = new RenderTarget2D(game.GraphicsDevice, 1280, 720);
            game.GraphicsDevice.SetRenderTarget(screen);
            level.Draw(new GameTime(), new SpriteBatch(game.GraphicsDevice));
            // The render target is unbound before its pixel is read back, and the level is
            // disposed once the colour is copied out.
            game.GraphicsDevice.SetRenderTarget(null);
            Color[] pixel = new Color[1];
            screen.GetData(0, new Rectangle(x, y, 1, 1), pixel, 0, 1);
            level.Dispose();
            return pixel[0];
        }

        /// <summary>
        /// Each check compares two renders that differ in one thing, either the level or the
        /// checkpoint flag, so it holds whatever the sprites' exact colours are.
        /// </summary>
        [Fact]
        public void TutorialHintsAndCheckpointMarkersShowOnTheirLevel()
        {
            // Level 1's "Sprint" hint shows the X button at (428, 400); level 2 has none.
            Assert.NotEqual(PixelOf(2, false, 96, 440, 410), PixelOf(1, false, 96, 440, 410));
            // Level 1's first checkpoint is marked until it is reached.
            Assert.NotEqual(PixelOf(1, true, 7191, 920, 300), PixelOf(1, false, 7191, 920, 300));
        }
    }
}
