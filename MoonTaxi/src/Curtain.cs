/*
 * Draws a full-viewport black overlay and changes its opacity through a small state machine, to
 * fade the screen to or from black. Initialize builds a one-pixel black texture, which Draw2D
 * stretches over the viewport tinted by alpha, so Initialize must run before the first draw.
 * SetBlack, SetClear and SetPercent set alpha at once. FadeToBlack and FadeFromBlack start the
 * shared Fader and set a state that Update reads each frame, moving to BLACK or CLEAR once alpha
 * reaches its end value.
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
    class Curtain : Renderable
    {
        public enum states
        {
            FADING_TO_BLACK, CLEARING, BLACK, CLEAR, HOLDING
        }

        MoonTaxi game;

        /// <summary>
        /// Update acts only on FADING_TO_BLACK and CLEARING; in BLACK, CLEAR and HOLDING, alpha
        /// keeps whatever value it was last given.
        /// </summary>
        public states state = states.CLEAR;        
        
        Fader fader;
        /// <summary>
        /// Overlay opacity from 0, fully clear, to 1, fully black; it becomes the alpha of the draw
        /// colour.
        /// </summary>
        float alpha;

        Texture2D tex;

        public Curtain(MoonTaxi game)
        {
            this.game = game;
            this.distanceFromCamera = 0.0f;
        }

        public void Initialize()
        {
            this.fader = new Fader();
            this.alpha = 0.0f;
            this.state = states.CLEAR;

            // A 1x1 texture is enough because Draw2D stretches it to the viewport rectangle, and
            // the tint's alpha alone sets how dark it looks.
            tex = new Texture2D(game.GraphicsDevice, 1, 1);
            tex.SetData(new[] {Color.Black});
        }

        public void SetBlack()
        {
            this.alpha = 1.0f;
            this.state = states.BLACK;
        }

        public void SetClear()
        {
            this.alpha = 0.0f;
            this.state = states.CLEAR;
        }

        public void SetPercent(float percent)
        {
            // Percent is on a 0 to 100 scale, so 50 gives alpha 0.5; HOLDING keeps Update from
            // overwriting it.
            this.alpha = percent / 100.0f;
            this.state = states.HOLDING;
        }

        public void FadeToBlack(float duration, GameTime gameTime)
        {
            this.state = states.FADING_TO_BLACK;
            this.fader.StartFadeOut(duration, gameTime);
        }

        public void FadeFromBlack(float duration, GameTime gameTime)
        {
            this.state = states.CLEARING;
            this.fader.StartFadeOut(duration, gameTime);
        }

        public override void Update(GameTime gameTime)
        {
            switch (this.state)
            {
                case states.FADING_TO_BLACK:
                    // Alpha is one minus the fader's value, and the state becomes BLACK only when
                    // that comes out at exactly 1.
                    this.alpha = 1.0f - this.fader.Evaluate(gameTime);
                    if (this.alpha == 1.0f)
                        this.state = states.BLACK;
                break;

                case states.CLEARING:
                    // While clearing, alpha follows the fader value directly, and CLEAR is entered
                    // when it is exactly zero.
                    this.alpha = this.fader.Evaluate(gameTime);
                    if (this.alpha == 0.0f)
                        this.state = states.CLEAR;
                break;
            }
        }

        public override void Draw2D(SpriteBatch spriteBatch, GameTime gameTime)
        {
            int width = game.GraphicsDevice.Viewport.Width;
            int height = game.GraphicsDevice.Viewport.Height;

            game.gui.SetSpriteBatch(spriteBatch);
            // The colour channels stay at full so the black texture is not tinted further, and
            // only alpha varies.
            Color color = new Color(255, 255, 255, alpha);

            spriteBatch.Draw(this.tex, new Rectangle(0, 0, width, height), color);
        }

    }
}
