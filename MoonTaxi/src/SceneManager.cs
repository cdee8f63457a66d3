/*
 * Owns the active scene and moves between scenes, either at once by building, initializing and
 * loading a new scene, or after a curtain fade. Update feeds input, then the scene, then
 * processPending. processPending counts fade time and builds the scene named in pendingSwitch once
 * the fade length has passed. Switch starts those fades and records where the player came from in
 * lastScene, which LevelSelect reads to decide its music and starting cursor. Draw renders the
 * visual elements first, and then the scene itself while it is RUNNING or ENDING.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Moon_Taxi
{
    public class SceneManager
    {
        public MoonTaxi game;
        /// <summary>
        /// input is not created here. It must be assigned before the first Update, which calls it
        /// unconditionally.
        /// </summary>
        public Input input;
        public Scenes.SceneBase scene;
        public SceneManager.sceneTypes lastScene;
        public SpriteFont titleFont;
        public ContentManager Content;
        public enum sceneTypes
        {
            SPACE_LEVEL,
            LEVEL_SELECT,
            END_OF_LEVEL,
            TITLE,
        }
        public CustomGraphicsDeviceManager graphics;
        public SpriteBatch spriteBatch;

        public enum states
        {
            FADING,
            NONE
        }
        private sceneTypes pendingSwitch;
        public states state = states.NONE;
        /// <summary>
        /// Holds the last GameTime seen by Update. Switch passes it to the curtain, so its fades
        /// are timed from the most recent frame.
        /// </summary>
        GameTime gameTime;

        private float fadeLength;
        private float fadeElapsed;

        public SceneManager(MoonTaxi game, CustomGraphicsDeviceManager graphics)
        {
            this.game = game;
            this.graphics = graphics;
            // Starts on an InitialLoad scene; later scenes are swapped in by the methods below.
            scene = new Scenes.InitialLoad(game, graphics);
        }

        public void Initialize()
        {
            spriteBatch = new SpriteBatch(game.GraphicsDevice);
            scene.Initialize();
        }

        public void LoadContent(ContentManager Content)
        {
            this.Content = Content;
            scene.LoadContent(game.Content);
        }

        public void Update(GameTime gameTime)
        {
            this.gameTime = gameTime;
            input.Update(gameTime);
            scene.Update(gameTime);
            processPending(gameTime);
        }

        public void Draw(GraphicsDeviceManager graphics, GameTime gameTime)
        {
            game.vis.Draw(graphics, spriteBatch, gameTime);
            // A scene still in STARTING is not drawn by itself. Its own Update moves it on, as
            // LevelSelect does in its first frame.
            if (scene.state == Scenes.SceneBase.states.RUNNING)
            {
                scene.Draw2D(spriteBatch, gameTime);
                scene.Draw3D(graphics, gameTime);
            }
            if (scene.state == Scenes.SceneBase.states.ENDING)
            {
                scene.Draw2D(spriteBatch, gameTime);
                scene.Draw3D(graphics, gameTime);
            }
        }

        public void SwitchToTitle()
        {
            Scenes.SceneBase title = new Scenes.Title(game, graphics);
            title.Initialize();
            title.LoadContent(game.Content);
            title.state = Scenes.SceneBase.states.STARTING;
            scene = title;
        }
        public void SwitchToZalvetro()
        {
            Scenes.SceneBase zalvetro = new Scenes.Zalvetro(game, graphics);
            zalvetro.Initialize();
            zalvetro.LoadContent(game.Content);
            // Unlike the other SwitchTo methods, this one leaves the new scene's state as
            // Initialize set it.
            scene = zalvetro;
        }
        public void SwitchToSpaceLevel()
        {
            MediaPlayer.Stop();
            Scenes.SceneBase spaceLevel = new Scenes.SpaceLevel(game, graphics);
            spaceLevel.Initialize();
            spaceLevel.LoadContent(game.Content);
            spaceLevel.state = Scenes.SceneBase.states.STARTING;
            scene = spaceLevel;
        }
        public void SwitchToLevelSelect()
        {
            Scenes.SceneBase levelSelect = new Scenes.LevelSelect(game, graphics);
            levelSelect.Initialize();
            levelSelect.LoadContent(game.Content);
            levelSelect.state = Scenes.SceneBase.states.STARTING;
            scene = levelSelect;
        }
        public void SwitchToEndOfLevel()
        {
            MediaPlayer.Stop();
            Scenes.SceneBase endOfLevel = new Scenes.EndOfLevel(game, graphics);
            endOfLevel.Initialize();
            endOfLevel.LoadContent(game.Content);
            endOfLevel.state = Scenes.SceneBase.states.STARTING;
            scene = endOfLevel;
        }
        /// <summary>
        /// Only TITLE and LEVEL_SELECT targets do anything beyond setting lastScene. TITLE, and
        /// LEVEL_SELECT from TITLE, fade first; LEVEL_SELECT from END_OF_LEVEL swaps immediately;
        /// any other pair is ignored.
        /// </summary>
        public void Switch(sceneTypes to, sceneTypes from)
        {
            Curtain curt = (Curtain)game.vis.all_renderables["curtain"];
            lastScene = from;
            switch (to)
            {
                case sceneTypes.TITLE:
                    pendingSwitch = sceneTypes.TITLE;
                    game.vis.activate("curtain");
                    // The curtain duration and fadeLength read the same setting, so the new scene
                    // is built as the screen reaches black.
                    curt.FadeToBlack(game.config.SettingGroups["level select"].Settings["fadeIn"].GetValueAsFloat(), gameTime);
                    state = states.FADING;
                    fadeLength = game.config.SettingGroups["level select"].Settings["fadeIn"].GetValueAsFloat();
                    break;
                case sceneTypes.LEVEL_SELECT:
                    if (from == sceneTypes.TITLE)
                    {
                        game.sceneManager.lastScene = from;
                        pendingSwitch = sceneTypes.LEVEL_SELECT;
                        game.vis.activate("curtain");
                        curt.FadeToBlack(game.config.SettingGroups["title"].Settings["fadeToLevelSelect"].GetValueAsFloat(), gameTime);
                        state = states.FADING;
                        fadeLength = game.config.SettingGroups["title"].Settings["fadeToLevelSelect"].GetValueAsFloat();
                    }
                    else if (from == sceneTypes.END_OF_LEVEL)
                    {
                        Scenes.SceneBase levelSelect = new Scenes.LevelSelect(game, graphics);
                        levelSelect.Initialize();
                        levelSelect.LoadContent(game.Content);
                        levelSelect.state = Scenes.SceneBase.states.STARTING;
                        scene = levelSelect;
                    }
                    break;
            }
        }
        /// <summary>
        /// Runs after the scene's Update each frame. fadeElapsed accumulates only while FADING.
        /// With fadeLength 1.5 at 60 frames a second, the switch happens on the 90th frame.
        /// Resetting fadeElapsed to 0 afterwards lets the next fade count from zero.
        /// </summary>
        private void processPending(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (state == states.FADING)
            {
                fadeElapsed += elapsed;
                if (fadeElapsed >= fadeLength)
                {
                    switch (pendingSwitch)
                    {
                        case sceneTypes.TITLE:
                            Scenes.SceneBase title = new Scenes.Title(game, graphics);
                            title.Initialize();
                            title.LoadContent(game.Content);
                            title.state = Scenes.SceneBase.states.STARTING;
                            scene = title;
                            state = states.NONE;
                            fadeElapsed = 0;
                            // Level cards are dropped and the main menu is reset to its top state,
                            // so the title starts with a fresh menu.
                            game.vis.unregister("levelCards");
                            game.vis.activate("menu");
                            MainMenu menu = (MainMenu)game.vis.all_renderables["menu"];
                            menu.Initialize();
                            menu.SetState(MainMenu.states.TOP);
                            break;
                        case sceneTypes.LEVEL_SELECT:
                            // Music is stopped here. LevelSelect sees lastScene TITLE and restarts
                            // the menu song in its first Update.
                            MediaPlayer.Stop();
                            Scenes.SceneBase ls = new Scenes.LevelSelect(game, graphics);
                            ls.Initialize();
                            ls.LoadContent(game.Content);
                            ls.state = Scenes.SceneBase.states.STARTING;
                            scene = ls;
                            state = states.NONE;
                            fadeElapsed = 0;
                            break;
                    }
                }
            }
        }
    }
}
