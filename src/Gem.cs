using System;
using Microsoft.Xna.Framework;

namespace Platformer
{
    /// <summary>
    /// A collectable that hovers over its tile; the level adds its score when the player
    /// touches it.
    /// </summary>
    class Gem
    {
        Vector2 basePosition;
        float bounce;

        /// <summary>
        /// Bounds for collection: a circle a third of a tile wide around the bobbing centre.
        /// </summary>
        public Circle BoundingCircle
        {
            get { return new Circle(basePosition + new Vector2(0.0f, bounce), Tile.Width / 3.0f); }
        }

        public Gem(Level level, Vector2 position)
        {
            this.basePosition = position;
        }

        /// <summary>
        /// Bobs up and down a few pixels, each gem a little out of step with its neighbours.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            double t = gameTime.TotalGameTime.TotalSeconds * 6.0 + basePosition.X * 0.01;
            bounce = (float)Math.Sin(t) * Tile.Height * 0.15f;
        }

        /// <summary>
        /// The level has already counted the score; the gem itself has nothing left to do.
        /// </summary>
        public void OnCollected(Player collectedBy)
        {
        }
    }
}
