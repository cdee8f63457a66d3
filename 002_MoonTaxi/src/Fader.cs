using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Moon_Taxi
{
    /// <summary>
    /// Gives an alpha from the latest fade-out and fade-in start times; Evaluate does not clamp it.
    /// </summary>
    public class Fader
    {
        float fadeoutDuration = 0f;
        TimeSpan fadeOutStarted;

        float fadeInDuration = 0f;
        TimeSpan fadeInStarted;

        public Fader()
        {
            
        }

        public void StartFadeOut(float duration, GameTime gameTime)
        {
            fadeoutDuration = duration;
            fadeOutStarted = gameTime.TotalGameTime;
        }

        public void StartFadeIn(float duration, GameTime gameTime)
        {
            fadeInDuration = duration;
            fadeInStarted = gameTime.TotalGameTime;
        }

        public float Evaluate(GameTime gameTime)
        {
            float alpha = 1;

            if (fadeoutDuration > 0)
            {
                double secondsSinceFadeStart = gameTime.TotalGameTime.TotalSeconds - fadeOutStarted.TotalSeconds;
                // Falls linearly from 1, e.g. 0.5 at one second into a two-second fade, and goes
                // negative after.
                alpha = 1 - (float)(secondsSinceFadeStart / (double)fadeoutDuration);
            }

            // Once a fade-in has started it takes precedence over any fade-out, since it is
            // evaluated last.
            if (fadeInDuration > 0)
            {
                double secondsSinceFadeStart = gameTime.TotalGameTime.TotalSeconds - fadeInStarted.TotalSeconds;
                alpha = (float)(secondsSinceFadeStart / (double)fadeInDuration);
            }
            return alpha;
        }

    }
}
