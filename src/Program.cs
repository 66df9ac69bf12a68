using System;

namespace Platformer
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (PlatformerGame game = new PlatformerGame())
            {
                // Without a controller the game would stay paused: stand one in.
                VirtualGamePad.Attach();
                game.Run();
            }
        }
    }
}
