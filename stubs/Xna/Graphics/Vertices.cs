// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Graphics): vertex formats and buffers.
// Buffers take their data and draw nothing.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct VertexElement
    {
        /// <summary>
        /// Describes one field of a vertex; the stand-in has no shader to hand it to.
        /// </summary>
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat,
            VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
        }
    }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
            if (graphicsDevice == null)
            {
                throw new ArgumentNullException("graphicsDevice");
            }
            if (elements == null)
            {
                throw new ArgumentNullException("elements");
            }
        }
    }

    public class VertexBuffer
    {
        /// <summary>
        /// Nothing is allocated and sizeInBytes is ignored, so no later SetData is checked against
        /// the buffer's size.
        /// </summary>
        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
        {
            if (graphicsDevice == null)
            {
                throw new ArgumentNullException("graphicsDevice");
            }
        }

        public void SetData<T>(T[] data) where T : struct
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
        }

        public void SetData<T>(T[] data, int startIndex, int elementCount) where T : struct
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // This is the only range check. Unlike in XNA, the data's byte size is never compared
            // with the buffer's.
            if (startIndex < 0 || elementCount < 0 || startIndex + elementCount > data.Length)
            {
                throw new ArgumentOutOfRangeException("elementCount");
            }
        }
    }

    public struct VertexPositionColor
    {
        public const int SizeInBytes = 16;

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0)
        };

        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }
    }

    [Flags]
    public enum BufferUsage
    {
        None = 0,
        WriteOnly = 1,
        Points = 2
    }

    public enum VertexElementFormat
    {
        Single,
        Vector2,
        Vector3,
        Vector4,
        Color
    }

    public enum VertexElementMethod
    {
        Default
    }

    public enum VertexElementUsage
    {
        Position,
        Normal,
        Color,
        TextureCoordinate,
        PointSize
    }
}
