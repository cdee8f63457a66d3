// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Input): game pads. No pad is connected
// unless a test sets a pad's state; vibration does nothing.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState
    {
        Released,
        Pressed
    }

    /// <summary>
    /// The numbers of A and B differ from XNA, where A is 4096 and B is 8192; only the names match.
    /// X, Y, the shoulders and the sticks are absent here.
    /// </summary>
    [System.Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        A = 64,
        B = 128
    }

    public static class GamePad
    {
        private static readonly GamePadState[] states = new GamePadState[4];

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return states[(int)playerIndex];
        }

        /// <summary>
        /// Test hook: the pad at that index is connected from now on and reports this state.
        /// </summary>
        public static void SetState(PlayerIndex playerIndex, GamePadState state)
        {
            // Building the stored state through the constructor marks it connected, even when the
            // state passed in is a default, disconnected one.
            states[(int)playerIndex] = new GamePadState(state.ThumbSticks, state.Triggers, state.Buttons, state.DPad);
        }

        /// <summary>
        /// Does nothing; true when the pad is connected.
        /// </summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return states[(int)playerIndex].IsConnected;
        }
    }

    public struct GamePadState
    {
        private readonly bool isConnected;
        private readonly GamePadThumbSticks thumbSticks;
        private readonly GamePadTriggers triggers;
        private readonly GamePadButtons buttons;
        private readonly GamePadDPad dPad;

        /// <summary>
        /// A connected pad's state.
        /// </summary>
        public GamePadState(GamePadThumbSticks thumbSticks, GamePadTriggers triggers, GamePadButtons buttons,
            GamePadDPad dPad)
        {
            isConnected = true;
            this.thumbSticks = thumbSticks;
            this.triggers = triggers;
            this.buttons = buttons;
            this.dPad = dPad;
        }

        public bool IsConnected
        {
            get { return isConnected; }
        }

        public GamePadThumbSticks ThumbSticks
        {
            get { return thumbSticks; }
        }

        public GamePadTriggers Triggers
        {
            get { return triggers; }
        }

        public GamePadButtons Buttons
        {
            get { return buttons; }
        }

        public GamePadDPad DPad
        {
            get { return dPad; }
        }
    }

    /// <summary>
    /// Only A, B, Back and Start can be read here, while XNA's GamePadButtons also reports X, Y,
    /// the shoulders, the sticks and the big button.
    /// </summary>
    public struct GamePadButtons
    {
        private readonly Buttons buttons;

        public GamePadButtons(Buttons buttons)
        {
            this.buttons = buttons;
        }

        public ButtonState A
        {
            get { return Get(Buttons.A); }
        }

        public ButtonState B
        {
            get { return Get(Buttons.B); }
        }

        public ButtonState Back
        {
            get { return Get(Buttons.Back); }
        }

        public ButtonState Start
        {
            get { return Get(Buttons.Start); }
        }

        private ButtonState Get(Buttons button)
        {
            return (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    public struct GamePadDPad
    {
        private readonly ButtonState up;
        private readonly ButtonState down;
        private readonly ButtonState left;
        private readonly ButtonState right;

        public GamePadDPad(ButtonState upValue, ButtonState downValue, ButtonState leftValue, ButtonState rightValue)
        {
            up = upValue;
            down = downValue;
            left = leftValue;
            right = rightValue;
        }

        public ButtonState Up
        {
            get { return up; }
        }

        public ButtonState Down
        {
            get { return down; }
        }

        public ButtonState Left
        {
            get { return left; }
        }

        public ButtonState Right
        {
            get { return right; }
        }
    }

    public struct GamePadThumbSticks
    {
        private readonly Vector2 left;
        private readonly Vector2 right;

        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
        {
            left = leftThumbstick;
            right = rightThumbstick;
        }

        public Vector2 Left
        {
            get { return left; }
        }

        public Vector2 Right
        {
            get { return right; }
        }
    }

    public struct GamePadTriggers
    {
        private readonly float left;
        private readonly float right;

        public GamePadTriggers(float leftTrigger, float rightTrigger)
        {
            left = leftTrigger;
            right = rightTrigger;
        }

        public float Left
        {
            get { return left; }
        }

        public float Right
        {
            get { return right; }
        }
    }
}
