/*
 * Runs the level-choosing screen: a slowly turning camera over the dust pile and taxi, level cards
 * with a cursor, and unlock checks against collected dust and words. Initialize resets the visual
 * set and camera and picks the starting cursor. Update then moves from STARTING to RUNNING in one
 * frame and handles one input per frame while RUNNING. After SELECT it waits in ENDING for the
 * curtain fade, then asks SceneManager for the space level. SceneManager.lastScene tells a return
 * from a finished level apart from any other entry.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using EasyStorage;
using Microsoft.Xna.Framework.Media;

namespace Moon_Taxi.Scenes
{
    class LevelSelect : SceneBase
    {
        /// <summary>
        /// These are static, so all LevelSelect instances share them. Each Initialize rewrites both
        /// from config, and Update pins the camera center to levelSelectCenter every frame.
        /// </summary>
        private static Vector3 levelSelectEye;
        private static Vector3 levelSelectCenter;
        public int cursor;
        LevelCards levelCards;
        float currentInputDelay;
        /// <summary>
        /// Seconds between accepted LEFT or RIGHT presses.
        /// </summary>
        float inputDelay = 0.2f;

        public LevelSelect(MoonTaxi game, GraphicsDeviceManager graphics)
        {
            this.game = game;
            this.graphics = graphics;
            levelCards = new LevelCards(game);
        }

        public override void LoadContent(ContentManager Content)
        {
            levelCards.LoadContent(Content);
        }

        public override void UnloadContent()
        {

        }

        public override void Initialize()
        {
            foreach (SignedInGamer sig in Gamer.SignedInGamers)
            {
                sig.Presence.PresenceMode = (GamerPresenceMode)46;
            }

            game.vis.objectDropCount = 0;
            game.stories.Initialize();
            levelCards.Initialize();
            endingTimer = 0.0f;
            Taxi taxi = (Taxi)game.vis.all_renderables["taxi"];
            DustPile dp = (DustPile)game.vis.all_renderables["dustPile"];
            SkySphere sky = (SkySphere)game.vis.all_renderables["sky"];

            levelSelectEye = new Vector3(
            game.config.SettingGroups["level select"].Settings["eyeX"].GetValueAsFloat(),
            game.config.SettingGroups["level select"].Settings["eyeY"].GetValueAsFloat(),
            game.config.SettingGroups["level select"].Settings["eyeZ"].GetValueAsFloat());

            levelSelectCenter = new Vector3(
            game.config.SettingGroups["level select"].Settings["centerX"].GetValueAsFloat(),
            game.config.SettingGroups["level select"].Settings["centerY"].GetValueAsFloat(),
            game.config.SettingGroups["level select"].Settings["centerZ"].GetValueAsFloat());


            game.camera.currentMode = Camera.modes.stationary;
            game.camera.SetFollowDistance(new Vector3(0, 0, 75));
            game.camera.followDistance = new Vector3(0, 0, 75);
            game.camera.Eye = levelSelectEye;
            game.camera.Center = levelSelectCenter;

            taxi.movement.mode = Movement.modes.paused;

            // deactivate_all only queues its deactivations. The activate calls below cancel the
            // queued entries for their own names, so only the other renderables go dark when
            // VisualElementManager next flushes its queues.
            game.vis.deactivate_all();

            game.vis.activate("taxi");
            game.vis.activate("rockets");
            game.vis.activate("stars");

            game.vis.activate("dustPile");
            game.vis.activate("curtain");
            game.vis.activate("sky");
            // register ignores a name that is already present. The cards shown are this instance's
            // only if an earlier LevelSelect's entry was unregistered first.
            game.vis.register("levelCards", levelCards);
            game.vis.activate("levelCards");

            cursor = game.stories.getCurrentStory().id;
            // After a finished level, the cursor moves to the next story when one exists and the
            // dust pile already covers its requiredDust. For example, current id 2, a next
            // requirement of 40 and 55 dust gives cursor 3.
            if (game.sceneManager.lastScene == SceneManager.sceneTypes.END_OF_LEVEL)
            {
                if (cursor < game.stories.Count() - 1 && dp.Count() >= game.stories.getStory(cursor + 1).requiredDust)
                {
                    cursor++;
                }
            }
            levelCards.SetCursor(cursor);
            dp.position = new Vector3(0, 0, -50);
            game.camera.currentMode = Camera.modes.mouselook;
            sceneTime = 0;
            sky.SetMoonPercent(0);
            state = SceneBase.states.STARTING;
            game.stories.wordsCollectedButNotSaved.Clear();
        }

        public override void Update(GameTime gameTime)
        {
            DustPile dp = (DustPile)game.vis.all_renderables["dustPile"];
            Taxi taxi = (Taxi)game.vis.all_renderables["taxi"];
            Curtain curt = (Curtain)game.vis.all_renderables["curtain"];

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // This block runs once, because the state turns RUNNING in the same frame. A return
            // from a level keeps the current music and only warns in trial mode; any other entry
            // restarts the menu song at volume 0.8.
            if (state == SceneBase.states.STARTING)
            {
                if (game.sceneManager.lastScene == SceneManager.sceneTypes.END_OF_LEVEL)
                {
                    if (Guide.IsTrialMode)
                    {
                        game.gui.TextSplash("Progress not saved in trial mode", 8, new Vector2(50, 80), 50, Color.Red);
                    }
                }
                else
                {
                    MediaPlayer.Stop();
                    MediaPlayer.Play(game.menuSong);
                    MediaPlayer.Volume = 0.8f;
                }

                state = SceneBase.states.RUNNING;
                // Fades in only over a curtain that is still dark, such as one left by the fade
                // SceneManager.Switch starts before building this scene.
                if (curt.state != Curtain.states.CLEAR)
                {
                    curt.FadeFromBlack(game.config.SettingGroups["level select"].Settings["fadeIn"].GetValueAsFloat(), gameTime);
                }
            }
            if (state == SceneBase.states.ENDING)
            {
                endingTimer += elapsed;
                // Waits the same fadeToLevel length used for the curtain fade at SELECT, so the
                // space level is built once the screen is black. The return skips the cursor and
                // camera work for this frame.
                if (endingTimer >= game.config.SettingGroups["level select"].Settings["fadeToLevel"].GetValueAsFloat())
                {
                    game.sceneManager.SwitchToSpaceLevel();
                    game.vis.unregister("levelCards");
                    return;
                }
            }

            // Setting NOT_LOADED afterwards makes this rebuild of stories and dust happen once per
            // load.
            if (game.playerData.loadedState == PlayerData.loadedStates.LOADED)
            {
                game.stories.Initialize();
                dp.Reset();
                dp.SetDust(game.playerData.GetDust());
                game.playerData.loadedState = PlayerData.loadedStates.NOT_LOADED;
            }

            sceneTime += elapsed;

            // Each break means only the first recognised event is handled per frame. LEFT and
            // RIGHT start a 0.2 s delay, so holding a direction moves at most about five cards a
            // second.
            if (!game.sceneManager.input.IsLocked && currentInputDelay <= 0 && state == SceneBase.states.RUNNING)
            {
                foreach (Input.InputEvent ie in game.sceneManager.input.inputEvents)
                {
                    if (ie.type == Input.actions.QUIT)
                    {
                        // The menu opens over the level select and the cards are hidden, while
                        // this scene stays RUNNING underneath.
                        game.vis.activate("menu");
                        MainMenu menu = (MainMenu)game.vis.all_renderables["menu"];
                        menu.Initialize();
                        menu.SetState(MainMenu.states.LEVEL_SELECT);
                        game.vis.deactivate("levelCards");
                        break;
                    }
                    else if (ie.type == Input.actions.LEFT)
                    {
                        currentInputDelay = inputDelay;
                        cursor--;
                        break;
                    }
                    else if (ie.type == Input.actions.RIGHT)
                    {
                        currentInputDelay = inputDelay;
                        cursor++;
                        break;
                    }
                    else if (ie.type == Input.actions.SELECT)
                    {
                        //CHECKS IF: has no required dust / doesn't have enough Moon Dust
                        //or
                        //if Astor level has more words needed to unlock than we have
                        int num_to_unlock = game.config.SettingGroups["space level"].Settings["wordsNeededToUnlockJFK"].GetValueAsInt();
                        int collected = game.stories.collectedWordCount;
                        // Example: with wordsNeededToUnlockJFK 10 and 12 words collected, 10 - 12
                        // = -2 passes for a story whose requiredDust is -1. A requiredDust below
                        // -1 matches neither test. A locked story leaves the state unchanged.
                        if ((game.stories.getStory(cursor).requiredDust > -1 && game.stories.getStory(cursor).requiredDust <= dp.Count())
                            || (game.stories.getStory(cursor).requiredDust == -1 && (num_to_unlock - collected) <= 0))
                        {
                            game.stories.SetCurrentStory(cursor);
                            state = SceneBase.states.ENDING;
                            curt.FadeToBlack(game.config.SettingGroups["level select"].Settings["fadeToLevel"].GetValueAsFloat(), gameTime);
                        }
                        break;
                    }
                }
            }

            // Clamping after input keeps the cursor within 0 to Count() - 1, so LEFT at the first
            // card or RIGHT at the last has no effect.
            if (cursor < 0)
            {
                cursor = 0;
            }
            if (cursor >= game.stories.Count() - 1)
            {
                cursor = game.stories.Count() - 1;
            }
            levelCards.SetCursor(cursor);
            // Decreases every frame; input is read again once it is at or below zero.
            currentInputDelay -= elapsed;

            float cameraSpeed = 0.02f;
            game.camera.Yaw(elapsed * cameraSpeed);

            game.camera.Update(gameTime);
            // Reassigned after camera.Update so the center stays levelSelectCenter whatever Update
            // changed.
            game.camera.Center = levelSelectCenter;
            taxi.movement.mode = Movement.modes.paused;
            // Pinned every frame 40 units along -X from the dust pile, which Initialize placed at
            // (0, 0, -50).
            taxi.movement.position = dp.position + new Vector3(-40,0,0);
        }
    }
}
