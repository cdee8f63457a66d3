/*
 * Models the player's taxi. A Movement object does the physics, and the taxi fills in its limits,
 * drag and mass, and turns input into thrust and tilt targets. The constructor reads drag, mass,
 * input response and the Z velocity limit from the "taxi" config. Reset builds a fresh Movement
 * from these fields, so SetBoundaries must be called after each Reset. Update applies a default
 * forward thrust when none is set, steps the movement and clears the tilt target. It also copies
 * the position to the rockets and rebuilds the collision box. Draw renders the model with the
 * camera's matrices.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Moon_Taxi
{
	// basic physics class
	public class Taxi : Renderable
	{
		// actual model that we will draw
		Model model;

		public Model Model { get { return this.model; } }

		MoonTaxi     game;
		public SceneManager sceneManager;

		public BoxCollider.CollisionBox collisionBox;
		public Movement movement;

		public float mass;
		public Vector3 drag;
		public float responseBoost;

		/// <summary>
		/// With XNA's row-vector matrices the factors apply left to right: scale, base orientation,
		/// rotation around X, then Y, then Z, and finally translation to the position last copied
		/// from movement in Update.
		/// </summary>
		public Matrix Transform
		{
			get
			{
				return Matrix.CreateScale(this.size)
				       * Matrix.CreateFromQuaternion(this.orientation)
					   * Matrix.CreateRotationX(this.movement.rotation.X)
					   * Matrix.CreateRotationY(this.movement.rotation.Y)
					   * Matrix.CreateRotationZ(this.movement.rotation.Z)
					   * Matrix.CreateTranslation(this.position);
			}
		}

		public Quaternion orientation = Quaternion.Identity;

		public Vector3 position     = Vector3.Zero;


		/// <summary>
		/// xyPlaneThrustIncrement is the thrust per second that held input adds on X or Y, scaled
		/// by frame time and stick percent.
		/// </summary>
		public float xyPlaneVelocityLimit   =  60.0f;
		public float xyPlaneThrustIncrement = 180.0f;

		/// <summary>
		/// These bounds only size the first box made in Reset. Update replaces that box with one
		/// built around the taxi's position.
		/// </summary>
		float collisionBoxMin = -2;
		float collisionBoxMax =  2;

// movement
		public Vector3 maximumVelocities     = new Vector3(  80.0f,  80.0f, 1500.0f);
		public Vector3 minimumVelocities     = new Vector3( -80.0f, -80.0f, -1000.0f);
		public Vector3 maximumThrust         = new Vector3(  180.0f,  180.0f,  500.0f);
		public Vector3 minimumThrust         = new Vector3( -180.0f, -180.0f, -500.0f);
		public Vector3 maximumAcceleration   = new Vector3(  180.0f,  180.0f,   10.0f);
		public Vector3 minimumAcceleration   = new Vector3( -180.0f, -180.0f, -500.0f);
		public Vector3 maximumRotation       = new Vector3(   80.0f,   80.0f,    1.0f);
		public Vector3 minimumRotation       = new Vector3(  -80.0f,  -80.0f,   -1.0f);

		public Vector3 minimumPositions      = Vector3.Zero;
		public Vector3 maximumPositions      = Vector3.Zero;



		private float  size = 2.0f;


		bool horizontalThrust;
		bool verticalThrust;

		public Taxi(MoonTaxi game)
		{
			this.game = game;
			this.responseBoost = game.config.SettingGroups["taxi"].Settings["thrustOnInput"].GetValueAsFloat();

			this.drag = new Vector3(game.config.SettingGroups["taxi"].Settings["dragX"].GetValueAsFloat(), game.config.SettingGroups["taxi"].Settings["dragY"].GetValueAsFloat(), game.config.SettingGroups["taxi"].Settings["dragZ"].GetValueAsFloat());
			this.mass = game.config.SettingGroups["taxi"].Settings["mass"].GetValueAsFloat();
			// Forward subtracts from thrust Z, so forward is negative Z and the configured maximum
			// Z velocity limits backward speed.
			this.maximumVelocities.Z = game.config.SettingGroups["taxi"].Settings["maxBackwardsSpeed"].GetValueAsFloat();

		}


		public void Initialize()
		{
			this.sceneManager = game.sceneManager;
			Reset();
		}

		/// <summary>
		/// The limit fields are Vector3 structs, so Movement gets copies. Changing the taxi's
		/// fields later has no effect until the next Reset.
		/// </summary>
		public void Reset()
		{
			this.collisionBox = new BoxCollider.CollisionBox(this.collisionBoxMin, this.collisionBoxMax);
			this.movement = new Movement();

			//override the default paramaters that movement object has, with attributes that we want our Taxi instance to have
			this.movement.maximumVelocities = this.maximumVelocities;
			this.movement.minimumVelocities = this.minimumVelocities;
			this.movement.maximumAcceleration = this.maximumAcceleration;
			this.movement.minimumAcceleration = this.minimumAcceleration;
			this.movement.maximumThrust = this.maximumThrust;
			this.movement.minimumThrust = this.minimumThrust;
			this.movement.maximumRotation = this.maximumRotation;
			this.movement.minimumRotation = this.minimumRotation;
			this.movement.drag = this.drag;
			this.movement.mass = this.mass;
			this.movement.rotationScriptedRate = new Vector3(2.0f, 2.0f, 2.0f);
		}

		public void SetBoundaries(Vector3 lower, Vector3 upper)
		{

			//override the default paramaters that movement object has, with attributes that we want our Taxi instance to have
			this.movement.minimumPositions = lower;
			this.movement.maximumPositions = upper;
		}



		public void LoadContent(ContentManager content)
		{
			this.model = content.Load<Model>("taxi");
		}

		/// <summary>
		/// Each call clears both thrust flags. An axis with no matching event this frame has its
		/// thrust set to zero at the end, so letting go stops sideways or vertical thrust at once.
		/// When an axis starts from zero, it first gets a kick of responseBoost times stick
		/// percent, and every event then adds the per-frame increment. Example: boost 50, percent
		/// 1, increment 180 and elapsed 1/60 give 50 + 3 = 53 on the first UP frame. With invertY
		/// that becomes -50 - 3 = -53.
		/// </summary>
		public void UserInput(GameTime gameTime, Input input)
		{
			float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;


			this.horizontalThrust = false;
			this.verticalThrust = false;
			foreach (Input.InputEvent ev in input.inputEvents)
			{
				switch (ev.type)
				{
					case Input.actions.UP:
						this.verticalThrust = true;
						if (this.movement.thrust.Y == 0)
						{
							this.movement.thrust.Y = this.responseBoost * ev.percent;
							if (game.sceneManager.input.invertY)
								this.movement.thrust.Y *= -1;
						}

						if (game.sceneManager.input.invertY)
							this.Down(this.xyPlaneThrustIncrement * elapsed * ev.percent);
						else
							this.Up(this.xyPlaneThrustIncrement * elapsed * ev.percent);
						break;

					case Input.actions.DOWN:
						this.verticalThrust = true;
						if (this.movement.thrust.Y == 0)
						{
							this.movement.thrust.Y = -this.responseBoost * ev.percent;
							if (game.sceneManager.input.invertY)
								this.movement.thrust.Y *= -1;
						}

						
						if (game.sceneManager.input.invertY)
							this.Up(this.xyPlaneThrustIncrement * elapsed * ev.percent);
						else
							this.Down(this.xyPlaneThrustIncrement * elapsed * ev.percent);
						break;

					case Input.actions.RIGHT:
						this.horizontalThrust = true;
						if (this.movement.thrust.X == 0)
						{
							this.movement.thrust.X = this.responseBoost * ev.percent;
						}
						this.Right(this.xyPlaneThrustIncrement * elapsed * ev.percent);
						break;

					case Input.actions.LEFT:
						this.horizontalThrust = true;
						if (this.movement.thrust.X == 0)
						{
							this.movement.thrust.X = -this.responseBoost * ev.percent;
						}
						this.Left(this.xyPlaneThrustIncrement * elapsed * ev.percent);
						break;

					// The TEST action is ignored here.
					case Input.actions.TEST:
						break;
				}
			}


			if (!this.horizontalThrust)
				this.movement.thrust.X = 0;

			if (!this.verticalThrust)
				this.movement.thrust.Y = 0;

		}

		public void Forward(float amount)
		{
			this.movement.thrust.Z -= amount;
		}

		/// <summary>
		/// Up and Down set a pitch target of ±0.5, and Right and Left set a roll target of ∓0.75.
		/// Update clears these targets after each physics step, so the taxi only tilts while input
		/// keeps setting them.
		/// </summary>
		public void Up(float amount)
		{
			this.movement.thrust.Y += amount;
			this.movement.rotationScriptedTarget.X = 0.5f;
		}

		public void Down(float amount)
		{
			this.movement.thrust.Y -= amount;
			this.movement.rotationScriptedTarget.X = -0.5f;
		}

		public void Right(float amount)
		{
			this.movement.thrust.X += amount;
			this.movement.rotationScriptedTarget.Z = -0.75f;
		}

		public void Left(float amount)
		{
			this.movement.thrust.X -= amount;
			this.movement.rotationScriptedTarget.Z = 0.75f;
		}


		public void HitAsteroid(Asteroid a)
		{
			this.movement.ElasticCollision(a.movement);
		}

		/// <summary>
		/// Speeds the taxi up by 20% along Z, then sends the word 10% faster still. Example:
		/// velocity Z -100 becomes -120, and the word gets -132, so it flies ahead in the same
		/// direction while it shatters and fades out.
		/// </summary>
		public void HitWord(Word w)
		{
			this.movement.velocity.Z += (0.2f * this.movement.velocity.Z);
			w.movement.velocity.Z = this.movement.velocity.Z + (this.movement.velocity.Z * 0.1f);
			w.shatterState = Word.shatterStates.SHATTERING;
			w.visabilityState = Word.visabilityStates.FADING_OUT;
		}

		/// <summary>
		/// Does nothing while paused, so physics, the rocket position and the collision box all
		/// freeze.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			if (game.paused == true)
				return;


			// When no Z thrust is set, the configured forward thrust is applied before stepping.
			if (this.movement.thrust.Z == 0.0f)
				this.movement.thrust.Z = game.config.SettingGroups["taxi"].Settings["forwardThrust"].GetValueAsFloat();

			this.movement.Update(gameTime);
			this.movement.rotationScriptedTarget = Vector3.Zero;

			this.position = this.movement.position;
			// The rockets take the taxi's position and rotation each frame, so they are drawn
			// attached to the taxi.
			Rockets r = (Rockets) game.vis.all_renderables["rockets"];
			r.movement.position = this.position;
			r.movement.rotation = this.movement.rotation;


			this.distanceFromCamera = (game.camera.Eye - this.movement.position).Length();

			this.SetCollisionBox();
		}


		private void SetCollisionBox()
		{
			// Only half of the height is used, above the taxi's Y. Example: at position Y=10 the box
			// spans Y 10 to 14 and Z ±6.
			float halfWidth = 4.0f;
			float halfDepth = 6.0f;
			float height = 8.0f;

			Vector3 minimum = new Vector3(this.position.X - halfWidth, this.position.Y, this.position.Z - halfDepth);
			Vector3 maximum = new Vector3(this.position.X + halfWidth, this.position.Y + height / 2, this.position.Z + halfDepth);
			this.collisionBox = new BoxCollider.CollisionBox(minimum, maximum);
		}


		/// <summary>
		/// Each mesh's effects get a fixed yellow light and ambient colour and the camera's view
		/// and projection. The model's effects must have parameters named LightColor, AmbientColor,
		/// World, View and Projection.
		/// </summary>
		void DrawModel(GraphicsDeviceManager graphics, Model model, Matrix world)
		{
			Matrix[] transforms = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(transforms);


			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (Effect ef in mesh.Effects)
				{
					ef.Parameters["LightColor"].SetValue(new Vector3(1, 1, 0));
					ef.Parameters["AmbientColor"].SetValue(new Vector3(0.8f, 0.8f, 0));

					ef.Parameters["World"].SetValue(world);
					ef.Parameters["View"].SetValue(game.camera.View);
					ef.Parameters["Projection"].SetValue(game.camera.Projection);
				}

				mesh.Draw();
			}
		}

		public override void Draw3D(GraphicsDeviceManager graphics, GameTime gameTime)
		{
			this.DrawModel(graphics, this.model, this.Transform);
		}
	}
}
