// Stand-in for XNA Game Studio 3.1 storage (Microsoft.Xna.Framework.Storage): the one local
// storage device, whose containers are real folders under a root folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The local storage device. A container opened on it is the folder
    /// RootPath/SavedGames/titleName/AllPlayers, or .../Player1 to .../Player4 for a player's
    /// container.
    /// </summary>
    public sealed class StorageDevice
    {
        private static readonly StorageDevice local = new StorageDevice();
        private static string rootPath;

        internal StorageDevice()
        {
        }

        /// <summary>
        /// The one local device, as handed out by the device selector.
        /// </summary>
        internal static StorageDevice Local
        {
            get { return local; }
        }

        /// <summary>
        /// The folder that holds SavedGames. Defaults to the user's documents folder (the home
        /// folder when there is none); tests point it at a temporary folder. Setting null restores
        /// the default.
        /// </summary>
        public static string RootPath
        {
            get { return rootPath ?? DefaultRootPath(); }
            set { rootPath = value; }
        }

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Opens the container shared by all players of the title, creating its folder.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            return Open(titleName, "AllPlayers");
        }

        /// <summary>
        /// Opens a player's own container of the title, creating its folder.
        /// </summary>
        internal StorageContainer OpenContainer(string titleName, PlayerIndex player)
        {
            return Open(titleName, "Player" + ((int)player + 1));
        }

        private StorageContainer Open(string titleName, string playerFolder)
        {
            if (string.IsNullOrEmpty(titleName))
            {
                throw new ArgumentNullException("titleName");
            }

            string path = Path.Combine(RootPath, "SavedGames", titleName, playerFolder);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }

        private static string DefaultRootPath()
        {
            string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            if (!string.IsNullOrEmpty(documents))
            {
                return documents;
            }

            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            if (!string.IsNullOrEmpty(home))
            {
                return home;
            }

            return Directory.GetCurrentDirectory();
        }
    }

    /// <summary>
    /// An open container: a real folder the game reads and writes files in. Disposing releases
    /// nothing; the folder and its files stay.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        private readonly string path;

        internal StorageContainer(string path)
        {
            this.path = path;
        }

        public string Path
        {
            get { return path; }
        }

        public void Dispose()
        {
        }
    }
}
