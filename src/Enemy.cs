/*
 * Drives one enemy whose behaviour depends on its number. Numbers below 3 and from 10 up walk
 * along the ground and turn at ledges and walls found through the level's tile collision. Numbers
 * 3 to 9 float a set distance horizontally or vertically and carry a player standing on them by
 * writing the player's platform velocity. The constructor stores the level and number before
 * LoadContent picks textures, sizes the hit box and sets patrol settings. Update moves the enemy
 * and, after KillSelf, runs its death particles; Draw picks the idle or run animation and renders
 * the sprite or the particle burst.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;


namespace Platformer
{
    /// <summary>
    /// Which way an enemy faces and moves; the value is the sign of its step.
    /// </summary>
    enum FaceDirection
    {
        Left = -1,
        Right = 1,
    }

    class Enemy
    {
        #region Fields

        /// <summary>
        /// Seconds an enemy pauses at each end of its route before turning around.
        /// </summary>
        private const float MaxWaitTime = 0.5f;

        /// <summary>
        /// Source of the small random pitch shift given to the death sound.
        /// </summary>
        Random rand = new Random();

        Level level;

        /// <summary>
        /// The position in the level that the enemy is centered on.
        /// </summary>
        Vector2 position;

        /// <summary>
        /// How far this enemy has travelled.
        /// </summary>
        private float distanceTraveled;
        /// <summary>
        /// Length in pixels of one leg of a floating enemy's route; LoadContent sets 250 or 500 for
        /// numbers 3 to 9, and the ground movement never reads it.
        /// </summary>
        private float travelDistance = 250f;

        /// <summary>
        /// Hit box in texture-local pixels, built in LoadContent; BoundingRectangle shifts it to
        /// world space and widens it for ground enemies.
        /// </summary>
        Rectangle localBounds;

        // Animations
        Animation runAnimation;
        Animation idleAnimation;
        /// <summary>
        /// A mutable struct kept in a field so that PlayAnimation and Draw change its frame and
        /// timer in place; copying it to a local would drop that progress.
        /// </summary>
        AnimationPlayer sprite;
        SoundEffect deathSound;

        /// <summary>
        /// Current direction we are facing.
        /// </summary>
        private FaceDirection direction = FaceDirection.Left;

        /// <summary>
        /// This variable will hold which of our enemies this particular enemy
        /// object is.
        /// </summary>
        protected int enemyNumber;
        /// <summary>
        /// Pixels per second; Update overwrites it every frame from the enemy number, so a value
        /// set anywhere else does not last.
        /// </summary>
        private float MoveSpeed = 128f;

        // How long this enemey has been waiting before turning around.
        float waitTime;

        //New firing enemy variable for the minimal platform level
        private int firingTime;
        /// <summary>
        /// Advanced in Update only for enemy number 10, and readable or replaceable through
        /// FiringTimer.
        /// </summary>
        private Timer firingTimer;
        /// <summary>
        /// Set in LoadContent for numbers 5, 6 and 9, whose route runs along y instead of x.
        /// </summary>
        bool isVertical = false;

        
        
        //used when the player is on the platform that this enemy is currently controlling
        protected bool isPlayerOnPlatform;

        /// <summary>
        /// Set once by KillSelf and not cleared in this class; a dead enemy stops drawing its
        /// sprite.
        /// </summary>
        protected bool dead;
        /// <summary>
        /// True from KillSelf until the death burst has run for 500 ms; while it holds, particles
        /// update and draw.
        /// </summary>
        protected bool dying;
        /// <summary>
        /// Counts milliseconds in every Update, so KillSelf restarts it to measure the burst's age.
        /// </summary>
        protected Timer dyingTimer;
        /// <summary>
        /// Sixteen puffs, created in LoadContent and launched in a ring by KillSelf.
        /// </summary>
        protected Particle[] particles = new Particle[16];


        #endregion

        #region Properties

        /// <summary>
        /// Gets the level that this enemy exists in.
        /// </summary>
        public Level Level
        {
            get { return level; }
        }

        /// <summary>
        /// Gets the current position of this enemy.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        public int EnemyNumber
        {
            get { return enemyNumber; }
            set { enemyNumber = value; }
        }

        public int FiringTime
        {
            get { return firingTime; }
            set { firingTime = value; }
        }

        public bool IsPlayerOnPlatform
        {
            get { return isPlayerOnPlatform; }
            set { isPlayerOnPlatform = value; }
        }

        public bool Dead
        {
            get { return dead; }
        }

        public bool Dying
        {
            get { return dying; }
        }

        public Timer FiringTimer
        {
            get { return firingTimer; }
            set { firingTimer = value; }
        }

        /// <summary>
        /// Gets a rectangle which bounds this enemy in world space.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                int left = 0;
                int top = 0;
                // Ground enemies place the box from the sprite's bottom-center origin and then
                // widen it around the local box. With a local box 22 wide, most numbers shift x
                // left by 8 and get width 33; number 11 shifts left by 2, gets width 25, drops y
                // by 10 and keeps 60 percent of the height; number 2 shifts left by 6 and gets
                // width 27.
                if (EnemyNumber < 3 || EnemyNumber >= 10)
                {
                    left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                    top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                    if(EnemyNumber != 2 && EnemyNumber != 11)
                    {
                      return new Rectangle(left - (int)(localBounds.Width * 0.4), top, (int)(localBounds.Width * 1.5f), localBounds.Height);
                    }
                    else if (EnemyNumber == 11)
                    {
                        return new Rectangle(left - (int)(localBounds.Width * 0.1), top + 10, (int)(localBounds.Width * 1.15f), (int)(localBounds.Height * .6F));
                    }
                    return new Rectangle(left - (int)(localBounds.Width * 0.3), top, (int)(localBounds.Width * 1.25f), localBounds.Height);
                }
                else
                {
                    // Floating enemies draw the whole texture with its bottom centered on the
                    // position, so the box is placed from the texture size and keeps the local
                    // size.
                    left = (int)Math.Round(Position.X - this.sprite.Animation.Texture.Width / 2) + localBounds.X;
                    top = (int)Math.Round(Position.Y - this.sprite.Animation.Texture.Height) + localBounds.Y;
                    return new Rectangle(left, top, localBounds.Width, localBounds.Height);
                }
            }
        }



        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new Enemy.
        /// </summary>
        public Enemy(Level level, Vector2 position, string spriteSet, int enemyNumber)
        {
            dyingTimer = new Timer();
            this.level = level;
            this.position = position;
            this.enemyNumber = enemyNumber;

            // LoadContent reads Level.Content and EnemyNumber, so level and enemyNumber must be
            // assigned before this call.
            LoadContent(spriteSet);
        }

        /// <summary>
        /// Loads a particular enemy sprite sheet and sounds.
        /// </summary>
        public void LoadContent(string spriteSet)
        {
            // Load animations.
            switch(spriteSet)
            {
                // Only this sprite set passes a second texture, loaded from the color subfolder's
                // Run sheet for both animations; the other sets pass null.
                case "MonsterD":
                    spriteSet = "Sprites/" + spriteSet + "/";
                    runAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Run"),
                        Level.Content.Load<Texture2D>(spriteSet + "color/Run"), 0.1f, true);
                    idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"),
                        Level.Content.Load<Texture2D>(spriteSet + "color/Run"), 0.15f, true);
                    break;
                // This set plays at twice the default frame rate: 0.05 and 0.075 seconds per frame
                // against 0.1 and 0.15.
                case "MonsterL":
                    spriteSet = "Sprites/" + spriteSet + "/";
                    runAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Run"),
                        null, 0.05f, true);
                    idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"),
                        null, 0.075f, true);
                    break;
                default:
                    // Any other name is used as a folder under Sprites holding Run and Idle
                    // sheets, with no second texture.
                    spriteSet = "Sprites/" + spriteSet + "/";
                    runAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Run"),
                        null, 0.1f, true);
                    idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"),
                        null, 0.15f, true);
                    break;
            }
            // Idle must be playing before the bounds are computed, because the floating-enemy
            // sizing below reads sprite.Animation.
            sprite.PlayAnimation(idleAnimation);
            deathSound = Level.Content.Load<SoundEffect>("Sounds/concuss");

            //Used for the #10 enemy and his firing action.
            firingTime = 4000;
            firingTimer = new Timer();

            // Calculate bounds within texture size.
            int width = (int)(idleAnimation.FrameWidth * 0.35);
            // The default box is 35 percent of the frame width, centered, and 70 percent of the
            // width tall, resting on the frame's bottom: a 64 by 64 frame gives 22 wide at x 21
            // and 44 tall at y 20.
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameWidth * 0.7);
            int top = idleAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
            // Floating enemies use a square box 75 percent of the texture width, centered and
            // resting on the texture's bottom: a 96 by 80 texture gives 72 by 72 at x 12, y 8.
            if (EnemyNumber >= 3 && EnemyNumber < 10)
            {
                int frameWidth = (int)(sprite.Animation.Texture.Width * 0.75);
                int centerEnemy = (sprite.Animation.Texture.Width - frameWidth) / 2;
                int newHeight = (int)(sprite.Animation.Texture.Width * 0.75);
                int floatHeight = sprite.Animation.Texture.Height - newHeight;
                localBounds = new Rectangle(centerEnemy, floatHeight, frameWidth, newHeight);
            }
            // Particles are created here so KillSelf only has to set their fields.
            for (int i = 0; i < particles.Length; ++i)
            {
                particles[i] = new Particle();
            }
            // Numbers 3 to 9 choose leg length, first direction and axis; on the vertical axis
            // Left means moving toward smaller y first. Other numbers keep the field defaults of
            // 250 and Left.
            switch (EnemyNumber)
            {
                case 3:
                    travelDistance = 250f;
                    direction = FaceDirection.Left;
                    break;
                case 4:
                    travelDistance = 250f;
                    direction = FaceDirection.Right;
                    break;
                case 5:
                    travelDistance = 250f;
                    direction = FaceDirection.Left;
                    isVertical = true;
                    break;
                case 6:
                    travelDistance = 250f;
                    direction = FaceDirection.Right;
                    isVertical = true;
                    break;
                case 7:
                    travelDistance = 500f;
                    direction = FaceDirection.Left;
                    break;
                case 8:
                    travelDistance = 500f;
                    direction = FaceDirection.Right;
                    break;
                case 9:
                    travelDistance = 500f;
                    direction = FaceDirection.Left;
                    isVertical = true;
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Paces back and forth along a platform, waiting at either end.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Frame time in seconds, used to scale movement so that MoveSpeed is in pixels per
            // second.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
	    
	        // For enemy number 10 who fires at us when we pass
            // this update the firing timer.
        	if( EnemyNumber == 10 )
        	{
        	    // Update the firing timer.
        	    this.firingTimer.UpdateTimer(gameTime); 
        	}         
            // If the enemy number is 0, 1, or 11 then set the move game speed.
            if(EnemyNumber == 0 || EnemyNumber == 1 || EnemyNumber == 11)
            {
                MoveSpeed = 128f; 
            }
            else if(EnemyNumber == 2)
            {
                MoveSpeed = 256f; 
            }
            else
            {
                MoveSpeed = 120f;
            }

            // Finds the tile column at the leading edge of the local box. With x 200, a box 22
            // wide and 64-pixel tiles, facing left gives 189, column 2, stored as 3; facing right
            // gives 211, column 3, stored as 2. Adding direction back in the checks below lands on
            // 2 and 3, the columns under the leading edge.
            float tileX = Position.X + (localBounds.Width / 2) * (int)direction;
            int tileX_Int = (int)Math.Floor((double)tileX / Tile.Width) - (int)direction;
            // Row containing the position's y; the checks below use it and the two rows above it.
            int tileY_Int = (int)Math.Floor((double)Position.Y / Tile.Height);

            // The timer runs every frame whether or not the enemy is dying, which is why KillSelf
            // restarts it.
            dyingTimer.UpdateTimer(gameTime);
            if (dying)
            {
                UpdateParticles(gameTime);
            }
            
            // While waiting the enemy does not move; when the countdown reaches zero it flips
            // direction, stops carrying the player, and a floating enemy starts a fresh leg.
            if (waitTime > 0)
            {
                // Wait for some amount of time.
                waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (waitTime <= 0.0f)
                {
                    // Then turn around.
                    if (IsPlayerOnPlatform)
                    {
                        Level.Player.MovingPlatformVelocity = Vector2.Zero;
                    }
                    // Negating the enum value swaps Left (-1) and Right (1).
                    direction = (FaceDirection)(-(int)direction);
                     if (EnemyNumber >= 3 && EnemyNumber < 10)//only floating enemies need this
                            distanceTraveled = 0;
                }
            }
            else
            {
                if (EnemyNumber < 3 || EnemyNumber >= 10) //classical + patrol tile enemies that "patrol"
                {
                    // The enemy stops at a wall in either of the two rows above its row, or at a
                    // gap where its own row under the leading edge is passable. Number 10 never
                    // sets a wait or moves, so it stays in place.
                    if (Level.GetCollision(tileX_Int + (int)direction, tileY_Int - 1) == TileCollision.Impassable || 
                       Level.GetCollision(tileX_Int + (int)direction, tileY_Int) == TileCollision.Passable ||
                        Level.GetCollision(tileX_Int + (int)direction, tileY_Int - 2) == TileCollision.Impassable)
                    {
                        // Wait when we reach the end of the platform.
                        if (EnemyNumber != 10)
                        {
                            waitTime = MaxWaitTime;
                        }
                    }
                    else
                    {
                        if (EnemyNumber != 10)
                        {
                            Vector2 velocity = new Vector2((int)direction * MoveSpeed * elapsed, 0.0f);
                            position = position + velocity; 
                        }
                    }
                }
                else //floating enemies (no collision)
                {

                    //if we've reached our patrol, wait, and then turn around
                    if (distanceTraveled > travelDistance)
                    {
                        // Exceeding the leg length, not reaching it, starts the wait, so a leg can
                        // run one frame's step past its length. At 120 pixels per second a
                        // 250-pixel leg takes just over two seconds before the half-second pause.
                        waitTime = MaxWaitTime;
                        if (IsPlayerOnPlatform)
                        {
                            Level.Player.MovingPlatformVelocity = Vector2.Zero;

                        }
                    }
                    else
                    {
                        if (!isVertical) //horizontal movement
                        {
                            Vector2 velocity = new Vector2((int)direction * MoveSpeed * elapsed, 0.0f);
                            position = position + velocity;
                            distanceTraveled += Math.Abs(velocity.X);

                            if (IsPlayerOnPlatform)
                            {
                                // The player standing on the platform gets the same per-frame
                                // displacement, not a per-second speed.
                                Level.Player.MovingPlatformVelocity = velocity;
                            }

                        }
                        else
                        {
                            Vector2 velocity = new Vector2(0.0f, (int)direction * MoveSpeed * elapsed);
                            position = position + velocity;
                            distanceTraveled += Math.Abs(velocity.Y);
                            if (IsPlayerOnPlatform)
                            {
                                Level.Player.MovingPlatformVelocity = velocity;
                            }

                        }
                    }
                }
            }
        }
        /// <summary>
        /// Called from Update only while dying is true; each puff fades and then homes on the
        /// player.
        /// </summary>
        protected void UpdateParticles(GameTime gameTime)
        {
            for (int i = 0; i < particles.Length; ++i)
            {
                particles[i].Update(gameTime, level.Player);
            }
            // After 500 ms the burst ends, once. The player's comaColor alpha drops by
            // ComaSubtract but not below ComaMin: with subtract 50 and min 20, 200 becomes 150 and
            // 60 becomes 20.
            if (dyingTimer.TimeElapsed > 500 && dying == true)
            {
                dying = false;
                if (level.Player.comaColor.A > Player.ComaMin + Player.ComaSubtract)
                {
                    level.Player.comaColor.A -= Player.ComaSubtract;
                }
                else
                {
                    level.Player.comaColor.A = Player.ComaMin;
                }
            }
        }
        /// <summary>
        /// Starts death only once; further calls do nothing because dead stays true.
        /// </summary>
        public void KillSelf()
        {
            if (!dead)
            {
                dyingTimer.RestartTimer();
                dying = true;
                dead = true;
                // Plays at volume 0.06 with a pitch offset from -0.10 to 0.09, since the upper
                // bound of Next is exclusive.
                deathSound.Play(0.06f, rand.Next(-10, 10) / 100f, 0f, false);
                for (int i = 0; i < particles.Length; ++i)
                {
                    // mod runs from -8 to 7 and sets each puff's turn from straight down to 2π
                    // divided by mod. Values 0, 1 and -1 all leave it pointing down, 2 and -2 both
                    // point up, and 4 gives a quarter turn.
                    int mod = i - 8;
                    particles[i].IsAlive = true;
                    particles[i].Velocity = new Vector2(0f, 1f);
                    particles[i].Velocity = RotateVector(particles[i].Velocity, mod);

                    
                    // Subtracting the negated, scaled velocity adds velocity times 16, so each
                    // puff starts 16 pixels out along its direction and then 48 pixels higher: the
                    // straight-down puff lands 32 pixels above the position.
                    particles[i].Pos = position - new Vector2(particles[i].Velocity.X * -16f, particles[i].Velocity.Y * -16f);
                    particles[i].Pos -= new Vector2(0,48);
                }
            }
        }
        /// <summary>
        /// The angle is 2π divided by amountToRotate, not the amount itself, so 4 gives a quarter
        /// turn. An amount of 0 leaves the vector as it is.
        /// </summary>
        public Vector2 RotateVector(Vector2 A, int amountToRotate)
        {
            // Standard 2D rotation; with y pointing down on screen a positive angle turns the
            // vector clockwise, so a quarter turn takes (0, 1) to (-1, 0).
            float rad = amountToRotate == 0 ? 0f : 2 * (float)Math.PI / amountToRotate;
            Vector2 p = new Vector2();
            p.X = (float)(Math.Cos(rad) * A.X - Math.Sin(rad) * A.Y);
            p.Y = (float)(Math.Cos(rad) * A.Y + Math.Sin(rad) * A.X);
            return p;
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws the animated enemy.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Color colorToUse, Color colorize)
        {
            // A dead enemy draws no sprite, but its burst below still draws while dying is true.
            if (!dead)
            {
                // Stop running when the game is paused or before turning around.
                if (!Level.Player.IsAlive || Level.ReachedExit ||
                    Level.TimeRemaining == TimeSpan.Zero || waitTime > 0 ||
                    Level.Paused)
                {
                    // PlayAnimation ignores the animation that is already playing, so calling it
                    // every frame does not reset the frame index.
                    sprite.PlayAnimation(idleAnimation);
                }
                else
                {
                    sprite.PlayAnimation(runAnimation);
                }
                // Draw facing the way the enemy is moving.
                SpriteEffects flip = (int)direction > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

                // Ground enemies animate, stop advancing frames while the level is paused, and
                // draw white at alpha 200. Floating ones draw the whole texture, with colorize
                // tinting the second texture when there is one.
                if (EnemyNumber < 3 || EnemyNumber >= 10)
                    sprite.Draw(gameTime, spriteBatch, Position, flip, level.Paused, new Color(255, 255, 255, 200));
                else if (EnemyNumber >= 3)
                    sprite.DrawStatic(spriteBatch, Position, flip, colorToUse, colorize);
            }
            if (dying)
            {
                for (int i = 0; i < particles.Length; ++i)
                {
                    // Each puff is centered on its position using half the puff texture's size,
                    // drawn at its own scale and fading color.
                    spriteBatch.Draw(level.Puff, particles[i].Pos, null, particles[i].SpriteColor, 0f, new Vector2(level.Puff.Width / 2, level.Puff.Height / 2), particles[i].Scale, SpriteEffects.None, 1f);
                }
            }
        }
        #endregion
    }
}
