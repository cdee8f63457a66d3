/*
 * Owns the pool of Asteroid objects along with their shared model, random generator and the
 * camera-centred box they live in. Initialize builds every asteroid up front, and RegisterChildren
 * then names each one "Asteroid i" in game.vis, so Initialize must run first. Update recentres the
 * box and ramps up how many asteroids are activated over rampUpTime seconds. Each newly activated
 * asteroid is placed on the leading plane. FullAsteroidSpread skips the ramp and scatters all
 * asteroids with a fixed seed, and CollisionWithBox tests a box against the active ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;


namespace Moon_Taxi
{
    public class Asteroids : Renderable
    {
        public MoonTaxi game;
        public SceneManager sceneManager;

        public List<Asteroid> asteroidList;
        private int asteroidCount;      //These belong to the rampup time variables.
        private int maxAsteroidCount;   //These belong to the rampup time variables.
        private int activatedCount;
        /// <summary>
        /// Seconds subtracted from elapsedTime before the ramp is computed; raising it delays when
        /// asteroids appear.
        /// </summary>
        public float suspendAsteroidsTime = 0;
        private float elapsedTime;

        public Model model;
        public BoxCollider.CollisionBox validSpaceBox;
        Vector3 validSpaceBoxSize;

        private int astroidLimit;
        public int AsteroidLimit
        {
            get
            {
                return astroidLimit;
            }
            set
            {
                astroidLimit = value;
            }
        }

        public int maxRotSpeed = 10;
        public int inFrontOfTaxi = 4000;
        public int aboveTaxi = 500;
        public int besideTaxi = 650;
        public float rampUpTime = 60;

        private int maxSize = 20;

        public Random random = new Random();

        public Asteroids(MoonTaxi game)
        {
            this.game = game;


            // AsteroidLimit starts at the configured count, which is also how many asteroids
            // Initialize creates. Indices up to AsteroidLimit - 1 are read from asteroidList, so
            // the limit must not exceed that count.
            maxAsteroidCount = game.config.SettingGroups["asteroids"].Settings["count"].GetValueAsInt();
            AsteroidLimit = maxAsteroidCount;
            validSpaceBoxSize = new Vector3(
                game.config.SettingGroups["asteroids"].Settings["boxX"].GetValueAsFloat(),
                game.config.SettingGroups["asteroids"].Settings["boxY"].GetValueAsFloat(),
                game.config.SettingGroups["asteroids"].Settings["boxZ"].GetValueAsFloat()
            );
        }

        public void UpdateValidSpaceBox()
        {
            // Example: with boxZ 8000, Z spans eye - 4000 to eye + 4000.
            Vector3 max = new Vector3(game.camera.Eye.X + validSpaceBoxSize.X / 2, game.camera.Eye.Y + validSpaceBoxSize.Y / 2, game.camera.Eye.Z + validSpaceBoxSize.Z / 2);
            Vector3 min = new Vector3(game.camera.Eye.X - validSpaceBoxSize.X / 2, game.camera.Eye.Y - validSpaceBoxSize.Y / 2, game.camera.Eye.Z - validSpaceBoxSize.Z / 2);
            validSpaceBox = new BoxCollider.CollisionBox(min, max);
        }

        /// <summary>
        /// Draws nothing itself; each registered Asteroid draws its own mesh.
        /// </summary>
        public override void Draw3D(GraphicsDeviceManager graphics, GameTime gameTime)
        { 
        }

        public void Initialize()
        {
            asteroidList = new List<Asteroid>();
            elapsedTime = 0f;
            activatedCount = 0;

            UpdateValidSpaceBox();
            for (int i = 0; i < maxAsteroidCount; i++)
            {
                // Random.Next(1, maxSize) gives sizes 1 to 19; a size of 0 would draw nothing yet
                // still collide.
                Asteroid asteroid = new Asteroid(game, this, random.Next(1, maxSize));
                asteroidList.Add(asteroid);
            }
            // With elapsedTime at 0 the ramp count is 0, so no asteroid is activated yet.
            UpdateAsteroidCount();
        }

        public override void Update(GameTime gameTime)
        {
            // While the game is paused, elapsedTime, the box and the ramp all stay frozen.
            if (!game.paused)
            {
                float t = (float)gameTime.ElapsedGameTime.TotalSeconds;
                elapsedTime += t;

                UpdateValidSpaceBox();
                UpdateAsteroidCount();
            }
        }

        private void UpdateAsteroidCount()
        {
            if (activatedCount == AsteroidLimit)
            {
                return;
            }
            // Example: AsteroidLimit 50, rampUpTime 60 and 12 seconds past suspendAsteroidsTime
            // give 0.2, so 10 asteroids. Ceiling activates the first one as soon as any time has
            // passed, and a negative ramp activates none.
            float rampUp = (elapsedTime - suspendAsteroidsTime) / rampUpTime;
            asteroidCount = (int)Math.Ceiling(AsteroidLimit * rampUp);
            if (asteroidCount > AsteroidLimit)
            {
                asteroidCount = AsteroidLimit;
            }

            if (asteroidCount > activatedCount)
            {
                // Only the newly allowed indices are placed and activated, so asteroids that are
                // already active keep their positions.
                for (int i = activatedCount; i < asteroidCount; i++)
                {
                    asteroidList[i].PlaceOnLeadingPlane();
                    game.vis.activate("Asteroid " + i.ToString());
                    activatedCount++;
                }
            }
        }

        public void LoadContent(ContentManager content)
        {
            // This must load before any asteroid draws, since every Asteroid draws this shared
            // model.
            model = content.Load<Model>("asteroid high");
        }

        public void FullAsteroidSpread()
        {
            // Setting both counts to the limit makes UpdateAsteroidCount return at once, so the
            // ramp stops.
            asteroidCount = AsteroidLimit;
            activatedCount = AsteroidLimit;
            for (int i = 0; i < asteroidCount; i++)
            {
                game.vis.activate("Asteroid " + i.ToString());
            }
            Randomize(2);
        }

        public void Randomize(int seed)
        {
            // A seeded generator makes this spread, and later respawns, repeat from one call to
            // the next.
            random = new Random(seed);
            elapsedTime = 0f;
            UpdateValidSpaceBox();
            foreach (Asteroid asteroid in asteroidList)
            {
                asteroid.Randomize();
            }
        }

        public override void RegisterChildren()
        {
            for (int i = 0; i < asteroidList.Count<Asteroid>(); i++)
            {
                game.vis.register("Asteroid " + i.ToString(), asteroidList[i]);
            }
        }

        public override void ActivateChildren()
        {
           for (int i = 0; i < asteroidCount; i++)
           { 
           }
        }

        public override void DectivateChildren()
        {
            for (int i = 0; i < asteroidList.Count<Asteroid>(); i++)
            {
                game.vis.deactivate("Asteroid " + i.ToString());
            }
            // Resetting the count lets later updates activate asteroids again, up to what the
            // current elapsedTime allows.
            activatedCount = 0;
        }

        public Asteroid CollisionWithBox(BoxCollider.CollisionBox box)
        {
            // Returns the first activated asteroid in list order whose box overlaps, or null when
            // none does.
            foreach (Asteroid asteroid in asteroidList)
            {
                if (asteroid.isActivated && asteroid.collisionBox.BoxIntersect(box))
                {
                    return asteroid;
                }
            }
            return null;
        }
    }
}
