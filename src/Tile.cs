using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Platformer
{
    /// <summary>
    /// How a tile stops the player: not at all, from every side, or only from above.
    /// </summary>
    enum TileCollision
    {
        Passable = 0,
        Impassable = 1,
        Platform = 2,
    }

    /// <summary>
    /// Controls the collision detection and response behavior of a tile.
    /// </summary>
    struct Tile
    {
        public Texture2D Texture;

        public Texture2D ColorTexture;
        /// <summary>
        /// Gets whether or not the tile is passable.
        /// </summary>
        public TileCollision Collision;

        public int TileNumber;
        public bool isMouseOver;
        
        /// <summary>
        /// Tile size in pixels. Enemy.Update divides world positions by these to get a tile column
        /// and row. Size holds the same two values as a vector.
        /// </summary>
        public const int Width = 64;
        public const int Height = 48;
        public static readonly Vector2 Size = new Vector2(Width, Height);

        /// <summary>
        /// Constructs a new tile.
        /// </summary>
        public Tile(Texture2D texture, Texture2D colorTexture ,TileCollision collision)
        {
            Texture = texture;

            ColorTexture = colorTexture;
            Collision = collision;
            // A struct constructor must assign every field, so the unused ones get explicit
            // defaults. This overload leaves TileNumber at 0.
            TileNumber = 0;
            isMouseOver = false;
        }


        public Tile(Texture2D texture, Texture2D colorTexture, TileCollision collision, int tileNumber)
        {
            Texture = texture;

            ColorTexture = colorTexture;
            Collision = collision;
            TileNumber = tileNumber;
            isMouseOver = false;
        }
    }
}
