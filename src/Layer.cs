using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Platformer
{
    /// <summary>
    /// One parallax background layer, built from three segments that repeat side by side.
    /// </summary>
    class Layer
    {
        public Texture2D[] Textures { get; private set; }

        public Texture2D[] ColorTextures { get; private set; }

        public Texture2D[] BrightenTextures { get; private set; }

        public float ScrollRate { get; private set; }

        /// <summary>
        /// Each of the three paths needs content named with the suffixes _0, _1 and _2.
        /// </summary>
        public Layer(ContentManager content, string basePath, string baseColorPath, string baseBrightenPath,float scrollRate)
        {
            //Load 3 Textures for each background layer. Lets us animate the background over time.
            Textures = new Texture2D[3];

            ColorTextures = new Texture2D[3];
            BrightenTextures = new Texture2D[3];

            for (int i = 0; i < 3; ++i)
            {
		        // Tack on a trailing number (e.g. LevelOne_1, LevelOne_2...)
                Textures[i] = content.Load<Texture2D>(basePath + "_" + i);
            }                        

            for (int i = 0; i < 3; ++i)
            {
		        // Tack on a trailing number (e.g. LevelOne_1, LevelOne_2...)
                ColorTextures[i] = content.Load<Texture2D>(baseColorPath + "_" + i);
            }

            for (int i = 0; i < 3; ++i)
            {
                // Tack on a trailing number (e.g. LevelOne_1, LevelOne_2...)
                BrightenTextures[i] = content.Load<Texture2D>(baseBrightenPath + "_" + i);
            }

            ScrollRate = scrollRate;
        }

        /// Draw the layer.
        public void Draw(SpriteBatch spriteBatch, float cameraPosition, Color colorToUse,  Color colorize, Color brighten, bool isCloud)
        {
            // Assume each segment has the same width
            int width = Textures[0].Width;

            // A lower ScrollRate moves the layer less than the camera, so it looks farther away.
            // Camera 1000 at rate 0.5 scrolls 500.
            float x = cameraPosition * ScrollRate;

            // Figure out which segment to draw first, as well as the x offset to start drawing.
            int leftSegment = (int)Math.Floor(x / width);
            // Only two segments are drawn, so one segment must be at least as wide as the screen.
            int rightSegment = leftSegment + 1;

            // x becomes the negative offset into the left segment. With x = 1500 and width 1280,
            // leftSegment is 1 and x is -220.
            x = (x / width - leftSegment) * -width;

            // Indices wrap over the three segments, and all arrays share Textures.Length. The
            // scrolled position must not be negative, because C# then gives a negative remainder.
            // Base, colour and brighten are drawn in that order, each on top of the last.
            if (!isCloud)
            {

                // Draw the computed offset and the next one for parallaxing
                spriteBatch.Draw(Textures[leftSegment % Textures.Length], new Vector2(x, 0.0f), colorToUse);

                spriteBatch.Draw(ColorTextures[leftSegment % Textures.Length], new Vector2(x, 0.0f), colorize);
                spriteBatch.Draw(BrightenTextures[leftSegment % Textures.Length], new Vector2(x, 0.0f), brighten);

                spriteBatch.Draw(Textures[rightSegment % Textures.Length], new Vector2(x + width, 0.0f), colorToUse);
                spriteBatch.Draw(ColorTextures[rightSegment % Textures.Length], new Vector2(x + width, 0.0f), colorize);
                spriteBatch.Draw(BrightenTextures[rightSegment % Textures.Length], new Vector2(x + width, 0.0f), brighten);
            }
            else //skip the color texture
            {
                spriteBatch.Draw(Textures[leftSegment % Textures.Length], new Vector2(x, 0.0f), colorToUse);
                spriteBatch.Draw(BrightenTextures[leftSegment % Textures.Length], new Vector2(x, 0.0f), brighten);

                spriteBatch.Draw(Textures[rightSegment % Textures.Length], new Vector2(x + width, 0.0f), colorToUse);
                spriteBatch.Draw(BrightenTextures[rightSegment % Textures.Length], new Vector2(x + width, 0.0f), brighten);
            }
        }
    }    
}
