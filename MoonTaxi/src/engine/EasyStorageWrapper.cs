/*
 * Saves and loads player data as XML in MoonTaxi.xml through one EasyStorage PlayerSaveDevice per
 * controller. Save and Load first set current to the device for the given PlayerIndex. If that
 * device has valid storage the operation runs at once; otherwise, or if it throws, action records
 * the request and the device selector is shown. Picking a device then runs SaveOrLoad, which
 * completes the pending action on current. Deserialize replaces game.playerData.serializeable and
 * pushes the invert-Y setting to input and the main menu.
 */
using System;
using EasyStorage;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework;

namespace Moon_Taxi.engine
{
    public class EasyStorageWrapper
    {
        public enum actions { SAVE, LOAD, NONE };

        public actions action = actions.NONE;
        MoonTaxi game;

        readonly XmlSerializer serializer = new XmlSerializer(typeof(PlayerDataSerializable));

        PlayerSaveDevice saveDevice1;
        PlayerSaveDevice saveDevice2;
        PlayerSaveDevice saveDevice3;
        PlayerSaveDevice saveDevice4;

        /// <summary>
        /// The device used by the next operation, including a pending SaveOrLoad; only Save and
        /// Load set it.
        /// </summary>
        PlayerSaveDevice current;

        PlayerDataSerializable fooSaved;
        PlayerDataSerializable fooLoaded;

        public EasyStorageWrapper(MoonTaxi game)
        {
            this.game = game;

            PlayerSaveDevice saveDevice1 = new PlayerSaveDevice("Moon Taxi", PlayerIndex.One); ;
            PlayerSaveDevice saveDevice2 = new PlayerSaveDevice("Moon Taxi", PlayerIndex.Two);
            PlayerSaveDevice saveDevice3 = new PlayerSaveDevice("Moon Taxi", PlayerIndex.Three);
            PlayerSaveDevice saveDevice4 = new PlayerSaveDevice("Moon Taxi", PlayerIndex.Four);

            // Each device is added as a game component so it runs with the game loop.
            game.Components.Add(saveDevice1);
            game.Components.Add(saveDevice2);
            game.Components.Add(saveDevice3);
            game.Components.Add(saveDevice4);

            // A selection on any device runs SaveOrLoad, which acts on current rather than on the
            // device that raised the event.
            saveDevice1.DeviceSelected += delegate { SaveOrLoad(); };
            saveDevice2.DeviceSelected += delegate { SaveOrLoad(); };
            saveDevice3.DeviceSelected += delegate { SaveOrLoad(); };
            saveDevice4.DeviceSelected += delegate { SaveOrLoad(); };

            // For every player, a cancelled selector or a disconnected device is answered with
            // SaveDeviceEventResponse.Force.
            saveDevice1.DeviceSelectorCanceled += delegate(Object s, SaveDeviceEventArgs e) { e.Response = SaveDeviceEventResponse.Force; };
            saveDevice1.DeviceDisconnected += delegate(Object s, SaveDeviceEventArgs e) { e.Response = SaveDeviceEventResponse.Force; };
            saveDevice2.DeviceSelectorCanceled += delegate(Object s, SaveDeviceEventArgs e) { e.Response = SaveDeviceEventResponse.Force; };
            saveDevice2.DeviceDisconnected += delegate(Object s, SaveDeviceEventArgs e) { e.Response = SaveDeviceEventResponse.Force; };
            saveDevice3.DeviceSelectorCanceled += delegate(Object s, SaveDeviceEventArgs e) { e.Response = SaveDeviceEventResponse.Force; };
            saveDevice3.DeviceDisconnected += delegate(Object s, SaveDeviceEventArgs e) { e.Response = SaveDeviceEventResponse.Force; };
            saveDevice4.DeviceSelectorCanceled += delegate(Object s, SaveDeviceEventArgs e) { e.Response = SaveDeviceEventResponse.Force; };
            saveDevice4.DeviceDisconnected += delegate(Object s, SaveDeviceEventArgs e) { e.Response = SaveDeviceEventResponse.Force; };

            this.saveDevice1 = saveDevice1;
            this.saveDevice2 = saveDevice2;
            this.saveDevice3 = saveDevice3;
            this.saveDevice4 = saveDevice4;
        }

