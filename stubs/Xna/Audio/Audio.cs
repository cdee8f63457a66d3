// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Audio): XACT audio and sound effects. The
// engine and banks open their (placeholder) files; nothing is ever heard.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine : IDisposable
    {
        /// <summary>
        /// Needs the XACT settings file (backslashes are folder separators).
        /// </summary>
        public AudioEngine(string settingsFile)
        {
            AudioFiles.Require(settingsFile);
        }

        /// <summary>
        /// Does nothing here; in XNA, Update does the audio engine's periodic work each frame.
        /// </summary>
        public void Update()
        {
        }

        public void Dispose()
        {
        }
    }

    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            if (audioEngine == null)
            {
                throw new ArgumentNullException("audioEngine");
            }
            AudioFiles.Require(nonStreamingWaveBankFilename);
        }

        /// <summary>
        /// Frees nothing, unlike XNA's banks, which release their audio data.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class SoundBank : IDisposable
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            if (audioEngine == null)
            {
                throw new ArgumentNullException("audioEngine");
            }
            AudioFiles.Require(filename);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Plays nothing.
        /// </summary>
        public void PlayCue(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
        }
    }

    public sealed class SoundEffect
    {
        private SoundEffect()
        {
        }
    }

    public sealed class SoundEffectInstance
    {
        private SoundEffectInstance()
        {
        }
    }

    internal static class AudioFiles
    {
        internal static void Require(string file)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }
            string path = file.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Audio file not found: " + path, path);
            }
        }
    }
}
