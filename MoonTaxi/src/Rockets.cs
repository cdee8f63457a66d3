/*
 * Renders rocket exhaust as one particle effect drawn three times, once per fixed offset placed
 * relative to the movement transform. The constructor builds the ParticleManager from fixed
 * settings plus a maximum from the "rockets" config group. LoadContent stores the ContentManager
 * and loads the "fire" texture, and Reset repeats setup, load and pacing in that order. Each
 * Update adds one timed particle after every 20 ms, then tops the particle count up to dustInPile
 * until AddParticle refuses, and recomputes distanceFromCamera. SetDust and AddDust cap dustInPile
 * at one below MaxParticles.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Moon_Taxi.Particles;


namespace Moon_Taxi
{
    public class Rockets : Renderable
    {
        MoonTaxi game;

        public SceneManager sceneManager;

        ContentManager content;
        public Movement movement;
        ParticleManager particles;

        public Quaternion orientation = Quaternion.Identity;
        public Vector3 position = Vector3.Zero;

        float size = 1.0f;

        /// <summary>
        /// Three local exhaust points, all at z 3.7: two at x ±0.8, y 1.3 and one centred higher at
        /// y 2.8.
        /// </summary>
        List<Vector3> offsets;


        /// <summary>
        /// Seconds since the last timed particle; Update resets it to zero after each add.
        /// </summary>
        float lastAdded;

        /// <summary>
        /// Particle count Update fills toward each frame; Count returns it as-is.
        /// </summary>
        int dustInPile = 10;
        float radius = 1;
        System.Random random = new Random();

        public Rockets(MoonTaxi game)
        {
            this.game = game;
            // sceneManager has to be set before InitializeParticles, which passes it to the
            // ParticleManager constructor.
            sceneManager = game.sceneManager;

            InitializeParticles();
            movement = new Movement();

            this.offsets = new List<Vector3>();
            this.offsets.Add(new Vector3(-.8f, 1.3f, 3.7f));
            this.offsets.Add(new Vector3(0, 2.8f, 3.7f));
            this.offsets.Add(new Vector3(.8f, 1.3f, 3.7f));

        }

        void InitializeParticles()
        {
            particles = new ParticleManager(sceneManager, "ParticleEffectNoFadeOut");
            // This maximum also bounds dustInPile, which SetDust and AddDust clamp to one less
            // than it.
            particles.settings.MaxParticles = game.config.SettingGroups["rockets"].Settings["max"].GetValueAsInt();
            particles.settings.Gravity = new Vector3(0, 0, 0);
            particles.settings.Duration = TimeSpan.FromSeconds(10);
            particles.settings.DurationRandomness = 1;
            particles.settings.MinStartSize = .010f;
            particles.settings.MaxStartSize = .010f;
            particles.settings.MinEndSize = 6;
            particles.settings.MaxEndSize = .010f;
            particles.settings.MaxHorizontalVelocity = 0;
            particles.settings.MinHorizontalVelocity = 0;
            particles.settings.MaxVerticalVelocity = 0;
            particles.settings.MinVerticalVelocity = 0;
            particles.settings.MinRotateSpeed = -20.0f;
            particles.settings.MaxRotateSpeed = 20.0f;
            // AdjustParticleEffects turns this into Pacing as Duration divided by the target: 10
            // seconds over 10 particles gives one second, replacing the 0.1 set below.
            particles.settings.TargetParticles = 10;
            particles.settings.Pacing = TimeSpan.FromSeconds(.1f);
            particles.settings.SourceBlend = Blend.SourceAlpha;
            particles.settings.DestinationBlend = Blend.One;

        }

        Vector3 RandomPointOnCircle()
        {
            radius = .2f;
            return new Vector3(random.Next((int)Math.Floor(radius)) - radius / 2, random.Next((int)Math.Floor(radius)) - radius / 2, random.Next((int)Math.Floor(radius)) - radius / 2);
        }

        public void SetDust(int quantity)
        {
            this.dustInPile = quantity;
            // Example: with MaxParticles 100, SetDust(150) stores 99.
            if (this.dustInPile >= this.particles.settings.MaxParticles)
            {
                this.dustInPile = this.particles.settings.MaxParticles - 1;
            }
        }

        public void AddDust(int quantity)
        {
            this.dustInPile += quantity;
            if (this.dustInPile >= this.particles.settings.MaxParticles)
            {
                this.dustInPile = this.particles.settings.MaxParticles - 1;
            }
        }

        public int Count()
        {
            return this.dustInPile;
        }


        void AdjustParticleEffects()
        {
            if (this.particles.settings.TargetParticles != 0)
            {
                // The guard avoids dividing by zero; with a zero target, Pacing keeps its previous
                // value.
                this.particles.settings.Pacing = TimeSpan.FromSeconds(this.particles.settings.Duration.TotalSeconds / this.particles.settings.TargetParticles);
            }
            // Reloading applies the changed settings to the effect.
            this.particles.LoadParticleEffect();
        }



        public Matrix Transform
        {
            // XNA multiplies row vectors, so the left matrix acts first: scale, then orientation,
            // then movement rotations about X, Y and Z, then the move to position.
            get { return Matrix.CreateScale(size) * Matrix.CreateFromQuaternion(orientation) * Matrix.CreateRotationX(movement.rotation.X) * Matrix.CreateRotationY(movement.rotation.Y) * Matrix.CreateRotationZ(movement.rotation.Z) * Matrix.CreateTranslation(position); }

        }

        public Matrix GetTransform(Vector3 offset)
        {
            // The offset is applied before the rotations, so each exhaust point turns with the
            // movement rotation. It translates by movement.position, and uses neither position nor
            // orientation as Transform does.
            return Matrix.CreateTranslation(offset) * Matrix.CreateRotationX(movement.rotation.X) * Matrix.CreateRotationY(movement.rotation.Y) * Matrix.CreateRotationZ(movement.rotation.Z) * Matrix.CreateTranslation(movement.position);
        }

        /// <summary>
        /// Reset rebuilds the settings from config and reloads through LoadContent with the stored
        /// ContentManager, so LoadContent must have run first.
        /// </summary>
        public void Reset()
        {
            this.InitializeParticles();
            // Uses the ContentManager stored by the first LoadContent, so Reset cannot come before
            // it.
            this.LoadContent(this.content);
            this.AdjustParticleEffects();
        }

        public void LoadContent(ContentManager content)
        {
            this.content = content;
            this.particles.settings.TextureName = "fire";
            particles.LoadContent(content);
        }

        public override void Update(GameTime gameTime)
        {
            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;



            this.lastAdded += timeDelta;
            // With a 0.02 s threshold at 60 frames per second, about 0.0167 s each, the total
            // passes 0.02 on the second frame, so one particle is added every other frame.
            if (lastAdded > .020)
            {
                this.particles.AddParticle(Vector3.Zero, Vector3.Zero);
                lastAdded = 0;
            }
            // The loop stops once the count reaches dustInPile or when AddParticle returns false,
            // so a full buffer ends it.
            while (particles.ParticleCount < this.dustInPile)
            {

                if (!this.particles.AddParticle(new Vector3(0, 0, 0), Vector3.Zero))
                {
                    break;
                }
            }

            // Distance is measured from the camera eye to movement.position, not to position or
            // the offsets.
            distanceFromCamera = (game.camera.Eye - this.movement.position).Length();

            particles.Update(gameTime);

        }

        public override void Draw3D(GraphicsDeviceManager graphics, GameTime gameTime)
        {
            foreach (Vector3 offset in this.offsets)
            {
                // The offset transform is folded into the view matrix, so the particles, all
                // emitted at the origin, appear at each exhaust point in turn.
                this.particles.SetCamera(GetTransform(offset) * game.camera.View, game.camera.Projection);
                this.particles.Draw(gameTime);
            }
        }

    }
}
