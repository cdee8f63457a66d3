// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Graphics): textures. They hold a size and
// no pixels; loaded ones are 1x1 placeholders.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class Texture
    {
        internal Texture()
        {
        }
    }

    public class Texture2D : Texture
    {
        private readonly int width;
        private readonly int height;

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
            : this(width, height)
        {
            if (graphicsDevice == null)
            {
                throw new ArgumentNullException("graphicsDevice");
            }
        }

        internal Texture2D(int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentOutOfRangeException(width <= 0 ? "width" : "height");
            }
            this.width = width;
            this.height = height;
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        /// <summary>
        /// The data is discarded without checking its length against Width times Height, a check
        /// XNA makes.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
        }
    }

    public class TextureCube : Texture
    {
        internal TextureCube()
        {
        }
    }
}
