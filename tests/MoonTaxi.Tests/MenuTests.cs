/*
 * Tests menu navigation through the keyboard and pads: the cursor stopping at both ends, purchase
 * entries that follow trial mode, a pad that is not signed in being kept out of Start Game and
 * Options, and Back or Escape returning to the page or scene that opened a menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Moon_Taxi;
using Moon_Taxi.Scenes;
using Xunit;

namespace MoonTaxi.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// The main menu text at the title in trial mode, as Harness.Text joins it.
        /// </summary>
        const string Top = "Start Game | Purchase Game | Options | Credits | Quit";

        [Fact]
        public void CursorStopsAtTheLastAndFirstEntries()
        {
            Harness h = new Harness();
            h.OpenMenu();
            // Seven Downs on five entries stop the cursor on Quit, so one Up lands on Credits.
            for (int i = 0; i < 7; i++)
            {
                h.Press(Keys.Down);
            }
            h.Press(Keys.Up);
            h.Press(Keys.Enter);
            Assert.True(h.game.vis.isActivated("credits"));

            h.Seconds(1);
            h.Press(Keys.Escape);
            // Seven Ups stop on Start Game, and Enter on it starts the scene manager's fade.
            for (int i = 0; i < 7; i++)
            {
                h.Press(Keys.Up);
            }
            h.Press(Keys.Enter);
            Assert.Equal(SceneManager.states.FADING, h.game.sceneManager.state);
        }

        [Fact]
        public void PurchaseEntriesGoOnceTheGameIsBought()
        {
            Harness h = new Harness();
            h.OpenLevelSelect();
            h.Press(Keys.Escape);
            Assert.Equal("Resume | Purchase Game | Options | Credits | Quit", h.Text);

            // Ending trial mode while the menu is open removes Purchase Game within a tenth of a
            // second.
            Guide.SimulateTrialMode = false;
            h.Seconds(0.1f);
            Assert.Equal("Resume | Options | Credits | Quit", h.Text);
            h.Choose("Quit");
            h.Until(() => h.Scene is Title, 3);
            h.Seconds(0.5f);
            Assert.Equal("Start Game | Options | Credits | Quit", h.Text);
        }

        [Fact]
        public void StartAndOptionsNeedTheChoosingPadSignedIn()
        {
            Harness h = new Harness();
            h.OpenMenu();
            // Pad Two is not signed in, so its A on Start Game and later on Options does nothing:
            // the menu is unchanged and no fade starts.
            h.PressPad(PlayerIndex.Two, Buttons.A);
            h.PressPad(PlayerIndex.Two, Buttons.DPadDown);
            h.PressPad(PlayerIndex.Two, Buttons.DPadDown);
            h.PressPad(PlayerIndex.Two, Buttons.A);
            Assert.Equal(Top, h.Text);
            Assert.Equal(SceneManager.states.NONE, h.game.sceneManager.state);

            // Credits needs no sign-in, so the same pad can open it.
            h.PressPad(PlayerIndex.Two, Buttons.DPadDown);
            h.PressPad(PlayerIndex.Two, Buttons.A);
            Assert.True(h.game.vis.isActivated("credits"));
        }

        [Fact]
        public void BackLeavesOptionsForThePageThatOpenedThem()
        {
            Harness h = new Harness();
            h.OpenMenu();
            h.Choose("Options");
            // Back acts like Escape and returns from Options to the main menu.
            h.Press(Keys.Back);
            Assert.Equal(Top, h.Text);

            h.Choose("Options");
            h.Choose("Erase Save");
            // Escape on the erase confirmation leaves it open. Only an answer closes it, and No
            // returns to Options.
            h.Press(Keys.Escape);
            Assert.Equal("Yes. Wipe out my dust and words! | No! I've come so far!", h.Text);
            h.Choose("No! I've come so far!");
            Assert.Equal("Invert Y-Axis: No | Erase Save | Back", h.Text);
            h.Press(Keys.Escape);
            // The second Escape closes the title's menu and frees the input lock.
            h.Press(Keys.Escape);
            Assert.False(h.game.vis.isActivated("menu"));
            Assert.False(h.game.sceneManager.input.IsLocked);

            h.Press(Keys.Enter);
            h.Choose("Start Game");
            h.Until(() => h.Scene is LevelSelect && h.Scene.state == SceneBase.states.RUNNING, 5);
            h.Press(Keys.Escape);
            h.Choose("Options");
            // Left also backs out of Options, and returns to the in-game menu that opened them.
            h.Press(Keys.Left);
            Assert.Equal("Resume | Purchase Game | Options | Credits | Quit", h.Text);
        }

        [Fact]
        public void BackFromTheLevelMenusResumesTheScene()
        {
            Harness h = new Harness();
            h.OpenLevelSelect();
            h.Press(Keys.Escape);
            h.Seconds(0.5f);
            // Closing the in-game menu frees the lock and shows the level cards again.
            h.Press(Keys.Escape);
            Assert.False(h.game.sceneManager.input.IsLocked);
            Assert.True(h.game.vis.isActivated("levelCards"));
            Assert.Contains("Story 1 of 3", h.Text);

            h.Press(Keys.Enter);
            h.Until(() => h.Scene is SpaceLevel, 5);
            h.Seconds(2);
            h.Press(Keys.P);
            Assert.True(h.game.paused);
            Assert.Equal(MediaState.Paused, MediaPlayer.State);
            h.Seconds(0.5f);
            // Back closes the pause menu, resumes the game and restarts the music that P paused.
            h.Press(Keys.Back);
            Assert.False(h.game.paused);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.False(h.game.vis.isActivated("menu"));
        }
    }
}
