/*
 * Draws the sky background: a high-poly sphere textured with a cube map through its own effect,
 * and a moon model kept a fixed distance from the eye along Z and turned toward the eye.
 * LoadContent loads the assets, builds a projection from the viewport aspect, and assigns the sky
 * effect to every mesh part. Update rebuilds the moon's rotation and scale each frame, and Draw3D
 * sets the moon's position just before drawing it. The moon's size comes from SetMoonPercent and
 * is zero until that is called.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using BoxCollider;
using Input = Moon_Taxi.Input;

namespace Moon_Taxi
{
    class SkySphere : Renderable
    {
        private MoonTaxi game;

        Vector3 ModelPosition;
        
        Model SkySphereModel;
        Effect SkySphereEffect;
        SpriteBatch spriteBatch = null;

        Matrix projectionMatrix;

        Model MoonModel;
        Matrix MoonTransform;
        
        Vector3 MoonPosition;
        float MoonSize;
        float MoonMaxSize = 500;

        public SkySphere(MoonTaxi game)
        {
            this.game = game;
            MoonTransform = Matrix.Identity;
            MoonPosition = new Vector3(0, 0, -500);
        }

        public void Initialize()
        {
            // Gives the inherited distanceFromCamera a very large value.
            distanceFromCamera = 99999f;
        }

        public void LoadContent(ContentManager Content)
        {
            int WindowWidth = game.GraphicsDevice.Viewport.Width;
            int WindowHeight = game.GraphicsDevice.Viewport.Height;

            MoonModel = Content.Load<Model>("skysphere/moon_plane");

            spriteBatch = new SpriteBatch(game.GraphicsDevice);

            ModelPosition = Vector3.Zero;


            // The sky uses its own projection: a 45-degree field of view with planes at 1 and
            // 10000, fixed at the viewport aspect when content loads. The moon uses the camera's
            // projection instead.
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.PiOver4,
                (float)WindowWidth / (float)WindowHeight,
                1, 10000);
            
            SkySphereEffect = Content.Load<Effect>("skysphere/skysphere");
            TextureCube skyboxTexture = Content.Load<TextureCube>("skysphere/blue");
            SkySphereModel = Content.Load<Model>("skysphere/SphereHighPoly");

            SkySphereEffect.Parameters["ViewMatrix"].SetValue(game.camera.View);
            SkySphereEffect.Parameters["ProjectionMatrix"].SetValue(projectionMatrix);
            SkySphereEffect.Parameters["SkyboxTexture"].SetValue(skyboxTexture);

            foreach (ModelMesh mesh in SkySphereModel.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    // Every part of the sphere is drawn with the sky effect, so Draw3D only needs
                    // to refresh that effect's matrices before calling mesh.Draw.
                    part.Effect = SkySphereEffect;
                }
            }
        }

        public void SetMoonPercent(float percent)
        {
            // Scales linearly up to MoonMaxSize. For example, 0.5 gives 250.
            MoonSize = percent * MoonMaxSize;
        }

        public override void Update(GameTime gameTime)
        {
            MoonTransform = Matrix.Identity;

            ///
            /// Rotate moon into place
            /// 

            Vector3 v = new Vector3();
            v.X = game.camera.Eye.X - MoonPosition.X;
            v.Y = game.camera.Eye.Y - MoonPosition.Y;
            // This reduces to -MoonPosition.Z, which is 500 with the default position. The facing
            // direction tilts with the eye's X and Y offset from the moon, but its Z part stays
            // fixed.
            v.Z = game.camera.Eye.Z - (game.camera.Eye.Z + MoonPosition.Z);

            v.Normalize();

            MoonTransform.Backward = v;
            // Builds an orthonormal basis from the facing direction and world up. Because the Z
            // part of v is nonzero, v is never parallel to world up and the cross product does not
            // vanish.
            MoonTransform.Right = Vector3.Normalize(Vector3.Cross(v, new Vector3(0, 1, 0)));
            MoonTransform.Up = Vector3.Normalize(Vector3.Cross(MoonTransform.Right, MoonTransform.Backward));

            // A uniform scale applied last. The translation row is still zero here; Draw3D fills
            // it in.
            MoonTransform *= Matrix.CreateScale(MoonSize);
        }

        public override void Draw3D(GraphicsDeviceManager graphics, GameTime gameTime)
        {
            SkySphereEffect.Parameters["ViewMatrix"].SetValue(game.camera.View);
            SkySphereEffect.Parameters["ProjectionMatrix"].SetValue(projectionMatrix);
            
            foreach (ModelMesh mesh in SkySphereModel.Meshes)
            {
                mesh.Draw();
            }

            // The moon stays at world X and Y of zero and at MoonPosition.Z from the eye in Z, so
            // it moves in depth with the camera.
            MoonTransform.Translation = new Vector3(0, 0, game.camera.Eye.Z + MoonPosition.Z);

            // DRAW THE MOON
            foreach (ModelMesh mesh in MoonModel.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = MoonTransform;
                    effect.View = game.camera.View;
                    effect.Projection = game.camera.Projection;
                }

                mesh.Draw();
            }

            // Leaves counter-clockwise culling and depth writes switched on for whatever is drawn
            // next.
            game.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            game.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            
        }
    }
}
