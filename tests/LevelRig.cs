using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Platformer.Tests
{
    /// <summary>
    /// One game shared by a class's tests, for the graphics device and services a level loads
    /// its content through.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public readonly TestGame Game = new TestGame();

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    /// <summary>
    /// A level built from a map the test writes, with the game's services as PlatformerGame
    /// builds it, and stepped by hand with pad buttons held through the virtual pad.
    /// </summary>
    class LevelRig : IDisposable
    {
        public readonly Level Level;
        public readonly Timer DyingTimer = new Timer();
        readonly List<Buttons> held = new List<Buttons>();
        TimeSpan total;

        public LevelRig(Game game, int index, params string[] rows)
        {
            string path = Path.Combine(TestGame.NewSaveFolder(), "map.txt");
            File.WriteAllLines(path, rows);
            Level = new Level(game.Services, path, Vector2.Zero, Vector2.Zero, false, false, index);
            Level.Index = index;
        }

        public Player Player
        {
            get { return Level.Player; }
        }

        public void Hold(Buttons button)
        {
            VirtualGamePad.Press(button);
            held.Add(button);
        }

        public void Let(Buttons button)
        {
            VirtualGamePad.Release(button);
            held.Remove(button);
        }

        public void Run(int milliseconds, int frame = 50)
        {
            for (int done = 0; done < milliseconds; done += frame)
            {
                TimeSpan elapsed = TimeSpan.FromMilliseconds(frame);
                total += elapsed;
                Level.Update(new GameTime(total, elapsed), DyingTimer, false, false);
            }
        }

        public void Dispose()
        {
            foreach (Buttons button in held)
                VirtualGamePad.Release(button);
            Level.Dispose();
        }
    }
}
