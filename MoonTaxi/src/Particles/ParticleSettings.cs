using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Moon_Taxi.Particles
{
    /// <summary>
    /// The settings of one particle system. The owner fills them in before LoadContent;
    /// LoadParticleEffect passes them on to the effect.
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName = "smoke";

        /// <summary>
        /// Size of the particle buffer. One slot always stays free, so at most MaxParticles - 1
        /// particles live at once.
        /// </summary>
        public int MaxParticles = 100;

        /// <summary>
        /// How long each particle lives; the effect stretches it by up to DurationRandomness.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        public float DurationRandomness = 0;

        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;
        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        public Vector3 Gravity = Vector3.Zero;

        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;

        public float MinStartSize = 1;
        public float MaxStartSize = 1;
        public float MinEndSize = 1;
        public float MaxEndSize = 1;

        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;

        /// <summary>
        /// The particle count the owner aims for; -1 while none is set.
        /// </summary>
        public int TargetParticles = -1;

        /// <summary>
        /// The shortest time between two added particles.
        /// </summary>
        public TimeSpan Pacing = TimeSpan.Zero;
    }
}
