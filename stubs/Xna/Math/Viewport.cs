// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Graphics): Viewport, the pixel rectangle and
// depth range of the render target, with Project computing for real.
using System;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Viewport
    {
        private int x;
        private int y;
        private int width;
        private int height;
        private float minDepth;
        private float maxDepth;

        public int X
        {
            get { return x; }
            set { x = value; }
        }

        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public float MinDepth
        {
            get { return minDepth; }
            set { minDepth = value; }
        }

        public float MaxDepth
        {
            get { return maxDepth; }
            set { maxDepth = value; }
        }

        public float AspectRatio
        {
            get
            {
                if (height == 0)
                {
                    return 0f;
                }
                return width / (float)height;
            }
        }

        // Object space to screen: pixels in X and Y (Y down from the top), depth in MinDepth..MaxDepth.
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix matrix = world * view * projection;
            Vector3 clip = Vector3.Transform(source, matrix);
            float w = source.X * matrix.M14 + source.Y * matrix.M24 + source.Z * matrix.M34 + matrix.M44;
            // Here the divide is skipped only when w is exactly 1, whereas XNA skips it whenever w
            // lies within a small epsilon of 1.
            if (w != 1f)
            {
                clip = clip / w;
            }
            return new Vector3(
                (clip.X + 1f) * 0.5f * width + x,
                (1f - clip.Y) * 0.5f * height + y,
                clip.Z * (maxDepth - minDepth) + minDepth);
        }

        public override string ToString()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            return string.Format(culture, "{{X:{0} Y:{1} Width:{2} Height:{3} MinDepth:{4} MaxDepth:{5}}}",
                x, y, width, height, minDepth, maxDepth);
        }
    }
}
