/*
 * Keeps a count of dust in a pile and draws it as a particle cloud whose particle count follows
 * that count. Callers raise and lower the count through AddDust, RemoveDust and RemoveAllDust, or
 * with INCREMENT actions passed to UserInput. Each Update tops up particles at the object's local
 * origin and passes the count to the emitter as its target. Limits and outward speed come from the
 * "ship dust" config group, and LoadContent must run before Reset, which reuses the content
 * manager it stores.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Moon_Taxi.Particles;

namespace Moon_Taxi
{
    public class MoonDust: Renderable
    {
        private MoonTaxi game;
        public SceneManager sceneManager;
        public Movement movement;

        private ContentManager content;
        public Quaternion orientation = Quaternion.Identity;

        /// <summary>
        /// Held between 0 and MaxParticles - 1 by AddDust and RemoveDust.
        /// </summary>
        private int dustInPile;

        private float lastAdded = 0;
        private float size = 1;

        private ParticleManager particles;

        public MoonDust( MoonTaxi game )
        {
            this.game = game;
            movement = new Movement();
            movement.rotationScriptedRate = new Vector3( 0.2f, 0.2f, 0.2f );
            sceneManager = game.sceneManager;
            InitializeParticles();
        }

        private void InitializeParticles()
        {
            particles = new ParticleManager( sceneManager, "ParticleEffectNoFadeOut" );
            particles.settings.MaxParticles = game.config.SettingGroups["ship dust"].Settings["max"].GetValueAsInt();
            particles.settings.Gravity = new Vector3( 0, 0, 0 );
            particles.settings.Duration = System.TimeSpan.FromSeconds( 10 );
            particles.settings.DurationRandomness = 1.0f;

            particles.settings.MinStartSize = 0.2f;
            particles.settings.MaxStartSize = 4.0f;
            particles.settings.MaxEndSize = 100.0f;
            particles.settings.MaxHorizontalVelocity = game.config.SettingGroups["ship dust"].Settings["maxOutwardVelocity"].GetValueAsFloat();
            // Horizontal and vertical speeds both range from minus to plus maxOutwardVelocity, so
            // the spread is symmetric about the origin.
            particles.settings.MinHorizontalVelocity =-game.config.SettingGroups["ship dust"].Settings["maxOutwardVelocity"].GetValueAsFloat();

            particles.settings.MaxVerticalVelocity = game.config.SettingGroups["ship dust"].Settings["maxOutwardVelocity"].GetValueAsFloat();
            particles.settings.MinVerticalVelocity = -game.config.SettingGroups["ship dust"].Settings["maxOutwardVelocity"].GetValueAsFloat();
            
            particles.settings.MinRotateSpeed = -1f;
            particles.settings.MaxRotateSpeed = 1f;
            // -1 is left in place until SetTargetNumber changes it. If AdjustParticleEffects runs
            // first, it keeps this pacing, and the Color it builds clamps the intensity to 1.
            particles.settings.TargetParticles = -1;

            particles.settings.Pacing = System.TimeSpan.FromSeconds( 0.1 );

            particles.settings.SourceBlend = Blend.SourceAlpha;
            particles.settings.DestinationBlend = Blend.One;
            particles.settings.MinColor = new Microsoft.Xna.Framework.Graphics.Color( new Vector4( 0.1f, 0.1f, 0.1f, 0.3f ) );
            particles.settings.MaxColor = new Microsoft.Xna.Framework.Graphics.Color( new Vector4( 0.2f, 0.2f, 0.2f, 0.6f ) );
        }

        public void UserInput( GameTime gameTime, Input input )
        {
            foreach ( Input.InputEvent action in input.inputEvents )
            {
                switch ( action.type )
                {
                    case ( Input.actions.INCREMENT ):
                        {
                            AddDust( 1 );
                            break;
                        }
                }
            }
        }

        public void AddDust( int quantity )
        {
            dustInPile += quantity;
            // With max 200 and 195 in the pile, adding 10 gives 205, which is cut to 199.
            if ( dustInPile >= particles.settings.MaxParticles)
                dustInPile = particles.settings.MaxParticles-1;
        }

        public void blowToward( Vector3 target )
        {
            // The pull is a tenth of the offset on each axis: a target at (10, 0, 0) with the
            // position at the origin gives (1, 0, 0), so farther targets pull harder.
            particles.SetParameter( "Gravity", (target-movement.position)/10.0f );
        }

        public void RemoveAllDust()
        {
            dustInPile= 0;
        }

        public void RemoveDust( int quantity )
        {
            dustInPile -= quantity;
            if ( dustInPile < 0 )
                dustInPile = 0;
        }

        public int Count()
        {
            return dustInPile;
        }

        private void AdjustParticleEffects()
        {
            if ( particles.settings.TargetParticles > 0 )
            {
                // Spreads the target count over the lifetime: 10 s with 100 particles gives one
                // every 0.1 s. The check skips a zero target, which would divide by zero, and the
                // unset -1, which would make the pacing negative.
                particles.settings.Pacing = System.TimeSpan.FromSeconds( particles.settings.Duration.TotalSeconds / particles.settings.TargetParticles );
            }

            // Blue drops as the target nears the cap: 50 of 200 gives 0.75, making MaxColor (1, 1,
            // 0.75).
            float intensity = 1.0f - ( float ) particles.settings.TargetParticles / ( float ) particles.settings.MaxParticles;
            particles.settings.MaxColor = new Microsoft.Xna.Framework.Graphics.Color( new Vector3( 1.0f, 1.0f, intensity ) );

            particles.LoadParticleEffect();
        }

        public Matrix Transform
        {
            get
            {
                // XNA multiplies row vectors, so the leftmost factor applies first: rotation about
                // X, then Y, then Z, then the move to the position.
                return Matrix.CreateRotationX( movement.rotation.X ) * Matrix.CreateRotationY( movement.rotation.Y ) * Matrix.CreateRotationZ( movement.rotation.Z ) *
                    Matrix.CreateTranslation( movement.position);
            }
        }

        public void Reset()
        {
            // A new ParticleManager replaces the old one, so TargetParticles is back at -1 and
            // AdjustParticleEffects keeps the 0.1 s pacing.
            InitializeParticles();
            particles.LoadContent(content);
            AdjustParticleEffects();
        }

        public void LoadContent( ContentManager content )
        {
            this.content = content;
            particles.LoadContent( content );
        }
        
        public override void Update( GameTime gameTime )
        {
            float timepassed = ( float ) gameTime.ElapsedGameTime.TotalSeconds;
            movement.Update( gameTime );

            lastAdded += timepassed;

            if ( lastAdded > 0.02 )
            {
                lastAdded = 0;
            }

            // Putting Transform before the view makes the camera see this object's local space, so
            // particles added at Vector3.Zero appear at the pile's position and rotation.
            particles.SetCamera( Transform*game.camera.View, game.camera.Projection );

            // Adds one particle per pass until the count reaches the pile, stopping early when
            // AddParticle refuses; nothing is removed here, so a shrinking pile only lowers the
            // target.
            while ( particles.ParticleCount < dustInPile )
                if ( !particles.AddParticle( Vector3.Zero, Vector3.Zero ) )
                    break;

            particles.SetTargetNumber( dustInPile );

            particles.Update( gameTime );

        }

        public override void Draw2D( SpriteBatch spritebatch, GameTime gameTime )
        {
        }

        public override void Draw3D( GraphicsDeviceManager graphics, GameTime gameTime )
        {
            particles.Draw( gameTime );
        }
    }
}
