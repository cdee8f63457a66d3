// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework): game components, updated and drawn by
// the game in their Update and Draw order.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public interface IUpdateable
    {
        bool Enabled { get; }

        int UpdateOrder { get; }

        void Update(GameTime gameTime);
    }

    public interface IDrawable
    {
        bool Visible { get; }

        int DrawOrder { get; }

        void Draw(GameTime gameTime);
    }

    public class GameComponent : IGameComponent, IUpdateable
    {
        private readonly Game game;

        public GameComponent(Game game)
        {
            this.game = game;
            Enabled = true;
        }

        public Game Game
        {
            get { return game; }
        }

        /// <summary>
        /// In XNA, IUpdateable also declares EnabledChanged and UpdateOrderChanged events, raised
        /// when these properties change. This stub has neither event, so setting them notifies no
        /// one.
        /// </summary>
        public bool Enabled { get; set; }

        public int UpdateOrder { get; set; }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public class DrawableGameComponent : GameComponent, IDrawable
    {
        public DrawableGameComponent(Game game)
            : base(game)
        {
            Visible = true;
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return Game.GraphicsDevice; }
        }

        public bool Visible { get; set; }

        public int DrawOrder { get; set; }

        /// <summary>
        /// Initializes the component, then loads its content.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        /// <summary>
        /// Called when the game shuts down.
        /// </summary>
        protected virtual void UnloadContent()
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        internal void UnloadForShutDown()
        {
            UnloadContent();
        }
    }
}
