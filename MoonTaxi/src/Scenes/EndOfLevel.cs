/*
 * Runs the end-of-level scene: it stores the session's words and dust, moves leftover moon dust
 * into the dust pile while a scroller replays the story's words, and leaves for level select on
 * SELECT or QUIT. Initialize activates only this scene's renderables, fixes the camera on the
 * pile, commits unsaved words, saves outside trial mode, queues the words and blacks out the
 * curtain. Update runs two state machines. The base state's STARTING branch fades the curtain in
 * and may start the menu music. endState RUNNING moves one mote per 0.05 s, and ENDING flies the
 * camera along curves for zoom_out_duration before switching scenes. Draw2D shows the header and
 * mote count, faded by textFader while ending.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;


namespace Moon_Taxi.Scenes
{
    class EndOfLevel : SceneBase
    {

        /// <summary>
        /// Length in seconds of the exit camera curve, scroller fade and text fade, and how long
        /// Update waits in ENDING before it switches scenes.
        /// </summary>
        float zoom_out_duration = 1.5f;

        enum EndStates
        {
            STARTING, RUNNING, ENDING
        }
        EndStates endState;

        float dustTransferTimer;
        /// <summary>
        /// With 0.05 s between transfers and at most one per frame, about 20 motes move per second.
        /// </summary>
        float dustTransferRate = 0.05f;

        Fader textFader = new Fader();

        public EndOfLevel(MoonTaxi game, GraphicsDeviceManager graphics)
        {
            this.game = game;
            this.graphics = graphics;
        }

        public override void LoadContent(ContentManager Content)
        {

        }

        public override void UnloadContent()
        {

        }

        public override void Initialize()
        {
            MoonDust moonDust = (MoonDust)(game.vis.all_renderables["dust"]);
            Taxi taxi = (Taxi)(game.vis.all_renderables["taxi"]);
            DustPile pile = (DustPile)(game.vis.all_renderables["dustPile"]);
            WordScroller scroller = (WordScroller)(game.vis.all_renderables["scroller"]);

            SkySphere sky = (SkySphere)(game.vis.all_renderables["sky"]);

            Curtain curtain = (Curtain)(game.vis.all_renderables["curtain"]);
            // Everything is switched off first, so only the renderables activated below are on in
            // this scene.
            game.vis.deactivate_all();
            game.vis.activate("taxi");
            game.vis.activate("rockets");
            game.vis.activate("stars");
            game.vis.activate("dust");

            game.vis.activate("dustPile");
            
            game.vis.activate("sky");
            game.vis.activate("scroller");
            game.vis.activate("curtain");

            game.camera.currentMode = Camera.modes.stationary;
            taxi.movement.mode = Movement.modes.physics;
            sky.SetMoonPercent(0);

            // The camera looks at the pile from an eye point read from the "end of level" config
            // group.
            game.camera.Center = pile.position;
            game.camera.currentMode = Camera.modes.stationary;
            game.camera.Eye = new Vector3(game.config.SettingGroups["end of level"].Settings["eyeX"].GetValueAsFloat(), game.config.SettingGroups["end of level"].Settings["eyeY"].GetValueAsFloat(), game.config.SettingGroups["end of level"].Settings["eyeZ"].GetValueAsFloat());
            
            this.endingTimer = 0;
            this.dustTransferTimer = 0;
            this.endState = EndStates.RUNNING;
            this.sceneTime = 0;

            // Words are copied into playerData and the list is cleared afterwards, so a later
            // Initialize does not add them again.
            foreach (WordManager.wordDescription word in game.stories.wordsCollectedButNotSaved)
            {
                game.playerData.AddCollectedWord(word);
            }
            game.stories.wordsCollectedButNotSaved.Clear();

            // The stored dust is the motes still in MoonDust plus those already in the pile, so
            // the save comes before the transfer animation only moves motes between the two.
            game.playerData.SetDust(moonDust.Count() + pile.Count());
            // In trial mode nothing is written, though playerData in memory still holds the new
            // words and dust.
            if (!Guide.IsTrialMode)
            {
                game.playerData.Save();
            }

            //0: Scroller
            scroller.Initialize();
            scroller.Size = 60;
            scroller.LeftMostPercent = 70;
            scroller.FadeInPoint = 80;
            scroller.FadeOutPoint = 20;
            scroller.Rate = 4;
            scroller.Loop = false;
            // Words are fetched by the current story's id, and the scroller plays them once
            // because Loop is false.
            List<WordManager.wordDescription> justCollected = game.stories.getWordsForStory(game.stories.getCurrentStory().id);
            foreach (WordManager.wordDescription word in justCollected)
            {
                scroller.QueueWord(word);
            }

            // Starting fully black lets the STARTING branch in Update fade the scene in with the
            // configured duration.
            curtain.SetBlack();
        }

        public override void Update(GameTime gameTime)
        {
            Taxi taxi = (Taxi)(game.vis.all_renderables["taxi"]);
            MoonDust moonDust = (MoonDust)(game.vis.all_renderables["dust"]);
            DustPile pile = (DustPile)(game.vis.all_renderables["dustPile"]);
            WordScroller scroller = (WordScroller)(game.vis.all_renderables["scroller"]);

            switch (state)
            {
                case states.STARTING:
                    Curtain curtain = (Curtain)(game.vis.all_renderables["curtain"]);
                    curtain.FadeFromBlack(this.game.config.SettingGroups["end of level"].Settings["fadeIn"].GetValueAsFloat(), gameTime);
                    this.state = states.RUNNING;
                    // Music starts only when the player is stopped, so a song already playing
                    // carries on.
                    if (MediaPlayer.State == MediaState.Stopped)
                    {
                        MediaPlayer.Play(this.game.menuSong);
                        MediaPlayer.Volume = 0.8f;
                    }
                    break;
            }

            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            this.sceneTime += timeDelta;

            // SELECT and QUIT both start the same exit, and the endState check ignores repeat
            // presses while ending.
            foreach (Input.InputEvent ev in this.game.sceneManager.input.inputEvents)
            {

                switch (ev.type)
                {
                    case Input.actions.SELECT:
                    case Input.actions.QUIT:
                        if (this.endState != EndStates.ENDING)
                        {
                            this.endState = EndStates.ENDING;
                            scroller.StartFadeOut(zoom_out_duration, gameTime);
                            textFader.StartFadeOut(zoom_out_duration, gameTime);
                            this.game.camera.currentMode = Camera.modes.curves;
                            this.game.camera.ResetCurves();
                            // Both curves start at time 0 from the pile and the current eye, and
                            // reach the level-select center and eye from config at
                            // zoom_out_duration, so the camera move ends with the fades.
                            this.game.camera.curveCenter.AddPoint(pile.position, 0);
                            this.game.camera.curveEye.AddPoint(this.game.camera.Eye, 0);
                            Vector3 eye = new Vector3(this.game.config.SettingGroups["level select"].Settings["eyeX"].GetValueAsFloat(), this.game.config.SettingGroups["level select"].Settings["eyeY"].GetValueAsFloat(), this.game.config.SettingGroups["level select"].Settings["eyeZ"].GetValueAsFloat());
                            Vector3 center = new Vector3(this.game.config.SettingGroups["level select"].Settings["centerX"].GetValueAsFloat(), this.game.config.SettingGroups["level select"].Settings["centerY"].GetValueAsFloat(), this.game.config.SettingGroups["level select"].Settings["centerZ"].GetValueAsFloat());
                            this.game.camera.curveEye.AddPoint(eye, zoom_out_duration);
                            this.game.camera.curveCenter.AddPoint(center, zoom_out_duration);
                        }
                        break;
                }
            }
            switch (this.endState)
            {
                case EndStates.RUNNING:
                    dustTransferTimer += timeDelta;
                    // Each time the timer expires and MoonDust still holds motes, one mote leaves
                    // MoonDust and joins the pile, and the timer restarts.
                    if (dustTransferTimer >= dustTransferRate && moonDust.Count() > 0)
                    {
                        moonDust.RemoveDust(1);
                        pile.AddDust(1);
                        dustTransferTimer = 0;
                    }



                    break;
                case EndStates.ENDING:

                    // Only ENDING advances endingTimer, which is reset to zero in Initialize.
                    this.endingTimer += timeDelta;

                    break;
            }
            // Every frame the taxi is paused and placed 40 units along negative X from the pile,
            // and the dust source is set to taxi.position and blown toward the pile.
            taxi.movement.mode = Movement.modes.paused;
            taxi.movement.position = pile.position + new Vector3(-40, 0, 0);
            moonDust.movement.position = taxi.position;
            moonDust.blowToward(pile.position);

            {
                float theta = 0.02f;
                // The camera yaws by 0.02 per second of play in every state, and camera.Update
                // also advances the exit curves.
                this.game.camera.Yaw(timeDelta * theta);
                this.game.camera.Update(gameTime);
                // Once ENDING has lasted zoom_out_duration, the scene switches to level select,
                // and motes still in MoonDust are added to the pile in one step.
                if (this.endingTimer >= zoom_out_duration)
                {
                    this.game.sceneManager.lastScene = SceneManager.sceneTypes.END_OF_LEVEL;

                    this.game.sceneManager.Switch(SceneManager.sceneTypes.LEVEL_SELECT, SceneManager.sceneTypes.END_OF_LEVEL);

                    pile.AddDust(moonDust.Count());
                    moonDust.RemoveAllDust();
                }
            }
        }

        public override void Draw2D(SpriteBatch spriteBatch, GameTime gameTime)
        {

            DustPile pile = (DustPile)(game.vis.all_renderables["dustPile"]);

            // SaveState lets this scene's 2D drawing restore the device state the 3D pass relies
            // on.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            game.gui.SetSpriteBatch(spriteBatch);

            string line1 = "Passenger Delivered!";
            string line2 = "" + pile.Count() + " dust motes";

            // In RUNNING the text is fully opaque, and in ENDING it follows textFader, which
            // Update starts on exit.
            if (endState == EndStates.RUNNING)
            {
                game.gui.text(line1, new Vector2(30, 10), 100, new Color(255, 255, 255, 255));
                game.gui.text(line2, new Vector2(42, 80), 60, new Color(255, 255, 255, 255));
            }
            else if (endState == EndStates.ENDING)
            {
                game.gui.text(line1, new Vector2(30, 10), 100, new Color(255, 255, 255, textFader.Evaluate(gameTime)));
                game.gui.text(line2, new Vector2(42, 80), 60, new Color(255, 255, 255, textFader.Evaluate(gameTime)));
            }

            spriteBatch.End();
        }

    }
}
