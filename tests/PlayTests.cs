using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Platformer.Tests
{
    /// <summary>
    /// The player's moves on levels built from small maps.
    /// </summary>
    public class PlayTests : IClassFixture<GameFixture>
    {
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
                rig.Run(200);
                Assert.Equal(new Vector2(96, 240), rig.Player.Position);

                rig.Hold(Buttons.DPadRight);
                rig.Run(600);
                rig.Let(Buttons.DPadRight);
                rig.Run(200);
                Assert.InRange(rig.Player.Position.X, 300, 380);
                Assert.Equal(240, rig.Player.Position.Y);

                // Up through the platform, then onto its top.
                rig.Hold(Buttons.A);
                rig.Run(1000);
                rig.Let(Buttons.A);
                Assert.Equal(144, rig.Player.Position.Y);
                Assert.True(rig.Player.IsOnGround);

                // Off its end and back down to the ground.
                rig.Hold(Buttons.DPadRight);
                rig.Run(500);
                rig.Let(Buttons.DPadRight);
                rig.Run(500);
                Assert.Equal(240, rig.Player.Position.Y);
            }
        }

        float Distance(int index, params Buttons[] buttons)
        {
            using (LevelRig rig = new LevelRig(game, index, Field))
            {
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
            Assert.Equal(Distance(2, Buttons.DPadRight), Distance(2, Buttons.DPadRight, Buttons.X));
            Assert.True(Distance(1, Buttons.DPadRight, Buttons.X) > Distance(1, Buttons.DPadRight) + 40);
        }

        bool Slides(int index)
        {
            using (LevelRig rig = new LevelRig(game, index, Field))
            {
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
                    highest = System.Math.Min(highest, rig.Player.Position.Y);
                }
                return before - highest;
            }
        }

        [Fact]
        public void TheDoubleJumpStartsAtLevelFive()
        {
            Assert.True(SecondJumpGain(5) > 50);
            Assert.True(SecondJumpGain(4) < 1);
        }
    }
}
