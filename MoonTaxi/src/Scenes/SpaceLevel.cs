/*
 * Runs one story level from start to fade-out. The constructor reads the tunnel camera bounds, the
 * follow distance and the ending timings from config. Initialize turns on and resets the level's
 * renderables and points the camera at the taxi. LoadContent loads the subtitles, the story song
 * and the effect sound banks, and Update uses all three, so LoadContent must run before the first
 * Update. Each frame, Update moves the scene from STARTING to RUNNING to ENDING, handles pause
 * input, and settles taxi collisions with asteroids and words by changing dust, mass and the HUD.
 * It then advances the story audio, which sets the moon's size, and updates the camera last.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;


namespace Moon_Taxi.Scenes
{
	public class SpaceLevel : SceneBase
	{
		/// <summary>
		/// Both bounds limit the camera and the taxi, set in Initialize. baseFollowDistance is the
		/// camera distance that every new run starts from.
		/// </summary>
		public Vector3 upperBounds, lowerBounds, baseFollowDistance;

		public StoryAudioManager storyAudioManager;
		/// <summary>
		/// Seconds before the end of the ending phase at which the fade to black begins.
		/// </summary>
		float levelEndFadeTime;
		/// <summary>
		/// Total seconds the ENDING state lasts before the scene switches to the end-of-level
		/// screen.
		/// </summary>
		float levelEndTime;

		AudioEngine audioEngine;
		WaveBank waveBank;
		SoundBank soundBank;

		public SpaceLevel(MoonTaxi game, GraphicsDeviceManager graphics)
		{
			this.game = game;
			this.graphics = graphics;
			this.storyAudioManager = new StoryAudioManager(game);

			this.baseFollowDistance = new Vector3(game.config.SettingGroups["tunnel camera"].Settings["baseFollowDistanceX"].GetValueAsFloat(),
			                                      game.config.SettingGroups["tunnel camera"].Settings["baseFollowDistanceY"].GetValueAsFloat(),
			                                      game.config.SettingGroups["tunnel camera"].Settings["baseFollowDistanceZ"].GetValueAsFloat());

			this.upperBounds = new Vector3(game.config.SettingGroups["tunnel camera"].Settings["baseUpperBoundsX"].GetValueAsFloat(),
			                               game.config.SettingGroups["tunnel camera"].Settings["baseUpperBoundsY"].GetValueAsFloat(),
			                               game.config.SettingGroups["tunnel camera"].Settings["baseUpperBoundsZ"].GetValueAsFloat());

			this.lowerBounds = new Vector3(game.config.SettingGroups["tunnel camera"].Settings["baseLowerBoundsX"].GetValueAsFloat(),
			                               game.config.SettingGroups["tunnel camera"].Settings["baseLowerBoundsY"].GetValueAsFloat(),
			                               game.config.SettingGroups["tunnel camera"].Settings["baseLowerBoundsZ"].GetValueAsFloat());

			// Example: with endLength 5 and fadeOut 2, the fade starts 3 seconds into ENDING and
			// the scene switch happens at 5 seconds.
			this.levelEndTime = game.config.SettingGroups["space level"].Settings["endLength"].GetValueAsFloat();
			this.levelEndFadeTime = game.config.SettingGroups["space level"].Settings["fadeOut"].GetValueAsFloat();
		}


		public override void Initialize()
		{
			// Deactivating everything first means renderables from the previous scene, such as the
			// menu, are not drawn in the level.
			game.vis.deactivate_all();
			game.vis.activate("taxi");
			game.vis.activate("rockets");
			game.vis.activate("stars");
			game.vis.activate("asteroids");
			game.vis.activate("dust");
			game.vis.activate("sky");
			game.vis.activate("levelCredits");
			game.vis.activate("levelStats");
			game.vis.activate("words");
			game.vis.activate("curtain");

			Taxi         taxi    = (Taxi)game.vis.all_renderables["taxi"];
			MoonDust     dust    = (MoonDust)game.vis.all_renderables["dust"];
			Asteroids    ast     = (Asteroids)game.vis.all_renderables["asteroids"];
			SkySphere    sky     = (SkySphere)game.vis.all_renderables["sky"];
			InLevelCredits levelCredits = (InLevelCredits)game.vis.all_renderables["levelCredits"];
			Stars          stars = (Stars)game.vis.all_renderables["stars"];

			
			
			
			levelCredits.ResetClock();
			dust.Reset();
			// Reset gives the taxi a new Movement object, so the camera follow and SetBoundaries
			// calls further down must come after this line to act on that new object.
			taxi.Reset();
			game.words.Reset();
			stars.Randomize();


			foreach (SignedInGamer g in Gamer.SignedInGamers)
			{
				g.Presence.PresenceMode = GamerPresenceMode.StoryMode;
			}



			game.camera.Eye = new Vector3(0, 0, 0);
			game.camera.SetFollow(taxi.movement);
			game.camera.SetFollowDistance(this.baseFollowDistance);
			// Vector3 is a struct, so the camera gets a copy here. The per-frame ending changes to
			// followDistance therefore never change baseFollowDistance, and the next run starts
			// from the configured value.
			game.camera.followDistance  = this.baseFollowDistance;
			game.camera.centerOffset = new Vector3(0, 0, -100);
			game.camera.currentMode = Camera.modes.tunnel;
			game.camera.SetBoundaries(this.lowerBounds, this.upperBounds);

			taxi.movement.rotation.Y = 0;
			taxi.SetBoundaries(this.lowerBounds, this.upperBounds);

			game.words.Initialize();

			sky.SetMoonPercent(0.0f);

			// The asteroid field is seeded from the current story's asteroidSeed.
			ast.Randomize(game.stories.getCurrentStory().asteroidSeed);
			// Only the story with id 0 delays asteroids, by the "holdOffAsteroids" tutorial
			// setting. That integer is stored in a float field.
			if (game.stories.getCurrentStory().id == 0)
				ast.suspendAsteroidsTime = game.config.SettingGroups["tutorial"].Settings["holdOffAsteroids"].GetValueAsInt();
			else
				ast.suspendAsteroidsTime = 0.0f;
		}


		public override void LoadContent(ContentManager Content)
		{

			// setup story resource files
			StoryDescription current_story = game.stories.getCurrentStory();


			game.words.LoadSubtitles(current_story);

			// stupid work around to give missing xbox dlc a new title
			if (current_story.name == "takeMeToTheMoon")
				this.storyAudioManager.LoadContent(game.Content, "stories/" + current_story.name + "/" + current_story.name + "Xbox");
			else
				this.storyAudioManager.LoadContent(game.Content, "stories/" + current_story.name + "/" + current_story.name);



			Asteroids ast = (Asteroids)game.vis.all_renderables["asteroids"];
			ast.AsteroidLimit = game.stories.getCurrentStory().asteroidLimit;
			// The asteroid ramp-up lasts as long as the story song, in seconds. Duration reads the
			// loaded Song, so this line must follow the storyAudioManager.LoadContent call.
			ast.rampUpTime     = this.storyAudioManager.Duration;

			// effects
			audioEngine = new AudioEngine("Content\\sound effects.xgs");
			waveBank    = new WaveBank(audioEngine, "Content\\effects.xwb");
			soundBank   = new SoundBank(audioEngine, "Content\\effects.xsb");
		}

		/// <summary>
		/// Stops the story song, then disposes the sound bank, the wave bank and the audio engine,
		/// in the reverse of the order LoadContent created them.
		/// </summary>
		public override void UnloadContent()
		{
			this.storyAudioManager.Stop();
			soundBank.Dispose();
			waveBank.Dispose();
			audioEngine.Dispose();
		}


		public override void Update(GameTime gameTime)
		{
			Taxi         taxi = (Taxi)game.vis.all_renderables["taxi"];
			MoonDust     dust = (MoonDust)game.vis.all_renderables["dust"];
			Asteroids     ast = (Asteroids)game.vis.all_renderables["asteroids"];
			SkySphere     sky = (SkySphere)game.vis.all_renderables["sky"];
			Curtain   curtain = (Curtain)game.vis.all_renderables["curtain"];
			InLevelStats hud = (InLevelStats)game.vis.all_renderables["levelStats"];

			// The XACT audio engine needs this Update once per frame so that cues played from
			// soundBank keep going.
			audioEngine.Update();

			float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

			bool do_camera_update = true;


			// STARTING lasts one frame: it switches to RUNNING and starts the fade-in. The curtain
			// check in ENDING means FadeToBlack is called once, on the first frame the curtain is
			// still CLEAR after the threshold.
			switch (this.state)
			{
				case states.STARTING:
					this.state = states.RUNNING;
					curtain.FadeFromBlack(game.config.SettingGroups["space level"].Settings["fadeIn"].GetValueAsFloat(), gameTime);
					break;

				case states.ENDING:
					this.endingTimer += elapsed;

					// if nearing the end, start fading to black
					if (this.endingTimer >= (this.levelEndTime - this.levelEndFadeTime) && curtain.state == Curtain.states.CLEAR)
					{
						curtain.FadeToBlack(this.levelEndFadeTime, gameTime);
					}

					if (this.endingTimer >= this.levelEndTime)
					{
						this.storyAudioManager.Stop();
						game.sceneManager.SwitchToEndOfLevel();
						do_camera_update = false;
						// Returning here skips all the gameplay below, including the camera
						// update, on the frame the scene switches.
						return;
					}
					break;
			}


			dust.blowToward(dust.movement.position);


			// Input is ignored while the input system is locked.
			if (!game.sceneManager.input.IsLocked)
			{
				// handle game pause & quit after level start
				foreach (Input.InputEvent ev in game.sceneManager.input.inputEvents)
				{
					MainMenu m = (MainMenu)game.vis.all_renderables["menu"];

					// Pause or quit shows the in-level menu, sets game.paused and pauses the
					// MediaPlayer song, but not while the scene manager is fading. The break ends
					// this frame's event loop, but taxi and dust input below still run.
					if (ev.type == Input.actions.PAUSE || ev.type == Input.actions.QUIT)
					{
						if (game.sceneManager.state != SceneManager.states.FADING)
						{
							game.vis.activate("menu");
							m.Initialize();
							m.SetState(MainMenu.states.IN_LEVEL);
							game.paused = true;
							MediaPlayer.Pause();
							break;
						}
					}

					if (ev.type == Input.actions.TEST)
					{
						// debug "break"
						game.sceneManager.input.vibration.Start(ev.playerIndex, 0.1f);
					}
				}
				taxi.UserInput(gameTime, game.sceneManager.input);
				dust.UserInput(gameTime, game.sceneManager.input);
			}


			//hack
			if (game.words.wordEntities.Count() == 0 && this.storyAudioManager.state == StoryAudioManager.states.FINISHED)
				this.state = states.ENDING;



			// The moon grows with the cube of story progress. At 50% complete it is set to 0.125,
			// so most of its growth comes near the end.
			sky.SetMoonPercent(this.storyAudioManager.PercentComplete * this.storyAudioManager.PercentComplete * this.storyAudioManager.PercentComplete );

			// While paused, none of the code below runs: no collisions, no story audio progress
			// and no sceneTime. Elapsed story time therefore stops during a pause.
			if (!game.paused)
			{
				if (do_camera_update)
				{
					if (this.state == states.RUNNING)
					{
						// check for hits!
						Asteroid asteroid;
						// Asteroid hits count only while RUNNING, so during ENDING the taxi passes
						// through asteroids but can still collect words.
						if ((asteroid = ast.CollisionWithBox(taxi.collisionBox)) != null)
						{
							// Only asteroids in the OK state count, so an asteroid already hit does not
							// keep draining dust while the boxes still overlap.
							if (asteroid.state == Asteroid.states.OK)
							{
								taxi.HitAsteroid(asteroid);
								int amount = game.config.SettingGroups["ship dust"].Settings["dustLossPerHit"].GetValueAsInt();
								dust.RemoveDust(amount);
								hud.DecrementDust(amount);
								asteroid.Hit(taxi.movement);

								// scale mass back
								if (taxi.movement.mass > taxi.mass)
									taxi.movement.mass--;

								// The nudge is the taxi-minus-asteroid offset, scaled by -200 on X
								// and Y and by -100 on Z. Example: taxi X 3 and asteroid X 1 give
								// a nudge X of -400.
								Vector3 nudge = new Vector3((taxi.movement.position.X - asteroid.movement.position.X) * -200,
								                            (taxi.movement.position.Y - asteroid.movement.position.Y) * -200,
								                            (taxi.movement.position.Z - asteroid.movement.position.Z) * -100
															);


								game.camera.nudgeTunnelCam(nudge);

								game.sceneManager.input.vibration.Start(game.sceneManager.input.lockedPlayerIndex, 0.2f);

								soundBank.PlayCue("thump");
							}
						}
					}

					Word word;
					if ((word = game.words.CollisionWithBox(taxi.collisionBox)) != null)
					{
						soundBank.PlayCue("ding");

						taxi.HitWord(word);
						// Each word adds one unit of mass, and each asteroid hit takes one back
						// off, but never below the taxi's configured base mass.
						taxi.movement.mass++;

						int amount = game.config.SettingGroups["ship dust"].Settings["dustGainPerWord"].GetValueAsInt();
						dust.AddDust(amount);
						hud.IncrementDust(amount);
					}


					// avoid tutorial story's asteroids
					if (game.stories.getCurrentStory().id <= 1 && this.sceneTime < game.config.SettingGroups["tutorial"].Settings["holdOffAcceleration"].GetValueAsFloat())
						taxi.movement.velocity.Z = game.config.SettingGroups["tutorial"].Settings["maxEarlyVelocity"].GetValueAsFloat();



					dust.movement.position = taxi.movement.position;

					dust.movement.rotationScriptedTarget = taxi.movement.rotationScriptedTarget;

					// The first call while the manager is STOPPED starts the song, so playback
					// starts on the first unpaused frame.
					this.storyAudioManager.Update(gameTime);

					game.camera.SetFollow(taxi.movement);

					// During ENDING the camera slides each second: followDistance Z falls by 6
					// down to 0, X rises by 2 and Y falls by 1. centerOffset Z rises by 15 up to
					// 10, so from -100 it reaches the cap after about 7.3 seconds.
					if (this.state == states.ENDING)
					{
						game.camera.followDistance.Z -= (elapsed * 6);
						game.camera.followDistance.X += (elapsed * 2);
						game.camera.followDistance.Y += (elapsed * -1);

						game.camera.centerOffset.Z += (elapsed * 15);
						if (game.camera.centerOffset.Z > 10)
							game.camera.centerOffset.Z = 10;

						if (game.camera.followDistance.Z < 0)
							game.camera.followDistance.Z = 0;
					}

					// sceneTime only advances while unpaused, and the tutorial speed limit above
					// is checked against it.
					sceneTime += elapsed;

				}
			}

			InLevelCredits levelCredits;
			// A story with requiredDust of -1 marks the level credits as won once the story
			// audio's elapsed time reaches 345 seconds. This check runs even while paused.
			if (game.stories.getCurrentStory().requiredDust == -1 && this.storyAudioManager.ElapsedTime >= 345.0f)
			{
				levelCredits = (InLevelCredits)game.vis.all_renderables["levelCredits"];
				levelCredits.wonGame = true;
			}

			// The camera updates every frame, paused or not, so it keeps following after gameplay
			// stops.
			game.camera.Update(gameTime);
		}
	}
}
