using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    public class Timer
    {
        protected long timeElapsed;

        public Timer()
        {
            timeElapsed = 0;
        }

        public void RestartTimer()
        {
            timeElapsed = 0;
        }

        public void UpdateTimer(GameTime gameTime)
        {
            // Adds the Milliseconds component (0 to 999) of the frame time, so the count is in
            // whole milliseconds.
            timeElapsed += gameTime.ElapsedGameTime.Milliseconds;
        }

        #region Properties
        public long TimeElapsed
        {
            get { return timeElapsed; }
            set { timeElapsed = value; }
        }
        #endregion
    }
}
