/*
 * Plays the opening title sequence. Initialize activates the scene's visual elements, resets the
 * taxi and adds timed camera and taxi curve points spanning 120 seconds of scene time. LoadContent
 * clears the word keywords and queues six camera-relative words. Update advances sceneTime, fades
 * the curtain in on the first frame, opens the main menu on select or quit, turns on rockets after
 * 30 seconds and switches scenes at 103 seconds. Draw2D overlays three captions whose alpha comes
 * from TimedColorFade objects evaluated at the same sceneTime.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Moon_Taxi.Scenes
{
    class Title : SceneBase
    {
        public enum shots
        {
            PRE_FIRST,
            FIRST,
            PRE_SECOND,
            SECOND,
            PRE_THIRD,
            THIRD,
            PRE_FOURTH,
            FOURTH
        }

        TimedColorFade textFade1;
        TimedColorFade textFade2;
        TimedColorFade textFade3;

        Vector3 position = new Vector3(0, 0, 10);
        /// <summary>
        /// Fixed seed passed to asteroids.Randomize in Update's STARTING branch.
        /// </summary>
        int asteroidSeed = 37;

        public shots currentShot = shots.FIRST;

        public Title(MoonTaxi game, GraphicsDeviceManager graphics)
        {
            this.game = game;
            this.graphics = graphics;
        }

        public override void LoadContent(ContentManager Content)
        {
            // The words come in pairs that share a time (13.3, 63 and 73), so two lines appear
            // together, the second 7 or 11 units below the first, all 600 units in front of the
            // camera.
            game.words.keywords.Clear();
            WordManager.wordDescription wd = new WordManager.wordDescription();

            wd.letters = "Moon";
            wd.position = new Vector3(0, 0, -600);
            wd.positionIsRelativeToCamera = true;
            wd.time = 13.3f;
            wd.id = 1;
            game.words.wordDescriptions.Add(wd);
            wd = new WordManager.wordDescription();


            wd.letters = "Taxi";
            wd.position = new Vector3(0, -7, -600);
            wd.positionIsRelativeToCamera = true;
            wd.time = 13.3f;
            wd.id = 2;
            game.words.wordDescriptions.Add(wd);
            wd = new WordManager.wordDescription();


            wd.letters = "Game";
            wd.position = new Vector3(0, 0, -600);
            wd.positionIsRelativeToCamera = true;
            wd.time = 63;
            wd.id = 3;
            game.words.wordDescriptions.Add(wd);
            wd = new WordManager.wordDescription();


            wd.letters = "Nora Castell";
            wd.position = new Vector3(0, -11, -600);
            wd.positionIsRelativeToCamera = true;
            wd.time = 63;
            wd.id = 4;
            game.words.wordDescriptions.Add(wd);
            wd = new WordManager.wordDescription();


            wd.letters = "Music";
            wd.position = new Vector3(0, 0, -600);
            wd.positionIsRelativeToCamera = true;
            wd.time = 73;
            wd.id = 5;
            game.words.wordDescriptions.Add(wd);
            wd = new WordManager.wordDescription();


            wd.letters = "Ivo Brandmeer";
            wd.position = new Vector3(0, -11, -600);
            wd.positionIsRelativeToCamera = true;
            wd.time = 73;
            wd.id = 6;
            game.words.wordDescriptions.Add(wd);

        }

        public override void UnloadContent()
        {

        }

        public override void Initialize()
        {
            // Everything is switched off first, so only the six elements listed below render
            // during the title.
            game.vis.deactivate_all();
            game.vis.activate("taxi");
            game.vis.activate("stars");
            game.vis.activate("asteroids");
            game.vis.activate("sky");
            game.vis.activate("words");
            game.vis.activate("curtain");

            game.words.Reset();

            Taxi taxi = (Taxi)game.vis.all_renderables["taxi"];
            taxi.Reset();
            taxi.position = new Vector3(0, 0, 100);

            Asteroids asteroids = (Asteroids)game.vis.all_renderables["asteroids"];


            foreach (SignedInGamer g in Gamer.SignedInGamers)
            {
                g.Presence.PresenceMode = GamerPresenceMode.AtMenu;
            }
            textFade1 = new TimedColorFade(28, 5, 13, 2);
            textFade2 = new TimedColorFade(36, 5, 5, 2);
            textFade3 = new TimedColorFade(48, 5, 120, 5);

            game.camera.currentMode = Camera.modes.curves;
            taxi.movement.mode = Movement.modes.scripted;
            // Timing keys, in seconds: the camera starts at eye z=10 looking at the origin. By 22
            // it is 20 units in front of z=-2000, where the taxi waits until 30. Both then travel
            // to z=-6000 by 53, the camera pulls back to 30 units by 57, and both reach z=-12000
            // at 120. Points are added to each curve in ascending time.
            Vector3 taxiPosition = new Vector3(0, 0, -6000);
            float moonTime = 53;
            float redPlanetCenter = 2000.0f;
            float moonCenter = 22.0f;
            float logoVisibleTime = 30;

            game.camera.ResetCurves();
            game.camera.curveCenter.AddPoint(new Vector3(0, 0, 0), 0);
            game.camera.curveEye.AddPoint(new Vector3(0, 0, 10), 0);

            taxi.movement.curvePosition.Reset();
            taxi.movement.time = 0;
            taxi.movement.curvePosition.AddPoint(new Vector3(0, 0, -redPlanetCenter), 0);
            taxi.movement.curvePosition.AddPoint(new Vector3(0, 0, -redPlanetCenter), logoVisibleTime);
            taxi.movement.curvePosition.AddPoint(taxiPosition, moonTime);

            game.camera.curveCenter.AddPoint(new Vector3(0, 0, -redPlanetCenter), moonCenter);
            game.camera.curveEye.AddPoint(new Vector3(0, 0, -redPlanetCenter + 20), moonCenter);
            game.camera.curveCenter.AddPoint(new Vector3(0, 0, -redPlanetCenter - 3), logoVisibleTime);
            game.camera.curveEye.AddPoint(new Vector3(-25, 10, -redPlanetCenter + 3), logoVisibleTime);
            game.camera.curveCenter.AddPoint(new Vector3(0, 0, taxiPosition.Z), moonTime);
            game.camera.curveEye.AddPoint(new Vector3(0, 20, taxiPosition.Z + 10), moonTime);
            taxi.movement.curvePosition.AddPoint(new Vector3(0, 0, -12000), 120);

            game.camera.curveCenter.AddPoint(new Vector3(0, 6, taxiPosition.Z), moonTime + 4);
            game.camera.curveEye.AddPoint(new Vector3(0, 6, taxiPosition.Z + 30), moonTime + 4);
            game.camera.curveCenter.AddPoint(new Vector3(0, 6, -12000), 120);
            game.camera.curveEye.AddPoint(new Vector3(0, 6, -12000 + 20), 120);



            game.words.Initialize();




            sceneTime = 0;
            currentShot = shots.FIRST;
            // The asteroid limit is read from the "title" config group before FullAsteroidSpread
            // runs.
            asteroids.AsteroidLimit = game.config.SettingGroups["title"].Settings["asteroidCount"].GetValueAsInt();
            asteroids.FullAsteroidSpread();

            Curtain curtain = (Curtain)game.vis.all_renderables["curtain"];
            // Starting from black lets Update's first frame fade in with FadeFromBlack.
            curtain.SetBlack();


        }

        public override void Update(GameTime gameTime)
        {

            Asteroids asteroids = (Asteroids)game.vis.all_renderables["asteroids"];
            Stars stars = (Stars)game.vis.all_renderables["stars"];

            game.camera.Update(gameTime);

            // Runs only on the first Update. It randomizes the stars, seeds the asteroids, starts
            // the curtain fade over the configured fadeIn seconds, then sets RUNNING and unlocks
            // the player's input.
            if (state == states.STARTING)
            {
                stars.Randomize();
                asteroids.Randomize(asteroidSeed);


                Curtain curtain = (Curtain)game.vis.all_renderables["curtain"];
                curtain.FadeFromBlack(game.config.SettingGroups["title"].Settings["fadeIn"].GetValueAsFloat(), gameTime);

                state = states.RUNNING;
                game.sceneManager.input.lockedPlayer = false;
            }

            // Accumulating elapsed seconds keeps every scripted time in this scene, such as 30 and
            // 103, in seconds of real play.
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            sceneTime += dt;


            if (!game.sceneManager.input.IsLocked)
            {
                // Select or quit opens the main menu only when the scene manager is not fading,
                // and break stops reading further events that frame. A TEST event returns from
                // Update at once, skipping the rockets and scene-switch checks for that frame.
                foreach (Input.InputEvent iv in game.sceneManager.input.inputEvents)
                {
                    if (iv.type == Input.actions.SELECT || iv.type == Input.actions.QUIT)
                    {
                        if (game.sceneManager.state != SceneManager.states.FADING)
                        {
                            game.vis.activate("menu");
                            
                            MainMenu mainMenu = (MainMenu)game.vis.all_renderables["menu"];
                            mainMenu.Initialize();
                            break;
                        }
                    }
                    if (iv.type == Input.actions.TEST)
                    {
                        return;
                    }
                }
            }






            // This condition stays true after 30 seconds, so activate("rockets") is called again
            // on every later frame.
            if (sceneTime > 30)
            {
                game.vis.activate("rockets");
            }

            //Transition to next part                    
            if (sceneTime >= 103 && game.sceneManager.input.IsLocked == false)
            {
                // The switch waits for input to be unlocked, so it happens on the first frame at
                // or after 103 seconds where the lock is off.
                game.sceneManager.SwitchToZalvetro();
            }

        }

        /// <summary>
        /// Linear interpolation by the fraction currentTime/totalTime. For example, a=0, b=10,
        /// totalTime=4, currentTime=1 gives 2.5. The fraction is not clamped, so a currentTime past
        /// totalTime extrapolates beyond b.
        /// </summary>
        public Vector3 lerp(Vector3 a, Vector3 b, float totalTime, float currentTime)
        {
            return a + ((b - a) * (currentTime / totalTime));
        }


        public override void Draw3D(GraphicsDeviceManager graphics, GameTime gameTime)
        {


        }

     


        public override void Draw2D(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // SaveState lets End restore the device state used by the 3D pass, and Immediate draws
            // each caption in call order.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);


            game.gui.SetSpriteBatch(spriteBatch);

            

            // Captions are hidden while a scene fade runs or input is locked. The alpha > 0 checks
            // skip drawing outside each fade's window.
            if (game.sceneManager.state != SceneManager.states.FADING)
            {
                float alpha;

                alpha = textFade1.Evaluate(this.sceneTime);
                if (alpha > 0 && game.sceneManager.input.IsLocked == false)
                {
                    game.gui.text("240,000 Miles", new Vector2(010, 8), 150, new Color(255, 255, 255, alpha));
                }

                alpha = textFade2.Evaluate(this.sceneTime);
                if (alpha > 0 && game.sceneManager.input.IsLocked == false)
                {
                    game.gui.text("A Million Reasons", new Vector2(035, 80), 150, new Color(255, 255, 255, alpha));
                }

                alpha = textFade3.Evaluate(this.sceneTime);
                if (alpha > 0 && game.sceneManager.input.IsLocked == false)
                {
                    game.gui.text("Press Start", new Vector2(033, 75), 150, new Color(255, 255, 255, alpha));
                }
            }


            spriteBatch.End();



        }
    }
}
