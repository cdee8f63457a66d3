using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Moon_Taxi.Scenes
{
    /// <summary>
    /// The studio splash: the studio name on black for a few seconds, then the title song starts
    /// and the title scene takes over.
    /// </summary>
    class Zalvetro : SceneBase
    {
        float splashLength = 4;

        public Zalvetro(MoonTaxi game, GraphicsDeviceManager graphics)
        {
            this.game = game;
            this.graphics = graphics;
        }

        public override void Initialize()
        {
            // Whatever the title left active is switched off, so only the name shows.
            game.vis.deactivate_all();
            sceneTime = 0;
        }

        public override void LoadContent(ContentManager Content)
        {
        }

        public override void UnloadContent()
        {
        }

        public override void Update(GameTime gameTime)
        {
            if (state == states.STARTING)
            {
                state = states.RUNNING;
            }

            sceneTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (sceneTime >= splashLength)
            {
                MediaPlayer.Play(game.titleSong);
                game.sceneManager.SwitchToTitle();
            }
        }

        public override void Draw2D(SpriteBatch spriteBatch, GameTime gameTime)
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            game.gui.SetSpriteBatch(spriteBatch);
            game.gui.text("Zalvetro", new Vector2(38, 42), 150, Color.White);
            spriteBatch.End();
        }
    }
}
