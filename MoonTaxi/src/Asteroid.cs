/*
 * Models one drifting, spinning asteroid whose fade, collision box and position are recomputed on
 * every Update. The shared random generator, spawn ranges, model and valid space box come from the
 * Asteroids collection, looked up under the "asteroids" key in game.vis.all_renderables. Update
 * raises alpha while the state is OK and lowers it once Hit sets HIT. It then moves the asteroid
 * and rebuilds its box, and when the asteroid leaves the valid space box it is respawned through
 * PlaceOnLeadingPlane. Draw3D skips asteroids outside the camera frustum and draws the shared
 * model alpha-blended with this asteroid's transform.
 */
using System;
using System.Linq;
using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Moon_Taxi
{
    public class Asteroid : Renderable
    {
        /// <summary>
        /// OK asteroids fade in and are thinned near the camera; HIT asteroids fade out at
        /// fadeOutSpeed until they are placed again.
        /// </summary>
        public enum states {OK, HIT};
        public float size; //also the radius
        public SceneManager sceneManager;
        MoonTaxi game;
        public BoxCollider.CollisionBox collisionBox;
        public float alpha;
        public Movement movement;
        public states state = states.OK;
        /// <summary>
        /// One unit of padding on every side beyond size, so the collision box spans size + 1
        /// either way from the position.
        /// </summary>
        float collisionBoxMin = -1;
        float collisionBoxMax = 1;
        /// <summary>
        /// Alpha lost per second while HIT, so a fully opaque asteroid takes about 3.3 seconds (1 /
        /// 0.3) to vanish.
        /// </summary>
        float fadeOutSpeed = 0.3f;


        /// <summary>
        /// Scaling comes before movement.Transform, so the model is enlarged in its own space and
        /// then rotated and placed; the Translation is therefore the world position used for camera
        /// distance.
        /// </summary>
        public Matrix Transform
        {
            get
            {
                return Matrix.CreateScale(size) * movement.Transform;
            }
        }

        public Asteroid(MoonTaxi game, Asteroids asteroids, float size)
        {
            this.game = game;
            this.size = size;

            this.canDropForDrawDistance = true;

            movement = new Movement();
            movement.rotationMode = Movement.rotationModes.physics;
            movement.mass = size;
            movement.drag = new Vector3(1.0f, 1.0f, 1.0f);
            // With maxRotSpeed 10, Next(20) gives 0 to 19, and subtracting 10 gives -10 to 9, so
            // the X and Y spin rates each land between -1.0 and 0.9; Z gets no spin.
            movement.rotationalVelocity = new Vector3(((asteroids.random.Next(asteroids.maxRotSpeed * 2)) - asteroids.maxRotSpeed) / 10f, ((asteroids.random.Next(asteroids.maxRotSpeed * 2)) - asteroids.maxRotSpeed) / 10f, 0);
            // The asteroid spawns around the camera eye: X is offset by -650 to 649 with
            // besideTaxi 650 and Y by -500 to 499 with aboveTaxi 500. Z is offset by 0 down to
            // -3999 with inFrontOfTaxi 4000, on the negative-Z side of the camera.
            movement.position = new Vector3(asteroids.random.Next((asteroids.besideTaxi * 2)) - asteroids.besideTaxi + game.camera.Eye.X, asteroids.random.Next(asteroids.aboveTaxi * 2) - asteroids.aboveTaxi + game.camera.Eye.Y, -asteroids.random.Next(asteroids.inFrontOfTaxi) + game.camera.Eye.Z);

            // Example: size 5 at the origin gives a box from -6 to 6 on each axis; Update rebuilds
            // it the same way after every move.
            Vector3 min = new Vector3(movement.position.X + collisionBoxMin - size, movement.position.Y + collisionBoxMin - size, movement.position.Z + collisionBoxMin - size);
            Vector3 max = new Vector3(movement.position.X + collisionBoxMax + size, movement.position.Y + collisionBoxMax + size, movement.position.Z + collisionBoxMax + size);
            collisionBox = new BoxCollider.CollisionBox(min, max);
        }

        public override void DroppedForDrawDistance()
        {
            // Starting from zero makes Update fade the asteroid back in from fully transparent.
            alpha = 0;
        }

        public void Randomize()
        {
            Asteroids asteroids = (Asteroids)game.vis.all_renderables["asteroids"];
            // Each coordinate is a whole-number offset from the box minimum: for a width of 1000,
            // Next(1000) gives 0 to 999 added to min, which keeps the position inside the box.
            movement.position = new Vector3(asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.X - asteroids.validSpaceBox.min.X)) + asteroids.validSpaceBox.min.X, asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.Y - asteroids.validSpaceBox.min.Y)) + asteroids.validSpaceBox.min.Y, asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.Z - asteroids.validSpaceBox.min.Z)) + asteroids.validSpaceBox.min.Z);
            state = states.OK;
        }

        public void Hit(Movement m)
        {
            state = states.HIT;
        }

        public override void Update(GameTime gameTime)
        {
            float t = (float)gameTime.ElapsedGameTime.TotalSeconds;

            this.distanceFromCamera = (game.camera.Eye - Transform.Translation).Length();

            Asteroids asteroids = (Asteroids)game.vis.all_renderables["asteroids"];

            if (state == states.OK)
            {

                // Alpha rises by elapsed seconds, so an OK asteroid goes from transparent to
                // opaque in one second, clamped at 1.
                if (alpha < 1)
                {
                    alpha += t;
                }
                if (alpha > 1)
                {
                    alpha = 1;
                }
            }
            else if (state == states.HIT)
            {

                if (alpha > 0)
                {
                    alpha -= fadeOutSpeed * t;
                }
                if (alpha < 0)
                {
                    alpha = 0;
                }
            }

            // This runs after the fade, so it overrides it: within 100 units of the camera on Z,
            // alpha becomes the Z gap over 100. A gap of 40 gives 0.4, so the asteroid thins as
            // the camera reaches it.
            if (state != states.HIT && Math.Abs(movement.position.Z - game.camera.Eye.Z) < 100)
            {
                alpha = Math.Abs(movement.position.Z - game.camera.Eye.Z) / 100f;
            }

            movement.Update(gameTime);

            // The box is rebuilt after movement.Update so that collision tests use this frame's
            // position.
            Vector3 min = new Vector3(movement.position.X + collisionBoxMin - size, movement.position.Y + collisionBoxMin - size, movement.position.Z + collisionBoxMin - size);
            Vector3 max = new Vector3(movement.position.X + collisionBoxMax + size, movement.position.Y + collisionBoxMax + size, movement.position.Z + collisionBoxMax + size);
            collisionBox = new BoxCollider.CollisionBox(min, max);

            if (!asteroids.validSpaceBox.PointInside(movement.position))
            {
                PlaceOnLeadingPlane();
            }

        }

        public void PlaceOnLeadingPlane()
        {
            Asteroids asteroids = (Asteroids)game.vis.all_renderables["asteroids"];
            state = states.OK;
            float tNear = 0f;
            float tFar = 0f;
            // The face index comes from the ray between the camera's previous and current eye
            // positions, and it picks where the asteroid reappears.
            var intersectionPlane = asteroids.validSpaceBox.RayIntersect(game.camera.lastEye, game.camera.Eye, ref tNear, ref tFar);

            // Each case puts the asteroid one unit inside a single face of the box, with the other
            // two coordinates random; an index matching no case leaves the position unchanged.
            switch (intersectionPlane)
            {
                case (5):
                    movement.position = new Vector3(asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.X - asteroids.validSpaceBox.min.X)) + asteroids.validSpaceBox.min.X, asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.Y - asteroids.validSpaceBox.min.Y)) + asteroids.validSpaceBox.min.Y, asteroids.validSpaceBox.min.Z + 1);
                    break;
                case (2):
                    movement.position = new Vector3(asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.X - asteroids.validSpaceBox.min.X)) + asteroids.validSpaceBox.min.X, asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.Y - asteroids.validSpaceBox.min.Y)) + asteroids.validSpaceBox.min.Y, asteroids.validSpaceBox.max.Z - 1);
                    break;
                case (0):
                    movement.position = new Vector3(asteroids.validSpaceBox.max.X - 1, asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.Y - asteroids.validSpaceBox.min.Y)) + asteroids.validSpaceBox.min.Y, asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.Z - asteroids.validSpaceBox.min.Z)) + asteroids.validSpaceBox.min.Z);
                    break;
                case (3):
                    movement.position = new Vector3(asteroids.validSpaceBox.min.X + 1, asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.Y - asteroids.validSpaceBox.min.Y)) + asteroids.validSpaceBox.min.Y, asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.Z - asteroids.validSpaceBox.min.Z)) + asteroids.validSpaceBox.min.Z);
                    break;
                case (1):
                    movement.position = new Vector3(asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.X - asteroids.validSpaceBox.min.X)) + asteroids.validSpaceBox.min.X, asteroids.validSpaceBox.max.Y - 1, asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.Z - asteroids.validSpaceBox.min.Z)) + asteroids.validSpaceBox.min.Z);
                    break;
                case (4):
                    movement.position = new Vector3(asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.X - asteroids.validSpaceBox.min.X)) + asteroids.validSpaceBox.min.X, asteroids.validSpaceBox.min.Y + 1, asteroids.random.Next((int)Math.Floor(asteroids.validSpaceBox.max.Z - asteroids.validSpaceBox.min.Z)) + asteroids.validSpaceBox.min.Z);
                    break;
            }
            // Every placement resets velocity and alpha, so the asteroid starts at rest and Update
            // fades it in.
            movement.velocity = Vector3.Zero;
            alpha = 0;
        }

        public override void Draw3D(GraphicsDeviceManager graphics, GameTime gameTime)
        {
            Asteroids asteroids = (Asteroids)game.vis.all_renderables["asteroids"];

            Matrix[] transforms = new Matrix[asteroids.model.Bones.Count];
            asteroids.model.CopyAbsoluteBoneTransformsTo(transforms);

            // Standard alpha blending, which is what lets effect.Alpha make the asteroid
            // see-through.
            graphics.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            graphics.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            ContainmentType containment = ContainmentType.Disjoint;

            // Only the first mesh's bounding sphere is tested, moved by position and scaled by
            // size; rotation cannot change a sphere.
            BoundingSphere bs = asteroids.model.Meshes[0].BoundingSphere;
            bs.Center = bs.Center + movement.position;
            bs.Radius = bs.Radius * size;
            // A camera update builds the frustum when there is none yet, so Contains has one to
            // test.
            if (game.camera.Frustum == null)
            {
                game.camera.Update(gameTime);
            }
            containment = game.camera.Frustum.Contains(bs);

            if (containment != ContainmentType.Disjoint)
            {
                foreach (ModelMesh mesh in asteroids.model.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        // Fog runs from the camera out to 4000 units, the same depth used for
                        // spawning. Every effect gets this asteroid's transform and alpha on each
                        // draw because all asteroids share one model.
                        effect.FogEnabled = true;
                                effect.FogStart = 0;
                                effect.FogEnd = 4000;

                                effect.EnableDefaultLighting();
                                effect.World = Transform;
                                effect.View = game.camera.View;
                                effect.Projection = game.camera.Projection;
                                effect.Alpha = this.alpha;
                    }
                    mesh.Draw();
                }

            }
        }
    }
}
