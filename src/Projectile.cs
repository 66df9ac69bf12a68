/*
 * A spinning projectile that lives for liveTime milliseconds. Each Update advances its own timer,
 * fades alpha linearly from 255 to 0, moves it by velocity times 325 pixels per second and turns
 * it 0.1 radians. Once the timer reaches liveTime it becomes inactive with alpha 0 and stops
 * moving; a liveTime of 0 ends it on the first Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;


namespace Platformer
{
    class Projectile
    {
        private float rotation;
        private const float speed = 325f;
        private const float rotationSpeed = .1f;
        private int liveTime;
        private Vector2 position;
        private Vector2 velocity;
        private bool isActive;
        private Color projectileColor;
        private Timer projectileTimer;
        private Texture2D texture;
        private Rectangle bounds;

        #region Properties

        public int LiveTime
        {
            get { return liveTime; }
        }
        public bool IsActive
        {
            get { return isActive; }
        }
        public Color ProjectileColor
        {
            get { return projectileColor; }
        }
        public Timer ProjectileTimer
        {
            get { return projectileTimer; }
        }
        public Rectangle Bounds
        {
            get { return bounds; }
        }

        #endregion

        /// <summary>
        /// Bounds take the texture size with the top-left corner at the starting position; Update
        /// moves that corner along with the position.
        /// </summary>
        public Projectile(Vector2 position, Vector2 velocity, int liveTime, Texture2D texture)
        {
            projectileTimer = new Timer();

            this.position = position;
            this.velocity = velocity;
            this.liveTime = liveTime;
            this.texture = texture;
            this.isActive = true;
            this.projectileColor = new Color(255, 255, 255, 255);
            this.rotation = 0;

            int width = this.texture.Width;
            int left = (int)this.position.X;
            int height = this.texture.Height;
            int top = (int)this.position.Y;

            bounds = new Rectangle(left, top, width, height);
        }

        public void Update(GameTime gameTime)
        {
            projectileTimer.UpdateTimer(gameTime);

            if (projectileTimer.TimeElapsed < liveTime)
            {
                // With a liveTime of 2000 and 500 ms gone, the ratio is 0.25 and alpha becomes
                // 191; the check above keeps the ratio below 1.
                float ratio = (float)projectileTimer.TimeElapsed / liveTime;
                float value = MathHelper.Lerp(255, 0, ratio);
                projectileColor.A = (byte)value;

                // Velocity is multiplied by speed, so a velocity of length 1 moves 325 pixels per
                // second.
                position += velocity * speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                bounds.Location = new Point((int)position.X, (int)position.Y);
                rotation += rotationSpeed;
            }
            else
            {
                this.isActive = false;
                projectileColor.A = 0;
            }
        }

        /// <summary>
        /// Rotates about the texture center, so the drawn sprite is centered on position.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            //Draw a sprite to the screen representing the projectile.
            spriteBatch.Draw(texture, position, null, projectileColor, rotation, new Vector2(texture.Width / 2, texture.Height / 2), 1f, SpriteEffects.None, 1);
        }
    }
}
