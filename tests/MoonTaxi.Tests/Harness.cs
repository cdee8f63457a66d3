using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Moon_Taxi;
using Moon_Taxi.Scenes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MoonTaxi.Tests
{
    /// <summary>
    /// Runs the game through the XNA stand-in frame by frame, holding keys as a player would.
    /// </summary>
    class Harness
    {
        public Moon_Taxi.MoonTaxi game;

        public Harness(bool trial = true, string storage = null)
        {
            Keyboard.SetKeys();
            MediaPlayer.Stop();
            Guide.SimulateTrialMode = trial;
            StorageDevice.RootPath = storage ?? Path.Combine(Path.GetTempPath(), "moontaxi-tests", Guid.NewGuid().ToString());
            game = new Moon_Taxi.MoonTaxi();
            game.Tick();
        }

        public string Text
        {
            get { return string.Join(" | ", SpriteBatch.LastFrameText); }
        }

        public SceneBase Scene
        {
            get { return game.sceneManager.scene; }
        }

        public T Vis<T>(string name)
        {
            return (T)(object)game.vis.all_renderables[name];
        }

        public void Seconds(float seconds)
        {
            for (int i = 0; i < seconds * 60; i++)
            {
                game.Tick();
            }
        }

        /// <summary>
        /// Holds the keys for one frame, then waits a quarter second with nothing held.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            Keyboard.SetKeys(keys);
            game.Tick();
            Keyboard.SetKeys();
            Seconds(0.25f);
        }

        /// <summary>
        /// Runs frames until the condition holds; fails after the given game time.
        /// </summary>
        public void Until(Func<bool> condition, float maxSeconds, Action everyFrame = null)
        {
            for (int i = 0; i < maxSeconds * 60; i++)
            {
                if (condition())
                {
                    return;
                }
                if (everyFrame != null)
                {
                    everyFrame();
                }
                game.Tick();
            }
            Assert.Fail("timed out; screen: " + Text);
        }

        public void UntilText(string text, float maxSeconds)
        {
            Until(() => SpriteBatch.LastFrameText.Contains(text), maxSeconds);
        }

        /// <summary>
        /// From the start: past the splash, then Enter on the title opens the main menu.
        /// </summary>
        public void OpenMenu()
        {
            Until(() => Scene is Title, 10);
            Seconds(0.5f);
            Press(Keys.Enter);
            UntilText("Start Game", 2);
            Seconds(0.5f);
        }

        /// <summary>
        /// Moves the menu cursor from the top of the page shown to the entry and selects it.
        /// </summary>
        public void Choose(string entry)
        {
            List<string> entries = SpriteBatch.LastFrameText.ToList();
            Assert.Contains(entry, entries);
            foreach (string e in entries)
            {
                Press(Keys.Up);
            }
            for (int i = 0; i < entries.IndexOf(entry); i++)
            {
                Press(Keys.Down);
            }
            Press(Keys.Enter);
        }

        public void OpenLevelSelect()
        {
            OpenMenu();
            Choose("Start Game");
            Until(() => Scene is LevelSelect && Scene.state == SceneBase.states.RUNNING, 5);
            Seconds(2.5f);
        }

        /// <summary>
        /// Starts the story on the card shown and flies it to the end of the level.
        /// </summary>
        public void PlayLevel()
        {
            Press(Keys.Enter);
            Until(() => Scene is SpaceLevel, 5);
            Until(() => Scene is EndOfLevel, 60, SteerToWords);
            Keyboard.SetKeys();
        }

        /// <summary>
        /// Steers the taxi at the nearest word ahead of it, as a player watching the screen would.
        /// </summary>
        public void SteerToWords()
        {
            Taxi taxi = Vis<Taxi>("taxi");
            Word word = game.words.wordEntities
                .Where(w => w.position.Z < taxi.position.Z && w.shatterState != Word.shatterStates.SHATTERING)
                .OrderByDescending(w => w.position.Z).FirstOrDefault();
            List<Keys> keys = new List<Keys>();
            if (word != null)
            {
                float dx = word.position.X - taxi.position.X;
                float dy = word.position.Y - taxi.position.Y;
                if (Math.Abs(dx) > 2) keys.Add(dx > 0 ? Keys.Right : Keys.Left);
                if (Math.Abs(dy) > 1) keys.Add((dy > 0) != game.sceneManager.input.invertY ? Keys.Up : Keys.Down);
            }
            Keyboard.SetKeys(keys.ToArray());
        }

        /// <summary>
        /// A connected pad holding these buttons (D-pad ones included), the left stick at (x, y).
        /// </summary>
        public static GamePadState Pad(Buttons buttons = 0, float x = 0, float y = 0)
        {
            Func<Buttons, ButtonState> held = b => (buttons & b) != 0 ? ButtonState.Pressed : ButtonState.Released;
            return new GamePadState(new GamePadThumbSticks(new Microsoft.Xna.Framework.Vector2(x, y), default),
                new GamePadTriggers(0, 0), new GamePadButtons(buttons),
                new GamePadDPad(held(Buttons.DPadUp), held(Buttons.DPadDown), held(Buttons.DPadLeft), held(Buttons.DPadRight)));
        }

        /// <summary>
        /// Holds the pad's buttons for one frame, then leaves it at rest for a quarter second.
        /// </summary>
        public void PressPad(Microsoft.Xna.Framework.PlayerIndex pad, Buttons buttons)
        {
            GamePad.SetState(pad, Pad(buttons));
            game.Tick();
            GamePad.SetState(pad, Pad());
            Seconds(0.25f);
        }
    }
}
