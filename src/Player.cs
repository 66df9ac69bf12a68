#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace Platformer
{
    /// <summary>
    /// Our fearless adventurer!
    /// </summary>
    class Player
    {

        Random rand;

        public bool MusicPlaying=true;

        int whichGamePad;

        GamePadState[] gamepadStates = new GamePadState[4];

        public const int ComaMax = 255;
        public const int ComaMin = 20;
        public const int ComaSubtract = 50;
        /// <summary>
        /// A public field, not a property, so that comaColor.A += 1 changes the stored struct
        /// rather than a copy.
        /// </summary>
        public Color comaColor = new Color(255, 255, 255, ComaMin);

        public bool exitGame = false;

        public bool ComaTurnedOff=false;

        bool startPressed = false;

        public Timer rumbleControllerTimer;
        bool bPressed = false;

        // Animations
        private Animation idleAnimation;
        private Animation runAnimation;
        private Animation jumpAnimation;
        private Animation celebrateAnimation;
        private Animation dieAnimation;
        private Animation slideAnimation;

        private SpriteEffects flip;
        private AnimationPlayer sprite;
        Timer playerTimer;

        Timer slideTimer1;
        Timer slideTimer2;
        bool xPressed;

        bool hasDoubleJumped;

        // Physics state

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        Vector2 position;


        public Vector2 Velocity
        {
            get { return velocity; }
            set {  velocity=value; }
        }
        Vector2 velocity;

        public Vector2 MovingPlatformVelocity
        {
            get { return movingPlatformVelocity; }
            set { movingPlatformVelocity=value; }
        }
        Vector2 movingPlatformVelocity;

        public bool OnMovingPlatform
        {
            get { return onMovingPlatform; }
            set { onMovingPlatform=value; }
        }
        bool onMovingPlatform;

        float previousBottom;


        public bool IsOnGround
        {
            get { return isOnGround; }
            set { isOnGround=value; }
        }
        bool isOnGround;

        public bool RestartLevel
        {
            get { return restartLevel; }
            set { restartLevel=value; }
        }
        bool restartLevel;
        bool levelEditorEnabled;

        public bool LevelEditorEnabled
        {
            get { return levelEditorEnabled; }
        }
        float movement;

        public Point TileSelected
        {
            get { return tileSelected; }
        }
        Point tileSelected;


        // Jumping state
        private bool isJumping;
        private bool wasJumping;
        private float jumpTime;

        bool isSliding;
        public bool IsSliding
        {
            get { return isSliding; }
            set { isSliding=value; }
        }

        Rectangle localBounds;

        /// <summary>
        /// Gets a rectangle which bounds this player in world space.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                // The world box is the sprite's top-left corner (position minus origin) plus the
                // local offsets.
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        // Constants for controling horizontal movement
        private const float MoveStickScale = 1.0f;


        private const float RunSpeed = 490.0f;
        private const float WalkSpeed = 340.0f;

        /// <summary>
        /// Reassigned every unpaused frame to the walk, run or slide speed.
        /// </summary>
        float MaxMoveSpeed = 350.0f;

        private const float MoveAcceleration = 14000.0f;

        private const float GroundDragFactor = 0.8f;
        private const float AirDragFactor = 0.7f;

        // Constants for controlling vertical movement
        private const float MaxJumpTime = 0.45f;
        private const float JumpLaunchVelocity = -3000.0f;
        private const float GravityAcceleration = 3500.0f;
        private const float MaxFallSpeed = 600.0f;
        private const float JumpControlPower = 0.14f;

        // Input configuration
        
        private const Buttons JumpButton = Buttons.A;

        private Texture2D flashTexture;

        Level level;

        /// <summary>
        /// Gets whether or not the player is alive.
        /// </summary>
        public bool IsAlive
        {
            get { return isAlive; }
        }
        bool isAlive;

        // Sounds
        private SoundEffect killedSound;
        private SoundEffect jumpSound;
        private SoundEffect fallSound;
        private SoundEffect landSound;

        public Level Level
        {
            get { return level; }
        }


        /// <summary>
        /// Constructs a new player.
        /// </summary>
        public Player(Level level, Vector2 position)
        {
            this.level = level;

            rumbleControllerTimer = new Timer();
            playerTimer = new Timer();
            slideTimer1 = new Timer();
            slideTimer2 = new Timer();
            tileSelected = new Point();

            rand = new Random();
            
            // Both slide timers start past their thresholds, so no slide can trigger before the
            // first release or restart.
            slideTimer1.TimeElapsed = 500;
            slideTimer2.TimeElapsed = 500;
            // Starting at 2000 puts the rumble pattern past its last window (825), so the pad
            // stays still until the timer is restarted.
            rumbleControllerTimer.TimeElapsed = 2000;

            // Content must load before Reset, which plays the idle animation.
            LoadContent();

            Reset(position);
        }

        /// <summary>
        /// Loads the player's animations and sounds and calculates its bounds.
        /// </summary>
        public void LoadContent()
        {
            // Load animated textures.
            idleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Idle"), null, .1f, true);
            runAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Run"), null, 0.09f, true);
            jumpAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Jump"), null, 0.08f, false);
            celebrateAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Celebrate"), null, 0.1f, false);
            dieAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Die"), null, .1f, false);
            slideAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Slide"), null, .01f, false);
            // The box is 40% of the frame width, centred, and 80% of the frame width tall, resting
            // on the frame bottom. A 64x64 frame gives left 19, width 25, top 13 and height 51.
            int width = (int)(idleAnimation.FrameWidth * 0.4);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameWidth * 0.8);
            int top = idleAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);

            // Load sounds.
            killedSound = Level.Content.Load<SoundEffect>("Sounds/gasp");
            jumpSound = Level.Content.Load<SoundEffect>("Sounds/PlayerJump");
            fallSound = Level.Content.Load<SoundEffect>("Sounds/gasp");
            landSound = Level.Content.Load<SoundEffect>("Sounds/landnew");
        }

        /// <summary>
        /// Resets the player to life.
        /// </summary>
        /// <param name="position">The position to come to life at.</param>
        public void Reset(Vector2 position)
        {
            level.ReadyToReset = false;
            Position = position;
            Velocity = Vector2.Zero;
            isAlive = true;
            sprite.PlayAnimation(idleAnimation);
            // Faces the same way as moving right (see Draw).
            flip = SpriteEffects.FlipHorizontally;
        }

        /// <summary>
        /// Handles input, performs physics, and animates the player sprite.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            rumbleControllerTimer.UpdateTimer(gameTime);

            // On level 0, input is ignored until the title timer passes 10000.
            if (level.titleTimer.TimeElapsed > 10000 || level.Index != 0)
            {
                GetInput(gameTime);
            }

            // Input is still read while paused, so Start can unpause. Physics is skipped.
            if(!level.Paused)
            {
                ApplyPhysics(gameTime);
            }

            playerTimer.UpdateTimer(gameTime);

            slideTimer1.UpdateTimer(gameTime);
            slideTimer2.UpdateTimer(gameTime);


            if (IsAlive && IsOnGround)
            {
                // A 0.02 dead zone on movement picks run or idle.
                if (Math.Abs(movement)-.02f > 0.0f)
                {
                    if (!isSliding)
                        sprite.PlayAnimation(runAnimation);
                }
                else
                {
                    if (!isSliding)
                        sprite.PlayAnimation(idleAnimation);
                }
            }
            // Movement is cleared each frame unless sliding, so a slide keeps its direction.
            // isJumping must be set again by input every frame.
            if(!isSliding)
                movement = 0.0f;
            isJumping = false;

            if (isSliding)
            {
                sprite.PlayAnimation(slideAnimation);
            }

            // The airborne animation overrides run and idle, but not the slide.
            if (!isOnGround && !isSliding)
                sprite.PlayAnimation(jumpAnimation);
        }

        /// <summary>
        /// Finds the controller in use and, if it is connected, rumbles it
        /// in a pattern driven by the rumble timer.
        /// </summary>
        public void ExitRumble()
        {
            gamepadStates[0] = GamePad.GetState(PlayerIndex.One);
            gamepadStates[1] = GamePad.GetState(PlayerIndex.Two);
            gamepadStates[2] = GamePad.GetState(PlayerIndex.Three);
            gamepadStates[3] = GamePad.GetState(PlayerIndex.Four);

            // The first pad showing any listed input becomes the active one. If none shows input,
            // the previous choice stays (0 at start).
            for(int i=0;i<4;i++)
            {
                if (gamepadStates[i].Buttons.A == ButtonState.Pressed || 
                    gamepadStates[i].Buttons.X == ButtonState.Pressed || 
                    gamepadStates[i].Buttons.B == ButtonState.Pressed ||
                    gamepadStates[i].Buttons.Y == ButtonState.Pressed ||
                    gamepadStates[i].Buttons.LeftShoulder == ButtonState.Pressed ||
                    gamepadStates[i].Buttons.RightShoulder == ButtonState.Pressed ||
                    gamepadStates[i].DPad.Down == ButtonState.Pressed ||
                    gamepadStates[i].DPad.Up == ButtonState.Pressed ||
                    gamepadStates[i].DPad.Left == ButtonState.Pressed ||
                    gamepadStates[i].DPad.Right == ButtonState.Pressed ||
                    Math.Abs(gamepadStates[i].ThumbSticks.Left.X) > 0.3f ||
                    gamepadStates[i].Triggers.Right > 0.3f ||
                    gamepadStates[i].Triggers.Left > 0.3f ||
                    gamepadStates[i].Buttons.Start==ButtonState.Pressed ||
                    gamepadStates[i].Buttons.Start==ButtonState.Pressed)
                {
                    whichGamePad = i;
                    break;
                }
            }
            GamePadState gamepadState = gamepadStates[whichGamePad];

            PlayerIndex playerIndex;
            if (whichGamePad == 0)
                playerIndex = PlayerIndex.One;
            else if (whichGamePad == 1)
                playerIndex = PlayerIndex.Two;
            else if (whichGamePad == 2)
                playerIndex = PlayerIndex.Three;
            else
                playerIndex = PlayerIndex.Four;

            if (gamepadState.IsConnected)
            {
                // Times are rumble timer milliseconds. The windows are open at both ends, so at an
                // exact boundary, or from 550 to 600, nothing is set and the previous vibration
                // holds.
                if (rumbleControllerTimer.TimeElapsed < 100)
                {
                    GamePad.SetVibration(playerIndex, 0.6f, 0.4f);
                }
                if (rumbleControllerTimer.TimeElapsed > 100 && rumbleControllerTimer.TimeElapsed < 200)
                {
                    GamePad.SetVibration(playerIndex, 0, 0);
                }
                if (rumbleControllerTimer.TimeElapsed > 200 && rumbleControllerTimer.TimeElapsed < 250)
                {
                    GamePad.SetVibration(playerIndex, 0.45f, 0.3f);
                }
                if (rumbleControllerTimer.TimeElapsed > 250 && rumbleControllerTimer.TimeElapsed < 550)
                {
                    GamePad.SetVibration(playerIndex, 0, 0);
                }
                if (rumbleControllerTimer.TimeElapsed > 600 && rumbleControllerTimer.TimeElapsed < 700)
                {
                    GamePad.SetVibration(playerIndex, 0.6f, 0.4f);
                }
                if (rumbleControllerTimer.TimeElapsed > 700 && rumbleControllerTimer.TimeElapsed < 800)
                {
                    GamePad.SetVibration(playerIndex, 0, 0);
                }
                if (rumbleControllerTimer.TimeElapsed > 800 && rumbleControllerTimer.TimeElapsed < 825)
                {
                    GamePad.SetVibration(playerIndex, 0.45f, 0.3f);
                }
                if (rumbleControllerTimer.TimeElapsed > 825)
                {
                    GamePad.SetVibration(playerIndex, 0, 0);
                }
            }
        }

        /// <summary>
        /// Gets player horizontal movement and jump commands from input.
        /// </summary>
        private void GetInput(GameTime gameTime)
        {
            
            GamePadState gamepadState;
            KeyboardState keyboardState = Keyboard.GetState();

            gamepadStates[0] = GamePad.GetState(PlayerIndex.One);
            gamepadStates[1] = GamePad.GetState(PlayerIndex.Two);
            gamepadStates[2] = GamePad.GetState(PlayerIndex.Three);
            gamepadStates[3] = GamePad.GetState(PlayerIndex.Four);

            for (int i = 0; i < 4; i++)
            {
                if (gamepadStates[i].Buttons.A == ButtonState.Pressed ||
                    gamepadStates[i].Buttons.X == ButtonState.Pressed ||
                    gamepadStates[i].Buttons.B == ButtonState.Pressed ||
                    gamepadStates[i].Buttons.Y == ButtonState.Pressed ||
                    gamepadStates[i].Buttons.LeftShoulder == ButtonState.Pressed ||
                    gamepadStates[i].Buttons.RightShoulder == ButtonState.Pressed ||
                    gamepadStates[i].DPad.Down == ButtonState.Pressed ||
                    gamepadStates[i].DPad.Up == ButtonState.Pressed ||
                    gamepadStates[i].DPad.Left == ButtonState.Pressed ||
                    gamepadStates[i].DPad.Right == ButtonState.Pressed ||
                    Math.Abs(gamepadStates[i].ThumbSticks.Left.X) > 0.3f ||
                    gamepadStates[i].Triggers.Right > 0.3f ||
                    gamepadStates[i].Triggers.Left > 0.3f ||
                    gamepadStates[i].Buttons.Start == ButtonState.Pressed ||
                    gamepadStates[i].Buttons.Start == ButtonState.Pressed)
                {
                    whichGamePad = i;
                    break;
                }
            }
            gamepadState = gamepadStates[whichGamePad];

            PlayerIndex playerIndex;
            if (whichGamePad == 0)
                playerIndex = PlayerIndex.One;
            else if (whichGamePad == 1)
                playerIndex = PlayerIndex.Two;
            else if (whichGamePad == 2)
                playerIndex = PlayerIndex.Three;
            else
                playerIndex = PlayerIndex.Four;

            // Stops vibration if time has passed
            if (gamepadState.IsConnected)
            {
                // This stops the rumble even when ExitRumble is not called.
                if (rumbleControllerTimer.TimeElapsed > 825)
                {
                    GamePad.SetVibration(playerIndex, 0, 0);
                }
            }

            // Pauses game if controller is not connected
            if (gamepadState.IsConnected == false)
            {
                this.Level.Paused = true;
            }

            // The latch makes one B press toggle music once. The toggle only works while paused.
            if (gamepadState.Buttons.B == ButtonState.Pressed && Level.Paused && !bPressed)
            {
                bPressed = true;
                if (!MusicPlaying)
                    MusicPlaying = true;
                else
                    MusicPlaying = false;
            }
            else if (gamepadState.Buttons.B == ButtonState.Released)
                bPressed = false;


            // The release check runs before both Start checks. After Start unpauses, the latch is
            // already set, so the pause block below does not re-pause in the same frame.
            if (gamepadState.Buttons.Start == ButtonState.Released)
                startPressed = false;
            
            //Unpause with start button on game pad
            if (Level.Paused && gamepadState.Buttons.Start == ButtonState.Pressed && !startPressed)
            {
                startPressed = true;
                this.Level.Paused = false;
            }
            
            // Movement, the fade, running, sliding, jumping and the double-jump reset only run
            // while unpaused.
            if (!Level.Paused)
            {
            // Adds a pause effect if the start button is pressed on the controller
            if (gamepadState.Buttons.Start == ButtonState.Pressed && !startPressed)
            {
                startPressed = true;
                if (!this.Level.Paused)
                    this.Level.Paused = true;
            }


            // While sliding, the stick is ignored and movement keeps the direction it had when the
            // slide began.
            if (!isSliding)
                movement = gamepadState.ThumbSticks.Left.X * MoveStickScale;

            // The fade only builds on odd level indexes other than 15, and not in the editor. It
            // holds while any enemy is dying.
            if (!ComaTurnedOff && !levelEditorEnabled && (level.Index % 2 != 0) && level.Index!=15)
            {
                bool cont=false;
                foreach (Enemy enemy in level.enemies)
                {
                    if (enemy.Dying)
                    {
                        cont = true;
                    }
                }
                if (!cont)
                {
                    // The alpha rises by 1 only after more than 135 ms have passed. Going from 20
                    // to 255 takes 235 steps, at least about 32 seconds.
                    if (comaColor.A < ComaMax && playerTimer.TimeElapsed > 135 && !level.StartingFirstLevel)
                    {
                        playerTimer.RestartTimer();
                        comaColor.A += 1;
                    }
                }
            }
            if (levelEditorEnabled)
            {
                comaColor.A = ComaMin;
            }


            if (gamepadState.IsButtonDown(Buttons.X) || keyboardState.IsKeyDown(Keys.Space) || keyboardState.IsKeyDown(Keys.RightControl) || keyboardState.IsKeyDown(Keys.LeftControl))
            {

                if (level.Index % 2 != 0)
                {
                    sprite.Animation.FrameTime = 0.06f;
                    MaxMoveSpeed = RunSpeed;
                    if (!xPressed)
                    {
                        xPressed = true;
                    }
                    // Sliding is only possible on odd levels from index 3 up.
                    if (level.Index >= 3)
                    {
                        if (keyboardState.IsKeyDown(Keys.LeftControl) || keyboardState.IsKeyDown(Keys.RightControl))
                        {
                            if (isOnGround && !isSliding)
                            {
                                // Only the height shrinks and the top offset stays, so the box's
                                // bottom rises off the floor and gravity drops the player onto it.
                                // With a 64-pixel frame the height goes from 51 to 19.
                                localBounds.Height = (int)(idleAnimation.FrameWidth * .3);
                                isSliding = true;
                                slideTimer2.RestartTimer();
                            }
                        }
                        else
                        {
                            // A slide from X or Space needs a double tap: the press must come
                            // within 300 ms of the last release, on the ground and while moving.
                            // Ctrl slides at once.
                            if (slideTimer1.TimeElapsed < 300 && isOnGround && !isSliding)
                            {
                                if (Math.Abs(movement) > 0.5f || keyboardState.IsKeyDown(Keys.Left) || keyboardState.IsKeyDown(Keys.Right)
                                    || gamepadState.DPad.Left == ButtonState.Pressed || gamepadState.DPad.Right == ButtonState.Pressed)
                                {
                                    localBounds.Height = (int)(idleAnimation.FrameWidth * .3);
                                    isSliding = true;
                                    slideTimer2.RestartTimer();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (xPressed)
                {
                    xPressed = false;
                    // Starts the double-tap window that the X or Space slide checks.
                    slideTimer1.RestartTimer();
                }
                sprite.Animation.FrameTime = 0.07f;
                MaxMoveSpeed = WalkSpeed;
            }
            if (isSliding)
            {
                // The slide cap is 590, above the run speed of 490.
                MaxMoveSpeed = RunSpeed+100;
            }
            // A slide lasts about 425 ms from its start unless a jump or death ends it sooner.
            if (slideTimer2.TimeElapsed > 425 && isSliding)
            {
                StopSlide();
            }
            // Digital input overrides the stick with full deflection. Left wins if both directions
            // are held.
            if(gamepadState.IsButtonDown(Buttons.DPadLeft) || keyboardState.IsKeyDown(Keys.Left)|| keyboardState.IsKeyDown(Keys.A))
            {
                movement = -1.0f;
            }
            else if (gamepadState.IsButtonDown(Buttons.DPadRight) || keyboardState.IsKeyDown(Keys.Right) || keyboardState.IsKeyDown(Keys.D))
            {
                movement = 1.0f;
            }

            // Space both runs (see the run check above) and jumps.
            isJumping =
                gamepadState.IsButtonDown(JumpButton) ||
                keyboardState.IsKeyDown(Keys.Up) ||
                keyboardState.IsKeyDown(Keys.W) ||
                keyboardState.IsKeyDown(Keys.Space);
            // Landing restores the air jump.
            if (isOnGround)
                hasDoubleJumped = false;
            }
        }

        void StopSlide()
        {
            if (isSliding)
            {
                localBounds.Height = (int)(idleAnimation.FrameWidth * .8);
                // The taller box grows downward from a fixed top, so the player is raised to
                // offset most of that growth. With a 64-pixel frame the height goes 19 to 51 (+32)
                // and the lift is 25, so the bottom ends 7 pixels lower and collision pushes the
                // player back up.
                position.Y -= (int)(idleAnimation.FrameWidth * .4);
                isSliding = false;
            }
        }

        /// <summary>
        /// Updates the player's position and velocity.
        /// </summary>
        public void ApplyPhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector2 previousPosition = Position;

            // Base velocity is a combination of horizontal movement control and
            // acceleration downward due to gravity.
            velocity.X += movement * MoveAcceleration * elapsed;
            // Clamping happens before the jump step, so the jump velocity (up to -3000) is never
            // limited by MaxFallSpeed.
            velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);

            // Double jumping is enabled from level index 5.
            if (level.Index >= 5)
                velocity.Y = DoDoubleJump(velocity.Y, gameTime);
            else
                velocity.Y = DoJump(velocity.Y, gameTime);


            // Apply pseudo-drag horizontally.
            if (IsOnGround)
                velocity.X *= GroundDragFactor;
            else
                velocity.X *= AirDragFactor;

            // Prevent the player from running faster than his top speed.            
            velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeed, MaxMoveSpeed);

            // Apply velocity.
            this.Position += velocity * elapsed;
            
            if (onMovingPlatform)
            {
                // The platform velocity is added as a per-frame displacement and is not scaled by
                // elapsed time.
                this.Position += this.MovingPlatformVelocity;
            }

            // Rounding to whole pixels lets the equality checks below detect a blocked axis. A
            // move under half a pixel also counts as blocked and zeroes that velocity.
            this.Position = new Vector2((float)Math.Round(this.Position.X), (float)Math.Round(this.Position.Y));

            // If the player is now colliding with the level, separate them.
            HandleCollisions();

            // If the collision stopped us from moving, reset the velocity to zero.
            if (this.Position.X == previousPosition.X)
                velocity.X = 0;

            // Zeroing Y while resting on the ground stops gravity from building up between frames.
            if (this.Position.Y == previousPosition.Y)
                velocity.Y = 0;
        }

        /// <summary>
        /// Calculates the Y velocity accounting for jumping and
        /// animates accordingly.
        /// </summary>
        /// <remarks>
        /// During the accent of a jump, the Y velocity is completely
        /// overridden by a power curve. During the decent, gravity takes
        /// over. The jump velocity is controlled by the jumpTime field
        /// which measures time into the accent of the current jump.
        /// </remarks>
        /// <param name="velocityY">
        /// The player's current velocity along the Y axis.
        /// </param>
        /// <returns>
        /// A new Y velocity if beginning or end of jump has occured.
        /// </returns>
        private float DoJump(float velocityY, GameTime gameTime)
        {
            // If the player wants to jump
            if (isJumping)
            {
                // Begin or continue a jump
                if ((!wasJumping && IsOnGround) || jumpTime > 0.0f)
                {
                    if (jumpTime == 0.0f)
                    {
                        // The pitch is random in -0.10 to 0.09, since Next excludes its upper
                        // bound.
                        landSound.Play(0.475f, (float)(rand.Next(-10, 10) / 100.0), 0.0f, false);
                    }


                    jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    sprite.PlayAnimation(jumpAnimation);

                    if (isSliding)
                    {
                        StopSlide();
                    }
                }

                // If we are in the ascent of the jump
                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    // Fully override the vertical velocity with a power curve that gives players more control over the top of the jump
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
                }
                else
                {
                    // Reached the apex of the jump
                    jumpTime = 0.0f;
                }
            }
            else
            {
                // Continues not jumping or cancels a jump in progress
                jumpTime = 0.0f;
            }
            wasJumping = isJumping;

            return velocityY;
        }

        private float DoDoubleJump(float velocityY, GameTime gameTime)
        {
            // If the player wants to jump
            if (isJumping && (!hasDoubleJumped || jumpTime > 0.0f))
            {
                // Begin or continue a jump
                if (!wasJumping || jumpTime > 0.0f)
                {
                    if (jumpTime == 0.0f)
                    {
                        // Starting a jump in the air, including after walking off a ledge, uses up
                        // the one air jump until the ground resets it.
                        if (!isOnGround)
                            hasDoubleJumped = true;

                        if (isOnGround)
                            landSound.Play(0.475f, (float)(rand.Next(-10, 10) / 100.0), 0.0f, false);
                        else
                            jumpSound.Play(.13f,(float)(rand.Next(-10, 10) / 100.0), 0.0f, false);


                        if (isSliding)
                        {
                            StopSlide();
                        }
                    }

                    jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    sprite.PlayAnimation(jumpAnimation);
                }

                // If we are in the ascent of the jump
                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    // Fully override the vertical velocity with a power curve that gives players more control over the top of the jump
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
                }
                else
                {
                    // Reached the apex of the jump
                    jumpTime = 0.0f;
                }
            }
            else
            {
                // Continues not jumping or cancels a jump in progress
                jumpTime = 0.0f;
            }
            // Updated even when the jump branch is skipped, so a held button cannot start a new
            // jump later.
            wasJumping = isJumping;

            return velocityY;
        }

        /// <summary>
        /// Detects and resolves all collisions between the player and his neighboring
        /// tiles. When a collision is detected, the player is pushed away along one
        /// axis to prevent overlapping. There is some special logic for the Y axis to
        /// handle platforms which behave differently depending on direction of movement.
        /// </summary>
        private void HandleCollisions()
        {
            // Get the player's bounding rectangle and find neighboring tiles.
            Rectangle bounds = BoundingRectangle;
            int leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
            // Ceiling minus one keeps an edge lying exactly on a tile boundary from pulling in the
            // next tile. With 64-wide tiles, Left 35 and Right 80 give tiles 0 to 1.
            int rightTile = (int)Math.Ceiling(((float)bounds.Right / Tile.Width)) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / Tile.Height);
            int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / Tile.Height)) - 1;

            // On a moving platform the ground flag is kept, not cleared, so the platform handling
            // keeps the player grounded.
            if(!onMovingPlatform)
            {
                isOnGround = false;
            }

            // For each potentially colliding tile,
            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = leftTile; x <= rightTile; ++x)
                {
                    // If this tile is collidable,
                    TileCollision collision = Level.GetCollision(x, y);
                    if (collision != TileCollision.Passable)
                    {
                        // Determine collision depth (with direction) and magnitude.
                        Rectangle tileBounds = Level.GetBounds(x, y);
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            // Resolve the collision along the shallow axis.
                            if (absDepthY < absDepthX || collision == TileCollision.Platform)
                            {
                                // If we crossed the top of a tile or on top of a platform, we were on the ground.
                                if (previousBottom <= tileBounds.Top)
                                    isOnGround = true;


                                {
                                    // Ignore platforms, unless we are on the ground.
                                    if (collision == TileCollision.Impassable || IsOnGround)
                                    {
                                        // Resolve the collision along the Y axis.
                                        this.Position = new Vector2(this.Position.X, this.Position.Y + depth.Y);

                                        // Perform further collisions with the new bounds.
                                        bounds = BoundingRectangle;
                                    }
                                }
                            }
                            else if (collision == TileCollision.Impassable) // Ignore platforms.
                            {
                                // Resolve the collision along the X axis.
                                this.Position = new Vector2(this.Position.X + depth.X, this.Position.Y);

                                // Perform further collisions with the new bounds.
                                bounds = BoundingRectangle;
                            }
                        }
                    }
                }
            }

            // Save the new bounds bottom.
            previousBottom = bounds.Bottom;
        }

        //Finds which tile is selected and is used for the level editor
        private Point FindMouseTile()
        {
            MouseState mouse = Mouse.GetState();
            Vector2 mousePosition = new Vector2(mouse.X, mouse.Y);
            // Only the X axis is offset by the camera, which scrolls horizontally.
            mousePosition.X += level.CameraPosition;
            int tileX=-1, tileY=-1;

            isOnGround = false;
            for (int y = 0; y <= level.Tiles.GetUpperBound(1); ++y)
            {
                for (int x = 0; x <= level.Tiles.GetUpperBound(0); ++x)
                {
                        Rectangle tileBounds = Level.GetBounds(x, y);
                        // Strict bounds mean a cursor exactly on a tile edge selects nothing.
                        // Every tile's selection flag is rewritten on each call.
                        if (mousePosition.X>tileBounds.Left && mousePosition.X<tileBounds.Right && mousePosition.Y>tileBounds.Top && mousePosition.Y<tileBounds.Bottom)
                        {
                            level.SetTileSelected(true, x, y);
                            tileX = x;
                            tileY = y;
                        }
                        else
                        {
                            level.SetTileSelected(false, x, y);
                        }
                }
            }
            if (tileX != -1 && tileY != -1)
            {
                return new Point(tileX, tileY);
            }
            else
            {
                // Off every tile, the previous selection is kept.
                return new Point(tileSelected.X, tileSelected.Y);
            }
        }

        /// <summary>
        /// Called when the player has been killed.
        /// </summary>
        /// <param name="killedBy">
        /// The enemy who killed the player. This parameter is null if the player was
        /// not killed by an enemy (fell into a hole).
        /// </param>
        public void OnKilled(Enemy killedBy)
        {
            isAlive = false;

            if (killedBy != null)
                killedSound.Play(.35f, 0.0f, 0.0f, false);
            else
                fallSound.Play(.35f, 0.0f, 0.0f, false);

            // Restores the standing box if the player dies mid-slide.
            StopSlide();

            movement = 0.0f;
            velocity = Vector2.Zero;
            sprite.PlayAnimation(idleAnimation);
        }

        /// <summary>
        /// Called when this player reaches the level's exit.
        /// </summary>
        public void OnReachedExit()
        {
            sprite.PlayAnimation(idleAnimation);
        }

        /// <summary>
        /// Draws the animated player.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // At zero X velocity the last facing is kept. Moving right uses the flipped sprite.
            if (Velocity.X > 0)
                flip = SpriteEffects.FlipHorizontally;
            else if (Velocity.X < 0)
                flip = SpriteEffects.None;

            sprite.Draw(gameTime, spriteBatch, Position, flip, level.Paused, new Color(255, 255, 255, 200));

            
        }
    }
}
