/*
 * Drives three fade helpers with hand-picked moments instead of a running clock and checks the
 * value or state each reports. Fader and Curtain take GameTime values built by At, while
 * TimedColorFade is evaluated at plain seconds.
 */
using System;
using Microsoft.Xna.Framework;
using Moon_Taxi;
using Xunit;

namespace MoonTaxi.Tests
{
    /// <summary>
    /// Fader, TimedColorFade and Curtain against chosen game times.
    /// </summary>
    public class FadeTests
    {
        static GameTime At(double seconds)
        {
            return new GameTime(TimeSpan.FromSeconds(seconds), TimeSpan.FromSeconds(1 / 60.0));
        }

        [Fact]
        public void FaderHoldsItsValueUntilAFadeAndThenRunsOverTheDuration()
        {
            Fader fader = new Fader();
            Assert.Equal(1, fader.Evaluate(At(5)));
            fader.Set(0.25f);
            Assert.Equal(0.25f, fader.Evaluate(At(9)));

            // The fade out starts from 1, not from the 0.25 just set. At 11, halfway through a 2 s
            // fade from 10, the value is 1 - 1/2 = 0.5, and it stays 0 after the end.
            fader.StartFadeOut(2, At(10));
            Assert.Equal(1, fader.Evaluate(At(10)));
            Assert.Equal(0.5f, fader.Evaluate(At(11)), 3);
            Assert.Equal(0, fader.Evaluate(At(12)));
            Assert.Equal(0, fader.Evaluate(At(30)));

            fader.StartFadeIn(4, At(20));
            Assert.Equal(0, fader.Evaluate(At(20)));
            Assert.Equal(0.5f, fader.Evaluate(At(22)), 3);
            Assert.Equal(1, fader.Evaluate(At(24)));
            Assert.Equal(1, fader.Evaluate(At(50)));
        }

        [Fact]
        public void TimedColorFadeRisesHoldsAndFallsBackToNothing()
        {
            // By the asserts, the arguments are start 28, rise 5 s to 33, hold 13 s to 46 and fall
            // 2 s to 48. At 30.5 the rise is 2.5/5 done, giving 0.5; at 47 the fall is half done.
            TimedColorFade fade = new TimedColorFade(28, 5, 13, 2);
            Assert.Equal(0, fade.Evaluate(10));
            Assert.Equal(0, fade.Evaluate(28));
            Assert.Equal(0.5f, fade.Evaluate(30.5f), 3);
            Assert.Equal(1, fade.Evaluate(33));
            Assert.Equal(1, fade.Evaluate(40));
            Assert.Equal(1, fade.Evaluate(46));
            Assert.Equal(0.5f, fade.Evaluate(47), 3);
            Assert.Equal(0, fade.Evaluate(48));
            Assert.Equal(0, fade.Evaluate(100));
            // A fifth argument sets the held level: at 1.5 s, inside the hold from 1 to 2, the
            // value is 0.4.
            Assert.Equal(0.4f, new TimedColorFade(0, 1, 1, 1, 0.4f).Evaluate(1.5f));
        }

        [Fact]
        public void CurtainIsBlackOrClearOnlyOnceItsFadeHasRun()
        {
            Curtain curtain = new Harness().Vis<Curtain>("curtain");
            curtain.FadeToBlack(1.5f, At(100));
            // 0.05 s before the 1.5 s fade ends the state is still fading; it switches at exactly
            // the end time.
            curtain.Update(At(101.45));
            Assert.Equal(Curtain.states.FADING_TO_BLACK, curtain.state);
            curtain.Update(At(101.5));
            Assert.Equal(Curtain.states.BLACK, curtain.state);

            curtain.FadeFromBlack(2, At(200));
            curtain.Update(At(201.95));
            Assert.Equal(Curtain.states.CLEARING, curtain.state);
            curtain.Update(At(202));
            Assert.Equal(Curtain.states.CLEAR, curtain.state);

            curtain.SetPercent(50);
            curtain.Update(At(300));
            Assert.Equal(Curtain.states.HOLDING, curtain.state);
        }
    }
}
