/*
 * Builds one playable level from a text grid, where each character becomes a Tile and may also
 * create the player, record the exit or add an enemy. The level is then advanced each frame and
 * drawn. The constructor parses the grid before loading the background and overlay art. After
 * that, Update and Draw share the camera position, the level index, the checkpoint flags and the
 * fade colors that both read. Update moves the weather, resolves falls, coma, enemy and spark
 * contact and the exit, and after the exit it drains the clock into the score. Draw renders two
 * background layers, the camera-scrolled world, a foreground layer, the opening title sequence and
 * per-level text that grows more opaque as the camera nears it. StartNewLife respawns the player
 * once the dying timer that Update last received has passed its threshold.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Platformer
{
    /// <summary>
    /// Owns the tile grid, the player, the enemy and projectile lists and its own ContentManager,
    /// so Dispose releases everything loaded through Content. The owner sets Index after
    /// construction. Index drives weather speed, tint strength, story text, the title sequence and
    /// the special exit behaviour, while the constructor's whichLevel only picks the weather
    /// texture and its alpha.
    /// </summary>
    class Level : IDisposable
    {
        private const int EntityLayer = 2;
        /// <summary>
        /// Score per second of remaining time drained after the exit is reached. A drain step of
        /// two seconds adds 10 points.
        /// </summary>
        private const int PointsPerSecond = 5;

        /// <summary>
        /// Preview textures for DrawSelectedTile. The array has 20 slots, but the constructor fills
        /// only slots 0 to 14, and the preview mapping never reads a slot above 14.
        /// </summary>
        private Texture2D[] allTiles = new Texture2D[20];
        private Texture2D checkpointTexture;

        /// <summary>
        /// Scale of the title image. It grows by 0.0005 on each title update after the 5000 mark,
        /// which zooms the image slowly about its center.
        /// </summary>
        private float titleScale = 1.0f;
        /// <summary>
        /// Alpha used for both weather sheets. The constructor replaces it with 125 or 190
        /// depending on whichLevel.
        /// </summary>
        private byte snowAlpha = 255;
        /// <summary>
        /// Public pause switch. While it is set, Update skips weather, tinting, collisions, the
        /// time drain and title timing. A running title sequence clears it on every Update.
        /// </summary>
        public bool Paused;
        /// <summary>
        /// Raised only on index 100, when the grounded player's bounds contain the exit point. It
        /// is cleared on any unpaused frame where the bounds do not contain that point.
        /// </summary>
        public bool buyGame = false;
        /// <summary>
        /// Full-screen white cover for the opening. It starts opaque and loses 2 alpha per title
        /// update after the 5000 mark.
        /// </summary>
        private Color whiteFadeColor = new Color(255, 255, 255, 255);
        private Color deathFadeColor = new Color(255, 255, 255, 0);
        /// <summary>
        /// Tint of the title image. When its alpha reaches 0 after the 9000 mark,
        /// startingFirstLevel is cleared and the sequence ends.
        /// </summary>
        private Color titleFadeColor = new Color(255, 255, 255, 255);
        /// <summary>
        /// Color of the opening caption. It starts transparent, fades in before the 1000 mark and
        /// fades out after the 3000 mark.
        /// </summary>
        private Color lanbevoPresentsColor = new Color(225, 225, 225, 0);
        private Color levelColor = new Color(100, 235, 100, 255);
        /// <summary>
        /// Tint for tile base textures and for enemies. The constructor's bluish value lasts only
        /// until the first unpaused Update sets it to white.
        /// </summary>
        private Color tileColors = new Color(88, 225, 255, 255);
        /// <summary>
        /// Per-layer tint, indexed the same way as layers. It is set in the constructor and reset
        /// to white by every unpaused Update.
        /// </summary>
        private Color[] layerColors = new Color[3];
        /// <summary>
        /// Overlay strength for the color textures of tiles, enemies and background layers. Only
        /// its alpha changes, and Update recomputes that alpha from index on every unpaused frame.
        /// </summary>
        private Color colorize = new Color(255, 255, 255, 110);
        /// <summary>
        /// Second overlay whose alpha is the part of the index formula that exceeds 255. For early
        /// indices it stays at 0.
        /// </summary>
        private Color brighten = new Color(255, 255, 255, 0);
        /// <summary>
        /// A small texture that Draw stretches by 1280 by 720 to cover the screen during the
        /// opening.
        /// </summary>
        private Texture2D whitePixel;
        /// <summary>
        /// Advanced on every Update. On odd indices, while it reads under 250, the player is held
        /// at the active checkpoint.
        /// </summary>
        private Timer rezTimer;
        /// <summary>
        /// Advanced on every Update alongside rezTimer.
        /// </summary>
        private Timer viewMarginTimer;
        private Texture2D title;
        private Texture2D projectileTexture;
        private Texture2D snow;
        /// <summary>
        /// Vertical offsets of the two weather sheets. They start 1440 apart and each wraps from
        /// above 1440 back to -1440, so the pair cycles down the screen in turn.
        /// </summary>
        private Vector2 snowPos;
        private Vector2 snowPos2;
        
        // Entities in the level.
        private List<Gem> gems = new List<Gem>();
        /// <summary>
        /// Filled by LoadEnemyTile while the grid is parsed. UpdateEnemies and Draw both iterate
        /// it.
        /// </summary>
        public List<Enemy> enemies = new List<Enemy>();
        /// <summary>
        /// Sparks fired by enemies numbered 10. UpdateEnemies adds them and UpdateProjectiles tests
        /// them against the player.
        /// </summary>
        private List<Projectile> projectiles = new List<Projectile>(); 

        /// <summary>
        /// Indexed [x, y], so GetLength(0) is the column count and GetLength(1) is the row count.
        /// </summary>
        private Tile[,] tiles;
        /// <summary>
        /// Replaced by the timer passed to Update on each unpaused frame. StartNewLife compares it
        /// against 750.
        /// </summary>
        private Timer playerDyingTimer;
        /// <summary>
        /// Latch for the right mouse button, so ToggleComa acts once per press rather than once per
        /// frame while the button is held.
        /// </summary>
        private bool rightClicked = false;
        /// <summary>
        /// True while the opening title sequence runs. The first unpaused Update sets it when index
        /// is 0, and UpdateTitleScreen clears it once the title has faded out.
        /// </summary>
        private bool startingFirstLevel;
        private bool readyToReset = false;
        /// <summary>
        /// Copies of the caller's checkpoint state. They are refreshed on every Update and read by
        /// spawning, respawning, the rez hold and marker drawing.
        /// </summary>
        private bool checkPointUnlocked;
        /// <summary>
        /// Set once the player passes 200 beyond the first checkpoint's X. It is separate from
        /// checkPointUnlocked, and this class never clears it.
        /// </summary>
        public bool UnlockCheckPoint;
        private bool checkPointUnlocked2;
        public bool UnlockCheckPoint2;
        /// <summary>
        /// Raised by a death and also by reaching the exit.
        /// </summary>
        private bool hasDied;
        /// <summary>
        /// Guards the one-time choice of startingFirstLevel on the first unpaused Update.
        /// </summary>
        private bool firstUpdate;
        /// <summary>
        /// Path of the grid file. It is stored only after LoadTiles returns, so a grid that throws
        /// never sets it.
        /// </summary>
        private string tilePath;
        /// <summary>
        /// Advanced only while the title runs and the game is unpaused. UpdateTitleScreen and Draw
        /// compare it against fixed marks.
        /// </summary>
        public Timer titleTimer;

        public bool ReadyToReset
        {
            get { return readyToReset; }
            set { readyToReset = value; }
        }

        public bool StartingFirstLevel
        {
            get { return startingFirstLevel; }
        }

        public bool HasDied
        {
            get {return hasDied; }
            set { hasDied = value; }
        }

        // Layer drawing.
        private Layer[] layers;

        /// <summary>
        /// storyFont draws the tutorial and story text. storyFont2 draws only the opening caption.
        /// </summary>
        private SpriteFont storyFont;
        private SpriteFont storyFont2;
        /// <summary>
        /// Checkpoint positions supplied by the owner. A value of Vector2.Zero means there is no
        /// such checkpoint, and its marker is then not drawn.
        /// </summary>
        private Vector2 checkpointPos;
        private Vector2 checkpointPos2;
        /// <summary>
        /// Overlay textures used by the tutorial prompts in DrawStoryElements.
        /// </summary>
        private Texture2D arrow;
        private Texture2D buttonX;
        private Texture2D buttonA;
        private Texture2D triggerRight;
        // Key locations in the level.        
        private static readonly Point InvalidPosition = new Point(-1, -1);

        /// <summary>
        /// Exposes the grid array itself rather than a copy, so writes through it change collision
        /// and drawing.
        /// </summary>
        public Tile[,] Tiles
        {
            get { return tiles; }
        }

        public Texture2D Puff
        {
            get { return puff; }
        }

        private Texture2D puff;

        private Texture2D selected;
        private Player player;
        /// <summary>
        /// Spawn point derived from the 'S' tile's pixel bounds. It is used whenever no checkpoint
        /// flag is set.
        /// </summary>
        private Vector2 start;

        public Player Player
        {
            get { return player; }
        }

        /// <summary>
        /// Center pixel of the 'X' tile. It stays at (-1, -1) until LoadExitTile runs, which lets a
        /// second 'X' be detected.
        /// </summary>
        private Point exit = InvalidPosition;

        /// <summary>
        /// Chooses which preview DrawSelectedTile shows. It starts at 0.
        /// </summary>
        private int tileToPlace;
        /// <summary>
        /// Level number set through Index. Any index above 50 also makes StartNewLife set the
        /// player's exitGame flag.
        /// </summary>
        private int index;

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// Left edge of the view in world pixels. ScrollCamera keeps it between 0 and the level's
        /// pixel width minus the viewport width.
        /// </summary>
        private float cameraPosition;

        public float CameraPosition
        {
            get { return cameraPosition; }
            set {cameraPosition = value;}
        }
        
        private int score;
        public int Score
        {
            get { return score; }
        }

        private bool reachedExit;
        public bool ReachedExit
        {
            get { return reachedExit; }
        }

        /// <summary>
        /// Starts at two minutes. In this class it shrinks only during the exit drain, and it is
        /// then clamped at zero.
        /// </summary>
        private TimeSpan timeRemaining;
        public TimeSpan TimeRemaining
        {
            get { return timeRemaining; }
        }


        /// <summary>
        /// A fixed seed means every load of the same grid picks the same variety textures for '~',
        /// ':' and '#' tiles.
        /// </summary>
        private Random random = new Random(354668); // Arbitrary, but constant seed

        /// <summary>
        /// Per-level content manager. Dispose unloads it, so no texture obtained through it should
        /// be drawn after the level is disposed.
        /// </summary>
        private ContentManager content;
        public ContentManager Content
        {
            get { return content; }
        }

        /// <summary>
        /// Played at volume 0.35 by OnExitReached.
        /// </summary>
        public SoundEffect exitReachedSound;

        /// <summary>
        /// checkPos and checkPos2 are the two checkpoint positions, and the two flags say which
        /// checkpoints have been reached. whichLevel picks the weather sheet and its alpha. A
        /// malformed grid throws from LoadTiles before the background layers, overlays and timers
        /// are created.
        /// </summary>
        public Level(IServiceProvider serviceProvider, string path, Vector2 checkPos, Vector2 checkPos2, bool checkPointReached, bool checkPointReached2, int whichLevel)
        {
            // Create a new content manager to load content used just by this level.
            content = new ContentManager(serviceProvider, "Content");
            // These flags and positions must be set before LoadTiles, because LoadStartTile reads
            // them to decide where the player appears.
            checkPointUnlocked = checkPointReached;
            checkPointUnlocked2 = checkPointReached2;
            checkpointPos = checkPos;
            checkpointPos2 = checkPos2;
            // Two minutes per level. Within this class the time is only consumed by the exit
            // drain, which converts what is left into score.
            timeRemaining = TimeSpan.FromMinutes(2.0);
            LoadTiles(path);
            tilePath = path;

            // Load background layers
            layers = new Layer[3];
            // The final arguments differ per layer: 0.2, 0.5 and 0.8. Draw shows layers 0 and 1
            // behind the world and layer 2 in front of it.
            layers[0] = new Layer(Content, "Backgrounds/Layer0", "Backgrounds/color/Layer0", "Backgrounds/brighten/Layer0", 0.2f);
            layers[1] = new Layer(Content, "Backgrounds/Layer1", "Backgrounds/color/Layer1", "Backgrounds/brighten/Layer1", 0.5f);
            layers[2] = new Layer(Content, "Backgrounds/Layer2", "Backgrounds/color/Layer2", "Backgrounds/brighten/Layer2", 0.8f);

            // These tints are overwritten with white on the first unpaused Update.
            layerColors[0] = new Color(52, 223, 79, 255);
            layerColors[1] = new Color(100, 240, 175, 255);
            layerColors[2] = new Color(180, 230, 255, 255);

            checkpointTexture = content.Load<Texture2D>("Overlays/checkpoint");

            // Slots 0 to 7 hold the BlockA variants, slot 8 the platform and slots 9 to 14 monster
            // idle sheets. DrawSelectedTile maps tileToPlace onto these slots.
            allTiles[0] = content.Load<Texture2D>("Tiles/BlockA0");
            allTiles[1] = content.Load<Texture2D>("Tiles/BlockA1");
            allTiles[2] = content.Load<Texture2D>("Tiles/BlockA2");
            allTiles[3] = content.Load<Texture2D>("Tiles/BlockA3");
            allTiles[4] = content.Load<Texture2D>("Tiles/BlockA4");
            allTiles[5] = content.Load<Texture2D>("Tiles/BlockA5");
            allTiles[6] = content.Load<Texture2D>("Tiles/BlockA6");
            allTiles[7] = content.Load<Texture2D>("Tiles/BlockA7");
            allTiles[8] = content.Load<Texture2D>("Tiles/Platform");
            allTiles[9] = content.Load<Texture2D>("Sprites/MonsterA/Idle");
            allTiles[10] = content.Load<Texture2D>("Sprites/MonsterB/Idle");

            allTiles[11] = content.Load<Texture2D>("Sprites/MonsterC/Idle");
            allTiles[12] = content.Load<Texture2D>("Sprites/MonsterD/Idle");
            allTiles[13] = content.Load<Texture2D>("Sprites/MonsterL/Idle");
            allTiles[14] = content.Load<Texture2D>("Sprites/MonsterK/Idle");

            arrow = content.Load<Texture2D>("Overlays/arrow");
            buttonX = content.Load<Texture2D>("Overlays/button_x");
            buttonA = content.Load<Texture2D>("Overlays/button_a");
            triggerRight = content.Load<Texture2D>("Overlays/trigger_right");
            projectileTexture = content.Load<Texture2D>("Sprites/spark");
            whitePixel = content.Load<Texture2D>("Overlays/white");
            title = content.Load<Texture2D>("Overlays/title");
            storyFont = content.Load<SpriteFont>("Fonts/StoryFont");
            storyFont2 = content.Load<SpriteFont>("Fonts/StoryFont2");
            puff = content.Load<Texture2D>("Sprites/puff");
            selected = content.Load<Texture2D>("Tiles/selectedTile");
            exitReachedSound = Content.Load<SoundEffect>("Sounds/ExitReached");

            // Fresh timers for this level. playerDyingTimer is swapped for the caller's timer
            // during Update.
            playerDyingTimer = new Timer();
            titleTimer = new Timer();
            rezTimer = new Timer();
            viewMarginTimer = new Timer();

            snowPos = new Vector2(0f,0f);
            // The second sheet starts 1440 above the first, the same distance Update uses for
            // wrapping, so the two sheets stack vertically.
            snowPos2 = new Vector2(0f, -1440f);

            // whichLevel 0 and 1 load the two snow sheets at alpha 125. Level 2, and any value
            // outside 0 to 9, loads the no-weather sheet at 190. Levels 3 and 9 load rain2 and
            // levels 4 to 8 load rain, all at 190.
            if (whichLevel == 0)
            {
                snow = content.Load<Texture2D>("Sprites/snow");
                snowAlpha = 125;
            }
            else if (whichLevel == 1)
            {
                snow = content.Load<Texture2D>("Sprites/snow2");
                snowAlpha = 125;
            }
            else if (whichLevel == 2)
            {
                snow = content.Load<Texture2D>("Sprites/noweather");
                snowAlpha = 190;
            }
            else if (whichLevel == 3)
            {
                snow = content.Load<Texture2D>("Sprites/rain2");
                snowAlpha = 190;
            }
            else if (whichLevel >= 4 && whichLevel <= 8)
            {
                snow = content.Load<Texture2D>("Sprites/rain");
                snowAlpha = 190;
            }
            else if (whichLevel == 9)
            {
                snow = content.Load<Texture2D>("Sprites/rain2");
                snowAlpha = 190;
            }
            else
            {
                snow = content.Load<Texture2D>("Sprites/noweather");
                snowAlpha = 190;
            }
        }
        #region Loading
        /// <summary>
        /// Reads the grid with one line per row and one character per column, requiring every line
        /// to match the first line's length. Each character is then converted through LoadTile.
        /// Conversion has side effects: it creates the player, records the exit and adds enemies,
        /// so this runs once per Level, from the constructor.
        /// </summary>
        private void LoadTiles(string path)
        {
            // Load the level and ensure all of the lines are the same length.
            int width;
            List<string> lines = new List<string>();
                // The using block closes the file even when a width mismatch throws inside it.
                using (StreamReader reader = new StreamReader(path))
                {
                    // An empty file returns null here, and reading its Length throws before the
                    // loop starts.
                    string line = reader.ReadLine();
                    width = line.Length;
                    while (line != null)
                    {
                        lines.Add(line);
                        // lines.Count already includes the line being checked, so the message
                        // gives its 1-based position. A third line of different length reports 3.
                        if (line.Length != width)
                            throw new Exception(String.Format("The length of line {0} is different from all preceeding lines.", lines.Count));
                        line = reader.ReadLine();
                    }
                }

                // Allocate the tile grid.
                tiles = new Tile[width, lines.Count];

                // Loop over every tile position,
                for (int y = 0; y < Height; ++y)
                {
                    for (int x = 0; x < Width; ++x)
                    {
                        // to load each tile.
                        char tileType = lines[y][x];
                        tiles[x, y] = LoadTile(tileType, x, y);
                    }
                }

                // Verify that the level has a beginning.
                if (Player == null)
                    throw new NotSupportedException("A level must have a starting point.");
        }

        /// <summary>
        /// Writes the grid back as text, one line per row, turning each TileNumber into its grid
        /// character. Numbers 0 to 7 become digits, 8 becomes '-', 1000 becomes '.', 20 to 29
        /// become 'A' to 'J', 50 and 51 become 'K' and 'L', 100 becomes 'S' and 101 becomes 'X'. A
        /// number with no branch below adds no character to its row.
        /// </summary>
        private void SaveTiles(string path)
        {
            List<string> lines = new List<string>();

            // GetUpperBound(1) + 1 is the row count and GetUpperBound(0) + 1 is the column count,
            // so i walks rows and j walks columns, matching the layout LoadTiles reads.
            for (int i = 0; i < tiles.GetUpperBound(1) + 1; i++)
            {
                string newLine = "";

                for (int j = 0; j < tiles.GetUpperBound(0) + 1; j++)
                {
                    if (tiles[j, i].TileNumber == 0)
                    {
                        newLine += "0";
                    }
                    else if (tiles[j, i].TileNumber == 1)
                    {
                        newLine += "1";
                    }

                    else if (tiles[j, i].TileNumber == 2)
                    {
                        newLine += "2";
                    }
                    else if (tiles[j, i].TileNumber == 3)
                    {
                        newLine += "3";
                    }
                    else if (tiles[j, i].TileNumber == 4)
                    {
                        newLine += "4";
                    }
                    else if (tiles[j, i].TileNumber == 5)
                    {
                        newLine += "5";
                    }
                    else if (tiles[j, i].TileNumber == 6)
                    {
                        newLine += "6";
                    }
                    else if (tiles[j, i].TileNumber == 7)
                    {
                        newLine += "7";
                    }
                    else if (tiles[j, i].TileNumber == 8)
                    {
                        // Number 8 is the platform. The exit is also loaded with 8, but
                        // LoadExitTile changes it to 101, so the exit saves as 'X'.
                        newLine += "-";
                    }
                    else if (tiles[j, i].TileNumber == 1000)
                    {
                        // 1000 is the number LoadTile gives blank '.' cells.
                        newLine += ".";
                    }
                    else if (tiles[j, i].TileNumber == 20)
                    {
                        newLine += "A";
                    }
                    else if (tiles[j, i].TileNumber == 21)
                    {
                        newLine += "B";
                    }
                    else if (tiles[j, i].TileNumber == 22)
                    {
                        newLine += "C";
                    }
                    else if (tiles[j, i].TileNumber == 23)
                    {
                        newLine += "D";
                    }
                    else if (tiles[j, i].TileNumber == 24)
                    {
                        newLine += "E";
                    }
                    else if (tiles[j, i].TileNumber == 25)
                    {
                        newLine += "F";
                    }
                    else if (tiles[j, i].TileNumber == 26)
                    {
                        newLine += "G";
                    }
                    else if (tiles[j, i].TileNumber == 27)
                    {
                        newLine += "H";
                    }
                    else if (tiles[j, i].TileNumber == 28)
                    {
                        newLine += "I";
                    }
                    else if (tiles[j, i].TileNumber == 29)
                    {
                        newLine += "J";
                    }
                    else if (tiles[j, i].TileNumber == 50)
                    {
                        newLine += "K";
                    }
                    else if (tiles[j, i].TileNumber == 51)
                    {
                        newLine += "L";
                    }
                    else if (tiles[j, i].TileNumber == 100)
                    {
                        // 100 is the blank tile LoadStartTile returns, so the start position
                        // survives a save.
                        newLine += "S";
                    }
                    else if (tiles[j, i].TileNumber == 101)
                    {
                        newLine += "X";
                    }
                }

                lines.Add(newLine);
            }

            // Opening the writer this way replaces any existing file at path rather than appending
            // to it.
            using (StreamWriter writer = new StreamWriter(path))
            {
                foreach (string line in lines)
                {
                    writer.WriteLine(line);
                }
            }
        }


        /// <summary>
        /// Maps one grid character to a Tile. 'S', 'X' and the monster letters also create the
        /// player, record the exit or add an enemy. Any other character throws
        /// NotSupportedException, naming the character and its column and row.
        /// </summary>
        Tile LoadTile(char tileType, int x, int y)
        {
            switch (tileType)
            {
                // Blank space
                case '.':
                    // Blank tiles have no textures, and DrawTiles uses that to skip them.
                    return new Tile(null, null, TileCollision.Passable, 1000);

                case 'X':
                    return LoadExitTile(x, y);
                case '-':
                    // Platform tiles keep TileCollision.Platform and number 8.
                    return LoadTile("Platform", TileCollision.Platform, 8);
                case 'A':
                    return LoadEnemyTile(x, y, "MonsterA");
                case 'B':
                    return LoadEnemyTile(x, y, "MonsterB");
                case 'C':
                    return LoadEnemyTile(x, y, "MonsterC");
                case 'D':
                    return LoadEnemyTile(x, y, "MonsterD");
                case 'E':
                    // 'E' to 'J' reuse the MonsterD sprite set inside LoadEnemyTile but receive
                    // their own enemy numbers, 4 to 9.
                    return LoadEnemyTile(x, y, "MonsterE");
                case 'F':
                    return LoadEnemyTile(x, y, "MonsterF");
                case 'G':
                    return LoadEnemyTile(x, y, "MonsterG");
                case 'H':
                    return LoadEnemyTile(x, y, "MonsterH");
                case 'I':
                    return LoadEnemyTile(x, y, "MonsterI");
                case 'J':
                    return LoadEnemyTile(x, y, "MonsterJ");
                case 'K':
                    return LoadEnemyTile(x, y, "MonsterK");
                case 'L':
                    return LoadEnemyTile(x, y, "MonsterL");
                case '~':
                    // '~' and ':' both pick one of two BlockB variants; only their collision
                    // differs.
                    return LoadVarietyTile("BlockB", 2, TileCollision.Platform);

                case ':':
                    return LoadVarietyTile("BlockB", 2, TileCollision.Passable);
                case 'S':
                    return LoadStartTile(x, y);
                case '#':
                    // '#' picks one of three BlockA variants at random. The digit cases below
                    // instead load a fixed BlockA variant and keep the digit as the tile number.
                    return LoadVarietyTile("BlockA", 3, TileCollision.Impassable);
                case '0':
                    return LoadSelectedTile("BlockA", 0, TileCollision.Impassable, 0);
                case '1':
                    return LoadSelectedTile("BlockA", 1, TileCollision.Impassable, 1);
                case '2':
                    return LoadSelectedTile("BlockA", 2, TileCollision.Impassable, 2);
                case '3':
                    return LoadSelectedTile("BlockA", 3, TileCollision.Impassable, 3);
                case '4':
                    return LoadSelectedTile("BlockA", 4, TileCollision.Impassable, 4);
                case '5':
                    return LoadSelectedTile("BlockA", 5, TileCollision.Impassable, 5);
                case '6':
                    return LoadSelectedTile("BlockA", 6, TileCollision.Impassable, 6);
                case '7':
                    return LoadSelectedTile("BlockA", 7, TileCollision.Impassable, 7);

                default:
                    throw new NotSupportedException(String.Format("Unsupported tile type character '{0}' at position {1}, {2}.", tileType, x, y));
                    
            }
        }

   

        /// <summary>
        /// Loads a base texture from Tiles/ and a matching overlay from Tiles/color/. DrawTiles
        /// draws the overlay over the base with the colorize tint. If either asset is missing,
        /// Content.Load throws and the level fails to construct.
        /// </summary>
        private Tile LoadTile(string name, TileCollision collision, int tileNumber)
        {
            return new Tile(Content.Load<Texture2D>("Tiles/" + name), Content.Load<Texture2D>("Tiles/color/" + name), collision, tileNumber);
        }

        private Tile LoadVarietyTile(string baseName, int variationCount, TileCollision collision)
        {
            // random.Next(variationCount) returns 0 up to variationCount - 1. With 3 the name
            // becomes BlockA0, BlockA1 or BlockA2.
            int index = random.Next(variationCount);
            Tile tempTile = LoadTile(baseName + index, collision, 0);

            // The number is replaced with 50 after loading. DrawTiles mirrors only tiles numbered
            // 0, so variety tiles are always drawn unmirrored.
            tempTile.TileNumber = 50;
            return tempTile;
        }

        private Tile LoadSelectedTile(string baseName, int whichTile, TileCollision collision, int tileNumber)
        {
            // The digit is appended to the base name, so whichTile 4 loads BlockA4 with tile
            // number 4.
            return LoadTile(baseName + whichTile, collision, tileNumber);
        }

        /// <summary>
        /// Places the player at the start tile, or at a checkpoint when the constructor's flags say
        /// one was reached. The second checkpoint wins whenever its flag is set. The returned tile
        /// is blank and numbered 100, which SaveTiles writes back as 'S'.
        /// </summary>
        private Tile LoadStartTile(int x, int y)
        {
            // The player is created only here, so a non-null Player means the grid already had an
            // 'S'.
            if (Player != null)
                throw new NotSupportedException("A level may only have one starting point.");

            start = GetBounds(x, y).GetBottomCenter();
            if (!checkPointUnlocked)
            {
                player = new Player(this, start);
            }
            else if (checkPointUnlocked && !checkPointUnlocked2)
            {
                player = new Player(this, checkpointPos);
            }
            else if (checkPointUnlocked2)
            {
                player = new Player(this, checkpointPos2);
            }
            return new Tile(null, null, TileCollision.Passable, 100);
        }

        /// <summary>
        /// Records the exit as the center pixel of its tile. Update tests that point against the
        /// player's bounds. The tile loads through LoadTile with number 8 and is then renumbered
        /// 101, so it stays distinct from the platform.
        /// </summary>
        private Tile LoadExitTile(int x, int y)
        {
            // Point equality against (-1, -1) detects a second 'X'.
            if (exit != InvalidPosition)
                throw new NotSupportedException("A level may only have one exit.");

            exit = GetBounds(x, y).Center;

            Tile tempTile = LoadTile("Exit", TileCollision.Passable, 8);
            tempTile.TileNumber = 101;
            return tempTile;
        }

        /// <summary>
        /// Adds one Enemy at a position derived from the tile's bounds and returns a blank,
        /// passable tile whose number records the letter: 20 to 29 for 'A' to 'J', 50 for 'K' and
        /// 51 for 'L'. The number passed to Enemy runs 0 to 11 in letter order, and UpdateEnemies
        /// uses it to decide how contact behaves.
        /// </summary>
        private Tile LoadEnemyTile(int x, int y, string spriteSet)
        {
            Vector2 position = GetBounds(x, y).GetBottomCenter();
            // Every sprite set that LoadTile passes in matches one branch below, which sets the
            // tile's number.
            Tile currentTile = new Tile(null, null, TileCollision.Passable);
            if (spriteSet == "MonsterA")
            {
                enemies.Add(new Enemy(this, position, spriteSet, 0));
                currentTile.TileNumber = 20;
            }
                
            else if (spriteSet == "MonsterB")
            {
                 enemies.Add(new Enemy(this, position, spriteSet, 1));
                 currentTile.TileNumber = 21;
            }

             else if (spriteSet == "MonsterC")
            {
                 enemies.Add(new Enemy(this, position, spriteSet, 2));
                 currentTile.TileNumber = 22;
            }
             else if (spriteSet == "MonsterD")
             {
                 enemies.Add(new Enemy(this, position, spriteSet, 3));
                 currentTile.TileNumber = 23;
             }

             else if (spriteSet == "MonsterE")
             {
                 // From 'E' onward the sprite set passed on is "MonsterD", so only the enemy
                 // number tells these enemies apart.
                 enemies.Add(new Enemy(this, position, "MonsterD", 4));
                 currentTile.TileNumber = 24;
             }

             else if (spriteSet == "MonsterF")
             {
                 enemies.Add(new Enemy(this, position, "MonsterD", 5));
                 currentTile.TileNumber = 25;
             }

             else if (spriteSet == "MonsterG")
             {
                 enemies.Add(new Enemy(this, position, "MonsterD", 6));
                 currentTile.TileNumber = 26;
             }

             else if (spriteSet == "MonsterH")
             {
                 enemies.Add(new Enemy(this, position, "MonsterD", 7));
                 currentTile.TileNumber = 27;
             }

             else if (spriteSet == "MonsterI")
             {
                 enemies.Add(new Enemy(this, position, "MonsterD", 8));
                 currentTile.TileNumber = 28;
             }

             else if (spriteSet == "MonsterJ")
             {
                 enemies.Add(new Enemy(this, position, "MonsterD", 9));
                 currentTile.TileNumber = 29;
             }

             else if (spriteSet == "MonsterK")
             {
                 enemies.Add(new Enemy(this, position, spriteSet, 10));
                 currentTile.TileNumber = 50;
             }

             else if (spriteSet == "MonsterL")
             {
                 enemies.Add(new Enemy(this, position, spriteSet, 11));
                 currentTile.TileNumber = 51;
             }
             
             return currentTile;
        }

        /// <summary>
        /// Adds a Gem at the tile's center pixel and returns a blank, passable tile.
        /// </summary>
        private Tile LoadGemTile(int x, int y)
        {
            Point position = GetBounds(x, y).Center;
            gems.Add(new Gem(this, new Vector2(position.X, position.Y)));
            return new Tile(null, null, TileCollision.Passable);
        }
        #endregion

        /// <summary>
        /// Unloads every asset loaded through this level's Content, including tile textures,
        /// overlays, fonts and the exit sound.
        /// </summary>
        public void Dispose()
        {
            Content.Unload();
        }


        /// <summary>
        /// Columns outside the grid count as impassable, which makes walls at both level edges.
        /// Rows outside count as passable, so the player can rise above the top and drop below the
        /// bottom, where Update kills them.
        /// </summary>
        public TileCollision GetCollision(int x, int y)
        {
            if (x < 0 || x >= Width)
                return TileCollision.Impassable;
            if (y < 0 || y >= Height)
                return TileCollision.Passable;

            
            return tiles[x, y].Collision;
        }

        /// <summary>
        /// Sets the hover flag of one tile. The coordinates are not range-checked, so the caller
        /// must keep them inside the grid.
        /// </summary>
        public void SetTileSelected(bool setTo, int x, int y)
        {

            tiles[x, y].isMouseOver = setTo;

        }
        /// <summary>
        /// Converts a grid cell to its pixel rectangle. Cell (2, 3) starts at (2 * Tile.Width, 3 *
        /// Tile.Height) and spans one tile in each direction.
        /// </summary>
        public Rectangle GetBounds(int x, int y)
        {
            return new Rectangle(x * Tile.Width, y * Tile.Height, Tile.Width, Tile.Height);
        }

        /// <summary>
        /// Returns the tile number, or 99 for any cell outside the grid. None of the loaders assign
        /// 99, so it cannot be mistaken for a real tile.
        /// </summary>
        public int GetTileType(int x, int y)
        {
            if (x < 0 || x >= Width)
                return 99;
            if (y < 0 || y >= Height)
                return 99;
            return tiles[x, y].TileNumber;
        }

        public int Width
        {
            get { return tiles.GetLength(0); }
        }

        public int Height
        {
            get { return tiles.GetLength(1); }
        }
        #region Update

        /// <summary>
        /// Advances one frame. The two checkpoint arguments replace the level's checkpoint flags on
        /// every call, and timer becomes the dying timer that StartNewLife reads. While Paused,
        /// weather, tint, collisions and the time drain stop. The checkpoint flags, rezTimer,
        /// viewMarginTimer, exit rumble and Player.Update for a living player still run.
        /// </summary>
        public void Update(GameTime gameTime, Timer timer, bool checkPointReached, bool checkPointReached2)
        {
            if (!Paused)
            {
                // Indices 0 and 1 fall at 200 pixels per second and 3 to 9 at 450. Other indices
                // leave the sheets still. At 60 frames per second, 450 moves a sheet 7.5 pixels
                // per frame.
                if (index == 0 || index == 1)
                {
                    snowPos.Y += 200f * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    snowPos2.Y += 200f * (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else if (index >= 3 && index <= 9)
                {
                    snowPos.Y += 450f * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    snowPos2.Y += 450f * (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                // A sheet that passes 1440 jumps back 2880 to -1440. Since the two sheets are 1440
                // apart, they keep alternating down the screen.
                if (snowPos.Y > 1440)
                    snowPos.Y = -1440;

                if (snowPos2.Y > 1440)
                    snowPos2.Y = -1440;
            }

            // The caller's flags are taken every frame, so the rez hold, respawn point and markers
            // follow the owner's checkpoint state.
            checkPointUnlocked = checkPointReached;
            checkPointUnlocked2 = checkPointReached2;

            rezTimer.UpdateTimer(gameTime);
            viewMarginTimer.UpdateTimer(gameTime);

            // On odd indices, while rezTimer reads under 250, the player is pinned to the active
            // checkpoint. With neither flag set, the player's position is left alone.
            if (rezTimer.TimeElapsed < 250 && Index % 2 != 0)
            {
                if (checkPointUnlocked && !checkPointUnlocked2)
                {
                    Player.Position = checkpointPos;
                }
                else if (checkPointUnlocked2)
                {
                    Player.Position = checkpointPos2;
                }
            }

            // A running title sequence overrides pausing.
            if (startingFirstLevel)
                Paused = false;

            if (!Paused)
            {
                // Tints return to white on every unpaused frame, so the constructor's values show
                // only before the first one.
                tileColors = new Color(255, 255, 255, 255);
                layerColors[0] = new Color(255, 255, 255, 255);
                layerColors[1] = new Color(255, 255, 255, 255);
                layerColors[2] = new Color(255, 255, 255, 255);

                // Passing 200 beyond a checkpoint's X raises its public unlock flag. These flags
                // are separate from checkPointUnlocked, which comes from the caller.
                if (Player.Position.X > (checkpointPos.X + 200f))
                {
                    UnlockCheckPoint = true;
                }

                if (Player.Position.X > (checkpointPos2.X + 200f))
                {
                    UnlockCheckPoint2 = true;
                }

                // Handled before the coma-death check further down, so a toggle this frame can
                // lower comaColor's alpha first.
                ToggleComa();

                // The loop counts colorNumber up to index, giving index * (45 - index), and
                // brighten takes the part above 255. Index 3 gives 126 and 0. Index 10 gives 350,
                // clamped to 255, and 95. Index 15 gives 450, clamped to 255, and 195. A negative
                // index leaves both at 0.
                int colorNumber = 0;
                int brightenNumber = 0;
                int tempLevel = 0;
                for (tempLevel = 0; tempLevel < index; tempLevel++)
                {
                    colorNumber++;
                }

                colorNumber = colorNumber * (45 - index);
                brightenNumber = colorNumber - 255;

                // Both values are clamped to 0 to 255 before the byte casts, which would otherwise
                // wrap.
                if (colorNumber > 255)
                    colorNumber = 255;
                if (colorNumber < 0)
                    colorNumber = 0;
                    
                if (brightenNumber > 255)
                    brightenNumber = 255;
                if (brightenNumber < 0)
                    brightenNumber = 0;


                colorize.A = (byte)colorNumber;
                brighten.A = (byte)brightenNumber;

                // StartNewLife's 750 check reads whatever timer was passed on the last unpaused
                // frame.
                playerDyingTimer = timer;

                // Runs only on the first unpaused frame. Index must be set by then, because its
                // default of 0 would start the title sequence.
                if (firstUpdate == false)
                {
                    firstUpdate = true;

                    if (index == 0)
                    {
                        startingFirstLevel = true;
                    }
                    else
                        startingFirstLevel = false;
                }
            }
            // Dead or out of time: only ApplyPhysics runs, not the full Player.Update, and only
            // while unpaused.
            if (!Player.IsAlive || TimeRemaining == TimeSpan.Zero)
            {
                if (!Paused)
                Player.ApplyPhysics(gameTime);
            }
            else if (ReachedExit)
            {
                // After the exit, the controller rumble keeps running even while paused.
                Player.rumbleControllerTimer.UpdateTimer(gameTime);
                Player.ExitRumble();
                if (!Paused)
                {
                    // Drains time about 100 times faster than real time. A frame of 1/60 second
                    // rounds 1.67 to 2 seconds, worth 10 points. The Ceiling cap limits the last
                    // step, so 0.5 seconds left drains 1, and the clamp below catches the
                    // overshoot.
                    int seconds = (int)Math.Round(gameTime.ElapsedGameTime.TotalSeconds * 100.0f);
                    seconds = Math.Min(seconds, (int)Math.Ceiling(TimeRemaining.TotalSeconds));
                    timeRemaining -= TimeSpan.FromSeconds(seconds);
                    score += seconds * PointsPerSecond;
                }
            }
            else
            {
                    // Player.Update runs even while paused; the checks after it do not.
                    Player.Update(gameTime);

                    if (!Paused)
                    {
                        Rectangle bounds = Player.BoundingRectangle;
                        // Height * Tile.Height is the level's bottom in pixels. For example, 15
                        // rows give 720, so the player dies once the top of their bounds passes it.
                        if (bounds.Top >= Height * Tile.Height)
                        {
                            // Passing null marks a death with no enemy involved.
                            OnPlayerKilled(null);
                        }
                        if (Player.IsAlive)
                        {
                            // comaColor reaching full alpha kills the player. ToggleComa can reset
                            // it to ComaMin.
                            if (Player.comaColor.A >= 255)
                            {
                                OnPlayerKilled(null);
                            }
                        }
                        // Enemies are updated before projectiles, so a spark fired this frame is
                        // updated and tested in the same frame.
                        UpdateEnemies(gameTime);
                        //update projectiles
                        UpdateProjectiles(gameTime);

                        // The player has reached the exit if they are standing on the ground and
                        // their bounding rectangle contains the center of the exit tile.
                        if (Player.IsAlive && Player.IsOnGround)
                        {
                            Rectangle playerBounds = Player.BoundingRectangle;
                            if (playerBounds.Contains(exit))
                            {
                                // Index 100 does not end the level at the exit. Instead it raises
                                // buyGame, and OnExitReached is never called there.
                                if (index != 100)
                                {
                                    OnExitReached();
                                }
                                else
                                {
                                    buyGame = true;
                                }
                            }
                                
                                
                        }

                        // Tested without the ground check, so leaving the exit point in any way,
                        // including by jumping, clears buyGame.
                        if (!Player.BoundingRectangle.Contains(exit))
                        {
                            buyGame = false;
                        }
                    }
            }

            if (!Paused)
            {
                // Clamp the time remaining at zero.
                if (timeRemaining < TimeSpan.Zero)
                    timeRemaining = TimeSpan.Zero;

      
                // Title timing advances only while unpaused, though a running title also forces
                // the unpause above.
                if (startingFirstLevel)
                {
                    titleTimer.UpdateTimer(gameTime);
                    UpdateTitleScreen();
                }
            }

        }

        /// <summary>
        /// A right click toggles ComaTurnedOff once per press. Turning it off also resets
        /// comaColor's alpha to ComaMin.
        /// </summary>
        private void ToggleComa()
        {
            MouseState currentMouseState = Mouse.GetState();

            // Acting only when rightClicked is false turns a held button into a single toggle, and
            // the release check below re-arms it.
            if (currentMouseState.RightButton == ButtonState.Pressed && rightClicked == false)
            {
                rightClicked = true;

                if (Player.ComaTurnedOff == false)
                {
                    Player.ComaTurnedOff = true;
                    // Turning the coma off also resets comaColor's alpha to ComaMin.
                    Player.comaColor.A = Player.ComaMin;
                }
                else
                    Player.ComaTurnedOff = false;
            }

            if (currentMouseState.RightButton == ButtonState.Released)
            {
                rightClicked = false;
            }
        }

        /// <summary>
        /// Updates every projectile and kills the player only when an active spark overlaps the
        /// player's bounds with alpha above 64. A spark faded to 64 or less passes through the
        /// player harmlessly.
        /// </summary>
        private void UpdateProjectiles(GameTime gameTime)
        {
            foreach (Projectile projectile in projectiles)
            {
                projectile.Update(gameTime);

                if (projectile.IsActive)
                {
                    if (projectile.Bounds.Intersects(Player.BoundingRectangle))
                    {
                        if (projectile.ProjectileColor.A > 64)
                            OnPlayerKilled(null);
                    }
                }

            }
        }

        /// <summary>
        /// Stages the opening by titleTimer marks. Before 1000 the caption fades in by 3 per
        /// update, and after 3000 it fades out. After 5000 the white cover fades by 2 per update
        /// while the title zooms. After 9000 the title fades, and when it reaches 0 the sequence
        /// ends. The stages overlap, so from 9000 on several fades run in the same update.
        /// </summary>
        private void UpdateTitleScreen()
        {
            if (titleTimer.TimeElapsed < 1000)
            {
                // Starting from 0 and rising 3 per update, the caption needs 85 updates to become
                // opaque.
                lanbevoPresentsColor = AdjustFade(3, lanbevoPresentsColor);
            }

            if (titleTimer.TimeElapsed > 3000)
            {
                if (lanbevoPresentsColor.A > 0)
                    lanbevoPresentsColor = AdjustFade(-3, lanbevoPresentsColor);

            }

            if (titleTimer.TimeElapsed > 5000)
            {
                if (whiteFadeColor.A > 0)
                   whiteFadeColor = AdjustFade(-2, whiteFadeColor);

                

                titleScale += .0005f;
            }

            if (titleTimer.TimeElapsed > 9000)
            {
                if(titleFadeColor.A > 0)
                    titleFadeColor = AdjustFade(-2, titleFadeColor);
                else
                startingFirstLevel = false;
            }

        }

        /// <summary>
        /// Moves only the alpha by amount, clamped to 0 to 255, and returns the changed copy,
        /// because Color is a value type. Raising 253 by 3 fails the "below 252" test and lands on
        /// 255. Lowering 2 by 3 lands on 0 instead of wrapping the byte. An amount of zero returns
        /// the color unchanged.
        /// </summary>
        public Color AdjustFade(int amount, Color fadeColor)
        {
            if (amount > 0)
            {
                if (fadeColor.A < 255 - amount)
                {
                    fadeColor.A += (byte)amount;
                }
                else
                {
                    fadeColor.A = 255;
                }
            }
            if (amount < 0)
            {
                amount = Math.Abs(amount);
                if (fadeColor.A > amount)
                {
                    fadeColor.A -= (byte)amount;
                }
                else
                {
                    fadeColor.A = 0;
                }
            }
                return fadeColor;
        }

        /// <summary>
        /// Removing with RemoveAt(i--) makes the next pass revisit the same index, which now holds
        /// the following gem, so no gem is skipped.
        /// </summary>
        private void UpdateGems(GameTime gameTime)
        {
            for (int i = 0; i < gems.Count; ++i)
            {
                Gem gem = gems[i];

                gem.Update(gameTime);

                if (gem.BoundingCircle.Intersects(Player.BoundingRectangle))
                {
                    gems.RemoveAt(i--);
                    OnGemCollected(gem, Player);
                }
            }
        }

        /// <summary>
        /// Clears the platform flags, then for each living enemy handles firing, standing on it,
        /// stomping it and side contact, in that order. Enemies 3 to 9 act as platforms and are
        /// harmless from the side. Enemies 0, 2 and 10 die when landed on, and 1 and 2 die to a
        /// slide. Side contact with 0, 10 or 11, or with 1 or 2 when the player is not sliding,
        /// kills the player.
        /// </summary>
        private void UpdateEnemies(GameTime gameTime)
        {
            // Cleared before the loop, so standing on any enemy this frame sets it again, and
            // standing on none leaves it false.
            Player.OnMovingPlatform = false;

            foreach (Enemy enemy in enemies)
            {
                enemy.Update(gameTime);
                // The flag is reset after enemy.Update, so the enemy still sees last frame's value
                // during its own update.
                enemy.IsPlayerOnPlatform = false;
                if (!enemy.Dead)
                {
                    Rectangle enemyBounds = enemy.BoundingRectangle;

                    if (enemy.EnemyNumber == 10)
                    {
                        // An enemy numbered 10 fires whenever its firing timer passes its firing
                        // time, restarting the timer. The spark starts 50 above the enemy and
                        // travels in the negative X direction.
                        if (enemy.FiringTimer.TimeElapsed > enemy.FiringTime)
                        {
                            enemy.FiringTimer.RestartTimer();
                            projectiles.Add(new Projectile(enemy.Position - new Vector2(0, 50),
                                new Vector2(-1, 0), 2000, projectileTexture));
                        }
                    }

                    // An enemy counts as a platform only when it is numbered 3 to 9, the boxes
                    // overlap, the player is more than 70 above the enemy's position and the
                    // player's Y velocity is positive, which is downward in screen coordinates.
                    if (enemyBounds.Intersects(Player.BoundingRectangle) && Player.Position.Y < enemy.Position.Y - 70 &&
                        Player.Velocity.Y > 0 && enemy.EnemyNumber >= 3 && enemy.EnemyNumber < 10)
                    {
                        Rectangle bounds = Player.BoundingRectangle;
                        // Only depth.Y is applied, so the player is pushed out vertically by the
                        // overlap and keeps their X position.
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, enemyBounds);

                        Player.IsOnGround = true;
                        Player.OnMovingPlatform = true;
                        enemy.IsPlayerOnPlatform = true;

                        //Resolve the collision along the Y axis.
                        if (depth != Vector2.Zero  && Player.IsOnGround)
                        {
                             Player.Position = new Vector2(Player.Position.X,Player.Position.Y + depth.Y);

                            // Perform further collisions with the new bounds
                            bounds = Player.BoundingRectangle;
                        }
                    }

                    // Bounce if the player lands on an enemy
                    if (enemyBounds.Intersects(Player.BoundingRectangle) && Player.Position.Y + Player.BoundingRectangle.Height / 2 < enemy.Position.Y)
                    {
                        // A landing is judged by the player's position plus half their box height
                        // lying above the enemy's position. Only enemies 0, 2 and 10 die this way,
                        // and a falling player has their Y velocity mirrored into a bounce.
                        if (enemy.EnemyNumber == 0 || enemy.EnemyNumber == 2 || enemy.EnemyNumber == 10)
                        {
                            enemy.KillSelf();
                            if (Player.Velocity.Y > 0)
                            {

                                Player.Velocity = new Vector2(Player.Velocity.X, -Player.Velocity.Y);
                            }
                        }

                    }
                    else if (enemy.BoundingRectangle.Intersects(Player.BoundingRectangle) && Player.Position.Y + Player.BoundingRectangle.Height > enemy.Position.Y)
                    {
                        // Side contact. Enemies 3 to 9 match no branch here, so touching them from
                        // the side does nothing.
                        if (enemy.EnemyNumber == 0)
                        {
                            OnPlayerKilled(enemy);
                        }
                        else if (enemy.EnemyNumber == 1 && Player.IsSliding)
                        {
                            enemy.KillSelf();
                        }
                        else if (enemy.EnemyNumber == 2 && Player.IsSliding)
                        {
                            enemy.KillSelf();
                        }
                        else if (enemy.EnemyNumber == 1 && !Player.IsSliding)
                        {
                            OnPlayerKilled(enemy);
                        }
                        else if (enemy.EnemyNumber == 2 && !Player.IsSliding)
                        {
                            OnPlayerKilled(enemy);
                        }
                        else if (enemy.EnemyNumber == 10)
                        {
                            OnPlayerKilled(enemy);
                        }
                        else if (enemy.EnemyNumber == 11)
                        {
                            OnPlayerKilled(enemy);
                        }
                    }
                }
            }
        }

        private void OnGemCollected(Gem gem, Player collectedBy)
        {
            // Adds 30 to the score before the gem handles its own collection.
            score += 30;

            gem.OnCollected(collectedBy);
        }

        /// <summary>
        /// killedBy is null for falls, a full coma and sparks, and is the enemy for contact deaths.
        /// hasDied is set in every case.
        /// </summary>
        private void OnPlayerKilled(Enemy killedBy)
        {
            Player.OnKilled(killedBy);
            hasDied = true;
        }

        /// <summary>
        /// Called when the player reaches the level's exit.
        /// </summary>
        private void OnExitReached()
        {
            // hasDied is raised on the exit as well, so HasDied reads true after either kind of
            // ending.
            hasDied = true;
            Player.OnReachedExit();
            exitReachedSound.Play(.35f, 0, 0, false);
            // Restarting the rumble timer begins the rumble that Update drives while ReachedExit
            // is true.
            Player.rumbleControllerTimer.RestartTimer();
            // Setting reachedExit switches Update to the time-drain branch from the next frame on.
            reachedExit = true;
        }

        /// <summary>
        /// Does nothing until the dying timer passes 750. Then it resets the player at the start or
        /// the active checkpoint and flags RestartLevel, and on any index above 50, such as 100, it
        /// also sets exitGame. Because of the threshold, repeated calls before 750 have no effect.
        /// </summary>
        public void StartNewLife()
        {
            
            if (playerDyingTimer.TimeElapsed > 750)
            {
                // Same precedence as LoadStartTile: the second checkpoint wins whenever its flag
                // is set.
                if (!checkPointUnlocked && !checkPointUnlocked2)
                {
                    Player.Reset(start);
                }
                else if (checkPointUnlocked && !checkPointUnlocked2)
                {
                    Player.Reset(checkpointPos);
                }
                else if (checkPointUnlocked2)
                {
                    Player.Reset(checkpointPos2);
                }

                Player.RestartLevel = true;

                if (index > 50)
                {
                    Player.exitGame = true;
                }
            }
        }

        #endregion

        #region Saving
        
        private void LevelEditor()
        {
        }

        #endregion

        #region Draw


        /// <summary>
        /// Draw everything in the level from background to foreground.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The first batch draws background layers in screen space with non-premultiplied
            // blending.
            spriteBatch.Begin(blendState: BlendState.NonPremultiplied);
            // GetUpperBound(0) is 2 and 2 / 2 is 1, so this draws layers 0 and 1. Layer 2 is drawn
            // after the world, as foreground.
            for (int i = 0; i <= layers.GetUpperBound(0) / 2; ++i)
            {
                layers[i].Draw(spriteBatch, cameraPosition, layerColors[i], colorize, brighten, false);
            }
            spriteBatch.End();
            // The camera moves after the background is drawn, so the background uses the previous
            // position while the world batch uses the new one.
            ScrollCamera(spriteBatch.GraphicsDevice.Viewport);

            // Translating by -cameraPosition lets tiles, the player, enemies, weather and story
            // text be drawn in world pixels.
            Matrix transform = Matrix.CreateTranslation(-cameraPosition, 0.0f, 0.0f);
            // Deferred sorting draws in call order, so tiles sit under the player, the player
            // under enemies, and enemies under projectiles.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred,
                  SaveStateMode.None, transform);

            DrawTiles(spriteBatch);

            Player.Draw(gameTime, spriteBatch);

            foreach (Enemy enemy in enemies)
            {
                // Enemies more than 100 beyond either edge of a 1280-wide view are skipped. With
                // the camera at 2000, only enemies with X between 1900 and 3380 are drawn.
                if (enemy.Position.X > cameraPosition - 100 && enemy.Position.X < cameraPosition + 1280 + 100)
                    enemy.Draw(gameTime, spriteBatch, tileColors, colorize);
            }

            foreach (Projectile projectile in projectiles)
            {
                if (projectile.IsActive)
                {
                    projectile.Draw(spriteBatch);
                }
            }


            spriteBatch.End();

            spriteBatch.Begin(blendState: BlendState.NonPremultiplied);

            // Foreground alpha falls as brighten and index rise. Index 10 gives 255 - (95 + 10) =
            // 150, and index 3 gives 255 - 3 = 252.
            int brightenChange = 255 - (brighten.A + index);
            if (brightenChange > 255)
                brightenChange = 255;
            if (brightenChange < 0)
                brightenChange = 0;
            Color brightChange = new Color(255, 255, 255, brightenChange);

            // The same color is passed for all three tints, and the final argument is true only
            // for this foreground pass.
            layers[2].Draw(spriteBatch, cameraPosition, brightChange, brightChange, brightChange, true);
           

           
            if (startingFirstLevel)
            {
                // Placed at half the texture's size with the same origin, so at scale 1 its
                // top-left is at the screen origin, and growth in titleScale expands it around its
                // center.
                spriteBatch.Draw(title, new Vector2(title.Width / 2, title.Height / 2), null, titleFadeColor, 0f, new Vector2(title.Width / 2, title.Height / 2), titleScale, SpriteEffects.None, 1f);

                // The white texture is scaled by 1280 by 720 so it covers a screen of that size.
                spriteBatch.Draw(whitePixel, new Vector2(0, 0), null, whiteFadeColor, 0f, Vector2.Zero, new Vector2(1280, 720), SpriteEffects.None, 1f);

                // The caption is drawn only before the 8000 mark.
                if (titleTimer.TimeElapsed < 8000)
                spriteBatch.DrawString(storyFont2, "lanbevo presents", new Vector2(200, 200), lanbevoPresentsColor);
            }

      
            spriteBatch.End();
        }

        /// <summary>
        /// Shows the tile chosen by tileToPlace at (25, 25), at alpha 125 and 1.5 times size, in
        /// its own screen-space batch. Values 0 and 1 both show slot 0, and 2 to 8 show slots 1 to
        /// 7. 10 shows the platform, 20 to 23 show slots 9 to 12, and 24 to 26 reuse slot 12. 50
        /// shows slot 14 and 51 slot 13. Any other value draws nothing.
        /// </summary>
        private void DrawSelectedTile(SpriteBatch spriteBatch)
        {
            Vector2 position = new Vector2(25, 25);

            spriteBatch.Begin(blendState: BlendState.NonPremultiplied);
            
            if (tileToPlace == 0)
            {
                spriteBatch.Draw(allTiles[0], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }
            if (tileToPlace == 1)
            {
                spriteBatch.Draw(allTiles[0], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }
            if (tileToPlace == 2)
            {
                spriteBatch.Draw(allTiles[1], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }
            if (tileToPlace == 3)
            {
                spriteBatch.Draw(allTiles[2], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }
            if (tileToPlace == 4)
            {
                spriteBatch.Draw(allTiles[3], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }
            if (tileToPlace == 5)
            {
                spriteBatch.Draw(allTiles[4], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }
            if (tileToPlace == 6)
            {
                spriteBatch.Draw(allTiles[5], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }
            if (tileToPlace == 7)
            {
                spriteBatch.Draw(allTiles[6], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }
            if (tileToPlace == 8)
            {
                spriteBatch.Draw(allTiles[7], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }
            if (tileToPlace == 10)
            {
                spriteBatch.Draw(allTiles[8], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }
            if (tileToPlace == 20)
            {
                spriteBatch.Draw(allTiles[9], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }

            if (tileToPlace == 21)
            {
                spriteBatch.Draw(allTiles[10], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }

            if (tileToPlace == 22)
            {
                spriteBatch.Draw(allTiles[11], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }

            if (tileToPlace == 23)
            {
                spriteBatch.Draw(allTiles[12], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }

            if (tileToPlace == 50)
            {
                spriteBatch.Draw(allTiles[14], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }

            if (tileToPlace == 51)
            {
                spriteBatch.Draw(allTiles[13], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }

            if (tileToPlace == 24)
            {
                spriteBatch.Draw(allTiles[12], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }

            if (tileToPlace == 25)
            {
                spriteBatch.Draw(allTiles[12], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }

            if (tileToPlace == 26)
            {
                spriteBatch.Draw(allTiles[12], position, null, new Color(255, 255, 255, 125), 0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Keeps the player inside the middle fifth of the view. With a 1280 viewport the margins
        /// sit 512 in from each edge, so at camera 0 a player at X 800 moves the camera by 800 -
        /// 768 = 32. The result is clamped between 0 and the level's pixel width minus the viewport
        /// width.
        /// </summary>
        private void ScrollCamera(Viewport viewport)
        {
            float marginWidth = .4f;

            float marginLeft = cameraPosition + (viewport.Width * marginWidth);
            float marginRight = cameraPosition + viewport.Width - (viewport.Width * marginWidth);

            float cameraMovement = 0.0f;
            if (Player.Position.X < marginLeft)
                cameraMovement = Player.Position.X - marginLeft;
            else if (Player.Position.X > marginRight)
                cameraMovement = Player.Position.X - marginRight;
            
            float maxCameraPosition = Tile.Width * Width - viewport.Width;
            cameraPosition = MathHelper.Clamp(cameraPosition + cameraMovement, 0.0f, maxCameraPosition);
        }

        private void DrawTiles(SpriteBatch spriteBatch)
        {
            // Calculate the visible range of tiles.

            int left = (int)Math.Floor(cameraPosition / Tile.Width);
            // left is the first visible column, and right adds one viewport's worth of columns,
            // clamped to the last column. A camera 2.5 tile widths in gives left 2.
            int right = left + spriteBatch.GraphicsDevice.Viewport.Width / Tile.Width;
            right = Math.Min(right, Width - 1);

            // Weather is drawn first, so tiles and story text cover it.
            DrawSnow(spriteBatch);


            // For each tile position
            for (int y = 0; y < Height; ++y)
            {
                for (int x = left; x <= right; ++x)
                {
                    // If there is a visible tile in that position
                    Texture2D texture = tiles[x, y].Texture;
                    Texture2D colorTexture = tiles[x, y].ColorTexture;
                    if (texture != null)
                    {
                        // Draw it in screen space.
                        Vector2 pos = new Vector2(x, y) * Tile.Size;

                        // Tiles numbered 0, the fixed BlockA0 tiles, are mirrored on odd columns
                        // and drawn plainly on even ones. Every other textured tile is drawn
                        // unmirrored. In each case the base texture is drawn with tileColors and
                        // then the color overlay with colorize.
                        if (tiles[x, y].TileNumber != 0)
                        {
                            spriteBatch.Draw(texture, pos, tileColors);
                            spriteBatch.Draw(colorTexture, pos, colorize);
                        }
                        else if (x % 2 == 0)
                        {
                            spriteBatch.Draw(texture, pos, null, tileColors, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
                            spriteBatch.Draw(colorTexture, pos, null, colorize, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
                        }
                        else
                        {
                            spriteBatch.Draw(texture, pos, null, tileColors, 0f, Vector2.Zero, 1f, SpriteEffects.FlipHorizontally, 1f);
                            spriteBatch.Draw(colorTexture, pos, null, colorize, 0f, Vector2.Zero, 1f, SpriteEffects.FlipHorizontally, 1f);
               
                        }
                    }
                }
            }
            DrawStoryElements(spriteBatch);
        }

        /// <summary>
        /// Splits the level into 1280-wide screens and draws the weather only on those that
        /// intersect the 1280 by 720 view. With the camera at 1000 the view spans 1000 to 2280, so
        /// screens 0 and 1 are drawn. Each drawn screen shows both sheets at their current offsets.
        /// </summary>
        protected void DrawSnow(SpriteBatch spriteBatch)
        {
            Rectangle visibleScreen = new Rectangle((int)cameraPosition, 0, 1280, 720);

            // The float division counts a partial last screen. A level 3000 pixels wide gives
            // 2.34, so i runs from 0 to 2.
            for (int i = 0; i < Width * Tile.Width / 1280f; ++i)
            {
                Rectangle snowScreen = new Rectangle(i * 1280, 0, 1280, 720);

                if (visibleScreen.Intersects(snowScreen))
                {
                    spriteBatch.Draw(snow, new Vector2(i * 1280, snowPos.Y), null, new Color(255, 255, 255, (int)snowAlpha));
                    spriteBatch.Draw(snow, new Vector2(i * 1280, snowPos2.Y), null, new Color(255, 255, 255, (int)snowAlpha));
                }
            }

        }
        /// <summary>
        /// Draws each index's text and prompts with alpha 255 minus the distance from a
        /// camera-relative point, divided by a fixed factor and clamped to 0 to 255. Most text is
        /// drawn twice, a black copy offset by one pixel as a shadow with a white copy over it.
        /// Checkpoint markers are drawn last, for every index.
        /// </summary>
        protected void DrawStoryElements(SpriteBatch spriteBatch)
        {
            if (index == 1) // Second level.
            {
                Vector2 story1 = new Vector2(328 + 100, 400);
                // The sprint prompt sits at (428, 400) and the reference at camera + 600. At
                // camera 0 the distance is 172, giving alpha 255 - 86 = 169.
                float color1 = 255 - (Vector2.Distance(new Vector2(cameraPosition + 600, 400), story1) / 2);

                if (color1 < 0)
                    color1 = 0;
                if (color1 > 255)
                    color1 = 255;

                Color black1 = new Color(0, 0, 0, (int)color1);
                Color white1 = new Color(255, 255, 255, (int)color1);

                spriteBatch.Draw(buttonX, story1, white1);
                spriteBatch.DrawString(storyFont, "Sprint", story1 + new Vector2(-15, -29), black1);
                spriteBatch.DrawString(storyFont, "Sprint", story1 + new Vector2(-14, -30), white1);

                Vector2 story2 = new Vector2(928 + 100, 400);
                float color2 = 255 - (Vector2.Distance(new Vector2(cameraPosition + 525, 400), story2) / 2);

                if (color2 < 0)
                    color2 = 0;
                if (color2 > 255)
                    color2 = 255;

                Color black2 = new Color(0, 0, 0, (int)color2);
                Color white2 = new Color(255, 255, 255, (int)color2);

                spriteBatch.Draw(buttonA, story2 + new Vector2(50, 0), white2);
                spriteBatch.DrawString(storyFont, "Jump", story2 + new Vector2(46, -29), black2);
                spriteBatch.DrawString(storyFont, "Jump", story2 + new Vector2(45, -30), white2);

                Vector2 story3 = new Vector2(1550, 80);
                // Dividing by 3 rather than 2 keeps this message visible over a wider camera
                // range.
                float color3 = 255 - (Vector2.Distance(new Vector2(cameraPosition + 525, 80), story3) / 3);

                if (color3 < 0)
                    color3 = 0;
                if (color3 > 255)
                    color3 = 255;

                Color black3 = new Color(0, 0, 0, (int)color3);
                Color white3 = new Color(255, 255, 255, (int)color3);

                spriteBatch.DrawString(storyFont, "Defeat enemies to brighten the screen.", story3, black3);
                spriteBatch.DrawString(storyFont, "Defeat enemies to brighten the screen.", story3, white3);

                Vector2 arrowPos = new Vector2(5778, 200);
                float arrowColor = 255 - (Vector2.Distance(new Vector2(cameraPosition + 600, 200), arrowPos) / 2);

                if (arrowColor < 0)
                    arrowColor = 0;
                if (arrowColor > 255)
                    arrowColor = 255;

                Color arrowBlack = new Color(0, 0, 0, (int)arrowColor);
                Color arrowWhite = new Color(255, 255, 255, (int)arrowColor);

               spriteBatch.Draw(arrow, arrowPos, arrowWhite);

               Vector2 xPos = new Vector2(16978, 90);
               float xColor = 255 - (Vector2.Distance(new Vector2(cameraPosition + 600, 200), xPos) / 2);

               if (xColor < 0)
                   xColor = 0;
               if (xColor > 255)
                   xColor = 255;

               Color xBlack = new Color(0, 0, 0, (int)xColor);
               Color xWhite = new Color(255, 255, 255, (int)xColor);

               spriteBatch.Draw(buttonX, xPos, xWhite);
               spriteBatch.DrawString(storyFont, "Sprint", xPos + new Vector2(-15, -29), xBlack);
               spriteBatch.DrawString(storyFont, "Sprint", xPos + new Vector2(-14, -30), xWhite);

            }
            // Index 3 teaches rolling. Its prompts run from X 270 to 10400, and the roll prompt
            // shows the X button twice with a '+' between.
            if (index == 3)
            {

                Vector2 story1 = new Vector2(0 + 270, 400);
                float color1 = 255 - (Vector2.Distance(new Vector2(cameraPosition + 400, 400), story1) / 2);

                if (color1 < 0)
                    color1 = 0;
                if (color1 > 255)
                    color1 = 255;

                Color black1 = new Color(0, 0, 0, (int)color1);
                Color white1 = new Color(255, 255, 255, (int)color1);

                spriteBatch.DrawString(storyFont, "Roll", story1 + new Vector2(41, -29), black1);
                spriteBatch.DrawString(storyFont, "Roll", story1 + new Vector2(40, -30), white1);

                spriteBatch.Draw(buttonX, story1, white1);
                spriteBatch.DrawString(storyFont, "+", story1 + new Vector2(66, 11), black1);
                spriteBatch.DrawString(storyFont, "+", story1 + new Vector2(65, 10), white1);

                spriteBatch.Draw(buttonX, story1 + new Vector2(80, 0), white1);

                Vector2 story4 = new Vector2(160, 240);
                float color4 = 255 - (Vector2.Distance(new Vector2(cameraPosition + 200, 80), story4) / 3);

                if (color4 < 0)
                    color4 = 0;
                if (color4 > 255)
                    color4 = 255;

                Color black4 = new Color(0, 0, 0, (int)color4);
                Color white4 = new Color(255, 255, 255, (int)color4);


                spriteBatch.DrawString(storyFont, " To roll, release the sprint\nbutton, then press it again.", story4, black4);
                spriteBatch.DrawString(storyFont, " To roll, release the sprint\nbutton, then press it again.", story4, white4);

                Vector2 story3 = new Vector2(1000 + 260, 80);
                float color3 = 255 - (Vector2.Distance(new Vector2(cameraPosition + 525, 80), story3) / 3);

                if (color3 < 0)
                    color3 = 0;
                if (color3 > 255)
                    color3 = 255;

                Color black3 = new Color(0, 0, 0, (int)color3);
                Color white3 = new Color(255, 255, 255, (int)color3);

                spriteBatch.DrawString(storyFont, "Different enemies require\n       different tactics.", story3, black3);
                spriteBatch.DrawString(storyFont, "Different enemies require\n       different tactics.", story3, white3);

                Vector2 endRollPos = new Vector2(700 * 8 + 50, 90);
                float endRollColor = 255 - (Vector2.Distance(new Vector2(cameraPosition + 600, 200), endRollPos) / 2);

                if (endRollColor < 0)
                    endRollColor = 0;
                if (endRollColor > 255)
                    endRollColor = 255;

                Color endRollBlack = new Color(0, 0, 0, (int)endRollColor);
                Color endRollWhite = new Color(255, 255, 255, (int)endRollColor);

                spriteBatch.Draw(buttonX, endRollPos, endRollWhite);
                spriteBatch.DrawString(storyFont, "Sprint", endRollPos + new Vector2(-15, -29), endRollBlack);
                spriteBatch.DrawString(storyFont, "Sprint", endRollPos + new Vector2(-14, -30), endRollWhite);
            
                Vector2 story2 = new Vector2(1300 * 8, 350);
                float color2 = 255 - (Vector2.Distance(new Vector2(cameraPosition + 700, 350), story2) / 2);

                if (color2 < 0)
                    color2 = 0;
                if (color2 > 255)
                    color2 = 255;

                Color black2 = new Color(0, 0, 0, (int)color2);
                Color white2 = new Color(255, 255, 255, (int)color2);

                spriteBatch.DrawString(storyFont, "You can jump even\n    while rolling.", story2 + new Vector2(-15, -29), black2);
                spriteBatch.DrawString(storyFont, "You can jump even\n    while rolling.", story2 + new Vector2(-14, -30), white2);
                Vector2 arrowPos = new Vector2(1200 * 8, 200);
                float arrowColor = 255 - (Vector2.Distance(new Vector2(cameraPosition + 600, 200), arrowPos) / 2);

                if (arrowColor < 0)
                    arrowColor = 0;
                if (arrowColor > 255)
                    arrowColor = 255;

                Color arrowBlack = new Color(0, 0, 0, (int)arrowColor);
                Color arrowWhite = new Color(255, 255, 255, (int)arrowColor);

                spriteBatch.Draw(arrow, arrowPos, arrowWhite);
            }

            // Index 5 teaches the double jump with two A buttons joined by a '+'.
            if (index == 5) // Double Jump title.
            {
                Vector2 story1 = new Vector2(400 + 100, 400);
                float color1 = 255 - (Vector2.Distance(new Vector2(cameraPosition + 600, 400), story1) / 2);

                if (color1 < 0)
                    color1 = 0;
                if (color1 > 255)
                    color1 = 255;

                Color black1 = new Color(0, 0, 0, (int)color1);
                Color white1 = new Color(255, 255, 255, (int)color1);

                spriteBatch.DrawString(storyFont, "Double Jump", story1 + new Vector2(-14, -29), black1);
                spriteBatch.DrawString(storyFont, "Double Jump", story1 + new Vector2(-15, -30), white1);

                spriteBatch.Draw(buttonA, story1, white1);

                spriteBatch.DrawString(storyFont, "+", story1 + new Vector2(65, 11), black1);
                spriteBatch.DrawString(storyFont, "+", story1 + new Vector2(66, 10), white1);

                spriteBatch.Draw(buttonA, story1 + new Vector2(85, 0), white1);


                Vector2 story2 = new Vector2(2000, 600);
                // This fade depends on the player's height as well as the camera, and it is not
                // divided, so it vanishes 255 pixels away from the point (2060, 400).
                float color2 = 255 - (Vector2.Distance(new Vector2(cameraPosition + 600, Player.Position.Y), story2 + new Vector2(60, -200)));

                if (color2 < 0)
                    color2 = 0;
                if (color2 > 255)
                    color2 = 255;

                Color black2 = new Color(0, 0, 0, (int)color2);
                Color white2 = new Color(255, 255, 255, (int)color2);

                spriteBatch.DrawString(storyFont, "Try a double jump as you fall.", story2 + new Vector2(-15, -29), black2);
                spriteBatch.DrawString(storyFont, "Try a double jump as you fall.", story2 + new Vector2(-14, -30), white2);

                
            }

            // Index 0 places five stanzas 1280 apart, at X 1280, 2560, 3840, 5120 and 6400, each
            // fading in as camera + 255 approaches it. Dividing by 5 makes a stanza begin to
            // appear 1275 pixels away. At camera 0 the first stanza is 1025 away, at alpha 50.
            if (index == 0) // Beginning
            {
                Vector2 stanza1Pos = new Vector2(1000 * 1 + 280, 200);
                float distance1 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza1Pos);

                float dreamColor1 = 255 - (distance1 / 5);

                if (dreamColor1 < 0)
                    dreamColor1 = 0;

                if (dreamColor1 > 255)
                    dreamColor1 = 255;

                Color dreamDarkColor1 = new Color(0, 0, 0, (int)dreamColor1);
                Color dreamLightColor1 = new Color(255, 255, 255, (int)dreamColor1);

                string dreamText1 = "In my dream, I am always naked, and I am always running.";

                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos + new Vector2(1, 1), dreamDarkColor1);
                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos, dreamLightColor1);

                Vector2 stanza2Pos = new Vector2(2000 * 1 + 560, 200);

                float distance2 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza2Pos);

                float dreamColor2 = 255 - (distance2 / 5);

                if (dreamColor2 < 0)
                    dreamColor2 = 0;

                if (dreamColor2 > 255)
                    dreamColor2 = 255;

                Color dreamDarkColor2 = new Color(0, 0, 0, (int)dreamColor2);
                Color dreamLightColor2 = new Color(255, 255, 255, (int)dreamColor2);

                string dreamText2 = "I know now that it is a dream, because though the\nforest changes, its bizarre grotesquery remains the same.";

                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos + new Vector2(1, 1), dreamDarkColor2);
                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos, dreamLightColor2);


                Vector2 stanza3Pos = new Vector2(3000 * 1 + 840, 200);

                float distance3 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza3Pos);

                float dreamColor3 = 255 - (distance3 / 5);

                if (dreamColor3 < 0)
                    dreamColor3 = 0;

                if (dreamColor3 > 255)
                    dreamColor3 = 255;

                Color dreamDarkColor3 = new Color(0, 0, 0, (int)dreamColor3);
                Color dreamLightColor3 = new Color(255, 255, 255, (int)dreamColor3);

                string dreamText3 = "Monsters.  Always monsters, the like of which never\nwere, in the forest that inhabits my last waking memories.";

                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos + new Vector2(1, 1), dreamDarkColor3);
                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos, dreamLightColor3);

                Vector2 stanza4Pos = new Vector2(4000 * 1 + 1120, 200);

                float distance4 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza4Pos);

                float dreamColor4 = 255 - (distance4 / 5);

                if (dreamColor4 < 0)
                    dreamColor4 = 0;

                if (dreamColor4 > 255)
                    dreamColor4 = 255;

                Color dreamDarkColor4 = new Color(0, 0, 0, (int)dreamColor4);
                Color dreamLightColor4 = new Color(255, 255, 255, (int)dreamColor4);

                string dreamText4 = "But ever so often, the real world intrudes in my dream. The\ndrip of the IV, that over-sterile smell from my darkest past.";

                spriteBatch.DrawString(storyFont, dreamText4, stanza4Pos + new Vector2(1, 1), dreamDarkColor4);
                spriteBatch.DrawString(storyFont, dreamText4, stanza4Pos, dreamLightColor4);


                Vector2 stanza5Pos = new Vector2(5000 * 1 + 1400, 200);

                float distance5 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza5Pos);

                float dreamColor5 = 255 - (distance5 / 5);

                if (dreamColor5 < 0)
                    dreamColor5 = 0;

                if (dreamColor5 > 255)
                    dreamColor5 = 255;

                Color dreamDarkColor5 = new Color(0, 0, 0, (int)dreamColor5);
                Color dreamLightColor5 = new Color(255, 255, 255, (int)dreamColor5);

                string dreamText5 = "And then, again, I fade away.";

                spriteBatch.DrawString(storyFont, dreamText5, stanza5Pos + new Vector2(1, 1), dreamDarkColor5);
                spriteBatch.DrawString(storyFont, dreamText5, stanza5Pos, dreamLightColor5);

            }

            // Index 2 uses the same spacing and fade with three stanzas.
            if (index == 2)
            {
                Vector2 stanza1Pos = new Vector2(1000 * 1 + 280, 200);
                float distance1 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza1Pos);

                float dreamColor1 = 255 - (distance1 / 5);

                if (dreamColor1 < 0)
                    dreamColor1 = 0;

                if (dreamColor1 > 255)
                    dreamColor1 = 255;

                Color dreamDarkColor1 = new Color(0, 0, 0, (int)dreamColor1);
                Color dreamLightColor1 = new Color(255, 255, 255, (int)dreamColor1);

                string dreamText1 = "When I was eight, my mother told me, \"Melody, someday\nyou find yourself a good man, like your Pop,\" who was lying,\ndying, in a hospital bed just like the one I am in now.";

                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos + new Vector2(1, 1), dreamDarkColor1);
                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos, dreamLightColor1);

                Vector2 stanza2Pos = new Vector2(2000 * 1 + 560, 200);

                float distance2 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza2Pos);

                float dreamColor2 = 255 - (distance2 / 5);

                if (dreamColor2 < 0)
                    dreamColor2 = 0;

                if (dreamColor2 > 255)
                    dreamColor2 = 255;

                Color dreamDarkColor2 = new Color(0, 0, 0, (int)dreamColor2);
                Color dreamLightColor2 = new Color(255, 255, 255, (int)dreamColor2);

                string dreamText2 = "Pop had regularly beaten Mom ever since I could remember.  I\nalready knew, then, that no, I never wanted a man like Pop.";

                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos + new Vector2(1, 1), dreamDarkColor2);
                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos, dreamLightColor2);


                Vector2 stanza3Pos = new Vector2(3000 * 1 + 840, 200);

                float distance3 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza3Pos);

                float dreamColor3 = 255 - (distance3 / 5);

                if (dreamColor3 < 0)
                    dreamColor3 = 0;

                if (dreamColor3 > 255)
                    dreamColor3 = 255;

                Color dreamDarkColor3 = new Color(0, 0, 0, (int)dreamColor3);
                Color dreamLightColor3 = new Color(255, 255, 255, (int)dreamColor3);

                string dreamText3 = "I never wanted a man at all.  Until I met James.";

                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos + new Vector2(1, 1), dreamDarkColor3);
                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos, dreamLightColor3);
            }

            // Index 4 uses the same spacing and fade with four stanzas.
            if (index == 4)
            {

                Vector2 stanza1Pos = new Vector2(1000 * 1 + 280, 200);
                float distance1 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza1Pos);

                float dreamColor1 = 255 - (distance1 / 5);

                if (dreamColor1 < 0)
                    dreamColor1 = 0;

                if (dreamColor1 > 255)
                    dreamColor1 = 255;

                Color dreamDarkColor1 = new Color(0, 0, 0, (int)dreamColor1);
                Color dreamLightColor1 = new Color(255, 255, 255, (int)dreamColor1);

                string dreamText1 = "I have these moments of lucidity, when I feel as though I\nam almost awake.  I have just fought through the worst\nof the dream, and now I am aware of touch, smell, sound.";

                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos + new Vector2(1, 1), dreamDarkColor1);
                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos, dreamLightColor1);

                Vector2 stanza2Pos = new Vector2(2000 * 1 + 560, 200);

                float distance2 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza2Pos);

                float dreamColor2 = 255 - (distance2 / 5);

                if (dreamColor2 < 0)
                    dreamColor2 = 0;

                if (dreamColor2 > 255)
                    dreamColor2 = 255;

                Color dreamDarkColor2 = new Color(0, 0, 0, (int)dreamColor2);
                Color dreamLightColor2 = new Color(255, 255, 255, (int)dreamColor2);

                string dreamText2 = "Why isn't he here?  In those moments, why do I never hear\nmy husband's voice, feel his hand over mine?";

                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos + new Vector2(1, 1), dreamDarkColor2);
                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos, dreamLightColor2);


                Vector2 stanza3Pos = new Vector2(3000 * 1 + 840, 200);

                float distance3 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza3Pos);

                float dreamColor3 = 255 - (distance3 / 5);

                if (dreamColor3 < 0)
                    dreamColor3 = 0;

                if (dreamColor3 > 255)
                    dreamColor3 = 255;

                Color dreamDarkColor3 = new Color(0, 0, 0, (int)dreamColor3);
                Color dreamLightColor3 = new Color(255, 255, 255, (int)dreamColor3);

                string dreamText3 = "My last memories are of him. We had been hiking together,\ncamping along the way.  That much is clear.  But the day it\nhappened, the day that brought me here, is just... gone.";

                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos + new Vector2(1, 1), dreamDarkColor3);
                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos, dreamLightColor3);

                Vector2 stanza4Pos = new Vector2(4000 * 1 + 1120, 200);

                float distance4 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza4Pos);

                float dreamColor4 = 255 - (distance4 / 5);

                if (dreamColor4 < 0)
                    dreamColor4 = 0;

                if (dreamColor4 > 255)
                    dreamColor4 = 255;

                Color dreamDarkColor4 = new Color(0, 0, 0, (int)dreamColor4);
                Color dreamLightColor4 = new Color(255, 255, 255, (int)dreamColor4);

                string dreamText4 = "No, not gone.  Fogged over in darkness, like the forest in my dream.";

                spriteBatch.DrawString(storyFont, dreamText4, stanza4Pos + new Vector2(1, 1), dreamDarkColor4);
                spriteBatch.DrawString(storyFont, dreamText4, stanza4Pos, dreamLightColor4);
            }

            // Index 6 uses the same spacing and fade with three stanzas.
            if (index == 6)
            {
                Vector2 stanza1Pos = new Vector2(1000 * 1 + 280, 200);
                float distance1 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza1Pos);

                float dreamColor1 = 255 - (distance1 / 5);

                if (dreamColor1 < 0)
                    dreamColor1 = 0;

                if (dreamColor1 > 255)
                    dreamColor1 = 255;

                Color dreamDarkColor1 = new Color(0, 0, 0, (int)dreamColor1);
                Color dreamLightColor1 = new Color(255, 255, 255, (int)dreamColor1);

                string dreamText1 = "Earnest tried to talk me out of going on the hiking trip.\n\"Melody,\" he said, \"you and James aren't right for each\nother.  That's why you got separated.\"";

                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos + new Vector2(1, 1), dreamDarkColor1);
                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos, dreamLightColor1);

                Vector2 stanza2Pos = new Vector2(2000 * 1 + 560, 200);

                float distance2 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza2Pos);

                float dreamColor2 = 255 - (distance2 / 5);

                if (dreamColor2 < 0)
                    dreamColor2 = 0;

                if (dreamColor2 > 255)
                    dreamColor2 = 255;

                Color dreamDarkColor2 = new Color(0, 0, 0, (int)dreamColor2);
                Color dreamLightColor2 = new Color(255, 255, 255, (int)dreamColor2);

                string dreamText2 = "We had separated because James had been drinking too\nmuch.  Had been getting angry, shouting at me all the time.\nWe had separated because he was a mess.";

                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos + new Vector2(1, 1), dreamDarkColor2);
                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos, dreamLightColor2);


                Vector2 stanza3Pos = new Vector2(3000 * 1 + 840, 200);

                float distance3 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza3Pos);

                float dreamColor3 = 255 - (distance3 / 5);

                if (dreamColor3 < 0)
                    dreamColor3 = 0;

                if (dreamColor3 > 255)
                    dreamColor3 = 255;

                Color dreamDarkColor3 = new Color(0, 0, 0, (int)dreamColor3);
                Color dreamLightColor3 = new Color(255, 255, 255, (int)dreamColor3);

                string dreamText3 = "More than anything, we had separated because I was scared.";

                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos + new Vector2(1, 1), dreamDarkColor3);
                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos, dreamLightColor3);
            }

            // Index 8 uses the same spacing and fade with five stanzas.
            if (index == 8)
            {
                Vector2 stanza1Pos = new Vector2(1000 * 1 + 280, 200);
                float distance1 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza1Pos);

                float dreamColor1 = 255 - (distance1 / 5);

                if (dreamColor1 < 0)
                    dreamColor1 = 0;

                if (dreamColor1 > 255)
                    dreamColor1 = 255;

                Color dreamDarkColor1 = new Color(0, 0, 0, (int)dreamColor1);
                Color dreamLightColor1 = new Color(255, 255, 255, (int)dreamColor1);

                string dreamText1 = "Everything feels brighter, more real, but so does the dream.\nIt is more vivid than ever, when I am moving through it.\nAnd more like the forest was in life.";

                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos + new Vector2(1, 1), dreamDarkColor1);
                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos, dreamLightColor1);

                Vector2 stanza2Pos = new Vector2(2000 * 1 + 560, 200);

                float distance2 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza2Pos);

                float dreamColor2 = 255 - (distance2 / 5);

                if (dreamColor2 < 0)
                    dreamColor2 = 0;

                if (dreamColor2 > 255)
                    dreamColor2 = 255;

                Color dreamDarkColor2 = new Color(0, 0, 0, (int)dreamColor2);
                Color dreamLightColor2 = new Color(255, 255, 255, (int)dreamColor2);

                string dreamText2 = "We had hiked for three days.  Earnest was a good friend, and\nhe had helped me through those difficult days after the\nseparation.  But he was wrong about James.";

                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos + new Vector2(1, 1), dreamDarkColor2);
                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos, dreamLightColor2);


                Vector2 stanza3Pos = new Vector2(3000 * 1 + 840, 200);

                float distance3 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza3Pos);

                float dreamColor3 = 255 - (distance3 / 5);

                if (dreamColor3 < 0)
                    dreamColor3 = 0;

                if (dreamColor3 > 255)
                    dreamColor3 = 255;

                Color dreamDarkColor3 = new Color(0, 0, 0, (int)dreamColor3);
                Color dreamLightColor3 = new Color(255, 255, 255, (int)dreamColor3);

                string dreamText3 = "James had kicked the habit.  This trip was proof enough of\nthat.  A week of hiking and camping, just him and I, and no\nalcohol.";

                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos + new Vector2(1, 1), dreamDarkColor3);
                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos, dreamLightColor3);

                Vector2 stanza4Pos = new Vector2(4000 * 1 + 1120, 200);

                float distance4 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza4Pos);

                float dreamColor4 = 255 - (distance4 / 5);

                if (dreamColor4 < 0)
                    dreamColor4 = 0;

                if (dreamColor4 > 255)
                    dreamColor4 = 255;

                Color dreamDarkColor4 = new Color(0, 0, 0, (int)dreamColor4);
                Color dreamLightColor4 = new Color(255, 255, 255, (int)dreamColor4);

                string dreamText4 = "He was as sweet as he had been when I first married him.\nAnd if there was a nagging worry in the back of my mind\nthroughout the trip, so what?";

                spriteBatch.DrawString(storyFont, dreamText4, stanza4Pos + new Vector2(1, 1), dreamDarkColor4);
                spriteBatch.DrawString(storyFont, dreamText4, stanza4Pos, dreamLightColor4);


                Vector2 stanza5Pos = new Vector2(5000 * 1 + 1400, 200);

                float distance5 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza5Pos);

                float dreamColor5 = 255 - (distance5 / 5);

                if (dreamColor5 < 0)
                    dreamColor5 = 0;

                if (dreamColor5 > 255)
                    dreamColor5 = 255;

                Color dreamDarkColor5 = new Color(0, 0, 0, (int)dreamColor5);
                Color dreamLightColor5 = new Color(255, 255, 255, (int)dreamColor5);

                string dreamText5 = "It was just a feeling.  It didn't mean anything.";

                spriteBatch.DrawString(storyFont, dreamText5, stanza5Pos + new Vector2(1, 1), dreamDarkColor5);
                spriteBatch.DrawString(storyFont, dreamText5, stanza5Pos, dreamLightColor5);
            }

            // Index 10 uses the same spacing and fade with three stanzas.
            if (index == 10)
            {
                Vector2 stanza1Pos = new Vector2(1000 * 1 + 280, 200);
                float distance1 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza1Pos);

                float dreamColor1 = 255 - (distance1 / 5);

                if (dreamColor1 < 0)
                    dreamColor1 = 0;

                if (dreamColor1 > 255)
                    dreamColor1 = 255;

                Color dreamDarkColor1 = new Color(0, 0, 0, (int)dreamColor1);
                Color dreamLightColor1 = new Color(255, 255, 255, (int)dreamColor1);

                string dreamText1 = "It was at the end of the third day that we camped at our\nhalfway point, a little overlook high on a bluff rising above\nthe forest.";

                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos + new Vector2(1, 1), dreamDarkColor1);
                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos, dreamLightColor1);

                Vector2 stanza2Pos = new Vector2(2000 * 1 + 560, 200);

                float distance2 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza2Pos);

                float dreamColor2 = 255 - (distance2 / 5);

                if (dreamColor2 < 0)
                    dreamColor2 = 0;

                if (dreamColor2 > 255)
                    dreamColor2 = 255;

                Color dreamDarkColor2 = new Color(0, 0, 0, (int)dreamColor2);
                Color dreamLightColor2 = new Color(255, 255, 255, (int)dreamColor2);

                string dreamText2 = "I had gone off a little way to relieve myself when I heard\ntheir voices.  Curious, I walked back to the overlook.";

                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos + new Vector2(1, 1), dreamDarkColor2);
                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos, dreamLightColor2);


                Vector2 stanza3Pos = new Vector2(3000 * 1 + 840, 200);

                float distance3 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza3Pos);

                float dreamColor3 = 255 - (distance3 / 5);

                if (dreamColor3 < 0)
                    dreamColor3 = 0;

                if (dreamColor3 > 255)
                    dreamColor3 = 255;

                Color dreamDarkColor3 = new Color(0, 0, 0, (int)dreamColor3);
                Color dreamLightColor3 = new Color(255, 255, 255, (int)dreamColor3);

                string dreamText3 = "When I emerged from the forest, there stood Earnest.\nAnd he had a gun.";

                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos + new Vector2(1, 1), dreamDarkColor3);
                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos, dreamLightColor3);
            }


            // Index 12 uses the same spacing and fade with four stanzas.
            if (index == 12)
            {
                Vector2 stanza1Pos = new Vector2(1000 * 1 + 280, 200);
                float distance1 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza1Pos);

                float dreamColor1 = 255 - (distance1 / 5);

                if (dreamColor1 < 0)
                    dreamColor1 = 0;

                if (dreamColor1 > 255)
                    dreamColor1 = 255;

                Color dreamDarkColor1 = new Color(0, 0, 0, (int)dreamColor1);
                Color dreamLightColor1 = new Color(255, 255, 255, (int)dreamColor1);

                string dreamText1 = "My body feels more awake with each passing day, and\neach day I wish it didn't.  I realize now that the dream is\nnot the real nightmare.  The real nightmare is my life.";

                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos + new Vector2(1, 1), dreamDarkColor1);
                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos, dreamLightColor1);

                Vector2 stanza2Pos = new Vector2(2000 * 1 + 560, 200);

                float distance2 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza2Pos);

                float dreamColor2 = 255 - (distance2 / 5);

                if (dreamColor2 < 0)
                    dreamColor2 = 0;

                if (dreamColor2 > 255)
                    dreamColor2 = 255;

                Color dreamDarkColor2 = new Color(0, 0, 0, (int)dreamColor2);
                Color dreamLightColor2 = new Color(255, 255, 255, (int)dreamColor2);

                string dreamText2 = "How could I ever have believed this man was sane?\nThis man, who I had trusted, even told where we were\nstopping halfway through our trip?";

                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos + new Vector2(1, 1), dreamDarkColor2);
                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos, dreamLightColor2);


                Vector2 stanza3Pos = new Vector2(3000 * 1 + 840, 200);

                float distance3 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza3Pos);

                float dreamColor3 = 255 - (distance3 / 5);

                if (dreamColor3 < 0)
                    dreamColor3 = 0;

                if (dreamColor3 > 255)
                    dreamColor3 = 255;

                Color dreamDarkColor3 = new Color(0, 0, 0, (int)dreamColor3);
                Color dreamLightColor3 = new Color(255, 255, 255, (int)dreamColor3);

                string dreamText3 = "When he pulled the trigger, when the shot rang out and\nJames fell, I did the only thing I could think of to do.  I\nrushed at Earnest, slammed into him.";

                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos + new Vector2(1, 1), dreamDarkColor3);
                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos, dreamLightColor3);

                Vector2 stanza4Pos = new Vector2(4000 * 1 + 1120, 200);

                float distance4 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza4Pos);

                float dreamColor4 = 255 - (distance4 / 5);

                if (dreamColor4 < 0)
                    dreamColor4 = 0;

                if (dreamColor4 > 255)
                    dreamColor4 = 255;

                Color dreamDarkColor4 = new Color(0, 0, 0, (int)dreamColor4);
                Color dreamLightColor4 = new Color(255, 255, 255, (int)dreamColor4);

                string dreamText4 = "We fell from the overlook together.  The last sight I\nremember is trees.  Trees rushing up to meet me.";

                spriteBatch.DrawString(storyFont, dreamText4, stanza4Pos + new Vector2(1, 1), dreamDarkColor4);
                spriteBatch.DrawString(storyFont, dreamText4, stanza4Pos, dreamLightColor4);
            }

            // Index 14 uses the same spacing and fade with five stanzas.
            if (index == 14)
            {
                Vector2 stanza1Pos = new Vector2(1000 * 1 + 280, 200);
                float distance1 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza1Pos);

                float dreamColor1 = 255 - (distance1 / 5);

                if (dreamColor1 < 0)
                    dreamColor1 = 0;

                if (dreamColor1 > 255)
                    dreamColor1 = 255;

                Color dreamDarkColor1 = new Color(0, 0, 0, (int)dreamColor1);
                Color dreamLightColor1 = new Color(255, 255, 255, (int)dreamColor1);

                string dreamText1 = "I am thankful for the pain.  It occupies my mind, keeps\nme from the greater pain of knowing that I could have\nsaved my husband.";

                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos + new Vector2(1, 1), dreamDarkColor1);
                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos, dreamLightColor1);

                Vector2 stanza2Pos = new Vector2(2000 * 1 + 560, 200);

                float distance2 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza2Pos);

                float dreamColor2 = 255 - (distance2 / 5);

                if (dreamColor2 < 0)
                    dreamColor2 = 0;

                if (dreamColor2 > 255)
                    dreamColor2 = 255;

                Color dreamDarkColor2 = new Color(0, 0, 0, (int)dreamColor2);
                Color dreamLightColor2 = new Color(255, 255, 255, (int)dreamColor2);

                string dreamText2 = "For James really is gone.  I overheard the doctors--only\ndoctors, because I have nobody else left--talking about it\nin one of my moments of lucidity.";

                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos + new Vector2(1, 1), dreamDarkColor2);
                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos, dreamLightColor2);


                Vector2 stanza3Pos = new Vector2(3000 * 1 + 840, 200);

                float distance3 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza3Pos);

                float dreamColor3 = 255 - (distance3 / 5);

                if (dreamColor3 < 0)
                    dreamColor3 = 0;

                if (dreamColor3 > 255)
                    dreamColor3 = 255;

                Color dreamDarkColor3 = new Color(0, 0, 0, (int)dreamColor3);
                Color dreamLightColor3 = new Color(255, 255, 255, (int)dreamColor3);

                string dreamText3 = "If I had forestalled my anger, my panic, I could have\nconvinced Earnest to put down the gun, maybe stopped\nmy husband's bleeding.  But it is done, now.";

                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos + new Vector2(1, 1), dreamDarkColor3);
                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos, dreamLightColor3);

                Vector2 stanza4Pos = new Vector2(4000 * 1 + 1120, 200);

                float distance4 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza4Pos);

                float dreamColor4 = 255 - (distance4 / 5);

                if (dreamColor4 < 0)
                    dreamColor4 = 0;

                if (dreamColor4 > 255)
                    dreamColor4 = 255;

                Color dreamDarkColor4 = new Color(0, 0, 0, (int)dreamColor4);
                Color dreamLightColor4 = new Color(255, 255, 255, (int)dreamColor4);

                string dreamText4 = "They are both dead, and I am alive.  I know I am alive\nbecause everything hurts, and the pain in my body has\ndragged me from the forest of my dreams.\n";

                spriteBatch.DrawString(storyFont, dreamText4, stanza4Pos + new Vector2(1, 1), dreamDarkColor4);
                spriteBatch.DrawString(storyFont, dreamText4, stanza4Pos, dreamLightColor4);


                Vector2 stanza5Pos = new Vector2(5000 * 1 + 1400, 200);

                float distance5 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza5Pos);

                float dreamColor5 = 255 - (distance5 / 5);

                if (dreamColor5 < 0)
                    dreamColor5 = 0;

                if (dreamColor5 > 255)
                    dreamColor5 = 255;

                Color dreamDarkColor5 = new Color(0, 0, 0, (int)dreamColor5);
                Color dreamLightColor5 = new Color(255, 255, 255, (int)dreamColor5);

                string dreamText5 = "I am alive, and it is time to wake up.";

                spriteBatch.DrawString(storyFont, dreamText5, stanza5Pos + new Vector2(1, 1), dreamDarkColor5);
                spriteBatch.DrawString(storyFont, dreamText5, stanza5Pos, dreamLightColor5);
            }

            // Index 15 places eight text blocks at multiples of 1280, up to 10240, and a ninth at
            // 11500, all with the same divide-by-5 fade.
            if (index == 15)
            {

                Vector2 stanza1Pos = new Vector2(1000 * 1 + 280, 200);
                float distance1 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza1Pos);

                float dreamColor1 = 255 - (distance1 / 5);

                if (dreamColor1 < 0)
                    dreamColor1 = 0;

                if (dreamColor1 > 255)
                    dreamColor1 = 255;

                Color dreamDarkColor1 = new Color(0, 0, 0, (int)dreamColor1);
                Color dreamLightColor1 = new Color(255, 255, 255, (int)dreamColor1);

                string dreamText1 = "a Fading Melody";

                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos + new Vector2(1, 1), dreamDarkColor1);
                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos, dreamLightColor1);


                Vector2 stanza2Pos = new Vector2(2000 * 1 + 560, 200);

                float distance2 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza2Pos);

                float dreamColor2 = 255 - (distance2 / 5);

                if (dreamColor2 < 0)
                    dreamColor2 = 0;

                if (dreamColor2 > 255)
                    dreamColor2 = 255;

                Color dreamDarkColor2 = new Color(0, 0, 0, (int)dreamColor2);
                Color dreamLightColor2 = new Color(255, 255, 255, (int)dreamColor2);

                string dreamText2 = "Designed, produced, and developed by Jonas Whitcombe";

                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos + new Vector2(1, 1), dreamDarkColor2);
                spriteBatch.DrawString(storyFont, dreamText2, stanza2Pos, dreamLightColor2);


                Vector2 stanza3Pos = new Vector2(3000 * 1 + 840, 200);

                float distance3 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza3Pos);

                float dreamColor3 = 255 - (distance3 / 5);

                if (dreamColor3 < 0)
                    dreamColor3 = 0;

                if (dreamColor3 > 255)
                    dreamColor3 = 255;

                Color dreamDarkColor3 = new Color(0, 0, 0, (int)dreamColor3);
                Color dreamLightColor3 = new Color(255, 255, 255, (int)dreamColor3);

                string dreamText3 = "Additional playtesting and level design by Ellis Marrow";

                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos + new Vector2(1, 1), dreamDarkColor3);
                spriteBatch.DrawString(storyFont, dreamText3, stanza3Pos, dreamLightColor3);

                Vector2 stanza4Pos = new Vector2(4000 * 1 + 1120, 200);

                float distance4 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza4Pos);

                float dreamColor4 = 255 - (distance4 / 5);

                if (dreamColor4 < 0)
                    dreamColor4 = 0;

                if (dreamColor4 > 255)
                    dreamColor4 = 255;

                Color dreamDarkColor4 = new Color(0, 0, 0, (int)dreamColor4);
                Color dreamLightColor4 = new Color(255, 255, 255, (int)dreamColor4);

                string dreamText4 = "All fonts copyright Tobin Ashcroft and the Ascender Corporation";

                spriteBatch.DrawString(storyFont, dreamText4, stanza4Pos + new Vector2(1, 1), dreamDarkColor4);
                spriteBatch.DrawString(storyFont, dreamText4, stanza4Pos, dreamLightColor4);


                Vector2 stanza5Pos = new Vector2(5000 * 1 + 1400, 200);

                float distance5 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza5Pos);

                float dreamColor5 = 255 - (distance5 / 5);

                if (dreamColor5 < 0)
                    dreamColor5 = 0;

                if (dreamColor5 > 255)
                    dreamColor5 = 255;

                Color dreamDarkColor5 = new Color(0, 0, 0, (int)dreamColor5);
                Color dreamLightColor5 = new Color(255, 255, 255, (int)dreamColor5);

                string dreamText5 = "Music by Robert Schumann, as performed by Corin Halvey\n\nSpecial thanks to MusOpen for providing public domain classical recordings";

                spriteBatch.DrawString(storyFont, dreamText5, stanza5Pos + new Vector2(1, 1), dreamDarkColor5);
                spriteBatch.DrawString(storyFont, dreamText5, stanza5Pos, dreamLightColor5);

                Vector2 stanza6Pos = new Vector2(6000 * 1 + 1680, 200);

                float distance6 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza6Pos);

                float dreamColor6 = 255 - (distance6 / 5);

                if (dreamColor6 < 0)
                    dreamColor6 = 0;

                if (dreamColor6 > 255)
                    dreamColor6 = 255;

                Color dreamDarkColor6 = new Color(0, 0, 0, (int)dreamColor6);
                Color dreamLightColor6 = new Color(255, 255, 255, (int)dreamColor6);

                string dreamText6 = "Art resources used under license as provided by:\nDaz 3D\nTonyTextures\nbaudimension";

                spriteBatch.DrawString(storyFont, dreamText6, stanza6Pos + new Vector2(1, 1), dreamDarkColor6);
                spriteBatch.DrawString(storyFont, dreamText6, stanza6Pos, dreamLightColor6);

                Vector2 stanza7Pos = new Vector2(7000 * 1 + 1960, 200);

                float distance7 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza7Pos);

                float dreamColor7 = 255 - (distance7 / 5);

                if (dreamColor7 < 0)
                    dreamColor7 = 0;

                if (dreamColor7 > 255)
                    dreamColor7 = 255;

                Color dreamDarkColor7 = new Color(0, 0, 0, (int)dreamColor7);
                Color dreamLightColor7 = new Color(255, 255, 255, (int)dreamColor7);

                string dreamText7 = "All other art resources copyright Jonas Whitcombe, 2009";

                spriteBatch.DrawString(storyFont, dreamText7, stanza7Pos + new Vector2(1, 1), dreamDarkColor7);
                spriteBatch.DrawString(storyFont, dreamText7, stanza7Pos, dreamLightColor7);

                // This block sits at height 72 rather than 200, while its distance is still
                // measured from height 200.
                Vector2 stanza8Pos = new Vector2(8000 * 1 + 2240, 72);

                float distance8 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza8Pos);

                float dreamColor8 = 255 - (distance8 / 5);

                if (dreamColor8 < 0)
                    dreamColor8 = 0;

                if (dreamColor8 > 255)
                    dreamColor8 = 255;

                Color dreamDarkColor8 = new Color(0, 0, 0, (int)dreamColor8);
                Color dreamLightColor8 = new Color(255, 255, 255, (int)dreamColor8);

                string dreamText8 = "Special Thanks To:\n\npinewick7\nGreta Holloway\nMarshFrogDale\nBiscuit\nnightveil\nFoxgloveGames\nTalvern\nQuorrin\nBrisket\nOwen Parrish\nPixel Otter\nNed Calloway";

                spriteBatch.DrawString(storyFont, dreamText8, stanza8Pos + new Vector2(1, 1), dreamDarkColor8);
                spriteBatch.DrawString(storyFont, dreamText8, stanza8Pos, dreamLightColor8);

                Vector2 stanza9Pos = new Vector2(9000 * 1 + 2500, 200);

                float distance9 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza9Pos);

                float dreamColor9 = 255 - (distance9 / 5);

                if (dreamColor9 < 0)
                    dreamColor9 = 0;

                if (dreamColor9 > 255)
                    dreamColor9 = 255;

                Color dreamDarkColor9 = new Color(0, 0, 0, (int)dreamColor9);
                Color dreamLightColor9 = new Color(255, 255, 255, (int)dreamColor9);

                string dreamText9 = "Thanks for playing!";

                spriteBatch.DrawString(storyFont, dreamText9, stanza9Pos + new Vector2(1, 1), dreamDarkColor9);
                spriteBatch.DrawString(storyFont, dreamText9, stanza9Pos, dreamLightColor9);
            }

            // Index 100 shows one message at X 275, near the level start. It pairs with the
            // buyGame flag that Update raises at this index's exit.
            if (index == 100)
            {

                Vector2 stanza1Pos = new Vector2(1000 * 0 + 275, 200);
                float distance1 = Vector2.Distance(new Vector2(cameraPosition + 255, 200), stanza1Pos);

                float dreamColor1 = 255 - (distance1 / 5);

                if (dreamColor1 < 0)
                    dreamColor1 = 0;

                if (dreamColor1 > 255)
                    dreamColor1 = 255;

                Color dreamDarkColor1 = new Color(0, 0, 0, (int)dreamColor1);
                Color dreamLightColor1 = new Color(255, 255, 255, (int)dreamColor1);

                string dreamText1 = "Your trial period has ended.  Continue to the next level to\npurchase the full version, or jump off to exit.";

                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos + new Vector2(1, 1), dreamDarkColor1);
                spriteBatch.DrawString(storyFont, dreamText1, stanza1Pos, dreamLightColor1);
            }

            // A checkpoint marker is drawn at the top of the screen above its X while the caller
            // has not reported it reached. A zero position means there is no checkpoint. The alpha
            // loses a further 40, so with the camera 900 left of the marker the vertical gap of
            // 200 gives 255 - 100 - 40 = 115, the brightest the marker gets.
            if (checkpointPos != Vector2.Zero)
            {
                if (!checkPointUnlocked)
                {
                    Vector2 tempPos = new Vector2(checkpointPos.X , 0);

                    float tempColor = 255 - (Vector2.Distance(new Vector2(cameraPosition + 900, 200), tempPos) / 2);

                    tempColor = tempColor - 40;

                    if (tempColor < 0)
                        tempColor = 0;
                    if (tempColor > 255)
                        tempColor = 255;

                    Color white = new Color(255, 255, 255, (int)tempColor);

                    spriteBatch.Draw(checkpointTexture, tempPos, white);
                }
            }

            // The second checkpoint's marker follows the same rule, using checkPointUnlocked2.
            if (checkpointPos2 != Vector2.Zero)
            {
                if (!checkPointUnlocked2)
                {
                    Vector2 tempPos = new Vector2(checkpointPos2.X, 0);

                    float tempColor = 255 - (Vector2.Distance(new Vector2(cameraPosition + 900, 200), tempPos) / 2);

                    tempColor = tempColor - 40;

                    if (tempColor < 0)
                        tempColor = 0;
                    if (tempColor > 255)
                        tempColor = 255;

                    Color white = new Color(255, 255, 255, (int)tempColor);

                    spriteBatch.Draw(checkpointTexture, tempPos, white);
                }
            }
        }
        #endregion
    }

}
