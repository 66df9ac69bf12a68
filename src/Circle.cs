using System;
using Microsoft.Xna.Framework;

namespace Platformer
{
    /// <summary>
    /// A circle in level coordinates, for round bounds.
    /// </summary>
    struct Circle
    {
        public Vector2 Center;
        public float Radius;

        public Circle(Vector2 position, float radius)
        {
            Center = position;
            Radius = radius;
        }

        /// <summary>
        /// True when the rectangle's nearest point to the centre lies inside the circle.
        /// </summary>
        public bool Intersects(Rectangle rectangle)
        {
            Vector2 nearest = new Vector2(
                MathHelper.Clamp(Center.X, rectangle.Left, rectangle.Right),
                MathHelper.Clamp(Center.Y, rectangle.Top, rectangle.Bottom));
            return Vector2.DistanceSquared(Center, nearest) < Radius * Radius;
        }
    }
}
