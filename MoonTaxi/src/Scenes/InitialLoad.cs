using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Moon_Taxi.Scenes
{
    /// <summary>
    /// The first scene. It builds the input, player data, words, stories and every renderable
    /// the scenes look up by name, loads their content, then hands over to the studio splash.
    /// </summary>
    class InitialLoad : SceneBase
    {
        Taxi taxi;
        Rockets rockets;
        Stars stars;
        Asteroids asteroids;
        SkySphere sky;
        MoonDust dust;
        DustPile dustPile;
        Curtain curtain;
        MainMenu menu;
        Credits credits;
        InLevelCredits levelCredits;
        InLevelStats levelStats;

        public InitialLoad(MoonTaxi game, GraphicsDeviceManager graphics)
        {
            this.game = game;
            this.graphics = graphics;
        }

        /// <summary>
        /// Runs from MoonTaxi.Initialize, once the graphics device exists. The camera comes
        /// first, because stars and asteroids are placed around its eye.
        /// </summary>
        public override void Initialize()
        {
            game.camera.Initialize();

            game.sceneManager.input = new Input(game.sceneManager);
            game.sceneManager.input.Initialize();

            game.playerData = new PlayerData(game);
            game.words = new WordManager(game);
            game.stories = new Stories(game);

            taxi = new Taxi(game);
            taxi.Initialize();
            game.vis.register("taxi", taxi);

            rockets = new Rockets(game);
            game.vis.register("rockets", rockets);

            stars = new Stars(game);
            stars.Initialize();
            game.vis.register("stars", stars);

            // The list is built before registering, so RegisterChildren finds every asteroid.
            asteroids = new Asteroids(game);
            asteroids.Initialize();
            game.vis.register("asteroids", asteroids);

            sky = new SkySphere(game);
            sky.Initialize();
            game.vis.register("sky", sky);

            dust = new MoonDust(game);
            game.vis.register("dust", dust);

            dustPile = new DustPile(game);
            game.vis.register("dustPile", dustPile);

            curtain = new Curtain(game);
            curtain.Initialize();
            game.vis.register("curtain", curtain);

            // The menu and the credits take the input lock in their own Initialize, so they are
            // only initialized when they open.
            menu = new MainMenu(game);
            game.vis.register("menu", menu);

            credits = new Credits(game);
            game.vis.register("credits", credits);

            levelCredits = new InLevelCredits(game);
            levelCredits.Initialize();
            game.vis.register("levelCredits", levelCredits);

            levelStats = new InLevelStats(game);
            levelStats.Initialize();
            game.vis.register("levelStats", levelStats);

            game.vis.register("words", game.words);
        }

        public override void LoadContent(ContentManager Content)
        {
            game.sceneManager.titleFont = Content.Load<SpriteFont>("font");
            game.titleSong = Content.Load<Song>("titleSong");
            game.menuSong = Content.Load<Song>("menuSong");

            taxi.LoadContent(Content);
            rockets.LoadContent(Content);
            asteroids.LoadContent(Content);
            sky.LoadContent(Content);
            dust.LoadContent(Content);
            dustPile.LoadContent(Content);
            menu.LoadContent(Content);
            credits.LoadContent(Content);
            game.words.LoadContent(Content);
        }

        public override void UnloadContent()
        {
        }

        public override void Update(GameTime gameTime)
        {
            game.sceneManager.SwitchToZalvetro();
        }
    }
}
