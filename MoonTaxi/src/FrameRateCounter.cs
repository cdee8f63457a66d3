/*
 * Measures frames per second and draws the figure at the top left as white text with a black
 * shadow offset by one pixel. Draw increments a counter on every drawn frame. Update adds up game
 * time and, each time more than a second has gathered, publishes the counter as the rate and
 * zeroes it. The component loads its font through its own ContentManager rooted at "Content",
 * which UnloadContent releases.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Moon_Taxi {
    /// <summary>
    /// A DrawableGameComponent that counts and displays the current frame
    /// rate.
    /// </summary>
    public class FrameRateCounter : DrawableGameComponent {
        ContentManager content;
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;

        int frameRate;
        int frameCounter;
        TimeSpan elapsedTime = TimeSpan.Zero;

        public FrameRateCounter(Game game) : base(game) {
            content = new ContentManager(game.Services);
            content.RootDirectory = "Content";
            // A DrawOrder of 100 makes this draw after components with a lower DrawOrder, so the
            // text lands on top of them.
            DrawOrder = 100;
        }

        protected override void LoadContent() {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            spriteFont = content.Load<SpriteFont>("font");
        }

        protected override void UnloadContent() {
            content.Unload();
        }

        public override void Update(GameTime gameTime) {
            elapsedTime += gameTime.ElapsedGameTime;

            // Subtracting one second instead of zeroing keeps the leftover time. For example, 1.02
            // s becomes 0.02 s, so later seconds stay aligned with game time.
            if (elapsedTime > TimeSpan.FromSeconds(1)) {
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }

        public override void Draw(GameTime gameTime) {
            frameCounter++;

            string fps = string.Format("fps: {0}", frameRate);

            spriteBatch.Begin();

            spriteBatch.DrawString(spriteFont, fps, new Vector2(33, 33), Color.Black);
            spriteBatch.DrawString(spriteFont, fps, new Vector2(32, 32), Color.White);

            spriteBatch.End();
        }
    }
}
