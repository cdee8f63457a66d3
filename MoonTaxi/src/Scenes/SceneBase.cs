using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Moon_Taxi.Scenes
{
    /// <summary>
    /// A scene owned by the SceneManager. A new scene is STARTING; SceneManager only calls the
    /// draw methods while it is RUNNING or ENDING.
    /// </summary>
    public abstract class SceneBase
    {
        public enum states
        {
            STARTING,
            RUNNING,
            ENDING
        }

        public MoonTaxi game;
        public GraphicsDeviceManager graphics;
        public states state = states.STARTING;
        /// <summary>
        /// Seconds the scene has run; each scene advances and resets it itself.
        /// </summary>
        public float sceneTime;
        /// <summary>
        /// Seconds spent in ENDING.
        /// </summary>
        public float endingTimer;

        public abstract void Initialize();

        public abstract void LoadContent(ContentManager Content);

        public abstract void UnloadContent();

        public abstract void Update(GameTime gameTime);

        public virtual void Draw2D(SpriteBatch spriteBatch, GameTime gameTime)
        {
        }

        public virtual void Draw3D(GraphicsDeviceManager graphics, GameTime gameTime)
        {
        }
    }
}
