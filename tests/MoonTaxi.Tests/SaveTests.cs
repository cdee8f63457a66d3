/*
 * Tests of player-data persistence with Harness(false), where saving is allowed. Each test takes
 * the game's PlayerData from the main menu, changes it, calls Save, then disturbs the in-memory
 * copy before Load so that every assertion can only pass through the stored file. The last test
 * plays a story twice and checks that words are never counted twice.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Moon_Taxi;
using Moon_Taxi.Scenes;
using Xunit;

namespace MoonTaxi.Tests
{
    /// <summary>
    /// Saving and loading outside trial, each game with its own temporary storage.
    /// </summary>
    public class SaveTests
    {
        /// <summary>
        /// Opens the main menu first and then returns the game's own PlayerData, so the tests act
        /// on the instance the game is really using.
        /// </summary>
        static PlayerData Menu(Harness h)
        {
            h.OpenMenu();
            return h.game.playerData;
        }

        [Fact]
        public void SaveThenLoadRoundTripsDustWordsAndInvertY()
        {
            Harness h = new Harness(false);
            PlayerData data = Menu(h);
            data.SetDust(42);
            data.AddCollectedWord(new WordManager.wordDescription { storyID = 1, id = 3 });
            data.AddCollectedWord(new WordManager.wordDescription { storyID = 2, id = 0 });
            data.SetInvertYAxis(true);
            data.Save();

            // A fresh serializeable and a cleared invertY mean the asserted values can only come
            // from Load, which must also push the saved invert setting back into the input.
            data.serializeable = new PlayerDataSerializable();
            h.game.sceneManager.input.invertY = false;
            data.Load();
            Assert.Equal(PlayerData.loadedStates.LOADED, data.loadedState);
            Assert.Equal(42, data.GetDust());
            // Collected words are keyed as storyID, a space, then id, in insertion order: {storyID
            // 1, id 3} becomes "1 3".
            Assert.Equal(new[] { "1 3", "2 0" }, data.serializeable.collectedWords.Keys);
            Assert.True(data.GetInvertYAxis());
            Assert.True(h.game.sceneManager.input.invertY);
        }

        [Fact]
        public void EachPadLoadsOnlyItsOwnSave()
        {
            Harness h = new Harness(false);
            PlayerData data = Menu(h);
            Input input = h.game.sceneManager.input;
            // The save is written under pad Two, so loading as pad One finds nothing: the state
            // stays LOADING and the in-memory dust of 3 survives.
            input.lastImportantPlayerIndex = PlayerIndex.Two;
            data.SetDust(7);
            data.Save();

            data.SetDust(3);
            input.lastImportantPlayerIndex = PlayerIndex.One;
            data.Load();
            Assert.Equal(PlayerData.loadedStates.LOADING, data.loadedState);
            Assert.Equal(3, data.GetDust());

            input.lastImportantPlayerIndex = PlayerIndex.Two;
            data.Load();
            Assert.Equal(PlayerData.loadedStates.LOADED, data.loadedState);
            Assert.Equal(7, data.GetDust());
        }

        [Fact]
        public void EraseAlsoWipesTheSave()
        {
            Harness h = new Harness(false);
            PlayerData data = Menu(h);
            data.SetDust(30);
            data.AddCollectedWord(new WordManager.wordDescription { storyID = 0, id = 1 });
            data.SetInvertYAxis(true);
            data.Save();
            data.Erase();

            // Nonzero values are seeded here so that the zero, empty and false results below can
            // only come from loading the erased save.
            data.serializeable = new PlayerDataSerializable { dust = 99, invertYAxis = true };
            data.Load();
            Assert.Equal(0, data.GetDust());
            Assert.Empty(data.serializeable.collectedWords);
            Assert.False(h.game.sceneManager.input.invertY);
        }

        [Fact]
        public void ReplayingAStoryCollectsEachWordOnce()
        {
            Harness h = new Harness(false);
            h.OpenLevelSelect();
            h.PlayLevel();
            int collected = h.game.playerData.serializeable.collectedWords.Count;
            // A first run must store at least one word and at most six.
            Assert.InRange(collected, 1, 6);

            h.Press(Keys.Enter);
            h.Until(() => h.Scene is LevelSelect, 3);
            h.Seconds(1);
            h.Press(Keys.Left);
            h.Press(Keys.Enter);
            h.Until(() => h.Scene is SpaceLevel, 5);
            // On the replay, words saved in the first run start out already marked collected.
            Assert.Equal(collected, h.game.words.wordDescriptions.Count(w => w.collected));
            // SteerToWords runs each frame to fly into words until the level ends; the count may
            // grow but never past six.
            h.Until(() => h.Scene is EndOfLevel, 60, h.SteerToWords);
            // Called with no keys, so nothing stays held from the steering.
            Keyboard.SetKeys();
            Assert.InRange(h.game.playerData.serializeable.collectedWords.Count, collected, 6);
        }
    }
}
