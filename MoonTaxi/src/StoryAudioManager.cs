using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Moon_Taxi
{
	/// <summary>
	/// Plays one story Song through MediaPlayer and times it by game time, so the level can tell
	/// when the narration is over.
	/// </summary>
	public class StoryAudioManager
	{
		public enum states { STOPPED, PLAYING, PAUSED, FINISHED };

		Song storyResource;
		float elapsedTime, startTime;
		MoonTaxi game;


		public states state;
		public float ElapsedTime { get { return elapsedTime; } }
		public float Duration { get { return (float)this.storyResource.Duration.TotalSeconds; } }
		/// <summary>
		/// This is not clamped, so it slightly exceeds 1 during the extra second after the song
		/// ends.
		/// </summary>
		public float PercentComplete { get { return elapsedTime / (float)this.storyResource.Duration.TotalSeconds; } }

		public StoryAudioManager(MoonTaxi game)
		{
			this.game = game;
		}



		/// <summary>
		/// Dummy function to be backwards compatiable with the way we load content everywhere else.
		/// for now all we're doing here is loading the background music for the level
		/// </summary>
		/// <param name="content">The content manager.</param>
		public void LoadContent(ContentManager content, string audioResource)
		{
			this.storyResource = content.Load<Song>(audioResource);
		}


		/// <summary>
		/// Updates whether or not we are playing an audio resource.  also, sets the elapsed time to current time
		/// so we can keep track of how close we are to the end, and when to stop.
		/// </summary>
		/// <param name="gameTime">The current game-time.</param>
		public void Update(GameTime gameTime)
		{
			// The state switch runs first so that the frame which starts playback counts from
			// zero.
			float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

			switch (this.state)
			{
				// STOPPED means "start now": every Update in this state restarts the song, which
				// is also why Stop() alone makes playback begin again on the next Update.
				case states.STOPPED:
					MediaPlayer.Play(this.storyResource);
					MediaPlayer.Volume = game.stories.getCurrentStory().volume;
					MediaPlayer.IsRepeating = false;
					this.state = states.PLAYING;
					this.startTime = (float)gameTime.TotalGameTime.TotalSeconds;
					this.elapsedTime = 0;
					break;
			}



			if (this.state == states.PLAYING)
				this.elapsedTime += elapsed;

			// The extra second past the song's duration gives the last words time to finish before
			// FINISHED is set. Example: a 120 s song reports FINISHED once elapsedTime reaches 121
			// s.
			if (this.elapsedTime >= (float)this.storyResource.Duration.TotalSeconds + 1.0f)
			{
				// Stop() sets STOPPED, so FINISHED has to be assigned after it or the song would
				// start over.
				this.Stop();
				this.state = states.FINISHED;
			}
		}

		/// <summary>
		/// Stops the audio resource from playing.
		/// </summary>
		public void Stop()
		{
			MediaPlayer.Stop();
			this.state = states.STOPPED;
		}
	}

}
