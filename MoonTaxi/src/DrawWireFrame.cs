/*
 * Draws twelve red line segments, such as the edges of a box, in world coordinates using the
 * camera's view and projection. The constructor sets up the BasicEffect once to draw vertex
 * colours. The vertex buffer and declaration are created on the first Draw and reused after that.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Moon_Taxi
{
    class DrawWireFrame
    {
        VertexBuffer vertexBuffer;
        VertexDeclaration vertexDecl;
        BasicEffect basicEffect;
        MoonTaxi game;
        Vector3 position = Vector3.Zero;

        public DrawWireFrame(MoonTaxi game)
        {
            this.game = game;

            basicEffect = new BasicEffect(game.GraphicsDevice, null);
            basicEffect.FogEnabled = true;
            basicEffect.FogStart = 0;
            // Fog from 0 to 400 units blends the lines toward the fog colour as they get farther
            // away.
            basicEffect.FogEnd = 400;

            basicEffect.Alpha = 1f;

            basicEffect.DiffuseColor = new Vector3(1f, 1f, 1f);
            basicEffect.SpecularColor = new Vector3(0.25f, 0.25f, 0.25f);
            basicEffect.SpecularPower = 5.0f;
            basicEffect.AmbientLightColor = new Vector3(0.75f, 0.75f, 0.75f);
            basicEffect.DirectionalLight0.Enabled = true;
            basicEffect.DirectionalLight0.DiffuseColor = Vector3.One;
            basicEffect.DirectionalLight0.Direction = Vector3.Normalize(new Vector3(1.0f, -1.0f, -1.0f));
            basicEffect.DirectionalLight0.SpecularColor = Vector3.One;
            basicEffect.DirectionalLight1.Enabled = true;
            basicEffect.DirectionalLight1.DiffuseColor = new Vector3(0.5f, 0.5f, 0.5f);
            basicEffect.DirectionalLight1.Direction = Vector3.Normalize(new Vector3(-1.0f, -1.0f, 1.0f));
            basicEffect.DirectionalLight1.SpecularColor = new Vector3(0.5f, 0.5f, 0.5f);
            // The lines carry colours and no normals, so they are drawn in their vertex colour
            // without lighting.
            basicEffect.LightingEnabled = false;
            basicEffect.VertexColorEnabled = true;
        }

        /// <summary>
        /// edges must hold at least 24 points, and each consecutive pair (0 and 1, 2 and 3, and so
        /// on) becomes one line.
        /// </summary>
        public void Draw(Vector3[] edges)
        {

            GraphicsDevice device = game.GraphicsDevice;
            if (device == null)
                throw new ArgumentNullException("gd");

            // Lazy create our shared vertex buffer
            if (this.vertexBuffer == null)
                this.vertexBuffer = new VertexBuffer(device, VertexPositionColor.SizeInBytes * 2 * 6 * 2, BufferUsage.WriteOnly);

            // Lazy create our shared vertex declaration
            if (this.vertexDecl == null)
                this.vertexDecl = new VertexDeclaration(device, VertexPositionColor.VertexElements);

            // Update our list of edges
            VertexPositionColor[] verts = new VertexPositionColor[2 * 6 * 2];

            // The loop steps by two, writing both ends of one segment on each pass.
            for (int i = 0; i < 2 * 6 * 2; i += 2)
            {
                verts[i].Position = edges[i];
                verts[i].Color = Color.Red;
                verts[i + 1].Position = edges[i + 1];
                verts[i + 1].Color = Color.Red;
            }
            // The buffer is refilled on every call, so one buffer serves any set of edges.
            vertexBuffer.SetData(verts);

            // Prepare device for rendering
            device.RenderState.DepthBias = -0.1f;
            device.VertexDeclaration = this.vertexDecl;
            device.Vertices[0].SetSource(this.vertexBuffer, 0, VertexPositionColor.SizeInBytes);

            // Render our edges
            this.basicEffect.World = Matrix.Identity;
            this.basicEffect.View = game.camera.View;
            this.basicEffect.Projection = game.camera.Projection;
            this.basicEffect.Begin();
            foreach (EffectPass pass in this.basicEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // Twelve LineList primitives use all 24 vertices; World is identity, so the edge
                // points are taken as world coordinates.
                device.DrawPrimitives(PrimitiveType.LineList, 0, 12);
                pass.End();
            }
            this.basicEffect.End();
            // Restores the depth bias lowered before drawing, so the -0.1 pull toward the camera,
            // which keeps lines visible on coincident surfaces, affects only these lines.
            device.RenderState.DepthBias = 0;
        }
    }
}
