// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework): the game loop. Run paces 1/60 s frames to
// real time and prints the text drawn when it changes; Tick runs one frame at once for tests.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        /// <summary>
        /// The game time of one frame: 1/60 s (rounded to whole ticks), whatever IsFixedTimeStep says.
        /// </summary>
        private static readonly TimeSpan FrameLength = TimeSpan.FromTicks(166667);

        private readonly GameComponentCollection components = new GameComponentCollection();
        private readonly GameServiceContainer services = new GameServiceContainer();
        private readonly ContentManager content;
        private GraphicsDeviceManager graphicsDeviceManager;
        private bool started;
        private bool shutDown;
        private bool exiting;
        private long frameCount;

        public Game()
        {
            content = new ContentManager(services);
            IsFixedTimeStep = true;
        }

        public GameComponentCollection Components
        {
            get { return components; }
        }

        public GameServiceContainer Services
        {
            get { return services; }
        }

        public ContentManager Content
        {
            get { return content; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDeviceManager == null ? null : graphicsDeviceManager.GraphicsDevice; }
        }

        /// <summary>
        /// Kept for the game to set; the stand-in always steps 1/60 s per frame.
        /// </summary>
        public bool IsFixedTimeStep { get; set; }

        /// <summary>
        /// Test hook: true once Exit has been called. Run stops after the frame in which it was set.
        /// </summary>
        public bool IsExiting
        {
            get { return exiting; }
        }

        /// <summary>
        /// Set by the GraphicsDeviceManager made for this game.
        /// </summary>
        internal GraphicsDeviceManager GraphicsDeviceManager
        {
            get { return graphicsDeviceManager; }
            set { graphicsDeviceManager = value; }
        }

        /// <summary>
        /// Starts the game (device, Initialize), then runs frames paced to real time until Exit. Keys
        /// come from standard input, one line per frame; the text drawn is printed when it changes.
        /// </summary>
        public void Run()
        {
            Terminal.Enabled = true;
            try
            {
                Keyboard.StartLineReader();
                Start();

                IList<string> printed = new List<string>();
                Stopwatch clock = Stopwatch.StartNew();
                TimeSpan nextFrame = TimeSpan.Zero;
                while (!exiting)
                {
                    Keyboard.TakeLine();
                    RunFrame();

                    IList<string> text = SpriteBatch.LastFrameText;
                    if (!text.SequenceEqual(printed))
                    {
                        double seconds = (frameCount * FrameLength).TotalSeconds;
                        Terminal.Print(seconds.ToString("0.00", CultureInfo.InvariantCulture) + ": "
                            + string.Join(" | ", text));
                        printed = text;
                    }

                    nextFrame += FrameLength;
                    TimeSpan now = clock.Elapsed;
                    if (nextFrame > now)
                    {
                        Thread.Sleep(nextFrame - now);
                    }
                    else if (now - nextFrame > TimeSpan.FromSeconds(0.25))
                    {
                        // Far behind real time: carry on from now instead of rushing to catch up.
                        nextFrame = now;
                    }
                }
                ShutDown();
            }
            finally
            {
                Terminal.Enabled = false;
            }
        }

        /// <summary>
        /// Runs one frame (Update, then Draw) without waiting. The first call starts the game as Run
        /// does. Keys are those set by Keyboard.SetKeys.
        /// </summary>
        public void Tick()
        {
            Start();
            RunFrame();
        }

        public void Exit()
        {
            exiting = true;
        }

        protected virtual void Initialize()
        {
            foreach (IGameComponent component in components.ToArray())
            {
                component.Initialize();
            }
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            IEnumerable<IUpdateable> updateables = components.OfType<IUpdateable>()
                .OrderBy(u => u.UpdateOrder).ToArray();
            foreach (IUpdateable updateable in updateables)
            {
                if (updateable.Enabled)
                {
                    updateable.Update(gameTime);
                }
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            IEnumerable<IDrawable> drawables = components.OfType<IDrawable>()
                .OrderBy(d => d.DrawOrder).ToArray();
            foreach (IDrawable drawable in drawables)
            {
                if (drawable.Visible)
                {
                    drawable.Draw(gameTime);
                }
            }
        }

        public void Dispose()
        {
            ShutDown();
            content.Unload();
        }

        private void Start()
        {
            if (started)
            {
                return;
            }
            started = true;
            if (graphicsDeviceManager == null)
            {
                throw new InvalidOperationException("No GraphicsDeviceManager was created for this game.");
            }
            graphicsDeviceManager.CreateDevice();
            Initialize();
        }

        private void RunFrame()
        {
            frameCount++;
            GameTime gameTime = new GameTime(
                TimeSpan.FromTicks(FrameLength.Ticks * frameCount), FrameLength);
            SpriteBatch.BeginFrame();
            Update(gameTime);
            Draw(gameTime);
            SpriteBatch.EndFrame();
        }

        private void ShutDown()
        {
            if (!started || shutDown)
            {
                return;
            }
            shutDown = true;
            foreach (DrawableGameComponent drawable in components.OfType<DrawableGameComponent>().ToArray())
            {
                drawable.UnloadForShutDown();
            }
            UnloadContent();
        }
    }

    public class GameTime
    {
        private readonly TimeSpan totalGameTime;
        private readonly TimeSpan elapsedGameTime;

        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            this.totalGameTime = totalGameTime;
            this.elapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime
        {
            get { return totalGameTime; }
        }

        public TimeSpan ElapsedGameTime
        {
            get { return elapsedGameTime; }
        }
    }

    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
    }

    /// <summary>
    /// The game's services. The stand-in's content needs none, so none is ever registered.
    /// </summary>
    public class GameServiceContainer : IServiceProvider
    {
        public object GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }
            return null;
        }
    }

    /// <summary>
    /// The stand-in's one way to standard output: lines are printed only while Game.Run runs.
    /// </summary>
    internal static class Terminal
    {
        internal static bool Enabled;

        internal static void Print(string line)
        {
            if (Enabled)
            {
                Console.Out.WriteLine(line);
                Console.Out.Flush();
            }
        }
    }
}
