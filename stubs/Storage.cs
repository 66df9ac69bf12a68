// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage, which MonoGame does not have. The
// storage device is this machine's file system: a container is a folder under the user's local
// application data (XDG_DATA_HOME on Linux), made when it is opened, and the title location is
// the folder the program runs from.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        /// <summary>
        /// The file system is always there.
        /// </summary>
        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            string path = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                "Platformer", titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public class StorageContainer : IDisposable
    {
        readonly string path;

        internal StorageContainer(string path)
        {
            this.path = path;
        }

        public string Path
        {
            get { return path; }
        }

        /// <summary>
        /// The folder the program and its Content folder are in.
        /// </summary>
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory; }
        }

        /// <summary>
        /// Files are written straight through, so there is nothing left to commit.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
