/*
 * Tests single rules of Level, AnimationPlayer, Layer and Projectile in isolation, using the
 * fixture's shared game only for its services and graphics device. Level rules are read from a
 * four-by-two map built through LevelRig, and animation frames come from a blank 32 by 8 sheet.
 * Layer drawing uses SegmentContent, which serves solid-coloured textures in place of content
 * files, and reads back an 8 by 1 render target pixel by pixel. The projectile is updated with
 * hand-made GameTime values and checked after each half second.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Platformer.Tests
{
    /// <summary>
    /// The rules the jobs rest on: fades, the grid's edges, animation frames, background
    /// segments and projectiles.
    /// </summary>
    public class RuleTests : IClassFixture<GameFixture>
    {
        readonly TestGame game;

        public RuleTests(GameFixture fixture)
        {
            game = fixture.Game;
        }

        [Fact]
        public void AdjustFadeMovesTheAlphaAndStopsAtZeroAndFullInsteadOfWrapping()
        {
            using (LevelRig rig = new LevelRig(game, 2, "S..X", "####"))
            {
                Color color = new Color(10, 20, 30, 100);
                // Only the alpha moves: 100 plus 3 gives 103 with red, green and blue kept, and
                // 100 minus 3 gives 97.
                Assert.Equal(new Color(10, 20, 30, 103), rig.Level.AdjustFade(3, color));
                Assert.Equal(97, rig.Level.AdjustFade(-3, color).A);
                // 250 plus 10 stops at 255 and 5 minus 10 stops at 0, rather than wrapping round
                // the byte; a step of 0 returns the colour unchanged.
                Assert.Equal(255, rig.Level.AdjustFade(10, new Color(0, 0, 0, 250)).A);
                Assert.Equal(0, rig.Level.AdjustFade(-10, new Color(0, 0, 0, 5)).A);
                Assert.Equal(color, rig.Level.AdjustFade(0, color));
            }
        }

        [Fact]
        public void OutsideTheGridTheSidesAreWallsAndAboveAndBelowAreOpen()
        {
            using (LevelRig rig = new LevelRig(game, 2, "S..X", "####"))
            {
                // The map is 4 wide and 2 high, so x -1 and x 4 lie just past the sides and count
                // as walls, while y -1 and y 2 lie above and below the map and count as open.
                Assert.Equal(TileCollision.Impassable, rig.Level.GetCollision(-1, 0));
                Assert.Equal(TileCollision.Impassable, rig.Level.GetCollision(4, 0));
                Assert.Equal(TileCollision.Passable, rig.Level.GetCollision(0, -1));
                Assert.Equal(TileCollision.Passable, rig.Level.GetCollision(0, 2));
                // A tile in range is still read from the map: the ground row's first '#' is
                // impassable.
                Assert.Equal(TileCollision.Impassable, rig.Level.GetCollision(0, 1));
            }
        }

        /// <summary>
        /// One AnimationPlayer serves every entry, so each value in seconds is one frame's elapsed
        /// time added to the time before it; the total time stays zero, and the frame index is read
        /// after each Draw.
        /// </summary>
        static int[] Frames(Texture2D sheet, bool looping, params double[] seconds)
        {
            SpriteBatch spriteBatch = new SpriteBatch(sheet.GraphicsDevice);
            AnimationPlayer player = new AnimationPlayer();
            player.PlayAnimation(new Animation(sheet, null, 0.1f, looping));
            int[] frames = new int[seconds.Length];
            spriteBatch.Begin();
            for (int i = 0; i < seconds.Length; i++)
            {
                GameTime time = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds[i]));
                player.Draw(time, spriteBatch, Vector2.Zero, SpriteEffects.None, false, Color.White);
                frames[i] = player.FrameIndex;
            }
            spriteBatch.End();
            return frames;
        }

        [Fact]
        public void AnAnimationAdvancesAFrameEachFrameTimeThenLoopsOrHoldsItsLastFrame()
        {
            // Four square frames of 8 pixels.
            Texture2D sheet = new Texture2D(game.GraphicsDevice, 32, 8);
            // With 0.1 s per frame and four frames, the running time gives frame 0 at 0.05 s,
            // frame 2 at 0.25 s and frame 3 at 0.35 s, and at 0.55 s the loop wraps to frame 1.
            Assert.Equal(new[] { 0, 2, 3, 1 }, Frames(sheet, true, 0.05, 0.2, 0.1, 0.2));
            // Without looping, 0.25 s gives frame 2 and 0.35 s gives frame 3, and at 0.85 s it
            // stays on frame 3, the last one.
            Assert.Equal(new[] { 2, 3, 3 }, Frames(sheet, false, 0.25, 0.1, 0.5));
        }

        /// <summary>
        /// Hands a layer plain one-pixel-high textures: each segment of the base in a colour of
        /// its own, the colour and brighten overlays clear.
        /// </summary>
        class SegmentContent : ContentManager
        {
            static readonly Color[] segments = { Color.Red, Color.Lime, Color.Blue };

            public SegmentContent(IServiceProvider services)
                : base(services)
            {
            }

            public override T Load<T>(string assetName)
            {
                Texture2D texture = new Texture2D(((IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice, 4, 1);
                // Base segments are told apart by the digit ending their asset name, which picks
                // red, lime or blue, so only the digits 0 to 2 have colours; any other asset gets
                // a clear fill, so only the base colours reach the target.
                Color fill = assetName.StartsWith("base") ? segments[assetName[assetName.Length - 1] - '0'] : Color.Transparent;
                texture.SetData(new[] { fill, fill, fill, fill });
                // The boxing cast lets the generic method return the texture; it only succeeds
                // when T is Texture2D.
                return (T)(object)texture;
            }
        }

        Color[] DrawLayer(float cameraPosition, float scrollRate)
        {
            Layer layer = new Layer(new SegmentContent(game.Services), "base", "color", "brighten", scrollRate);
            RenderTarget2D target = new RenderTarget2D(game.GraphicsDevice, 8, 1);
            SpriteBatch spriteBatch = new SpriteBatch(game.GraphicsDevice);
            game.GraphicsDevice.SetRenderTarget(target);
            game.GraphicsDevice.Clear(Color.Black);
            // The target is cleared to black first, so columns that no segment covers read back
            // black; non-premultiplied blending keeps the clear overlays from changing the segment
            // colours beneath them.
            spriteBatch.Begin(blendState: BlendState.NonPremultiplied);
            layer.Draw(spriteBatch, cameraPosition, Color.White, Color.White, Color.White, false);
            spriteBatch.End();
            game.GraphicsDevice.SetRenderTarget(null);
            Color[] pixels = new Color[8];
            target.GetData(pixels);
            return pixels;
        }

        [Fact]
        public void ALayerDrawsTheSegmentUnderItsScrolledCameraAndTheNextAfterIt()
        {
            Color red = Color.Red, lime = Color.Lime, blue = Color.Blue, black = Color.Black;
            // Each segment is 4 pixels wide, so at camera 0 the first fills columns 0 to 3 and the
            // second fills 4 to 7.
            Assert.Equal(new[] { red, red, red, red, lime, lime, lime, lime }, DrawLayer(0, 1));
            // 10 pixels in, the third segment shows its last two columns, then the first comes round.
            Assert.Equal(new[] { blue, blue, red, red, red, red, black, black }, DrawLayer(10, 1));
            // At half the camera's speed the same camera scrolls only 5 pixels.
            Assert.Equal(new[] { lime, lime, lime, blue, blue, blue, blue, black }, DrawLayer(10, 0.5f));
        }

        [Fact]
        public void AProjectileFadesAsItFliesAndStopsWhenItsTimeIsUp()
        {
            // Starts at x 500 flying left, with 2000 as the third argument and a blank 16 by 16
            // texture.
            Projectile projectile = new Projectile(new Vector2(500, 100), new Vector2(-1, 0), 2000, new Texture2D(game.GraphicsDevice, 16, 16));
            projectile.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(500)));
            // After one 500 ms update it is partly faded, at alpha 191, and still active, with its
            // bounds at x 337.
            Assert.Equal(191, projectile.ProjectileColor.A);
            Assert.Equal(337, projectile.Bounds.X);
            Assert.True(projectile.IsActive);

            // Three more updates bring the total to 2000 ms, matching the third constructor
            // argument, after which it is inactive and fully clear.
            for (int i = 0; i < 3; i++)
                projectile.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(500)));
            Assert.False(projectile.IsActive);
            Assert.Equal(0, projectile.ProjectileColor.A);
            // The final X is 325 pixels left of where it stood after the first update.
            Assert.Equal(337 - 325 * 1, projectile.Bounds.X);
        }
    }
}