        public void Save(PlayerIndex playerIndex)
        {
            // PlayerIndex has just these four values, so current is always set.
            switch (playerIndex)
            {
                case(PlayerIndex.One):
                    current = saveDevice1;
                    break;
                case (PlayerIndex.Two):
                    current = saveDevice2;
                    break;
                case (PlayerIndex.Three):
                    current = saveDevice3;
                    break;
                case (PlayerIndex.Four):
                    current = saveDevice4;
                    break;
            }


            // With a usable device the save runs at once. If it throws, action records SAVE and
            // the selector is shown, and SaveOrLoad finishes the save when a device is picked.
            if (current.HasValidStorageDevice)
            {
                try
                {
                    // try to save
                    _save();
                }
                catch
                {

                    // choose device
                    action = actions.SAVE;
                    current.PromptForDevice();
                }
            }
            else
            {
                // choose device
                action = actions.SAVE;
                current.PromptForDevice();
            }
        }

        public void Load(PlayerIndex playerIndex)
        {
            switch (playerIndex)
            {
                case (PlayerIndex.One):
                    current = saveDevice1;
                    break;
                case (PlayerIndex.Two):
                    current = saveDevice2;
                    break;
                case (PlayerIndex.Three):
                    current = saveDevice3;
                    break;
                case (PlayerIndex.Four):
                    current = saveDevice4;
                    break;
            }

            // Same flow as Save, with LOAD as the pending action.
            if (current.HasValidStorageDevice)
            {
                try
                {
                    // try to load
                    _load();
                } catch {

                        // choose device
                        action = actions.LOAD;
                        current.PromptForDevice();
                    }
            }
            else
            {
                // choose device
                action = actions.LOAD;
                current.PromptForDevice();
            }
        }

        void _save()
        {
            // Save streams the XML through Serialize; a false result is only logged, and the
            // method carries on.
            if (!current.Save("MoonTaxi.xml", Serialize))
            {
                System.Diagnostics.Trace.WriteLine("Failed to save file.");
            }

            if (!current.FileExists("MoonTaxi.xml"))
            {
                System.Diagnostics.Trace.WriteLine("Failed to find file.");
            }

            // Clearing action means a later device selection does nothing. An exception thrown
            // before this line leaves the action set, so the next selection retries it.
            action = actions.NONE;
        }

        void _load()
        {
            // A missing file is only logged; the load is still attempted.
            if (!current.FileExists("MoonTaxi.xml"))
            {
                System.Diagnostics.Trace.WriteLine("Failed to find file.");
            }

            if (!current.Load("MoonTaxi.xml", Deserialize))
            {
                System.Diagnostics.Trace.WriteLine("Failed to save file.");
            }

            action = actions.NONE;
        }

        void SaveOrLoad()
        {
            // Exceptions are swallowed, and when action is NONE neither branch runs.
            try
            {
                if (action == actions.SAVE)
                {
                    _save();
                }
                else if (action == actions.LOAD)
                {
                    _load();
                }
            } catch { }
        }

        void Serialize(Stream stream)
        {
            // Writes game.playerData.serializeable as XML to the stream that the save device
            // opened.
            serializer.Serialize(stream, game.playerData.serializeable);
        }

        void Deserialize(Stream stream)
        {
            // The loaded data is assigned first, so the invert-Y read and the menu refresh that
            // follow come after it is in place; loadedState is set to LOADED last.
            game.playerData.serializeable = serializer.Deserialize(stream) as PlayerDataSerializable;
            game.sceneManager.input.invertY = game.playerData.GetInvertYAxis();
            MainMenu menu = (MainMenu)game.vis.all_renderables["menu"];
            menu.refreshInvertYAxis();
            game.playerData.loadedState = PlayerData.loadedStates.LOADED;
        }
    }
}
