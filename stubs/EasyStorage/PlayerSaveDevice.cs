// Stand-in for the EasyStorage library: a player's save device, reading and writing files in the
// player's container of the XNA storage stand-in.
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace EasyStorage
{
    /// <summary>
    /// Works on the stream of a file that Save created or Load opened; the stream is closed after.
    /// </summary>
    public delegate void FileAction(Stream stream);

    /// <summary>
    /// What the game wants done after the device selector was cancelled or the device was lost.
    /// </summary>
    public enum SaveDeviceEventResponse
    {
        Nothing,
        Prompt,
        Force
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }

        public SaveDeviceEventArgs()
        {
            Response = SaveDeviceEventResponse.Prompt;
        }
    }

    /// <summary>
    /// One player's save device. It has no device until PromptForDevice, which stands in for the
    /// device selector: it picks the local storage device at once and raises DeviceSelected. Files
    /// live in the player's own container (folder) named after containerName.
    /// </summary>
    public class PlayerSaveDevice : IGameComponent
    {
        private readonly string containerName;
        private readonly PlayerIndex player;
        private StorageDevice device;

        public PlayerSaveDevice(string containerName, PlayerIndex player)
        {
            this.containerName = containerName;
            this.player = player;
        }

        public event EventHandler DeviceSelected;

// The local device's selector never cancels and the device never disconnects, so these two are
// never raised; they exist because the game subscribes to them.
#pragma warning disable 0067
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
#pragma warning restore 0067

        public bool HasValidStorageDevice
        {
            get { return device != null && device.IsConnected; }
        }

        public void Initialize()
        {
        }

        public void PromptForDevice()
        {
            device = StorageDevice.Local;
            EventHandler handler = DeviceSelected;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Creates (or truncates) the file and hands its stream to the action. False when there is
        /// no device or when creating the file or the action throws.
        /// </summary>
        public bool Save(string fileName, FileAction saveAction)
        {
            return WithFile(fileName, FileMode.Create, FileAccess.Write, saveAction);
        }

        /// <summary>
        /// Opens the file for reading and hands its stream to the action. False when there is no
        /// device, the file is missing, or opening it or the action throws.
        /// </summary>
        public bool Load(string fileName, FileAction loadAction)
        {
            return WithFile(fileName, FileMode.Open, FileAccess.Read, loadAction);
        }

        public bool FileExists(string fileName)
        {
            if (!HasValidStorageDevice)
            {
                return false;
            }

            try
            {
                using (StorageContainer container = device.OpenContainer(containerName, player))
                {
                    return File.Exists(FilePath(container, fileName));
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool WithFile(string fileName, FileMode mode, FileAccess access, FileAction action)
        {
            if (!HasValidStorageDevice)
            {
                return false;
            }

            try
            {
                using (StorageContainer container = device.OpenContainer(containerName, player))
                using (FileStream stream = new FileStream(FilePath(container, fileName), mode, access))
                {
                    action(stream);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string FilePath(StorageContainer container, string fileName)
        {
            return Path.Combine(container.Path, fileName.Replace('\\', Path.DirectorySeparatorChar));
        }
    }
}
