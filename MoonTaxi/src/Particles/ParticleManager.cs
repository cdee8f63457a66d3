using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Moon_Taxi.Particles
{
    /// <summary>
    /// The CPU side of a point-sprite particle system. Particles live in a ring buffer of
    /// Vertex, oldest first; each keeps its birth time, and the effect moves, sizes and fades
    /// it from that time on the GPU.
    /// </summary>
    public class ParticleManager
    {
        public ParticleSettings settings = new ParticleSettings();

        SceneManager sceneManager;
        string effectName;
        Effect effect;
        Texture2D texture;
        VertexDeclaration vertexDeclaration;

        Vertex[] particles;
        /// <summary>
        /// The oldest live particle, and the slot the next one goes into. Equal means empty.
        /// </summary>
        int firstActive;
        int firstFree;

        float currentTime;
        float lastAddTime = float.MinValue;
        Random random = new Random();

        public ParticleManager(SceneManager sceneManager, string effectName)
        {
            this.sceneManager = sceneManager;
            this.effectName = effectName;
        }

        public int ParticleCount
        {
            get
            {
                if (particles == null)
                {
                    return 0;
                }
                return (firstFree - firstActive + particles.Length) % particles.Length;
            }
        }

        /// <summary>
        /// Sizes the buffer from the settings, so MaxParticles must be set before this.
        /// </summary>
        public void LoadContent(ContentManager content)
        {
            particles = new Vertex[settings.MaxParticles];
            firstActive = 0;
            firstFree = 0;

            effect = content.Load<Effect>(effectName);
            texture = content.Load<Texture2D>(settings.TextureName);
            vertexDeclaration = new VertexDeclaration(sceneManager.game.GraphicsDevice, Vertex.VertexElements);

            LoadParticleEffect();
        }

        /// <summary>
        /// Passes the current settings to the effect.
        /// </summary>
        public void LoadParticleEffect()
        {
            effect.Parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            effect.Parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            effect.Parameters["Gravity"].SetValue(settings.Gravity);
            effect.Parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            effect.Parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            effect.Parameters["RotateSpeed"].SetValue(new Vector2(settings.MinRotateSpeed, settings.MaxRotateSpeed));
            effect.Parameters["StartSize"].SetValue(new Vector2(settings.MinStartSize, settings.MaxStartSize));
            effect.Parameters["EndSize"].SetValue(new Vector2(settings.MinEndSize, settings.MaxEndSize));
            effect.Parameters["Texture"].SetValue(texture);
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);
        }

        public void SetParameter(string name, Vector3 value)
        {
            effect.Parameters[name].SetValue(value);
        }

        /// <summary>
        /// Sets the count the system aims for and retires the oldest particles above it.
        /// </summary>
        public void SetTargetNumber(int target)
        {
            settings.TargetParticles = target;
            while (target >= 0 && ParticleCount > target)
            {
                firstActive = (firstActive + 1) % particles.Length;
            }
        }

        /// <summary>
        /// Adds one particle with a random spread on top of the given velocity. Refused when the
        /// buffer is full or the last particle came less than Pacing ago.
        /// </summary>
        public bool AddParticle(Vector3 position, Vector3 velocity)
        {
            if (currentTime - lastAddTime < settings.Pacing.TotalSeconds)
            {
                return false;
            }

            int nextFree = (firstFree + 1) % particles.Length;
            if (nextFree == firstActive)
            {
                return false;
            }

            float horizontal = MathHelper.Lerp(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity, (float)random.NextDouble());
            double angle = random.NextDouble() * MathHelper.TwoPi;
            velocity.X += horizontal * (float)Math.Cos(angle);
            velocity.Z += horizontal * (float)Math.Sin(angle);
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity, settings.MaxVerticalVelocity, (float)random.NextDouble());

            particles[firstFree].Position = position;
            particles[firstFree].Velocity = velocity;
            particles[firstFree].Random = new Color((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256));
            particles[firstFree].Time = currentTime;

            firstFree = nextFree;
            lastAddTime = currentTime;
            return true;
        }

        /// <summary>
        /// Ages the particles and retires, oldest first, those that have lived their Duration.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            while (firstActive != firstFree && currentTime - particles[firstActive].Time >= settings.Duration.TotalSeconds)
            {
                firstActive = (firstActive + 1) % particles.Length;
            }
        }

        public void Draw(GameTime gameTime)
        {
            if (ParticleCount == 0)
            {
                return;
            }

            GraphicsDevice device = sceneManager.game.GraphicsDevice;

            device.RenderState.PointSpriteEnable = true;
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.SourceBlend = settings.SourceBlend;
            device.RenderState.DestinationBlend = settings.DestinationBlend;
            device.RenderState.DepthBufferWriteEnable = false;

            effect.Parameters["CurrentTime"].SetValue(currentTime);
            effect.Parameters["ViewportHeight"].SetValue(device.Viewport.Height);
            device.VertexDeclaration = vertexDeclaration;

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // A ring that wraps past the end of the buffer is drawn in two runs.
                if (firstActive < firstFree)
                {
                    device.DrawUserPrimitives(PrimitiveType.PointList, particles, firstActive, firstFree - firstActive);
                }
                else
                {
                    device.DrawUserPrimitives(PrimitiveType.PointList, particles, firstActive, particles.Length - firstActive);
                    if (firstFree > 0)
                    {
                        device.DrawUserPrimitives(PrimitiveType.PointList, particles, 0, firstFree);
                    }
                }
                pass.End();
            }
            effect.End();

            device.RenderState.PointSpriteEnable = false;
            device.RenderState.DepthBufferWriteEnable = true;
        }
    }
}
