/*
 * Turns changes to the taxi's dust into floating "+N" or "-N" text at the taxi's screen position,
 * and draws the mote count while the game is not paused. GetTaxiPosPercent2D projects the taxi's
 * world position through the camera's View and Projection into viewport pixels, then turns those
 * into the gui's screen percentages. Draw2D hands the sprite batch to the gui before any text
 * call.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Moon_Taxi
{
    class InLevelStats : Renderable
    {
        MoonTaxi game;

        private float fadeInStart = 0f;
        private float fadeInLength = 0f;
        private float hold = 7f;
        private float fadeOutLength = 2f;
        
        TimedColorFade fade;

        float clock;
        



        public InLevelStats(MoonTaxi game)
        {
            this.game = game;
            distanceFromCamera = -1;
            // With the field values, the fade has a zero-length fade-in, a 7 second hold and a 2
            // second fade-out.
            fade  = new TimedColorFade(fadeInStart, fadeInLength, hold, fadeOutLength);
        }


        public void Initialize()
        {
        }

        private Vector2 GetTaxiPosPercent2D()
        {

            Vector2 screenPercent = new Vector2();
            Taxi taxi = ((Taxi)game.vis.all_renderables["taxi"]);
            int width;
            int height;

            // Project gives pixels in the viewport, which is what the gui percentages are of.
            Viewport viewport = game.GraphicsDevice.Viewport;
            width = viewport.Width;
            height = viewport.Height;

            // A 640 pixel wide viewport is treated as 1280x720 when scaling to percentages.
            if (width == 640)
            {
                width = 1280;
                height = 720;
            }

            Vector4 transformedVector = Vector4.Transform(
                new Vector4(taxi.movement.position,1),
                Matrix.Invert(Matrix.Identity));
            

            Vector3 projected = game.GraphicsDevice.Viewport.Project(
                new Vector3( transformedVector.X, transformedVector.Y, transformedVector.Z),
                game.camera.Projection,
                game.camera.View,
                Matrix.Identity);
            // Example: on a 1280x720 viewport, a taxi projected at (640, 360) gives X = 50 and Y =
            // 50 - 4 = 46, so the splash sits slightly above the taxi.
            screenPercent.X = (100f * (projected.X / width));
            screenPercent.Y = (100f * (projected.Y / height)) - 4 ;

            return screenPercent;
        }



        public void IncrementDust(int amount)
        {
            Vector2 pos = GetTaxiPosPercent2D();

            // The black copy is drawn first, offset by 0.2 percent up and left, so the second copy
            // drawn at pos lies over it.
            game.gui.TextSplash("+" + amount.ToString(),
                1f,
                new Vector2(pos.X- 0.2f, pos.Y - 0.2f),
                100f,
                Color.Black);

            game.gui.TextSplash("+" + amount.ToString(),
                1f,
                pos,
                100f);
        }

        public void DecrementDust(int amount)
        {
            Vector2 pos = GetTaxiPosPercent2D();

            game.gui.TextSplash("-" + amount.ToString(),
                1f,
                new Vector2(pos.X - 0.2f, pos.Y - 0.2f),
                100f, 
                Color.Black);

            game.gui.TextSplash("-" + amount.ToString(),
                1f,
                pos,
                100f,
                Color.Red);


     
        }







        public override void Update(GameTime gameTime)
        {

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            clock += elapsed;       
        }

        public override void Draw2D(SpriteBatch spriteBatch, GameTime gameTime)
        {
            game.gui.SetSpriteBatch(spriteBatch);
            MoonDust dust = (MoonDust)game.vis.all_renderables["dust"];
            // The count is drawn only while at least one mote exists and the game is unpaused.
            if (dust.Count() > 0 && (game.paused) == false)
            {
                // As with the splashes, the black text is drawn 0.2 percent lower and to the
                // right, before the white text, so the white sits on top.
                game.gui.text(dust.Count().ToString() + " motes", new Vector2(76.2f, 75.2f), 70f, Color.Black);
                game.gui.text(dust.Count().ToString() + " motes", new Vector2(76f, 75f), 70f, Color.White);
            }
        }
    }
}
