/*
 * Scene-flow tests that drive the game frame by frame through Harness. They pin curtain and switch
 * timings, unlocking stories by dust or by collected words, the conditions for ending a level, and
 * the end-of-level dust transfer with its save. FramesUntil turns Harness.Until into a frame
 * count, so timings can be checked to within one frame. The last tests check Word collision width
 * and DustPile counts directly.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Moon_Taxi;
using Moon_Taxi.Scenes;
using Xunit;
using static Moon_Taxi.SceneManager.sceneTypes;

namespace MoonTaxi.Tests
{
    public class SceneTests
    {
        /// <summary>
        /// Counts the frames Until runs before the condition holds, using the per-frame callback;
        /// the 10 is the limit handed to Until.
        /// </summary>
        static int FramesUntil(Harness h, System.Func<bool> condition)
        {
            int frames = 0;
            h.Until(condition, 10, () => frames++);
            return frames;
        }

        [Fact]
        public void SwitchWaitsOutItsFadeWithTheMenuShut()
        {
            Harness h = new Harness();
            h.Until(() => h.Scene is Title, 10);
            h.Seconds(2.5f);
            SceneManager manager = h.game.sceneManager;
            Curtain curtain = h.Vis<Curtain>("curtain");

            // The target scene comes first and the scene being left second; the curtain begins
            // fading at once.
            manager.Switch(LEVEL_SELECT, TITLE);
            Assert.Equal(Curtain.states.FADING_TO_BLACK, curtain.state);
            // Enter pressed during the fade must not open the menu.
            h.Press(Keys.Enter);
            Assert.False(h.game.vis.isActivated("menu"));
            // With 16 frames added to those counted, the whole switch must take 89 to 91 frames,
            // the same span as the reverse switch below.
            Assert.InRange(16 + FramesUntil(h, () => h.Scene is LevelSelect), 89, 91);
            Assert.Equal(SceneManager.states.NONE, manager.state);
            Assert.Equal(Curtain.states.BLACK, curtain.state);

            h.Seconds(1);
            manager.Switch(TITLE, LEVEL_SELECT);
            Assert.InRange(FramesUntil(h, () => h.Scene is Title), 89, 91);
            // Leaving LevelSelect drops its levelCards renderable, and Title comes back with the
            // menu active at its TOP state.
            Assert.False(h.game.vis.all_renderables.ContainsKey("levelCards"));
            Assert.True(h.game.vis.isActivated("menu"));
            Assert.Equal(MainMenu.states.TOP, h.Vis<MainMenu>("menu").GetState());
        }

        [Fact]
        public void FromTheEndOfALevelTheCursorStepsOnlyToAnUnlockedStory()
        {
            Harness h = new Harness();
            h.OpenLevelSelect();
            DustPile pile = h.Vis<DustPile>("dustPile");
            MediaPlayer.Play(h.game.titleSong);
            // Each tuple is (story, dust, expected card). Story 0 with 9 dust leaves the cursor on
            // card 0, with 10 dust it steps to card 1, and story 2 with 50 dust stays on card 2.
            // Each switch has already finished when it returns.
            foreach ((int story, int dust, int card) in new[] { (0, 9, 0), (0, 10, 1), (2, 50, 2) })
            {
                h.game.stories.SetCurrentStory(story);
                pile.SetDust(dust);
                h.game.sceneManager.Switch(LEVEL_SELECT, END_OF_LEVEL);
                Assert.Equal(SceneManager.states.NONE, h.game.sceneManager.state);
                Assert.Equal(card, ((LevelSelect)h.Scene).cursor);
            }
            // The default harness runs in trial, so the notice appears, and the title song must
            // still be the active song.
            h.UntilText("Progress not saved in trial mode", 1);
            Assert.Same(h.game.titleSong, MediaPlayer.Queue.ActiveSong);
        }

        [Fact]
        public void DustUnlocksAStoryAtItsRequiredCount()
        {
            Harness h = new Harness();
            h.OpenLevelSelect();
            // Right selects the second card: Enter does nothing at 9 dust and starts nightShift at
            // 10.
            h.Press(Keys.Right);
            h.Vis<DustPile>("dustPile").SetDust(9);
            h.Press(Keys.Enter);
            Assert.Equal(SceneBase.states.RUNNING, h.Scene.state);

            h.Vis<DustPile>("dustPile").SetDust(10);
            h.Press(Keys.Enter);
            h.Until(() => h.Scene is SpaceLevel, 2);
            Assert.Equal("nightShift", h.game.stories.getCurrentStory().name);
        }

        [Fact]
        public void CollectedWordsUnlockTheLastStoryWithoutDust()
        {
            Harness h = new Harness();
            h.OpenLevelSelect();
            // i / 6 and i % 6 give storyID 0 with ids 0 to 5 plus storyID 1 id 0, seven words in
            // all; Initialize recomputes which stories are unlocked.
            for (int i = 0; i < 7; i++)
            {
                h.game.playerData.AddCollectedWord(new WordManager.wordDescription { storyID = i / 6, id = i % 6 });
            }
            h.game.stories.Initialize();
            h.Press(Keys.Right);
            h.Press(Keys.Right);
            Assert.Contains("Collect 8 words! 1 left!", h.Text);
            h.Press(Keys.Enter);
            Assert.Equal(SceneBase.states.RUNNING, h.Scene.state);

            // The eighth word unlocks the last story, which needs no dust (requiredDust -1).
            h.game.playerData.AddCollectedWord(new WordManager.wordDescription { storyID = 1, id = 1 });
            h.game.stories.Initialize();
            h.Press(Keys.Enter);
            h.Until(() => h.Scene is SpaceLevel, 2);
            Assert.Equal(-1, h.game.stories.getCurrentStory().requiredDust);
        }

        [Fact]
        public void SpaceLevelEndsOnlyOnceTheSongAndItsWordsAreDone()
        {
            Harness h = new Harness();
            h.OpenLevelSelect();
            h.Press(Keys.Enter);
            h.Until(() => h.Scene is SpaceLevel, 5);
            SpaceLevel level = (SpaceLevel)h.Scene;
            h.Until(() => h.game.words.wordEntities.Any(w => w.renderString == "HOME"), 35);
            Word home = h.game.words.wordEntities.Single(w => w.renderString == "HOME");
            // Moved 5000 units down Z from the camera so it stays uncollected; the level must keep
            // running after the song ends.
            home.Position = new Vector3(500, 0, h.game.camera.Eye.Z - 5000);

            h.Until(() => level.storyAudioManager.state == StoryAudioManager.states.FINISHED, 10);
            h.Seconds(1);
            Assert.Equal(SceneBase.states.RUNNING, level.state);

            // Placed 100 past the camera's Z, the word ends the level within 0.1 s; the curtain
            // then stays clear for about 150 frames and takes about 90 more to reach EndOfLevel.
            home.Position = new Vector3(500, 0, h.game.camera.Eye.Z + 100);
            h.Until(() => level.state == SceneBase.states.ENDING, 0.1f);
            Curtain curtain = h.Vis<Curtain>("curtain");
            Assert.InRange(FramesUntil(h, () => curtain.state != Curtain.states.CLEAR), 149, 151);
            Assert.InRange(FramesUntil(h, () => h.Scene is EndOfLevel), 89, 91);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void EndOfLevelMovesDustOneMotePerIntervalAndSavesOutsideTrial(bool trial)
        {
            Harness h = new Harness(trial);
            h.OpenLevelSelect();
            MoonDust cloud = h.Vis<MoonDust>("dust");
            DustPile pile = h.Vis<DustPile>("dustPile");
            cloud.AddDust(30);
            pile.SetDust(5);
            h.game.stories.wordsCollectedButNotSaved.Add(new WordManager.wordDescription { storyID = 0, id = 4 });
            // The switch banks the cloud's 30 onto the pile's 5 (35) and moves pending words into
            // the saved set at once; the file is written only outside trial.
            h.game.sceneManager.SwitchToEndOfLevel();

            Assert.Equal(35, h.game.playerData.GetDust());
            Assert.True(h.game.playerData.IsCollected(0, 4));
            Assert.Empty(h.game.stories.wordsCollectedButNotSaved);
            string save = Path.Combine(StorageDevice.RootPath, "SavedGames", "Moon Taxi", "Player1", "MoonTaxi.xml");
            Assert.Equal(!trial, File.Exists(save));

            int moved = 0;
            // Across 60 frames the pile may gain at most one mote per frame, 15 to 20 in all,
            // which is about one every three or four frames.
            for (int frame = 0; frame < 60; frame++)
            {
                int before = pile.Count();
                h.game.Tick();
                Assert.InRange(pile.Count() - before, 0, 1);
                moved += pile.Count() - before;
            }
            Assert.InRange(moved, 15, 20);
            // All 30 motes leave the cloud within 2 s, and the pile then shows the full 35.
            h.Until(() => cloud.Count() == 0, 2);
            h.Seconds(0.5f);
            Assert.Equal(35, pile.Count());
        }

        [Fact]
        public void AWordSetAgainSpansOnlyItsNewText()
        {
            Harness h = new Harness();
            Word word = new Word(h.game);
            word.Initialize(null);
            word.SetString("IT");
            word.SetString("MOON");
            word.Update(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1 / 60.0)));
            // Only "MOON" counts: 0.77 for the first letter plus 0.7 for each of the 3 others,
            // times size. Update has to run first so the collision box is rebuilt.
            Assert.Equal((0.77f + 3 * 0.7f) * word.size, word.collisionBox.max.X - word.collisionBox.min.X, 3);
        }

        [Fact]
        public void DustRemovedFromThePileLowersItsCount()
        {
            DustPile pile = new Harness().Vis<DustPile>("dustPile");
            pile.SetDust(10);
            // 10 minus 4 leaves 6.
            pile.RemoveDust(4);
            Assert.Equal(6, pile.Count());
        }
    }
}
