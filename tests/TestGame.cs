using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Platformer.Tests
{
    /// <summary>
    /// The game as Program.Main starts it, with the virtual pad attached, stepped by hand: each
    /// step is one Update and one Draw with a frame time the test chooses. Saves go to a folder
    /// of the test's own, and the trial is on, as the stand-in answers, unless a test says
    /// otherwise.
    /// </summary>
    public class TestGame : PlatformerGame
    {
        public readonly string SaveFolder;
        TimeSpan total;

        public TestGame(string saveFolder = null, bool trial = true)
        {
            SaveFolder = saveFolder ?? NewSaveFolder();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);
            Guide.IsTrialMode = trial;
            VirtualGamePad.Attach();
            RunOneFrame();
        }

        /// <summary>
        /// A bought game started on the given level: the save holds the index before it, as
        /// SaveLevelIndex writes it.
        /// </summary>
        public static TestGame OnLevel(int index)
        {
            string folder = NewSaveFolder();
            WriteSave(folder, index - 1);
            TestGame game = new TestGame(folder, trial: false);
            game.Start();
            return game;
        }

        public static string NewSaveFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "platformer-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Where the storage stand-in keeps the game's save when the user's data lies in folder.
        /// </summary>
        public static string SaveFileIn(string folder)
        {
            return Path.Combine(folder, "Platformer", "GameSave", "save.txt");
        }

        /// <summary>
        /// Writes a save as SaveLevelIndex does: one XML int.
        /// </summary>
        public static void WriteSave(string folder, int savedIndex)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFileIn(folder)));
            File.WriteAllText(SaveFileIn(folder), "<?xml version=\"1.0\"?><int>" + savedIndex + "</int>");
        }

        public string SaveFile
        {
            get { return SaveFileIn(SaveFolder); }
        }

        /// <summary>
        /// Runs frames of the given length until the given time has passed.
        /// </summary>
        public void Run(int milliseconds, int frame = 50)
        {
            for (int done = 0; done < milliseconds; done += frame)
                Step(frame);
        }

        public void Step(int frame = 50)
        {
            Step(TimeSpan.FromMilliseconds(frame));
        }

        public void Step(TimeSpan elapsed)
        {
            total += elapsed;
            GameTime time = new GameTime(total, elapsed);
            Update(time);
            Draw(time);
        }

        /// <summary>
        /// Runs past the first second and the storage selector, so that the first level is
        /// loaded.
        /// </summary>
        public void Start()
        {
            Run(1100);
        }

        internal Level Level
        {
            get { return Field<Level>("level"); }
        }

        public int LevelIndex
        {
            get { return Field<int>("levelIndex"); }
        }

        internal Checkpoint[] Checkpoints
        {
            get { return Field<Checkpoint[]>("checkpoints"); }
        }

        public T Field<T>(string name)
        {
            return (T)typeof(PlatformerGame).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this);
        }

        public void SetField(string name, object value)
        {
            typeof(PlatformerGame).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, value);
        }

        /// <summary>
        /// Runs the game's ambient sound choice for a level index for two frames and names the
        /// loop it settled on, with its volume, or gives "" when it started none.
        /// </summary>
        public string AmbientSoundFor(int index)
        {
            SetField("levelIndex", index);
            ManageAmbientSounds();
            ManageAmbientSounds();
            string[] loops = { "", "rain", "rain", "birds", "wind" };
            string loop = loops[Math.Max(0, Field<int>("ambientSound"))];
            if (loop == "")
                return "";
            return loop + " " + Field<SoundEffectInstance>(loop + "Instance").Volume;
        }

        /// <summary>
        /// Whether the game asked to quit: MonoGame ends it on the next frame it runs.
        /// </summary>
        public bool Ends()
        {
            bool exiting = false;
            Exiting += (sender, args) => exiting = true;
            RunOneFrame();
            return exiting;
        }
    }
}
