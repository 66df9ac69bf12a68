/*
 * A millisecond stopwatch that advances only when UpdateTimer is called with a frame's GameTime.
 * RestartTimer and the TimeElapsed setter reset or change the count, and nothing stops or caps it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    public class Timer
    {
        protected double timeElapsed;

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
            // Adds the whole frame time in milliseconds, fractions and whole seconds included.
            timeElapsed += gameTime.ElapsedGameTime.TotalMilliseconds;
        }

        #region Properties
        public double TimeElapsed
        {
            get { return timeElapsed; }
            set { timeElapsed = value; }
        }
        #endregion
    }
}
