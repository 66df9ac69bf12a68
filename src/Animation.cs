using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// Stores a bunch of frames which represent an animation.
    /// Can share a Texture.
    /// </summary>
    class Animation
    {
        /// <summary>
        /// Gets the texture that this animation is drawn from.
        /// </summary>
        public Texture2D Texture
        {
            get { return texture; }
        }

        Texture2D texture;

        /// <summary>
        /// May be null, in which case DrawStatic draws only the base texture.
        /// </summary>
        public Texture2D ColorizedTexture
        {
            get { return colorizedTexture; }
        }

        Texture2D colorizedTexture;

        /// <summary>
        /// Gets the amount of time in seconds that each frame lasts.
        /// </summary>
        public float FrameTime
        {
            get { return frameTime; }
            set { frameTime = value; }
        }

        float frameTime;


        /// <summary>
        /// Gets a bool indicating if the animation is looping or not.
        /// </summary>
        public bool IsLooping
        {
            get { return isLooping; }
        }

        bool isLooping;

        /// <summary>
        /// Gets the number of frames in the animation.
        /// </summary>
        public int FrameCount
        {
            // Frames are square, with a side equal to the height, so a 480 by 48 texture holds 10
            // frames.
            get { return Texture.Width/ FrameWidth; }
        }

        /// <summary>
        /// Gets the size in pixels of the current frame.
        /// </summary>
        public int FrameWidth
        {
            get
            {
                // Assume square frames.
                return Texture.Height;
            }
        }
        /// <summary>
        /// Gets the height in pixels of the current frame.
        /// </summary>
        public int FrameHeight
        {
            get { return Texture.Height; }
        }

        /// <summary>
        /// Constructs a new animation.
        /// </summary>
        public Animation(Texture2D texture, Texture2D colorizedTexture, float frameTime, bool isLooping)
        {
            this.texture = texture;
            this.colorizedTexture = colorizedTexture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
        }
    }
}
