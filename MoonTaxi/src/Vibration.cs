/*
 * Runs both rumble motors of up to four gamepads for set durations. Start sets a countdown for one
 * pad. Each Update lowers every countdown by the elapsed time, stopping at zero, and sets that
 * pad's motors to full while time remains and to off otherwise.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Moon_Taxi
{
    public class Vibration
    {
        float[] timeToVibrate = new float[4];
        bool[] isVibrating = new bool[4];
        
        public void Update(GameTime gameTime)
        {
            int numGamePads = 4;
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            for (int x = 0; x < numGamePads; x++)
            {
                timeToVibrate[x] -= elapsedTime;
                timeToVibrate[x] = MathHelper.Max(timeToVibrate[x], 0);

                if (timeToVibrate[x] > 0)
                {
                    // Sent on every call, not just on a change, so the pad state follows the
                    // countdown each time Update runs.
                    GamePad.SetVibration((PlayerIndex)x, 1, 1);
                    isVibrating[x] = true;
                }
                else
                {
                    GamePad.SetVibration((PlayerIndex)x, 0, 0);
                    isVibrating[x] = false;
                }
            }
        }

        public void Start(PlayerIndex controller, float duration)
        {
            // Replaces any time left rather than adding to it. With 0.3 s remaining, a Start of 1
            // leaves 1 s.
            timeToVibrate[(int)controller] = duration;
        }
    }
}
