using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// A value type, so each copy carries its own frame and timer. Keep it in a field and call
    /// methods on that field, or the advance is lost.
    /// </summary>
    struct AnimationPlayer
    {
        /// <summary>
        /// Gets the animation which is currently playing.
        /// </summary>
        public Animation Animation
        {
            get { return animation; }
        }
        Animation animation;

        /// <summary>
        /// Gets the index of the current frame in the animation.
        /// </summary>
        public int FrameIndex
        {
            get { return frameIndex; }
        }
        int frameIndex;
        /// <summary>
        /// Gets the origin at the bottom center of each frame.
        /// </summary>
        public Vector2 Origin
        {
            // Bottom centre of one square frame: a 48-pixel-high texture gives (24, 48).
            get { return new Vector2(Animation.FrameWidth / 2.0f, Animation.FrameHeight); }
        }
        /// <summary>
        /// Begins or continues playback of an animation.
        /// </summary>
        public void PlayAnimation(Animation animation)
        {
            // If this animation is already running, do not restart it.
            if (Animation == animation)
                return;


            // A different animation always starts at frame 0 with a cleared timer.
            this.animation = animation;
            this.frameIndex = 0;
            this.time = 0.0f;
        }
        float time;
        /// <summary>
        /// Draws the current frame of the animation.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects, 
            bool paused, Color color)
        {
            // Throws rather than draws when nothing has been played. Frames are square, with a
            // side equal to the texture height, laid out left to right: frame 3 of a 64-pixel-high
            // sheet starts at x = 192.
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");
            if (!paused) //only update the timer and anim frames IFF we're not paused
            {
                // Process passing time.
                time += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // A loop, so one long frame can skip several frames, and the remainder carries
                // over. FrameTime 0.1 with 0.25 s elapsed advances two frames and leaves 0.05 s.
                while (time > Animation.FrameTime)
                {
                    time -= Animation.FrameTime;
                    // Advance the frame index; looping or clamping as appropriate.
                    if (Animation.IsLooping)
                    {
                        frameIndex = (frameIndex + 1) % Animation.FrameCount;
                    }
                    else
                    {
                        frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                    }
                }
            }
            // Calculate the source rectangle of the current frame.
            Rectangle source = new Rectangle(FrameIndex * Animation.Texture.Height,
                0, Animation.Texture.Height, Animation.Texture.Height);
            // Draw the animation sprite
            spriteBatch.Draw(Animation.Texture, position, source, color, 0.0f, Origin, 1.0f, spriteEffects, 0.0f);
        }

        /// <summary>
        /// Draws a single frame of a whole animation. Used for the enemies.
        /// </summary>
        public void DrawStatic(SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects, Color colorToUse, Color colorize)
        {
            // Draws the whole texture, anchored at its bottom centre. The overlay uses the same
            // origin so the two line up, and it is skipped when absent.
            spriteBatch.Draw(Animation.Texture, position, null, colorToUse, 0.0f,
                new Vector2(Animation.Texture.Width / 2f, Animation.Texture.Height), 1.0f, spriteEffects, 0.0f);

            if (Animation.ColorizedTexture != null)
            {
                spriteBatch.Draw(Animation.ColorizedTexture, position, null, colorize, 0.0f,
                    new Vector2(Animation.Texture.Width / 2f, Animation.Texture.Height), 1.0f, spriteEffects, 0.0f);

            }
        }
    }
}
