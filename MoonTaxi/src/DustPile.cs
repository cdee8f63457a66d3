/*
 * Shows a pile of dust as a cloud of particles around a point, with the particle count following a
 * dust quantity that callers set, add to or remove. The quantity is kept in dustInPile, capped one
 * below the configured particle maximum and floored at zero. Each Update tops the particle system
 * up to that many particles, at random offsets whose spread grows with the quantity. The offsets
 * are local, and the pile's position reaches the particles through the view matrix passed to
 * SetCamera. Reset rebuilds the settings and reloads them with the ContentManager stored by
 * LoadContent, so LoadContent has to run first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Moon_Taxi.Particles;
using BoxCollider;
using System;

namespace Moon_Taxi
{
    public class DustPile : Renderable
    {
        private MoonTaxi game;

        public SceneManager sceneManager;
        ContentManager content;

        int dustInPile = 0;

        ParticleManager particles;
        public Vector3 position = Vector3.Zero;
        float lastAdded;
        float size = 1;
        float radius = 10;
        Random random = new Random();

        public Quaternion orientation = Quaternion.Identity;
       
        public DustPile(MoonTaxi game)
        {
            this.game = game;

            sceneManager = game.sceneManager;

            InitializeParticles();
        }

        void InitializeParticles()
        {
            // Gravity is zero. The horizontal and vertical speed ranges are symmetric around zero
            // and are taken from the ship dust group rather than the dust pile group.
            particles = new ParticleManager(sceneManager, "ParticleEffectNoFadeOut");

            particles.settings.MaxParticles = game.config.SettingGroups["dust pile"].Settings["max"].GetValueAsInt();
            particles.settings.Gravity = new Vector3(0, 0, 0);

            particles.settings.Duration = TimeSpan.FromSeconds(10);
            particles.settings.DurationRandomness = 1;
            particles.settings.MinStartSize = 0.2f;
            particles.settings.MaxStartSize = 4;
            particles.settings.MaxEndSize = 100;

            particles.settings.MaxHorizontalVelocity = game.config.SettingGroups["ship dust"].Settings["maxOutwardVelocity"].GetValueAsFloat();
            particles.settings.MinHorizontalVelocity = -game.config.SettingGroups["ship dust"].Settings["maxOutwardVelocity"].GetValueAsFloat();

            particles.settings.MaxVerticalVelocity = game.config.SettingGroups["ship dust"].Settings["maxOutwardVelocity"].GetValueAsFloat();
            particles.settings.MinVerticalVelocity = -game.config.SettingGroups["ship dust"].Settings["maxOutwardVelocity"].GetValueAsFloat();

            particles.settings.MinRotateSpeed = -1;
            particles.settings.MaxRotateSpeed = 1;

            particles.settings.TargetParticles = -1;
            particles.settings.Pacing = TimeSpan.FromSeconds(.1f);

            particles.settings.SourceBlend = Blend.SourceAlpha;
            particles.settings.DestinationBlend = Blend.One;
        }

        public void UserInput(GameTime gameTime, Input input)
        {
        }

        Vector3 RandomPointOnCircle()
        {
            // This also overwrites the radius field. Each axis gets an integer from 0 to
            // floor(radius) - 1, shifted back by radius / 2. With 90 dust, radius is 3 and each
            // coordinate is -1.5, -0.5 or 0.5. Below 30 dust, floor(radius) is 0, Random.Next(0)
            // returns 0, and every point lands at -radius / 2 on all three axes.
            radius = dustInPile / 30f;


            return (new Vector3(random.Next((int)Math.Floor(radius)) - radius / 2,
                random.Next((int)Math.Floor(radius)) - radius / 2,
                random.Next((int)Math.Floor(radius)) - radius / 2));
        }

        public void SetDust(int quantity)
        {
            dustInPile = quantity;

            // Keeps the count one below MaxParticles. With a maximum of 500, setting 600 leaves
            // 499.
            if (dustInPile >= particles.settings.MaxParticles)
            {
                dustInPile = particles.settings.MaxParticles - 1;
            }
        }

        public void AddDust(int quantity)
        {
            dustInPile += quantity;

            // Same cap as SetDust, applied after adding. With a maximum of 500, 450 plus 100
            // leaves 499.
            if (dustInPile >= particles.settings.MaxParticles)
            {
                dustInPile = particles.settings.MaxParticles - 1;
            }
        }

        public void RemoveDust(int quantity)
        {
            // The count never goes below zero. For example, removing 10 from 4 leaves 0.
            dustInPile = Math.Max(0, dustInPile - quantity);
            particles.settings.TargetParticles -= quantity;

            if (particles.settings.TargetParticles < 0)
            {
                particles.settings.TargetParticles = 0;
                particles.settings.Pacing = TimeSpan.FromSeconds(0);
            }
            else {
                AdjustParticleEffects();
            }
        }

        public int Count()
        {
            return dustInPile;
        }

        void AdjustParticleEffects()
        {
        }

        public Matrix Transform
        {
            // Scale, then rotation, then translation to position, in XNA's row-vector order.
            get { return Matrix.CreateScale(size) * Matrix.CreateFromQuaternion(orientation) * Matrix.CreateTranslation(position); }
        }

        public void Reset()
        {
            InitializeParticles();

            particles.LoadContent(content);

            AdjustParticleEffects();
        }

        public void LoadContent(ContentManager content)
        {
            this.content = content;

            particles.LoadContent(content);
        }

        public override void Update(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            lastAdded += elapsedTime;

            if (lastAdded > 0.02)
            {
                lastAdded = 0;
            }

            // Adds particles until the system holds dustInPile of them or AddParticle returns
            // false, so a full system ends the loop. Lowering the dust count removes nothing here;
            // existing particles stay.
            while (particles.ParticleCount < dustInPile && particles.AddParticle(RandomPointOnCircle(), Vector3.Zero))
            { }

            // Putting the pile's translation in front of the camera view places the local offsets
            // from RandomPointOnCircle around position.
            particles.SetCamera(Matrix.CreateTranslation(position) * game.camera.View, game.camera.Projection);

            particles.Update(gameTime);
        }

        public override void Draw3D(GraphicsDeviceManager graphics, GameTime gameTime)
        {
            particles.Draw(gameTime);
        }
    }
}
