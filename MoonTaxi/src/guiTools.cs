/*
 * Draws 2D sprites and text at positions and sizes given in screen percent, and provides timed
 * fades. guiTools converts percentages into pixels and scale factors for the current viewport. It
 * draws through whichever SpriteBatch the caller last passed to SetSpriteBatch. Fader and
 * TimedColorFade wrap XNA Curves whose constant pre- and post-loops hold the end values outside
 * the keyed range. TextSplash registers a TextFadeInOut renderable, which draws its text through
 * guiTools with alpha from a TimedColorFade and unregisters itself once its total time has passed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Diagnostics;

namespace Moon_Taxi {
    public class guiTools {
        private MoonTaxi game;
        private SpriteBatch spriteBatch;

        public guiTools(MoonTaxi game) {
            this.game = game;
        }


        /// <summary>
        /// Must be called before image, text or imageCenterMaxAspect in a frame, since they draw
        /// with whichever batch was set last.
        /// </summary>
        public void SetSpriteBatch(SpriteBatch spriteBatch) {
            this.spriteBatch = spriteBatch;
        }


        public void image(Texture2D texture, Vector2 pos, float size, Color color) {
            image(texture, pos, size, color, SpriteEffects.None);
        }


        /// <summary>
        /// Draws the whole texture at a percentage position with its origin at the top-left corner,
        /// scaled by zoomPercent. Size 100 therefore draws it at its own pixel size on a 1920 by
        /// 1200 viewport.
        /// </summary>
        public void image(Texture2D texture, Vector2 pos, float size, Color color, SpriteEffects effect) {
            spriteBatch.Draw(texture, relativePosition(pos),
                new Rectangle(0, 0,
                    texture.Width, texture.Height),
                    color, 0,
                new Vector2(0, 0),
                zoomPercent(new Vector2(size, size)), effect, 0);
        }
        
        /// <summary>
        /// Fits the texture to the viewport with resizeKeepAspectRatio and draws it at the left
        /// edge, centred vertically. Example: a 1920 by 800 image on a 1280 by 720 viewport becomes
        /// 1280 by 533 and is drawn from y = 93.
        /// </summary>
        public void imageCenterMaxAspect(Texture2D texture, Color color) {
            int screenWidth = game.GraphicsDevice.Viewport.Width;
            int screenHeight = game.GraphicsDevice.Viewport.Height;
            Vector2 imageNewCoords = resizeKeepAspectRatio(new Vector2(texture.Width, texture.Height), new Vector2(screenWidth, screenHeight));
            int renderYPos = (int)(screenHeight / 2 - imageNewCoords.Y / 2);

            spriteBatch.Draw(texture, new Rectangle(0, renderYPos, (int)imageNewCoords.X, (int)imageNewCoords.Y), color);
        }


        /// <summary>
        /// Scales the source so its longer side equals the matching side of target, and the other
        /// side keeps the ratio; square or taller sources are matched by height. Example: 1600 by
        /// 900 into 1280 by 720 gives a factor of 1.25 and a result of 1280 by 720.
        /// </summary>
        public Vector2 resizeKeepAspectRatio(Vector2 source, Vector2 target) {
            Vector2 result = new Vector2(0, 0);

            float multFactor;
            if (source.X > source.Y) {
                multFactor = source.X / target.X;
                result.Y = source.Y / multFactor;
                result.X = target.X;
            }
            else {
                multFactor = source.Y / target.Y;
                result.X = source.X / multFactor;
                result.Y = target.Y;
            }

            return result;
        }

        /// <summary>
        /// Splits on newlines, trims each line's leading whitespace and draws the lines one below
        /// another, each size/10 percent of screen height lower, then returns the line count.
        /// Example: "A\nB" at size 90 draws at pos.Y and pos.Y + 9 and returns 2.
        /// </summary>
        public int text(string text, Vector2 pos, float size, Color color, SpriteEffects effect) {
            // New lines? Broken up the messages
            string[] texts = text.Split('\n');

            float distanceBetweenLines = size;
            Vector2 newPos;
            int count = 0;
            float offset = 0;

            foreach (string partialText in texts) {
                offset = count * distanceBetweenLines / 10;
                newPos = new Vector2(pos.X, pos.Y + offset);
                string newText = partialText.TrimStart();
                drawLine(newText, newPos, size, color, effect);

                count++;
            }

            return count;
        }


        public int text(string text, Vector2 pos, float size, Color color) {
            return this.text(text, pos, size, color, SpriteEffects.None);
        }


        /// <summary>
        /// Uses the scene manager's title font and the same percentage placement and zoomPercent
        /// scaling as images.
        /// </summary>
        private void drawLine(string text, Vector2 pos, float size, Color color, SpriteEffects effect) {
            spriteBatch.DrawString(game.sceneManager.titleFont,
            text,
            relativePosition(pos),
            color, 0,
            new Vector2(0, 0),
            zoomPercent(new Vector2(size, size)), SpriteEffects.None, 0);
        }


        // Converts a percentage vector to a real location on the screen
        public Vector2 relativePosition(Vector2 percent) {
            int screenWidth = game.GraphicsDevice.Viewport.Width;
            int screenHeight = game.GraphicsDevice.Viewport.Height;

            // Example: (31, 50) on a 1920 by 1200 viewport becomes (595.2, 600) pixels.
            return new Vector2(percent.X * screenWidth / 100, percent.Y * screenHeight / 100);
        }


        // Converts out percent into a scaleable percents btw
        public Vector2 zoomPercent(Vector2 percent) {
            // Scale is relative to a 1920 by 1200 layout: size 90 gives 0.9 there and 0.6 on 1280
            // by 800. X and Y are scaled separately, so a viewport whose shape differs from 16:10
            // stretches the output.
            int DEV_WIDTH = 1920;
            int DEV_HEIGHT = 1200;
            int screenWidth = game.GraphicsDevice.Viewport.Width;
            int screenHeight = game.GraphicsDevice.Viewport.Height;

            return new Vector2(percent.X * screenWidth / DEV_WIDTH / 100, percent.Y * screenHeight / DEV_HEIGHT / 100); // This one acts like real percents
        }


        // Converts our percent into scale factors
        public Vector2 percentToScale(Vector2 percent) {
            // Divides by 100 without regard to the viewport, so 50 becomes 0.5.
            return new Vector2(percent.X / 100, percent.Y / 100); // This one acts like real percents
        }
        public void TextSplash(string text, float duration, Vector2 pos, float size) {
            TextSplash(text, duration, pos, size, Color.White);
        }
        public void TextSplash(string text, float duration, Vector2 pos, float size, Color color) {
            // Appending the high-resolution timestamp gives splashes of the same text, registered
            // at different moments, distinct renderable names.
            string visName = text + Stopwatch.GetTimestamp().ToString();
            game.vis.register(visName, new TextFadeInOut(game, visName, text, duration, pos, size, color));
            game.vis.activate(visName);
        }

    }

    class Fader {
        Curve curve = new Curve();
        float startTime = -1;
        /// <summary>
        /// Returned by Evaluate until a fade starts, because startTime stays -1 until then.
        /// </summary>
        float startValue = 1;

        public Fader() {
            curve.PreLoop = CurveLoopType.Constant;
            curve.PostLoop = CurveLoopType.Constant;
            curve.Keys.Add(new CurveKey(0, 1));
            curve.Keys.Add(new CurveKey(1, 1));
        }

        /// <summary>
        /// Two keys with equal values make the curve flat, so Evaluate returns this value whether
        /// or not a fade was started.
        /// </summary>
        public void Set(float value) {
            startValue = value;
            curve.Keys.Clear();
            curve.Keys.Add(new CurveKey(0, value));
            curve.Keys.Add(new CurveKey(1, value));
        }

        /// <summary>
        /// Records the current total game time, after which Evaluate reads the curve at seconds
        /// elapsed since then. The value goes from 1 to 0 over duration, is 0.5 halfway and stays 0
        /// afterwards.
        /// </summary>
        public void StartFadeOut(float duration, GameTime gameTime) {
            startTime = (float)gameTime.TotalGameTime.TotalSeconds;
            curve.Keys.Clear();
            curve.Keys.Add(new CurveKey(0, 1));
            curve.Keys.Add(new CurveKey(duration, 0));
        }

        public void StartFadeIn(float duration, GameTime gameTime) {
            startTime = (float)gameTime.TotalGameTime.TotalSeconds;
            curve.Keys.Clear();
            curve.Keys.Add(new CurveKey(0, 0));
            curve.Keys.Add(new CurveKey(duration, 1));
        }

        public float Evaluate(GameTime gameTime) {
            if (startTime == -1) {
                return startValue;
            }

            float timeDiff = (float)(gameTime.TotalGameTime.TotalSeconds - startTime);

            return curve.Evaluate(timeDiff);
        }

    }

    class TimedColorFade {
        Curve colorCurve = new Curve();
        float maxValue = 1f;

        /// <summary>
        /// Curve that is 0 until start, rises to max over fadeInLength, holds for hold seconds,
        /// falls to 0 over fadeOutLength and then stays 0.
        /// </summary>
        public TimedColorFade(float start, float fadeInLength, float hold, float fadeOutLength, float max) {
            maxValue = max;
            colorCurve.PreLoop = CurveLoopType.Constant;
            colorCurve.PostLoop = CurveLoopType.Constant;
            colorCurve.Keys.Add(new CurveKey(0, 0));
            colorCurve.Keys.Add(new CurveKey(start, 0));
            colorCurve.Keys.Add(new CurveKey(start + fadeInLength, maxValue));
            colorCurve.Keys.Add(new CurveKey(start + fadeInLength + hold, maxValue));
            colorCurve.Keys.Add(new CurveKey(start + fadeInLength + hold + fadeOutLength, 0));
        }

        /// <summary>
        /// Same shape as the other constructor, with the peak left at the default of 1.
        /// </summary>
        public TimedColorFade(float start, float fadeInLength, float hold, float fadeOutLength) {
            colorCurve.PreLoop = CurveLoopType.Constant;
            colorCurve.PostLoop = CurveLoopType.Constant;
            colorCurve.Keys.Add(new CurveKey(0, 0));
            colorCurve.Keys.Add(new CurveKey(start, 0));
            colorCurve.Keys.Add(new CurveKey(start + fadeInLength, maxValue));
            colorCurve.Keys.Add(new CurveKey(start + fadeInLength + hold, maxValue));
            colorCurve.Keys.Add(new CurveKey(start + fadeInLength + hold + fadeOutLength, 0));
        }

        public float Evaluate(float time) {
            return colorCurve.Evaluate(time);
        }

    }

    public class TextFadeInOut : Renderable {
        MoonTaxi game;
        float fadeInLength = 0.3f;
        float fadeInStart;
        Vector2 pos;
        float size;
        float duration;
        TimedColorFade fade;
        float clock;
        float hold = 7;
        string text;
        float fadeOutLength = 0.3f;
        Color color = Color.White;
        string visName;

        /// <summary>
        /// The duration argument becomes the hold time, so the text lives 0.3 + duration + 0.3
        /// seconds. With duration 2 it is fully opaque from 0.3 s to 2.3 s, transparent at 2.6 s,
        /// and unregistered on the first frame after that.
        /// </summary>
        public TextFadeInOut(MoonTaxi game, string visName, string text, float duration, Vector2 pos, float size, Color color) {
            this.game = game;
            this.text = text;
            this.pos = pos;
            hold = duration;
            this.size = size;
            this.visName = visName;
            this.color = color;
            distanceFromCamera = -1;
            fade = new TimedColorFade(fadeInStart, fadeInLength, hold, fadeOutLength);
        }
        public override void Update(GameTime gameTime) {
            clock += (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (clock > fadeInLength + fadeOutLength + hold) {
                game.vis.unregister(visName);

            }
        }
        public override void Draw2D(SpriteBatch spriteBatch, GameTime gameTime) {
            // The float Color constructor takes components from 0 to 1, so the byte channels are
            // divided by 255 and the fade value is used directly as alpha.
            Color fadedColor = new Color(color.R / 255f, color.G / 255f, color.B / 255f, fade.Evaluate(clock));
            game.gui.text(text, pos, size, fadedColor);
        }

    }
}
