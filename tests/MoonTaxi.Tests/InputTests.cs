/*
 * Checks how Input turns held keys and pad states into queued actions, each tagged with a player
 * and a strength, and how its player lock and named lock gate them. Keyed and Padded set a device,
 * tick one frame and read inputEvents. Devices keep their state between calls, so each call sees
 * what the previous one left held; that is how first-press and repeat behaviour are told apart.
 * The splash stays on screen the whole time, and the last check shows it ignores every action.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Moon_Taxi;
using Moon_Taxi.Scenes;
using Xunit;
using static Moon_Taxi.Input.actions;

namespace MoonTaxi.Tests
{
    /// <summary>
    /// Keyboard and pad actions as Input queues them; the splash shown first reads none of them.
    /// </summary>
    public class InputTests
    {
        /// <summary>
        /// Keyboard actions must all be credited to player One. The keys stay held after the call,
        /// so a second call with the same keys reads them as still down.
        /// </summary>
        static Input.actions[] Keyed(Harness h, params Keys[] keys)
        {
            Keyboard.SetKeys(keys);
            h.game.Tick();
            Assert.All(h.game.sceneManager.input.inputEvents, e => Assert.Equal(PlayerIndex.One, e.playerIndex));
            return h.game.sceneManager.input.inputEvents.Select(e => e.type).ToArray();
        }

        /// <summary>
        /// Pad Three is used so its events cannot be confused with the keyboard's. Each pair holds
        /// an action and its strength.
        /// </summary>
        static (Input.actions, float)[] Padded(Harness h, GamePadState pad)
        {
            GamePad.SetState(PlayerIndex.Three, pad);
            h.game.Tick();
            Assert.All(h.game.sceneManager.input.inputEvents, e => Assert.Equal(PlayerIndex.Three, e.playerIndex));
            return h.game.sceneManager.input.inputEvents.Select(e => (e.type, e.percent)).ToArray();
        }

        [Fact]
        public void LockedPlayerShutsOutTheOtherPadsUntilTheTitle()
        {
            Harness h = new Harness();
            h.OpenLevelSelect();
            Input input = h.game.sceneManager.input;
            // Starting a game from the menu locks input to the player who chose it, here the
            // keyboard as player One.
            Assert.True(input.lockedPlayer);
            Assert.Equal(PlayerIndex.One, input.lockedPlayerIndex);

            h.PressPad(PlayerIndex.Two, Buttons.Back);
            Assert.False(h.game.vis.isActivated("menu"));
            // While the lock is held, an action noted for another player is dropped.
            input.NoteAction(SELECT, 1f, PlayerIndex.Two);
            Assert.Empty(input.inputEvents);
            // An action noted with no player counts as player One's and is queued.
            input.NoteAction(SELECT, 0.5f);
            Assert.Equal(PlayerIndex.One, input.inputEvents.Single().playerIndex);

            h.Press(Keys.Escape);
            h.Choose("Quit");
            h.Until(() => h.Scene is Title && !input.lockedPlayer, 5);
            h.Seconds(0.5f);
            Assert.True(h.game.vis.isActivated("menu"));
            // Back at the title the lock is gone, so pad Two's Back now reaches the menu that
            // opened there and closes it.
            h.PressPad(PlayerIndex.Two, Buttons.Back);
            Assert.False(h.game.vis.isActivated("menu"));
        }

        [Fact]
        public void StringLockIsTakenAndReturnedOnlyByItsOwner()
        {
            Input input = new Harness().game.sceneManager.input;
            // Releasing a lock nobody holds succeeds. The same owner may take it twice, but
            // another owner is refused until the holder releases it.
            Assert.True(input.ReleaseLock("anyone"));
            Assert.True(input.AcquireLock("main menu"));
            Assert.True(input.AcquireLock("main menu"));
            Assert.False(input.AcquireLock("credits"));
            Assert.True(input.LockAquired("main menu"));
            Assert.False(input.LockAquired("credits"));

            Assert.False(input.ReleaseLock("credits"));
            Assert.True(input.IsLocked);
            Assert.True(input.ReleaseLock("main menu"));
            Assert.False(input.IsLocked);
            Assert.False(input.LockAquired("main menu"));
            Assert.True(input.AcquireLock("credits"));
        }

        [Fact]
        public void PadButtonsFireOnTheirFirstFrameAndTheDPadEveryFrame()
        {
            Harness h = new Harness();
            Assert.Equal(new[] { (SELECT, 1f) }, Padded(h, Harness.Pad(Buttons.A)));
            // A still down on a second frame adds nothing, and B going down while A is held fires
            // only CANCEL.
            Assert.Empty(Padded(h, Harness.Pad(Buttons.A)));
            Assert.Equal(new[] { (CANCEL, 1f) }, Padded(h, Harness.Pad(Buttons.A | Buttons.B)));
            Assert.Equal(new[] { (QUIT, 1f) }, Padded(h, Harness.Pad(Buttons.Back)));
            // Start fires SELECT and PAUSE together. A then fires again because the Start frame
            // released it.
            Assert.Equal(new[] { (SELECT, 1f), (PAUSE, 1f) }, Padded(h, Harness.Pad(Buttons.Start)));
            Assert.Equal(new[] { (SELECT, 1f) }, Padded(h, Harness.Pad(Buttons.A)));

            // D-pad directions repeat on every held frame and queue vertical before horizontal.
            Assert.Equal(new[] { (UP, 1f), (RIGHT, 1f) }, Padded(h, Harness.Pad(Buttons.DPadUp | Buttons.DPadRight)));
            Assert.Equal(new[] { (UP, 1f), (RIGHT, 1f) }, Padded(h, Harness.Pad(Buttons.DPadUp | Buttons.DPadRight)));
            Assert.Equal(new[] { (DOWN, 1f), (LEFT, 1f) }, Padded(h, Harness.Pad(Buttons.DPadDown | Buttons.DPadLeft)));
            Assert.Empty(Padded(h, Harness.Pad()));
        }

        [Fact]
        public void StickPushCountsAsHalfToFullStrength()
        {
            Harness h = new Harness();
            // The strengths fit twice the push, kept between 0.5 and 1: 0.1 gives 0.5, 0.3 gives
            // 0.6, 0.7 gives 1. Positive Y is UP.
            Assert.Equal(new[] { (UP, 0.5f) }, Padded(h, Harness.Pad(0, 0, 0.1f)));
            Assert.Equal(new[] { (UP, 0.6f) }, Padded(h, Harness.Pad(0, 0, 0.3f)));
            Assert.Equal(new[] { (UP, 1f) }, Padded(h, Harness.Pad(0, 0, 0.7f)));
            // Y at -0.4 gives DOWN at 0.8, and X at -0.2 gives LEFT at the 0.5 floor, with the
            // vertical action queued first.
            Assert.Equal(new[] { (DOWN, 0.8f), (LEFT, 0.5f) }, Padded(h, Harness.Pad(0, -0.2f, -0.4f)));
            Assert.Equal(new[] { (RIGHT, 1f) }, Padded(h, Harness.Pad(0, 0.9f, 0)));
            // The D-pad and the stick report separately, so one frame can queue UP twice.
            Assert.Equal(new[] { (UP, 1f), (UP, 0.6f) }, Padded(h, Harness.Pad(Buttons.DPadUp, 0, 0.3f)));
            Assert.Empty(Padded(h, Harness.Pad()));
        }

        [Fact]
        public void KeyboardArrowsRepeatWhileHeldAndOtherKeysFireOnPress()
        {
            Harness h = new Harness();
            Assert.Equal(new[] { UP, SELECT }, Keyed(h, Keys.Up, Keys.Enter));
            Assert.Equal(new[] { UP }, Keyed(h, Keys.Up, Keys.Enter));
            // Up is released and Enter is still held, so SELECT does not fire. The queue follows
            // Input's own order, not the order the keys are passed. Together with the next lines
            // this shows Escape gives QUIT, Back CANCEL, P PAUSE, the plus key INCREMENT and T
            // TEST.
            Assert.Equal(new[] { DOWN, LEFT, RIGHT, QUIT, CANCEL, PAUSE, INCREMENT, TEST },
                Keyed(h, Keys.T, Keys.OemPlus, Keys.P, Keys.Back, Keys.Escape, Keys.Right, Keys.Left, Keys.Down, Keys.Enter));
            // A maps to no action. This frame also releases every other key, so Enter and Escape
            // count as new presses next frame.
            Assert.Empty(Keyed(h, Keys.A));
            Assert.Equal(new[] { SELECT, QUIT }, Keyed(h, Keys.Enter, Keys.Escape));
            Keyboard.SetKeys();
            Assert.IsType<Zalvetro>(h.Scene);
        }
    }
}
