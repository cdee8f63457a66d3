// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Graphics): draws nothing; SpriteBatch records
// the text drawn, and the text of each finished frame is kept for Game.Run to print and tests to read.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteBatch
    {
        private static readonly List<string> frameText = new List<string>();
        private static IList<string> lastFrameText = new ReadOnlyCollection<string>(new List<string>());

        private bool inBatch;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            if (graphicsDevice == null)
            {
                throw new ArgumentNullException("graphicsDevice");
            }
        }

        /// <summary>
        /// Test hook: the strings drawn in the last finished frame with a color alpha above 0, in
        /// draw order (strings that are empty or only white space show nothing and are left out).
        /// </summary>
        public static IList<string> LastFrameText
        {
            get { return lastFrameText; }
        }

        public void Begin()
        {
            Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            // The blend, sort and state modes are ignored here. Only the nesting check is made.
            if (inBatch)
            {
                throw new InvalidOperationException("Begin cannot be called again until End has been called.");
            }
            inBatch = true;
        }

        public void End()
        {
            if (!inBatch)
            {
                throw new InvalidOperationException("Begin must be called before End.");
            }
            inBatch = false;
        }

        /// <summary>
        /// The Draw overloads only check for a null texture and an open batch. Nothing is drawn,
        /// and the source rectangle, scale and depth are unused.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            CheckDraw(texture);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            CheckDraw(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            CheckDraw(texture);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            // This records the string rather than rendering glyphs, so position and scale play no
            // part. Text with characters the font lacks does not throw, as it would in XNA.
            Record(spriteFont, text, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color,
            float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            Record(spriteFont, text, color);
        }

        internal static void BeginFrame()
        {
            frameText.Clear();
        }

        internal static void EndFrame()
        {
            lastFrameText = new ReadOnlyCollection<string>(new List<string>(frameText));
            frameText.Clear();
        }

        private void CheckDraw(Texture2D texture)
        {
            if (texture == null)
            {
                throw new ArgumentNullException("texture");
            }
            if (!inBatch)
            {
                throw new InvalidOperationException("Begin must be called before Draw.");
            }
        }

        private void Record(SpriteFont spriteFont, string text, Color color)
        {
            if (spriteFont == null)
            {
                throw new ArgumentNullException("spriteFont");
            }
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            if (!inBatch)
            {
                throw new InvalidOperationException("Begin must be called before DrawString.");
            }
            if (color.A > 0 && text.Trim().Length > 0)
            {
                frameText.Add(text);
            }
        }
    }

    public sealed class SpriteFont
    {
        internal SpriteFont()
        {
        }
    }

    public enum SpriteBlendMode
    {
        None,
        AlphaBlend,
        Additive
    }

    public enum SpriteSortMode
    {
        Deferred,
        Immediate,
        Texture,
        BackToFront,
        FrontToBack
    }

    public enum SaveStateMode
    {
        None,
        SaveState
    }

    [Flags]
    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1,
        FlipVertically = 2
    }
}
