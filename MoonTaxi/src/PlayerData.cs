using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;
using System.IO;
using System;

namespace Moon_Taxi
{
    public class PlayerData
    {
        private MoonTaxi game;

        private StorageDevice device;
        private IAsyncResult result;
        private object stateobj;
        private bool GameSaveRequested;
        private GamePadState currentState;

        /// <summary>
        /// Holds every saved value. The constructor and LoadGame both make sure it is never left
        /// null.
        /// </summary>
        public PlayerDataSerializable serializeable;
        public enum loadedStates { NOT_LOADED, LOADING, LOADED, LOAD_REFUSED };
        public loadedStates loadedState = loadedStates.NOT_LOADED;

        public void SetDust(int amount)
        {
            serializeable.dust = amount;
        }

        public void SetInvertYAxis(bool state)
        {
            serializeable.invertYAxis = state;
        }

        public int GetDust()
        {
            return serializeable.dust;
        }

        public bool GetInvertYAxis()
        {
            return serializeable.invertYAxis;
        }

        public void AddCollectedWord(WordManager.wordDescription word)
        {
            // Each word is keyed as "storyID id", so word 5 of story 2 becomes "2 5". Adding a
            // word that is already collected throws, because Dictionary.Add rejects duplicate
            // keys.
            serializeable.collectedWords.Add(word.storyID + " " + word.id, 1);
        }

        /// <summary>
        /// Looks the word up in the story that the story list reports as current.
        /// </summary>
        public bool IsCollected(int wordID)
        {
            return IsCollected(game.stories.getCurrentStory().id, wordID);
        }

        public bool IsCollected(int storyID, int wordID)
        {
            return serializeable.collectedWords.ContainsKey(storyID + " " + wordID);
        }

        public PlayerData(MoonTaxi game)
        {
            this.game = game;
            serializeable = new PlayerDataSerializable();
        }

        /// <summary>
        /// Prompts the user to save settings
        /// </summary>
        public void Save()
        {
            try
            {
                // Saving goes through the storage wrapper for the last important player index. Any
                // exception is swallowed, so a failed save leaves no trace.
                game.easyStorageWrapper.Save(game.sceneManager.input.lastImportantPlayerIndex);
            }
            catch { }
        }

        /// <summary>
        /// Prompts the user to confirm loading settings
        /// </summary>
        public void Load()
        {
            // The state is set before the call so it reads LOADING while the wrapper works. If the
            // call throws, the exception is swallowed and the state stays LOADING.
            loadedState = loadedStates.LOADING;
            try
            {
                game.easyStorageWrapper.Load(game.sceneManager.input.lastImportantPlayerIndex);
            }
            catch { }
        }

        /// <summary>
        /// Resets dust, collected words and the axis setting to their defaults, then saves. The
        /// reset stays in memory even if that save fails.
        /// </summary>
        public void Erase()
        {
            serializeable.dust = 0;

            serializeable.collectedWords.Clear();
            serializeable.invertYAxis = false;

            Save();
        }

        public void DeviceSelected(object sender)
        {
        }

        /// <summary>
        /// Callback for the storage device selector. AsyncState carries the request string that
        /// picks either a save or a load.
        /// </summary>
        private void GetDevice(IAsyncResult result)
        {
            // get the StorageDevice
            device = Guide.EndShowStorageDeviceSelector(result);

            // if we didn't get one, no save for us
            if (device != null && device.IsConnected == true)
            {
                // Opens the save or load
                if (result.AsyncState == "SaveRequest")
                {
                    // FileMode.Create truncates any existing save, so a partial write leaves a
                    // shortened file.
                    SaveGame(device);
                    return;
                }
                else if (result.AsyncState == "LoadRequest")
                {
                    LoadGame(device);
                    return;
                }
            }
            else
            {
                // A load with no connected device is marked refused. A refused save changes no
                // state.
                if (result.AsyncState == "LoadRequest")
                    loadedState = loadedStates.LOAD_REFUSED;
            }
        }


        private void SaveGameNonXNA()
        {
        }

        private void LoadGameNonXNA()
        {
        }

        /// <summary>
        /// Does the actual save, using a storage device that the player has selected
        /// </summary>
        /// <param name="storage"></param>
        private void SaveGame(StorageDevice storage)
        {
            // the object that we'll write to the container
            PlayerDataSerializable data = serializeable;

            // Open a storage container
            using (StorageContainer container =
                storage.OpenContainer("Moon Taxi"))
            {
                // Get the path of the save game
                string filename = Path.Combine(container.Path, "savegame.xml");

                // Open the file, creating it if necessary
                FileStream stream = File.Open(filename, FileMode.Create);

                // Convert the object to XML data and put it in the stream
                _serializer.Serialize(stream, data);

                // Close the file
                stream.Close();
            }
        }

        /// <summary>
        /// Does the loading of the save game
        /// </summary>
        /// <param name="storage"></param>
        private void LoadGame(StorageDevice storage)
        {
            // Open a storage container
            if (storage != null)
            {
                using (StorageContainer container =
                    storage.OpenContainer("Moon Taxi"))
                {
                    // Get the path of the save game
                    string filename = Path.Combine(container.Path, "savegame.xml");

                    // Open the file
                    try
                    {
                        // A missing save file leaves loadedState unchanged, and an exception while
                        // reading marks the load refused. The stream is disposed on either path.
                        if (File.Exists(filename))
                        {
                            using FileStream stream = File.Open(filename, FileMode.Open);

                            // Read the data from the file
                            serializeable = _serializer.Deserialize(stream) as PlayerDataSerializable;

                            // In case the data was originally null,
                            // create a new object.
                            if (serializeable == null)
                            {
                                // Covers a file whose root deserialized to null, so the getters
                                // never dereference null.
                                serializeable = new PlayerDataSerializable();
                            }

                            // Close the file
                            stream.Close();

                            // Set only after a successful read.
                            loadedState = loadedStates.LOADED;
                        }
                    }
                    catch
                    {
                        loadedState = loadedStates.LOAD_REFUSED;
                    }
                }
            }
        }

        /// <summary>
        /// Handles saving and loading of the game
        /// </summary>
        private XmlSerializer _serializer =
            new XmlSerializer(typeof(PlayerDataSerializable));
    }
}
