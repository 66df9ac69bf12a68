using System;
using Microsoft.Xna.Framework;

namespace Platformer
{
    /// <summary>
    /// Rectangle helpers for tile collision and placement.
    /// </summary>
    public static class RectangleExtensions
    {
        /// <summary>
        /// The signed overlap of two rectangles: adding it to a's position moves a out of b on
        /// either axis. Zero when they do not overlap.
        /// </summary>
        public static Vector2 GetIntersectionDepth(this Rectangle rectA, Rectangle rectB)
        {
            float halfWidthA = rectA.Width / 2.0f;
            float halfHeightA = rectA.Height / 2.0f;
            float halfWidthB = rectB.Width / 2.0f;
            float halfHeightB = rectB.Height / 2.0f;

            // Distance between the centres, and the distance at which they stop touching.
            float distanceX = (rectA.Left + halfWidthA) - (rectB.Left + halfWidthB);
            float distanceY = (rectA.Top + halfHeightA) - (rectB.Top + halfHeightB);
            float minDistanceX = halfWidthA + halfWidthB;
            float minDistanceY = halfHeightA + halfHeightB;

            if (Math.Abs(distanceX) >= minDistanceX || Math.Abs(distanceY) >= minDistanceY)
                return Vector2.Zero;

            // Push a away from b's centre by the amount they overlap.
            float depthX = distanceX > 0 ? minDistanceX - distanceX : -minDistanceX - distanceX;
            float depthY = distanceY > 0 ? minDistanceY - distanceY : -minDistanceY - distanceY;
            return new Vector2(depthX, depthY);
        }

        /// <summary>
        /// The middle of the bottom edge, where a character placed on this tile stands.
        /// </summary>
        public static Vector2 GetBottomCenter(this Rectangle rect)
        {
            return new Vector2(rect.X + rect.Width / 2.0f, rect.Bottom);
        }
    }
}
