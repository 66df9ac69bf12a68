using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// Keeps the part of the screen that a television is sure to show.
    /// </summary>
    class SafeArea
    {
        Rectangle titleSafeArea;

        public void LoadGraphicsContent(GraphicsDevice device)
        {
            titleSafeArea = device.Viewport.TitleSafeArea;
        }
    }
}
