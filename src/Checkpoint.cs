/*
 * Stores two XNA positions, each paired with an activation flag; the parameterless constructor
 * starts both at the zero vector and inactive.
 */
using Microsoft.Xna.Framework;
namespace Platformer
{
    class Checkpoint
    {
        public Vector2 Position;
		public Vector2 Position2;
        public bool Activated;
		public bool Activated2;

        public Checkpoint()
        {
            Position = new Vector2();
			Position2 = new Vector2();
            Activated = false;
			Activated2 = false;
        }

        /// <summary>
        /// Argument order pairs pos with active and pos2 with active2, stored as given.
        /// </summary>
        public Checkpoint(Vector2 pos, Vector2 pos2, bool active, bool active2)
        {
            Position = pos;
            Activated = active;
			Position2 = pos2;
			Activated2 = active2;
        }
    }
}
