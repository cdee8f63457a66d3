/*
 * Renders a field of point stars that never runs out, by keeping every star inside a box centred
 * on the camera eye. The box size and the star count come from config. The box is rebuilt around
 * the eye on every Update and Randomize. Every 50 milliseconds, any star that has left the box is
 * moved onto the face that the camera's last step points through. Initialize must run before
 * Update or Draw3D, because it allocates the star array, the effect and the vertex buffer. Draw3D
 * uploads the whole array to the buffer in every pass and draws it as a point list.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using BoxCollider;
#endregion

namespace Moon_Taxi
{
    public class Stars : Renderable
    {
        private VertexBuffer vertexBuffer;
        private VertexDeclaration vertexDeclaration;
        private MoonTaxi game;
        public VertexPositionColor[] starList;
        private BasicEffect basicEffect;
        Random random = new Random();
        /// <summary>
        /// The constructor replaces this with the configured count. The value sizes both starList
        /// and vertexBuffer, so the two match only while it stays unchanged after Initialize.
        /// </summary>
        int starCount = 1000;
        float lastOffScreenCheck;

        int inFrontOfTaxi = 900;
        int aboveTaxi = 200;
        int besideTaxi = 200;

        /// <summary>
        /// Rebuilt around the current eye on every Update. Stars found outside it are the ones that
        /// get moved.
        /// </summary>
        public CollisionBox validSpaceBox;
        Vector3 validSpaceBoxSize;

        public Stars(MoonTaxi game)
        {
            this.game = game;
            starCount = game.config.SettingGroups["stars"].Settings["count"].GetValueAsInt();

            validSpaceBoxSize = new Vector3(
                game.config.SettingGroups["stars"].Settings["boxX"].GetValueAsFloat(),
                game.config.SettingGroups["stars"].Settings["boxY"].GetValueAsFloat(),
                game.config.SettingGroups["stars"].Settings["boxZ"].GetValueAsFloat());
        }

        public void UpdateValidSpaceBox()
        {
            // Half the configured size in each direction. For example, an X size of 2000 with the
            // eye at x = 100 gives min.X = -900 and max.X = 1100.
            Vector3 max = new Vector3((game.camera.Eye.X + (validSpaceBoxSize.X / 2)),
                                      (game.camera.Eye.Y + (validSpaceBoxSize.Y / 2)),
                                      (game.camera.Eye.Z + (validSpaceBoxSize.Z / 2)));
            
            Vector3 min = new Vector3((game.camera.Eye.X - (validSpaceBoxSize.X / 2)),
                                      (game.camera.Eye.Y - (validSpaceBoxSize.Y / 2)),
                                      (game.camera.Eye.Z - (validSpaceBoxSize.Z / 2)));

            validSpaceBox = new CollisionBox(min, max);
        }

        public void Initialize()
        {
            UpdateValidSpaceBox();

            vertexDeclaration = new VertexDeclaration(game.GraphicsDevice, VertexPositionColor.VertexElements);
            game.GraphicsDevice.VertexDeclaration = vertexDeclaration;

            // Has to exist before Randomize fills it.
            starList = new VertexPositionColor[starCount];
            Randomize();

            basicEffect = new BasicEffect(game.GraphicsDevice, null);
            basicEffect.Alpha = 1.0f;
            basicEffect.DiffuseColor = new Vector3(1, 1, 1);
            basicEffect.SpecularColor = new Vector3(1, 1, 1);
            basicEffect.SpecularPower = 5;
            basicEffect.AmbientLightColor = Color.White.ToVector3();

            basicEffect.DirectionalLight0.Enabled = true;
            basicEffect.DirectionalLight0.DiffuseColor = Vector3.One;
            basicEffect.DirectionalLight0.Direction = Vector3.Normalize(new Vector3(1, -1, -1));
            basicEffect.DirectionalLight0.SpecularColor = Vector3.One;

            basicEffect.FogEnabled = true;
            basicEffect.FogStart = 0;
            // Fog runs from the eye out to half the box depth, so stars near the front and back
            // faces fade into the fog.
            basicEffect.FogEnd = game.config.SettingGroups["stars"].Settings["boxZ"].GetValueAsFloat() / 2;

            basicEffect.LightingEnabled = true;

            // Holds exactly starCount vertices. Nothing is written here; Draw3D fills it with
            // SetData on every pass.
            vertexBuffer = new VertexBuffer(game.GraphicsDevice, VertexPositionColor.SizeInBytes * starCount, BufferUsage.Points | BufferUsage.WriteOnly);
        }

        public void Randomize()
        {
            UpdateValidSpaceBox();

            // populate the star list
            for (int x = 0; x < starCount; x++)
            {
                // Each axis gets an integer offset from 0 up to one less than the floored box
                // width, added to min. With min.X = -900 and a width of 2000, X falls between -900
                // and 1099.
                Vector3 pos = new Vector3(random.Next( (int)Math.Floor(validSpaceBox.max.X - validSpaceBox.min.X) ) + validSpaceBox.min.X,
                            random.Next( (int)Math.Floor(validSpaceBox.max.Y - validSpaceBox.min.Y) ) + validSpaceBox.min.Y,
                            random.Next( (int)Math.Floor(validSpaceBox.max.Z - validSpaceBox.min.Z) ) + validSpaceBox.min.Z);
            
                starList[x] = new VertexPositionColor(pos, Color.White);
            }
        }

        public override void Update(GameTime gameTime)
        {
            float updateInterval = 0.050f;
            
            UpdateValidSpaceBox();

            // The box moves every frame, but stars are checked at most once per updateInterval.
            if (gameTime.TotalGameTime.TotalSeconds - lastOffScreenCheck > updateInterval)
            {
                lastOffScreenCheck = (float)gameTime.TotalGameTime.TotalSeconds;

                for (int x = 0; x < starCount; x++)
                {
                    // Only stars outside the box are moved. The rest keep their world positions
                    // while the box follows the eye.
                    if (!validSpaceBox.PointInside(starList[x].Position))
                    {
                        PlaceOnLeadingPlane(x);
                    }
                }
            }
        }

        public void PlaceOnLeadingPlane(int x)
        {
            // check to see if we intersect any of the planes
            float tmin = 0;
            float tmax = 0;

            // The segment from the camera's previous eye to the current one picks the face. The
            // star goes one unit inside that face, at random integer coordinates on the other two
            // axes, using the same ranges as Randomize.
            int plane = validSpaceBox.RayIntersect(game.camera.lastEye, game.camera.Eye, ref tmin, ref tmax);

            switch (plane)
            {
                case 2:      // MAX Z
                    starList[x].Position = new Vector3(random.Next((int)Math.Floor(validSpaceBox.max.X - validSpaceBox.min.X)) + validSpaceBox.min.X,
                                                       random.Next((int)Math.Floor(validSpaceBox.max.Y - validSpaceBox.min.Y)) + validSpaceBox.min.Y,
                                                       validSpaceBox.max.Z - 1);
                    break;

                case 5: // min Z
                    starList[x].Position = new Vector3(random.Next((int)Math.Floor(validSpaceBox.max.X - validSpaceBox.min.X)) + validSpaceBox.min.X,
                                                       random.Next((int)Math.Floor(validSpaceBox.max.Y - validSpaceBox.min.Y)) + validSpaceBox.min.Y,
                                                       validSpaceBox.min.Z + 1);
                    break;
                
                case 0: // MAX X
                    starList[x].Position = new Vector3(validSpaceBox.max.X - 1,
                                                       random.Next((int)Math.Floor(validSpaceBox.max.Y - validSpaceBox.min.Y)) + validSpaceBox.min.Y,
                                                       random.Next((int)Math.Floor(validSpaceBox.max.Z - validSpaceBox.min.Z)) + validSpaceBox.min.Z);
                    break;
                
                case 3: // MIN X
                    starList[x].Position = new Vector3(validSpaceBox.min.X + 1,
                                                       random.Next((int)Math.Floor(validSpaceBox.max.Y - validSpaceBox.min.Y)) + validSpaceBox.min.Y,
                                                       random.Next((int)Math.Floor(validSpaceBox.max.Z - validSpaceBox.min.Z)) + validSpaceBox.min.Z);
                    break;
                
                case 1: // MAX Y - TOP
                    starList[x].Position = new Vector3(random.Next((int)Math.Floor(validSpaceBox.max.X - validSpaceBox.min.X)) + validSpaceBox.min.X,
                                                       validSpaceBox.max.Y - 1,
                                                       random.Next((int)Math.Floor(validSpaceBox.max.Z - validSpaceBox.min.Z)) + validSpaceBox.min.Z);
                    break;
                
                case 4: // MIN Y
                    starList[x].Position = new Vector3(random.Next((int)Math.Floor(validSpaceBox.max.X - validSpaceBox.min.X)) + validSpaceBox.min.X,
                                                       validSpaceBox.min.Y + 1,
                                                       random.Next((int)Math.Floor(validSpaceBox.max.Z - validSpaceBox.min.Z)) + validSpaceBox.min.Z);
                    break;

                // If no face is reported, the star stays outside the box and is tested again at
                // the next check.
                default:
                    break;
            }
        }

        public override void Draw3D(GraphicsDeviceManager graphics, GameTime gameTime)
        {
            // DRAW STARS
            basicEffect.World = Matrix.Identity;
            basicEffect.View = game.camera.View;
            basicEffect.Projection = game.camera.Projection;

            if (game.GraphicsDevice.DisplayMode.Height > 720)
            {
                game.GraphicsDevice.RenderState.PointSize = 1f;
            }
            else
            {
                game.GraphicsDevice.RenderState.PointSize = 1f;
            }
            basicEffect.Begin();

            game.GraphicsDevice.RenderState.PointSpriteEnable = true;
            game.GraphicsDevice.RenderState.PointSizeMax = 256;
            
            // Set the alpha blend function.
            game.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                game.GraphicsDevice.RenderState.AlphaBlendOperation = BlendFunction.Add;
                game.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                game.GraphicsDevice.RenderState.DestinationBlend = Blend.One;

            // Set the alpha test function.
            game.GraphicsDevice.RenderState.AlphaTestEnable = true;
                // Only pixels with alpha above zero are written.
                game.GraphicsDevice.RenderState.AlphaFunction = CompareFunction.Greater;
                game.GraphicsDevice.RenderState.ReferenceAlpha = 0;
            
            game.GraphicsDevice.RenderState.DepthBufferEnable = true;
            // Stars are depth tested against earlier geometry but write no depth, so they never
            // hide anything drawn after them.
            game.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;

            foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // The whole array is uploaded inside every pass, so positions changed in Update
                // reach the device with no separate upload step.
                vertexBuffer.SetData(starList, 0, starList.Length);
                game.GraphicsDevice.Vertices[0].SetSource(vertexBuffer, 0, VertexPositionColor.SizeInBytes);
                game.GraphicsDevice.DrawPrimitives(PrimitiveType.PointList, 0, starList.Count());

                pass.End();
            }

            // Unbinds the buffer from stream 0 once drawing ends.
            game.GraphicsDevice.Vertices[0].SetSource(null, 0, 0);
            basicEffect.End();
        }
    }
}
