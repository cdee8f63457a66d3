// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Graphics): the graphics device and adapter.
// Draws nothing; it keeps the viewport, display mode and render state the game sets.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class GraphicsAdapter
    {
        private static readonly GraphicsAdapter defaultAdapter = new GraphicsAdapter();

        private GraphicsAdapter()
        {
        }

        public static GraphicsAdapter DefaultAdapter
        {
            get { return defaultAdapter; }
        }

        /// <summary>
        /// The desktop's mode: 1920x1080.
        /// </summary>
        public DisplayMode CurrentDisplayMode
        {
            // This is always 1920x1080, while XNA reports the desktop's actual mode.
            get { return new DisplayMode(1920, 1080); }
        }
    }

    public sealed class DisplayMode
    {
        private readonly int width;
        private readonly int height;

        internal DisplayMode(int width, int height)
        {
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
    }

    public class GraphicsDevice
    {
        private readonly RenderState renderState = new RenderState();
        private readonly VertexStreamCollection vertices = new VertexStreamCollection();
        private Viewport viewport;
        private bool isFullScreen;

        internal GraphicsDevice(int width, int height, bool isFullScreen)
        {
            SetDisplay(width, height, isFullScreen);
        }

        /// <summary>
        /// The whole back buffer.
        /// </summary>
        public Viewport Viewport
        {
            get { return viewport; }
        }

        /// <summary>
        /// The mode the device shows: the back buffer's size.
        /// </summary>
        public DisplayMode DisplayMode
        {
            get { return new DisplayMode(viewport.Width, viewport.Height); }
        }

        public RenderState RenderState
        {
            get { return renderState; }
        }

        public VertexDeclaration VertexDeclaration { get; set; }

        public VertexStreamCollection Vertices
        {
            get { return vertices; }
        }

        internal bool IsFullScreen
        {
            get { return isFullScreen; }
        }

        /// <summary>
        /// Clear and both draw methods render nothing, unlike XNA, where they write to the back
        /// buffer.
        /// </summary>
        public void Clear(Color color)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount)
            where T : struct
        {
            if (vertexData == null)
            {
                throw new ArgumentNullException("vertexData");
            }
        }

        internal void SetDisplay(int width, int height, bool fullScreen)
        {
            Viewport newViewport = new Viewport();
            newViewport.X = 0;
            newViewport.Y = 0;
            newViewport.Width = width;
            newViewport.Height = height;
            newViewport.MinDepth = 0f;
            newViewport.MaxDepth = 1f;
            viewport = newViewport;
            isFullScreen = fullScreen;
        }
    }

    /// <summary>
    /// The device's render settings, kept as set (nothing reads them back to draw).
    /// </summary>
    public sealed class RenderState
    {
        internal RenderState()
        {
            DepthBufferEnable = true;
            DepthBufferWriteEnable = true;
            SourceBlend = Blend.One;
            DestinationBlend = Blend.Zero;
            AlphaBlendOperation = BlendFunction.Add;
            AlphaFunction = CompareFunction.Always;
            PointSize = 1f;
            PointSizeMax = 64f;
            CullMode = CullMode.CullCounterClockwiseFace;
        }

        public bool DepthBufferEnable { get; set; }

        public bool DepthBufferWriteEnable { get; set; }

        public float DepthBias { get; set; }

        public bool AlphaBlendEnable { get; set; }

        public Blend SourceBlend { get; set; }

        public Blend DestinationBlend { get; set; }

        public BlendFunction AlphaBlendOperation { get; set; }

        public bool AlphaTestEnable { get; set; }

        public CompareFunction AlphaFunction { get; set; }

        public int ReferenceAlpha { get; set; }

        public float PointSize { get; set; }

        public float PointSizeMax { get; set; }

        public bool PointSpriteEnable { get; set; }

        public CullMode CullMode { get; set; }
    }

    public sealed class VertexStreamCollection
    {
        private readonly VertexStream[] streams = { new VertexStream(), new VertexStream() };

        internal VertexStreamCollection()
        {
        }

        /// <summary>
        /// There are only two streams, so an index above 1 throws IndexOutOfRangeException, while
        /// XNA devices offer more streams.
        /// </summary>
        public VertexStream this[int index]
        {
            get { return streams[index]; }
        }
    }

    public sealed class VertexStream
    {
        internal VertexStream()
        {
        }

        /// <summary>
        /// The arguments are ignored and no buffer is bound.
        /// </summary>
        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
        }
    }

    public enum Blend
    {
        Zero,
        One,
        SourceColor,
        InverseSourceColor,
        SourceAlpha,
        InverseSourceAlpha,
        DestinationAlpha,
        InverseDestinationAlpha,
        DestinationColor,
        InverseDestinationColor
    }

    public enum BlendFunction
    {
        Add,
        Subtract,
        ReverseSubtract,
        Min,
        Max
    }

    public enum CompareFunction
    {
        Never,
        Less,
        Equal,
        LessEqual,
        Greater,
        NotEqual,
        GreaterEqual,
        Always
    }

    public enum CullMode
    {
        None,
        CullClockwiseFace,
        CullCounterClockwiseFace
    }

    public enum PrimitiveType
    {
        PointList,
        LineList,
        LineStrip,
        TriangleList,
        TriangleStrip,
        TriangleFan
    }
}
