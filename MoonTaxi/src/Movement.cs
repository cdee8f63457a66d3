using System;
using Microsoft.Xna.Framework;

namespace Moon_Taxi
{
    /// <summary>
    /// The physics body shared by the taxi, asteroids, words, the dust cloud and the rockets.
    /// In physics mode thrust over mass gives acceleration, drag slows the velocity and the
    /// velocity moves the position; in scripted mode the position follows curvePosition over
    /// time; paused holds everything still.
    /// </summary>
    public class Movement
    {
        public enum modes
        {
            physics,
            scripted,
            paused
        }

        public enum rotationModes
        {
            physics,
            scripted
        }

        public modes mode = modes.physics;
        /// <summary>
        /// Scripted by default: the rotation turns toward rotationScriptedTarget.
        /// </summary>
        public rotationModes rotationMode = rotationModes.scripted;

        public Vector3 position = Vector3.Zero;
        public Vector3 velocity = Vector3.Zero;
        public Vector3 thrust = Vector3.Zero;
        public Vector3 rotation = Vector3.Zero;
        public Vector3 rotationalVelocity = Vector3.Zero;
        public Vector3 rotationScriptedTarget = Vector3.Zero;
        /// <summary>
        /// Radians per second on each axis while turning toward the scripted target.
        /// </summary>
        public Vector3 rotationScriptedRate = Vector3.One;

        // The limits start wide open; the owner narrows the ones it needs.
        public Vector3 maximumVelocities = new Vector3(float.MaxValue);
        public Vector3 minimumVelocities = new Vector3(-float.MaxValue);
        public Vector3 maximumAcceleration = new Vector3(float.MaxValue);
        public Vector3 minimumAcceleration = new Vector3(-float.MaxValue);
        public Vector3 maximumThrust = new Vector3(float.MaxValue);
        public Vector3 minimumThrust = new Vector3(-float.MaxValue);
        public Vector3 maximumRotation = new Vector3(float.MaxValue);
        public Vector3 minimumRotation = new Vector3(-float.MaxValue);
        /// <summary>
        /// An axis is bounded only where the minimum and maximum differ, so the zero defaults
        /// leave the position free.
        /// </summary>
        public Vector3 maximumPositions = Vector3.Zero;
        public Vector3 minimumPositions = Vector3.Zero;

        /// <summary>
        /// The share of the velocity lost per second on each axis.
        /// </summary>
        public Vector3 drag = Vector3.Zero;
        public float mass = 1;

        public Curve3D curvePosition = new Curve3D();
        /// <summary>
        /// Seconds along curvePosition in scripted mode.
        /// </summary>
        public float time;

        /// <summary>
        /// Rotations X, then Y, then Z, then the translation to position.
        /// </summary>
        public Matrix Transform
        {
            get
            {
                return Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) *
                    Matrix.CreateTranslation(position);
            }
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            switch (mode)
            {
                case modes.paused:
                    return;

                case modes.scripted:
                    time += elapsed;
                    position = curvePosition.GetPointOnCurve(time);
                    break;

                case modes.physics:
                    Vector3 force = Clamp(thrust, minimumThrust, maximumThrust);
                    // A body without mass takes no thrust.
                    Vector3 acceleration = mass > 0 ? force / mass : Vector3.Zero;
                    acceleration = Clamp(acceleration, minimumAcceleration, maximumAcceleration);

                    velocity += acceleration * elapsed;
                    velocity.X -= velocity.X * MathHelper.Clamp(drag.X * elapsed, 0, 1);
                    velocity.Y -= velocity.Y * MathHelper.Clamp(drag.Y * elapsed, 0, 1);
                    velocity.Z -= velocity.Z * MathHelper.Clamp(drag.Z * elapsed, 0, 1);
                    velocity = Clamp(velocity, minimumVelocities, maximumVelocities);

                    position += velocity * elapsed;
                    position.X = ClampPosition(position.X, minimumPositions.X, maximumPositions.X);
                    position.Y = ClampPosition(position.Y, minimumPositions.Y, maximumPositions.Y);
                    position.Z = ClampPosition(position.Z, minimumPositions.Z, maximumPositions.Z);
                    break;
            }

            if (rotationMode == rotationModes.physics)
            {
                rotation += rotationalVelocity * elapsed;
            }
            else
            {
                rotation.X = TurnToward(rotation.X, rotationScriptedTarget.X, rotationScriptedRate.X * elapsed);
                rotation.Y = TurnToward(rotation.Y, rotationScriptedTarget.Y, rotationScriptedRate.Y * elapsed);
                rotation.Z = TurnToward(rotation.Z, rotationScriptedTarget.Z, rotationScriptedRate.Z * elapsed);
            }
            rotation = Clamp(rotation, minimumRotation, maximumRotation);
        }

        /// <summary>
        /// A one-dimensional elastic collision on each axis: momentum and energy are kept, so a
        /// light body bounces off a heavy one and the heavy one barely moves.
        /// </summary>
        public void ElasticCollision(Movement other)
        {
            float totalMass = mass + other.mass;
            if (totalMass <= 0)
            {
                return;
            }

            Vector3 v1 = velocity;
            Vector3 v2 = other.velocity;
            velocity = (v1 * (mass - other.mass) + v2 * (2 * other.mass)) / totalMass;
            other.velocity = (v2 * (other.mass - mass) + v1 * (2 * mass)) / totalMass;
        }

        private static Vector3 Clamp(Vector3 value, Vector3 min, Vector3 max)
        {
            return new Vector3(MathHelper.Clamp(value.X, min.X, max.X),
                               MathHelper.Clamp(value.Y, min.Y, max.Y),
                               MathHelper.Clamp(value.Z, min.Z, max.Z));
        }

        private static float ClampPosition(float value, float min, float max)
        {
            if (min == max)
            {
                return value;
            }
            return MathHelper.Clamp(value, min, max);
        }

        private static float TurnToward(float current, float target, float step)
        {
            if (Math.Abs(target - current) <= step)
            {
                return target;
            }
            return current + Math.Sign(target - current) * step;
        }
    }
}
