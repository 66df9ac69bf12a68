/*
 * A death puff that moves by its velocity once per Update, with no scaling by elapsed time, and
 * fades by 15 alpha per call until alpha reaches 15. From 255 it drops below 70 after 13 calls, to
 * 60; from then on each call aims it at a point 64 pixels above the player, moving a fifth of a
 * pixel per call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    class Particle
    {
        protected Vector2 velocity;
        protected Vector2 pos;
        protected float scale;
        protected Color spriteColor;
        protected bool isAlive;

        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public Vector2 Pos
        {
            get { return pos; }
            set { pos = value; }
        }

        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Color SpriteColor
        {
            get { return spriteColor; }
            set { spriteColor = value; }
        }

        public bool IsAlive
        {
            get { return isAlive; }
            set { isAlive = value; }
        }
        public Particle()
        {
            velocity = new Vector2();
            pos = new Vector2();
            // Starts at 2.5 times the texture size and fully opaque.
            scale = 2.5f;
            spriteColor = new Color(255, 255, 255, 255);
            isAlive = false;
        }

        public void Update(GameTime gameTime, Player player)
        {
            pos += velocity;
            if (spriteColor.A > 15)
            {
                spriteColor.A -= 15;
            }
            if (spriteColor.A < 70)
            {
                Velocity = player.Position - new Vector2(0, 64) - Pos;
                // A zero vector is skipped because normalizing it would give NaN components.
                if (Velocity != Vector2.Zero)
                {
                    velocity.Normalize();
                    Velocity = Velocity / 5.0f;
                }
            }
        }
    }
}
