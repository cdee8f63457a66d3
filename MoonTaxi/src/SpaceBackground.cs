/*
 * Draws a 2D backdrop: a blue space image at partial opacity offset by shift, and optionally a
 * moon image centred on the viewport and scaled with its width. Move and SetPosition change shift,
 * SetMoonZoom changes moonZoom, and showMoon switches the moon on or off; Draw2D reads them all on
 * each call. LoadContent must run before Draw2D so that both textures exist.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Moon_Taxi
{
    public class SpaceBackground : Renderable
    {
        public SceneManager sceneManager;

        Texture2D image;
        Texture2D moon;

        /// <summary>
        /// Pixel offset of the background; the moon uses half of it, so it shifts half as far.
        /// </summary>
        Vector2 shift = Vector2.Zero;
        Vector2 moonShift = Vector2.Zero;
        /// <summary>
        /// Extra factor on the moon's viewport-based scale, with 1 meaning no change.
        /// </summary>
        float moonZoom = 1.0f;

        public bool showMoon;

        GraphicsDeviceManager graphics;

        public SpaceBackground(SceneManager sceneManager, GraphicsDeviceManager graphics)
        {
            this.sceneManager = sceneManager;
            this.graphics = graphics;
        }
        public void UserInput(GameTime gameTime, Input input)
        {

        }

        public void Initialize()
        {
        }

        public void LoadContent(ContentManager content)
        {
            image = content.Load<Texture2D>("space backgrounds/blue");
            moon = content.Load<Texture2D>("space backgrounds/moon lit lower left");
        }
        public override void Update(GameTime gameTime)
        {
        }

        public override void Draw2D(SpriteBatch spriteBatch, GameTime gameTime)
        {
            int width = graphics.GraphicsDevice.Viewport.Width;
            int height = graphics.GraphicsDevice.Viewport.Height;

            // 100 out of 255, so the background draws at about 39% opacity over what lies beneath.
            byte alpha = 100;
            byte moonAlpha = 255;

            spriteBatch.Draw(image, shift, new Color(255, 255, 255, alpha));

            if (showMoon)
            {
                moonShift = shift / 2;
                // Scale is zoom times width over 720: a 720-wide viewport draws the moon at native
                // size, and 1280 at zoom 1 gives about 1.78.
                Vector2 moonScale = new Vector2(moonZoom*width / 720, moonZoom * width / 720);
                // The moon is centred using its size times that scale. For a 512-wide moon at
                // zoom 1 on a 1440-wide viewport, X = 720 - 512 = 208.
                moonShift.X += (width / 2 - (moon.Width * moonScale.X) / 2);
                // Vertical centring uses the same rule as the horizontal one, with the viewport
                // height and the scaled moon height.
                moonShift.Y += (height / 2 - (moon.Height * moonScale.Y) / 2);

                // The origin is the top-left corner, so the moon is positioned by the centring
                // offsets above, and the same scale is applied on both axes.
                spriteBatch.Draw(moon, moonShift, new Rectangle(0, 0, moon.Width, moon.Width), new Color(255, 255, 255, moonAlpha), 0, new Vector2(), moonScale, SpriteEffects.None, 0);
            }
        }

        public override void Draw3D(GraphicsDeviceManager graphics, GameTime gameTime)
        {
        }

        public void SetMoonZoom(float newZoom)
        {
            this.moonZoom = newZoom;
        }
        public void Move(Vector2 xyAmount)
        {
            this.shift += xyAmount;
        }
        public void SetPosition(Vector2 xySetting)
        {
            this.shift = xySetting;
        }
    }

}
