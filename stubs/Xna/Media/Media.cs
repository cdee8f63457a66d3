// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Media): songs and the media player. Nothing
// is heard; the player keeps its state, volume, repeat setting and the song it was told to play.
using System;

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// A song loaded from a .wav file; its Duration is the file's.
    /// </summary>
    public sealed class Song
    {
        private readonly string name;
        private readonly TimeSpan duration;

        internal Song(string name, TimeSpan duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public string Name
        {
            get { return name; }
        }

        public TimeSpan Duration
        {
            get { return duration; }
        }
    }

    public enum MediaState
    {
        Stopped,
        Playing,
        Paused
    }

    public sealed class MediaQueue
    {
        internal MediaQueue()
        {
        }

        /// <summary>
        /// The song last given to MediaPlayer.Play (kept after Stop, as the queue keeps it); null
        /// before any.
        /// </summary>
        public Song ActiveSong { get; internal set; }
    }

    /// <summary>
    /// Songs never end by themselves: the state changes only through Play, Pause, Resume and Stop.
    /// </summary>
    public static class MediaPlayer
    {
        private static readonly MediaQueue queue = new MediaQueue();
        private static MediaState state = MediaState.Stopped;
        private static float volume = 1f;

        public static MediaQueue Queue
        {
            get { return queue; }
        }

        public static MediaState State
        {
            get { return state; }
        }

        /// <summary>
        /// 0 to 1; values outside are clamped.
        /// </summary>
        public static float Volume
        {
            get { return volume; }
            set { volume = MathHelper.Clamp(value, 0f, 1f); }
        }

        public static bool IsRepeating { get; set; }

        public static void Play(Song song)
        {
            if (song == null)
            {
                throw new ArgumentNullException("song");
            }
            queue.ActiveSong = song;
            state = MediaState.Playing;
        }

        public static void Pause()
        {
            if (state == MediaState.Playing)
            {
                state = MediaState.Paused;
            }
        }

        public static void Resume()
        {
            if (state == MediaState.Paused)
            {
                state = MediaState.Playing;
            }
        }

        public static void Stop()
        {
            state = MediaState.Stopped;
        }
    }
}
