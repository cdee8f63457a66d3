/*
 * Plays each part of the game from a fresh Harness through the keyboard, and checks the on-screen
 * text (joined with " | "), the scene type and game state. Keyboard, GamePad, MediaPlayer and
 * Guide are static and shared by every game, which is why the assembly runs its tests one at a
 * time. Each Harness saves into its own new folder unless it is given one. The save test passes
 * one folder to two games, so the second game loads what the first one saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Moon_Taxi;
using Moon_Taxi.Scenes;
using Xunit;

namespace MoonTaxi.Tests
{
    /// <summary>
    /// One test for each job the game does, played through the keyboard.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void StartShowsTheSplashThenTheTitleInTurn()
        {
            Harness h = new Harness();
            h.Seconds(0.1f);
            // A tenth of a second in, the splash draws its name and nothing else.
            Assert.Equal("Zalvetro", h.Text);

            h.Until(() => h.Scene is Title, 5);
            Assert.Same(h.game.titleSong, MediaPlayer.Queue.ActiveSong);
            // An asteroid held where the title's first words come in: they are placed clear of it.
            Asteroid asteroid = h.Vis<Asteroids>("asteroids").asteroidList[0];
            // The everyFrame action runs before each tick, so the asteroid is put back 600 units
            // ahead of the camera eye every frame, whatever its own movement does.
            h.Until(() => h.game.words.wordEntities.Count > 0, 15,
                () => asteroid.movement.position = h.game.camera.Eye + new Vector3(0, 0, -600));
            Assert.All(h.game.words.wordEntities, w => Assert.False(w.collisionBox.BoxIntersect(asteroid.collisionBox)));
            // The title shows its lines in this order, each within its own time limit, then goes
            // back to the splash.
            h.UntilText("240,000 Miles", 35);
            h.UntilText("A Million Reasons", 15);
            h.UntilText("Press Start", 20);
            h.Until(() => h.Scene is Zalvetro, 60);
            // A sceneTime under one second shows the splash was entered again and not left running
            // from the start.
            Assert.True(h.game.sceneManager.scene.sceneTime < 1);
        }

        [Fact]
        public void MainMenuPurchaseKeepsTrialAndQuitEnds()
        {
            Harness h = new Harness();
            h.OpenMenu();
            Assert.Equal("Start Game | Purchase Game | Options | Credits | Quit", h.Text);

            h.Choose("Purchase Game");
            // Under simulated trial mode, choosing Purchase leaves the game in trial and the menu
            // unchanged.
            Assert.True(Guide.IsTrialMode);
            Assert.Equal("Start Game | Purchase Game | Options | Credits | Quit", h.Text);

            h.Choose("Quit");
            Assert.True(h.game.IsExiting);
        }

        [Fact]
        public void OptionsInvertYAndEraseSave()
        {
            Harness h = new Harness();
            h.OpenMenu();
            h.Choose("Options");
            Assert.Equal("Invert Y-Axis: No | Erase Save | Back", h.Text);

            h.Choose("Invert Y-Axis: No");
            Assert.Equal("Invert Y-Axis: Yes | Erase Save | Back", h.Text);
            Input input = h.game.sceneManager.input;
            Taxi taxi = h.Vis<Taxi>("taxi");
            // Events are cleared so UserInput reads only the UP noted here, over a 0.1 second
            // frame.
            input.inputEvents.Clear();
            input.NoteAction(Input.actions.UP);
            taxi.UserInput(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1)), input);
            // With Y inverted, UP gives downward thrust.
            Assert.True(taxi.movement.thrust.Y < 0);

            h.Choose("Back");
            Assert.Equal("Start Game | Purchase Game | Options | Credits | Quit", h.Text);

            // Dust and one collected word are given first so the erase has something to remove.
            h.game.playerData.SetDust(40);
            h.game.playerData.AddCollectedWord(new WordManager.wordDescription { storyID = 0, id = 2 });
            h.Choose("Options");
            h.Choose("Erase Save");
            Assert.Equal("Yes. Wipe out my dust and words! | No! I've come so far!", h.Text);
            h.Choose("Yes. Wipe out my dust and words!");
            Assert.Equal(0, h.game.playerData.GetDust());
            Assert.False(h.game.playerData.IsCollected(0, 2));
            // Confirming the erase also sends the game back to the title within three seconds.
            h.Until(() => h.Scene is Title, 3);
        }

        [Fact]
        public void CreditsScrollAndReturnToTheMenu()
        {
            Harness h = new Harness();
            h.OpenMenu();
            h.Choose("Credits");
            h.Seconds(2);
            // After two seconds the credits show the first story's title in quotes.
            Assert.Contains("\"First Fare\"", h.Text);
            Assert.Contains("Dana Whitfield", h.Text);

            // Escape leaves the credits for the main menu within a fraction of a second.
            h.Press(Keys.Escape);
            h.Seconds(0.2f);
            Assert.Equal("Start Game | Purchase Game | Options | Credits | Quit", h.Text);
        }

        [Fact]
        public void LevelSelectMovesBetweenCardsAndStartsAnUnlockedStory()
        {
            Harness h = new Harness();
            h.OpenLevelSelect();
            Assert.Contains("First Fare | By Placeholder Writer", h.Text);
            Assert.Contains("Story 1 of 3", h.Text);
            Assert.Contains("Press Start", h.Text);

            h.Press(Keys.Right);
            // The second card is locked until the player has 10 more dust motes. Enter on it does
            // nothing, and the level select keeps running.
            Assert.Contains("Night Shift", h.Text);
            Assert.Contains("Need 10 more dust motes!", h.Text);
            h.Press(Keys.Enter);
            Assert.Equal(SceneBase.states.RUNNING, h.Scene.state);

            h.Press(Keys.Right);
            // The third card is locked by words instead, with eight still to collect.
            Assert.Contains("Collect 8 words! 8 left!", h.Text);

            h.Press(Keys.Escape);
            // Escape here opens the in-game menu, where Resume takes the place of Start Game.
            Assert.Equal("Resume | Purchase Game | Options | Credits | Quit", h.Text);
            h.Choose("Resume");
            h.Press(Keys.Left);
            h.Press(Keys.Left);
            Assert.Contains("First Fare", h.Text);
            h.Press(Keys.Enter);
            h.Until(() => h.Scene is SpaceLevel, 3);
        }

        [Fact]
        public void SpaceLevelCollectsWordsLosesDustToAsteroidsPausesAndEnds()
        {
            Harness h = new Harness();
            h.OpenLevelSelect();
            h.Press(Keys.Enter);
            h.Until(() => h.Scene is SpaceLevel, 5);
            h.UntilText("First Fare", 3);

            // SteerToWords flies at the words until one is caught, which shows +10 and brings the
            // total to 10 motes.
            h.Until(() => h.Text.Contains("+10"), 15, h.SteerToWords);
            Assert.Contains("10 motes", h.Text);

            Taxi taxi = h.Vis<Taxi>("taxi");
            Asteroids asteroids = h.Vis<Asteroids>("asteroids");
            h.Until(() => asteroids.asteroidList.Any(a => a.isActivated), 15);
            Asteroid asteroid = asteroids.asteroidList.First(a => a.isActivated);
            // An active asteroid is placed 2 units above and 20 ahead of the taxi so the taxi hits
            // it. The hit costs 5 of the 10 motes.
            asteroid.movement.position = taxi.position + new Vector3(0, 2, -20);
            h.UntilText("-5", 2);
            Assert.Contains("5 motes", h.Text);

            h.Seconds(2);
            h.Press(Keys.P);
            Assert.True(h.game.paused);
            // The pause menu ends with Quit Level instead of Quit.
            Assert.EndsWith("Resume | Purchase Game | Options | Credits | Quit Level", h.Text);
            h.Choose("Resume");
            Assert.False(h.game.paused);

            h.Until(() => h.Scene is EndOfLevel, 60, h.SteerToWords);
        }

        [Fact]
        public void TheLastStoryThanksThePlayerAfter345Seconds()
        {
            Harness h = new Harness();
            h.OpenLevelSelect();
            // Story index 2 is the third story. Switching the scene directly skips the level
            // cards.
            h.game.stories.SetCurrentStory(2);
            h.game.sceneManager.SwitchToSpaceLevel();
            h.Seconds(344);
            // At 344 seconds the thanks has not appeared, and it must appear within the next five
            // seconds.
            Assert.DoesNotContain("Thanks for playing!", h.Text);
            h.UntilText("Thanks for playing!", 5);
        }

        [Fact]
        public void EndOfLevelDeliversDustToThePileAndZoomsToTheNextCard()
        {
            Harness h = new Harness();
            h.OpenLevelSelect();
            h.PlayLevel();
            DustPile pile = h.Vis<DustPile>("dustPile");
            int dust = h.Vis<MoonDust>("dust").Count();
            // The first level gives at least the 10 motes one caught word is worth.
            Assert.True(dust >= 10);

            h.UntilText("Passenger Delivered!", 3);
            h.Seconds(0.5f);
            // Half a second after the delivery text, the pile is partly filled and the text shows
            // its running count. It then fills to the full amount.
            Assert.InRange(pile.Count(), 1, dust - 1);
            Assert.Contains(pile.Count() + " dust motes", h.Text);
            h.Until(() => pile.Count() == dust, 10);

            h.Press(Keys.Enter);
            h.Until(() => h.Scene is LevelSelect, 3);
            h.Seconds(2.5f);
            // Enter returns to the level select on the next card, Night Shift, which the new dust
            // has unlocked.
            Assert.Contains("Night Shift", h.Text);
            Assert.Contains("Press Start", h.Text);
        }

        [Fact]
        public void ProgressIsSavedOutsideTrialAndLoadedByTheNextGame()
        {
            string storage = Path.Combine(Path.GetTempPath(), "moontaxi-tests", Guid.NewGuid().ToString());
            // Trial mode off lets progress be saved, and both games share one storage folder.
            Harness first = new Harness(false, storage);
            first.OpenMenu();
            first.Choose("Options");
            first.Choose("Invert Y-Axis: No");
            first.Choose("Back");
            first.Choose("Start Game");
            first.Until(() => first.Scene is LevelSelect, 5);
            first.Seconds(2.5f);
            first.PlayLevel();
            int dust = first.game.playerData.GetDust();
            int collected = first.game.playerData.serializeable.collectedWords.Count;
            Assert.True(dust > 0 && collected > 0);

            Harness second = new Harness(false, storage);
            second.OpenMenu();
            second.Choose("Options");
            // The second game loads the invert Y setting as well as the dust and words.
            Assert.Equal("Invert Y-Axis: Yes | Erase Save | Back", second.Text);
            second.Choose("Back");
            second.Choose("Start Game");
            second.Until(() => second.Scene is LevelSelect, 5);
            second.Seconds(2.5f);
            Assert.Equal(dust, second.Vis<DustPile>("dustPile").Count());
            // The first story has six words, and the count collected in the first game is shown.
            Assert.Contains(collected + "/6 words collected", second.Text);
        }

        [Fact]
        public void F11TogglesFullScreenAndRebuildsTheProjection()
        {
            Harness h = new Harness();
            // The game starts full screen, and this projection is kept for the final check.
            Matrix fullScreen = h.game.camera.Projection;

            h.Press(Keys.F11);
            Assert.False(h.game.sceneManager.graphics.IsFullScreen);
            // Leaving full screen shrinks the viewport width from 1920 to 1870 and rebuilds the
            // projection for it.
            Assert.Equal(1870, h.game.GraphicsDevice.Viewport.Width);
            Assert.NotEqual(fullScreen, h.game.camera.Projection);

            h.Press(Keys.F11);
            Assert.True(h.game.sceneManager.graphics.IsFullScreen);
            Assert.Equal(1920, h.game.GraphicsDevice.Viewport.Width);
            // Going back to full screen gives exactly the same projection as at the start.
            Assert.Equal(fullScreen, h.game.camera.Projection);
        }

        [Fact]
        public void SubtitlesLoadAsTimedWords()
        {
            Harness h = new Harness();
            Dictionary<float, string> words = h.game.Content.Load<Dictionary<float, string>>("stories/takeMeToTheMoon/takeMeToTheMoon ssa");
            // The subtitle asset loads as words keyed by their time in seconds, here every five
            // seconds from 3.
            Assert.Equal(new float[] { 3, 8, 13, 18, 23, 28 }, words.Keys);
            Assert.Equal("moon", words[3]);
        }
    }
}
