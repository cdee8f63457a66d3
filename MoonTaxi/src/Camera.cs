using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Moon_Taxi
{
    /** 
     *      The camera does virtually anything you might need a camera to do.
     *      It is controlled by a curve for its position, and another curve's
     *      current position is it's focus.  These curves are evaluated by a
     *      time variable, which increases constantly.
     *      
     *      Modes:
     *          mouselook
     *          curves
     *          chase
     *          scripted
     *          
     *      Curves:
     *      
     *          curveEye - 3D position of the camera's eye
     *          
     *          curveCenter - Where the camera is focused 
     */
    public class Camera
    {

        private MoonTaxi game;

        public modes currentMode;

        public SceneManager sceneManager;
        

        /// <summary>
        ///     The matrix used to move points from world space to camera space
        /// </summary>
        private Matrix view;
        public Matrix View
        {
            get { return view; }
        }

        /// <summary>
        ///     The matrix used to flatten 3D points into a 2D screen
        /// </summary>
        private Matrix projection;
        public Matrix Projection
        {
            get { return projection; }
        }
        /// <summary>
        /// Rebuilt at the start of each Update from the view and projection of the frame before, so
        /// it is one frame behind any change made in that Update.
        /// </summary>
        public BoundingFrustum Frustum; // The area of space that is visible .. for seeing things

        ///<summary>
        // The camera's position - Also `eye`
        ///<summary>
        private Vector3 eye = new Vector3(10f, 10f, 10f);
        public Vector3 lastEye = new Vector3(10f, 10f, 10f);


        ///<summary>
        // The position of the thing the camera is centered on.
        ///</summary>
        private Vector3 center = new Vector3(0f, 0f, 0f);
        public Vector3 lastCenter = new Vector3(0f, 0f, 0f);


        ///<summary>
        // The camera up vector
        ///</summary>
        private Vector3 up = new Vector3(0f, 1f, 0f);



        ///<summary>
        // vertical camera viewing angle in 
        ///</summary>
        private float fov = MathHelper.ToRadians(35f);

        ///<summary>
        /// Distance from screen where the camera can see
        ///</summary>                       
        private float znear = 1.0f;

        ///<summary>
        /// How far away the camera can see
        ///</summary>                       
        private float zfar = 10000.0f;


        // Maximum and Minimum 3D eye locations (Speed limit)

        public Vector3 maximumEyePos = Vector3.Zero;
        public Vector3 minimumEyePos = Vector3.Zero;



        /// <summary>
        /// This sets for mouselook that the mouse controls camera pitch and yaw (left/right) 
        /// (versus planar movement left right)
        /// </summary>
        private bool mousePitchYaw = true;
        public bool MousePitchYaw
        {
            get { return mousePitchYaw; }
            set { mousePitchYaw = value; }
        }

        /// <summary>
        /// This sets for mouselook that the mouse controls camera tilt and pan (left/right) (versus planar movement left right)
        /// </summary>
        bool mousePanTilt = true;
        public bool MousePanTilt
        {
            get { return mousePanTilt; }
            set { mousePanTilt = value; }
        }


        /// <summary>
        /// The center camera helps make sure the camera is focused at all times.
        /// </summary>
        public Vector3 centerOffset = new Vector3(0.0f,0.0f,-100.0f);  // Where to put the camera focal point in 3D space
        /// <summary>
        /// SetFollowDistance writes this and followDistance, which tunnel places the eye from.
        /// </summary>
        public Vector3 desiredFollowDistance = Vector3.Zero; // Where the camera should plan on being
        private Vector3 desiredEye = Vector3.Zero;
        public Vector3 followDistance = Vector3.Zero; // Where the camera is right now
        public Vector3 followDistanceVelocity = Vector3.Zero; // How quickly the camera is changing it's position

        private Vector3 velocity = Vector3.Zero;
        private Vector3 desiredCenter = Vector3.Zero;

        // These are for the spring behavior where the camera bounces like a spring as it pursues a target of interest
        private float stiffness = 2000.0f;
        private float damping = 60.0f;

        public Curve3D curveEye = new Curve3D();
        public Curve3D curveCenter = new Curve3D();

        /**
         * Make sure that the camera actually starts at the beginning of the curve.
         */
        public void ResetCurves()
        {
            curveTime = 0;
            curveCenter.Reset();
            curveEye.Reset();
        }

        public float curveTime;
        public float FieldOfView
        {
            get
            {
                return fov;
            }
            set
            {
                fov = value;
                ComputeProjection();
            }
        }

        public Vector3 Up
        {
            get
            {
                return up;
            }
            set
            {
                up = value;
                ComputeView();
            }
        }

        public Vector3 Center
        {
            get
            {
                return center;
            }
            set
            {
                center = value;
                ComputeView();
            }
        }

        public Vector3 Eye
        {
            get
            {
                return eye;
            }
            set
            {
                eye = value;
                ComputeView();
            }
        }

        public Vector3 DesiredEye
        {
            get
            {
                return desiredEye;
            }
        }

        public float ZNear
        {
            get
            {
                return znear;
            }
            set
            {
                znear = value;
                ComputeProjection();
            }
        }

        public float ZFar
        {
            get
            {
                return zfar;
            }
            set
            {
                zfar = value;
                ComputeProjection();
            }
        }





        private Vector3 oldDesiredCenter = Vector3.Zero;

        Vector3 nudgeCenteringForce = Vector3.Zero;
        Vector3 nudgeOffset = Vector3.Zero;
        Vector3 nudgeVelocity = Vector3.Zero;
        Vector3 nudgeForce = Vector3.Zero;
        /// <summary>
        /// Largest nudge allowed in each axis, in world units. calcNudgeVelocity clamps each part
        /// of the offset to this range.
        /// </summary>
        Vector3 nudgeMax = new Vector3(10, 10, 10);


        public Movement movementToFollow = null;
        public float Stiffness
        {
            get { return stiffness; }
            set { stiffness = value; }
        }

        public float Damping
        {
            get { return damping; }
            set { damping = value; }
        }

        // How the player is viewing the sequence
        public enum modes {
            chase,
            tunnel,
            mouselook, 
            scripted,
            stationary,
            curves
        };


        public Camera(MoonTaxi game)
        {
            this.game = game;
        }

        public void Initialize()
        {         
            sceneManager = game.sceneManager;
            ComputeView();
            ComputeProjection();

            
            oldMouseState = Mouse.GetState();

            oldGamePadState = GamePad.GetState(PlayerIndex.One);

            // The camera starts in tunnel mode, and tunnel does nothing until SetFollow gives it a
            // Movement.
            currentMode = modes.tunnel;

            // Eye limits of 120 on X and Y; SetBoundaries replaces these.
            maximumEyePos = new Vector3(120, 120, 0f);
            minimumEyePos = new Vector3(-120, -120, 0);


        }



        private void ComputeView()
        {
            view = Matrix.CreateLookAt(eye, center, up);
        }




        public void ComputeProjection()
        {
            // The projection is skipped until a graphics device exists, so FieldOfView, ZNear and
            // ZFar can be set before one does without throwing.
            if( sceneManager.graphics.GraphicsDevice != null )
                projection = Matrix.CreatePerspectiveFieldOfView(fov, sceneManager.graphics.GraphicsDevice.Viewport.AspectRatio, znear, zfar);
        }

        public void SetBoundaries(Vector3 lower, Vector3 upper)
        {
            minimumEyePos = lower;
            maximumEyePos = upper;
        }





        public void Update(GameTime gameTime)
        {

            // Update graphics State (Clipping should be updated here?)
            Frustum = new BoundingFrustum(view * projection);

            // The last values are saved before the current mode changes Eye and Center, so they
            // keep the pose from the frame before.
            lastCenter = Center;
            lastEye = Eye;

            /**
             * Detailed camera control modes are handled here
             */
            switch (currentMode)
            {
                case modes.mouselook:
                    mouseLook(gameTime);
                    break;

                case modes.chase:
                    chase(gameTime);
                    break;

                case modes.tunnel:
                    tunnel(gameTime);
                    break;

                case modes.curves:
                    curves(gameTime);
                    break;

                case modes.scripted: // The movie class handles these
                    break;

                case modes.stationary:
                    break;

                default:
                    break;

            }

        }

        MouseState oldMouseState;
        GamePadState oldGamePadState;

        /// <summary>
        ///     This creates a first person mode where the mouse determines your perspective
        ///     This can be used to create cool atmosphere sequences or view a place
        /// </summary>
        /// <param name="gameTime"></param>
        private void mouseLook(GameTime gameTime)
        {
            MouseState mouseState = Mouse.GetState();           
           
            // Mouse Movement
            if (mousePitchYaw && mouseState.LeftButton == ButtonState.Pressed && oldMouseState.LeftButton == ButtonState.Pressed)
            {               
                float y = mouseState.Y - oldMouseState.Y;
                Pitch(-y * 0.005f);

                float x = mouseState.X - oldMouseState.X;
                Yaw(x * 0.005f);                                
            }


            // Mouse Dragging
            if (mousePanTilt && mouseState.RightButton == ButtonState.Pressed && oldMouseState.RightButton == ButtonState.Pressed)
            {                
                float y = mouseState.Y - oldMouseState.Y;
                Tilt(y * 0.0025f);

                float x = mouseState.X - oldMouseState.X;
                Pan(x * 0.0025f);
            }

            // This is saved in every mouselook frame, even with no button held, so the next delta
            // is measured from this frame.
            oldMouseState = mouseState;

           
        }



        
        /// <summary>
        /// Run the camera along two curves. One for the eye position one for the XYZ point the
        /// camera is looking at each frame.
        /// </summary>
        /// <param name="gameTime"></param>
        private void curves(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            curveTime += elapsed;

            Eye = curveEye.GetPointOnCurve(curveTime); 

            Center = curveCenter.GetPointOnCurve(curveTime);

            ComputeView();
        }


        public Vector3 lerp(Vector3 a, Vector3 b, float totalTime, float currentTime)
        {
            // There is no guard against totalTime being zero. When currentTime equals totalTime
            // the result is b.
            return a + (b - a) * (currentTime / totalTime);
        }


        /// <summary>
        /// Creates a third person chase camera.
        /// </summary>
        /// <param name="gameTime"></param>
        private void chase(GameTime gameTime)
        {

            // The eye sits at Center plus (0, 10, 50). This is a plain translation, so it does not
            // turn with any object.
            Matrix world =  Matrix.CreateTranslation(new Vector3(0, 10, 50)) * Matrix.CreateTranslation(Center);

            // move speed, position, and behavior towards the center.
            Eye = world.Translation;
        }



        private enum tunnelStates
        {
            UNINITIALIZED,
            RUNNING,
        };

        private enum centerStates
        {
            UNINITIALIZED,
            ON_DISTANCE,
            GOING_TO_DISTANCE,
            ON_SUBJECT,
            START_GOING_TO_SUBJECT,
            GOING_TO_SUBJECT,
            ARRIVED_AT_SUBJECT
        }
        centerStates centerState;
        /// <summary>
        /// Represents a third person camera that tracks the subject
        /// at a distance
        /// </summary>

        private void tunnel(GameTime gameTime)
        {     
            if (movementToFollow != null)
            {

                /**
                 * Make the Camera center on the player
                 */
                {
                    // The focus point is the followed position plus centerOffset, 100 units along
                    // -Z by default.
                    Center = movementToFollow.position + centerOffset;
                }

                {
                    // Auto adjust follow distance
                    // if it's below z, then move so it's above it again, etc
                    {
                        Vector3 followEye = movementToFollow.position + followDistance;
                         // Only Z follows the subject. X and Y are taken from followDistance as
                         // absolute values, so the eye does not move sideways or up with the
                         // subject.
                         eye.Z = followEye.Z;
                        eye.Y = followDistance.Y;
                        eye.X = followDistance.X;
                    }
                }                

                // The nudge is added after the follow position is set, so it shifts the eye away
                // from where it would otherwise sit.
                eye += calcNudgeVelocity(gameTime);              

                ComputeView();

            }
        }


        /// <summary>
        /// Set the desired target (movementToFollow) the camera wants to center on when
        /// is has not nudged to another spot. (?)
        /// </summary>
        /// <param name="newDesiredCenter"></param>
        private void setDesiredCenter(Vector3 newDesiredCenter)
        {
            desiredCenter = newDesiredCenter;         
        }


        /// <summary>
        /// Move the camera by adding a nudge value to it's eye.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <returns></returns>
        private Vector3 calcNudgeVelocity(GameTime gameTime) {


            // The damping factor is 1 minus the frame time; at 60 fps each axis of velocity keeps
            // about 98 percent. A frame longer than one second makes it zero or negative.
            float dampingFactor = 1 - (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector3 nudgeTotalForce = 
                nudgeForce +
                nudgeCenteringForce;

            // Position is updated by semi-implicit Euler: the velocity changes first and the
            // offset then moves with the new velocity.
            nudgeVelocity += (nudgeTotalForce * (float)gameTime.ElapsedGameTime.TotalSeconds);            

            nudgeOffset += (nudgeVelocity * (float)gameTime.ElapsedGameTime.TotalSeconds);
        
            // The push lasts one frame only. After it, a spring force equal to minus the offset
            // pulls the camera back toward zero offset.
            nudgeForce = Vector3.Zero;
            nudgeCenteringForce = new Vector3(-nudgeOffset.X, -nudgeOffset.Y, -nudgeOffset.Z);

            nudgeVelocity.X *= dampingFactor;
            nudgeVelocity.Y *= dampingFactor;
            nudgeVelocity.Z *= dampingFactor;

            if (Math.Abs(nudgeOffset.X) > nudgeMax.X)
            {
                // Each axis is clamped to plus or minus nudgeMax while keeping its sign; for
                // example an X offset of -14 becomes -10. Velocity is not reset, so the next
                // frames keep pushing against the limit.
                nudgeOffset.X = nudgeMax.X * nudgeOffset.X / Math.Abs(nudgeOffset.X);
            }
            if (Math.Abs(nudgeOffset.Y) > nudgeMax.Y)
            {
                nudgeOffset.Y = nudgeMax.Y * nudgeOffset.Y / Math.Abs(nudgeOffset.Y);
            }
            if (Math.Abs(nudgeOffset.Z) > nudgeMax.Z)
            {
                nudgeOffset.Z = nudgeMax.Z * nudgeOffset.Z / Math.Abs(nudgeOffset.Z);
            }

            return nudgeOffset;
        }

        /// <summary>
        /// Nudge the camera in the given direction.
        /// </summary>
        public void nudgeTunnelCam(Vector3 force)
        {
            // On the frame of the nudge the centring force is a third of the push, pointed against
            // it; calcNudgeVelocity then replaces it with the offset spring.
            nudgeCenteringForce = new Vector3(-force.X / 3, -force.Y / 3, -force.Z / 3);
            nudgeForce = force;
            if (centerState == centerStates.ON_DISTANCE ||centerState == centerStates.GOING_TO_DISTANCE)
            {
                centerState = centerStates.START_GOING_TO_SUBJECT;
            }
           
        }


        /// <summary>
        /// Set how far the camera is from the focused target
        /// </summary>
        /// <param name="distance"></param>
        public void SetFollowDistance(Vector3 distance)
        {
            desiredFollowDistance = distance;
            followDistance = distance;
        }


        /// <summary>
        /// Tell the camara to focus on a `Movement`
        /// </summary>
        /// <param name="movement"></param>
        public void SetFollow(Movement movement)
        {
            movementToFollow = movement;
        }


        /// <summary>
        /// Move the camera up and down
        /// </summary>
        /// <param name="angle"> The pitch distance </param>
        public void Pitch(float angle)
        {
            // The eye turns around the center about the camera's right axis, so the center and the
            // distance between them stay the same.
            Vector3 viewdir = eye - center;

            Vector3 cp = Vector3.Cross(up, viewdir);
            float l = cp.LengthSquared();

            // When up is parallel to the view direction the cross product is zero, so the world X
            // axis is used instead to avoid normalizing a zero vector.
            if (l > 0)
                cp.Normalize();
            else cp = new Vector3(1.0f, 0.0f, 0.0f);
            

            // Moving to the center, rotating, then moving back makes the rotation happen around
            // center rather than around the origin.
            Matrix T1 = Matrix.CreateTranslation(-center);
            Matrix R = Matrix.CreateFromAxisAngle(cp, angle);
            Matrix T2 = Matrix.CreateTranslation(center);

            Matrix T = T1 * R * T2;
            eye = Vector3.Transform(eye, T);

            ComputeView();
        }



        public void Yaw(float angle)
        {
            Vector3 viewdir = eye - center;

            Vector3 cp1 = Vector3.Cross(up, viewdir);
            // Crossing twice gives an axis that is at right angles to both the view direction and
            // the right axis. This is the camera's own up, not the stored up vector.
            Vector3 cp = Vector3.Cross(viewdir, cp1);

            float l = cp.LengthSquared();

            if (l > 0)
                cp.Normalize();
            else cp = new Vector3(0.0f, 1.0f, 0.0f);

                Matrix T1 = Matrix.CreateTranslation(-center);
                Matrix R = Matrix.CreateFromAxisAngle(cp, angle);
                Matrix T2 = Matrix.CreateTranslation(center);

                Matrix T = T1 * R * T2;
                eye = Vector3.Transform(eye, T);

                ComputeView();
        }

        public void Tilt(float angle)
        {
            Vector3 viewdir = eye - center;

            Vector3 cp = Vector3.Cross(up, viewdir);
            float l = cp.LengthSquared();

            if (l > 0)
                cp.Normalize();
            else cp = new Vector3(1.0f, 0.0f, 0.0f);

            // Tilt and Pan rotate the center around the eye, so the camera turns in place. Pitch
            // and Yaw instead move the eye around the center.
            Matrix T1 = Matrix.CreateTranslation(-eye);
            Matrix R = Matrix.CreateFromAxisAngle(cp, angle);
            Matrix T2 = Matrix.CreateTranslation(eye);

            Matrix T = T1 * R * T2;
            center = Vector3.Transform(center, T);

            ComputeView();
        }


        public void Pan(float angle)
        {
            Vector3 viewdir = eye - center;

            Vector3 cp1 = Vector3.Cross(up, viewdir);
            Vector3 cp = Vector3.Cross(viewdir, cp1);

            float l = cp.LengthSquared();

            if (l > 0)
                cp.Normalize();
            else cp = new Vector3(0.0f, 1.0f, 0.0f);

            Matrix T1 = Matrix.CreateTranslation(-eye);
            Matrix R = Matrix.CreateFromAxisAngle(cp, angle);
            Matrix T2 = Matrix.CreateTranslation(eye);

            Matrix T = T1 * R * T2;
            center = Vector3.Transform(center, T);

            ComputeView();
        }

        public void MoveXZ(float distance)
        {
            Vector3 forward = center - eye;
            // Y is set to zero so the movement stays flat. Looking straight up or down leaves a
            // zero vector here, and normalizing it gives NaN.
            forward.Y = 0;

            forward.Normalize();

            eye += forward * distance;
            // Eye and center move by the same amount so the view direction stays the same.
            center += forward * distance;

            ComputeView();
        }

    }

}
