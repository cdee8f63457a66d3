// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Input): the mouse, which never moves and
// holds no button.
namespace Microsoft.Xna.Framework.Input
{
    public static class Mouse
    {
        public static MouseState GetState()
        {
            return new MouseState();
        }
    }

    /// <summary>
    /// The mouse at (0, 0) with its buttons released.
    /// </summary>
    public struct MouseState
    {
        public int X
        {
            get { return 0; }
        }

        public int Y
        {
            get { return 0; }
        }

        public ButtonState LeftButton
        {
            get { return ButtonState.Released; }
        }

        public ButtonState RightButton
        {
            get { return ButtonState.Released; }
        }
    }
}
