using EasyConfig;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Moon_Taxi.engine;
using Moon_Taxi.Scenes;
using System.Xml.Serialization;

namespace Moon_Taxi
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class MoonTaxi : Microsoft.Xna.Framework.Game
    {
        CustomGraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        public Camera camera;
        public SceneManager sceneManager;
        public VisualElementManager vis;
        public ConfigFile config;
        public guiTools gui;
        public Stories stories;
        public PlayerData playerData;
        public WordManager words;
        public bool paused = false;
        
        public Song titleSong;
        public Song menuSong;

        public SoundEffect interSceneSoundEffect;
        public SoundEffectInstance interSceneSoundEffectInstance;
        public EasyStorageWrapper easyStorageWrapper;


        public MoonTaxi()
        {
            // The custom manager has to be picked in the constructor, before the graphics device
            // is created.
            graphics = new CustomGraphicsDeviceManager(this);

            graphics.SetBestAvailableForXBOX();

            // Loaded before the managers because scenes and stories read their settings from this
            // file.
            config = new ConfigFile("config.ini");
            // Gamer services must be registered for Gamer.SignedInGamers and presence to work.
            this.Components.Add(new GamerServicesComponent(this));
            // With vsync and the fixed time step both off, Update runs once per frame with a
            // variable ElapsedGameTime. Scene timing therefore follows real seconds, not a frame
            // count.
            graphics.SynchronizeWithVerticalRetrace = false;
            IsFixedTimeStep = false;
            Content.RootDirectory = "Content";


            vis = new VisualElementManager(this);
            sceneManager = new SceneManager(this, graphics);
            camera = new Camera(this);
            gui = new guiTools(this);

            easyStorageWrapper = new EasyStorageWrapper(this);


        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Scenes are initialized before base.Initialize, which is the call that runs
            // LoadContent.
            sceneManager.Initialize();
           
            base.Initialize();

        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);



           
            sceneManager.LoadContent(Content);

        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Components such as gamer services update before visuals and scenes.
            base.Update(gameTime);


            vis.Update(gameTime);

            sceneManager.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {

            GraphicsDevice.Clear(Color.Black);

            GraphicsDevice.RenderState.DepthBufferEnable = true;


            

            sceneManager.Draw(graphics, gameTime);
            
            // Drawable components are drawn after the scene, on top of it.
            base.Draw(gameTime);


        }


        
    }
}
