/*
 * Lays out one particle vertex as 32 bytes for the shader: position at offset 0, velocity at 12
 * read as the normal, a random colour at 24, and a time float at 28 read as a texture coordinate.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Moon_Taxi.Particles
{
    // Vertex declaration describes the format of data we are pushing
    // through the vertex shader.
    internal struct Vertex
    {
        public Vector3 Position;
        public Vector3 Velocity;
        public Color Random;
        public float Time;
        
        public static readonly VertexElement[] VertexElements =
        { 
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
            new VertexElement(0, 28, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
        };

        /// <summary>
        /// Must match the element sizes, 12 + 12 + 4 + 4.
        /// </summary>
        public const int SizeInBytes = 32;
    };
}
